namespace Configuration.Generator.Shared.Services;

/// <summary>
/// Registered by the program; spec keys come from the descriptions (SpecFactory), so the provider
/// needs nothing from it.
/// </summary>
public interface IFotaKeyService
{
}
