/*
 * DynamicTable is a DataGrid-derived control that shows a DataTable whose cells hold control
 * objects, and draws each column through a cell template chosen by the column's data type.
 * OnApplyTemplate finds the inner grid and three buttons in the template. Setting the grid's
 * ItemsSource to the table's DefaultView makes it auto-generate columns, and each one is swapped
 * for a template column with a translated DynamicTableColumnHeader. The buttons either reset every
 * editable cell or send load and save preset messages that carry PresetId and the live DataTable.
 * DynamicTableRowViewConverter lets a cell template get its cell object back from the row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FMB.Core.Communication.Events.Presets;
using FMB.Core.EventMessenger;
using FMB.Core.Localization;
using PresetsMessenger = FMB.Core.Communication.Events.Presets.PresetsMessageEventArgs;
using ResourcesLibrary;
using WPF.Base;

namespace FMB.WpfCore.Controls.DynamicTable
{
    /// <summary>
    /// OnApplyTemplate looks up these part names. A part that is missing or of the wrong type comes
    /// back as null, and its property is then left unwired.
    /// </summary>
    [TemplatePart(Name = "DataGrid", Type = typeof(DataGrid))]
    [TemplatePart(Name = "ResetValues", Type = typeof(Button))]
    [TemplatePart(Name = "LoadPreset", Type = typeof(Button))]
    [TemplatePart(Name = "SavePreset", Type = typeof(Button))]
    public class DynamicTable : DataGrid
    {
        /// <summary>
        /// Binds two-way by default and pushes changes at once. The grid reads DefaultView from
        /// this value when the inner DataGrid part is assigned.
        /// </summary>
        public static readonly DependencyProperty DataTableProperty = DependencyProperty.Register(
            "DataTable", typeof(DataTable), typeof(DynamicTable),
            new FrameworkPropertyMetadata {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        /// <summary>
        /// A PresetId of 0 collapses the reset, load and save buttons. Any other value shows them.
        /// The value is also sent with every preset message.
        /// </summary>
        public static readonly DependencyProperty PresetIdProperty = DependencyProperty.Register(
            "PresetId", typeof(int), typeof(DynamicTable),
            new FrameworkPropertyMetadata {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        static DynamicTable() {
            // Makes WPF look up this control's template by its own type instead of the DataGrid
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DynamicTable),
                new FrameworkPropertyMetadata(typeof(DynamicTable)));
        }

        /// <summary>
        /// The cell templates named in _templatesDictionary come with the control, merged into its
        /// own Resources, where DataGridElement_AutoGeneratingColumn looks them up.
        /// </summary>
        public DynamicTable() {
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = CellTemplatesUri });
        }

        /// <summary>
        /// Pack URI of the resource dictionary that holds the cell templates keyed by the names in
        /// _templatesDictionary.
        /// </summary>
        private static readonly Uri CellTemplatesUri =
            new("pack://application:,,,/FMB.WpfCore;component/src/Controls/DynamicTable/DynamicTableCellTemplates.xaml");

        /// <summary>
        /// Maps a column's DataType to the key of its cell template. A column type that is not
        /// listed here gets no CellTemplate.
        /// </summary>
        private readonly Dictionary<Type, string> _templatesDictionary = new Dictionary<Type, string>() {
            {typeof(IntegerUpDownControl), "IntegerUpDownTemplate" },
            {typeof(ComboBoxControl), "ComboBoxTemplate"},
            {typeof(StateSwitchControl), "StateSwitchTemplate"},
            {typeof(TextBoxControl), "TextBoxTemplate"},
            {typeof(StateSwitchMaskedControl), "StateSwitchMaskedTemplate"},
            {typeof(TextBoxMaskedControl), "TextBoxMaskedTemplate"},
            {typeof(DoubleUpDownControl), "DoubleUpDownTemplate"},
            {typeof(FloatUpDownControl), "FloatUpDownTemplate"},
            {typeof(TableLabelControl), "TableLabelTemplate"},
            {typeof(PriorityControl), "PrioritySwitchTemplate"},
            {typeof(TimePickerControl), "TimePickerTemplate" }
        };

        private DataGrid _dataGridElement;
        private Button _loadPreset;
        private Button _resetValues;
        private Button _savePreset;

        /// <summary>
        /// Holds the DataGrid template part that actually shows the rows.
        /// </summary>
        public DataGrid DataGridElement
        {
            get => _dataGridElement;

            set
            {
                // A null grid is stored and nothing is wired. A non-null grid gets the column hook
                // and the table's view.
                _dataGridElement = value;

                if (_dataGridElement == null) {
                    return;
                }

                // The handler must be attached before ItemsSource is set, because setting
                // ItemsSource is what triggers column auto-generation.
                _dataGridElement.AutoGeneratingColumn += DataGridElement_AutoGeneratingColumn;
                // DataTable must already be set when the template is applied. Each column of the
                // table then raises one AutoGeneratingColumn event.
                _dataGridElement.ItemsSource = DataTable.DefaultView;
            }
        }

        public DataTable DataTable
        {
            get => (DataTable)GetValue(DataTableProperty);
            set => SetValue(DataTableProperty, value);
        }

        public int PresetId
        {
            get => (int)GetValue(PresetIdProperty);
            set => SetValue(PresetIdProperty, value);
        }

        /// <summary>
        /// The button gets its command when it is assigned, and its visibility is chosen from
        /// PresetId at that moment. A later change to PresetId does not change the visibility.
        /// </summary>
        public Button ResetValues
        {
            get => _resetValues;
            set
            {
                // Assigning the same button again returns early, so its command is not replaced.
                if (_resetValues == value)
                    return;

                if (value != null) {
                    value.Command = new RelayCommand(OnPressReset);
                    value.Visibility = PresetId != 0 ? Visibility.Visible : Visibility.Collapsed;
                }

                _resetValues = value;
            }
        }

        public Button LoadPreset
        {
            get => _loadPreset;
            set
            {
                if (_loadPreset == value)
                    return;

                if (value != null) {
                    value.Visibility = PresetId != 0 ? Visibility.Visible : Visibility.Collapsed;
                    value.Command = new RelayCommand(OnLoadPreset);
                }

                _loadPreset = value;
            }
        }

        public Button SavePreset
        {
            get => _savePreset;
            set
            {
                if (_savePreset == value)
                    return;

                if (value != null) {
                    value.Visibility = PresetId != 0 ? Visibility.Visible : Visibility.Collapsed;
                    value.Command = new RelayCommand(OnSavePreset);
                }

                _savePreset = value;
            }
        }

        /// <summary>
        /// Walks every row and every item. Each ControlBase other than a TableLabelControl has its
        /// Property reset to its default value, and then a success message is shown.
        /// </summary>
        private void OnPressReset() {
            foreach (object row in DataTable.Rows) {
                foreach (object rowObject in ((DataRow)row).ItemArray) {
                    // The exact-type comparison means only TableLabelControl itself is skipped,
                    // and labels stay as they are.
                    if (rowObject is ControlBase controlBase && rowObject.GetType() != typeof(TableLabelControl)) {
                        controlBase.Property.ResetToDefault();
                    }
                }
            }

            DialogPublisher.ShowSuccess(StaticLoc.TableResetSuccessful);
        }

        private void OnLoadPreset() {
            // Sends the live DataTable together with the preset id, so whoever handles the message
            // can write the values into the same table object.
            Messenger.Instance.Send(PresetsMessenger.LoadPreset(PresetId, DataTable));
        }

        private void OnSavePreset() {
            // Sends the current table so that its cell values can be collected as a preset, for
            // example through PresetManager.GeneratePreset.
            Messenger.Instance.Send(PresetsMessenger.SavePreset(PresetId, DataTable));
        }

        private void DataGridElement_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e) {
            DataTemplate dataTemplate;
            if (_templatesDictionary.TryGetValue(e.PropertyType, out var resourceName)) {
                dataTemplate = Resources.Contains(resourceName) ? (DataTemplate)Resources[resourceName] : null;
            }
            else {
                dataTemplate = null;
            }

            // The raw header string becomes the LocalizationKey of a DynamicTableColumnHeader,
            // which translates it. SortMemberPath keeps the column name so
            // DynamicTableRowViewConverter can read the cell back.
            DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn {
                CellTemplate = dataTemplate,
                Header = new DynamicTableColumnHeader(e.Column.Header.ToString()),
                HeaderTemplate = e.Column.HeaderTemplate,
                HeaderStringFormat = e.Column.HeaderStringFormat,
                SortMemberPath = e.PropertyName
            };

            e.Column = dataGridTemplateColumn;
        }

        public override void OnApplyTemplate() {
            // The grid is assigned first, and the buttons follow. Each button reads PresetId when
            // it is assigned.
            DataGridElement = GetTemplateChild("DataGrid") as DataGrid;
            ResetValues = GetTemplateChild("ResetValues") as Button;
            LoadPreset = GetTemplateChild("LoadPreset") as Button;
            SavePreset = GetTemplateChild("SavePreset") as Button;
        }
    }

    /// <summary>
    /// Column header object that keeps the raw column name as its LocalizationKey and translates it
    /// once into Text. Its ControlType, PropertyId and Params are never assigned, so they keep
    /// their default values.
    /// </summary>
    public class DynamicTableColumnHeader : ControlBase, ILocalizable
    {

        private string _text;

        public DynamicTableColumnHeader(string columnHeader) {
            LocalizationKey = columnHeader;
            // The translation happens only here, so Text does not follow a later change of
            // language on its own.
            Text = ResourcesLibrary.Translator.Translate(LocalizationKey);
        }

        public override Configuration.Generator.Conventions.ControlType ControlType { get; }

        public string PropertyId { get; }
        public string LocalizationKey { get; }

        public object[] Params { get; }
        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }
    }

    /// <summary>
    /// One-way converter that takes a DataGridCell and returns the object stored in the cell's row
    /// under the column's SortMemberPath.
    /// </summary>
    public class DynamicTableRowViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Returns null for anything that is not a cell, or for a cell whose DataContext is not
            // a DataRowView.
            if (value is not DataGridCell gridCell) {
                return null;
            }

            if (gridCell.DataContext is not DataRowView dataRow) {
                return null;
            }

            // For a column generated from a table column called "Speed", this returns
            // dataRow.Row["Speed"], which is the control object held in that cell.
            return dataRow.Row[gridCell.Column.SortMemberPath];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
