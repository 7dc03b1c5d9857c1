using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using UI.Core.EventMessenger;
using UI.Core.Communication.Events.Presets;
using WPF.Base;
using UI.Core.Factory.Controls;
using ResourcesLibrary;
using UI.Core.Communication.Events.Notification;
using UI.Core.Controls;

namespace FMB.Configurator.DynamicTable
{
    [TemplatePart(Name = "DataGrid", Type = typeof(DataGrid))]
    [TemplatePart(Name = "ResetValues", Type = typeof(Button))]
    [TemplatePart(Name = "LoadPreset", Type = typeof(Button))]
    [TemplatePart(Name = "SavePreset", Type = typeof(Button))]
    public class DynamicTable : DataGrid
    {
        /// <summary>
        /// Binds two-way by default with the PropertyChanged trigger, so a plain binding writes a
        /// newly assigned table back to its source at once.
        /// </summary>
        public static readonly DependencyProperty DataTableProperty = DependencyProperty.Register(
            "DataTable",
            typeof(System.Data.DataTable),
            typeof(DynamicTable),
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        /// <summary>
        /// Zero means no preset: each button is collapsed when PresetId is 0 at the moment the
        /// button is assigned.
        /// </summary>
        public static readonly DependencyProperty PresetIdProperty = DependencyProperty.Register(
            "PresetId",
            typeof(int),
            typeof(DynamicTable),
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        /// <summary>
        /// Maps a column's cell type to a DataTemplate key in this control's Resources. For
        /// example, a column of type ComboBoxControl gets ComboBoxTemplate, and unmapped types get
        /// no cell template.
        /// </summary>
        private readonly Dictionary<System.Type, string> _templatesDictionary =
            new Dictionary<System.Type, string>
            {
                { typeof(IntegerUpDownControl), "IntegerUpDownTemplate" },
                { typeof(ComboBoxControl), "ComboBoxTemplate" },
                { typeof(StateSwitchControl), "StateSwitchTemplate" },
                { typeof(TextBoxControl), "TextBoxTemplate" },
                { typeof(StateSwitchMaskedControl), "StateSwitchMaskedTemplate" },
                { typeof(TextBoxMaskedControl), "TextBoxMaskedTemplate" },
                { typeof(DoubleUpDownControl), "DoubleUpDownTemplate" },
                { typeof(TableLabelControl), "TableLabelTemplate" },
                { typeof(PriorityControl), "PrioritySwitchTemplate" }
            };

        static DynamicTable()
        {
            // Points the default style at this type so the theme template, with its named parts,
            // is used instead of the plain DataGrid template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DynamicTable), new FrameworkPropertyMetadata(typeof(DynamicTable)));
        }

        private DataGrid _dataGridElement;
        public DataGrid DataGridElement
        {
            get => _dataGridElement;
            set
            {
                _dataGridElement = value;

                if (_dataGridElement == null)
                {
                    return;
                }

                // The handler is attached before ItemsSource is set so every column generated from
                // the table passes through it. DataTable must already be non-null here, since its
                // DefaultView is read.
                _dataGridElement.AutoGeneratingColumn += DataGridElement_AutoGeneratingColumn;
                _dataGridElement.ItemsSource = DataTable.DefaultView;
            }
        }

        public System.Data.DataTable DataTable
        {
            get => (System.Data.DataTable)GetValue(DataTableProperty);
            set => SetValue(DataTableProperty, value);
        }

        public int PresetId
        {
            get => (int)GetValue(PresetIdProperty);
            set => SetValue(PresetIdProperty, value);
        }

        private Button _resetValues;
        public Button ResetValues
        {
            get => _resetValues;
            set
            {
                // Assigning the same button again skips re-wiring its command.
                if (_resetValues == value)
                {
                    return;
                }

                if (value != null)
                {
                    value.Command = new RelayCommand(OnPressReset);
                    // Visibility is decided once from PresetId when the button is assigned;
                    // nothing here re-evaluates it when PresetId changes later.
                    value.Visibility = PresetId != 0? Visibility.Visible : Visibility.Collapsed;
                }
                _resetValues = value;
            }
        }

        private void OnPressReset()
        {
            foreach (DataRow row in DataTable.Rows)
            {
                foreach (var item in row.ItemArray)
                {
                    // Every ControlBase cell is reset except those whose exact type is
                    // TableLabelControl; values that are not ControlBase are ignored.
                    if (item is ControlBase control
                        && !(item.GetType() == typeof(TableLabelControl)))
                    {
                        control.Property.ResetToDefault();
                    }
                }
            }
            // The success notice is sent after the loop, even when the table has no rows.
            Messenger.Instance.Send(MessageNotificationEventArgs.Success(StaticLoc.TableResetSuccessful));
        }

        private Button _loadPreset;
        public Button LoadPreset
        {
            get => _loadPreset;
            set
            {
                if (_loadPreset == value)
                {
                    return;
                }

                if (value != null)
                {
                    value.Visibility = PresetId != 0? Visibility.Visible : Visibility.Collapsed;
                    value.Command = new RelayCommand(OnLoadPreset);
                }
                _loadPreset = value;
            }
        }

        private void OnLoadPreset()
        {
            // Loading itself is left to whichever Messenger subscriber handles this message.
            Messenger.Instance.Send(PresetsMessageEventArgs.LoadPreset(PresetId, DataTable));
        }

        private Button _savePreset;
        public Button SavePreset
        {
            get => _savePreset;
            set
            {
                if (_savePreset == value)
                {
                    return;
                }

                if (value != null)
                {
                    value.Visibility = PresetId != 0? Visibility.Visible : Visibility.Collapsed;
                    value.Command = new RelayCommand(OnSavePreset);
                }
                _savePreset = value;
            }
        }

        private void OnSavePreset()
        {
            Messenger.Instance.Send(PresetsMessageEventArgs.SavePreset(PresetId, DataTable));
        }

        private void DataGridElement_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            DataTemplate template = null;

            if (_templatesDictionary.TryGetValue(e.PropertyType, out string styleKey))
            {
                // Only this control's own Resources dictionary is checked; a missing key leaves
                // CellTemplate null.
                template = Resources.Contains(styleKey)
                    ? (DataTemplate)Resources[styleKey]
                    : null;
            }

            // The header text is wrapped in DynamicTableColumnHeader so it is translated.
            // SortMemberPath keeps the column name, which DynamicTableRowViewConverter uses to
            // read the cell's value from its row.
            var templateColumn = new DataGridTemplateColumn
            {
                CellTemplate = template,
                Header = new DynamicTableColumnHeader(e.Column.Header.ToString()),
                HeaderTemplate = e.Column.HeaderTemplate,
                HeaderStringFormat = e.Column.HeaderStringFormat,
                SortMemberPath = e.PropertyName
            };

            // Assigning e.Column makes the grid use this template column instead of the generated
            // one.
            e.Column = templateColumn;
        }

        public override void OnApplyTemplate()
        {
            // A missing or wrongly typed part becomes null; the grid setter then returns early and
            // the button setters wire nothing.
            DataGridElement = GetTemplateChild("DataGrid") as DataGrid;
            ResetValues = GetTemplateChild("ResetValues") as Button;
            LoadPreset = GetTemplateChild("LoadPreset") as Button;
            SavePreset = GetTemplateChild("SavePreset") as Button;
        }
    }
}
