/*
 * Builds Action<object> callbacks, the shape that AddDependency takes, which react to a watched
 * property's new value by adjusting another property. Three of them parse the value as an int and
 * move the MaxValue or MinValue of an Int32DynamicProperty. The fourth acts when the rule property
 * holds a given value and the new value matches a comma-separated list of numbers and ranges. It
 * then shows a translated message, or a yes/no prompt whose answers run reset or update actions.
 */
using System;
using System.Linq;
using Configuration.Generator.Shared.XmlModels;
using ResourcesLibrary;
using FMB.Core.Communication.Events.Notification;
using FMB.Core.EventMessenger;
using FMB.Core.Factory.DynamicProperties;

namespace FMB.Core.Factory;

public class RuleDependencyCreator : IRuleDependencyCreator
{
    private readonly IRuleMessageCreator _ruleMessageCreator;

    public RuleDependencyCreator(IRuleMessageCreator ruleMessageCreator)
    {
        _ruleMessageCreator = ruleMessageCreator;
    }

    public Action<object> CreateFromLessThan(DynamicPropertyBase thanProperty)
        => newPropertyValue =>
        {
            // Non-integer values, including numbers outside the int range, and targets of any
            // other property type are ignored.
            if (!int.TryParse(newPropertyValue.ToString(), out var newPropertyIntValue))
                return;

            if (thanProperty is not Int32DynamicProperty intDynamicProperty) 
                return;
            
            // Only the bound moves; the target's current Value is clamped on its next write, not
            // now. For example, a new value of 40 makes 40 the target's maximum.
            intDynamicProperty.MaxValue = newPropertyIntValue;
        };

    public Action<object> CreateFromMoreThan(DynamicPropertyBase thanProperty)
        => newPropertyValue =>
        {
            if (!int.TryParse(newPropertyValue.ToString(), out var newPropertyIntValue))
                return;

            if (thanProperty is not Int32DynamicProperty intDynamicProperty)
                return;
            
            intDynamicProperty.MinValue = newPropertyIntValue;
        };

    public Action<object> CreateFromSum(string ruleSum, RuleDependence dependence, DynamicPropertyBase ruleProperty)
        => newPropertyValue =>
        {
            if (!int.TryParse(newPropertyValue.ToString(), out var newPropertyIntValue) ||
                !int.TryParse(ruleSum, out var dependenceIntSum))
                return;

            if (ruleProperty is not Int32DynamicProperty intDynamicProperty) 
                return;

            // With sum 100 and a new value of 30, a current Value of 50 gives MaxValue 70; a
            // current Value of 80 already reaches the sum, so MaxValue freezes at 80.
            if ((intDynamicProperty.Value + newPropertyIntValue) >= dependenceIntSum)
            {
                intDynamicProperty.MaxValue = intDynamicProperty.Value;
                return;
            }
            
            intDynamicProperty.MaxValue = dependenceIntSum - newPropertyIntValue;
        };

    public Action<object> CreateFromValue(string ruleValue, RuleDependence dependence, DynamicPropertyBase ruleProperty)
        => newPropertyValue =>
        {
            // The gate compares ruleProperty's outgoing value, as text, with ruleValue using an
            // ordinal, case-sensitive comparison.
            if (ruleProperty.GetValue().ToString() != ruleValue)
                return;

            var values = dependence.Value.Split(',');
            if (values == null)
                return;
            
            // Matches if the new value lies in a range entry or equals a trimmed entry; for
            // example, the list "1,3-5" accepts 1, 3, 4 and 5.
            if (!ExistsIntervals(values, newPropertyValue.ToString()) &&
                !values.ToList().Exists(v => v.Trim() == newPropertyValue.ToString()))
                return;

            var (message, tooltip) = _ruleMessageCreator.Create(dependence.Message, ruleProperty.Id.ToString());
            // Without YesActions there is nothing to confirm, so the message and tooltip are shown
            // as an info notification.
            if (dependence.YesActions == null)
            {
                DialogPublisher.ShowInfo($"{message}\n{tooltip}");
                return;
            }

            Messenger.Instance.Send(CallbackNotificationEventArgs.YesNo(tooltip, message, null, s =>
            {
                // Actions run in list order on ruleProperty, where Reset and Property respect its
                // IsReadonly; action types not listed here are skipped.
                foreach (var action in dependence.YesActions.Where(y => y != null))
                {
                    switch (action.Type)
                    {
                        case ActionType.Reset:
                            ruleProperty.ResetToDefault();
                            break;
                        case ActionType.Property:
                            ruleProperty.UpdateValue(action.Value);
                            break;
                        case ActionType.ExternalUpdate:
                            PropertyVault.Default.UpdateProperty(action.ParameterId, action.Value);
                            break;
                        case ActionType.ExternalReset:
                            PropertyVault.Default.ResetProperty(action.ParameterId);
                            break;
                    }
                }
            }, () =>
            {
                // With no NoActions, declining does nothing.
                if (dependence.NoActions == null)
                    return;

                foreach (var action in dependence.NoActions.Where(n => n != null))
                {
                    switch (action.Type)
                    {
                        case ActionType.Reset:
                            ruleProperty.ResetToDefault();
                            break;
                        case ActionType.Property:
                            ruleProperty.UpdateValue(action.Value);
                            break;
                        case ActionType.ExternalUpdate:
                            PropertyVault.Default.UpdateProperty(action.ParameterId, action.Value);
                            break;
                        case ActionType.ExternalReset:
                            PropertyVault.Default.ResetProperty(action.ParameterId);
                            break;
                    }
                }
            }));
        };

    /// <summary>
    /// Inclusive range check over the entries that contain '-'. int.TryParse tolerates surrounding
    /// spaces, so " 3-5" works. The first range whose ends do not both parse ends the search with
    /// false, for example "-5" with its empty start.
    /// </summary>
    private bool ExistsIntervals(string[] values, string value)
    {
        if (!int.TryParse(value, out var intValue))
            return false;
        
        foreach (var rangeValue in values.Where(v => v.Contains('-')))
        {
            if (!int.TryParse(rangeValue.Split('-')[0], out var startRangeValue))
                return false;

            if (!int.TryParse(rangeValue.Split('-')[1], out var endRangeValue))
                return false;

            if (intValue >= startRangeValue && intValue <= endRangeValue)
                return true;
        }

        return false;
    }
}
