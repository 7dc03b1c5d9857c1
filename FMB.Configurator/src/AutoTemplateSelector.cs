/*
 * Builds a WPF data template from the item's runtime type: a visual tree that UiFactory has
 * already generated is reused, otherwise one is generated, and the base selector is used when that
 * chain fails.
 */
using System.Windows;
using System.Windows.Controls;
using FunctionalExtensions;
using UI.Core.Factory;

namespace FMB.Configurator
{
    /// <summary>
    /// Samo generirane kontrole
    /// </summary>
    public class AutoTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item has no type to generate a tree from, so no template is returned.
            if (item == null)
            {
                return null;
            }

            return item.ToResult()
                .OnSuccess(value => value.GetType())
                
                .OnSuccess(type => UiFactory.Instance.GetGeneratedVisualTree(type)
                            .OnFailure(() => UiFactory.Instance.GenerateVisualTree(type))
                            .OnSuccess(visualtree => new DataTemplate((object)type) { VisualTree = visualtree }))

                .OnFailure(() => base.SelectTemplate(item, container));
        }
    }
}
