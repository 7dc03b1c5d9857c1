/*
 * Maps a language or country code to a flag bitmap loaded from a PNG embedded in the FMB.WpfCore
 * assembly, for use in WPF bindings; non-string input, a missing resource or any load failure
 * gives null, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace FMB.WpfCore.Converters;

public class CountryIdToFlagImageSourceConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not string initialSource)
        {
            return null;
        }

        try
        {
            // A code of iv, in any letter case, borrows the en flag.
            if (initialSource.Equals("iv", StringComparison.InvariantCultureIgnoreCase))
            {
                initialSource = "en";
            }

            // The code is lowercased into the file name, so DE and de both load Flags/de.png.
            var bytes = Application.GetResourceStream(new Uri($"/FMB.WpfCore;component/Flags/{initialSource.ToLower()}.png", UriKind.Relative));

            if (bytes == null)
            {
                return null;
            }

            var image = new BitmapImage();

            image.BeginInit();
            image.StreamSource = bytes.Stream;
            image.EndInit();

            return image;
        }
        catch
        {
            // ignore
        }

        return null;
    }

    public object ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
