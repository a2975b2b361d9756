/*
 * Shows the tile button exactly when the text converter yields a non-empty label, that is for the
 * host role or when a LiveId exists; otherwise the button is collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ZendaRo.Models;

namespace ZendaRo.ViewModels.Components
{
    public class TrainingListTileButtonVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var lt = value as LiveTraining;
            return lt.LiveId != null || lt.Role == LiveTrainingRole.Host ?
                                Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Binding is one-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
