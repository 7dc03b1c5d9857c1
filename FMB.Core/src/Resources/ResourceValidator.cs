/*
 * Checks whether a path names an embedded resource in the compiled resources of the assembly
 * loaded as "Brand". A miss is logged and also shown to the user in an error dialog.
 */
using FMB.Core.EventMessenger;
using NLog;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace FMB.Core.Resources
{
    public static class ResourceValidator
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public static bool ResourceExists(string resourcePath)
        {
            if (string.IsNullOrEmpty(resourcePath))
            {
                return false;
            }

            var assembly = Assembly.Load("Brand");
            // The ".g" set is where WPF compiles that assembly's XAML and resource files.
            var resourceMan = new ResourceManager(assembly.GetName().Name + ".g", assembly);
            try
            {
                foreach (System.Collections.DictionaryEntry resource in resourceMan.GetResourceSet(CultureInfo.InvariantCulture, true, true))
                {
                    string resourceName = (string)resource.Key;
                    // The path is lowercased and compared exactly to each key, so a match needs
                    // the stored key to be in lowercase.
                    if (resourceName.Equals(resourcePath.ToLowerInvariant()))
                    {
                        return true;
                    }
                }

                Log.Error("Unable to load resource from path: " + resourcePath);
                FMB.Core.EventMessenger.DialogPublisher.ShowError(ResourcesLibrary.StaticLoc.LoadResourcePathFail, resourcePath);

                return false;
            }
            finally
            {
                // Releases the cached resource sets on every exit, including a successful match.
                resourceMan.ReleaseAllResources();
            }
        }
    }
}
