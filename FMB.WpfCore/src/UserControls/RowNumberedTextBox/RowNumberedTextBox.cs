/*
 * Shows a bindable list as a one-column grid with 1-based row headers, where each row is a text
 * cell limited by MaxRowLength and checked by the configured validation rules. OnApplyTemplate
 * looks up the template's grid and buttons. Assigning the grid wires its events and builds the
 * column from the current property values, so those properties must be set before the template is
 * applied. Edit errors are tracked per row and mirrored onto the ItemsSource binding, so the
 * surrounding view sees an error until every bad row is fixed. Paste fills consecutive rows
 * starting at the first selected one. CSV export and import move a "Value" property to and from a
 * file, one line per item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using FMB.WpfCore.Converters;
using Microsoft.Win32;
using ResourcesLibrary;
using WPF.Base;
using WPF.Base.Extras;
using WPF.Base.Providers;
using WPF.Base.Utils;
using Validation = System.Windows.Controls.Validation;

namespace FMB.WpfCore.UserControls.RowNumberedTextBox
{
    [TemplatePart(Name = "DataGrid", Type = typeof(System.Windows.Controls.DataGrid))]
    [TemplatePart(Name = "Import", Type = typeof(Button))]
    [TemplatePart(Name = "Export", Type = typeof(Button))]
    public class RowNumberedTextBox : Control
    {
        /// <summary>
        /// Setting this hides nothing by itself; its callback only clears row values when the
        /// previous value was Visible.
        /// </summary>
        public static readonly DependencyProperty VisibilityStatusProperty = DependencyProperty.Register(
            "VisibilityStatus", typeof(Visibility), typeof(RowNumberedTextBox), new PropertyMetadata(Visibility.Visible, VisibilityChanged));

        /// <summary>
        /// Caps the text length of each row, both in the editing TextBox and when pasting; negative
        /// values are rejected by OnMaxRowLengthChanged.
        /// </summary>
        public static readonly DependencyProperty MaxRowLengthProperty = DependencyProperty.Register(
            "MaxRowLength", typeof(int), typeof(RowNumberedTextBox), new PropertyMetadata(1, OnMaxRowLengthChanged));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(RowNumberedTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty MaxRowsCountProperty = DependencyProperty.Register(
            "MaxRowsCount", typeof(int), typeof(RowNumberedTextBox), new PropertyMetadata(1, OnMaxRowsNumberChanged));

        /// <summary>
        /// Names a property of each item to bind and paste into; when empty, the cell binds to the
        /// item itself and paste replaces whole list elements.
        /// </summary>
        public static readonly DependencyProperty ItemSourcePathProperty =
            DependencyProperty.Register("ItemSourcePath", typeof(string), typeof(RowNumberedTextBox));

        /// <summary>
        /// Binds two-way by default; its binding expression is also where row edit errors are
        /// reported through Validation.MarkInvalid.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable<object>), typeof(RowNumberedTextBox),
                new FrameworkPropertyMetadata {BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register("Mask", typeof(string), typeof(RowNumberedTextBox));

        /// <summary>
        /// Validation rules collection is configured in the xaml page.
        /// <para> Enter new rules inside <b>&lt;RowNumberedTextBox.ValidationRules&gt;</b> tag </para>.
        /// </summary>
        public static readonly DependencyProperty ValidationRulesProperty =
            DependencyProperty.Register("ValidationRules", typeof(ObservableCollection<ValidationRule>),
                typeof(RowNumberedTextBox),
                new FrameworkPropertyMetadata {BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

        public static readonly DependencyProperty ImportButtonContentProperty =
            DependencyProperty.Register("ImportButtonContent", typeof(object), typeof(RowNumberedTextBox),
                new PropertyMetadata("Import CSV"));

        public static readonly DependencyProperty ExportButtonContentProperty =
            DependencyProperty.Register("ExportButtonContent", typeof(object), typeof(RowNumberedTextBox),
                new PropertyMetadata("Export CSV"));

        /// <summary>
        /// One converter instance is shared by every control; it is attached to the column only
        /// when validation rules exist.
        /// </summary>
        private static readonly MaskConverter MaskConverter = new MaskConverter();

        private readonly TypeChecker _typeChecker;
        private DataGrid _dataGridElement;
        private Button _exportElement;
        private Button _importElement;
        /// <summary>
        /// Zero-based indexes of rows whose last edit failed validation, with no duplicates; the
        /// ItemsSource binding stays marked invalid until this list is empty.
        /// </summary>
        private readonly List<int> _invalidRows = new List<int>();

        static RowNumberedTextBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RowNumberedTextBox),
                new FrameworkPropertyMetadata(typeof(RowNumberedTextBox)));

            // A class-level binding lets Paste commands that route up to any instance reach the
            // handlers below.
            CommandManager.RegisterClassCommandBinding(typeof(RowNumberedTextBox),
                new CommandBinding(ApplicationCommands.Paste, OnExecutedPaste, OnCanExecutePaste));
        }

        public RowNumberedTextBox()
        {
            // Each instance gets its own collection, so rules added in one control's XAML don't
            // appear in another's.
            ValidationRules = new ObservableCollection<ValidationRule>();
            IsTabStop = true;
            _typeChecker = new TypeChecker();
        }

        public DataGrid DataGridElement
        {
            get => _dataGridElement;
            set
            {
                // Detach from the previous grid first, so a grid from an earlier template no
                // longer calls into this control.
                if (_dataGridElement != null)
                {
                    _dataGridElement.LoadingRow -= DataGrid_LoadingRow;
                    _dataGridElement.PreviewKeyDown -= DataGridElement_PreviewKeyDown;
                    _dataGridElement.CellEditEnding -= DataGridElement_CellEditEnding;
                }

                _dataGridElement = value;

                if (_dataGridElement != null)
                {
                    _dataGridElement.LoadingRow += DataGrid_LoadingRow;
                    _dataGridElement.PreviewKeyDown += DataGridElement_PreviewKeyDown;
                    _dataGridElement.CellEditEnding += DataGridElement_CellEditEnding;

                    // ItemsSource, IsReadOnly, MaxRowLength, ItemSourcePath and ValidationRules
                    // are read once here, so later changes to them don't reach the grid or its
                    // column.
                    _dataGridElement.ItemsSource = ItemsSource;

                    // The single star-width column fills the grid. An empty path becomes ".",
                    // which binds the cell to the item itself. A TextBox MaxLength of 0 means no
                    // limit while editing.
                    var dataGridColumn = new DataGridTextColumn
                    {
                        Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                        IsReadOnly = IsReadOnly,
                        EditingElementStyle = new Style(typeof(TextBox))
                            {
                                Setters = {new Setter(TextBox.MaxLengthProperty, MaxRowLength)}
                            },
                        Binding = new Binding(string.IsNullOrEmpty(ItemSourcePath) ? "." : ItemSourcePath)
                            {
                                Mode = BindingMode.TwoWay,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                NotifyOnSourceUpdated = true,
                                NotifyOnTargetUpdated = true,
                                NotifyOnValidationError = true,
                                Converter = ValidationRules.Any() ? MaskConverter : null!
                            }
                    };

                    // The same rule objects are used by PastedDataIsValid, so edited and pasted
                    // values are checked by the same rules.
                    foreach (var rule in ValidationRules)
                    {
                        ((Binding)dataGridColumn.Binding).ValidationRules.Add(rule);
                    }

                    _dataGridElement.Columns.Add(dataGridColumn);
                }
            }
        }

        public object ExportButtonContent
        {
            get => GetValue(ExportButtonContentProperty);
            set => SetValue(ExportButtonContentProperty, value);
        }

        public Button ExportElement
        {
            get => _exportElement;
            set
            {
                // A non-null button gets localized text and a command that runs OnExport; a null
                // value only clears the field.
                if (value != null)
                {
                    value.Content = StaticLoc.ExportCSV;
                    value.Command = new RelayCommand(OnExport);
                }

                _exportElement = value!;
            }
        }

        public object ImportButtonContent
        {
            get => GetValue(ImportButtonContentProperty);
            set => SetValue(ImportButtonContentProperty, value);
        }

        public Button ImportElement
        {
            get => _importElement;
            set
            {
                // Reassigning the same button is ignored, so its content and command are not
                // rebuilt.
                if (_importElement != value)
                {
                    if (value != null)
                    {
                        value.Content = StaticLoc.ImportCSV;
                        value.Command = new RelayCommand(OnImport);
                    }

                    _importElement = value!;
                }
            }
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public string ItemSourcePath
        {
            get => (string)GetValue(ItemSourcePathProperty);
            set => SetValue(ItemSourcePathProperty, value);
        }

        public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public Visibility VisibilityStatus
        {
            get => (Visibility)GetValue(VisibilityStatusProperty);
            set => SetValue(VisibilityStatusProperty, value);
        }

        public int MaxRowLength
        {
            get => (int)GetValue(MaxRowLengthProperty);
            set => SetValue(MaxRowLengthProperty, value);
        }

        public int MaxRowsCount
        {
            get => (int)GetValue(MaxRowsCountProperty);
            set => SetValue(MaxRowsCountProperty, value);
        }

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        public ObservableCollection<ValidationRule> ValidationRules
        {
            get => (ObservableCollection<ValidationRule>)GetValue(ValidationRulesProperty);
            set => SetValue(ValidationRulesProperty, value);
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header reads "1"; the header is
            // recomputed each time a row container is loaded.
            var index = e.Row.GetIndex() + 1;
            e.Row.Header = index.ToString();
        }

        private void DataGridElement_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var currentRow = e.Row.GetIndex();
            // On a validation error the edit is cancelled, which keeps the cell in edit mode with
            // the bad text instead of ending the edit.
            if (Validation.GetHasError(e.EditingElement))
            {
                // Marks the control's own ItemsSource binding invalid so outer validation sees an
                // error; the empty message means the error carries no text.
                var expression = BindingOperations.GetBindingExpression(this, ItemsSourceProperty);
                if (expression != null)
                {
                    Validation.MarkInvalid(expression, new ValidationError(new DataErrorValidationRule(), string.Empty));
                }

                if (!_invalidRows.Contains(currentRow))
                {
                    _invalidRows.Add(currentRow);
                }

                e.Cancel = true;
            }
            else
            {
                // A valid edit clears its row, but the binding is cleared only once no row is
                // left. For example, with rows 2 and 5 bad, fixing row 2 keeps the error until row
                // 5 is fixed.
                _invalidRows.Remove(currentRow);

                if (_invalidRows.Count == 0)
                {
                    var expression = BindingOperations.GetBindingExpression(this, ItemsSourceProperty);
                    if (expression != null)
                    {
                        Validation.ClearInvalid(expression);
                    }
                }
            }
        }


        private void DataGridElement_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up commits the edit and moves to the previous row; on the first row (index 0) the
            // key is left to the grid's own handling.
            if (e.Key == Key.Up)
            {
                var selectedIndex = DataGridElement!.Items.IndexOf(DataGridElement.CurrentItem);
                if (selectedIndex > 0)
                {
                    CommitCellEdit(selectedIndex - 1);
                    e.Handled = true;
                }
            }

            // Down moves only while the index is below Count - 2. With 5 items, index 2 moves to
            // 3, but from index 3 or 4 the key falls through to the grid.
            if (e.Key == Key.Down)
            {
                var selectedIndex = DataGridElement!.Items.IndexOf(DataGridElement.CurrentItem);
                if (selectedIndex < DataGridElement.Items.Count - 2)
                {
                    CommitCellEdit(selectedIndex + 1);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Commits the pending edit first so the typed value goes through the binding, then makes
        /// the first column of the target row current and the only selected cell.
        /// </summary>
        private void CommitCellEdit(int selectedIndex)
        {
            DataGridElement!.CommitEdit();
            DataGridElement.CurrentCell = new DataGridCellInfo(DataGridElement.Items[selectedIndex], DataGridElement.Columns[0]);
            DataGridElement.SelectedCells.Clear();
            DataGridElement.SelectedCells.Add(DataGridElement.CurrentCell);
        }

        public override void OnApplyTemplate()
        {
            // Missing template parts come back as null; the setters accept null, and the
            // visibility updates below skip absent buttons.
            DataGridElement = GetTemplateChild("DataGrid") as DataGrid;
            ImportElement = GetTemplateChild("Import") as Button;
            ExportElement = GetTemplateChild("Export") as Button;

            // Import and Export are hidden in read-only mode, decided only when the template is
            // applied.
            if (ImportElement != null)
            {
                ImportElement.Visibility = IsReadOnly ? Visibility.Collapsed : Visibility.Visible;
            }

            if (ExportElement != null)
            {
                ExportElement.Visibility = IsReadOnly ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private static void OnCanExecutePaste(object target, CanExecuteRoutedEventArgs args)
            => ((RowNumberedTextBox)target).OnCanExecutePaste(args);

        protected virtual void OnCanExecutePaste(CanExecuteRoutedEventArgs args)
        {
            // Paste is enabled only when a grid is attached, its current cell has an item, and the
            // clipboard helper reports pasteable data; Handled stops the query from routing
            // further.
            args.CanExecute = DataGridElement is { CurrentCell.Item: not null } &&
                              ClipboardHelper.CanPaste();
            args.Handled = true;
        }

        private static void OnExecutedPaste(object target, ExecutedRoutedEventArgs args)
            => ((RowNumberedTextBox)target).OnExecutedPaste(args);

        protected virtual void OnExecutedPaste(ExecutedRoutedEventArgs args)
        {
            var stopwatch = Stopwatch.StartNew();
            var data = ClipboardHelper.ParseClipboardData();
            if (data is null)
            {
                return;
            }

            // Each guard here ends the paste without notice: no parsed clipboard data, an empty
            // grid, no selected cells, or an ItemsSource that isn't a non-empty IList.
            var count = DataGridElement?.Items.Count ?? 0;
            if (count == 0)
            {
                return;
            }

            var selectedCells = DataGridElement!.SelectedCells;
            if (selectedCells is null || selectedCells.Count == 0)
            {
                return;
            }

            var itemsSource = DataGridElement.ItemsSource as IList;

            var itemsSourceCount = itemsSource?.Count ?? 0;

            if (itemsSourceCount == 0)
            {
                return;
            }

            // Pasting starts at the topmost selected item and may run to the list end. For
            // example, with items 2 and 4 of 10 selected, 3 lines write indexes 2–4, while 15
            // lines stop at index 9.
            var minItemIndex = selectedCells.Select(x => itemsSource!.IndexOf(x.Item)).Min();
            var maxItemIndex = itemsSource!.Count - 1;

            if (maxItemIndex < minItemIndex)
            {
                return;
            }

            // Without a path, the list elements themselves are the values and get replaced; with a
            // path, each item's named property is set instead.
            if (string.IsNullOrWhiteSpace(ItemSourcePath))
            {
                InsertPastedData(data, itemsSource, minItemIndex, maxItemIndex);
            }
            else
            {
                UpdatePasterData(data, itemsSource, minItemIndex, maxItemIndex);
            }

            stopwatch.Stop();
        }

        private void InsertPastedData(List<string> data, IList itemsSource, int minItemIndex, int maxItemIndex)
        {
            // DisableProcessing suspends the dispatcher until the using block ends, so queued work
            // such as layout waits until all elements are written.
            using var _ = Dispatcher.DisableProcessing();
            // Stops when either the list or the pasted lines run out; no elements are ever added.
            for (int i = minItemIndex, j = 0; i <= maxItemIndex && j < data.Count; i++, j++)
            {
                itemsSource[i] = data[j];
            }
        }

        private void UpdatePasterData(List<string> data, IList itemsSource, int minItemIndex, int maxItemIndex)
        {
            // The property is found by name on the first target item, then used for every target
            // item.
            var property = TypeDescriptor.GetProperties(itemsSource[minItemIndex]!)[ItemSourcePath];
            // All lines are validated before any is written, so one bad line leaves every row
            // unchanged.
            if (property is null || !PastedDataIsValid(data, minItemIndex, maxItemIndex, property.PropertyType))
            {
                return;
            }

            using var _ = Dispatcher.DisableProcessing();

            for (int i = minItemIndex, j = 0; i <= maxItemIndex && j < data.Count; i++, j++)
            {
                var strValue = data[j];
                // Text is converted with the property's TypeConverter; when the property has none,
                // null is set.
                var convertedValue = property.Converter?.ConvertFrom(strValue);
                property.SetValue(itemsSource[i]!, convertedValue);
            }
        }

        private bool PastedDataIsValid(IList<string> pastedData, int gridStartIndex, int gridEndIndex, Type destinationType)
        {
            // Walks the pasted lines alongside the target rows and stops when either runs out, so
            // lines past the list end are never checked.
            for (int i = 0; gridStartIndex <= gridEndIndex && i < pastedData.Count; gridStartIndex++, i++)
            {
                var pastingItem = pastedData[i];

                if (!_typeChecker.CanConvert(pastingItem, destinationType))
                {
                    // Reports gridStartIndex + 1, the 1-based number shown in the row header; for
                    // example, a bad second line pasted at index 4 reports row 6.
                    PasteExceptionProvider.SendPasteException($"Unable to Paste. Invalid values on row {gridStartIndex + 1}.");
                    return false;
                }

                // Uses the same MaxRowLength cap that the edit column applies as MaxLength.
                if (pastingItem.Length > MaxRowLength)
                {
                    PasteExceptionProvider.SendPasteException($"Unable to Paste. Invalid values on row {gridStartIndex + 1}.");
                    return false;
                }

                // Each rule validates the raw string with the current culture, without the mask
                // converter used by the column binding.
                if (ValidationRules != null &&
                    ValidationRules.Any(x => !x.Validate(pastingItem, CultureInfo.CurrentCulture).IsValid))
                {
                    PasteExceptionProvider.SendPasteException($"Unable to Paste. Invalid values on row {gridStartIndex + 1}.");
                    return false;
                }
            }

            return true;
        }

        private void OnExport()
        {
            DebugOutput.WriteLine("Export");
            var saveFileDialog = new SaveFileDialog
            {
                InitialDirectory = AppDomain.CurrentDomain.BaseDirectory,
                Filter = "CSV (*.csv)|*.csv"
            };
            // A cancelled or closed dialog yields false here, and nothing is written.
            var showDialog = saveFileDialog.ShowDialog() ?? false;
            if (!showDialog) { return; }
            var stringBuilder = new StringBuilder();
            // Each source item is read through reflection for a property named exactly "Value",
            // regardless of ItemSourcePath; items lacking it or holding empty text write no line.
            var currentValue = "Value";
            try
            {
                foreach (var item in DataGridElement!.Items.SourceCollection)
                {
                    var vlaue = item.GetType().GetProperty(currentValue)?.GetValue(item, null)?.ToString() ?? string.Empty;
                    if (!string.IsNullOrEmpty(vlaue))
                    {
                        stringBuilder.AppendLine(vlaue);
                    }
                }

                // The file is written only after all values are collected; any I/O or reflection
                // error is shown in a message box instead of propagating.
                var streamWriter = new StreamWriter(saveFileDialog.FileName);
                streamWriter.WriteLine(stringBuilder);
                streamWriter.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private void OnImport()
        {
            // Import only overwrites existing items in order and never adds any, so an empty grid
            // returns before the dialog opens.
            if (DataGridElement!.Items.Count == 0) return;
            var openFileDialog = OpenFileDialogAdapter.Create(AppDomain.CurrentDomain.BaseDirectory,
                "CSV (*.csv)|*.csv", "Open");
            var showDialog = openFileDialog.ShowDialog() ?? false;
            if (!showDialog) { return; }

            try
            {
                var streamReader = new StreamReader(openFileDialog.FileName);
                const string currentValue = "Value";
                // Line n of the file goes to item n. Reading stops at end of file, leaving later
                // items unchanged, and extra lines are ignored.
                foreach (var item in DataGridElement.Items.SourceCollection)
                {
                    if (streamReader.EndOfStream) { break; }
                    var line = streamReader.ReadLine();
                    // Items whose type name contains "String" take the raw line; others take it
                    // only if it parses as an int, otherwise the line is consumed and the item is
                    // kept.
                    if (item.GetType().Name.Contains("String"))
                    {
                        item.GetType().GetProperty(currentValue)?.SetValue(item, line);
                    }
                    else
                    {
                        if (int.TryParse(line, out var res))
                        {
                            item.GetType().GetProperty(currentValue)?.SetValue(item, res);
                        }
                    }
                }

                streamReader.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private static void OnMaxRowLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var value = (int)e.NewValue;
            // Zero passes; a negative value throws from inside the property system, so the
            // exception surfaces at the SetValue call that caused it.
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("MaxRowLength", value,
                    "Value can't be less then zero");
            }
        }

        private static void OnMaxRowsNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var value = (int)e.NewValue;
            // Same non-negative rule as MaxRowLength.
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("MaxRowsCount", (int)value,
                    "Value can't be less then zero");
            }
        }

        private static void VisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The check reads the old value, so rows are cleared when the property changes away
            // from Visible: Visible to Collapsed clears, Collapsed to Visible doesn't.
            var newVisibility = (Visibility)e.OldValue;
            if (newVisibility == Visibility.Visible)
            {
                if (d is RowNumberedTextBox textBoxMask)
                {
                    textBoxMask.ClearDataGrid();
                }
            }
        }

        private void ClearDataGrid()
        {
            // Returns early when no grid is attached or ItemsSource is unset.
            if (DataGridElement == null)
            {
                return;
            }

            if (ItemsSource == null)
            {
                return;
            }

            // Each item's "Value" property is set to an empty string through reflection, so items
            // need a writable string property of that name.
            foreach (var item in DataGridElement.Items)
            {
                item.GetType().GetProperty("Value").SetValue(item, "");
            }
        }
    }
}
