using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WPF.Base;

namespace FMB.WpfCore.UserControls.ButtonAsync
{
    /// <summary>
    /// Selects the busy animation style; the default applied through AnimationTypeProperty is
    /// Rotation.
    /// </summary>
    public enum AnimationType
    {
        Rotation,
        Blink
    }

    /// <summary>
    /// Each value maps to one cell of a 3x3 template grid, where index 0 is the left column or top
    /// row, 1 is the middle and 2 is the right column or bottom row.
    /// </summary>
    public enum AnimationLocation
    {
        Center = 0,
        Top = 1,
        Bottom = 2,
        Left = 3,
        Right = 4,
        TopLeft = 5,
        TopRight = 6,
        BottomLeft = 7,
        BottomRight = 8
    }

    /// <summary>
    /// Represents a button control with asynchronous command execution and animation capabilities.
    /// </summary>
    [TemplatePart(Name = "PART_AnimatingIdleContent", Type = typeof(ContentPresenter))]
    [TemplatePart(Name = "PART_AnimatingContent", Type = typeof(ContentPresenter))]
    [TemplatePart(Name = "TemplateGrid", Type = typeof(Grid))]
    public partial class ButtonAsync : UserControl
    {
        /// <summary>
        /// Identifies the AnimationTypeProperty dependency property.
        /// <remarks>Overrides default animation type.</remarks>
        /// </summary>
        public static readonly DependencyProperty AnimationTypeProperty =
            DependencyProperty.Register(
                nameof(AnimationType),
                typeof(AnimationType),
                typeof(ButtonAsync),
                new FrameworkPropertyMetadata(AnimationType.Rotation));
        
        /// <summary>
        /// Identifies the AnimationLocationProperty dependency property.
        /// <remarks>Overrides default animation location.</remarks>
        /// </summary>
        public static readonly DependencyProperty AnimationLocationProperty =
            DependencyProperty.Register(
                nameof(AnimationLocation),
                typeof(AnimationLocation),
                typeof(ButtonAsync),
                new FrameworkPropertyMetadata(
                    AnimationLocation.Center,
                    OnAnimationLocationChanged));
        
        /// <summary>
        /// Identifies the AnimationColumnProperty attached property.
        /// </summary>
        internal static readonly DependencyProperty AnimationColumnProperty =
            DependencyProperty.RegisterAttached(
                "AnimationColumn",
                typeof(int),
                typeof(ButtonAsync),
                new PropertyMetadata(1));

        /// <summary>
        /// Identifies the AnimationRowProperty attached property.
        /// </summary>
        internal static readonly DependencyProperty AnimationRowProperty =
            DependencyProperty.RegisterAttached(
                "AnimationRow",
                typeof(int),
                typeof(ButtonAsync),
                new PropertyMetadata(1));
        
        /// <summary>
        /// Identifies the AnimationIdleLocationProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty AnimationIdleLocationProperty =
            DependencyProperty.Register(
                nameof(AnimationIdleLocation),
                typeof(AnimationLocation),
                typeof(ButtonAsync),
                new FrameworkPropertyMetadata(
                    AnimationLocation.Center,
                    OnAnimationIdleLocationChanged));
        
        /// <summary>
        /// Identifies the AnimationIdleColumnProperty attached property.
        /// </summary>
        internal static readonly DependencyProperty AnimationIdleColumnProperty =
            DependencyProperty.RegisterAttached(
                "AnimationIdleColumn",
                typeof(int),
                typeof(ButtonAsync),
                new PropertyMetadata(1));

        /// <summary>
        /// Identifies the AnimationIdleRowProperty attached property.
        /// </summary>
        internal static readonly DependencyProperty AnimationIdleRowProperty =
            DependencyProperty.RegisterAttached(
                "AnimationIdleRow",
                typeof(int),
                typeof(ButtonAsync),
                new PropertyMetadata(1));

