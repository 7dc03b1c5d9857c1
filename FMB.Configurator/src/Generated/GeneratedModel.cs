using FMB.WpfCore.Interfaces;

namespace FMB.Configurator.Generated;

/// <summary>
/// The controls of one generated configuration screen.
/// </summary>
public class GeneratedModel : ConfigurableModelAbstract;
