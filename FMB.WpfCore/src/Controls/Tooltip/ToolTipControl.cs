/*
 * ToolTipControl is a tooltip that fills its template parts from translated tooltip and
 * description text when it opens. The text is found through the Localizable object or, failing
 * that, the LocalizationKey string. If no text exists, the tooltip collapses its main border.
 * While it is open, a key-up handler on the active window listens for Z and sends the shown
 * tooltip's HelpObject through the Messenger in a ToolTipEventArgs. The Closed handler removes
 * that handler again. OnApplyTemplate must run before the tooltip opens, because the handlers use
 * the template part properties directly.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using FMB.Core.EventMessenger;
using FMB.Core.Localization;

namespace FMB.WpfCore.Controls.Tooltip
{
    /// <summary>
    /// Message payload that carries the help object of the tooltip on which Z was pressed.
    /// </summary>
    public class ToolTipEventArgs : EventArgs
    {
        public ToolTipEventArgs(HelpObject helpObject) {
            HelpObject = helpObject;
        }

        public HelpObject HelpObject {
            get;
            private set;
        }
    }

    [TemplatePart(Name = "MainBorder", Type = typeof(Border))]
    [TemplatePart(Name = "HeaderTextBlock", Type = typeof(TextBlock))]
    [TemplatePart(Name = "IdTextBlock", Type = typeof(TextBlock))]
    [TemplatePart(Name = "BodyTextBlock", Type = typeof(TextBlock))]
    [TemplatePart(Name = "Line", Type = typeof(Line))]
    [TemplatePart(Name = "DescriptionPanel", Type = typeof(DockPanel))]
    public class ToolTipControl : ToolTip
    {
        /// <summary>
        /// Fallback translation key that is used only when Localizable is null.
        /// </summary>
        public static readonly DependencyProperty LocalizationKeyProperty =
            DependencyProperty.Register("LocalizationKey", typeof(string), typeof(ToolTipControl),
                new PropertyMetadata());

        public static readonly DependencyProperty SwitchControlProperty = DependencyProperty.Register(
            "SwitchControl", typeof(StateSwitchControl), typeof(ToolTipControl),
            new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty LocalizableProperty = DependencyProperty.Register(
            "Localizable", typeof(ILocalizable), typeof(ToolTipControl),
            new PropertyMetadata());

        public static readonly DependencyProperty DefaultStringProperty = DependencyProperty.Register(
            "DefaultString", typeof(string), typeof(ToolTipControl),
            new PropertyMetadata());

        /// <summary>
        /// Help object of the last tooltip that was filled and shown. It is set in UpdateControls
        /// and read by OnKeyUp.
        /// </summary>
        private HelpObject _helpObject;

        /// <summary>
        /// Window that currently holds this tooltip's key-up handler, so the handler can be removed
        /// from the same window later.
        /// </summary>
        private Window _keyUpWindow;

        public ToolTipControl() {
            // The style key is set here, and Opened and Closed are hooked so that the content and
            // key handling follow the tooltip's lifetime.
            DefaultStyleKey = typeof(ToolTipControl);
            Opened += ToolTipControl_Opened;
            Closed += ToolTipControl_Closed;
        }

        public Border MainBorderElement { get; set; }

        public TextBlock HeaderTextBlockElement { get; set; }

        public TextBlock IdTextBlockElement { get; set; }

        public TextBlock BodyTextBlockElement { get; set; }

        public Line LineElement { get; set; }

        public DockPanel DescriptionPanelElement { get; set; }

        public string LocalizationKey {
            get => (string)GetValue(LocalizationKeyProperty);
            set => SetValue(LocalizationKeyProperty, value);
        }

        public StateSwitchControl SwitchControl {
            get => (StateSwitchControl)GetValue(SwitchControlProperty);
            set => SetValue(SwitchControlProperty, value);
        }

        private void ToolTipControl_Opened(object sender, RoutedEventArgs e) {
            // With neither a Localizable object nor a key, there is nothing to translate, so the
            // border is hidden and no key handler is attached.
            if (Localizable == null && string.IsNullOrEmpty(LocalizationKey)) {
                MainBorderElement.Visibility = Visibility.Collapsed;
                return;
            }

            ToolTipObject toolTipObject = GetToolTipObject();
            // With no translated text, the fallback uses the part of the Localizable key before
            // the first dot, so "1234.5" becomes "1234". If that part is a number, a tooltip is
            // built from it and the Localizable's Text.
            if (toolTipObject == null) {
                string localizationKey = Localizable?.LocalizationKey ?? "";

                if (localizationKey.Contains(".")) {
                    localizationKey = localizationKey.Split('.')[0];
                }

                if (!string.IsNullOrEmpty(localizationKey) && int.TryParse(localizationKey, out _)) {
                    toolTipObject = new ToolTipObject(localizationKey, Localizable?.Text);
                }
            }
            // The id line is hidden when the tooltip's DataContext is a ListControl.
            bool shouldHideControlId = ShouldHideControlId(sender as ToolTipControl);
            UpdateControls(toolTipObject, shouldHideControlId);

            // Picks the single window marked active. With no active window, no handler is
            // attached.
            Window window = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
            if (window != null) {
                // Any handler left from an earlier open is removed first, so repeated openings do
                // not stack handlers.
                if (_keyUpWindow != null) {
                    Keyboard.RemoveKeyUpHandler(_keyUpWindow, OnKeyUp);
                }
                Keyboard.AddKeyUpHandler(window, OnKeyUp);
                _keyUpWindow = window;
            }
        }

        /// <summary>
        /// Translates the tooltip and the description for the key and property id, with
        /// Localizable.Params as format arguments or an empty array. Returns null when both come
        /// back empty.
        /// </summary>
        private ToolTipObject GetToolTipObject() {
            string propertyId = Localizable?.PropertyId;
            string localizationKey = Localizable?.LocalizationKey ?? LocalizationKey;
            object[] obj = (object[])Localizable?.Params ?? Array.Empty<object>();

            string tooltip = ResourcesLibrary.Translator.TranslateTooltip(localizationKey, propertyId, obj);
            string description = ResourcesLibrary.Translator.TranslateDescription(localizationKey, propertyId, obj);

            if (string.IsNullOrEmpty(tooltip) && string.IsNullOrEmpty(description)) {
                return null;
            }

            string text = ResourcesLibrary.Translator.Translate(localizationKey, "");

            // Reaching this line means both cannot be empty. If the tooltip is empty, the
            // description is non-empty, so reading Length is safe. A 40-character description
            // takes the three-argument form, and a 150-character one falls through to the next
            // line.
            if (string.IsNullOrEmpty(tooltip) && description.Length < 100) {
                return new ToolTipObject(propertyId, text, description);
            }

            // An empty tooltip is replaced by the translated text, so the body is never empty
            // while a description exists.
            return new ToolTipObject(propertyId, text, string.IsNullOrEmpty(tooltip) ? text : tooltip, description);
        }
        private static bool ShouldHideControlId(ToolTipControl toolTipControl)
        {
            return toolTipControl.DataContext is ListControl;
        }

        /// <summary>
        /// Detaches the Z handler from the window it was added to when the tooltip opened.
        /// </summary>
        private void ToolTipControl_Closed(object sender, RoutedEventArgs e) {
            Window window = _keyUpWindow;

            if (window != null) {
                Keyboard.RemoveKeyUpHandler(window, OnKeyUp);
                _keyUpWindow = null;
            }
        }

        /// <summary>
        /// Only the Z key acts. Nothing is sent until UpdateControls has stored a help object.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e) {
            if (e.Key != Key.Z) {
                return;
            }

            if (_helpObject != null) {
                Messenger.Instance.Send(new ToolTipEventArgs(_helpObject));
            }
        }

        /// <summary>
        /// Hides the border when there is no object or no info. Otherwise it fills the header and
        /// body, shows or hides the id and description parts, and keeps the HelpObject for Z
        /// presses.
        /// </summary>
        private void UpdateControls(ToolTipObject toolTipObject, bool shouldHideControlId) {
            if (toolTipObject == null) {
                MainBorderElement.Visibility = Visibility.Collapsed;
                return;
            }

            if (!toolTipObject.InfoAvailable) {
                MainBorderElement.Visibility = Visibility.Collapsed;
                return;
            }

            MainBorderElement.Visibility = Visibility.Visible;
            HeaderTextBlockElement.Text = toolTipObject.ToolTipHeader;
            BodyTextBlockElement.Text = toolTipObject.ToolTipBody;

            // The id is hidden when the object has no parameter or when the caller asked for it to
            // be hidden. Otherwise it shows as "Id: " followed by the id.
            if (toolTipObject.Parameterless | shouldHideControlId) {
                IdTextBlockElement.Visibility = Visibility.Collapsed;
            }
            else {
                IdTextBlockElement.Visibility = Visibility.Visible;
                IdTextBlockElement.Text = $"Id: {toolTipObject.Id}";
            }

            if (toolTipObject.HaveDescription) {
                LineElement.Visibility = Visibility.Visible;
                DescriptionPanelElement.Visibility = Visibility.Visible;
            }
            else {
                LineElement.Visibility = Visibility.Collapsed;
                DescriptionPanelElement.Visibility = Visibility.Collapsed;
            }

            _helpObject = toolTipObject.HelpObject;
        }

        public override void OnApplyTemplate() {
            // Each part that is missing from the template, or of another type, becomes null.
            MainBorderElement = GetTemplateChild("MainBorder") as Border;
            HeaderTextBlockElement = GetTemplateChild("HeaderTextBlock") as TextBlock;
            IdTextBlockElement = GetTemplateChild("IdTextBlock") as TextBlock;
            BodyTextBlockElement = GetTemplateChild("BodyTextBlock") as TextBlock;
            LineElement = GetTemplateChild("Line") as Line;
            DescriptionPanelElement = GetTemplateChild("DescriptionPanel") as DockPanel;
        }

        #region Localization Dependency properties
        /// <summary>
        /// Preferred source of the key, property id, parameters and fallback text. LocalizationKey
        /// is used only when this is null.
        /// </summary>
        public ILocalizable Localizable {
            get => (ILocalizable)GetValue(LocalizableProperty);
            set => SetValue(LocalizableProperty, value);
        }

        public string DefaultString {
            get => (string)GetValue(DefaultStringProperty);
            set => SetValue(DefaultStringProperty, value);
        }
        #endregion
    }
}
