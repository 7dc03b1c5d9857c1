/*
 * Shows a localized tooltip for a control. When the tooltip opens, it looks up header, body and
 * description text from Localizable or LocalizationKey and fills the template parts that
 * OnApplyTemplate captured. While the tooltip is open, a key-up handler on the active window sends
 * the current help object through Messenger when Z is released. Opened adds that handler and
 * Closed removes it from the same window. The handlers use the template elements directly, so
 * OnApplyTemplate has to run before the tooltip opens.
 */
using FMB.Configurator.Utils;
using ResourcesLibrary;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using UI.Core;
using UI.Core.EventMessenger;
using UI.Core.Factory.Controls;
using UI.Core.Localization;

namespace FMB.Configurator.Tooltip.CustomControl
{
    /// <summary>
    /// These part names must match the names that OnApplyTemplate looks up in the control template.
    /// </summary>
    [TemplatePart(Name = "MainBorder", Type = typeof(Border))]
    [TemplatePart(Name = "HeaderTextBlock", Type = typeof(TextBlock))]
    [TemplatePart(Name = "IdTextBlock", Type = typeof(TextBlock))]
    [TemplatePart(Name = "BodyTextBlock", Type = typeof(TextBlock))]
    [TemplatePart(Name = "Line", Type = typeof(Line))]
    [TemplatePart(Name = "DescriptionPanel", Type = typeof(DockPanel))]
    public class ToolTipControl : System.Windows.Controls.ToolTip
    {
        /// <summary>
        /// DefaultStyleKey makes WPF apply the style keyed by this type, which is where the named
        /// template parts come from.
        /// </summary>
        public ToolTipControl()
        {
            DefaultStyleKey = typeof(ToolTipControl);
            Opened += ToolTipControl_Opened;
            Closed += ToolTipControl_Closed;
        }

        /// <summary>
        /// When it is set, Localizable takes priority over LocalizationKey for the key used in the
        /// lookup, and it also supplies the property id and the format parameters.
        /// </summary>
        public static readonly DependencyProperty LocalizableProperty =
                DependencyProperty.Register("Localizable", typeof(ILocalizable), typeof(ToolTipControl), new PropertyMetadata(null));

        public static readonly DependencyProperty LocalizationKeyProperty =
                DependencyProperty.Register("LocalizationKey", typeof(string), typeof(ToolTipControl), new PropertyMetadata(null));

