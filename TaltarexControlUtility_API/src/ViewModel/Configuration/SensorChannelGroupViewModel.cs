using System.Collections.Generic;
using System.Linq;

namespace TaltarexControlUtility_API.ViewModel.Configuration
{
    /// <summary>
    /// The channels of the configured sensor, with a select-all checkbox.
    /// </summary>
    internal class SensorChannelGroupViewModel
    {
        public SensorChannelGroupViewModel(ICollection<SensorChannelViewModel> channels)
        {
            Channels = channels;
        }

        public ICollection<SensorChannelViewModel> Channels { get; }

        /// <summary>
        /// Shows every channel, or hides them all when all are shown already.
        /// </summary>
        public void OnSelectAllCheckboxClicked()
        {
            bool isActive = !Channels.All(channel => channel.IsActive);
            foreach (SensorChannelViewModel channel in Channels)
            {
                channel.IsActive = isActive;
            }
        }
    }
}
