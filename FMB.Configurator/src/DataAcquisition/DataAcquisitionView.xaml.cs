/*
 * Provides a WPF converter that turns null into the integer 0 in both binding directions, and the
 * code-behind for the data acquisition user control.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FunctionalExtensions;
using Jalterex.WPF.Base;
using UI.Core;
using UI.Core.Config;
using UI.Core.Factory;
using UI.Core.Factory.Settings;
using UserControl = System.Windows.Controls.UserControl;

namespace FMB.Configurator.DataAcquisition
{
    public class NullToZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ?? 0; // If null, returns 0
        }
        /// <summary>
        /// Null coming back from the target is also stored as 0. The result is a boxed int whatever
        /// targetType asks for.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ?? 0;
        }
    }
    /// <summary>
    /// Interaction logic for DataAcquisitionView.xaml
    /// </summary>
    public partial class DataAcquisitionView : UserControl
    {
        public DataAcquisitionView()
        {
            InitializeComponent();
        }
    }
}
