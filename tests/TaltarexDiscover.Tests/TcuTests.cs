/*
 * Tests the sensor configuration model with a fake sensor bridge: saving a mode chosen through one
 * option, the command gated by application state, option rules that block, keep or clear values
 * and autocomplete, the two mode-string parsers, the firmware check and the time-on display. The
 * static constructor installs the shared application state the view models read, and EldaDexTests
 * runs it too before using the sensor list. FakeSensor supplies a type, a selected mode and a list
 * of modes and otherwise returns fixed values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.Model;
using TaltarexControlUtility_API.Service;
using TaltarexControlUtility_API.Utility;
using TaltarexControlUtility_API.Utility.Enums;
using TaltarexControlUtility_API.ViewModel;
using Xunit;

namespace TaltarexDiscover.Tests
{
    public class TcuTests
    {
        /// <summary>
        /// Each pair of modes differs in one setting, ACC 16g against 8g and G=2 against G=1, so
        /// moving between them takes one option change.
        /// </summary>
        private const string EMG_ACC_16G = "EMG raw (1926Hz), ACC 16g (148Hz), +/-11mv, 20-450Hz";
        private const string EMG_ACC_8G = "EMG raw (1926Hz), ACC 8g (148Hz), +/-11mv, 20-450Hz";
        private const string MAIZE_G1 = "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=1|";
        private const string MAIZE_G2 = "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=2|";

        /// <summary>
        /// Runs once per process before this class is first used; the property is set by reflection
        /// because its setter is not public.
        /// </summary>
        static TcuTests()
        {
            // RegisterDependencies needs a WPF application; the tests only need the state model.
            typeof(Singleton).GetProperty("ApplicationState", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new ApplicationStateModel());
        }

        [Theory]
        [InlineData(14, EMG_ACC_16G, EMG_ACC_8G, "1 HF Chan, 3 LF Chans (x1813)", "accRange", "8")]
        [InlineData(29, MAIZE_G2, MAIZE_G1, "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=1|Inputs Shorted|", "gain", "1")]
        public void ConfiguringASensorSavesTheOneMatchingMode(int type, string current, string target, string ignored, string option, string value)
        {
            // The current mode is both selected and listed, next to the target and a third mode.
            var sensor = new FakeSensor(type, current, current, target, ignored);
            var model = new TaltarexRfSensorModel(sensor);
            Assert.Equal(current, model.Configuration.SavedMode.ModeString);
            Assert.Equal(current, sensor.SelectedSampleMode);

            model.ConfigurationService.ConfigurationViewIsOpen = true;
            // One option is offered, and it is the one in which the current and target mode
            // strings differ.
            var optionViewModel = Assert.Single(model.ConfigurationService.SetSelectedConfigurationSource(model.ConfigurationService.DefaultConfigurationSource));
            Assert.Equal(option, optionViewModel.Option);
            optionViewModel.SelectedValue = optionViewModel.Values.Single(v => v.Value == value);
            Assert.True(model.ConfigurationService.CanSaveConfiguration);
            model.ConfigurationService.SaveConfiguration();

            // Saving moves the sensor to the target mode and records it as the saved mode.
            Assert.Equal(target, sensor.SelectedSampleMode);
            Assert.Equal(target, model.Configuration.SavedMode.ModeString);
        }

        [Fact]
        public void OnlyAnIdleUtilityConfiguresASensor()
        {
            var sensor = new TaltarexRfSensorViewModel(new TaltarexRfSensorModel(new FakeSensor(14, EMG_ACC_16G, EMG_ACC_16G, EMG_ACC_8G)));
            // Every application state is tried; only IDLE lets the configure command run.
            foreach (ApplicationState state in Enum.GetValues(typeof(ApplicationState)))
            {
                Singleton.ApplicationState.State = state;
                Assert.Equal(state == ApplicationState.IDLE, sensor.ConfigureCommand.CanExecute(null));
            }
            // The state is process-wide, so it is put back to IDLE for later tests.
            Singleton.ApplicationState.State = ApplicationState.IDLE;
        }

        [Fact]
        public void OptionRulesBlockClearAndAutocomplete()
        {
            // The extra mode is the only one with 1111 Hz and it pairs with ACC 8g, while the
            // selected mode uses 16g.
            var options = new ModeParsingService(new FakeSensor(14, EMG_ACC_16G, EMG_ACC_16G, EMG_ACC_8G, "EMG raw (1111Hz), ACC 8g (148Hz), +/-11mv, 20-450Hz")).ConfigurationModel.ConfigurationData[ConfigurationSource.EMG_ACC];
            var rate = options.Single(o => o.Option == "emgRate");
            var service = new ConfigurationOptionService(options, false);

            service.SelectValue(rate.Values.Single(v => v.Value == "1111")); // blocked by accRange 16
            Assert.Equal("1926", rate.SelectedValue.Value);
            var accRate = options.Single(o => o.Option == "accRate");
            service.SelectValue(accRate.SelectedValue); // one value only: can't be cleared
            Assert.Equal("148", accRate.SelectedValue.Value);
            service.SelectValue(rate.SelectedValue); // selected again: cleared
            Assert.Null(rate.SelectedValue);

            service.DoAutocompleteConfigurations = true; // 1111 is blocked by accRange 16
            // Autocomplete fills the cleared rate with the only value that fits accRange 16.
            Assert.Equal("1926", rate.SelectedValue.Value);
        }

        [Theory]
        [InlineData(false, "1 HF Chan, 3 LF Chans (x1813)", "UNKNOWN gain=1813,hfChannels=1,lfChannels=3")]
        [InlineData(true, MAIZE_G1, "EMG_16_CH bandwidth=DC-500,ec=local,emgBits=17,emgChannels=16,emgRate=1000,gain=1,rld=RLDMID,rldMon=off,sinc=off")]
        [InlineData(true, "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=6|1,2,3,4|", "EMG_4_CH activeChannels=1,2,3,4,bandwidth=20-950,ec=local,emgBits=24,emgChannels=4,emgRate=2000,gain=6,rld=RLDMID,sinc=on")]
        [InlineData(false, "EMG (x1000), 20-450Hz", "EMG bandwidth=20-450,emgChannels=1,gain=1000")]
        [InlineData(false, "EMG raw x4, 20-450Hz, ACC 16g", "EMG_ACC accRange=16,bandwidth=20-450,emgChannels=4,signalType=raw")]
        public void ParsersReadTheListedModeStrings(bool isMaize, string mode, string expected)
        {
            // The flag picks the parser that the listed string is written for.
            var parsed = (isMaize ? new MaizeSensorModeParser() : new TaltarexSensorModeParser()).ParseMode(mode);

            Assert.Equal(mode, parsed.ModeString);
            // Keys are sorted ordinally so the result does not depend on dictionary order, and
            // joined after the source value, e.g. "EMG bandwidth=20-450,emgChannels=1,gain=1000".
            Assert.Equal(expected, parsed.SourceValue + " " + string.Join(",", parsed.Configurations.OrderBy(c => c.Key, StringComparer.Ordinal).Select(c => c.Key + "=" + c.Value)));
        }

        [Theory]
        [InlineData(false, "SIG raw x4 (1926 Hz-148Hz), Low Bandwidth")]
        [InlineData(true, "4ch|1000Hz|17bit|LEC|RLDMID|DC-450|NO SINC|G=1|rails|")]
        public void ParsersRefuseTheIgnoredModeStrings(bool isMaize, string mode)
        {
            // Any exception type counts as a refusal.
            Assert.ThrowsAny<Exception>(() => (isMaize ? new MaizeSensorModeParser() : new TaltarexSensorModeParser()).ParseMode(mode));
        }

        [Theory]
        [InlineData("40-43", false)]
        [InlineData("44", true)]
        public void PairingRefusesOnlyFirmwareOlderThan40Dash44(string firmware, bool valid)
        {
            // The private check is called on an instance whose constructor never ran.
            var check = typeof(SolmeLixService).GetMethod("HasValidSensorFirmware", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(valid, check.Invoke(RuntimeHelpers.GetUninitializedObject(typeof(SolmeLixService)), new object[] { new FakeSensor(14, EMG_ACC_16G) { FirmwareVersion = firmware } }));
        }

        [Fact]
        public void SensorInformationCountsWholeDaysOfTimeOnAsHours()
        {
            var sensor = new FakeSensor(14, EMG_ACC_16G, EMG_ACC_16G) { PowerOnTimeSeconds = 90061 };
            // 90061 s is one day (86400), one hour (3600), one minute and one second, so the day
            // is folded into hours: 25h 1m 1s.
            Assert.Equal("25h 1m 1s", new SensorInformationWindowViewModel(new TaltarexRfSensorModel(sensor)).TimeOn);
        }

        /// <summary>
        /// Property changes are never raised, each read of Channels returns a new empty list, and
        /// the default firmware 40-44 passes the pairing check.
        /// </summary>
        private class FakeSensor : ITCUSensorBridge
        {
            public FakeSensor(int type, string selected, params string[] modes)
            {
                SensorType = type;
                SelectedSampleMode = selected;
                SampleModes = modes;
            }

            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public int SensorId => 1;
            public int SensorNumber => 1;
            public int SensorType { get; }
            public string FirmwareVersion { get; set; } = "40-44";
            public ICollection<string> SampleModes { get; }
            public string SelectedSampleMode { get; set; }
            public int SelectedSampleModeNumber => 0;
            public int Bandwidth => 1;
            public ICollection<ITCUSensorChannelBridge> Channels => new List<ITCUSensorChannelBridge>();
            public int PowerOnCount => 0;
            public int PowerOnTimeSeconds { get; set; }
            public bool IsSelected { get; set; }
        }
    }
}