        public static readonly DependencyProperty SwitchControlProperty =
            DependencyProperty.Register("SwitchControl", typeof(StateSwitchControl), typeof(ToolTipControl),
                new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty DefaultStringProperty =
            DependencyProperty.Register("DefaultString", typeof(string), typeof(ToolTipControl), new PropertyMetadata(null));

        /// <summary>
        /// Set only by UpdateControls when a tooltip with information is shown, and read by
        /// OnKeyUp.
        /// </summary>
        private HelpObject _helpObject;

        /// <summary>
        /// Records the window that received the key handler, so Closed removes it from that window
        /// even if another window has since become active.
        /// </summary>
        private Window _keyUpWindow;

        public Border MainBorderElement { get; set; }

        public TextBlock HeaderTextBlockElement { get; set; }

        public TextBlock IdTextBlockElement { get; set; }

        public TextBlock BodyTextBlockElement { get; set; }

        public Line LineElement { get; set; }

        public DockPanel DescriptionPanelElement { get; set; }

        public ILocalizable Localizable
        {
            get => (ILocalizable)GetValue(LocalizableProperty);
            set => SetValue(LocalizableProperty, value);
        }

        public string LocalizationKey
        {
            get => (string)GetValue(LocalizationKeyProperty);
            set => SetValue(LocalizationKeyProperty, value);
        }

        public StateSwitchControl SwitchControl
        {
            get => (StateSwitchControl)GetValue(SwitchControlProperty);
            set => SetValue(SwitchControlProperty, value);
        }

        public string DefaultString
        {
            get => (string)GetValue(DefaultStringProperty);
            set => SetValue(DefaultStringProperty, value);
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        private void ToolTipControl_Opened(object sender, RoutedEventArgs e)
        {
            // With neither source set there is nothing to translate, so the border is hidden and
            // no key handler is added.
            if (Localizable == null && string.IsNullOrEmpty(LocalizationKey))
            {
                MainBorderElement.Visibility = Visibility.Hidden;
                return;
            }

            // Fallback when no translation exists: the part of the key before the first dot must
            // parse as an integer. For example "1234.5" becomes "1234". A key given only through
            // LocalizationKey becomes "" here and gets no fallback.
            var toolTipObject = GetToolTipObject();
            if (toolTipObject == null)
            {
                var locKey = Localizable?.LocalizationKey ?? "";
                if (locKey.Contains("."))
                {
                    locKey = locKey.Split('.')[0];
                }

                if (!string.IsNullOrEmpty(locKey) && int.TryParse(locKey, out _))
                {
                    toolTipObject = new ToolTipObject(locKey, Localizable?.Text);
                }
            }

            var shouldHideControlId = ShouldHideControlId(sender as ToolTipControl);
            UpdateControls(toolTipObject, shouldHideControlId);

            // Only the currently active window gets the handler; if no window is active, Z does
            // nothing for this tooltip.
            var window = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
            if (window != null)
            {
                // Pressing Z while the tooltip is open sends its help object; the handler is
                // removed again on Closed, from the window it was added to.
                if (_keyUpWindow != null)
                {
                    // Removing the earlier registration first prevents a second handler if Opened
                    // fires again before Closed.
                    Keyboard.RemoveKeyUpHandler(_keyUpWindow, OnKeyUp);
                }

                Keyboard.AddKeyUpHandler(window, OnKeyUp);
                _keyUpWindow = window;
            }
        }

        /// <summary>
        /// Returns null only when both the tooltip text and the description translate to empty.
        /// When only the description exists, the form used depends on its length: for example a
        /// 40-character description takes the three-argument form, and a 150-character one takes
        /// the four-argument form with body passed twice.
        /// </summary>
        private ToolTipObject GetToolTipObject()
        {
            var propertyId = Localizable?.PropertyId;
            var locKey = Localizable?.LocalizationKey ?? LocalizationKey;
            var parameters = (object[])Localizable?.Params ?? Array.Empty<object>();
            var tooltip = Translator.TranslateTooltip(locKey, propertyId, parameters);
            var description = Translator.TranslateDescription(locKey, propertyId, parameters);
            if (string.IsNullOrEmpty(tooltip) && string.IsNullOrEmpty(description))
            {
                return null;
            }

            var body = Translator.Translate(locKey, "");
            if (string.IsNullOrEmpty(tooltip))
            {
                if (description.Length < 100)
                {
                    return new ToolTipObject(propertyId, body, description);
                }

                return new ToolTipObject(propertyId, body, body, description);
            }

            return new ToolTipObject(propertyId, body, tooltip, description);
        }

        /// <summary>
        /// The Id line is hidden whenever the tooltip's DataContext is a ListControl.
        /// </summary>
        private static bool ShouldHideControlId(ToolTipControl toolTipControl) => toolTipControl.DataContext is ListControl;

        private void ToolTipControl_Closed(object sender, RoutedEventArgs e)
        {
            var window = _keyUpWindow;
            if (window != null)
            {
                Keyboard.RemoveKeyUpHandler(window, OnKeyUp);
                _keyUpWindow = null;
            }
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Any other key is ignored. Z with no help object sends nothing.
            if (e.Key != Key.Z)
            {
                return;
            }

            if (_helpObject != null)
            {
                Messenger.Instance.Send(new ToolTipEventArgs(_helpObject));
            }
        }

        /// <summary>
        /// Hides the whole border for a null or information-less object. Otherwise the Id is shown
        /// unless the object is parameterless or belongs to a list, and the separator line and
        /// description panel are shown or hidden together.
        /// </summary>
        private void UpdateControls(ToolTipObject toolTipObject, bool shouldHideControlId)
        {
            if (toolTipObject == null)
            {
                MainBorderElement.Visibility = Visibility.Hidden;
                return;
            }

            if (!toolTipObject.InfoAvailable)
            {
                MainBorderElement.Visibility = Visibility.Hidden;
                return;
            }

            MainBorderElement.Visibility = Visibility.Visible;

            HeaderTextBlockElement.Text = toolTipObject.ToolTipHeader;

            BodyTextBlockElement.Text = toolTipObject.ToolTipBody;

            if (toolTipObject.Parameterless || shouldHideControlId)
            {
                IdTextBlockElement.Visibility = Visibility.Hidden;
            }
            else
            {
                IdTextBlockElement.Visibility = Visibility.Visible;
                IdTextBlockElement.Text = $"Id: {toolTipObject.Id}";
            }

            if (toolTipObject.HaveDescription)
            {
                LineElement.Visibility = Visibility.Visible;
                DescriptionPanelElement.Visibility = Visibility.Visible;
            }
            else
            {
                LineElement.Visibility = Visibility.Hidden;
                DescriptionPanelElement.Visibility = Visibility.Hidden;
            }

            _helpObject = toolTipObject.HelpObject;
        }

        /// <summary>
        /// The `as` casts leave a property null when a part is missing or has a different type, and
        /// the Opened and UpdateControls code relies on these properties being set.
        /// </summary>
        public override void OnApplyTemplate()
        {
            MainBorderElement = GetTemplateChild("MainBorder") as Border;
            HeaderTextBlockElement = GetTemplateChild("HeaderTextBlock") as TextBlock;
            IdTextBlockElement = GetTemplateChild("IdTextBlock") as TextBlock;
            BodyTextBlockElement = GetTemplateChild("BodyTextBlock") as TextBlock;
            LineElement = GetTemplateChild("Line") as Line;
            DescriptionPanelElement = GetTemplateChild("DescriptionPanel") as DockPanel;
        }
    }
}
