namespace Configuration.Generator.Shared.Services;

/// <summary>
/// Registered by the program; the descriptions have no extensions, so the provider needs nothing
/// from it.
/// </summary>
public interface IExtensionsService
{
}
