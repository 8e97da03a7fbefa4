/*
 * Holds the process-wide objects the utility shares: state model, bridge, service and main view
 * model, all built by RegisterDependencies. Registration merges a theme dictionary into the WPF
 * application's resources. It then builds the service from the bridge and slot count and the view
 * model from the service and state, and can start a scan without awaiting it. Changes to the
 * state's State property are re-raised as the static ApplicationStateChange event, with IsIdle set
 * to whether the state is IDLE.
 */
using System;
using System.ComponentModel;

using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.Model;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Service;
using TaltarexControlUtility_API.Service.Interfaces;
using TaltarexControlUtility_API.Utility.Enums;
using TaltarexControlUtility_API.Utility.EventArguments;
using TaltarexControlUtility_API.ViewModel;
using System.Windows;

namespace TaltarexControlUtility_API.Utility
{
    public static class Singleton
    {
        private static IApplicationStateModel _applicationState;
        public static event EventHandler<ApplicationStateChangedEventArgs> ApplicationStateChange;

        private static ISolmeLixService _solmeLixService;

        private static TaltarexControlUtilityViewModel _taltarexControlUtilityViewModel;

        internal static IApplicationStateModel ApplicationState
        {
            get => _applicationState;
            private set
            {
                // Set only once, so a second registration keeps the first model and attaches the
                // handler a single time.
                if (_applicationState == null && value != null)
                {
                    _applicationState = value;
                    _applicationState.PropertyChanged += OnApplicationStatePropertyChanged;
                }
            }
        }
        /// <summary>
        /// Reads through the service, so it throws NullReferenceException before registration.
        /// </summary>
        internal static int NumberOfSlots => _solmeLixService.NumSlots;

        internal static TaltarexControlUtilityViewModel TaltarexControlUtilityViewModel
        {
            get => _taltarexControlUtilityViewModel;
            private set
            {
                if (_taltarexControlUtilityViewModel == null && value != null)
                {
                    _taltarexControlUtilityViewModel = value;
                }
            }
        }

        public static TaltarexControlUtilitySDKBridge SDKBridge { get; internal set; }

        internal static ITCUBridge TCUBridge { get; private set; }

        public static void RegisterDependencies(ITCUBridge solmeLixBridge, int numSlots, bool performScan)
        {
            ResourceDictionary resourceDictionary = new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/TaltarexControlUtility-API;component/View/Resources/DefaultTCUTheme.xaml", UriKind.Absolute)
            };
            RegisterDependencies(solmeLixBridge, resourceDictionary, numSlots, performScan);
        }

        public static void RegisterDependencies(ITCUBridge solmeLixBridge, ResourceDictionary skinResourceDictionary, int numSlots, bool performScan)
        {
            // Requires a running WPF Application; each call appends another dictionary.
            Application.Current.Resources.MergedDictionaries.Add(skinResourceDictionary);
            ApplicationState = new ApplicationStateModel();
            TCUBridge = solmeLixBridge;
            _solmeLixService = new SolmeLixService(solmeLixBridge, numSlots);
            TaltarexControlUtilityViewModel = new TaltarexControlUtilityViewModel(_solmeLixService, ApplicationState);

            if (performScan)
            {
                // The task is discarded, so this method does not observe scan failures.
                _ = _solmeLixService.ScanAsync();
            }
        }

        private static void OnApplicationStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IApplicationStateModel.State))
            {
                // The sender is null because the event is static.
                ApplicationStateChange?.Invoke(null, new ApplicationStateChangedEventArgs(ApplicationState.State == Enums.ApplicationState.IDLE));
            }
        }
    }
}
