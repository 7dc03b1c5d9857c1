/*
 * A label for a table's left column that keeps both the raw label key, for relocalization, and its
 * translated text.
 */
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Localization;
using ResourcesLibrary;

namespace FMB.WpfCore.Controls;

/// <summary>
///     Hosts the table label control which is shown in left column of table
/// </summary>
public class TableLabelControl : ControlBase, ILocalizable
{
    private string _text;

    public TableLabelControl(UiControl uiControl)
    {
        LocalizationKey = uiControl.Label;
        // Translated once here; PropertyId and Params are never set and stay null.
        Text = Translator.Translate(uiControl.Label);
    }

    public override ControlType ControlType => ControlType.TableLabelControl;

    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    public string PropertyId { get; }
    public string LocalizationKey { get; }
    public object[] Params { get; }
}
