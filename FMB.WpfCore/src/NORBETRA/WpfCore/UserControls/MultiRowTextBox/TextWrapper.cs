/*
 * Holds one row's text together with its zero-based Index in the source list and a VisibleIndex
 * one higher. Writes to all three go through Model's SetProperty.
 */
using WPF.Base;

namespace NORBETRA.WpfCore.UserControls.MultiRowTextBox;

public class TextWrapper : Model
{
    private int index;
    private string text;
    private int visibleIndex;

    public TextWrapper(string text, int index)
    {
        Text = text;
        Index = index;
        // VisibleIndex is set from index only here; for example, index 0 gives 1. Later changes to
        // Index do not update it.
        VisibleIndex = index + 1;
    }

    public int Index
    {
        get => index;
        set => SetProperty(ref index, value);
    }

    public int VisibleIndex
    {
        get => visibleIndex;
        set => SetProperty(ref visibleIndex, value);
    }

    public string Text
    {
        get => text;
        set => SetProperty(ref text, value);
    }
}
