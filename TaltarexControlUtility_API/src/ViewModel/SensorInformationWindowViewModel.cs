/*
 * Backs a window showing one sensor's details; each display property reads the sensor model when
 * accessed and formats it as a string. Show creates and opens the window with this object as its
 * data context, and the close command closes the window last shown.
 */
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;
using System;
using System.Windows;
using System.Windows.Input;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Utility.Converters;
using TaltarexControlUtility_API.View;

namespace TaltarexControlUtility_API.ViewModel
{
    internal class SensorInformationWindowViewModel : PropertyChangedBase
    {
        private readonly ITaltarexRfSensorModel _model;
        /// <summary>
        /// Set by Show and replaced on each call, so the close command only closes the most recent
        /// window.
        /// </summary>
        private SensorInformationWindow _view;
        private readonly ModeStringDisplayConverter _modeStringConverter = new ModeStringDisplayConverter();

        public SensorInformationWindowViewModel(ITaltarexRfSensorModel model)
        {
            _model = model;

            // The can-execute predicate always returns true, so the close command is never
            // disabled.
            CloseWindowCommand = new DelegateCommand(OnCloseWindow, (_) => true);
        }

        public string SensorId => _model.SensorId.ToString();

        public string FirmwareVersion => _model.FirmwareVersion;

        public string ModeNumber => _model.Configuration.SelectedModeNumber.ToString();

        public string ModeString => _modeStringConverter.GetDisplayString(_model.Configuration.SelectedMode.ModeString);

        public string PowerOnCount => _model.PowerOnCount.ToString();

        public string TimeOn
        {
            get
            {
                // Whole days count as hours. For example, 90061 s shows as 25h 1m 1s.
                var timeOn = new TimeSpan(0, 0, _model.PowerOnTimeSeconds);
                // The %m and %s custom formats give unpadded minute and second components.
                return $"{(int)timeOn.TotalHours}h {timeOn:%m}m {timeOn:%s}s";
            }
        }

        public ICommand CloseWindowCommand { get; } 


        public void Show(Window owner)
        {
            _view = new SensorInformationWindow
            {
                DataContext = this,
                Owner = owner
            };
            _view.Show();
        }

        private void OnCloseWindow(object obj)
        {
            _view?.Close();
        }
    }
}
