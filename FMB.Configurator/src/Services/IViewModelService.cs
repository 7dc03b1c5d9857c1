/*
 * Contract returning an instance of any requested type T.
 */
namespace FMB.Configurator.Services;

public interface IViewModelService
{
    T GetInstance<T>();
}
