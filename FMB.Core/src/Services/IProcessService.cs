/*
 * Opens a location that is given as a path string.
 */
namespace FMB.Core.Services
{
    public interface IProcessService
    {
        void OpenLocation(string path);
    }
}
