/*
 * Builds the brand's configuration provider and fills the shared vault the way the program's
 * screens do. CreateProvider registers the configuration services in a DryIoc container, applies
 * the brand's settings and returns the provider made by the resolved factory. FillVault,
 * Parameters and Controls then read the chosen description. Controls flattens the screens' control
 * trees. Parameters turns those controls and the I/O items into one control per parameter id.
 * FillVault clears PropertyVault.Default and adds one dynamic property for each of those
 * parameters. Because the vault is a single static instance, every caller shares its contents.
 */
using Configuration.Generator;
using Configuration.Generator.Factories;
using Configuration.Generator.Families;
using Configuration.Generator.Interpreters;
using Configuration.Generator.Shared;
using Configuration.Generator.Shared.Filters;
using Configuration.Generator.Shared.Mappers;
using Configuration.Generator.Shared.Services;
using Configuration.Generator.Shared.XmlModels;
using Configuration.Generator.Shared.XmlModels.UiControls;
using Configuration.Generator.Validation;
using DryIoc;
using FMB.Configurator.Branding;
using FMB.Core;
using FMB.Core.Factory;
using FMB.Core.Factory.DynamicProperties;

namespace FMB.Tests;

/// <summary>
/// The brand's configurations as the program builds them: the configuration pipeline of the
/// program's container, and the parameters of the chosen description in PropertyVault.Default.
/// </summary>
internal static class BrandConfiguration
{
    public static IConfigurationProvider CreateProvider(ApplyBrand applyBrand)
    {
        // The rule lets the container build any concrete type that was not registered, and
        // ConfigurationProviderFactory, resolved at the end, is one of those.
        var container = new Container(rules => rules.WithConcreteTypeDynamicRegistrations((_, _) => true));
        // Every service that asks for the settings gets this same ApplyBrand object, so the
        // settings applied to it further down are visible through the container.
        container.RegisterInstance<IConfigurationSettings>(applyBrand);
        // Registrations without a reuse argument are transient in DryIoc, so each resolve builds a
        // new instance. Only the four registered with Reuse.Singleton are shared.
        container.Register<IHardwareConfigurationProvider, HardwareConfigurationProvider>();
        container.Register<IConfigurationVariationInheritor, ConfigurationVariationInheritor>(Reuse.Singleton);
        container.Register<IConfigurationFilter, ConfigurationFilter>();
        container.Register<IConfigurationMapper, ConfigurationMapper>();
        container.Register<IConfigurationVariationGenerator, ConfigurationVariationGenerator>();
        container.Register<IConfigurationFormatter, ConfigurationFormatter>();
        container.Register<IConfigurationParser, ConfigurationParser>();
        container.Register<IConfigurationCompiler, ConfigurationCompiler>();
        container.Register<IXElementParser, XElementParser>();
        container.Register<ISpecFactory, SpecFactory>();
        container.Register<IHardwareFactory, HardwareFactory>();
        container.Register<ISoftwareFactory, SoftwareFactory>();
        container.Register<IBaseExtensionFactory, BaseExtensionFactory>();
        container.Register<IConfigurationValidation, ConfigurationValidation>();
        container.Register<IConfigurationFamilyCreator, ConfigurationFamilyCreator>();
        container.Register<IExtensionsService, ExtensionsService>(Reuse.Singleton);
        container.Register<IFotaKeyService, FotaKeyService>(Reuse.Singleton);
        container.Register<IHardwareVersionInterpreter, HardwareVersionInterpreter>();
        container.Register<IRuleMessageCreator, RuleMessageCreator>();
        container.Register<IRuleDependencyCreator, RuleDependencyCreator>(Reuse.Singleton);
        // ResourceLocator receives this container before the brand settings are applied and the
        // provider is created.
        ResourceLocator.Init(container);
        applyBrand.SetConfigurationsSettings();
        return container.Resolve<ConfigurationProviderFactory>().Create();
    }

