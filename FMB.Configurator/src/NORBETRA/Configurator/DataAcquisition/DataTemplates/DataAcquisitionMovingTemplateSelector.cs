/*
 * Builds a WPF data template whose visual tree is an 8-row, 4-column grid of editors for the
 * data-acquisition moving settings, read from the shared configuration rather than from the item
 * being templated. SelectTemplate creates the grid factory and hands it to
 * ApplyVehicleMovingGroupBox. That method walks seven parameter groups in a fixed order, places
 * one editor for each non-null network control in columns 1 to 3, and collects the header and
 * label texts it meets. A group takes a row only if it has at least one control, so rows are
 * packed downward from row 1. The collected lists then go to ApplyOnMoveHeaders for row 0 and to
 * ApplyOnMoveLabels for column 0. Label i lines up with row i + 1 only because the lists keep the
 * order in which they were gathered.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using NORBETRA.Configurator.Converters;
using FunctionalExtensions;
using UI.Core;
using UI.Core.Config;
using UI.Core.Extentions;
using UI.Core.Factory;
using UI.Core.Factory.Settings;

namespace NORBETRA.Configurator.DataAcquisition.DataTemplates
{
    /// <summary>
    /// A template selector that ignores the item and its container, so every call builds a new
    /// template with the same layout from whatever the configuration holds at that moment.
    /// </summary>
    public class DataAcquisitionMovingTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Neither argument is read. The grid factory is created first, and filling and wrapping it
        /// happen only on the success path. The returned value is the wrapped DataTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The configuration is read on every call, so each new template reflects the
            // configuration current at that time and not a cached copy.
            var dataAcquisition = ConfigurationProvider.Instance.Provide().Value.DataAcquisitionConfiguration;
            // The same factory instance builds the grid here and builds every editor and label
            // placed in it further down.
            var uiFactory = UiFactory.Instance;

            // Eight rows are row 0 for network headers plus at most one row for each of the seven
            // parameter groups. Four columns are the label column 0 plus the Home, Roaming and
            // Unknown columns 1 to 3.
            var gridSettings = new GridSettings
            {
                RowsNumber = 8, ColumnsNumber = 4
            };

            // The first OnSuccess fills the grid factory. The second wraps that same factory
            // object as the template's VisualTree, so every child must already be appended before
            // the wrap.
            return uiFactory.CreateUiControl(gridSettings)
                .OnSuccess(grid =>
                {
                    // The configuration is passed in here rather than read again, so the whole
                    // grid is built from one snapshot.
                    ApplyVehicleMovingGroupBox(dataAcquisition, grid);
                }).OnSuccess(grid => new DataTemplate { VisualTree = grid }).Value;
        }

        /// <summary>
        /// Adds editors group by group in a fixed order: Min Period, Min Distance, Min Angle, Min
        /// Speed Delta, Min Speed Source, Min Saved Records and Send Period. Within a group, Home
        /// goes to column 1, Roaming to column 2 and Unknown to column 3. A null control leaves its
        /// cell empty and adds nothing to the lists.
        /// </summary>
        private void ApplyVehicleMovingGroupBox(DataAcquisitionConfiguration dataAcquisition, FrameworkElementFactory grid)
        {
            // Row 0 is reserved for headers, so the first group that has a control lands on row 1.
            // The counter advances only after a group placed something. For example, if every Min
            // Period control is null but Home Min Distance exists, Min Distance goes on row 1.
            var rowPosition = 1;
            // Records that the current group had at least one non-null control. Each group's
            // closing check reads it to decide whether to advance rowPosition, then resets it.
            var rowEnd = false;

            // headers holds each network name once. labels and units grow together, one entry for
            // each group that had a control, so units[i] always belongs to labels[i], and
            // labels[i] belongs to row i + 1.
            List<string> headers = new List<string>(), labels = new List<string>(), units = new List<string>();

            if (dataAcquisition.HomeMinPeriodMovingControl != null)
            {
                // A header is added the first time any group has a control for that network. Its
                // column is fixed by network name, as assigned in ApplyOnMoveHeaders.
                if (!headers.Contains("Home")) { headers.Add("Home"); }
                // The first control seen in Home, Roaming, Unknown order records the group's label
                // and unit, and the later checks skip. For example, if Home Min Period is null,
                // the unit shown comes from Roaming Min Period.
                if (!labels.Contains("Min Period"))
                {
                    labels.Add("Min Period");
                    units.Add(dataAcquisition.HomeMinPeriodMovingControl.Units);
                }

                // The first step sets the binding source type and the converter, and the second
                // step builds the control from those settings. The two OnSuccess calls must stay
                // in this order.
                dataAcquisition.HomeMinPeriodMovingControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        // Every per-network editor in this method gets these same two settings.
                        // Only Min Speed Source further down is built without a converter.
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => { 
                        // The lambdas capture the variable rowPosition, not its current value. The
                        // control must therefore be positioned before the group's closing check
                        // increments the counter, or it would be placed on a later row.
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(priority => priority.SetGridRowColumn(rowPosition, 1))
                            .OnSuccess(priority => grid.AppendChild(priority));
                });
                // The flag is set whether or not creating the control succeeded. A group whose
                // control fails still advances the row and keeps its label, so labels stay aligned
                // with rows.
                rowEnd = true;
            }
            // Same steps as for Home, aimed at column 2. The Contains checks stop Roaming and Min
            // Period from being listed twice when Home already added them.
            if (dataAcquisition.RoamingMinPeriodMovingControl != null)
            {
                if (!headers.Contains("Roaming")) { headers.Add("Roaming"); }
                if (!labels.Contains("Min Period"))
                {
                    labels.Add("Min Period");
                    units.Add(dataAcquisition.RoamingMinPeriodMovingControl.Units);
                }

                dataAcquisition.RoamingMinPeriodMovingControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(periodRoaming => periodRoaming.SetGridRowColumn(rowPosition, 2))
                            .OnSuccess(periodRoaming => grid.AppendChild(periodRoaming));
                });
                rowEnd = true;
            }
            // Unknown control of the Min Period group, placed in column 3. Its header and label
            // are added only if no earlier control in the run added them.
            if (dataAcquisition.UnknownMinPeriodMovingControl != null)
            {
                if (!headers.Contains("Unknown")) { headers.Add("Unknown"); }
                if (!labels.Contains("Min Period"))
                {
                    labels.Add("Min Period");
                    units.Add(dataAcquisition.UnknownMinPeriodMovingControl.Units);
                }

                dataAcquisition.UnknownMinPeriodMovingControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(unknownPeriod => unknownPeriod.SetGridRowColumn(rowPosition, 3))
                            .OnSuccess(unknownPeriod => grid.AppendChild(unknownPeriod));
                });
                rowEnd = true;
            }
            // Closes the Min Period group. It moves to the next row only if any of the three
            // controls existed, then clears the flag for the next group.
            if (rowEnd)
            {
                rowPosition++; rowEnd = false;
            }            

            // Min Distance group. Its controls go on the row the counter now holds: 1 if Min
            // Period had no controls, otherwise 2.
            if (dataAcquisition.HomeMinDistanceMovingUiControl != null)
            {
                if (!headers.Contains("Home")) { headers.Add("Home"); }
                if (!labels.Contains("Min Distance"))
                {
                    labels.Add("Min Distance");
                    units.Add(dataAcquisition.HomeMinDistanceMovingUiControl.Units);
                }

                dataAcquisition.HomeMinDistanceMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minDistance => minDistance.SetGridRowColumn(rowPosition, 1))
                            .OnSuccess(minDistance => grid.AppendChild(minDistance));
                });
                rowEnd = true;
            }
            // Roaming Min Distance goes in column 2, on the same row as Home Min Distance.
            if (dataAcquisition.RoamingMinDistanceMovingUiControl != null)
            {
                if (!headers.Contains("Roaming")) { headers.Add("Roaming"); }
                if (!labels.Contains("Min Distance"))
                {
                    labels.Add("Min Distance");
                    units.Add(dataAcquisition.RoamingMinDistanceMovingUiControl.Units);
                }

                dataAcquisition.RoamingMinDistanceMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minDistanceRoaming => minDistanceRoaming.SetGridRowColumn(rowPosition, 2))
                            .OnSuccess(minDistanceRoaming => grid.AppendChild(minDistanceRoaming));
                });
                rowEnd = true;
            }
            if (dataAcquisition.UnknownMinDistanceMovingUiControl != null)
            {
                if (!headers.Contains("Unknown")) { headers.Add("Unknown"); }
                if (!labels.Contains("Min Distance"))
                {
                    labels.Add("Min Distance");
                    units.Add(dataAcquisition.UnknownMinDistanceMovingUiControl.Units);
                }

                dataAcquisition.UnknownMinDistanceMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minDistanceUnknown => minDistanceUnknown.SetGridRowColumn(rowPosition, 3))
                            .OnSuccess(minDistanceUnknown => grid.AppendChild(minDistanceUnknown));
                });
                rowEnd = true;
            }
            // Closes the Min Distance group under the same rule: advance one row only if a control
            // was placed.
            if (rowEnd)
            {
                rowPosition++; rowEnd = false;
            }

            // Min Angle group. Its row is 1 plus the number of earlier groups that placed a
            // control, so it is row 3 when both earlier groups are present.
            if (dataAcquisition.HomeMinAngleMovingUiControl != null)
            {
                if (!headers.Contains("Home")) { headers.Add("Home"); }
                if (!labels.Contains("Min Angle"))
                {
                    labels.Add("Min Angle");
                    units.Add(dataAcquisition.HomeMinAngleMovingUiControl.Units);
                }

                dataAcquisition.HomeMinAngleMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minAngleHome => minAngleHome.SetGridRowColumn(rowPosition, 1))
                            .OnSuccess(minAngleHome => grid.AppendChild(minAngleHome));
                });
                rowEnd = true;
            }
            if (dataAcquisition.RoamingMinAngleMovingUiControl != null)
            {
                if (!headers.Contains("Roaming")) { headers.Add("Roaming"); }
                if (!labels.Contains("Min Angle"))
                {
                    labels.Add("Min Angle");
                    units.Add(dataAcquisition.RoamingMinAngleMovingUiControl.Units);
                }

                dataAcquisition.RoamingMinAngleMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minAngleRoaming => minAngleRoaming.SetGridRowColumn(rowPosition, 2))
                            .OnSuccess(minAngleRoaming => grid.AppendChild(minAngleRoaming));
                });
                rowEnd = true;
            }
            if (dataAcquisition.UnknownMinAngleMovingUiControl != null)
            {
                if (!headers.Contains("Unknown")) { headers.Add("Unknown"); }
                if (!labels.Contains("Min Angle"))
                {
                    labels.Add("Min Angle");
                    units.Add(dataAcquisition.UnknownMinAngleMovingUiControl.Units);
                }

                dataAcquisition.UnknownMinAngleMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minAngleUnknown => minAngleUnknown.SetGridRowColumn(rowPosition, 3))
                            .OnSuccess(minAngleUnknown => grid.AppendChild(minAngleUnknown));
                });
                rowEnd = true;
            }
            // Closes the Min Angle group.
            if (rowEnd)
            {
                rowPosition++; rowEnd = false;
            }

            // Min Speed Delta group. It follows the same per-network pattern and columns as the
            // groups above.
            if (dataAcquisition.HomeMinSpeedDeltaMovingUiControl != null)
            {
                if (!headers.Contains("Home")) { headers.Add("Home"); }
                if (!labels.Contains("Min Speed Delta"))
                {
                    labels.Add("Min Speed Delta");
                    units.Add(dataAcquisition.HomeMinSpeedDeltaMovingUiControl.Units);
                }

                dataAcquisition.HomeMinSpeedDeltaMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minSpeedDeltaHome => minSpeedDeltaHome.SetGridRowColumn(rowPosition, 1))
                            .OnSuccess(minSpeedDeltaHome => grid.AppendChild(minSpeedDeltaHome));
                });
                rowEnd = true;
            }
            if (dataAcquisition.RoamingMinSpeedDeltaMovingUiControl != null)
            {
                if (!headers.Contains("Roaming")) { headers.Add("Roaming"); }
                if (!labels.Contains("Min Speed Delta"))
                {
                    labels.Add("Min Speed Delta");
                    units.Add(dataAcquisition.RoamingMinSpeedDeltaMovingUiControl.Units);
                }

                dataAcquisition.RoamingMinSpeedDeltaMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minSpeedDeltaRoaming => minSpeedDeltaRoaming.SetGridRowColumn(rowPosition, 2))
                            .OnSuccess(minSpeedDeltaRoaming => grid.AppendChild(minSpeedDeltaRoaming));
                });
                rowEnd = true;
            }
            if (dataAcquisition.UnknownMinSpeedDeltaMovingUiControl != null)
            {
                if (!headers.Contains("Unknown")) { headers.Add("Unknown"); }
                if (!labels.Contains("Min Speed Delta"))
                {
                    labels.Add("Min Speed Delta");
                    units.Add(dataAcquisition.UnknownMinSpeedDeltaMovingUiControl.Units);
                }

                dataAcquisition.UnknownMinSpeedDeltaMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minSpeedDeltaUnknown => minSpeedDeltaUnknown.SetGridRowColumn(rowPosition, 3))
                            .OnSuccess(minSpeedDeltaUnknown => grid.AppendChild(minSpeedDeltaUnknown));
                });
                rowEnd = true;
            }
            // Closes the Min Speed Delta group.
            if (rowEnd)
            {
                rowPosition++; rowEnd = false;
            }

            // Min Speed Source has a single control that is not tied to a network. It adds a label
            // and unit but no header, so it alone never changes the headers row.
            if (dataAcquisition.MinSpeedSourceUiControl != null)
            {                
                if (!labels.Contains("Min Speed Source"))
                {
                    labels.Add("Min Speed Source");
                    units.Add(dataAcquisition.MinSpeedSourceUiControl.Units);
                }

                // Unlike the other editors, only the relative source type is set here and no value
                // converter is assigned.
                dataAcquisition.MinSpeedSourceUiControl.Settings.ToResult()
                    .OnSuccess(settings => { settings.RelativeSourseType = typeof(UserControl); })
                    .OnSuccess(settings => {
                        // Placed from column 1 with the four-argument overload and extra arguments
                        // 1 and 3, instead of in a single network column like the other editors.
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minSpeedSource => minSpeedSource.SetGridRowColumn(rowPosition, 1, 1, 3))
                            .OnSuccess(minSpeedSource => grid.AppendChild(minSpeedSource));
                });
                rowEnd = true;
            }
            // Closes the Min Speed Source group. Its label still takes the next index, so it lines
            // up with this row.
            if (rowEnd)
            {
                rowPosition++; rowEnd = false;
            }

            // Min Saved Records group. It follows the same per-network pattern, and its row is 1
            // plus the count of earlier groups that placed a control.
            if (dataAcquisition.HomeMinSavedRecordsMovingUiControl != null)
            {
                if (!headers.Contains("Home")) { headers.Add("Home"); }
                if (!labels.Contains("Min Saved Records"))
                {
                    labels.Add("Min Saved Records");
                    units.Add(dataAcquisition.HomeMinSavedRecordsMovingUiControl.Units);
                }

                dataAcquisition.HomeMinSavedRecordsMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minSavedRecordsHome => minSavedRecordsHome.SetGridRowColumn(rowPosition, 1))
                            .OnSuccess(minSavedRecordsHome => grid.AppendChild(minSavedRecordsHome));
                });
                rowEnd = true;
            }
            if (dataAcquisition.RoamingMinSavedRecordsMovingUiControl != null)
            {
                if (!headers.Contains("Roaming")) { headers.Add("Roaming"); }
                if (!labels.Contains("Min Saved Records"))
                {
                    labels.Add("Min Saved Records");
                    units.Add(dataAcquisition.RoamingMinSavedRecordsMovingUiControl.Units);
                }

                dataAcquisition.RoamingMinSavedRecordsMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minSavedRecordsRoaming => minSavedRecordsRoaming.SetGridRowColumn(rowPosition, 2))
                            .OnSuccess(minSavedRecordsRoaming => grid.AppendChild(minSavedRecordsRoaming));
                });
                rowEnd = true;
            }
            if (dataAcquisition.UnknownMinSavedRecordsMovingUiControl != null)
            {
                if (!headers.Contains("Unknown")) { headers.Add("Unknown"); }
                if (!labels.Contains("Min Saved Records"))
                {
                    labels.Add("Min Saved Records");
                    units.Add(dataAcquisition.UnknownMinSavedRecordsMovingUiControl.Units);
                }

                dataAcquisition.UnknownMinSavedRecordsMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(minSavedRecordsUnknown => minSavedRecordsUnknown.SetGridRowColumn(rowPosition, 3))
                            .OnSuccess(minSavedRecordsUnknown => grid.AppendChild(minSavedRecordsUnknown));
                });
                rowEnd = true;
            }
            // Closes the Min Saved Records group.
            if (rowEnd)
            {
                rowPosition++; rowEnd = false;
            }

            // Send Period is the last group. With all seven groups present it lands on row 7, the
            // last of the eight grid rows.
            if (dataAcquisition.HomeSendPeriodMovingUiControl != null)
            {
                if (!headers.Contains("Home")) { headers.Add("Home"); }
                if (!labels.Contains("Send Period"))
                {
                    labels.Add("Send Period");
                    units.Add(dataAcquisition.HomeSendPeriodMovingUiControl.Units);
                }

                dataAcquisition.HomeSendPeriodMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(sendPeriodHome => sendPeriodHome.SetGridRowColumn(rowPosition, 1))
                            .OnSuccess(sendPeriodHome => grid.AppendChild(sendPeriodHome));
                });
                rowEnd = true;
            }
            if (dataAcquisition.RoamingSendPeriodMovingUiControl != null)
            {
                if (!headers.Contains("Roaming")) { headers.Add("Roaming"); }
                if (!labels.Contains("Send Period"))
                {
                    labels.Add("Send Period");
                    units.Add(dataAcquisition.RoamingSendPeriodMovingUiControl.Units);
                }

                dataAcquisition.RoamingSendPeriodMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(sendPeriodRoaming => sendPeriodRoaming.SetGridRowColumn(rowPosition, 2))
                            .OnSuccess(sendPeriodRoaming => grid.AppendChild(sendPeriodRoaming));
                });
                rowEnd = true;
            }
            if (dataAcquisition.UnknownSendPeriodMovingUiControl != null)
            {
                if (!headers.Contains("Unknown")) { headers.Add("Unknown"); }
                if (!labels.Contains("Send Period"))
                {
                    labels.Add("Send Period");
                    units.Add(dataAcquisition.UnknownSendPeriodMovingUiControl.Units);
                }

                dataAcquisition.UnknownSendPeriodMovingUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings => {
                        UiFactory.Instance.CreateUiControl(settings)
                            .OnSuccess(sendPeriodUnknown => sendPeriodUnknown.SetGridRowColumn(rowPosition, 3))                            
                            .OnSuccess(sendPeriodUnknown => grid.AppendChild(sendPeriodUnknown));
                });
                rowEnd = true;
            }

            // Headers are added after all editors, once the lists are complete. Each header's
            // column comes from its name, so the order of the headers list does not affect layout.
            ApplyOnMoveHeaders(headers, grid);
            // Labels must arrive in the order gathered, because ApplyOnMoveLabels puts label i on
            // row i + 1. That matches the rows the groups took, even when empty groups were
            // skipped.
            ApplyOnMoveLabels(labels, units, grid);
        }

        /// <summary>
        /// Places one label for each parameter group in column 0 at row i + 1, the row that group's
        /// editors took. Each label takes its unit from the same index in units, so both lists must
        /// have the same count. If the lists are empty, nothing is added.
        /// </summary>
        private void ApplyOnMoveLabels(List<string> labels, List<string> units, FrameworkElementFactory grid)
        {
            // The loop counts over labels. units always has the same number of entries, because
            // each label was added together with exactly one unit.
            for (int i = 0; i < labels.Count; i++)
            {
                // The key is "dalabel." plus the text lowercased with spaces turned into
                // underscores, so "Min Speed Delta" becomes "dalabel.min_speed_delta".
                // LocateSimpleInfo is called with this key and true before the label built from
                // the same key is created.
                InfoLocator.LocateSimpleInfo("dalabel." + labels[i].Replace(" ", "_").ToLower(), true);
                // The lambda reads the for-loop variable i, which is shared by all iterations. The
                // label's row must be set within the same iteration, or it would read a later
                // value of i.
                UiFactory.Instance.CreateUiControl(new LabelSettings("dalabel." + labels[i].Replace(" ", "_").ToLower(), labels[i], units[i]))
                    .OnSuccess(label => label.SetGridRowColumn(i + 1, 0))
                    .OnSuccess(label => grid.AppendChild(label));
            }
        }

        /// <summary>
        /// Places headers in row 0 at the fixed column of their network: Home 1, Roaming 2,
        /// Unknown 3, the same columns the controls use. The key is "daheader." plus the
        /// lowercased name, so "Home" becomes "daheader.home". Header labels carry no unit.
        /// </summary>
        private void ApplyOnMoveHeaders(List<string> headers, FrameworkElementFactory grid)
        {
            // Each network name appears at most once in headers, so each of columns 1 to 3 gets at
            // most one header.
            foreach (var item in headers)
            {
                // Any name other than Home or Roaming falls to column 3. Only Home, Roaming and
                // Unknown are ever added to the list.
                int position = item == "Home" ? 1 : item == "Roaming" ? 2 : 3;
                // Header names contain no spaces, so the Replace leaves them unchanged and only
                // the lowercasing alters the key.
                InfoLocator.LocateSimpleInfo("daheader." + item.Replace(" ", "_").ToLower(), true);
                // Row 0 is left free for these headers, because ApplyVehicleMovingGroupBox starts
                // placing editors at row 1.
                UiFactory.Instance.CreateUiControl(new LabelSettings("daheader." + item.Replace(" ", "_").ToLower(), item, null))
                    .OnSuccess(label => label.SetGridRowColumn(0, position))
                    .OnSuccess(label => grid.AppendChild(label));
            }
        }
    }
}
