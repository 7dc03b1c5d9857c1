/*
 * Checks that HtmlGeneratorService.CreateHtmlStatusReport writes a StatusesModel to an HTML file.
 * The file has one floated block per top-level module, and each level of nesting adds 20 pixels of
 * left padding: the file is read back and searched for the expected markup.
 */
using FMB.Configurator.DeviceInternalStatuses;
using FMB.Configurator.Services;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// The HTML status report the status screen exports.
/// </summary>
public class StatusReportTests
{
    [Fact]
    public void TheReportHoldsEveryModuleWithNestedModulesIndented()
    {
        var gnss = StatusesModule.CreateEmptyWithNested("GNSS Info");
        var satellites = StatusesModule.CreateEmpty("Satellites");
        satellites.Statuses.AddRange([new("GPS", "7"), new("Glonass", "3")]);
        gnss.NestedModules.Add(satellites);
        var device = StatusesModule.CreateEmpty("Device Info");
        device.Statuses.Add(new("Firmware", "03.28.07"));
        // GetTempFileName creates the empty target file. It is read and deleted before the asserts
        // run, so a failing assert does not leave it behind.
        var fileName = Path.GetTempFileName();

        var result = HtmlGeneratorService.CreateHtmlStatusReport(new StatusesModel { Modules = [device, gnss] }, fileName);

        var html = File.ReadAllText(fileName);
        File.Delete(fileName);
        Assert.True(result.IsSuccess);
        // Split returns one more piece than there are separators, so two floated blocks give three
        // pieces. That matches the two top-level modules, device and gnss, while the nested
        // Satellites module gets no block of its own.
        Assert.Equal(2, html.Split("<div style=\"float:left\">").Length - 1);
        // A top-level module's statuses sit at 20px, and so does the nested module's title, while
        // the nested module's statuses move one level deeper to 40px.
        Assert.Contains("padding-left: 20px\">Firmware: 03.28.07<", html);
        Assert.Contains("padding-left: 20px\">Satellites<", html);
        Assert.Contains("padding-left: 40px\">GPS: 7<", html);
        Assert.Contains("padding-left: 40px\">Glonass: 3<", html);
    }
}
