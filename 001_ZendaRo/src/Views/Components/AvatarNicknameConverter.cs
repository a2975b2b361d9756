/*
 * Builds avatar initials of at most three uppercase letters or digits from a nickname. It splits
 * on spaces, hyphens, dots and commas and strips every character outside ASCII letters and digits.
 * With more than two words it takes one character per word, otherwise up to two. A value that is
 * not a string yields an empty string.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace ZendaRo.Views.Components
{
    public class AvatarNicknameConverter : IValueConverter
    {
        private static readonly char[] delimiters = new[] { ' ', '-', '.', ',' };
        private static readonly Regex notValidChars = new Regex("[^a-zA-Z0-9]");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var nickname = value as string;
            if (nickname != null)
            {
                string avatarString = string.Empty;

                // The word count used below is taken before sanitizing, so "Al & Bo" counts "&" as
                // a third word and gives "AB" rather than "ALBO".
                var words = nickname.Trim().Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                foreach (var word in words)
                {
                    var sanitized = notValidChars.Replace(word, "");

                    if (sanitized.Length > 0)
                    {
                        avatarString += sanitized.Substring(0, words.Length > 2 ? 1 : Math.Min(sanitized.Length, 2));
                    }
                }
                // For example, "john doe" gives "jo" + "do" = "jodo", which is cut to three
                // characters and uppercased to "JOD".
                return (avatarString.Length <= 3 ? avatarString : avatarString.Substring(0, 3)).ToUpperInvariant();
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
