/*
 * Builds a WPF data template that shows the I/O configuration as an editable table, ignoring which
 * item asked for it. SelectTemplate reads the current IoConfiguration, creates a grid factory
 * sized from its item count, and fills it: ApplyHeaders adds the row-0 labels, then ApplyMainIoRow
 * adds one row of controls per item. Each I/O item supplies its own control settings; the selector
 * adjusts their binding source, style and converter before asking UiFactory to create the element.
 * The column index each control gets is hard-coded and must match the header order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FMB.Configurator.Converters;
using FunctionalExtensions;
using UI.Core;
using UI.Core.Config;
using UI.Core.Extentions;
using UI.Core.Factory;
using UI.Core.Factory.Settings;
using UserControl = System.Windows.Controls.UserControl;

namespace FMB.Configurator.IO.DataTemplates
{
    /// <summary>
    /// Builds the whole I/O settings table as one scrollable grid template: a header row plus one
    /// row per I/O item, with nine columns.
    /// </summary>
    class IoViewTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Neither item nor container is read, so every caller gets the same layout, built fresh
        /// from the configuration as it is at the time of the call.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The row count and row contents both come from this one snapshot, so items added
            // later appear only when a template is selected again.
            var ioConfiguration = ConfigurationProvider.Instance.Provide().Value.IoConfiguration;
            // The result chain wraps the grid in a scroll viewer and then turns the factory tree
            // into the template's VisualTree.
            var res = UiFactory.Instance.CreateUiControl(new ScrollViewerSettings())
                .OnSuccess(scrollviewer =>
                {
                    // One extra row holds the headers: with 4 I/O items the grid gets 5 rows, row
                    // 0 for headers and rows 1 to 4 for items. The 9 columns match the nine header
                    // texts and the column indexes 0 to 8 used per row.
                    return 
                    UiFactory.Instance.CreateUiControl(new GridSettings { RowsNumber = ioConfiguration.IoItems.Count + 1, ColumnsNumber = 9 })
                        .OnSuccess(grid => ApplyHeaders(grid))
                        .OnSuccess(grid =>
                        {
                            // Starts at 0 and is incremented before use, so items fill rows 1 to N
                            // and row 0 stays free for headers.
                            var rowIndex = 0;
                            // Rows follow the enumeration order of IoItems; an empty list leaves
                            // only the header row.
                            foreach (var ioItem in ioConfiguration.IoItems)
                            {
                                rowIndex++;
                                ApplyMainIoRow(grid, ioItem, rowIndex);
                            }
                        })
                        .OnSuccess(grid => scrollviewer.AppendChild(grid));
                })
                .OnSuccess(scrollviewer1 => new DataTemplate { VisualTree = scrollviewer1 });
            // Reads the result value directly; if any step failed, this does not fall back to a
            // default template.
            return res.Value;
        }

        /// <summary>
        /// Adds one label per header text to row 0 of the given grid factory.
        /// </summary>
        private void ApplyHeaders(FrameworkElementFactory grid)
        {
            // Each header's position in this list is its column, so reordering or inserting a
            // header shifts it away from the controls that ApplyMainIoRow places by fixed index.
            var headers = new List<string>()
                              {
                                  "Input name", "Priority", "Low level", "High level", "Event only", "Operand", "Avg const",
                                  "Send SMS to", "SMS Text"
                              };
        
            foreach (var header in headers)
            {
                // Each header is registered under a key built from its text, e.g. "Avg const"
                // becomes "ioheader.avg_const"; the label below must use the same key.
                InfoLocator.LocateSimpleInfo(string.Format("ioheader.{0}", header.Replace(" ", "_").ToLower()), true);
                // The column comes from IndexOf, which returns the first match, so "Operand" at
                // index 5 lands in column 5; two equal header texts would share the first one's
                // column.
                var label = UiFactory.Instance
                    .CreateUiControl(new LabelSettings(string.Format("ioheader.{0}",header.Replace(" ", "_").ToLower()), header))
                    .OnSuccess(label1 => label1.SetGridRowColumn(0, headers.IndexOf(header),1, 1) );
                // A label whose creation failed is simply not added, leaving that header cell
                // empty.
                label.OnSuccess(label1 =>    grid.AppendChild(label1));
            }
        }

        /// <summary>
        /// Places each configured control in its fixed column on the given row; a control that is
        /// null leaves its cell empty.
        /// </summary>
        private void ApplyMainIoRow(FrameworkElementFactory grid, IoItem ioItem, int rowIndex)
        {
            // Column 0 holds a label built from the item's id, name and units.
            UiFactory.Instance.CreateUiControl(new LabelSettings(ioItem.IoId, ioItem.Name, ioItem.Units))
                .OnSuccess(label => label.SetGridRowColumn(rowIndex, 0, 1, 1))
                .OnSuccess(label => grid.AppendChild(label));

            // Each control follows the same steps: adjust the item's own settings, create the
            // element from them, place it in this row and column, and append it to the grid. The
            // adjustment has to come first because the factory reads the settings when it creates
            // the element.
            if (ioItem.PriorityUiControl != null)
                ioItem.PriorityUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        // Bindings are resolved against the enclosing UserControl, whose data
                        // context holds the values.
                        settings.RelativeSourseType = typeof(UserControl);
                        // Priority and event-only are shown with the same toggle-button style.
                        settings.Style = "ToggleButtonIoStyle";

                    })
                                    .OnSuccess(settings =>
                                    { UiFactory.Instance
                                            .CreateUiControl(settings)
                                            .OnSuccess(priority => priority.SetGridRowColumn(rowIndex, 1, 1, 1))
                                            .OnSuccess(priority => grid.AppendChild(priority));
                                    });
            // Column 2, the low level value, uses the same null-to-int conversion as the other
            // numeric columns.
            if (ioItem.LowLevelUiControl != null)
                ioItem.LowLevelUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        // As in every column here, bindings look up the nearest UserControl
                        // ancestor instead of the cell's own data context.
                        settings.RelativeSourseType = typeof(UserControl);
                        // Null values are shown and stored as 0 rather than left empty.
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                                    .OnSuccess(settings =>
                                    {
                                        UiFactory.Instance
                                            .CreateUiControl(settings)
                                            .OnSuccess(lowLevel => lowLevel.SetGridRowColumn(rowIndex, 2, 1, 1))
                                            .OnSuccess(lowLevel => grid.AppendChild(lowLevel));
                                    });
            // Column 3, the high level value, is set up the same way as the low level.
            if (ioItem.HighLevelUiControl != null)
                ioItem.HighLevelUiControl.Settings.ToResult()
                    .OnSuccess(settings =>  {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings =>
                    { UiFactory.Instance
                        .CreateUiControl(settings)
                        .OnSuccess(highLevel => highLevel.SetGridRowColumn(rowIndex, 3, 1, 1))
                        .OnSuccess(highLevel => grid.AppendChild(highLevel));
                    });

            // Column 4 reuses the priority toggle style so both on/off settings look alike.
            if (ioItem.EventOnlyUiControl != null)
                ioItem.EventOnlyUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.Style = "ToggleButtonIoStyle";
                    })
                    .OnSuccess(settings =>
                    { UiFactory.Instance
                        .CreateUiControl(settings)
                        .OnSuccess(eventOnly => eventOnly.SetGridRowColumn(rowIndex, 4, 1, 1))
                        .OnSuccess(eventOnly => grid.AppendChild(eventOnly));
                    });
            // Column 5 holds the operand, converted so a null value appears as 0.
            if (ioItem.OperandUiControl != null)
                ioItem.OperandUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings =>
                    { UiFactory.Instance
                        .CreateUiControl(settings)
                        .OnSuccess(operand => operand.SetGridRowColumn(rowIndex, 5, 1, 1))
                        .OnSuccess(operand => grid.AppendChild(operand));
                    });
            // Column 6 holds the averaging constant, again with the null-to-int converter.
            if (ioItem.AveragingConstantUiControl != null)
                ioItem.AveragingConstantUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings =>
                    {
                        UiFactory.Instance
                            .CreateUiControl(settings)
                            .OnSuccess(averagingConstant => averagingConstant.SetGridRowColumn(rowIndex, 6, 1, 1))
                            .OnSuccess(averagingConstant => grid.AppendChild(averagingConstant));
                    });
            // Column 7, under the "Send SMS to" header.
            if (ioItem.PhoneUiControl != null)
                ioItem.PhoneUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        // The phone number column also gets the null-to-int converter, the same as
                        // the numeric columns.
                        settings.RelativeSourseType = typeof(UserControl);
                        settings.ValueConverter = new NullToIntValueConverter();
                    })
                    .OnSuccess(settings =>
                    { UiFactory.Instance
                        .CreateUiControl(settings)
                        .OnSuccess(operand => operand.SetGridRowColumn(rowIndex, 7, 1, 1))
                        .OnSuccess(operand => grid.AppendChild(operand));
                    });
            // Column 8, under the "SMS Text" header; the column indexes 0 to 8 here must stay in
            // step with the header list.
            if (ioItem.TextUiControl != null)
                ioItem.TextUiControl.Settings.ToResult()
                    .OnSuccess(settings =>
                    {
                        settings.RelativeSourseType = typeof(UserControl);
                        // The SMS text is bound without any converter; assigning null clears a
                        // converter the item's settings might already carry, so free text is
                        // passed through as is.
                        settings.ValueConverter = null;
                    })
                    .OnSuccess(settings =>
                    { UiFactory.Instance
                        .CreateUiControl(settings)
                        .OnSuccess(averagingConstant => averagingConstant.SetGridRowColumn(rowIndex, 8, 1, 1))
                        .OnSuccess(averagingConstant => grid.AppendChild(averagingConstant));
                    });
        }
    }
}
