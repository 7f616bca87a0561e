/*
 * WPF binding converter that maps a call state to an image resource path. Any in-progress state
 * (init, queued, ringing, forwarding or active) shows the red phone. Idle and any unlisted state
 * show the green phone, and offline shows the fault image.
 */
using ConnectPro.Interfaces;
using System;
using System.Windows.Data;

namespace BraraFen.Tools
{
    public class DeviceStateToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ConnectPro.Enums.CallState) {

                switch ((ConnectPro.Enums.CallState)value) {
                    case ConnectPro.Enums.CallState.INIT:
                    case ConnectPro.Enums.CallState.QUEUED:
                    case ConnectPro.Enums.CallState.RINGING:
                    case ConnectPro.Enums.CallState.FORWARDING:
                    case ConnectPro.Enums.CallState.ACTIVE:
                        return "/MilestoneXProtectMIPCallHandler;component/Resources/Images/phone-call-red.png";

                    case ConnectPro.Enums.CallState.IDLE:
                        return "/MilestoneXProtectMIPCallHandler;component/Resources/Images/phone-call-green.png";

                    case ConnectPro.Enums.CallState.OFFLINE:
                        return "/MilestoneXProtectMIPCallHandler;component/Resources/Images/fault.png";

                    default:
                        return "/MilestoneXProtectMIPCallHandler;component/Resources/Images/phone-call-green.png";
                }
               

            } 
            // A value that is not a CallState, including null, yields an empty path.
            return "";
        }
        /// <summary>
        /// ConvertBack ignores its input and always returns the green phone path.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return "/MilestoneXProtectMIPCallHandler;component/Resources/Images/phone-call-green.png";
        }
    }
}
