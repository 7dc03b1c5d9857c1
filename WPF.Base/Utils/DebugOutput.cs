using System.Diagnostics;

namespace WPF.Base.Utils
{
    /// <summary>
    /// Trace messages for the debugger's output window; they are dropped when this library is
    /// built without DEBUG.
    /// </summary>
    public static class DebugOutput
    {
        public static void WriteLine(string message)
        {
            Debug.WriteLine(message);
        }
    }
}
