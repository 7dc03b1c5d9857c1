/*
 * Has no members; it only fills the IExtensionsService registration.
 */
namespace Configuration.Generator.Shared.Services;

public class ExtensionsService : IExtensionsService
{
}
