using Configuration.Generator;
using Configuration.Generator.Factories;
using Configuration.Generator.Families;
using Configuration.Generator.Interpreters;
using Configuration.Generator.Shared;
using Configuration.Generator.Shared.Filters;
using Configuration.Generator.Shared.Mappers;
using Configuration.Generator.Shared.Services;
using Configuration.Generator.Shared.XmlModels;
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
        var container = new Container(rules => rules.WithConcreteTypeDynamicRegistrations((_, _) => true));
        container.RegisterInstance<IConfigurationSettings>(applyBrand);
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
        ResourceLocator.Init(container);
        applyBrand.SetConfigurationsSettings();
        return container.Resolve<ConfigurationProviderFactory>().Create();
    }

    /// <summary>
    /// Puts the given parameters of the current configuration into an empty vault, as the
    /// configuration's screens do when they are built.
    /// </summary>
    public static void FillVault(Configuration.Generator.Shared.XmlModels.Configuration configuration, params int[] parameterIds)
    {
        PropertyVault.Default.Clear();
        foreach (var control in configuration.Menu.SelectMany(x => Flatten(x.ViewConfiguration.UiControls)).Where(x => parameterIds.Contains(x.ParameterId)))
        {
            DynamicPropertyBase property = control.ParameterType switch
            {
                "int32" => PropertyObjectCreator.CreateInt32DynamicProperty(control, ""),
                "uint16" => PropertyObjectCreator.CreateUInt16DynamicProperty(control, ""),
                "byte" => PropertyObjectCreator.CreateByteDynamicProperty(control, ""),
                _ => PropertyObjectCreator.CreateStringDynamicProperty(control, "")
            };
            PropertyVault.Default.Add(property);
        }
    }

    private static IEnumerable<UiControl> Flatten(IEnumerable<UiControl> controls) =>
        controls.SelectMany(x => Flatten(x.NestedControls ?? []).Prepend(x));
}