        /// <summary>
        /// Identifies the ShowIdleDuringExecutionProperty dependency property.
        /// <remarks>Allows to show idle content during command execution.</remarks>
        /// </summary>
        public static readonly DependencyProperty ShowIdleDuringExecutionProperty =
            DependencyProperty.Register(
                nameof(ShowIdleDuringExecution),
                typeof(bool),
                typeof(ButtonAsync),
                new FrameworkPropertyMetadata(false));
        
        /// <summary>
        /// Identifies the ShowIdleProperty attached property.
        /// </summary>
        internal static readonly DependencyProperty ShowIdleProperty =
            DependencyProperty.RegisterAttached(
                "ShowIdle",
                typeof(Visibility),
                typeof(ButtonAsync),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Identifies the ShowAnimationDuringIdleProperty dependency property.
        /// <remarks>Allows to show animation during idle state.</remarks>
        /// </summary>
        public static readonly DependencyProperty ShowAnimationDuringIdleProperty =
            DependencyProperty.Register(
                nameof(ShowAnimationDuringIdle),
                typeof(bool),
                typeof(ButtonAsync),
                new FrameworkPropertyMetadata(
                    false,
                    OnShowAnimationDuringIdleChanged));
        
        /// <summary>
        /// Identifies the ShowAnimationProperty attached property.
        /// </summary>
        internal static readonly DependencyProperty ShowAnimationProperty =
            DependencyProperty.RegisterAttached(
                "ShowAnimation",
                typeof(Visibility),
                typeof(ButtonAsync),
                new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Identifies the SymmetricalProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty SymmetricalProperty =
            DependencyProperty.Register(
                nameof(Symmetrical),
                typeof(bool),
                typeof(ButtonAsync),
                new UIPropertyMetadata(true));

        /// <summary>
        /// Identifies the AnimatingIdleContentProperty dependency property.
        /// <remarks>Content to show during button idle state.</remarks>
        /// </summary>
        public static readonly DependencyProperty AnimatingIdleContentProperty =
            DependencyProperty.Register(
                nameof(AnimatingIdleContent),
                typeof(object),
                typeof(ButtonAsync),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Identifies the AnimatingContentProperty dependency property.
        /// <remarks>Content to show during button animation state.</remarks>
        /// </summary>
        public static readonly DependencyProperty AnimatingContentProperty =
            DependencyProperty.Register(
                nameof(AnimatingContent),
                typeof(object),
                typeof(ButtonAsync),
                new UIPropertyMetadata(null));
        
        /// <summary>
        /// Identifies the CommandProperty dependency property.
        /// <remarks>Command to execute when button is pressed.</remarks>
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(
                nameof(Command),
                typeof(IAsyncCommand),
                typeof(ButtonAsync),
                new UIPropertyMetadata(null, OnCommandChanged));

        /// <summary>
        /// Identifies the CommandParameterProperty dependency property.
        /// <remarks>Command param to execute when button is pressed.</remarks>
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(
                nameof(CommandParameter),
                typeof(object),
                typeof(ButtonAsync),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonAsync"/> class.
        /// </summary>
        public ButtonAsync()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the command to be executed asynchronously when the button is clicked.
        /// </summary>
        public IAsyncCommand Command
        {
            get => (IAsyncCommand) GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the parameter to be passed to the command when it is executed.
        /// </summary>
        public object CommandParameter
        {
            get => (object) GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
        
        /// <summary>
        /// Gets or sets the type of animation to be displayed on the button.
        /// </summary>
        public AnimationType AnimationType
        {
            get => (AnimationType)GetValue(AnimationTypeProperty);
            set => SetValue(AnimationTypeProperty, value);
        }

        /// <summary>
        /// Gets or sets the content shown during button idle state.
        /// </summary>
        public object AnimatingIdleContent
        {
            get => GetValue(AnimatingIdleContentProperty);
            set => SetValue(AnimatingIdleContentProperty, value);
        }

        /// <summary>
        /// Gets or sets the content shown during button animation state.
        /// </summary>
        public object AnimatingContent
        {
            get => GetValue(AnimatingContentProperty);
            set => SetValue(AnimatingContentProperty, value);
        }

        /// <summary>
        /// Updates the enabled state of the button when the command's ability to execute changes.
        /// </summary>
        private void Command_CanExecuteChanged(object sender, EventArgs e)
        {
            if (Command == null)
            {
                return;
            }

            // Enablement is always queried with a null parameter, not CommandParameter, so a
            // command whose CanExecute depends on its parameter is judged as if none were given.
            IsEnabled = Command.CanExecute(null);
        }

        /// <summary>
        /// Subscribes to the CanExecuteChanged event of the current command.
        /// </summary>
        private void SetCanExecuteChanged()
        {
            if (Command != null)
            {
                // Only the current command is subscribed; OnCommandChanged removes the handler
                // from the old command first, so a replaced command never keeps this button alive
                // or toggles it.
                Command.CanExecuteChanged += Command_CanExecuteChanged;
            }
        }

        /// <summary>
        /// Unsubscribes from the CanExecuteChanged event of the given command.
        /// </summary>
        /// <param name="command">The command to unsubscribe from.</param>
        private void RemoveCanExecuteChanged(IAsyncCommand command)
        {
            if (command != null)
            {
                command.CanExecuteChanged -= Command_CanExecuteChanged;
            }
        }

        /// <summary>
        /// Responds to command changes and refreshes the CanExecuteChanged subscription.
        /// </summary>
        /// <param name="d">The target dependency object.</param>
        /// <param name="e">The dependency property change event arguments.</param>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not ButtonAsync buttonAsync)
            {
                return;
            }

            // The old value comes from the change arguments because the Command property already
            // returns the new command at this point.
            buttonAsync.RemoveCanExecuteChanged(e.OldValue as IAsyncCommand);
            buttonAsync.SetCanExecuteChanged();
        }

        /// <summary>
        /// Executes the command asynchronously when the mouse button is released.
        /// </summary>
        /// <param name="e">The mouse button event arguments.</param>
        protected override async void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            // Execution starts on any mouse button release over the control, and the preview event
            // fires before child elements see it.
            base.OnPreviewMouseUp(e);

            if (Command != null)
            {
                // The handler is async void, so an exception thrown by ExecuteAsync is not caught
                // here and reaches the dispatcher.
                await Command.ExecuteAsync(CommandParameter);
            }
        }

        /// <summary>
        /// Keeps the button size constant during animation state when symmetrical appearance is enabled.
        /// </summary>
        /// <param name="arrangeBounds">The final area to arrange the control in.</param>
        /// <returns>The actual size used.</returns>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // Grid positions come from the attached properties set by the location callbacks;
            // until a location changes, both default to 1, the centre cell.
            var animationColumn = GetAnimationColumn(this);
            var animationRow = GetAnimationRow(this);
            var adjustColumn = HandleValue(GetAnimationIdleColumn(this), animationColumn);
            var adjustRow = HandleValue(GetAnimationIdleRow(this), animationRow);

            // Sizing is needed only when the idle content sits in the middle and the animation is
            // at an outer edge; mirroring that edge's size onto the opposite track keeps the idle
            // content centred.
            if (Symmetrical && (adjustColumn || adjustRow))
            {
                // Before the template is applied, these parts are missing and the step is skipped
                // without error.
                if (GetTemplateChild("TemplateGrid") is Grid grid &&
                    GetTemplateChild("PART_AnimatingContent") is ContentPresenter animatingContent)
                {
                    if (adjustColumn)
                    {
                        // Example: with the animation in column 0, column 2 is given the
                        // animation's desired width, so both side columns match.
                        grid.ColumnDefinitions[ConvertValue(animationColumn)].Width =
                            new GridLength(animatingContent.DesiredSize.Width);
                    }

                    if (adjustRow)
                    {
                        grid.RowDefinitions[ConvertValue(animationRow)].Height =
                            new GridLength(animatingContent.DesiredSize.Height);
                    }
                }
            }

            // The grid tracks are adjusted before the base arrange so that this layout pass
            // already uses the new sizes.
            return base.ArrangeOverride(arrangeBounds);
        }

        /// <summary>
        /// Returns the opposite outer grid index for the given one.
        /// </summary>
        /// <param name="value">The grid index.</param>
        /// <returns>The mirrored grid index.</returns>
        private int ConvertValue(int value)
        {
            // Maps 0 to 2 and 2 to 0 and leaves 1 or any other value unchanged, which mirrors an
            // outer index across the middle of a 3-track grid.
            if (value == 0)
            {
                return 2;
            }

            if (value == 2)
            {
                return 0;
            }

            return value;
        }

        /// <summary>
        /// Determines whether the idle content is centered while the animation is placed at an outer position.
        /// </summary>
        /// <param name="animationIdle">The idle content grid index.</param>
        /// <param name="animation">The animation grid index.</param>
        /// <returns><c>true</c> if the opposite side has to be sized; otherwise, <c>false</c>.</returns>
        private bool HandleValue(int animationIdle, int animation)
        {
            // Only indexes 0 and 2 count as outer positions; any other animation index returns
            // false.
            return animationIdle == 1 && (animation == 0 || animation == 2);
        }

        /// <summary>
        /// Responds to animation location changes and sets the grid column and row of the animation.
        /// </summary>
        /// <param name="d">The target dependency object.</param>
        /// <param name="e">The dependency property change event arguments.</param>
        private static void OnAnimationLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback runs for every assignment of AnimationLocation; a value outside the
            // enum falls through the switch and leaves the previous column and row in place.
            if (e.NewValue == null)
            {
                return;
            }

            var location = (AnimationLocation)e.NewValue;

            if (d is not ButtonAsync)
            {
                return;
            }

            // The column and row computed here are read back in ArrangeOverride and by the
            // template to place PART_AnimatingContent.
            switch (location)
            {
                case AnimationLocation.Center:
                    SetAnimationColumn(d, 1);
                    SetAnimationRow(d, 1);
                    break;
                case AnimationLocation.Top:
                    SetAnimationColumn(d, 1);
                    SetAnimationRow(d, 0);
                    break;
                case AnimationLocation.Bottom:
                    SetAnimationColumn(d, 1);
                    SetAnimationRow(d, 2);
                    break;
                case AnimationLocation.Left:
                    SetAnimationColumn(d, 0);
                    SetAnimationRow(d, 1);
                    break;
                case AnimationLocation.Right:
                    SetAnimationColumn(d, 2);
                    SetAnimationRow(d, 1);
                    break;
                case AnimationLocation.TopLeft:
                    SetAnimationColumn(d, 0);
                    SetAnimationRow(d, 0);
                    break;
                case AnimationLocation.TopRight:
                    SetAnimationColumn(d, 2);
                    SetAnimationRow(d, 0);
                    break;
                case AnimationLocation.BottomLeft:
                    SetAnimationColumn(d, 0);
                    SetAnimationRow(d, 2);
                    break;
                case AnimationLocation.BottomRight:
                    SetAnimationColumn(d, 2);
                    SetAnimationRow(d, 2);
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the location of the animation on the button.
        /// </summary>
        public AnimationLocation AnimationLocation
        {
            get => (AnimationLocation)GetValue(AnimationLocationProperty);
            set => SetValue(AnimationLocationProperty, value);
        }
        
        /// <summary>
        /// Sets the AnimationColumn attached property.
        /// </summary>
        /// <param name="element">The dependency object.</param>
        /// <param name="value">The value to set.</param>
        internal static void SetAnimationColumn(DependencyObject element, int value)
        {
            element.SetValue(AnimationColumnProperty, value);
        }

        /// <summary>
        /// Gets the value of the AnimationColumn attached property.
        /// </summary>
        /// <param name="element">The dependency object.</param>
        /// <returns>The value of the AnimationColumn attached property.</returns>
        internal static int GetAnimationColumn(DependencyObject element)
        {
            return (int)element.GetValue(AnimationColumnProperty);
        }

        /// <summary>
        /// Sets the AnimationRow attached property.
        /// </summary>
        /// <param name="element">The dependency object.</param>
        /// <param name="value">The value to set.</param>
        internal static void SetAnimationRow(DependencyObject element, int value)
        {
            element.SetValue(AnimationRowProperty, value);
        }

        /// <summary>
        /// Gets the value of the AnimationRow attached property.
        /// </summary>
        /// <param name="element">The dependency object.</param>
        /// <returns>The value of the AnimationRow attached property.</returns>
        internal static int GetAnimationRow(DependencyObject element)
        {
            return (int)element.GetValue(AnimationRowProperty);
        }

        /// <summary>
        /// Responds to idle animation location changes and sets the grid column and row of the idle content.
        /// </summary>
        /// <param name="d">The target dependency object.</param>
        /// <param name="e">The dependency property change event arguments.</param>
        private static void OnAnimationIdleLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            var location = (AnimationLocation)e.NewValue;

            if (d is not ButtonAsync)
            {
                return;
            }

            // Uses the same location-to-cell mapping as OnAnimationLocationChanged, but writes the
            // idle column and row instead.
            switch (location)
            {
                case AnimationLocation.Center:
                    SetAnimationIdleColumn(d, 1);
                    SetAnimationIdleRow(d, 1);
                    break;
                case AnimationLocation.Top:
                    SetAnimationIdleColumn(d, 1);
                    SetAnimationIdleRow(d, 0);
                    break;
                case AnimationLocation.Bottom:
                    SetAnimationIdleColumn(d, 1);
                    SetAnimationIdleRow(d, 2);
                    break;
                case AnimationLocation.Left:
                    SetAnimationIdleColumn(d, 0);
                    SetAnimationIdleRow(d, 1);
                    break;
                case AnimationLocation.Right:
                    SetAnimationIdleColumn(d, 2);
                    SetAnimationIdleRow(d, 1);
                    break;
                case AnimationLocation.TopLeft:
                    SetAnimationIdleColumn(d, 0);
                    SetAnimationIdleRow(d, 0);
                    break;
                case AnimationLocation.TopRight:
                    SetAnimationIdleColumn(d, 2);
                    SetAnimationIdleRow(d, 0);
                    break;
                case AnimationLocation.BottomLeft:
                    SetAnimationIdleColumn(d, 0);
                    SetAnimationIdleRow(d, 2);
                    break;
                case AnimationLocation.BottomRight:
                    SetAnimationIdleColumn(d, 2);
                    SetAnimationIdleRow(d, 2);
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the location of the idle state animation on the button.
        /// </summary>
        public AnimationLocation AnimationIdleLocation
        {
            get => (AnimationLocation)GetValue(AnimationIdleLocationProperty);
            set => SetValue(AnimationIdleLocationProperty, value);
        }

        /// <summary>
        /// Sets the AnimationIdleColumn attached property.
        /// </summary>
        /// <param name="element">The dependency object.</param>
        /// <param name="value">The value to set.</param>
        internal static void SetAnimationIdleColumn(DependencyObject element, int value)
        {
            element.SetValue(AnimationIdleColumnProperty, value);
        }

        /// <summary>
        /// Gets the value of the AnimationIdleColumn attached property.
        /// </summary>
        /// <param name="element">The dependency object.</param>
        /// <returns>The value of the AnimationIdleColumn attached property.</returns>
        internal static int GetAnimationIdleColumn(DependencyObject element)
        {
            return (int)element.GetValue(AnimationIdleColumnProperty);
        }

        /// <summary>
        /// Sets the AnimationIdleRow attached property.
        /// </summary>
        /// <param name="element">The dependency object.</param>
        /// <param name="value">The value to set.</param>
        internal static void SetAnimationIdleRow(DependencyObject element, int value)
        {
            element.SetValue(AnimationIdleRowProperty, value);
        }

        /// <summary>
        /// Gets the value of the AnimationIdleRow attached property.
        /// </summary>
        /// <param name="element">The dependency object.</param>
        /// <returns>The value of the AnimationIdleRow attached property.</returns>
        internal static int GetAnimationIdleRow(DependencyObject element)
        {
            return (int)element.GetValue(AnimationIdleRowProperty);
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the symmetrical appearance of the button is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if the symmetrical appearance is enabled; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// The symmetrical appearance determines how the button behaves during the animation state.
        /// When set to <c>true</c>, the button will always maintain its original size during the animation state,
        /// providing a consistent visual appearance. When set to <c>false</c>, the button will stretch
        /// to accommodate the animation state, altering its dimensions.
        /// </remarks>
        public bool Symmetrical
        {
            get => (bool)GetValue(SymmetricalProperty);
            set => SetValue(SymmetricalProperty, value);
        }
        
        /// <summary>
        /// Determines whether idle content should be visible or not during command execution.
        /// </summary>
        public bool ShowIdleDuringExecution
        {
            get => (bool)GetValue(ShowIdleDuringExecutionProperty);
            set => SetValue(ShowIdleDuringExecutionProperty, value);
        }

        /// <summary>
        /// Sets the visibility of the idle state.
        /// </summary>
        /// <param name="element">The target dependency object.</param>
        /// <param name="value">The visibility value to set.</param>
        internal static void SetShowIdle(DependencyObject element, Visibility value)
        {
            element.SetValue(ShowIdleProperty, value);
        }
        
        /// <summary>
        /// Gets the attached property for the visibility of the idle animation.
        /// </summary>
        /// <param name="element">The dependency object.</param>
        /// <returns>The visibility of the idle animation</returns>
        internal static Visibility GetShowIdle(DependencyObject element)
        {
            return (Visibility)element.GetValue(ShowIdleProperty);
        }
        
        /// <summary>
        /// Responds to properties changes and sets visibility of the idle animation.
        /// </summary>
        /// <param name="d">The target dependency object.</param>
        /// <param name="e">The dependency property change event arguments.</param>
        private static void OnShowAnimationDuringIdleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            var value = (bool)e.NewValue;

            if (d is not ButtonAsync buttonAsync)
            {
                return;
            }

            // Only ShowAnimation is driven from here; ShowIdle is never updated in this class, so
            // it keeps its Visible default unless set elsewhere.
            SetShowAnimation(d, value ? Visibility.Visible : Visibility.Collapsed);
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the animation should be shown during idle state.
        /// </summary>
        public bool ShowAnimationDuringIdle
        {
            get => (bool)GetValue(ShowAnimationDuringIdleProperty);
            set => SetValue(ShowAnimationDuringIdleProperty, value);
        }

        /// <summary>
        /// Sets the visibility of the show animation during the idle state.
        /// </summary>
        /// <param name="element">The dependency object.</param>
        /// <param name="value">The visibility value to set.</param>
        internal static void SetShowAnimation(DependencyObject element, Visibility value)
        {
            element.SetValue(ShowAnimationProperty, value);
        }
        
        /// <summary>
        /// Gets the visibility of the show animation during the idle state.
        /// </summary>
        /// <param name="element">The dependency object.</param>
        /// <returns>The visibility of the show animation during the idle state.</returns>
        internal static Visibility GetShowAnimation(DependencyObject element)
        {
            return (Visibility)element.GetValue(ShowAnimationProperty);
        }
    }
}
