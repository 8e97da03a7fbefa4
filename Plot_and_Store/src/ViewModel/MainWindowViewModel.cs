/*
 * Builds the main window's view model and starts the hardware pipeline. The constructor creates
 * the shared application state, the overlay, the project/subject selector, a placeholder
 * collection tab and the review tab, then tries InitializeAPIPipeline. On success, that method
 * creates the streaming service and points the TCU's popup factories at the overlay. It then swaps
 * in the real collection tab on the UI thread. Changes to application state flow through
 * OnApplicationStatePropertyChanged into UpdateDisplayContent. That method toggles
 * ArePlotsVisible, whose setter picks a streaming or non-streaming plot control bar.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using SolmeLix.Bridge;
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.Model;
using Plot_and_Store.Service;
using Plot_and_Store.Utility;
using Plot_and_Store.View;
using Plot_and_Store.View.UserControls.Plot;
using Plot_and_Store.ViewModel.FileSystem;
using Plot_and_Store.ViewModel.FileSystem.FileSystemInterface;
using Plot_and_Store.ViewModel.FileSystem.Validation;
using Plot_and_Store.ViewModel.MainViewTab;
using Plot_and_Store.ViewModel.MainViewTab.Abstract;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Overlay.OverlayContent;
using Plot_and_Store.ViewModel.Plots;
using Plot_and_Store.ViewModel.Plots.Abstract;
using Plot_and_Store.ViewModel.Settings;
using Plot_and_Store.ViewModel.Settings.TaltarexSystems;
using TaltarexControlUtility_API.Utility;

namespace Plot_and_Store.ViewModel
{
    internal class MainWindowViewModel : PropertyChangedBase
    {
        private const int SENSOR_TYPE_MAIZE = 29;
        private readonly ApplicationStateViewModel _applicationState;
        private readonly MasterBridge _bridge;
        private readonly DelsysParameters _delsysParameters;
        private readonly ProjectSubjectSelectorViewModel _projectSubjectSelector;
        private readonly ReviewTabViewModel _reviewTab;
        private bool _arePlotsVisible;
        private CollectionTabViewModelBase _collectionTab;
        private readonly DelegateCommand _openSettingsCommand;
        private readonly DelsysLicenseManager _licenseManager;
        private MainViewTabViewModel _selectedTab;
        private SolmeLixService _api;

        public SettingsViewModel SettingsViewModel { get; } = new SettingsViewModel();
        public ObservableCollection<MainViewTabViewModel> Tabs { get; } = new ObservableCollection<MainViewTabViewModel>();
        public string WindowTitle { get; } = "Taltarex Discover - 1.4.2";

        public MainWindowViewModel()
        {
            MasterBridge.DebugStream = Logger.Log;
            _applicationState = new ApplicationStateViewModel();
            // Subscribed before anything else so every later State change, including ones raised
            // during pipeline setup, reaches UpdateDisplayContent.
            _applicationState.PropertyChanged += OnApplicationStatePropertyChanged;
            // The sensor list's first scan starts while the bridge registers it below, and its later
            // changes may come from a worker thread, so they reach the state on the UI thread.
            Singleton.ApplicationStateChange += (sender, e) => Application.Current.Dispatcher.Invoke(() => _applicationState.IsSensorListIdle = e.IsIdle);

            HiddenSensorModes.HideModes(SENSOR_TYPE_MAIZE);

            _bridge = MasterBridge.Instance;
            _bridge.SetCSVAutoWrite(false);
            // The overlay must exist before the selector, the tabs and the popup factories, which
            // all receive it.
            OverlayViewModel = new OverlayViewModel();

            _delsysParameters = DelsysParameters.Instance;
            _delsysParameters.Initialize(@"YOUR_PUBLIC_KEY", @"YOUR_LICENSE",
                                   $"Taltarex Discover", "1.4.2");

            _projectSubjectSelector = new ProjectSubjectSelectorViewModel(_delsysParameters, OverlayViewModel);

            // The placeholder tab gets the pipeline initializer as a delegate; after a successful
            // init it is replaced in Tabs by a CollectionTabViewModel.
            _collectionTab = new NoBaseCollectionTabViewModel(OverlayViewModel, InitializeAPIPipeline);
            Tabs.Add(_collectionTab);

            _reviewTab = new ReviewTabViewModel(_applicationState, _projectSubjectSelector, _bridge.Plotter, _delsysParameters, OverlayViewModel, _bridge.CsvWriter);
            Tabs.Add(_reviewTab);

            // Set while PlotViewModel is still null; the setter only touches PlotViewModel when
            // the value changes to true, so false here does no plot work.
            ArePlotsVisible = false;
            PlotViewModel = new PlotViewModel(_delsysParameters, _bridge.Plotter);

            // Runs after both tabs are in Tabs, because a successful init looks up the placeholder
            // tab's index to replace it.
            InitializeAPIPipeline();

            _licenseManager = new DelsysLicenseManager();
            // May open a modal warning window, which blocks the constructor until it is closed.
            CheckTimeLeftOnLicense();

            _openSettingsCommand = new DelegateCommand(OnOpenSettings);

        }

        public bool ArePlotsVisible
        {
            get => _arePlotsVisible;
            set
            {
                // Controls are rebuilt only on a change to true; staying visible or hiding keeps
                // the current control bar.
                if (SetProperty(ref _arePlotsVisible, value) && _arePlotsVisible)
                {
                    // Without a streaming service, or in the Shpf state, the control bar gets no
                    // service reference; otherwise it gets _api.
                    if (_api == null || _applicationState.State == ApplicationState.Shpf)
                        PlotViewModel.SetPlotControls(view => new NoStreamingPlotsControlBarViewModel(_applicationState, _bridge.Plotter, view));
                    else
                        PlotViewModel.SetPlotControls(view => new StreamingPlotsControlBarViewModel(_applicationState, _bridge.Plotter, view, _api));
                }
            }
        }
        public OverlayViewModel OverlayViewModel { get; }

        public PlotViewModel PlotViewModel { get; }

        public MainViewTabViewModel SelectedTab
        {
            get => _selectedTab;
            set
            {
                // OnTabOpened runs on every assignment, including re-assigning the same tab,
                // because the SetProperty result is not checked.
                SetProperty(ref _selectedTab, value);
                _selectedTab?.OnTabOpened();
            }
        }

        public ICommand OpenSettingsCommand => _openSettingsCommand;

        public void SetAppHotkeys(MainWindow main)
        {
            // Each call adds another KeyDown subscription, so calling it twice makes the plotter
            // handler run twice per key.
            main.KeyDown += _bridge.Plotter.CustomPlotsControlPanel_KeyDown;
        }

        private void CheckTimeLeftOnLicense()
        {
            // call to LicenseManager to check the Licensing Dates 
            LicenseWarningWindow _warningWindow = _licenseManager.ShowLicenseWarningPopUp();

            // if a warning window is needed
            if (!(_warningWindow is null))
            {
                // open license warning window
                _warningWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Assigned to both TCU manager delegates: it wraps the given view model in an overlay
        /// entry, shows it at once, and returns that same entry as the popup manager.
        /// </summary>
        private EldaDex.TCU.PopupView.PopupViewManager<T> GetTCUPopupManager<T>(T viewModel)
        {
            var tcuPopupOverlay = new TCUPopupOverlayViewModel<T>(viewModel);
            OverlayViewModel.Show(tcuPopupOverlay);
            return tcuPopupOverlay;
        }

        private bool InitializeAPIPipeline()
        {
            var masterTheme = new ResourceDictionary {
                Source = new Uri("pack://application:,,,/TaltarexDiscover;component/View/Resources/TCUTheme.xaml")
            };
            // The service, TCU wiring and tab swap below happen only when the bridge reports
            // success; on failure the placeholder tab and null _api stay in place.
            var success = _bridge.InitializeBridge(masterTheme);
            if (success)
            {
                var streamingInfo = new StreamingInfoModel();
                _api = new SolmeLixService(_applicationState, _bridge.RfPipelineController, _bridge.Plotter, _delsysParameters, OverlayViewModel, streamingInfo);
                // After a stream ends, OnStreamCompleted reloads the project lists and refreshes
                // the open tab so new recordings appear.
                _api.StreamCompleted += OnStreamCompleted;

                var tcu = _bridge.RfPipelineController.TCU;
                // Lets the application state track the TCU.
                _applicationState.AddBridge(tcu);

                tcu.GetNewErrorMessageManagerInstance = GetTCUPopupManager;
                tcu.GetNewPairingManagerInstance = GetTCUPopupManager;

                // Tab and settings collections are bound to the view, so they are changed
                // synchronously on the UI thread even if init ran on another thread.
                Application.Current.Dispatcher.Invoke(
                   delegate
                   {
                       SettingsViewModel.InsertTabInOrder(new TaltarexSystemTabViewModel(_bridge.RfPipelineController.DelsysPipeline));
                       // Replacing by index keeps the collection tab in its original position
                       // ahead of the review tab.
                       var replaceIdx = Tabs.IndexOf(_collectionTab);
                       _collectionTab = new CollectionTabViewModel(_api, _delsysParameters, _projectSubjectSelector, streamingInfo);
                       Tabs[replaceIdx] = _collectionTab;
                       // Selecting the new tab runs its OnTabOpened through the SelectedTab
                       // setter.
                       SelectedTab = _collectionTab;
                   });
            }
            return success;
        }

        private void OnOpenSettings(object obj)
        {
            OverlayViewModel.Show(SettingsViewModel);
        }

        private void UpdateDisplayContent()
        {
            // Runs the switch synchronously on the UI thread, whichever thread raised the State
            // change, because it changes bound properties and the overlay.
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (_applicationState.State)
                {
                    case ApplicationState.Idle:
                        ArePlotsVisible = false;
                        break;
                    case ApplicationState.Preview:
                    case ApplicationState.Stream:
                    case ApplicationState.PostStream:
                    case ApplicationState.Shpf:
                        ArePlotsVisible = true;
                        break;
                    // Plots are shown while armed, and a loading overlay stays up until something
                    // else replaces or closes it.
                    case ApplicationState.TriggerArmed:
                        ArePlotsVisible = true;
                        var newOverlay = new LoadingOverlayViewModel { LoadingMessage = "Waiting for Start Trigger" };
                        OverlayViewModel.Show(newOverlay);
                        break;
                    // Any other state leaves ArePlotsVisible unchanged.
                    default:
                        break;
                }
            });
        }
        private void OnApplicationStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only State changes matter here; other state properties, such as sensor-list
            // idleness, are ignored.
            if (e.PropertyName == nameof(_applicationState.State))
            {
                UpdateDisplayContent();
            }
        }

        private void OnStreamCompleted(object sender, EventArgs e)
        {
            // Project and subject lists are reloaded first so the tab refresh sees the files the
            // stream just wrote.
            _projectSubjectSelector.ReloadItems();
            SelectedTab?.RefreshContent();
        }
    }
}
