/*
 * Turns an IVisibilityConfiguration into Messenger subscriptions that set the Disabled and
 * Visibility of a menu item, control or IO track item from other property ids. For each target,
 * the EnableDependOn and VisibilityDependOn expressions are parsed into ids, and one subscription
 * is made per id, each passing the whole expression as its parameter. If VisibilityDependOnId is
 * positive, up to four more subscriptions keyed on that single id are added, using value lists
 * with visibility, invisibility, enable and disable converters. OnControl also wires per-option
 * subscriptions for state-switch controls. One converter instance of each kind is shared by all
 * targets.
 */
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Converters;
using FMB.Core.EventMessenger;
using FMB.Core.Factory.DynamicProperties;
using System;
using System.Collections.Generic;
using System.Windows;
namespace FMB.WpfCore.Controls.Dependencies
{
    /// <summary>
    /// The three public methods repeat the same sequence for three target types. A change to one
    /// should usually be mirrored in the other two.
    /// </summary>
    public class VisibilityDependence : IVisibilityDependence
    {
        public void OnMenuItem(IVisibilityConfiguration configuration, MenuItem menuItem)
        {
            if (!string.IsNullOrEmpty(configuration.EnableDependOn))
            {
                // For example, "12:1 AND 15:0" gives two subscriptions, on ids 12 and 15, and both
                // carry the full expression string.
                foreach (int dependentId in GetDependentIds(configuration.EnableDependOn))
                {
                    Messenger.Instance.Subscribe<MenuItem, bool>(menuItem, x => x.Disabled, dependentId, _valueControlDisabledConverter, configuration.EnableDependOn);
                }
            }

            if (!string.IsNullOrEmpty(configuration.VisibilityDependOn))
            {
                foreach (int dependentId in GetDependentIds(configuration.VisibilityDependOn))
                {
                    Messenger.Instance.Subscribe<MenuItem, Visibility>(menuItem, x => x.Visibility, dependentId, _valueControlVisibilityConverter, configuration.VisibilityDependOn);
                }
            }

            // This guard only skips the value-list subscriptions below; the expression-based ones
            // above are already registered.
            if (configuration.VisibilityDependOnId <= 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(configuration.VisibilityDependOnValues))
            {
                // If both a visibility list and an invisibility list are set, two subscriptions
                // drive the same Visibility property from the same id.
                Messenger.Instance.Subscribe<MenuItem, Visibility>(menuItem, x => x.Visibility, configuration.VisibilityDependOnId, _controlVisibilityConverter, configuration.VisibilityDependOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.InvisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<MenuItem, Visibility>(menuItem, x => x.Visibility, configuration.VisibilityDependOnId, _controlInvisibilityConverter, configuration.InvisibilityDependOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.EnableOnValues))
            {
                // The enable list and the disable list both target Disabled, using converters of
                // opposite names.
                Messenger.Instance.Subscribe<MenuItem, bool>(menuItem, x => x.Disabled, configuration.VisibilityDependOnId, _enableControlConverter, configuration.EnableOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.DisableOnValues))
            {
                Messenger.Instance.Subscribe<MenuItem, bool>(menuItem, x => x.Disabled, configuration.VisibilityDependOnId, _disableControlConverter, configuration.DisableOnValues);
            }
        }

        public void OnControl(IVisibilityConfiguration configuration, ControlBase control)
        {
            if (!string.IsNullOrEmpty(configuration.EnableDependOn))
            {
                foreach (int dependentId in GetDependentIds(configuration.EnableDependOn))
                {
                    Messenger.Instance.Subscribe<ControlBase, bool>(control, x => x.Disabled, dependentId, _valueControlDisabledConverter, configuration.EnableDependOn);
                }
            }

            if (!string.IsNullOrEmpty(configuration.VisibilityDependOn))
            {
                foreach (int dependentId in GetDependentIds(configuration.VisibilityDependOn))
                {
                    Messenger.Instance.Subscribe<ControlBase, Visibility>(control, x => x.Visibility, dependentId, _valueControlVisibilityConverter, configuration.VisibilityDependOn);
                }
            }

            // Every option gets an OptionVisibility subscription keyed on its VisibilityFromId,
            // with no check on that id or on VisibilityFromValues, unlike the guarded cases above.
            if (control is StateSwitchControl)
            {
                foreach (SelectableDynamicPropertyBase<byte> stateSwitchOption in ((StateSwitchControl)control).Collection)
                {
                    Messenger.Instance.Subscribe<SelectableDynamicPropertyBase<byte>, Visibility>(stateSwitchOption, x => x.OptionVisibility, stateSwitchOption.VisibilityFromId, _controlVisibilityConverter, stateSwitchOption.VisibilityFromValues);

                    if (!string.IsNullOrEmpty(stateSwitchOption.EnableDependOn))
                    {
                        foreach (int dependentId in GetDependentIds(stateSwitchOption.EnableDependOn))
                        {
                            Messenger.Instance.Subscribe<SelectableDynamicPropertyBase<byte>, bool>(stateSwitchOption, x => x.Disabled, dependentId, _valueControlDisabledConverter, stateSwitchOption.EnableDependOn);
                        }
                    }
                }
            }

            // The masked variant wires only the options' enable expressions, with no
            // OptionVisibility subscription.
            if (control is StateSwitchMaskedControl stateSwitchMasked)
            {
                foreach (SelectableDynamicPropertyBase<byte> stateSwitchOption in stateSwitchMasked.Collection)
                {
                    if (!string.IsNullOrEmpty(stateSwitchOption.EnableDependOn))
                    {
                        foreach (int dependentId in GetDependentIds(stateSwitchOption.EnableDependOn))
                        {
                            Messenger.Instance.Subscribe<SelectableDynamicPropertyBase<byte>, bool>(stateSwitchOption, x => x.Disabled, dependentId, _valueControlDisabledConverter, stateSwitchOption.EnableDependOn);
                        }
                    }
                }
            }

            // Both state-switch blocks run before this check, so their option subscriptions are
            // made whatever VisibilityDependOnId is.
            if (configuration.VisibilityDependOnId <= 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(configuration.VisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, Visibility>(control, x => x.Visibility, configuration.VisibilityDependOnId, _controlVisibilityConverter, configuration.VisibilityDependOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.InvisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, Visibility>(control, x => x.Visibility, configuration.VisibilityDependOnId, _controlInvisibilityConverter, configuration.InvisibilityDependOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.EnableOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, bool>(control, x => x.Disabled, configuration.VisibilityDependOnId, _enableControlConverter, configuration.EnableOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.DisableOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, bool>(control, x => x.Disabled, configuration.VisibilityDependOnId, _disableControlConverter, configuration.DisableOnValues);
            }
        }

        /// <summary>
        /// Same sequence as OnMenuItem, applied to an IoTrackItem.
        /// </summary>
        public void OnIoElement(IVisibilityConfiguration configuration, IoTrackItem control)
        {
            if (!string.IsNullOrEmpty(configuration.EnableDependOn))
            {
                foreach (int dependentId in GetDependentIds(configuration.EnableDependOn))
                {
                    Messenger.Instance.Subscribe<IoTrackItem, bool>(control, x => x.Disabled, dependentId, _valueControlDisabledConverter, configuration.EnableDependOn);
                }
            }

            if (!string.IsNullOrEmpty(configuration.VisibilityDependOn))
            {
                foreach (int dependentId in GetDependentIds(configuration.VisibilityDependOn))
                {
                    Messenger.Instance.Subscribe<IoTrackItem, Visibility>(control, x => x.Visibility, dependentId, _valueControlVisibilityConverter, configuration.VisibilityDependOn);
                }
            }

            if (configuration.VisibilityDependOnId <= 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(configuration.VisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<IoTrackItem, Visibility>(control, x => x.Visibility, configuration.VisibilityDependOnId, _controlVisibilityConverter, configuration.VisibilityDependOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.InvisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<IoTrackItem, Visibility>(control, x => x.Visibility, configuration.VisibilityDependOnId, _controlInvisibilityConverter, configuration.InvisibilityDependOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.EnableOnValues))
            {
                Messenger.Instance.Subscribe<IoTrackItem, bool>(control, x => x.Disabled, configuration.VisibilityDependOnId, _enableControlConverter, configuration.EnableOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.DisableOnValues))
            {
                Messenger.Instance.Subscribe<IoTrackItem, bool>(control, x => x.Disabled, configuration.VisibilityDependOnId, _disableControlConverter, configuration.DisableOnValues);
            }
        }

        /// <summary>
        /// Removes spaces, splits on the literal, case-sensitive "AND" and "OR", and keeps each
        /// part's text before the first ':' when it parses as an int. For example, "12:1 AND 15:0
        /// OR x:2" gives [12, 15]. Repeated ids are kept, so "3:1 OR 3:2" gives two subscriptions
        /// on id 3, and a part such as "(12:1" is dropped.
        /// </summary>
        private List<int> GetDependentIds(string parameter)
        {
            string[] phraseParts = parameter.Replace(" ", "").Split(new string[] { "AND", "OR" }, StringSplitOptions.None);
            List<int> dependentIds = new List<int>();
            foreach (string phrasePart in phraseParts)
            {
                if (int.TryParse(phrasePart.Split(':')[0], out int dependentId))
                {
                    dependentIds.Add(dependentId);
                }
            }

            return dependentIds;
        }

        /// <summary>
        /// Static, so one instance of each converter is shared by every VisibilityDependence and
        /// every subscription it creates.
        /// </summary>
        private static readonly ValueControlDisabledConverter _valueControlDisabledConverter = new ValueControlDisabledConverter();
        private static readonly ValueControlVisibilityConverter _valueControlVisibilityConverter = new ValueControlVisibilityConverter();
        private static readonly ControlVisibilityConverter _controlVisibilityConverter = new ControlVisibilityConverter();
        private static readonly ControlInvisibilityConverter _controlInvisibilityConverter = new ControlInvisibilityConverter();
        private static readonly EnableControlConverter _enableControlConverter = new EnableControlConverter();
        private static readonly DisableControlConverter _disableControlConverter = new DisableControlConverter();
    }
}
