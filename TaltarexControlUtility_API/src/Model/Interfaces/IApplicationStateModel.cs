using System.ComponentModel;
using TaltarexControlUtility_API.Utility.Enums;

namespace TaltarexControlUtility_API.Model.Interfaces
{
    /// <summary>
    /// The utility's state and the sensors selected for streaming; raises PropertyChanged "State".
    /// </summary>
    internal interface IApplicationStateModel : INotifyPropertyChanged
    {
        ApplicationState State { get; set; }

        SelectedSensorsModel SelectedSensors { get; }
    }
}
