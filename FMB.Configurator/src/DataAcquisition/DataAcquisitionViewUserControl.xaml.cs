/*
 * Lets a parent view choose, for each setting, which property of the data context's CommonModel
 * each named numeric spinner and the speed-source toggle edit. Every public string property is a
 * two-way dependency property. Its change callback treats the new text as a name suffix, finds the
 * matching named element in this control's markup and rebinds that element to
 * CommonModel.Property_ plus the suffix. The Home, Roaming and Unknown groups repeat the same nine
 * settings and differ only in the element names they target, while MinSpeedSource targets a toggle
 * instead. All rebinding goes through two static helpers, which can only find elements after the
 * constructor has loaded the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit;

namespace FMB.Configurator.DataAcquisition
{
    public partial class DataAcquisitionViewUserControl
    {
        #region Home properties

        /// <summary>
        /// Registered with a null default, so the change callback does not run until a real value
        /// arrives. BindsTwoWayByDefault and the PropertyChanged trigger mean a binding set on this
        /// property in a parent's markup needs no explicit Mode and writes each change back at
        /// once. The string held here is a name suffix that picks a model property; it is not the
        /// number shown in the spinner.
        /// </summary>
        public static readonly DependencyProperty HomeMinPeriodOnStopProperty =
            DependencyProperty.Register("HomeMinPeriodOnStop", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnHomeMinPeriodOnStopPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Rebinds the iudHomeMinPeriodOnStop spinner when this property's string changes. WPF
        /// raises the callback only when the new value differs from the old, so setting the same
        /// text twice leaves the existing binding untouched.
        /// </summary>
        private static void OnHomeMinPeriodOnStopPropertyChanged(DependencyObject d,
                                                                 DependencyPropertyChangedEventArgs e)
        {
            // A null or empty value is ignored rather than unbinding. The spinner keeps the
            // binding from the last non-empty value, so clearing this property never detaches it.
            // The check also keeps an empty suffix from producing the bare path
            // CommonModel.Property_.
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            // The callback is static and shared by every instance, so the instance comes from d.
            // If the cast fails there is no namescope to search, and the change is dropped without
            // error.
            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: setting HomeMinPeriodOnStop to "Abc" rebinds the spinner's Value to
            // CommonModel.Property_Abc on the spinner's data context.
            SetIntegerUpDownValueBinding(userControl, "iudHomeMinPeriodOnStop", e.NewValue.ToString());
        }

        /// <summary>
        /// This is only a CLR wrapper. XAML and bindings call GetValue and SetValue directly, so
        /// any logic added to these accessors would be skipped; it belongs in the change callback.
        /// </summary>
        public string HomeMinPeriodOnStop
        {
            get { return (string)GetValue(HomeMinPeriodOnStopProperty); }
            set { SetValue(HomeMinPeriodOnStopProperty, value); }
        }

        /// <summary>
        /// Same registration pattern as HomeMinPeriodOnStop. The name string passed to Register
        /// must match the wrapper's name, or markup that sets or binds HomeMinSavedRecordsOnStop
        /// will not reach this property.
        /// </summary>
        public static readonly DependencyProperty HomeMinSavedRecordsOnStopProperty =
            DependencyProperty.Register("HomeMinSavedRecordsOnStop", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnHomeMinSavedRecordsOnStopPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudHomeMinSavedRecordsOnStop. That string must match an x:Name in this control's
        /// markup; if it does not, the helper finds nothing and returns without any error or trace.
        /// </summary>
        private static void OnHomeMinSavedRecordsOnStopPropertyChanged(DependencyObject d,
                                                                       DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            // The same guard as in every other callback. It costs nothing when d is this control,
            // which is the only type the property is registered on.
            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // e.NewValue is already a string, because the property is declared with type string,
            // so ToString passes the text through as it is.
            SetIntegerUpDownValueBinding(userControl, "iudHomeMinSavedRecordsOnStop", e.NewValue.ToString());
        }

        /// <summary>
        /// Returns the suffix that was last set. If that value was empty, it can differ from the
        /// suffix in the spinner's live binding, because empty values are never applied.
        /// </summary>
        public string HomeMinSavedRecordsOnStop
        {
            get { return (string)GetValue(HomeMinSavedRecordsOnStopProperty); }
            set { SetValue(HomeMinSavedRecordsOnStopProperty, value); }
        }

        /// <summary>
        /// Registration for HomeSendPeriodOnStop. A copied block must update the registered name,
        /// the callback reference and the element name together; if one of them is missed, a value
        /// set here rebinds some other spinner.
        /// </summary>
        public static readonly DependencyProperty HomeSendPeriodOnStopProperty =
            DependencyProperty.Register("HomeSendPeriodOnStop", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnHomeSendPeriodOnStopPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// When values arrive one after another, each call replaces the spinner's binding from the
        /// one before. Only the latest non-empty suffix ends up connected to
        /// iudHomeSendPeriodOnStop.
        /// </summary>
        private static void OnHomeSendPeriodOnStopPropertyChanged(DependencyObject d,
                                                                  DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: the value "Def" yields the path CommonModel.Property_Def on
            // iudHomeSendPeriodOnStop.
            SetIntegerUpDownValueBinding(userControl, "iudHomeSendPeriodOnStop", e.NewValue.ToString());
        }

        /// <summary>
        /// The getter casts straight to string. The declared property type means GetValue returns
        /// either a string or the null default, so the cast cannot fail.
        /// </summary>
        public string HomeSendPeriodOnStop
        {
            get { return (string)GetValue(HomeSendPeriodOnStopProperty); }
            set { SetValue(HomeSendPeriodOnStopProperty, value); }
        }

        /// <summary>
        /// First of the Home settings for the moving state. Its null default and two-way behaviour
        /// are the same as for the stop settings above.
        /// </summary>
        public static readonly DependencyProperty HomeMinPeriodMovingProperty =
            DependencyProperty.Register("HomeMinPeriodMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnHomeMinPeriodMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// SetValue on a DependencyObject must be called on the thread that owns it, so this
        /// callback and the FindName and SetBinding calls inside the helper run on the control's UI
        /// thread.
        /// </summary>
        private static void OnHomeMinPeriodMovingPropertyChanged(DependencyObject d,
                                                                 DependencyPropertyChangedEventArgs e)
        {
            // A value that is not null but has empty text is skipped in the same way as null.
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Targets iudHomeMinPeriodMoving. The suffix is passed on unchanged, so case and
            // spacing in the value carry straight into the binding path.
            SetIntegerUpDownValueBinding(userControl, "iudHomeMinPeriodMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Because of BindsTwoWayByDefault, a parent binding this property to its own model also
        /// receives any value written here from code.
        /// </summary>
        public string HomeMinPeriodMoving
        {
            get { return (string)GetValue(HomeMinPeriodMovingProperty); }
            set { SetValue(HomeMinPeriodMovingProperty, value); }
        }

        /// <summary>
        /// Registration for HomeMinDistanceMoving. The metadata object is built once for the
        /// property and shared by every instance of the control.
        /// </summary>
        public static readonly DependencyProperty HomeMinDistanceMovingProperty =
            DependencyProperty.Register("HomeMinDistanceMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnHomeMinDistanceMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudHomeMinDistanceMoving. The lookup happens on each change rather than once at
        /// startup, so it finds the element as long as the markup has already been loaded.
        /// </summary>
        private static void OnHomeMinDistanceMovingPropertyChanged(DependencyObject d,
                                                                   DependencyPropertyChangedEventArgs e)
        {
            // An empty suffix is rejected here, before any lookup, so the spinner is never bound
            // to an incomplete path.
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Ghi" produces CommonModel.Property_Ghi on iudHomeMinDistanceMoving.
            SetIntegerUpDownValueBinding(userControl, "iudHomeMinDistanceMoving", e.NewValue.ToString());
        }

        public string HomeMinDistanceMoving
        {
            get { return (string)GetValue(HomeMinDistanceMovingProperty); }
            set { SetValue(HomeMinDistanceMovingProperty, value); }
        }

        /// <summary>
        /// Registration for HomeMinAngleMoving. Like the other settings it carries a string suffix;
        /// the spinner's numeric value comes only from the model property the suffix selects.
        /// </summary>
        public static readonly DependencyProperty HomeMinAngleMovingProperty =
            DependencyProperty.Register("HomeMinAngleMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnHomeMinAngleMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudHomeMinAngleMoving and follows the same guard, cast and rebind order as the
        /// other callbacks.
        /// </summary>
        private static void OnHomeMinAngleMovingPropertyChanged(DependencyObject d,
                                                                DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // The rebinding depends on the spinner inheriting a data context that exposes
            // CommonModel; without it, the spinner shows the binding's fallback of 0.
            SetIntegerUpDownValueBinding(userControl, "iudHomeMinAngleMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over HomeMinAngleMovingProperty. It exists for code and designer use, while
        /// markup goes through the registered property.
        /// </summary>
        public string HomeMinAngleMoving
        {
            get { return (string)GetValue(HomeMinAngleMovingProperty); }
            set { SetValue(HomeMinAngleMovingProperty, value); }
        }

        /// <summary>
        /// Registration for HomeMinSpeedDeltaMoving. The null default means that a control whose
        /// parent never sets this value keeps whatever Value binding, if any, the markup gave
        /// iudHomeMinSpeedDeltaMoving.
        /// </summary>
        public static readonly DependencyProperty HomeMinSpeedDeltaMovingProperty =
            DependencyProperty.Register("HomeMinSpeedDeltaMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnHomeMinSpeedDeltaMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudHomeMinSpeedDeltaMoving. This is one of the Home group's nine settings, whose
        /// Roaming and Unknown counterparts differ only in their element names.
        /// </summary>
        private static void OnHomeMinSpeedDeltaMovingPropertyChanged(DependencyObject d,
                                                                     DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: setting "Jkl" rebinds iudHomeMinSpeedDeltaMoving to
            // CommonModel.Property_Jkl.
            SetIntegerUpDownValueBinding(userControl, "iudHomeMinSpeedDeltaMoving", e.NewValue.ToString());
        }

        public string HomeMinSpeedDeltaMoving
        {
            get { return (string)GetValue(HomeMinSpeedDeltaMovingProperty); }
            set { SetValue(HomeMinSpeedDeltaMovingProperty, value); }
        }

        /// <summary>
        /// Registration for HomeMinSavedRecordsMoving. Its change callback must be a static method,
        /// because Register needs it before any instance exists.
        /// </summary>
        public static readonly DependencyProperty HomeMinSavedRecordsMovingProperty =
            DependencyProperty.Register("HomeMinSavedRecordsMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnHomeMinSavedRecordsMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudHomeMinSavedRecordsMoving. No check is made that the named model property
        /// exists; a wrong suffix surfaces only as the fallback value.
        /// </summary>
        private static void OnHomeMinSavedRecordsMovingPropertyChanged(DependencyObject d,
                                                                       DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // The element name and the suffix are independent. The element is fixed here, while
            // the model property comes from whatever text was set.
            SetIntegerUpDownValueBinding(userControl, "iudHomeMinSavedRecordsMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over HomeMinSavedRecordsMovingProperty. A null from the getter means no value
        /// has been set yet, not that the spinner is unbound.
        /// </summary>
        public string HomeMinSavedRecordsMoving
        {
            get { return (string)GetValue(HomeMinSavedRecordsMovingProperty); }
            set { SetValue(HomeMinSavedRecordsMovingProperty, value); }
        }

        /// <summary>
        /// Registration for HomeSendPeriodMoving, the last of the Home group's settings.
        /// </summary>
        public static readonly DependencyProperty HomeSendPeriodMovingProperty =
            DependencyProperty.Register("HomeSendPeriodMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnHomeSendPeriodMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudHomeSendPeriodMoving, using the same guard, cast and rebind sequence as the
        /// other Home callbacks.
        /// </summary>
        private static void OnHomeSendPeriodMovingPropertyChanged(DependencyObject d,
                                                                  DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Mno" produces CommonModel.Property_Mno on iudHomeSendPeriodMoving.
            SetIntegerUpDownValueBinding(userControl, "iudHomeSendPeriodMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over HomeSendPeriodMovingProperty.
        /// </summary>
        public string HomeSendPeriodMoving
        {
            get { return (string)GetValue(HomeSendPeriodMovingProperty); }
            set { SetValue(HomeSendPeriodMovingProperty, value); }
        }

        #endregion Home properties

        #region Roaming properties

        /// <summary>
        /// The Roaming group mirrors the Home group setting for setting. Only the registered names
        /// and the iudRoaming element names differ, so a value here never touches a Home spinner.
        /// </summary>
        public static readonly DependencyProperty RoamingMinPeriodOnStopProperty =
            DependencyProperty.Register("RoamingMinPeriodOnStop", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnRoamingMinPeriodOnStopPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudRoamingMinPeriodOnStop. A Roaming value and a Home value may carry the same
        /// suffix, in which case both spinners bind to the same model property and show each
        /// other's edits.
        /// </summary>
        private static void OnRoamingMinPeriodOnStopPropertyChanged(DependencyObject d,
                                                                    DependencyPropertyChangedEventArgs e)
        {
            // Null or empty text leaves the Roaming spinner's current binding in place, as in the
            // Home group.
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Abc" here binds iudRoamingMinPeriodOnStop to CommonModel.Property_Abc, the
            // same path that "Abc" gives the Home spinner.
            SetIntegerUpDownValueBinding(userControl, "iudRoamingMinPeriodOnStop", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over RoamingMinPeriodOnStopProperty.
        /// </summary>
        public string RoamingMinPeriodOnStop
        {
            get { return (string)GetValue(RoamingMinPeriodOnStopProperty); }
            set { SetValue(RoamingMinPeriodOnStopProperty, value); }
        }

        /// <summary>
        /// Registration for RoamingMinSavedRecordsOnStop. It uses the same two-way, PropertyChanged
        /// metadata as every other setting.
        /// </summary>
        public static readonly DependencyProperty RoamingMinSavedRecordsOnStopProperty =
            DependencyProperty.Register("RoamingMinSavedRecordsOnStop", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnRoamingMinSavedRecordsOnStopPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudRoamingMinSavedRecordsOnStop. If that name is missing from the markup, the
        /// value is accepted and stored but has no visible effect.
        /// </summary>
        private static void OnRoamingMinSavedRecordsOnStopPropertyChanged(DependencyObject d,
                                                                          DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // The rebinding replaces any Value binding that the markup itself declared on
            // iudRoamingMinSavedRecordsOnStop.
            SetIntegerUpDownValueBinding(userControl, "iudRoamingMinSavedRecordsOnStop", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over RoamingMinSavedRecordsOnStopProperty.
        /// </summary>
        public string RoamingMinSavedRecordsOnStop
        {
            get { return (string)GetValue(RoamingMinSavedRecordsOnStopProperty); }
            set { SetValue(RoamingMinSavedRecordsOnStopProperty, value); }
        }

        /// <summary>
        /// Registration for RoamingSendPeriodOnStop.
        /// </summary>
        public static readonly DependencyProperty RoamingSendPeriodOnStopProperty =
            DependencyProperty.Register("RoamingSendPeriodOnStop", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnRoamingSendPeriodOnStopPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudRoamingSendPeriodOnStop. The callback runs only for changes made after
        /// registration, so the null default itself never triggers a rebind.
        /// </summary>
        private static void OnRoamingSendPeriodOnStopPropertyChanged(DependencyObject d,
                                                                     DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Pqr" binds iudRoamingSendPeriodOnStop to CommonModel.Property_Pqr.
            SetIntegerUpDownValueBinding(userControl, "iudRoamingSendPeriodOnStop", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over RoamingSendPeriodOnStopProperty.
        /// </summary>
        public string RoamingSendPeriodOnStop
        {
            get { return (string)GetValue(RoamingSendPeriodOnStopProperty); }
            set { SetValue(RoamingSendPeriodOnStopProperty, value); }
        }

        /// <summary>
        /// Registration for RoamingMinPeriodMoving, the first of the Roaming group's moving
        /// settings.
        /// </summary>
        public static readonly DependencyProperty RoamingMinPeriodMovingProperty =
            DependencyProperty.Register("RoamingMinPeriodMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnRoamingMinPeriodMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudRoamingMinPeriodMoving.
        /// </summary>
        private static void OnRoamingMinPeriodMovingPropertyChanged(DependencyObject d,
                                                                    DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Each call builds a fresh Binding object, so changing the suffix later does not
            // change bindings already applied to other spinners.
            SetIntegerUpDownValueBinding(userControl, "iudRoamingMinPeriodMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over RoamingMinPeriodMovingProperty.
        /// </summary>
        public string RoamingMinPeriodMoving
        {
            get { return (string)GetValue(RoamingMinPeriodMovingProperty); }
            set { SetValue(RoamingMinPeriodMovingProperty, value); }
        }

        /// <summary>
        /// Registration for RoamingMinDistanceMoving.
        /// </summary>
        public static readonly DependencyProperty RoamingMinDistanceMovingProperty =
            DependencyProperty.Register("RoamingMinDistanceMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnRoamingMinDistanceMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudRoamingMinDistanceMoving, with the same guard and cast as the Home version.
        /// </summary>
        private static void OnRoamingMinDistanceMovingPropertyChanged(DependencyObject d,
                                                                      DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Stu" binds iudRoamingMinDistanceMoving to CommonModel.Property_Stu.
            SetIntegerUpDownValueBinding(userControl, "iudRoamingMinDistanceMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over RoamingMinDistanceMovingProperty.
        /// </summary>
        public string RoamingMinDistanceMoving
        {
            get { return (string)GetValue(RoamingMinDistanceMovingProperty); }
            set { SetValue(RoamingMinDistanceMovingProperty, value); }
        }

        /// <summary>
        /// Registration for RoamingMinAngleMoving.
        /// </summary>
        public static readonly DependencyProperty RoamingMinAngleMovingProperty =
            DependencyProperty.Register("RoamingMinAngleMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnRoamingMinAngleMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudRoamingMinAngleMoving.
        /// </summary>
        private static void OnRoamingMinAngleMovingPropertyChanged(DependencyObject d,
                                                                   DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // The path is resolved lazily against the data context, so a CommonModel assigned
            // after this call is still picked up when it arrives.
            SetIntegerUpDownValueBinding(userControl, "iudRoamingMinAngleMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over RoamingMinAngleMovingProperty.
        /// </summary>
        public string RoamingMinAngleMoving
        {
            get { return (string)GetValue(RoamingMinAngleMovingProperty); }
            set { SetValue(RoamingMinAngleMovingProperty, value); }
        }

        /// <summary>
        /// Registration for RoamingMinSpeedDeltaMoving.
        /// </summary>
        public static readonly DependencyProperty RoamingMinSpeedDeltaMovingProperty =
            DependencyProperty.Register("RoamingMinSpeedDeltaMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnRoamingMinSpeedDeltaMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudRoamingMinSpeedDeltaMoving.
        /// </summary>
        private static void OnRoamingMinSpeedDeltaMovingPropertyChanged(DependencyObject d,
                                                                        DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Vwx" binds iudRoamingMinSpeedDeltaMoving to CommonModel.Property_Vwx.
            SetIntegerUpDownValueBinding(userControl, "iudRoamingMinSpeedDeltaMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over RoamingMinSpeedDeltaMovingProperty.
        /// </summary>
        public string RoamingMinSpeedDeltaMoving
        {
            get { return (string)GetValue(RoamingMinSpeedDeltaMovingProperty); }
            set { SetValue(RoamingMinSpeedDeltaMovingProperty, value); }
        }

        /// <summary>
        /// Registration for RoamingMinSavedRecordsMoving.
        /// </summary>
        public static readonly DependencyProperty RoamingMinSavedRecordsMovingProperty =
            DependencyProperty.Register("RoamingMinSavedRecordsMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnRoamingMinSavedRecordsMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudRoamingMinSavedRecordsMoving.
        /// </summary>
        private static void OnRoamingMinSavedRecordsMovingPropertyChanged(DependencyObject d,
                                                                          DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // A missing or mistyped element name makes this call return without effect, so the two
            // strings in this block must be kept in step with the markup.
            SetIntegerUpDownValueBinding(userControl, "iudRoamingMinSavedRecordsMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over RoamingMinSavedRecordsMovingProperty.
        /// </summary>
        public string RoamingMinSavedRecordsMoving
        {
            get { return (string)GetValue(RoamingMinSavedRecordsMovingProperty); }
            set { SetValue(RoamingMinSavedRecordsMovingProperty, value); }
        }

        /// <summary>
        /// Registration for RoamingSendPeriodMoving, the last of the Roaming group's settings.
        /// </summary>
        public static readonly DependencyProperty RoamingSendPeriodMovingProperty =
            DependencyProperty.Register("RoamingSendPeriodMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnRoamingSendPeriodMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudRoamingSendPeriodMoving.
        /// </summary>
        private static void OnRoamingSendPeriodMovingPropertyChanged(DependencyObject d,
                                                                     DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Yza" binds iudRoamingSendPeriodMoving to CommonModel.Property_Yza.
            SetIntegerUpDownValueBinding(userControl, "iudRoamingSendPeriodMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over RoamingSendPeriodMovingProperty.
        /// </summary>
        public string RoamingSendPeriodMoving
        {
            get { return (string)GetValue(RoamingSendPeriodMovingProperty); }
            set { SetValue(RoamingSendPeriodMovingProperty, value); }
        }

        #endregion Roaming properties

        #region Unknown properties

        /// <summary>
        /// The Unknown group is a third copy of the same nine settings. It is aimed at the
        /// iudUnknown elements and follows the same null-default, two-way registration.
        /// </summary>
        public static readonly DependencyProperty UnknownMinPeriodOnStopProperty =
            DependencyProperty.Register("UnknownMinPeriodOnStop", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnUnknownMinPeriodOnStopPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudUnknownMinPeriodOnStop, with the same behaviour as the Home and Roaming
        /// versions.
        /// </summary>
        private static void OnUnknownMinPeriodOnStopPropertyChanged(DependencyObject d,
                                                                    DependencyPropertyChangedEventArgs e)
        {
            // Empty or null input keeps the previous Unknown binding, as in the other groups.
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Abc" binds iudUnknownMinPeriodOnStop to CommonModel.Property_Abc.
            SetIntegerUpDownValueBinding(userControl, "iudUnknownMinPeriodOnStop", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over UnknownMinPeriodOnStopProperty.
        /// </summary>
        public string UnknownMinPeriodOnStop
        {
            get { return (string)GetValue(UnknownMinPeriodOnStopProperty); }
            set { SetValue(UnknownMinPeriodOnStopProperty, value); }
        }

        /// <summary>
        /// Registration for UnknownMinSavedRecordsOnStop.
        /// </summary>
        public static readonly DependencyProperty UnknownMinSavedRecordsOnStopProperty =
            DependencyProperty.Register("UnknownMinSavedRecordsOnStop", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnUnknownMinSavedRecordsOnStopPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudUnknownMinSavedRecordsOnStop.
        /// </summary>
        private static void OnUnknownMinSavedRecordsOnStopPropertyChanged(DependencyObject d,
                                                                          DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // As with every spinner, the new binding replaces the previous one entirely, converter
            // and fallback included.
            SetIntegerUpDownValueBinding(userControl, "iudUnknownMinSavedRecordsOnStop", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over UnknownMinSavedRecordsOnStopProperty.
        /// </summary>
        public string UnknownMinSavedRecordsOnStop
        {
            get { return (string)GetValue(UnknownMinSavedRecordsOnStopProperty); }
            set { SetValue(UnknownMinSavedRecordsOnStopProperty, value); }
        }

        /// <summary>
        /// Registration for UnknownSendPeriodOnStop.
        /// </summary>
        public static readonly DependencyProperty UnknownSendPeriodOnStopProperty =
            DependencyProperty.Register("UnknownSendPeriodOnStop", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnUnknownSendPeriodOnStopPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudUnknownSendPeriodOnStop.
        /// </summary>
        private static void OnUnknownSendPeriodOnStopPropertyChanged(DependencyObject d,
                                                                     DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Bcd" binds iudUnknownSendPeriodOnStop to CommonModel.Property_Bcd.
            SetIntegerUpDownValueBinding(userControl, "iudUnknownSendPeriodOnStop", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over UnknownSendPeriodOnStopProperty.
        /// </summary>
        public string UnknownSendPeriodOnStop
        {
            get { return (string)GetValue(UnknownSendPeriodOnStopProperty); }
            set { SetValue(UnknownSendPeriodOnStopProperty, value); }
        }

        /// <summary>
        /// Registration for UnknownMinPeriodMoving.
        /// </summary>
        public static readonly DependencyProperty UnknownMinPeriodMovingProperty =
            DependencyProperty.Register("UnknownMinPeriodMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnUnknownMinPeriodMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudUnknownMinPeriodMoving.
        /// </summary>
        private static void OnUnknownMinPeriodMovingPropertyChanged(DependencyObject d,
                                                                    DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // The element is looked up in this control's own namescope, so an element of the same
            // name in a parent view is never matched.
            SetIntegerUpDownValueBinding(userControl, "iudUnknownMinPeriodMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over UnknownMinPeriodMovingProperty.
        /// </summary>
        public string UnknownMinPeriodMoving
        {
            get { return (string)GetValue(UnknownMinPeriodMovingProperty); }
            set { SetValue(UnknownMinPeriodMovingProperty, value); }
        }

        /// <summary>
        /// Registration for UnknownMinDistanceMoving.
        /// </summary>
        public static readonly DependencyProperty UnknownMinDistanceMovingProperty =
            DependencyProperty.Register("UnknownMinDistanceMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnUnknownMinDistanceMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudUnknownMinDistanceMoving.
        /// </summary>
        private static void OnUnknownMinDistanceMovingPropertyChanged(DependencyObject d,
                                                                      DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Efg" binds iudUnknownMinDistanceMoving to CommonModel.Property_Efg.
            SetIntegerUpDownValueBinding(userControl, "iudUnknownMinDistanceMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over UnknownMinDistanceMovingProperty.
        /// </summary>
        public string UnknownMinDistanceMoving
        {
            get { return (string)GetValue(UnknownMinDistanceMovingProperty); }
            set { SetValue(UnknownMinDistanceMovingProperty, value); }
        }

        /// <summary>
        /// Registration for UnknownMinAngleMoving.
        /// </summary>
        public static readonly DependencyProperty UnknownMinAngleMovingProperty =
            DependencyProperty.Register("UnknownMinAngleMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnUnknownMinAngleMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudUnknownMinAngleMoving.
        /// </summary>
        private static void OnUnknownMinAngleMovingPropertyChanged(DependencyObject d,
                                                                   DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // The call reaches the spinner only when a non-empty value arrives after the
            // constructor has run.
            SetIntegerUpDownValueBinding(userControl, "iudUnknownMinAngleMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over UnknownMinAngleMovingProperty.
        /// </summary>
        public string UnknownMinAngleMoving
        {
            get { return (string)GetValue(UnknownMinAngleMovingProperty); }
            set { SetValue(UnknownMinAngleMovingProperty, value); }
        }

        /// <summary>
        /// Registration for UnknownMinSpeedDeltaMoving.
        /// </summary>
        public static readonly DependencyProperty UnknownMinSpeedDeltaMovingProperty =
            DependencyProperty.Register("UnknownMinSpeedDeltaMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnUnknownMinSpeedDeltaMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudUnknownMinSpeedDeltaMoving.
        /// </summary>
        private static void OnUnknownMinSpeedDeltaMovingPropertyChanged(DependencyObject d,
                                                                        DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Hij" binds iudUnknownMinSpeedDeltaMoving to CommonModel.Property_Hij.
            SetIntegerUpDownValueBinding(userControl, "iudUnknownMinSpeedDeltaMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over UnknownMinSpeedDeltaMovingProperty.
        /// </summary>
        public string UnknownMinSpeedDeltaMoving
        {
            get { return (string)GetValue(UnknownMinSpeedDeltaMovingProperty); }
            set { SetValue(UnknownMinSpeedDeltaMovingProperty, value); }
        }

        /// <summary>
        /// Registration for UnknownMinSavedRecordsMoving.
        /// </summary>
        public static readonly DependencyProperty UnknownMinSavedRecordsMovingProperty =
            DependencyProperty.Register("UnknownMinSavedRecordsMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnUnknownMinSavedRecordsMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudUnknownMinSavedRecordsMoving.
        /// </summary>
        private static void OnUnknownMinSavedRecordsMovingPropertyChanged(DependencyObject d,
                                                                          DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // The suffix comes straight from the new value; no trimming or validation is done
            // before it goes into the path.
            SetIntegerUpDownValueBinding(userControl, "iudUnknownMinSavedRecordsMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over UnknownMinSavedRecordsMovingProperty.
        /// </summary>
        public string UnknownMinSavedRecordsMoving
        {
            get { return (string)GetValue(UnknownMinSavedRecordsMovingProperty); }
            set { SetValue(UnknownMinSavedRecordsMovingProperty, value); }
        }

        /// <summary>
        /// Registration for UnknownSendPeriodMoving, the last of the Unknown group's settings.
        /// </summary>
        public static readonly DependencyProperty UnknownSendPeriodMovingProperty =
            DependencyProperty.Register("UnknownSendPeriodMoving", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null,
                                                                      OnUnknownSendPeriodMovingPropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets iudUnknownSendPeriodMoving.
        /// </summary>
        private static void OnUnknownSendPeriodMovingPropertyChanged(DependencyObject d,
                                                                     DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Klm" binds iudUnknownSendPeriodMoving to CommonModel.Property_Klm.
            SetIntegerUpDownValueBinding(userControl, "iudUnknownSendPeriodMoving", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over UnknownSendPeriodMovingProperty.
        /// </summary>
        public string UnknownSendPeriodMoving
        {
            get { return (string)GetValue(UnknownSendPeriodMovingProperty); }
            set { SetValue(UnknownSendPeriodMovingProperty, value); }
        }

        #endregion Unknown properties

        /// <summary>
        /// The only setting outside the three groups. Its suffix drives the State of a
        /// ToggleButtonExtended rather than the Value of a spinner, and it is registered with the
        /// same null default and two-way metadata as the others.
        /// </summary>
        public static readonly DependencyProperty MinSpeedSourceProperty =
            DependencyProperty.Register("MinSpeedSource", typeof(string), typeof(DataAcquisitionViewUserControl),
                                        new FrameworkPropertyMetadata(null, OnMinSpeedSourcePropertyChanged)
                                            {
                                                DefaultUpdateSourceTrigger =
                                                    UpdateSourceTrigger.PropertyChanged,
                                                BindsTwoWayByDefault = true
                                            });

        /// <summary>
        /// Targets the element named tbeMinSpeedSource through the toggle helper. The guard and
        /// cast match the spinner callbacks, so an empty value again leaves the existing State
        /// binding in place.
        /// </summary>
        private static void OnMinSpeedSourcePropertyChanged(DependencyObject d,
                                                            DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            var userControl = d as UserControl;
            if (userControl == null)
            {
                return;
            }

            // Example: "Nop" binds the toggle's State to CommonModel.Property_Nop.
            SetToggleButtonExtendedStateBinding(userControl, "tbeMinSpeedSource", e.NewValue.ToString());
        }

        /// <summary>
        /// Wrapper over MinSpeedSourceProperty.
        /// </summary>
        public string MinSpeedSource
        {
            get { return (string)GetValue(MinSpeedSourceProperty); }
            set { SetValue(MinSpeedSourceProperty, value); }
        }

        /// <summary>
        /// InitializeComponent loads the markup and registers the named elements that FindName
        /// looks up in the change callbacks. Because it runs in the constructor, any value applied
        /// afterwards, from markup or a binding, can find its target element.
        /// </summary>
        public DataAcquisitionViewUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by all the spinner callbacks. It finds the named IntegerUpDown and points its
        /// Value at the model property chosen by the suffix.
        /// </summary>
        private static void SetIntegerUpDownValueBinding(UserControl userControl, string integerUpDownName, string newBindingProperty)
        {
            // FindName searches the namescope of the markup loaded by InitializeComponent. The
            // as-cast yields null both when the name is absent and when it belongs to an element
            // of another type.
            var integerUpDown = userControl.FindName(integerUpDownName) as IntegerUpDown;
            // A lookup that finds nothing ends the method quietly, so a renamed element shows up
            // only as a spinner that no longer follows its setting.
            if (integerUpDown == null)
            {
                return;
            }

            // With constant arguments the format string yields "CommonModel.Property_" followed by
            // the suffix; for "Abc" the path is CommonModel.Property_Abc. The binding has no
            // Source, so it resolves against the spinner's inherited DataContext.
            string bindingPath = string.Format("{0}.{1}_{2}", "CommonModel", "Property", newBindingProperty);
            // FallbackValue 0 is shown when the path cannot be resolved, for example when the data
            // context has no CommonModel or CommonModel has no property with that name. A new
            // NullToZeroConverter instance is created for each rebinding.
            var valueBinding = new Binding(bindingPath)
                {
                    FallbackValue = 0,
                    Converter = new NullToZeroConverter()
                };
            // SetBinding replaces any binding already on ValueProperty, so only the most recent
            // suffix stays connected to the spinner.
            integerUpDown.SetBinding(IntegerUpDown.ValueProperty, valueBinding);
        }

        /// <summary>
        /// Counterpart of the spinner helper for the ToggleButtonExtended. It builds the binding
        /// path the same way but binds the toggle's StateProperty instead of a spinner's Value.
        /// </summary>
        private static void SetToggleButtonExtendedStateBinding(UserControl userControl, string toggleButtonExtendedName, string newBindingProperty)
        {
            // The cast uses the fully qualified type name. If the element has another type or the
            // name is absent, the result is null.
            var TBExtended = userControl.FindName(toggleButtonExtendedName) as Teltonika.WPF.Base.UserControls.ToggleButtonExtended.ToggleButtonExtended;
            // As in the spinner helper, a failed lookup returns silently without raising an error.
            if (TBExtended == null)
            {
                return;
            }

            // Produces the same CommonModel.Property_ prefix as the spinner helper, so spinners
            // and the toggle all draw on the same CommonModel.
            string bindingPath = string.Format("{0}.{1}_{2}", "CommonModel", "Property", newBindingProperty);
            // Uses the same fallback of 0 and a new NullToZeroConverter instance, exactly as for
            // the spinners.
            var valueBinding = new Binding(bindingPath)
            {
                FallbackValue = 0,
                Converter = new NullToZeroConverter()
            };
            // Replaces any binding already on StateProperty, so the toggle follows only the latest
            // MinSpeedSource suffix.
            TBExtended.SetBinding(Teltonika.WPF.Base.UserControls.ToggleButtonExtended.ToggleButtonExtended.StateProperty, valueBinding);
        }
    }
}
