using DelsysWPFToolkit.BaseClasses;
using TaltarexControlUtility_API.Bridge;

namespace TaltarexControlUtility_API.ViewModel.Configuration
{
    /// <summary>
    /// One channel in the configuration view. Changes stay here until SaveChanges writes them to the
    /// channel.
    /// </summary>
    internal class SensorChannelViewModel : PropertyChangedBase
    {
        private readonly ITCUSensorChannelBridge _channel;
        private bool _isActive;
        private string _name;

        public SensorChannelViewModel(ITCUSensorChannelBridge channel)
        {
            _channel = channel;
            _isActive = channel.IsActive;
            _name = channel.Name;
        }

        /// <summary>
        /// Only channels that are shown can be renamed.
        /// </summary>
        public bool IsEditable => _channel.IsActive;

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public void SaveChanges()
        {
            _channel.IsActive = IsActive;
            _channel.Name = Name;
        }
    }
}
