/*
 * Lists the core's groups sorted by number and starts group calls, group message windows and
 * simulated "M" key presses from buttons on each entry. Groups are copied into an observable
 * collection, but the DataContext is a freshly sorted list built from it, so each change handler
 * rebuilds that list and reassigns it for the view to refresh. A group call is posted in the
 * background while its popup opens right away and the group is marked busy.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace BraraFen.UIElements
{
    public partial class Groups : System.Windows.Controls.UserControl
    {

        public ObservableCollection<ConnectPro.Models.Group> GroupCollection { get; set; }
        public Groups()
        {

            InitializeComponent();
            this.GroupCollection = new ObservableCollection<ConnectPro.Models.Group>();


            foreach (ConnectPro.Models.Group group in CoreHandler.Core.Collection.Groups)
            {
                GroupCollection.Add(group);
            }
            // A plain sorted List does not report changes, which is why each handler that alters
            // groups assigns a new list here.
            this.DataContext = GroupCollection.OrderBy(g => g.Dirno).ToList();

            // Subscribe to Group list change event
            CoreHandler.Core.Events.OnGroupsListChange += HandleGroupsChange;
            CoreHandler.Core.Events.OnGroupsMsgUpdate += HandleGroupsMsgUpdate;

        }


        private void HandleGroupsMsgUpdate(object sender, object msg)
        {
            // Other message types, and messages without a Dirno, are ignored; the first group with
            // the same Dirno takes the message's file name.
            if (msg is ConnectPro.Models.AudioMessage)
            {
                var _msg = msg as ConnectPro.Models.AudioMessage;
                if (_msg.Dirno != null)
                {
                    var group = GroupCollection.Where(x => x.Dirno == _msg.Dirno).FirstOrDefault();

                    if (group != null)
                    {
                        

                        group.BrodcastedMessageName = _msg.FileName;
                        this.DataContext = GroupCollection.OrderBy(g => g.Dirno).ToList();
                    }
                }
            }
        }

        // Method to handle change in GroupCollection
        private void HandleGroupsChange(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {

            // Clears and refills from the core collection rather than merging, so the list mirrors
            // Core.Collection.Groups as it is when the queued action runs.
            GroupCollection.Clear();
            foreach (var group in CoreHandler.Core.Collection.Groups)
            {
                GroupCollection.Add(group);
            }
                this.DataContext = GroupCollection.OrderBy(g => g.Dirno).ToList();
            }));
        }

        private void Button_InitiateGroupCall_Click(object sender, RoutedEventArgs e)
        {
            var group = ((System.Windows.Controls.Button)sender).DataContext as ConnectPro.Models.Group;
            if (group != null)
            {

                // The call is posted on the thread pool and not awaited, so the popup opens
                // without waiting for the call's outcome.
                _ = Task.Run(async () =>
                {
                    await CoreHandler.Core.CallHandler.PostCall(CoreHandler.Core.Configuration.OperatorDirNo, dest: group.Dirno, mode: "setup", shouldAutoAnswer: true);
                });

                OpenGroupCallPopupWindow(group);

            }           
        }

        private void Button_MessageToGroup(object sender, RoutedEventArgs e)
        {

           var group = ((System.Windows.Controls.Button)sender).DataContext as ConnectPro.Models.Group;
            if (group != null)
            {

                PopupHandler.OpenGroupMessageWindow(group);
            }

           
        }

        private void btn_M_MouseDown(object sender, MouseButtonEventArgs e)
        {
            string Operator = CoreHandler.Core.Configuration.OperatorDirNo;
            
            // Mouse down sends "press" and mouse up sends "release", so the simulated key is held
            // for as long as the button is.
            CoreHandler.Core.DeviceHandler.SimulateKeyPress(Operator, "M", "press");

        }

        private void btn_M_MouseUp(object sender, MouseButtonEventArgs e)
        {
            string Operator = CoreHandler.Core.Configuration.OperatorDirNo;

            CoreHandler.Core.DeviceHandler.SimulateKeyPress(Operator, "M", "release");

        }


        private void OpenGroupCallPopupWindow(ConnectPro.Models.Group group)
        {
            this.Dispatcher.BeginInvoke(new Action(() => {

                PopupHandler.OpenGroupPopupWindow(group);
                // IsBussy is set after the popup is opened; the popup's close button sets it back
                // to false.
                group.IsBussy = true;



            }));
        }
    }


}
