using System.Collections.Generic;

namespace TaltarexControlUtility_API.Model.Interfaces
{
    /// <summary>
    /// One option of a source (such as "emgRate") with every value the sensor's modes give it.
    /// </summary>
    internal interface IConfigurationOptionModel
    {
        string Option { get; }

        bool CanClear { get; }

        bool IsVisible { get; }

        IConfigurationValueModel SelectedValue { get; set; }

        ICollection<IConfigurationValueModel> Values { get; }

        /// <summary>
        /// Returns the value object for the text, the same object each time for the same text.
        /// </summary>
        IConfigurationValueModel AddValue(string value);
    }
}
