/*
 * Variant of the mode parsing service that parses modes with a MaizeSensorModeParser and
 * auto-selects only those options that cannot be cleared.
 */
using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Utility.Enums;
using TaltarexControlUtility_API.Utility;

namespace TaltarexControlUtility_API.Service
{
    internal class MaizeModeParsingService : ModeParsingService
    {
        public MaizeModeParsingService(ITCUSensorBridge sensorData) : base(sensorData, new MaizeSensorModeParser()) { }

        protected override bool IsOptionAutoSelected(IConfigurationOptionModel option) => !option.CanClear;
    }
}
