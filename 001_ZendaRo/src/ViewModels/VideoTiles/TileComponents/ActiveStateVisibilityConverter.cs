/*
 * Multi-value converter that shows an element for one meeting state. The converter parameter must
 * be a boxed MeetingActiveState, not a string. It chooses whether the flag in values[0] or the
 * pair of flags decides visibility.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ZendaRo.ViewModels.VideoTiles.TileComponents
{
    public class ActiveStateVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            //https://docs.microsoft.com/en-us/previous-versions/dotnet/netframework-4.0/dd783639(v=vs.100)

            MeetingActiveState? activeState = parameter as MeetingActiveState?;
            
            if (!activeState.HasValue)
            {
                throw new ArgumentException("Parameter value must be of type MeetingActiveState");
            }

            // values[0] takes precedence. For example, with values {false, true}, IsPinned gives
            // Visible and IsSpotlighted gives Hidden. With {true, true}, only IsSpotlighted gives
            // Visible. Non-bool entries give Hidden.
            if(values[0] is bool
                && values[1] is bool
                && (activeState == MeetingActiveState.IsSpotlighted && (bool)values[0]
                    || activeState == MeetingActiveState.IsPinned && !(bool)values[0] && (bool)values[1]))
            {
                return Visibility.Visible;
            }
            else
            {
                // Hidden rather than Collapsed, so the element keeps its layout space.
                return Visibility.Hidden;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
