/*
 * Converts a bound float to a double rounded to a set number of decimal places, and back. Going
 * through decimal keeps about seven significant digits, so 0.1f shows as 0.1. Math.Round rounds
 * midpoints to even, so 2.5 with zero places gives 2.
 */
namespace Norremex.Converters {
    using System;
    using System.Windows.Data;

    public class FloatToDoubleConverter : IValueConverter {
        public FloatToDoubleConverter() : this(0) { }

        public FloatToDoubleConverter(int DecimalPlaces) {
            this.DecimalPlaces = DecimalPlaces;
        }
        private int DecimalPlaces;
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return Math.Round(Decimal.ToDouble(new decimal((float)value)), this.DecimalPlaces);

        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return (float)new decimal((double)value);
        }
    }
}
