/*
 * Has no members; it only fills the IFotaKeyService registration.
 */
namespace Configuration.Generator.Shared.Services;

public class FotaKeyService : IFotaKeyService
{
}
