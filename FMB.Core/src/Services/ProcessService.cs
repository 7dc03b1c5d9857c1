/*
 * Starts external processes for three cases: opening a path through the shell, showing a location
 * in Explorer, and running an executable with arguments. Each method starts the process without
 * waiting for it. Every exception is caught and logged with the path, so callers get no sign of
 * failure.
 */
using NLog;
using System;
using System.Diagnostics;

namespace FMB.Core.Services
{
    public class ProcessService : IProcessService
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public void RunProcess(string commandPath)
        {
            try
            {
                // Shell execution lets the path be any file or link the system can open with its
                // associated program, not only an executable.
                var process = new Process
                {
                    StartInfo =
                    {
                        FileName = commandPath,
                        UseShellExecute = true
                    }
                };
                process.Start();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Unable to open path: " + commandPath);
            }
        }

        public void OpenLocation(string path)
        {
            try
            {
                // The path is passed unchanged as Explorer's argument text.
                var process = new Process
                {
                    StartInfo =
                    {
                        FileName = "explorer",
                        Arguments = path
                    }
                };
                process.Start();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Unable to open directory: " + path);
            }
        }

        public void RunExecutable(string exePath, string parameters)
        {
            try
            {
                var process = new Process
                {
                    StartInfo =
                    {
                        FileName = exePath,
                        Arguments = parameters
                    }
                };
                process.Start();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Unable to open path " + exePath + " with parameters " + parameters);
            }
        }
    }
}
