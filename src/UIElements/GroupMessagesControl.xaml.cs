/*
 * Lets an operator play or stop stored audio messages for one group. A nested view model carries
 * the group's name and number, a list of audio messages taken from the core collection when it is
 * created, and repeat settings. The control listens to the core audio-message change event and
 * marks the matching item's IsPlaying on the UI thread. Each play button either stops a playing
 * message and raises that event itself, or starts playback to the group's number.
 */
using ConnectPro.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BraraFen;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using VideoOS.Platform;


namespace BraraFen.UIElements
{
    /// <summary>
    /// Interaction logic for GroupMessagesControl.xaml
    /// </summary>




    public partial class GroupMessagesControl : System.Windows.Controls.UserControl
    {
        private System.Windows.Window _window;
        private ConnectPro.Models.Group _group;
        public class GroupMessageViewModel : INotifyPropertyChanged
        {
            private string _groupName;
            private string _groupDirNo;
            /// <summary>
            /// ToList takes a snapshot when the view model is built, so messages added to the core
            /// collection later do not appear unless AudioMessageList is replaced; the items are
            /// the same objects the core collection holds.
            /// </summary>
            private ObservableCollection<ConnectPro.Models.AudioMessage> _audioMessageList = new ObservableCollection<ConnectPro.Models.AudioMessage>(CoreHandler.Core.Collection.AudioMessages.ToList());
            private bool repeat = false;
            /// <summary>
            /// Field initializers bypass the InfiniteRepeat setter, so a new view model starts with
            /// InfiniteRepeat true but RepeatNumber 0 until InfiniteRepeat changes.
            /// </summary>
            private bool infiniteRepeat = true;
            private int repeatNumber = 0;
            public event PropertyChangedEventHandler PropertyChanged;
            public GroupMessageViewModel()
            {



            }

            public GroupMessageViewModel(ConnectPro.Models.Group group)
            {
                
                GroupName= group.DisplayName;
                GroupDirNo = group.Dirno;
            }
            public string GroupName
            {
                get { return _groupName; }
                set 
                {
                    if (_groupName != value)
                    { 
                        _groupName = value;
                        OnPropertyChanged(nameof(_groupName));
                    }
                }
            }
            public string GroupDirNo
            {
                get { return _groupDirNo; }
                set
                {
                    if (_groupDirNo != value)
                    {
                        _groupDirNo = value;
                        OnPropertyChanged(nameof(_groupDirNo));
                    }
                }
            }

            public ObservableCollection<ConnectPro.Models.AudioMessage> AudioMessageList
            {
                get => _audioMessageList;
                set
                {
                    if (_audioMessageList != value)
                    {

                        _audioMessageList = value;
                        OnPropertyChanged(nameof(AudioMessageList));
                    }
                }
            }

            public bool Repeat
            {
                get => repeat;
                set
                {
                    if (repeat != value)
                    {
                        repeat = value;
                        OnPropertyChanged(nameof(Repeat));
                    }
                }
            }

            public bool InfiniteRepeat
            {
                get => infiniteRepeat;
                set
                {
                    if (infiniteRepeat != value)
                    {
                        infiniteRepeat = value;
                        // Switching to finite repeat sets the count to 2, and back to infinite
                        // sets 255; RepeatNumber raises its own notification before
                        // InfiniteRepeat's, so listeners see the new count first.
                        RepeatNumber = value ? 255 : 2;
                        OnPropertyChanged(nameof(InfiniteRepeat));
                    }
                }
            }

            public int RepeatNumber
            {
                get => repeatNumber;
                set
                {
                    if (repeatNumber != value)
                    {
                        repeatNumber = value;
                        OnPropertyChanged(nameof(RepeatNumber));
                    }
                }
            }

            protected virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public GroupMessagesControl()
        {
            InitializeComponent();
            this.DataContext = new GroupMessageViewModel();
        }

        /// <summary>
        /// The audio message handler is attached only when a group is supplied, and detached when
        /// the parent window closes.
        /// </summary>
        public GroupMessagesControl(ConnectPro.Models.Group group, ref Window parent)
        {
            InitializeComponent();

            // The window is kept even with a null group, in which case DataContext stays unset and
            // _group stays null.
            _window = parent;

            if (group != null)
            {
                this._group = group;
                this.DataContext = new GroupMessageViewModel(_group);

                CoreHandler.Core.Events.OnAudioMessagesChange += HandleAudioMessageChange;
                _window.Closed += (s, e) => CoreHandler.Core.Events.OnAudioMessagesChange -= HandleAudioMessageChange;

            }
        }

        private void HandleAudioMessageChange(object sender, bool isPlaying)
        {
            // BeginInvoke queues the update onto this control's dispatcher and returns at once, so
            // whoever raised the event does not wait for the list to change.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
             
                // Only an AudioMessage sender is acted on; the playing flag comes from the event
                // argument, not from the sender.
                var _message = sender as ConnectPro.Models.AudioMessage;
                if (_message != null)
                {
                    
                    var viewModel = this.DataContext as GroupMessageViewModel;
                    if (viewModel != null)
                    {
                        

                        // Matching is by Dirno against this view's own list and the first match
                        // wins, so a sender that is a different object with the same Dirno still
                        // updates the displayed item.
                        var groupMessage = viewModel.AudioMessageList.Where(x => x.Dirno == _message.Dirno).FirstOrDefault();

                        if (groupMessage != null)
                        {                                                 
                            groupMessage.IsPlaying= isPlaying;
                        }
                    }
                }
            }));
        }

        private void btn_PlayMessage_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() => {

                // Each play button's DataContext is the list item it renders, so the clicked
                // message is recovered from the button.
                var _message = (sender as System.Windows.Controls.Button)?.DataContext as AudioMessage;
                if (_message != null)
                {
                    if (_message.IsPlaying)
                    {
  
                        // Stopping raises OnAudioMessagesChange with false from here, which
                        // reaches HandleAudioMessageChange in every subscribed control; it is
                        // raised even when BroadcastingHandler is null.
                        CoreHandler.Core.BroadcastingHandler?.StopAudioMessage(_message);
                        CoreHandler.Core.Events.OnAudioMessagesChange?.Invoke(_message, false);
                    }
                    else CoreHandler.Core.BroadcastingHandler?.PlayAudioMessage(_message, _group.Dirno, "setup");
               
                }


            }));

          
        }




    }
}
