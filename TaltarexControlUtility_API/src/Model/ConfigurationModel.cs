/*
 * Keeps one sensor's sample-mode configuration: the mode saved for it, the mode currently
 * selected, and the option values shown for that selection. The constructor finds the saved mode
 * by matching the bridge's mode string, selects it, and then copies its option values into the
 * visible options. Each new selection writes its mode string back to the bridge. If that changes
 * the bridge's bandwidth, the shared selection may be told, and a Bandwidth change is raised. Only
 * Channels changes are forwarded from the bridge.
 */
using DelsysWPFToolkit.BaseClasses;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Utility.Enums;

namespace TaltarexControlUtility_API.Model
{
	internal class ConfigurationModel : PropertyChangedBase, IConfigurationModel
	{
		private ITCUSensorBridge _sensorData;
		private IParsedSampleModeModel _savedMode;
		private IParsedSampleModeModel _selectedMode;

		public ConfigurationModel(
			ITCUSensorBridge sensorData,
			IDictionary<ConfigurationSource, ICollection<IConfigurationOptionModel>> configurationData,
			IDictionary<ConfigurationSource, ICollection<IParsedSampleModeModel>> parsedSampleModes)
		{
			SensorData = sensorData;
			ConfigurationData = configurationData;
			ParsedSampleModes = parsedSampleModes;

			// No break here, so if several sources hold the same mode string, the last one found
			// becomes SavedMode.
			foreach (ConfigurationSource source in ParsedSampleModes.Keys)
			{
				foreach (IParsedSampleModeModel mode in ParsedSampleModes[source])
				{
					if (mode.ModeString == sensorData.SelectedSampleMode)
					{
						SavedMode = mode;
					}
				}
			}
			if (SavedMode == null)
			{
				// Falls back to the first mode of the first source; First throws if either
				// collection is empty.
				SavedMode = ParsedSampleModes.First().Value.First();
			}
			// SelectedMode is still null here, so this always selects this model's own instance
			// matching SavedMode. ResetSelectedValues below needs that selection.
			SetSelectedMode(SavedMode, false);
			ResetSelectedValues();
		}

		public int Bandwidth { get => SensorData.Bandwidth; }
		public ICollection<ITCUSensorChannelBridge> Channels { get => SensorData.Channels; }

		public IDictionary<ConfigurationSource, ICollection<IConfigurationOptionModel>> ConfigurationData { get; }
		public ICollection<ConfigurationSource> ConfigurationTypes => ConfigurationData.Keys;

		public IDictionary<ConfigurationSource, ICollection<IParsedSampleModeModel>> ParsedSampleModes { get; }

		public IParsedSampleModeModel SavedMode
		{
			get => _savedMode;
			private set => SetProperty(ref _savedMode, value);
		}

		public IParsedSampleModeModel SelectedMode
		{
			get => _selectedMode;
			private set
			{
				// A null value falls back to SavedMode, and the bridge gets the new mode string
				// before listeners are told.
				_selectedMode = value ?? SavedMode;
				SensorData.SelectedSampleMode = SelectedMode.ModeString;
				RaisePropertyChanged(nameof(SelectedMode));
			}
		}

		public int SelectedModeNumber { get => _sensorData.SelectedSampleModeNumber; }

		public ITCUSensorBridge SensorData
		{
			private get => _sensorData;
			set
			{
				if (_sensorData != null)
				{
					_sensorData.PropertyChanged -= OnSensorDataPropertyChanged;
				}
				_sensorData = value ?? throw new Exception($"{nameof(SensorData)} cannot be null.");
				// Channel changes are heard from the current bridge only.
				_sensorData.PropertyChanged += OnSensorDataPropertyChanged;
				// Null during construction, so no selection is pushed to the bridge until a mode
				// has been saved.
				if (SavedMode != null)
				{
					SelectedMode = SavedMode;
				}
			}
		}

		public void ResetSelectedValues()
		{
			// Needs ConfigurationData to hold a key for the selected mode's source, or the indexer
			// throws.
			foreach (IConfigurationOptionModel model in ConfigurationData[SelectedMode.SourceValue])
			{
				if (model.IsVisible && SelectedMode.ConfigurationModels.ContainsKey(model.Option))
				{
					model.SelectedValue = SelectedMode.ConfigurationModels[model.Option];
				}
			}
		}

		public void SaveSelectedMode()
		{
			SavedMode = SelectedMode;
		}

		public void SetSelectedMode(IParsedSampleModeModel mode, bool isSensorSelected)
		{
			// Bandwidth is read from the bridge, so it is compared before and after the mode
			// string is written to it.
			int startingBandwidth = Bandwidth;
			// A mode with the same string as the current one changes nothing. A null mode with a
			// selection present reselects SavedMode.
			if (SelectedMode == null || !SelectedMode.ModeString.Equals(mode?.ModeString))
			{
				SelectedMode = mode != null ? GetModeForThisSensor(mode) : SavedMode;
			}
			if (startingBandwidth != Bandwidth)
			{
				if (isSensorSelected)
				{
					Utility.Singleton.ApplicationState.SelectedSensors.UpdateSelectedBandwidth();
				}
				RaisePropertyChanged(nameof(Bandwidth));
			}
		}

		/// <summary>
		/// Swaps the given mode for the instance with the same string in this model's own list for
		/// that source; throws if there is none.
		/// </summary>
		private IParsedSampleModeModel GetModeForThisSensor(IParsedSampleModeModel mode)
		{
			IParsedSampleModeModel matchingMode = null;
			foreach (IParsedSampleModeModel configurationSampleMode in ParsedSampleModes[mode.SourceValue])
			{
				if (mode.ModeString.Equals(configurationSampleMode.ModeString))
				{
					matchingMode = configurationSampleMode;
					break;
				}
			}
			if (matchingMode == null)
			{
				throw new Exception("Could not find mode");
			}
			return matchingMode;
		}

		private void OnSensorDataPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Channels))
			{
				RaisePropertyChanged(e.PropertyName);
			}
		}
	}
}
