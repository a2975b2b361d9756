/*
 * Converts a nickname into one entry of a color array that is passed as the converter parameter,
 * using the nickname's length modulo the array's length. A missing or empty array throws, a value
 * that is not a string gets the first entry, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ZendaRo.Views.Components
{
    public class AvatarColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var colors = parameter as Array;
            if (colors == null)
            {
                throw new ArgumentException("No array specified as parameter", "parameter");
            }
            if (colors.GetLength(0) == 0)
            {
                throw new ArgumentException("Empty array specified as parameter", "parameter");
            }

            var nickname = value as string;
            if (nickname != null)
            {
                // For example, "Anna" with three colors gives 4 % 3 = 1, so the second color.
                // Names of equal length share a color.
                var index = nickname.Length % colors.GetLength(0);
                return colors.GetValue(index);
            }
            return colors.GetValue(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
