using System.Threading.Tasks;
using System.Windows.Input;
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;

namespace TaltarexControlUtility_API.ViewModel.Pairing
{
    /// <summary>
    /// The popup that asks for the number of the next sensor to add. SensorNumber completes with
    /// the entered number on OK and with -1 on Cancel, which ends the pairing loop.
    /// </summary>
    public class PairingViewModel : PropertyChangedBase
    {
        private const int CANCELLED_SENSOR_NUMBER = -1;

        private readonly TaskCompletionSource<int> _sensorNumber = new TaskCompletionSource<int>();
        private int _enteredSensorNumber;

        public PairingViewModel() : this(null)
        { }

        public PairingViewModel(string message)
        {
            Message = message;
            OkCommand = new DelegateCommand((_) => _sensorNumber.TrySetResult(EnteredSensorNumber));
            CancelCommand = new DelegateCommand((_) => _sensorNumber.TrySetResult(CANCELLED_SENSOR_NUMBER));
        }

        public string Message { get; }

        public int EnteredSensorNumber
        {
            get => _enteredSensorNumber;
            set => SetProperty(ref _enteredSensorNumber, value);
        }

        public Task<int> SensorNumber => _sensorNumber.Task;

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }
    }
}
