/*
 * Builds Action<object> callbacks from rules. The less-than and more-than forms take only another
 * property. The sum and value forms also take the rule text, a RuleDependence and the rule's
 * property.
 */
using System;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Factory.DynamicProperties;

namespace FMB.Core.Factory;

public interface IRuleDependencyCreator
{
    Action<object> CreateFromLessThan(DynamicPropertyBase thanProperty);

    Action<object> CreateFromMoreThan(DynamicPropertyBase thanProperty);

    Action<object> CreateFromSum(string ruleSum, RuleDependence dependence, DynamicPropertyBase ruleProperty);

    Action<object> CreateFromValue(string ruleValue, RuleDependence dependence, DynamicPropertyBase ruleProperty);
}
