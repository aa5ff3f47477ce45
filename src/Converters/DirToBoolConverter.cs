/*
 * Maps a float of -1 to true and anything else to false. Converting back, true gives -1f, while
 * false or a non-bool gives 1f.
 */
namespace Norremex.Converters {
    using System;
    using System.Windows.Data;

    public class DirToBoolConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (!(value is float))
                return false;

            return (float)value == -1;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (!(value is bool))
                return 1f;

            return (bool)value ? -1f : 1;
        }
    }
}
