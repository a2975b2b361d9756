/*
 * Picks a tile button label from a LiveTraining: a host sees Start when LiveId is null and Host
 * when it is set; others see Join only when LiveId is set, otherwise an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ZendaRo.Models;

namespace ZendaRo.ViewModels.Components
{
    public class TrainingListTileButtonTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var lt = value as LiveTraining;
            if (lt.Role == LiveTrainingRole.Host)
            {
                if (lt.LiveId == null)
                {
                    return "Start";
                }
                else
                {
                    return "Host";
                }
            }
            else
            {
                if (lt.LiveId != null)
                {
                    return "Join";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// One-way converter; converting back is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
