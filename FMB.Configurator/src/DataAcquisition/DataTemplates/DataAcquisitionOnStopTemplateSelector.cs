/*
 * Builds a WPF data template for the on-stop data acquisition settings: a 4 by 4 grid whose inner
 * 3 by 3 cells hold one input control per measure (rows) and network (columns). Network headers
 * run along row 0, and measure labels with units run down column 0. SelectTemplate reads the
 * current configuration and creates the grid factory. ApplyVehicleOnStopGroupBox then adds a cell
 * for each configured control and gathers the network and measure names in use. ApplyOnStopHeaders
 * and ApplyOnStopLabels add headers and labels for those names only, so a network or measure with
 * no control gets no header or label.
 */
using FMB.Configurator.Converters;
using FunctionalExtensions;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UI.Core;
using UI.Core.Config;
using UI.Core.Extentions;
using UI.Core.Factory;
using UI.Core.Factory.Settings;

namespace FMB.Configurator.DataAcquisition.DataTemplates
{
    /// <summary>
    /// Each call builds a new template and ignores item and container, so the result depends only
    /// on the configuration read at call time.
    /// </summary>
    public class DataAcquisitionOnStopTemplateSelector :
        DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The configuration is read on every call rather than cached, so a rebuilt template
            // reflects the configuration that is current when WPF asks for it.
            DataAcquisitionConfiguration ioConfiguration = ConfigurationProvider.Instance.Provide().Value.DataAcquisitionConfiguration;

