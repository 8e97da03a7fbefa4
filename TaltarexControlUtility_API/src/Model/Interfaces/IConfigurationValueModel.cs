using System.Collections.Generic;

namespace TaltarexControlUtility_API.Model.Interfaces
{
    /// <summary>
    /// One value of an option, with the values of other options that never occur together with it.
    /// </summary>
    internal interface IConfigurationValueModel
    {
        string Value { get; }

        bool IsBlocked { get; set; }

        IEnumerable<IConfigurationValueModel> BlockedValues { get; }

        void AddBlockedValue(IConfigurationValueModel value);
    }
}
