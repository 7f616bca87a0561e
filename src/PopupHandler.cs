/*
 * Builds and shows the group message popup and the group call popup, creating a new window on
 * every open. Each Open method creates its window on the calling thread, so the Dispatcher.Invoke
 * that follows runs the setup synchronously on that same thread. Setup sets size, title, border
 * and icon, then hands the window to a new view control built for the group and shows it. A
 * failure to show is reported through Core's exception event, and reading CoreHandler.Core for
 * that builds Core if it does not exist yet.
 */
using ConnectPro;
using ConnectPro.Models;
using System;
using System.Windows.Media;
using BraraFen.UIElements;

namespace BraraFen
{
    public class PopupHandler
    {
        #region Public Methods

        /// <summary>
        /// Creates a new window instance for a call group message
        /// </summary>
        /// <returns> The new window instance </returns>
        public static System.Windows.Window NewGroupMessageWindowInstance()
        {
            var windowInstance = new System.Windows.Window();
            Uri imageUri = new Uri("pack://application:,,,/MilestoneXProtectMIPCallHandler;component/Resources/Images/SelrevelLogo.ico", UriKind.RelativeOrAbsolute);

            windowInstance.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(imageUri);
            return windowInstance;
        }

        /// <summary>
        /// Opens the group message window for the specific group call
        /// </summary>
        /// <param name="group"></param>
        public static void OpenGroupMessageWindow(Group group)
        {
            // A fresh window on each call, so Content is null below and the first branch sets the
            // control and Topmost.
            var _groupMessageWindow = NewGroupMessageWindowInstance();

            _groupMessageWindow.Dispatcher.Invoke(() =>
            {
                _groupMessageWindow.Height = 300.0;
                _groupMessageWindow.Width = 400.0;
                _groupMessageWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                _groupMessageWindow.ResizeMode = System.Windows.ResizeMode.NoResize;
                _groupMessageWindow.Title = "Selrevel Group Message Handler";
                _groupMessageWindow.BorderThickness = new System.Windows.Thickness(1, 0, 1, 1);
                // A yellow border with no top edge, matching the group call popup.
                _groupMessageWindow.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFD600"));

                try
                {
                    Uri imageUri = new Uri("pack://application:,,,/MilestoneXProtectMIPCallHandler;component/Resources/Images/SelrevelLogo.ico",
                        UriKind.RelativeOrAbsolute);
                    // Loads the icon a second time; a failure here is swallowed and the window
                    // keeps the icon set by the factory.
                    _groupMessageWindow.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(imageUri);
                }
                catch
                {

                }

                if (_groupMessageWindow.Content == null)
                {
                    // The control receives the window variable by reference together with the
                    // group it displays.
                    _groupMessageWindow.Content = new UIElements.GroupMessagesControl(group, ref _groupMessageWindow);
                    _groupMessageWindow.Topmost = true;
                }
                else
                {
                    _groupMessageWindow.Content = new UIElements.GroupMessagesControl(group, ref _groupMessageWindow);
                }

                if (!_groupMessageWindow.IsVisible)
                {
                    try
                    {
                        _groupMessageWindow?.Show();
                    }
                    catch (InvalidOperationException e)
                    {
                        NewGroupMessageWindowInstance();
                        _groupMessageWindow.Activate();
                        CoreHandler.Core.Events.OnExceptionThrown?.Invoke("Popup Handler", e);
                    }
                }
            });
        }

        /// <summary>
        /// Creates a new window instance for the group popup
        /// </summary>
        /// <returns> The new group popup window instance</returns>
        public static System.Windows.Window NewGroupPopupWindowInstance()
        {
            var windowInstance = new System.Windows.Window();

            Uri imageUri = new Uri("pack://application:,,,/MilestoneXProtectMIPCallHandler;component/Resources/Images/SelrevelLogo.ico", UriKind.RelativeOrAbsolute);
            windowInstance.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(imageUri);
            return windowInstance;
        }

        /// <summary>
        /// Opens the Group Call popup Window
        /// </summary>
        /// <param name="group"> The Group call to be displayed </param> 
        public static void OpenGroupPopupWindow(Group group)
        {
            // A new window on every call, so each group call gets its own popup.
            var _groupPopupWindow = NewGroupPopupWindowInstance();
            _groupPopupWindow.Dispatcher.Invoke(() =>
            {
                _groupPopupWindow.Height = 250.0;
                _groupPopupWindow.Width = 400.0;
                _groupPopupWindow.ResizeMode = System.Windows.ResizeMode.NoResize;
                _groupPopupWindow.Title = "Selrevel Group Call Handler";
                _groupPopupWindow.BorderThickness = new System.Windows.Thickness(1, 0, 1, 1);
                _groupPopupWindow.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFD600"));

                try
                {
                    Uri imageUri = new Uri("pack://application:,,,/MilestoneXProtectMIPCallHandler;component/Resources/Images/SelrevelLogo.ico", UriKind.RelativeOrAbsolute);
                    _groupPopupWindow.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(imageUri);
                }
                catch
                {
                }

                if ( _groupPopupWindow.Content == null)
                {
                    _groupPopupWindow.Content = new UIElements.GroupCallPopupView(group, ref _groupPopupWindow);
                    _groupPopupWindow.Topmost = true;
                    // The group is marked busy when its popup content is first set, which for a
                    // fresh window happens on every open.
                    group.IsBussy = true;
                }
                else
                {
                    // Replaces any existing content with a new view for the group, without marking
                    // it busy or setting Topmost.
                    _groupPopupWindow.Content = new UIElements.GroupCallPopupView(group, ref _groupPopupWindow);
                }

                // Shown only if not yet visible; a failure to show is reported and the window is
                // activated instead.
                if ( !_groupPopupWindow.IsVisible  )
                {
                    try
                    {
                        _groupPopupWindow?.Show();
                    }
                    catch (InvalidOperationException e)
                    {
                        NewGroupPopupWindowInstance();
                        _groupPopupWindow.Activate();
                        CoreHandler.Core.Events.OnExceptionThrown?.Invoke("Popup Handler", e);
                    }
                }
            });
        }
        #endregion
    }
}
