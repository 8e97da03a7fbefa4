/*
 * Exposes the utility's view model to external callers as plain calls that return success flags
 * and out strings. Actions run synchronously on the WPF UI thread through
 * Application.Current.Dispatcher.Invoke, and success is then judged by reading
 * Singleton.ApplicationState.State afterwards. ConfigureSensor must succeed first: it stores the
 * sensor in _focusedSensor, which the option, value, apply, clear, save and close methods all act
 * on, and a save or close that brings the state back to IDLE clears it again. Sensors are looked
 * up by their SensorNumber string, and display names of options and configuration types are turned
 * into upper-case command tokens before being compared or returned.
 */
using System;
using System.Collections.Generic;
using TaltarexControlUtility_API.Utility.Converters;
using TaltarexControlUtility_API.Utility.Enums;
using TaltarexControlUtility_API.ViewModel;
using TaltarexControlUtility_API.ViewModel.Configuration;
using System.Windows;

namespace TaltarexControlUtility_API.Utility
{
    /// <summary>
    /// Methods returning bool? use true for success and false when no configuration window is open
    /// or the required state is not met. They use null when nothing matches: the sensor number in
    /// ConfigureSensor, or the option or type name in the others.
    /// </summary>
    public class TaltarexControlUtilitySDKBridge
    {
        /// <summary>
        /// Supplies the commands, the sensor list and the state that the bridge drives; it is set
        /// once by the constructor.
        /// </summary>
        private TaltarexControlUtilityViewModel _viewModel;
        /// <summary>
        /// Sensor whose configuration window was opened through ConfigureSensor. It is null when
        /// none is open, and every configuration call then returns false.
        /// </summary>
        private TaltarexRfSensorViewModel _focusedSensor;

        internal TaltarexControlUtilitySDKBridge(TaltarexControlUtilityViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void Scan()
        {
            // Invoke blocks until the command has executed on the UI thread; Scan reports no
            // status.
            Application.Current.Dispatcher.Invoke(() =>
            {
                _viewModel.ScanCommand.Execute(null);
            });
        }

        public bool StopPairing()
        {
            // PairCommand is only dispatched while pairing is in progress and the command allows
            // it; otherwise nothing runs.
            if (Singleton.ApplicationState.State == ApplicationState.PAIRING && _viewModel.PairCommand.CanExecute(null))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _viewModel.PairCommand.Execute(null);
                });
            }