            // Index 0 on each axis of the grid holds headers or labels, and indices 1 to 3 hold
            // cells. Each OnSuccess step runs only if the previous one succeeded. The group box
            // step returns nothing, so the same grid passes on to the last step, which wraps it as
            // the template's visual tree.
            return UiFactory.Instance.CreateUiControl(new GridSettings()
            {
                RowsNumber = 4,
                ColumnsNumber = 4

            }).OnSuccess(grid =>

                 ApplyVehicleOnStopGroupBox(ioConfiguration, grid))
                .OnSuccess(grid => new DataTemplate() { VisualTree = grid }).Value;
        }

        /// <summary>
        /// Nine optional controls are handled, one per measure and network, and each follows the
        /// same steps. A step records the network header and the measure label if they are new,
        /// configures the control's settings, then creates the control and places it. Its row is
        /// the measure (1 min period, 2 min saved records, 3 send period) and its column is the
        /// network (1 home, 2 roaming, 3 unknown). A null control leaves its cell empty and adds no
        /// header or label of its own.
        /// </summary>
        private void ApplyVehicleOnStopGroupBox(DataAcquisitionConfiguration dataAcquisition, FrameworkElementFactory grid)
        {
            // Network names are collected in the order they are first met, and ApplyOnStopHeaders
            // places each at the fixed index of its network, so the headers match the cells.
            List<string> tableRows = new List<string>();
            // Holds measure names, which ApplyOnStopLabels draws down column 0.
            List<string> tableColumns = new List<string>();
            // An entry is added only in the same branch that adds a measure name, so index i here
            // and in tableColumns always refers to the same measure.
            List<string> tableUnits = new List<string>();

            // Home min period goes at row 1, column 1.
            if (dataAcquisition.HomeMinPeriodOnStopUiControl != null)
            {
                if (!tableRows.Contains("Home"))
                    tableRows.Add("Home");

                // A measure's units come from the first non-null control met for it. For example,
                // if HomeMinPeriodOnStopUiControl is null but RoamingMinPeriodOnStopUiControl is
                // set, the min period label shows the roaming control's units.
                if (!tableColumns.Contains("Min Period"))
                {
                    tableColumns.Add("Min Period");
                    tableUnits.Add(dataAcquisition.HomeMinPeriodOnStopUiControl.Units);
                }

                // The first OnSuccess sets properties on the settings before the factory reads
                // them in the second step. The control is therefore created with UserControl as
                // its relative source type and NullToIntValueConverter as its converter. It is
                // appended to the grid only if creating it succeeds.
                dataAcquisition.HomeMinPeriodOnStopUiControl.Settings.ToResult().OnSuccess(settings =>
                {
                    settings.RelativeSourseType = typeof(UserControl);
                    settings.ValueConverter = new NullToIntValueConverter();
                })
                .OnSuccess(settings =>
                    UiFactory.Instance.CreateUiControl(settings)
                    .OnSuccess(priority => priority.SetGridRowColumn(1, 1, 1, 1))
                    .OnSuccess(priority => grid.AppendChild(priority)));
            }
            // Same steps as the home block, placed at row 1, column 2.
            if (dataAcquisition.RoamingMinPeriodOnStopUiControl != null)
            {
                if (!tableRows.Contains("Roaming"))
                    tableRows.Add("Roaming");

                if (!tableColumns.Contains("Min Period"))
                {
                    tableColumns.Add("Min Period");
                    tableUnits.Add(dataAcquisition.RoamingMinPeriodOnStopUiControl.Units);
                }

                dataAcquisition.RoamingMinPeriodOnStopUiControl.Settings.ToResult().OnSuccess(settings =>
                {
                    settings.RelativeSourseType = typeof(UserControl);
                    settings.ValueConverter = new NullToIntValueConverter();
                })
                .OnSuccess(settings =>
                    UiFactory.Instance.CreateUiControl(settings)
                    .OnSuccess(priority => priority.SetGridRowColumn(1, 2, 1, 1))
                    .OnSuccess(priority => grid.AppendChild(priority)));
            }
            // Unknown-network controls always take column 3, whether or not the home or roaming
            // columns are filled.
            if (dataAcquisition.UnknownMinPeriodOnStopUiControl != null)
            {
                if (!tableRows.Contains("Unknown"))
                    tableRows.Add("Unknown");

                if (!tableColumns.Contains("Min Period"))
                {
                    tableColumns.Add("Min Period");
                    tableUnits.Add(dataAcquisition.UnknownMinPeriodOnStopUiControl.Units);
                }

                dataAcquisition.UnknownMinPeriodOnStopUiControl.Settings.ToResult().OnSuccess(settings =>
                {
                    settings.RelativeSourseType = typeof(UserControl);
                    settings.ValueConverter = new NullToIntValueConverter();
                })
                .OnSuccess(settings =>
                    UiFactory.Instance.CreateUiControl(settings)
                    .OnSuccess(priority => priority.SetGridRowColumn(1, 3, 1, 1))
                    .OnSuccess(priority => grid.AppendChild(priority)));
            }

            //Min Saved
            if (dataAcquisition.HomeMinSavedRecordsOnStopUiControl != null)
            {
                // Each name is checked before it is added because an earlier block may already
                // have recorded it. Without the Contains check, "Home" would be added twice and
                // ApplyOnStopHeaders would place two header labels in the same cell.
                if (!tableRows.Contains("Home"))
                    tableRows.Add("Home");

                // Min saved records controls use row 2, whatever the networks.
                if (!tableColumns.Contains("Min Saved Records"))
                {
                    tableColumns.Add("Min Saved Records");
                    tableUnits.Add(dataAcquisition.HomeMinSavedRecordsOnStopUiControl.Units);
                }

                dataAcquisition.HomeMinSavedRecordsOnStopUiControl.Settings.ToResult().OnSuccess(settings =>
                {
                    settings.RelativeSourseType = typeof(UserControl);
                    settings.ValueConverter = new NullToIntValueConverter();
                })
                .OnSuccess(settings =>
                    UiFactory.Instance.CreateUiControl(settings)
                    .OnSuccess(priority => priority.SetGridRowColumn(2, 1, 1, 1))
                    .OnSuccess(priority => grid.AppendChild(priority)));
            }
            if (dataAcquisition.RoamingMinSavedRecordsOnStopUiControl != null)
            {
                if (!tableRows.Contains("Roaming"))
                    tableRows.Add("Roaming");

                if (!tableColumns.Contains("Min Saved Records"))
                {
                    tableColumns.Add("Min Saved Records");
                    tableUnits.Add(dataAcquisition.RoamingMinSavedRecordsOnStopUiControl.Units);
                }

                dataAcquisition.RoamingMinSavedRecordsOnStopUiControl.Settings.ToResult().OnSuccess(settings =>
                {
                    settings.RelativeSourseType = typeof(UserControl);
                    settings.ValueConverter = new NullToIntValueConverter();
                })
                .OnSuccess(settings =>
                    UiFactory.Instance.CreateUiControl(settings)
                    .OnSuccess(priority => priority.SetGridRowColumn(2, 2, 1, 1))
                    .OnSuccess(priority => grid.AppendChild(priority)));
            }
            // Unknown min saved records goes at row 2, column 3.
            if (dataAcquisition.UnknownMinSavedRecordsOnStopUiControl != null)
            {
                if (!tableRows.Contains("Unknown"))
                    tableRows.Add("Unknown");

                if (!tableColumns.Contains("Min Saved Records"))
                {
                    tableColumns.Add("Min Saved Records");
                    tableUnits.Add(dataAcquisition.UnknownMinSavedRecordsOnStopUiControl.Units);
                }

                dataAcquisition.UnknownMinSavedRecordsOnStopUiControl.Settings.ToResult().OnSuccess(settings =>
                {
                    settings.RelativeSourseType = typeof(UserControl);
                    settings.ValueConverter = new NullToIntValueConverter();
                })
                .OnSuccess(settings =>
                    UiFactory.Instance.CreateUiControl(settings)
                    .OnSuccess(priority => priority.SetGridRowColumn(2, 3, 1, 1))
                    .OnSuccess(priority => grid.AppendChild(priority)));
            }

            //Send Period
            if (dataAcquisition.HomeSendPeriodOnStopUiControl != null)
            {

                // Send period controls use row 3, the last cell row of the 4 by 4 grid.
                if (!tableRows.Contains("Home"))
                    tableRows.Add("Home");

                if (!tableColumns.Contains("Send Period"))
                {
                    tableColumns.Add("Send Period");
                    tableUnits.Add(dataAcquisition.HomeSendPeriodOnStopUiControl.Units);
                }

                dataAcquisition.HomeSendPeriodOnStopUiControl.Settings.ToResult().OnSuccess(settings =>
                {
                    settings.RelativeSourseType = typeof(UserControl);
                    settings.ValueConverter = new NullToIntValueConverter();
                })
                .OnSuccess(settings =>
                    UiFactory.Instance.CreateUiControl(settings)
                    .OnSuccess(priority => priority.SetGridRowColumn(3, 1, 1, 1))
                    .OnSuccess(priority => grid.AppendChild(priority)));
            }
            // Roaming send period goes at row 3, column 2.
            if (dataAcquisition.RoamingSendPeriodOnStopUiControl != null)
            {
                if (!tableRows.Contains("Roaming"))
                    tableRows.Add("Roaming");

                if (!tableColumns.Contains("Send Period"))
                {
                    tableColumns.Add("Send Period");
                    tableUnits.Add(dataAcquisition.RoamingSendPeriodOnStopUiControl.Units);
                }

                dataAcquisition.RoamingSendPeriodOnStopUiControl.Settings.ToResult().OnSuccess(settings =>
                {
                    settings.RelativeSourseType = typeof(UserControl);
                    settings.ValueConverter = new NullToIntValueConverter();
                })
                .OnSuccess(settings =>
                    UiFactory.Instance.CreateUiControl(settings)
                    .OnSuccess(priority => priority.SetGridRowColumn(3, 2, 1, 1))
                    .OnSuccess(priority => grid.AppendChild(priority)));
            }
            // Unknown send period goes at row 3, column 3, the bottom-right cell.
            if (dataAcquisition.UnknownSendPeriodOnStopUiControl != null)
            {
                if (!tableRows.Contains("Unknown"))
                    tableRows.Add("Unknown");

                if (!tableColumns.Contains("Send Period"))
                {
                    tableColumns.Add("Send Period");
                    tableUnits.Add(dataAcquisition.UnknownSendPeriodOnStopUiControl.Units);
                }

                // Same settings setup as every other block. Changing the converter or relative
                // source type here alone would make this cell bind differently from the other
                // eight.
                dataAcquisition.UnknownSendPeriodOnStopUiControl.Settings.ToResult().OnSuccess(settings =>
                {
                    settings.RelativeSourseType = typeof(UserControl);
                    settings.ValueConverter = new NullToIntValueConverter();
                })
                .OnSuccess(settings =>
                    UiFactory.Instance.CreateUiControl(settings)
                    .OnSuccess(priority => priority.SetGridRowColumn(3, 3, 1, 1))
                    .OnSuccess(priority => grid.AppendChild(priority)));
            }

            // Headers and labels are added only after all the cells, once the lists show which
            // networks and measures have at least one control.
            ApplyOnStopHeaders(tableRows, grid);
            // Both lists are read by the same index, so the units at position i label the measure
            // at position i.
            ApplyOnStopLabels(tableColumns, tableUnits, grid);
        }

        /// <summary>
        /// Places each column label at the fixed row index of its measure, matching the cell
        /// indices 1 to 3. Requires units to have at least as many entries as labels.
        /// </summary>
        private void ApplyOnStopLabels(List<string> labels, List<string> units, FrameworkElementFactory grid)
        {
            //Columns
            for (int i = 0; i < labels.Count; i++)
            {
                // The key comes from the label text with spaces turned into underscores and the
                // text lowercased: for example, "Min Saved Records" gives
                // "dalabel.min_saved_records". The same key goes to LabelSettings, so the located
                // info and the label share it. Labels come only from the three measure names, so
                // IndexOf + 1 is always 1 to 3 and never lands on the header row 0.
                InfoLocator.LocateSimpleInfo(string.Format("dalabel.{0}", labels[i].Replace(" ", "_").ToLower()), true);
                // The lambdas capture the loop variable i and use it while the loop is still on
                // that iteration.
                UiFactory.Instance.CreateUiControl(new LabelSettings(string.Format("dalabel.{0}", labels[i].Replace(" ", "_").ToLower()), labels[i], units[i]))
                    .OnSuccess(label => label.SetGridRowColumn(new List<string> { "Min Period", "Min Saved Records", "Send Period" }.IndexOf(labels[i]) + 1, 0, 1, 1))
                    .OnSuccess(label => grid.AppendChild(label));
            }
        }

        /// <summary>
        /// Places each network header at the fixed column index of its network (1 home, 2
        /// roaming, 3 unknown).
        /// </summary>
        private void ApplyOnStopHeaders(List<string> headers, FrameworkElementFactory grid)
        {
            //Rows
            foreach (var title in headers)
            {
                // For example, "Roaming" gives the key "daheader.roaming". The key is built the
                // same way as the measure label keys but with its own prefix.
                InfoLocator.LocateSimpleInfo(string.Format("daheader.{0}", title.Replace(" ", "_").ToLower()), true);
                // Headers have no units, so null is passed for them. Only "Home", "Roaming" and
                // "Unknown" reach this list, so IndexOf never returns -1, and no header falls into
                // column 0, where the measure labels sit.
                UiFactory.Instance.CreateUiControl(new LabelSettings(string.Format("daheader.{0}", title.Replace(" ", "_").ToLower()), title, null))
                    .OnSuccess(label => label.SetGridRowColumn(0, new List<string> { "Home", "Roaming", "Unknown" }.IndexOf(title) + 1, 1, 1))
                    .OnSuccess(label => grid.AppendChild(label));
            }
        }
    }
}
