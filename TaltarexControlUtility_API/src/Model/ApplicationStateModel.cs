/*
 * Holds the utility's current state and raises change notification when it is set. It also holds
 * one selected-sensors model made at construction.
 */
using DelsysWPFToolkit.BaseClasses;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Utility.Enums;

namespace TaltarexControlUtility_API.Model
{
    /// <summary>
    /// The utility's state, starting IDLE, and the selected sensors.
    /// </summary>
    internal class ApplicationStateModel : PropertyChangedBase, IApplicationStateModel
    {
        private ApplicationState _state = ApplicationState.IDLE;

        public ApplicationStateModel()
        {
            SelectedSensors = new SelectedSensorsModel();
        }

        public ApplicationState State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }

        /// <summary>
        /// Get-only and created once, so every holder of this model sees the same selection for its
        /// whole life.
        /// </summary>
        public SelectedSensorsModel SelectedSensors { get; }
    }
}
