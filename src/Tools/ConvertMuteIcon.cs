/*
 * WPF binding converter that picks the muted or unmuted microphone image by parsing the bound
 * value's text as a bool. Text other than true or false makes Boolean.Parse throw.
 */
using System;
using System.Windows.Data;

namespace BraraFen.Tools
{
    public class ConvertMuteIcon : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool status = Boolean.Parse(value.ToString());

            if (status)
            {
                return "pack://application:,,,/MilestoneXProtectMIPCallHandler;component/Resources/Images/microphone-black-mute.png";
            }
            else {
                return "pack://application:,,,/MilestoneXProtectMIPCallHandler;component/Resources/Images/microphone-black.png";
            }

        }
        /// <summary>
        /// ConvertBack ignores its input and always returns the muted image path.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return "pack://application:,,,/MilestoneXProtectMIPCallHandler;component/Resources/Images/microphone-black-mute.png";
        }
    }
}