    /// <summary>
    /// Puts the given parameters of the current configuration (all of them when none are given)
    /// into an empty vault, as the configuration's screens do when they are built.
    /// </summary>
    public static void FillVault(Configuration.Generator.Shared.XmlModels.Configuration configuration, params int[] parameterIds)
    {
        // The vault is static and shared, so clearing it first keeps properties from an earlier
        // fill out of this one.
        PropertyVault.Default.Clear();
        // An empty id list selects every parameter. A list control is expanded before filtering:
        // with StartId 100 and NumberOfItems 3 it yields ids 100, 101 and 102, each carrying the
        // list's label and default. I/O item parts and controls without a positive id are dropped.
        foreach (var control in Parameters(configuration).Where(x => parameterIds.Length == 0 || parameterIds.Contains(x.ParameterId)))
        {
            // The type text picks the property kind. A bitmask is held as a 64-bit property, and
            // any type not listed here, including a missing one, becomes a string property.
            DynamicPropertyBase property = control.ParameterType switch
            {
                "int32" => PropertyObjectCreator.CreateInt32DynamicProperty(control, ""),
                "uint32" => PropertyObjectCreator.CreateUInt32DynamicProperty(control, ""),
                "uint16" => PropertyObjectCreator.CreateUInt16DynamicProperty(control, ""),
                "byte" => PropertyObjectCreator.CreateByteDynamicProperty(control, ""),
                "bitmask" => PropertyObjectCreator.CreateInt64DynamicProperty(control, ""),
                "double" => PropertyObjectCreator.CreateDoubleynamicProperty(control, ""),
                _ => PropertyObjectCreator.CreateStringDynamicProperty(control, "")
            };
            PropertyVault.Default.Add(property);
        }
    }

    /// <summary>
    /// The controls of the description that edit a parameter: on its screens (also in tables and
    /// scenarios, and a list's items, each with the list's label and default) and in its I/O items.
    /// </summary>
    public static IEnumerable<UiControl> Parameters(Configuration.Generator.Shared.XmlModels.Configuration configuration) =>
        Controls(configuration)
            .SelectMany(x => x.ListConfiguration is { } list
                ? Enumerable.Range(list.StartId, list.NumberOfItems).Select(id => new UiControl { ParameterId = id, ParameterType = x.ParameterType, Label = x.Label, Default = list.Default })
                : [x])
            .Concat(configuration.IoConfigurations.SelectMany(x => x.IoItems)
                .SelectMany(x => (UiControl[])[x.Priority, x.Operand, x.HighLevel, x.LowLevel, x.EventOnly, x.AveragingConstant, x.Phone, x.Text]))
            .Where(x => x is { ParameterId: > 0 });

    /// <summary>
    /// Every control on the description's screens, also those in containers, tables and scenarios.
    /// </summary>
    public static IEnumerable<UiControl> Controls(Configuration.Generator.Shared.XmlModels.Configuration configuration) =>
        Flatten(configuration.Menu.SelectMany(x => x.ViewConfiguration.UiControls));

    /// <summary>
    /// Walks the tree depth first and yields each control before its descendants. A control's
    /// children are its nested controls, then the controls in each table column, then the scenarios
    /// of a scenario collection, then the six parts of a scenario. Null entries, such as an unset
    /// scenario part, are removed by OfType at every level.
    /// </summary>
    private static IEnumerable<UiControl> Flatten(IEnumerable<UiControl?> controls) =>
        controls.OfType<UiControl>().SelectMany(x => Flatten([
            .. x.NestedControls, .. (x as TableControl)?.Columns.SelectMany(c => c.UiControls) ?? [],
            .. (x as CustomIoScenarioCollection)?.CustomIoScenarios ?? [],
            .. x is CustomIoScenario s ? [s.Operand, s.LowLevel, s.HighLevel, s.ActivationDelay, s.Ignore, s.Logic] : Array.Empty<UiControl>()
        ]).Prepend(x));
}
