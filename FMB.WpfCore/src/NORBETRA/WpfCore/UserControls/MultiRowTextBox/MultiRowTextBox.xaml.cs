/*
 * Edits a bound list of strings as rows of text boxes inside a ListBox, one row per string.
 * Setting ItemsSource rebuilds ObservableCollection with one TextWrapper per string, tagged with
 * its position. Each wrapper added is subscribed to, so a change to a row's text is written back
 * into ItemsSource at that wrapper's Index. Mouse commands with Ctrl or Shift build a multi-row
 * selection. While more than one row is selected, Ctrl+C and Ctrl+V copy and paste line-wise
 * across the selected rows. Each row's text box gets the control's ValidationRules attached to its
 * Text binding when it loads.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WPF.Base;
using Helpers = WPF.Base.Utils.Helpers;

namespace NORBETRA.WpfCore.UserControls.MultiRowTextBox;

public partial class MultiRowTextBox
{
    public static readonly DependencyProperty ValidationRulesProperty =
        DependencyProperty.Register(
            "ValidationRules",
            typeof(Collection<ValidationRule>),
            typeof(MultiRowTextBox),
            new PropertyMetadata(
                new Collection<ValidationRule>()));

    /// <summary>
    /// Binds two-way by default and has a change callback, so assigning a new collection instance
    /// rebuilds the rows; setting it to null keeps the current rows.
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
        "ItemsSource", typeof(ObservableCollection<string>), typeof(MultiRowTextBox),
        new FrameworkPropertyMetadata(null, OnItemsSourceChanged)
        {
            BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });

    public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation",
        typeof(Orientation), typeof(MultiRowTextBox),
        new FrameworkPropertyMetadata(Orientation.Vertical)
        {
            BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });

    public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(int),
        typeof(MultiRowTextBox), new UIPropertyMetadata(0));

    public static readonly DependencyProperty RowsProperty =
        DependencyProperty.Register("Rows", typeof(int), typeof(MultiRowTextBox), new UIPropertyMetadata(0));

    public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength",
        typeof(int), typeof(MultiRowTextBox), new PropertyMetadata(0, OnMaxLengthChanged));

    public static readonly DependencyProperty LabelStyleProperty = DependencyProperty.Register("LabelStyle",
        typeof(Style), typeof(MultiRowTextBox), new PropertyMetadata(null));

    public static readonly DependencyProperty TextBoxStyleProperty = DependencyProperty.Register("TextBoxStyle",
        typeof(Style), typeof(MultiRowTextBox), new PropertyMetadata(null));

    public MultiRowTextBox()
    {
        InitializeComponent();
        // The metadata default above is a single collection shared by every instance, so each
        // control gets its own collection here.
        SetCurrentValue(ValidationRulesProperty, new Collection<ValidationRule>());
        ObservableCollection = new ObservableCollection<TextWrapper>();
        ObservableCollection.CollectionChanged += OnCollectionChanged;
        Copy = new RelayCommand(OnCopy);
        Paste = new RelayCommand(OnPaste);
        MouseDown = new RelayCommand<object>(OnMouseDownCommand);
    }

    public RelayCommand<object> MouseDown { get; private set; }
    public RelayCommand Copy { get; private set; }
    public RelayCommand Paste { get; private set; }

    public Collection<ValidationRule> ValidationRules
    {
        get => (Collection<ValidationRule>)GetValue(ValidationRulesProperty);
        set => SetValue(ValidationRulesProperty, value);
    }

    public ObservableCollection<string> ItemsSource
    {
        get => (ObservableCollection<string>)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public Orientation Orientation
    {
        get => (Orientation)GetValue(OrientationProperty);
        set => SetValue(OrientationProperty, value);
    }

    public int Columns
    {
        get => (int)GetValue(ColumnsProperty);
        set => SetValue(ColumnsProperty, value);
    }

    public int Rows
    {
        get => (int)GetValue(RowsProperty);
        set => SetValue(RowsProperty, value);
    }

    public int MaxLength
    {
        get => (int)GetValue(MaxLengthProperty);
        set => SetValue(MaxLengthProperty, value);
    }

    public Style LabelStyle
    {
        get => (Style)GetValue(LabelStyleProperty);
        set => SetValue(LabelStyleProperty, value);
    }

    public Style TextBoxStyle
    {
        get => (Style)GetValue(TextBoxStyleProperty);
        set => SetValue(TextBoxStyleProperty, value);
    }


    public ObservableCollection<TextWrapper> ObservableCollection { get; set; }

    /// <summary>
    /// The sender is the clicked row's TextWrapper. Ctrl adds it to the selection. Shift selects
    /// the range from the last selected item to it. A plain click selects only that row.
    /// </summary>
    private void OnMouseDownCommand(object sender)
    {
        if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
            Keyboard.IsKeyDown(Key.RightCtrl))
        {
            ListBox.SelectedItems.Add(sender);
            return;
        }

        var wrapper = sender as TextWrapper;
        if (Keyboard.IsKeyDown(Key.LeftShift) ||
            Keyboard.IsKeyDown(Key.RightShift))
        {
            // The anchor is the most recently added selected item, not the first one. After a
            // Shift range has been built, the anchor is the highest row of that range.
            var anchor = ListBox.SelectedItems.Count > 0 ? ListBox.SelectedItems[^1] : null;
            if (anchor == null)
            {
                ListBox.SelectedItems.Add(sender);
                return;
            }

            // Example: the anchor has Index 5 and the clicked row has Index 2. The selection is
            // cleared, then rows 2, 3, 4 and 5 are added. This relies on each wrapper's Index
            // matching its position in ObservableCollection, which OnItemsSourceChanged assigns.
            ListBox.UnselectAll();
            var anchorWrapper = anchor as TextWrapper;
            var min = Math.Min(anchorWrapper.Index, wrapper.Index);
            var max = Math.Max(anchorWrapper.Index, wrapper.Index);
            for (var i = min; i < max + 1; i++)
            {
                ListBox.SelectedItems.Add(ObservableCollection[i]);
            }
        }
        else
        {
            ListBox.SelectedIndex = wrapper.Index;
        }
    }

    /// <summary>
    /// Writes the texts in SelectedItems order, which is the order the rows were selected, each
    /// followed by a line break. For example, rows "a" then "b" give "a", newline, "b", newline.
    /// </summary>
    private void OnCopy()
    {
        var stringBuilder = new StringBuilder();
        foreach (TextWrapper cell in ListBox.SelectedItems)
        {
            stringBuilder.AppendLine(cell.Text);
        }

        Clipboard.SetDataObject(stringBuilder.ToString());
    }

    private void OnPaste()
    {
        string clipboardString;
        var iData = Clipboard.GetDataObject();
        if (iData == null)
        {
            return;
        }

        if (iData.GetDataPresent(DataFormats.Text))
        {
            clipboardString = (string)iData.GetData(DataFormats.Text);
        }
        else
        {
            return;
        }

        // Splitting on both characters with RemoveEmptyEntries drops blank lines, so "a\r\n\r\nb"
        // yields ["a","b"]. Blank clipboard lines never use up a row.
        var splict = clipboardString.Split(new[] { "\r", "\n" },
            StringSplitOptions.RemoveEmptyEntries);


        // The lines go to the selected rows in selection order. Selected rows beyond the last line
        // keep their text, and lines beyond the last selected row are ignored.
        var selectedItems = ListBox.SelectedItems;
        var position = 0;
        var maxIndex = 0;
        foreach (TextWrapper cell in selectedItems)
        {
            var wrapper = ObservableCollection.FirstOrDefault(x => x == cell);
            if (wrapper != null)
            { 
                if (position < splict.Length)
                {
                    // MaxLength 0 means no limit. Otherwise longer lines are cut; with MaxLength
                    // 3, "abcdef" becomes "abc".
                    switch (MaxLength == 0 || splict[position].Length < MaxLength)
                    {
                        case true:
                            wrapper.Text = splict[position];
                            break;
                        case false:
                            wrapper.Text = splict[position].Substring(0, MaxLength);
                            break;
                    }

                    var index = ObservableCollection.IndexOf(wrapper);
                    if (index > maxIndex)
                    {
                        maxIndex = index;
                    }

                    // Finds the row's text box inside its generated ListBoxItem. Calling
                    // UpdateSource on its Text binding runs that binding's validation rules, which
                    // InputTextBox_OnLoaded attached.
                    var contentPresenter = Helpers.FindVisualChild<ContentPresenter>(
                        ListBox.ItemContainerGenerator.ContainerFromItem(wrapper) as ListBoxItem);
                    var textBox =
                        (contentPresenter.ContentTemplate.FindName("TemplateGrid", contentPresenter) as Grid)
                        .FindName("InputTextBox") as TextBox;
                    var bindingExpression = BindingOperations.GetBindingExpression(textBox,
                        TextBox.TextProperty);
                    bindingExpression.UpdateSource();
                }
            }

            // The line position advances once per selected item, so the lines stay paired with
            // selected rows by order.
            position++;
        }
    }

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Subscriptions change only on Add and Remove. A Reset from Clear does not unsubscribe,
        // which is why OnItemsSourceChanged detaches handlers itself.
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                foreach (TextWrapper newItem in e.NewItems)
                {
                    newItem.PropertyChanged += newItem_PropertyChanged;
                }

                break;
            case NotifyCollectionChangedAction.Remove:
                foreach (TextWrapper oldItem in e.OldItems)
                {
                    oldItem.PropertyChanged -= newItem_PropertyChanged;
                }

                break;
        }

        InvalidateVisual();
    }

    private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue == null)
        {
            return;
        }

        if (d is not MultiRowTextBox multiRowTextBox)
        {
            return;
        }

        // Clear raises Reset, not Remove, so without this loop the old wrappers would stay
        // subscribed.
        foreach (var oldWrapper in multiRowTextBox.ObservableCollection)
        {
            oldWrapper.PropertyChanged -= multiRowTextBox.newItem_PropertyChanged;
        }

        multiRowTextBox.ObservableCollection.Clear();

        var index = 0;
        // Each string becomes a wrapper with its zero-based position, which is later used to write
        // edits back into the same slot.
        foreach (var text in e.NewValue as ObservableCollection<string>)
        {
            multiRowTextBox.ObservableCollection.Add(new TextWrapper(text, index));
            index++;
        }

        // Refreshes the ListBox's ItemsSource binding in both directions after the rows have been
        // rebuilt.
        var listBoxBindingExpression =
            BindingOperations.GetBindingExpression(multiRowTextBox.ListBox, ItemsControl.ItemsSourceProperty);
        listBoxBindingExpression.UpdateTarget();
        listBoxBindingExpression.UpdateSource();
    }

    /// <summary>
    /// Any property change of a wrapper, not only Text, writes its current Text into ItemsSource at
    /// its Index. That assignment replaces the slot in the bound string collection.
    /// </summary>
    private void newItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (sender is not TextWrapper wrapper)
        {
            return;
        }

        ItemsSource[wrapper.Index] = wrapper.Text;
    }

    /// <summary>
    /// Rejects negative values. Zero is allowed and means no length limit when pasting.
    /// </summary>
    private static void OnMaxLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if ((int)e.NewValue < 0)
        {
            throw new ArgumentOutOfRangeException("MaxLength", e.NewValue, "Value can't be less then zero");
        }
    }

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    private void UIElement_OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        // While several rows are selected, every key is marked handled, so no typing reaches the
        // text boxes. Only Ctrl+C and Ctrl+V act. With one row or none selected, keys pass through
        // to the focused text box.
        if (ListBox.SelectedItems.Count > 1)
        {
            e.Handled = true;
            if (e.Key == Key.C)
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
                    Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    OnCopy();
                    return;
                }
            }

            if (e.Key == Key.V)
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
                    Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    OnPaste();
                }
            }
        }
    }

    /// <summary>
    /// Copies each control-level rule into this row's Text binding. It then pushes the current text
    /// through the binding so the validation result shows straight away, not only after the first
    /// edit.
    /// </summary>
    private void InputTextBox_OnLoaded(object sender, RoutedEventArgs e)
    {
        var textBox = sender as TextBox;
        var binding = BindingOperations.GetBinding(textBox, TextBox.TextProperty);
        foreach (var validationRule in ValidationRules)
        {
            binding.ValidationRules.Add(validationRule);
            var bindingExpression = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
            bindingExpression.UpdateSource();
        }
    }

    private void InputTextBox_OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        // Selects the whole text only when focus arrives while Tab is held, so tabbing into a row
        // selects it but clicking into it does not.
        if (e.KeyboardDevice.IsKeyDown(Key.Tab))
        {
            (sender as TextBox).SelectAll();
        }
    }
}
