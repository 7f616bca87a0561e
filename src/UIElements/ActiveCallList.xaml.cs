/*
 * Lists the core's active calls and reloads them from the shared collection whenever the core
 * reports a change to that list. Selecting a device sends the FQID of its first in-memory camera
 * through the manual video feed event.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using ConnectPro.Models;

namespace BraraFen.UIElements
{
    /// <summary>
    /// The active calls; selecting one shows that device's first camera in the popup.
    /// </summary>
    public partial class ActiveCallList : UserControl
    {
        public ActiveCallList()
        {
            InitializeComponent();
            LoadCalls();
            CoreHandler.Core.Events.OnActiveCallListValueChange += HandleActiveCallListChange;
        }

        private void LoadCalls()
        {
            // ToList gives the list view a snapshot, so it changes only on the next reload, not as
            // the core's list is edited.
            lvActiveCalls.ItemsSource = CoreHandler.Core.Collection.ActiveCalls.ToList();
        }

        private void HandleActiveCallListChange(object sender, EventArgs e)
        {
            // The reload is queued on this control's dispatcher, where the list view may be
            // touched, whatever thread raised the change.
            this.Dispatcher.BeginInvoke(new Action(LoadCalls));
        }

        private void lvActiveCalls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var device = lvActiveCalls.SelectedItem as Device;
            // A cleared selection gives null and a device with no cameras gives 0; both skip the
            // event, so the popup keeps its camera.
            if (device?.Cameras.Count > 0)
                CoreHandler.Core.Events.OnManualVideoFeedChange?.Invoke(this, device.Cameras.First().FQID);
        }
    }
}
