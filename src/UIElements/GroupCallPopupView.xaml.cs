/*
 * Shows a popup for one group call, bound to a private view model that copies the group's number
 * and display name and tracks a local mute flag. Mute flips only when the device handler reports
 * that a simulated "m" key event succeeded, and the bound icon and button text follow that flag.
 * Closing deletes the calls still listed for the group's number and then closes the window that
 * hosts this control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VideoOS.Platform;

namespace BraraFen.UIElements
{
    /// <summary>
    /// Interaction logic for GroupCallPopupView.xaml
    /// </summary>
    public partial class GroupCallPopupView : UserControl
    {
        private ConnectPro.Models.Group _group;
        public ConnectPro.Models.Group Group => _group;
        private Window _parentWindow;
        /// <summary>
        /// Derives from the group model so it can carry Dirno and DisplayName, which the
        /// constructor copies from the supplied group.
        /// </summary>
        private ViewModel _viewModel = new ViewModel();
        
       

        public GroupCallPopupView()
        {
            InitializeComponent();
            this.DataContext = _viewModel;
        }

        public GroupCallPopupView(ConnectPro.Models.Group group, ref Window parent)
        {
 
            InitializeComponent();
            // With a null group, _group, _parentWindow and the DataContext all stay unset.
            if (group != null)
            {
                this._parentWindow = parent;
                this._group = group;

                _viewModel.Dirno = group.Dirno;
                _viewModel.DisplayName = group.DisplayName;
               
                this.DataContext = _viewModel;
            }

            // The release event is sent whether or not a group was given; if it reports success,
            // Mute flips from its initial false to true.
            bool isSimulated = CoreHandler.Core.DeviceHandler.SimulateKeyPress(CoreHandler.Core.Configuration.OperatorDirNo, "m", "release");

            if (isSimulated)
            {
                _viewModel.Mute = !_viewModel.Mute;
                this.DataContext = _viewModel;
            }
        
        }

        /// <summary>
        /// Deletes every call for the group's number, then clears IsBussy and closes the parent
        /// window once, also when no call was left.
        /// </summary>
        private async void btnCloseGroupCallPopup_Click(object sender, RoutedEventArgs e)
        {

            var callElements = await CoreHandler.Core.CallHandler.GetAllCals(_group.Dirno);

            foreach (var call in callElements)
            {
                await CoreHandler.Core.CallHandler.DeleteCall(call.CallId);
            }

            _group.IsBussy = false;
            _parentWindow.Close();



                
        }

        private void btn_M_MouseClick(object sender, RoutedEventArgs e)
        {
            // A "press" is sent here while the constructor sends "release"; Mute flips only when
            // the handler returns true, so a failed simulation leaves icon and text unchanged.
            bool isSimulated = CoreHandler.Core.DeviceHandler.SimulateKeyPress(CoreHandler.Core.Configuration.OperatorDirNo, "m", "press");

            if (isSimulated)
            {
                _viewModel.Mute = !_viewModel.Mute;
                this.DataContext = _viewModel;
            }

        }

        private class ViewModel : ConnectPro.Models.Group, INotifyPropertyChanged
        {
            private bool _mute = false;
            public event PropertyChangedEventHandler PropertyChanged;

            


            public bool Mute
            {
                get => _mute;
                set
                {
                    // The icon and text properties have no setters, so the notifications for them
                    // are raised here to make their bindings refresh.
                    if (_mute != value)
                    {
                        _mute = value;
                        OnPropertyChanged("Mute");
                        OnPropertyChanged(nameof(MuteIconSource));
                        OnPropertyChanged(nameof(MuteButtonText));
                    }
                }
            }

            public string MuteIconSource
            {
                get
                {
                        // Mute true selects the plain microphone image and false selects the mute
                        // image, both loaded as packed resources.
                        return Mute ? "pack://application:,,,/MilestoneXProtectMIPCallHandler;component/Resources/Images/microphone-black.png": "pack://application:,,,/MilestoneXProtectMIPCallHandler;component/Resources/Images/microphone-black-mute.png";
                }
            }

            public string MuteButtonText
            {
                get
                {
                    return Mute ? "Mute" : "Unmute"; 
                }
            }




            /// <summary>
            /// Overrides the base group's hook so every notification raised here, including those
            /// from Mute, goes out through this class's PropertyChanged event.
            /// </summary>
            protected override void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

        }
    }
}
