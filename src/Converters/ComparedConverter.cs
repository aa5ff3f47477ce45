/*
 * A WPF value converter that turns an int or float into a bool according to whether it lies in an
 * inclusive range; isTrue sets the answer for in-range values. Other input types are logged and
 * get !isTrue.
 */
using Norremex.Settings;

namespace Norremex.Converters {
    using System;
    using System.Windows.Data;

    public class ComparedConverter : IValueConverter {
        private int minValue;
        private bool isTrue;
        private int maxValue;
        /// <summary>
        /// The shorter constructors leave one end of the range open by using int.MaxValue or
        /// int.MinValue.
        /// </summary>
        public ComparedConverter(int minValue, bool isTrue) : this(minValue, isTrue, int.MaxValue) { }
        public ComparedConverter(bool isTrue, int maxValue) : this(int.MinValue, isTrue, maxValue) { }
        public ComparedConverter(int minValue, bool isTrue, int maxValue) {
            this.minValue = minValue;
            this.isTrue = isTrue;
            this.maxValue = maxValue;
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            float cValue = 0;
            if (value is Int32)
                cValue = (int)value;
            else if (value is float)
                cValue = (float)value;
            else {
                Log.ToConsole(LogMsgType.Error, "Norremex.Converters.ComparedConverter: Error values type");
                return !(this.isTrue);
            }

            bool result = !(this.isTrue);
            // XOR against !isTrue gives isTrue inside [min, max] and !isTrue outside. For example,
            // with min 0 and isTrue false, value 5 gives true ^ true = false, and value -1 gives
            // true.
            result ^= (cValue >= this.minValue && cValue <= this.maxValue);
            return result;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return 0;
        }
    }
}
