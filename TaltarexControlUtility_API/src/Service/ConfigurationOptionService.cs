/*
 * Keeps the selections across a set of configuration options consistent: each option holds at most
 * one selected value, and every selected value marks the values in its BlockedValues as blocked so
 * they cannot be chosen. The constructor seeds the selected list from values already set on the
 * option models. SelectValue toggles one value through Select, and ClearSelected resets the
 * options that allow clearing. Each of these ends by recomputing all blocks from scratch. With
 * autocomplete on, any visible option left with exactly one unblocked value is filled in.
 * SelectedValueChanged fires whenever Select sets or clears a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Service.Interfaces;

namespace TaltarexControlUtility_API.Service
{
    internal class ConfigurationOptionService : IConfigurationOptionService
    {
        public event EventHandler SelectedValueChanged;

        private bool _doAutocomplete;
        private readonly ICollection<IConfigurationOptionModel> _optionModels;
        /// <summary>
        /// Mirrors the SelectedValue of each option; UpdateBlockedValues reads blocks only from
        /// this list, so it must stay in step with the option models.
        /// </summary>
        private readonly ICollection<IConfigurationValueModel> _selectedValues;

        public ConfigurationOptionService(ICollection<IConfigurationOptionModel> optionModels, bool doAutocomplete)
        {
            _optionModels = optionModels;
            _doAutocomplete = doAutocomplete;
            _selectedValues = new List<IConfigurationValueModel>();
            foreach (var model in _optionModels)
            {
                if (model.SelectedValue != null)
                {
                    _selectedValues.Add(model.SelectedValue);
                }
            }
            UpdateBlockedValues();
        }

        public bool DoAutocompleteConfigurations
        {
            get => _doAutocomplete;
            // Turning autocomplete on fills single-choice options at once; turning it off leaves
            // current selections as they are.
            set
            {
                _doAutocomplete = value;
                if (DoAutocompleteConfigurations)
                {
                    SelectRemainingValues();
                }
            }
        }


        /// <summary>
        /// Options whose CanClear is false keep their value, so their blocks survive the recompute.
        /// No SelectedValueChanged event is raised here.
        /// </summary>
        public void ClearSelected()
        {
            foreach (var optionModel in _optionModels)
            {
                if (optionModel.CanClear)
                {
                    _selectedValues.Remove(optionModel.SelectedValue);
                    optionModel.SelectedValue = null;
                }
            }
            UpdateBlockedValues();
        }

        public void SelectValue(IConfigurationValueModel value)
        {
            // A blocked value is ignored entirely: nothing is selected, blocks are not recomputed
            // and no event fires.
            if (!value.IsBlocked)
            {
                // Assuming an option can only have one selected value. This should never be !=1.
                foreach (var option in _optionModels)
                {
                    if (option.Values.Contains(value))
                    {
                        Select(option, value);
                        break;
                    }
                }

                UpdateBlockedValues();

                if (DoAutocompleteConfigurations)
                {
                    SelectRemainingValues();
                }
            }
        }

        /// <summary>
        /// Passing the value an option already holds clears it when the option can be cleared;
        /// otherwise the same value is removed and added back, so it stays selected.
        /// </summary>
        private void Select(IConfigurationOptionModel option, IConfigurationValueModel value)
        {
            if (option.SelectedValue != null)
            {
                _selectedValues.Remove(option.SelectedValue);
            }

            if ((option.SelectedValue == value) && option.CanClear) // If already selected and we can clear it, then clear it.
            {
                option.SelectedValue = null;
                _selectedValues.Remove(option.SelectedValue);
            }
            else // Otherwise, select it.
            {
                option.SelectedValue = value;
                _selectedValues.Add(option.SelectedValue);
            }

            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only visible options with no selection are considered, and one is filled only when
        /// exactly one of its values is unblocked. For example, values X, Y and Z with Y and Z
        /// blocked lead to X. Blocks are recomputed only after the whole pass, so a value chosen
        /// here does not block values for options later in the same pass.
        /// </summary>
        private void SelectRemainingValues()
        {
            foreach (var model in _optionModels)
            {
                if (model.IsVisible && model.SelectedValue == null)
                {
                    var notBlockedValues = new List<IConfigurationValueModel>();
                    foreach (var value in model.Values)
                    {
                        if (!value.IsBlocked)
                        {
                            notBlockedValues.Add(value);
                        }
                    }
                    if (notBlockedValues.Count == 1)
                    {
                        Select(model, notBlockedValues.First());
                    }
                }
            }
            UpdateBlockedValues();
        }

        /// <summary>
        /// Clears every block first, then re-applies blocks from all current selections, so a value
        /// stays blocked while any selected value lists it and is freed once none does.
        /// </summary>
        private void UpdateBlockedValues()
        {
            foreach (var optionModel in _optionModels)
            {
                foreach (var configModel in optionModel.Values)
                {
                    configModel.IsBlocked = false; // Set all to unblocked before checking.
                }
            }

            foreach (var selectedValue in _selectedValues)
            {
                foreach (var blockedValue in selectedValue.BlockedValues)
                {
                    blockedValue.IsBlocked = true;
                }
            }
        }
    }
}
