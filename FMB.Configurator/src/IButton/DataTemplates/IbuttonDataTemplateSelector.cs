/*
 * Chooses item templates. Each IbuttonItem gets a template built at run time around a text box
 * bound to that item's own property on CommonModel. Other items, and failed control creation, fall
 * back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using FunctionalExtensions;
using UI.Core;
using UI.Core.Config;
using UI.Core.Factory;
using UI.Core.Factory.Settings;

namespace FMB.Configurator.IButton.DataTemplates
{
    public class IbuttonDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
                return null;
            var ibutton = item as IbuttonItem;
            if (ibutton == null)
                return base.SelectTemplate(item, container);
            return item.ToResult()
                .OnSuccess(value => value.GetType())
                .OnSuccess(type =>
                {
                    var uiFactory = UiFactory.Instance;
                    var settings = new TextBoxSettings();
                    // If IButton is 3, the path is DataContext.CommonModel.Property_3.
                    settings.PropertyName = string.Format("DataContext.{0}.{1}_{2}", "CommonModel", "Property", ibutton.IButton);
                    settings.RelativeSourseType = typeof(UserControl);
                    // The template's data type is the item's runtime type, and the created control
                    // becomes its visual tree.
                    return uiFactory.CreateUiControl(settings)
                        .OnSuccess(visualtree => new DataTemplate(type) { VisualTree = visualtree });
                })
                .OnFailure(() => base.SelectTemplate(item, container));
        }
    }
}
