/*
 * Writes a StatusesModel to a UTF-8 HTML file. Each top-level module becomes a left-floated div
 * with its header and "key: value" lines. Nested modules are rendered recursively inside their
 * parent, with 20 px more left padding per level. Any exception while building or writing is
 * logged and returned as a failed Result instead of being thrown.
 */
using System;
using System.Text;
using Configurator.Shared.Functional;
using FMB.Configurator.DeviceInternalStatuses;
using ResourcesLibrary;
using NLog;
using File = System.IO.File;

namespace FMB.Configurator.Services
{
    public static class HtmlGeneratorService
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private const string HeaderStyle = "font-weight: bold; color:#277EC5;";

        public static Result CreateHtmlStatusReport(StatusesModel statuses, string fileName)
        {
            try
            {
                var htmlCode = new StringBuilder();
                htmlCode.AppendLine("<!DOCTYPE html>");
                htmlCode.AppendLine("<head>");
                htmlCode.AppendLine($"\t<title>{StaticLoc.Statuses}</title>");
                htmlCode.AppendLine("</head>");

                htmlCode.AppendLine("<body>");
                htmlCode.AppendLine("\t<meta charset=\"utf-8\"/>");
                foreach (var module in statuses.Modules)
                {
                    GenerateModule(htmlCode, module);
                }

                htmlCode.Append("</body>");
                // WriteAllText creates the file or overwrites an existing one completely.
                File.WriteAllText(fileName, htmlCode.ToString(), Encoding.UTF8);

                return Result.Ok();
            }
            catch (Exception e)
            {
                Log.Error(e, $"Failed to generate html report");
                return Result.Fail("Failed to generate html report.");
            }
        }

        private static void GenerateModule(StringBuilder htmlCode, StatusesModule module, int padding = 0)
        {
            // Padding 0 marks a top-level call. Only those divs float left, which places top-level
            // modules next to each other, while nested ones stack inside their parent.
            if (padding == 0)
            {
                htmlCode.AppendLine("\t<div style=\"float:left\">");
            }
            else
            {
                htmlCode.AppendLine("\t<div>");
            }

            htmlCode.AppendLine($"\t\t<span style=\"{HeaderStyle} padding-left: {padding}px\">{module.Header}</span>");
            // Example: a top-level header sits at 0 px and its status lines at 20 px. A nested
            // module's header sits at 20 px and its lines at 40 px.
            padding += 20;
            // A null Statuses or NestedModules list is skipped, so a module may have only a
            // header.
            if (module.Statuses != null)
            {
                foreach (var status in module.Statuses)
                {
                    htmlCode.AppendLine("\t\t<div>");
                    htmlCode.AppendLine($"\t\t\t<span style=\"padding-left: {padding}px\">{status.Key}: {status.Value}</span>");
                    htmlCode.AppendLine("\t\t</div>");
                }
            }

            if (module.NestedModules != null)
            {
                foreach (var nestedModule in module.NestedModules)
                {
                    GenerateModule(htmlCode, nestedModule, padding);
                }
            }

            htmlCode.AppendLine("\t</div>");
        }
    }
}
