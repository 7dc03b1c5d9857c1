/*
 * Builds the application's one DryIoc container and fills it with registrations. The static
 * constructor runs once, on first use of the class, after the container property is created. It
 * registers branding settings, application info, configuration generator and status-mapping
 * services, then each view model found by name in the FMB.Configurator assembly.
 * InitResourceLocator hands the container to ResourceLocator and wires IO events, and
 * SetupConfigurationProvider adds the provider built by its factory. Services registered without a
 * reuse are transient, so each resolve makes a new instance, while Reuse.Singleton ones are
 * shared.
 */
using System.Linq;
using System.Reflection;
using DryIoc;
using FMB.Configurator.DeviceInternalStatuses;
using FMB.Configurator.DeviceInternalStatuses.Beacons;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using FMB.Core.Communication.ResponseHandlers;
using FMB.Core.Communication.ResponseParsers;
using FMB.Core.Communication.ResponseValidators;
using FMB.Core.Device;
using FMB.Core.SettingsService;
using FMB.WpfCore.Controls.DynamicTable.Presets;
using FMB.WpfCore.Controls.Dependencies;
using Configuration.Generator;
using Configuration.Generator.Factories;
using Configuration.Generator.Shared.Filters;
using Configuration.Generator.Shared.Mappers;
using Configuration.Generator.Shared.Services;
using Configuration.Generator.Validation;
using FMB.Configurator.Branding;
using FMB.Core.Communication.Events.Notification;
using FMB.Core.Services;
using FMB.Configurator.Services;
using Configuration.Generator.Interpreters;
using Configuration.Generator.ServiceClients;
using Configuration.Generator.Shared;
using FMB.Core.AssignableSensors;
using FMB.Configurator.IO;
using FMB.Configurator.Menu;
using FMB.WpfCore.Utils;
using FMB.Core;
using System.Collections.Generic;
using FMB.Configurator.Startup;
using Configuration.Generator.Families;
using FMB.Core.Factory;
using FMB.Core.DiscoveringServices.Serial;
using FMB.Core.DiscoveringServices.Bluetooth;
using FMB.Portation;

namespace FMB.Configurator.Container
{
    static class DependencyFactory
    {
        /// <summary>
        /// Short type names, not full names, of view models that get a new instance on every
        /// resolve. RegisterSingletonViewModels skips these names and RegisterViewModels takes only
        /// these, so any other class in the assembly whose name ends in ViewModel becomes a
        /// singleton.
        /// </summary>
        private static readonly List<string> nonSingletonModels = new()
        {
            "GeneratedViewModel",
            "IoViewModel",
            "DeviceInternalStatusesViewModel",
            "GeofencingViewModel"
        };

        /// <summary>
        /// The rule returns true for any service type and key, so the container can also resolve
        /// concrete classes never registered here, such as the ConfigurationProviderFactory
        /// resolved in SetupConfigurationProvider.
        /// </summary>
        public static IContainer DryContainer { get; } =
            new DryIoc.Container(rules => rules.WithConcreteTypeDynamicRegistrations((serviceType, serviceKey) => true));

