/*
 * Picks the data template for the floating panel's content from the FloatingComponentType value it
 * is bound to.
 */
using System.Windows;
using System.Windows.Controls;

using FMB.WpfCore.InternalStatuses;

namespace FMB.Configurator.FloatingComponents;

public class FloatingComponentTemplateSelector : DataTemplateSelector
{
    public DataTemplate HelpDatatemplate { get; set; }

    public DataTemplate InfoDatatemplate { get; set; }

    public DataTemplate SettingsDataTemplate { get; set; }
    public DataTemplate CarrierSettingsDataTemplate { get; set; }
    public DataTemplate MitavioSettingsDataTemplate { get; set; }
    public DataTemplate LanguageDataTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is null)
        {
            // A null item falls back to the base selector.
            return base.SelectTemplate(item, container);
        }

        // Unboxing throws InvalidCastException if the bound item is anything other than a
        // FloatingComponentType.
        FloatingComponentType floatingComponentType = (FloatingComponentType)item;

        // None and any value not listed here return null, so no template is applied and the panel
        // content is empty.
        return floatingComponentType switch
        {
            FloatingComponentType.Help => HelpDatatemplate,
            FloatingComponentType.Info => InfoDatatemplate,
            FloatingComponentType.Settings => SettingsDataTemplate,
            FloatingComponentType.Language => LanguageDataTemplate,
            _ => null
        };

    }
}