            // Reports the state after the call, so this is also true when pairing was never
            // running and the state was already IDLE.
            return Singleton.ApplicationState.State == ApplicationState.IDLE;
        }

        public bool ApplyAllConfiguration()
        {
            if (_focusedSensor != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _focusedSensor.Configuration.ApplyToAll();
                });
                // True only means ApplyToAll was run for the focused sensor, not that anything
                // changed.
                return true;
            }
            return false;
        }

        public bool ClearConfiguration()
        {
            if (_focusedSensor != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _focusedSensor.Configuration.ClearConfiguration();
                });
                return true;
            }
            return false;
        }

        public bool CloseConfiguration()
        {
            if (_focusedSensor != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _focusedSensor.Configuration.CloseConfiguration(true);
                });

                // Closing only counts as done once the state is back to IDLE. Otherwise the focus
                // is kept, so a later close or save still targets this sensor.
                if (Singleton.ApplicationState.State == ApplicationState.IDLE)
                {
                    _focusedSensor = null;
                    return true;
                }
            }
            return false;
        }

        public bool GetConfigurationOptions(out string configOptions)
        {
            if (_focusedSensor != null)
            {
                configOptions = "";
                // Walks every row and every non-null option slot, appending each option's command
                // token followed by a comma and a space.
                foreach (var options in _focusedSensor.Configuration.ConfigurationOptionRows)
                {
                    foreach (var option in options.Options)
                    {
                        if (option != null)
                        {
                            configOptions += ToCommandConfigOption(option.Option) + ", ";
                        }
                    }
                }

                configOptions = configOptions.Substring(0, configOptions.Length - 2); //Stripping the ", " off the end
                return true;
            }
            configOptions = null;
            return false;
        }

        public bool SaveConfiguration()
        {
            if (_focusedSensor != null)
            {
                // The save is only dispatched when the view model allows it. Either way the result
                // depends on the state afterwards, so a refused save while still configuring
                // returns false and keeps the focus.
                if (_focusedSensor.Configuration.CanSaveConfiguration)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        _focusedSensor.Configuration.SaveExitConfiguration();
                    });
                }

                if (Singleton.ApplicationState.State == ApplicationState.IDLE)
                {
                    _focusedSensor = null;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when no sensor has this number. Returns false when the sensor cannot be
        /// configured or the state did not become CONFIGURING after the command. Returns true once
        /// the sensor is stored as the focus for later configuration calls.
        /// </summary>
        public bool? ConfigureSensor(string sensorNumber)
        {
            TaltarexRfSensorViewModel sensor = GetSensor(sensorNumber);
            if (sensor != null)
            {

                if (sensor.CanConfigure(null))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        sensor.ConfigureCommand.Execute(null);
                    });

                    if (Singleton.ApplicationState.State == ApplicationState.CONFIGURING)
                    {
                        _focusedSensor = sensor;
                        return true;
                    }
                }
                return false;
            }
            return null;
        }

        /// <summary>
        /// The return value says whether the sensor exists; the selection itself comes back in
        /// isSelected, which is false for a missing sensor.
        /// </summary>
        public bool IsSelected(string sensorNumber, out bool isSelected)
        {
            TaltarexRfSensorViewModel sensor = GetSensor(sensorNumber);
            if (sensor != null)
            {
                isSelected = sensor.IsSelected;
                return true;
            }
            isSelected = false;
            return false;
        }

        public bool GetConfigurationTypes(string sensorNumber, out string configTypes)
        {
            TaltarexRfSensorViewModel sensor = GetSensor(sensorNumber);
            if (sensor != null)
            {
                configTypes = "";
                foreach (var type in sensor.ConfigurationTypes)
                {
                    // Each type token is followed by one space and the last space is kept, so a
                    // non-empty result ends in a space.
                    configTypes += ToCommandConfigType(type) + " ";
                }
                return true;
            }
            configTypes = null;
            return false;
        }

        public bool GetConfigurationType(string sensorNumber, out string configType)
        {
            TaltarexRfSensorViewModel sensor = GetSensor(sensorNumber);
            if (sensor != null)
            {
                configType = ToCommandConfigType(sensor.SelectedConfigurationType);
                return true;
            }
            configType = null;
            return false;
        }

        public bool GetType(string sensorNumber, out int type)
        {
            TaltarexRfSensorViewModel sensor = GetSensor(sensorNumber);
            if (sensor != null)
            {
                type = SensorTypeStringConverter.GetTypeInt(sensor.SensorType);
                return true;
            }
            // -1 marks a missing sensor; found sensors get whatever number
            // SensorTypeStringConverter maps their type string to.
            type = -1;
            return false;
        }

        public bool GetFirmware(string sensorNumber, out string firmware)
        {
            TaltarexRfSensorViewModel sensor = GetSensor(sensorNumber);
            if (sensor != null)
            {
                firmware = sensor.FirmwareVersion;
                return true;
            }
            firmware = null;
            return false;
        }

        public bool Pair(int sensorNumber)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _viewModel.PairCommand.Execute(sensorNumber);
            });
            
            // Returns true after the command runs without checking the application state.
            return true;
        }

        public bool? GetConfigurationValues(string configOption, out string configValues)
        {
            configValues = null;
            if (_focusedSensor != null)
            {
                foreach (var option in _focusedSensor.Configuration.ConfigurationOptionRows)
                {
                    foreach (var configuration in option.Options)
                    {
                        // Option tokens are upper case and Equals compares case-sensitively, so
                        // configOption must be given in the same upper-case token form.
                        if (configuration != null && configOption.Equals(ToCommandConfigOption(configuration.Option)))
                        {
                            // An option with no listed values yields only its current selected
                            // value; otherwise all listed values are joined with ", ".
                            if (configuration.Values.Count == 0)
                            {
                                configValues = configuration.SelectedValue.Value;
                            }
                            else
                            {
                                configValues = "";
                                foreach (ConfigurationValueViewModel value in configuration.Values)
                                {
                                    configValues += value.Value + ", ";
                                }
                                configValues = configValues.Substring(0, configValues.Length - 2); //Stripping the ", " off the end
                            }
                            return true;
                        }
                    }
                }
                return null; // Unsupported ConfigOption
            }
            return false; // Not in Configuration Window
        }

        public bool? GetConfigurationValue(string configOption, out string selectedValue)
        {
            selectedValue = null;
            if (_focusedSensor != null)
            {
                foreach (var option in _focusedSensor.Configuration.ConfigurationOptionRows)
                {
                    foreach (var configuration in option.Options)
                    {
                        if (configuration != null)
                        {
                            // Unlike GetConfigurationValues, this returns the selected value even
                            // when the option lists choices.
                            if (configOption.Equals(ToCommandConfigOption(configuration.Option)))
                            {
                                selectedValue = configuration.SelectedValue.Value;
                                return true;
                            }
                        }
                    }
                }
                return null; // Unsupported ConfigOption
            }
            return false; // Not in Configuration Window
        }

        public bool? SetConfigurationType(string sensorNumber, string configType)
        {
            TaltarexRfSensorViewModel sensor = GetSensor(sensorNumber);
            // A type is only selected while the application is IDLE. A missing sensor also returns
            // false here, not null.
            if (sensor != null && Singleton.ApplicationState.State == ApplicationState.IDLE)
            {
                foreach (string type in sensor.ConfigurationTypes)
                {
                    if (ToCommandConfigType(type).Equals(configType))
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            sensor.SelectedConfigurationType = type;
                        });
                        // Reads the property back after the UI thread has set it, so false means
                        // the view model did not keep the requested type.
                        return sensor.SelectedConfigurationType == type;
                    }
                }
                return null; // Unsupported ConfigType
            }
            return false; //Not idle, sensor can not configure
        }

        public bool SetSelected(string sensorNumber, bool selected)
        {
            TaltarexRfSensorViewModel sensor = GetSensor(sensorNumber);
            // CanSelect gates the change, and the result is checked by reading IsSelected back
            // after the dispatch.
            if (sensor != null && sensor.CanSelect)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    sensor.IsSelected = selected;
                });
                return sensor.IsSelected == selected;
            }
            return false;
        }

        public bool? SetConfigurationValue(string configOption, string configValue)
        {
            if (_focusedSensor != null)
            {
                foreach (var option in _focusedSensor.Configuration.ConfigurationOptionRows)
                {
                    foreach (var configuration in option.Options)
                    {
                        if (configuration != null)
                        {
                            if (configOption.Equals(ToCommandConfigOption(configuration.Option)))
                            {
                                // configValue must equal one of the option's listed values
                                // exactly, so an option with no listed values can never be set
                                // through this method.
                                foreach (ConfigurationValueViewModel value in configuration.Values)
                                {
                                    if (configValue.Equals(value.Value))
                                    {
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            configuration.SelectedValue = value;
                                        });
                                        return configuration.SelectedValue.Value.Equals(configValue);
                                    }
                                }
                                // No listed value matched, so break leaves only this row's option
                                // loop. Later rows are still searched, and if none matches the
                                // method returns null.
                                break;
                            }
                        }
                    }
                }
                return null; // Unsupported ConfigOption
            }
            return false; // Not in Configuration Window
        }

        private TaltarexRfSensorViewModel GetSensor(string sensorNumber)
        {
            // Linear search for the first sensor whose SensorNumber text is equal; numbers are
            // compared as strings, so "01" does not match "1".
            foreach (TaltarexRfSensorViewModel sensor in _viewModel.TaltarexRfSensors)
            {
                if (sensor.SensorNumber == sensorNumber)
                {
                    return sensor;
                }
            }
            return null;
        }

        private string ToCommandConfigOption(string configOption)
        {
            // Example: "Sample Rate (Hz)" has '(' at index 12, so Remove(11) keeps "Sample Rate".
            // The space then becomes '_' and the result is "SAMPLE_RATE". The character just
            // before '(' is dropped as a separator.
            if (configOption.Contains('(')) //Remove unit if applicable
            {
                configOption = configOption.Remove(configOption.IndexOf('(') - 1);
            }

            configOption = configOption.Replace(" ", "_"); //Handles Name ect.
            return configOption.ToUpper();
        }

        private string ToCommandConfigType(string configurationType)
        {
            // Spaces are removed and the text upper-cased first, so the later replacements see
            // upper-case words. "Accelerometer & Gyroscope" becomes "ACCELEROMETERGYROSCOPE" and
            // then "ACCGYRO", and "Orientation Only" becomes "OR".
            configurationType = configurationType.Replace(" ", "").ToUpper();
            configurationType = configurationType.Replace("&", "");
            configurationType = configurationType.Replace("ONLY", "");
            configurationType = configurationType.Replace("ACCELEROMETER", "ACC");
            configurationType = configurationType.Replace("GYROSCOPE", "GYRO");
            configurationType = configurationType.Replace("ORIENTATION", "OR");
            configurationType = configurationType.Replace("GONIOMETER", "GONI");

            return configurationType;
        }
    }
}