        /// <summary>
        /// C# runs this once, after the DryContainer initializer and before the first access to any
        /// member. Every registration below therefore exists before InitResourceLocator or
        /// SetupConfigurationProvider runs.
        /// </summary>
        static DependencyFactory()
        {
            // One ApplyBrand object is registered as both IConfigurationSettings and IApplyBrand,
            // so both interfaces resolve to the same instance, with the Initialize call and
            // presets path set here.
            var applyBrand = new ApplyBrand();
            DryContainer.RegisterInstance<IConfigurationSettings>(applyBrand);
            applyBrand.Initialize();
            applyBrand.PresetsSettingsPath = SettingsVault.PresetsDir;
            DryContainer.RegisterInstance<IApplyBrand>(applyBrand);

            DryContainer.Register<StartUp>();

            // A single registered instance carries a fixed application name, an instance id from
            // SettingsVault and the executing assembly's version.
            var applicationInfoVault = new ApplicationInfoVault
            {
                ApplicationName = "Configurator",
                ApplicationInstanceId = SettingsVault.GetUniqueId(),
                ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version!.ToString()
            };
            DryContainer.RegisterInstance(applicationInfoVault);

            DryContainer.Register<IHardwareConfigurationProvider, HardwareConfigurationProvider>();
            // In this configuration generator group only the variation inheritor is a singleton.
            // The rest are transient, so each consumer gets its own instance.
            DryContainer.Register<IConfigurationVariationInheritor, ConfigurationVariationInheritor>(Reuse.Singleton);
            DryContainer.Register<IConfigurationFilter, ConfigurationFilter>();
            DryContainer.Register<IConfigurationMapper, ConfigurationMapper>();
            DryContainer.Register<IConfigurationVariationGenerator, ConfigurationVariationGenerator>();
            DryContainer.Register<IConfigurationFormatter, ConfigurationFormatter>();
            DryContainer.Register<IConfigurationParser, ConfigurationParser>();
            DryContainer.Register<IConfigurationCompiler, ConfigurationCompiler>();
            DryContainer.Register<IXElementParser, XElementParser>();
            DryContainer.Register<ISpecFactory, SpecFactory>();
            DryContainer.Register<IHardwareFactory, HardwareFactory>();
            DryContainer.Register<ISoftwareFactory, SoftwareFactory>();
            DryContainer.Register<IBaseExtensionFactory, BaseExtensionFactory>();
            DryContainer.Register<IConfigurationValidation, ConfigurationValidation>();
            DryContainer.Register<IConfigurationFamilyCreator, ConfigurationFamilyCreator>();

            // The mappers, parsers and services below are singletons, so any state they hold is
            // shared by all consumers.
            DryContainer.Register<IStatusMapper, StatusMapper>(Reuse.Singleton);
            DryContainer.Register<IInternalStatusesMapper, InternalStatusesMapper>(Reuse.Singleton);
            DryContainer.Register<ISocketsMapper, SocketsMapper>(Reuse.Singleton);
            DryContainer.Register<IDoutsMapper, DoutsMapper>(Reuse.Singleton);
            DryContainer.Register<IBeaconsMapper, BeaconsMapper>(Reuse.Singleton);
            DryContainer.Register<IBeaconParser, BeaconParser>(Reuse.Singleton);
            DryContainer.Register<IIoStatusesMapper, IoStatusesMapper>(Reuse.Singleton);
            DryContainer.Register<IIoStatusesTypeValidator, IoStatusesTypeValidator>(Reuse.Singleton);
            DryContainer.Register<IOpenConfiguration, OpenConfiguration>(Reuse.Singleton);
            DryContainer.Register<IAwaitableCallBackNotification, AwaitableCallBackNotification>(Reuse.Singleton);
            DryContainer.Register<IVisibilityDependence, VisibilityDependence>(Reuse.Singleton);
            DryContainer.Register<IPresetManager, PresetManager>(Reuse.Singleton);
            DryContainer.Register<IDriverService, DriverService>(Reuse.Singleton);

            DryContainer.Register<ILogInListResponseValidator, LogInListResponseValidator>();
            DryContainer.Register<ILogInListResponseHandler, LogInListResponseHandler>();
            DryContainer.Register<ILogInListResponseParser, LogInListResponseParser>();

            DryContainer.Register<IExtensionsService, ExtensionsService>(Reuse.Singleton);
            DryContainer.Register<IFotaKeyService, FotaKeyService>(Reuse.Singleton);
            DryContainer.Register<IRuleMessageCreator, RuleMessageCreator>();
            DryContainer.Register<IRuleDependencyCreator, RuleDependencyCreator>(Reuse.Singleton);
            DryContainer.Register<IHardwareVersionInterpreter, HardwareVersionInterpreter>();

            DryContainer.Register<MenuGenerator>(Reuse.Singleton);
            DryContainer.Register<CurrentDevice>(Reuse.Singleton);
            DryContainer.Register<CommandExecutor>(Reuse.Singleton);
            // FotaClient is built once here with the URL SettingsVault gives at startup, and that
            // instance is returned on every resolve.
            DryContainer.RegisterInstance(new FotaClient(SettingsVault.FotaApiUrl));
            DryContainer.Register<AssignableSensorsCollection>(Reuse.Singleton);
            DryContainer.Register<IViewModelService, ViewModelService>(Reuse.Singleton);
            DryContainer.Register<IProcessService, ProcessService>(Reuse.Singleton);
            DryContainer.Register<SerialPortDiscoveringServiceBase>(Reuse.Singleton);
            DryContainer.Register<BluetoothDiscoveringServiceBase>(Reuse.Singleton);
            DryContainer.Register<FMB.Core.Device.CurrentDeviceUpdateService.CurrentDeviceUpdateService>(Reuse.Singleton);
            DryContainer.Register<ApplicationUser>(Reuse.Singleton);
            DryContainer.Register<IoEvents>(Reuse.Singleton);
            DryContainer.Register<IoEventsContainer>(Reuse.Singleton);

            // The name scans run after the explicit registrations, singletons first.
            RegisterSingletonViewModels();
            RegisterViewModels();
        }

        /// <summary>
        /// Resolves the factory, builds the provider and registers the result as an instance, so
        /// the same object is returned from then on. Before this call, this class has registered
        /// nothing for the provider's type.
        /// </summary>
        public static void SetupConfigurationProvider()
        {
            var configurationProviderFactory = DryContainer.Resolve<ConfigurationProviderFactory>();
            var configurationProvider = configurationProviderFactory.Create();
            DryContainer.RegisterInstance(configurationProvider);
        }

        /// <summary>
        /// Registers as a singleton each type whose short name ends in ViewModel and is not in
        /// nonSingletonModels. For example, a class named FooViewModel is registered here, while
        /// IoViewModel is left to RegisterViewModels.
        /// </summary>
        private static void RegisterSingletonViewModels()
        {
            // EndsWith is case-sensitive here, so a name ending in Viewmodel is not picked up.
            var viewModelTypes = Assembly.Load("FMB.Configurator")
                .DefinedTypes
                .ToList()
                .FindAll(t => t.Name.EndsWith("ViewModel") && !nonSingletonModels.Contains(t.Name));

            foreach (var typeInfo in viewModelTypes)
            {
                DryContainer.Register(typeInfo, Reuse.Singleton);
            }

            // The scan only sees types of the FMB.Configurator assembly, and PresetsViewModel is
            // registered as a singleton by name.
            DryContainer.Register<PresetsViewModel>(reuse: Reuse.Singleton);
        }

        /// <summary>
        /// Registers the nonSingletonModels types with default transient reuse, so each resolve
        /// creates a fresh view model.
        /// </summary>
        private static void RegisterViewModels()
        {
            var viewModelTypes = Assembly.Load("FMB.Configurator")
                .DefinedTypes
                .ToList()
                .FindAll(t => t.Name.EndsWith("ViewModel") && nonSingletonModels.Contains(t.Name));

            foreach (var typeInfo in viewModelTypes)
            {
                DryContainer.Register(typeInfo);
            }
        }

        public static void InitResourceLocator()
        {
            // This must run first, since SetupIoGenerator resolves through ResourceLocator.
            ResourceLocator.Init(DryContainer);

            SetupIoGenerator();
        }

        private static void SetupIoGenerator()
        {
            // Both types are singletons, so the predicate is bound to the same IoEvents object
            // other consumers resolve.
            var ioEventsContainer = ResourceLocator.GetInstance<IoEventsContainer>();
            var ioEventsInstance = ResourceLocator.GetInstance<IoEvents>();

            // The method group becomes a delegate bound to ioEventsInstance and replaces any
            // predicate set earlier.
            ioEventsContainer.OnItemMouseUpPredicate = ioEventsInstance.OnItemMouseUp;
        }
    }
}
