/*
 * Shows the core's call queue sorted by priority and reloads it when the core reports a queue
 * change. Selecting a leg finds the registered device whose number is the caller's. That device's
 * first in-memory camera is then sent through the manual video feed event.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using ConnectPro.Models;

namespace BraraFen.UIElements
{
    /// <summary>
    /// The queued calls; selecting one shows the caller's first camera in the popup.
    /// </summary>
    public partial class CallQueueList : UserControl
    {
        public CallQueueList()
        {
            InitializeComponent();
            LoadQueue();
            CoreHandler.Core.Events.OnCallQueueListValueChange += HandleCallQueueChange;
        }

        private void LoadQueue()
        {
            // OrderBy sorts ascending and keeps equal priorities in the queue's own order; for
            // example, priorities 3, 1, 1 list as 1, 1, 3.
            lvCallQueue.ItemsSource = CoreHandler.Core.Collection.CallQueue.OrderBy(x => x.priority).ToList();
        }

        private void HandleCallQueueChange(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(LoadQueue));
        }

        private void lvCallQueue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var leg = lvCallQueue.SelectedItem as QueueLeg;
            // Find returns the first registered device whose dirno equals the caller's number.
            // When none does it returns null, which skips the event below.
            var device = CoreHandler.Core.Collection.RegisteredDevices.Find(x => x.dirno == leg?.from_dirno);
            if (device?.Cameras.Count > 0)
                CoreHandler.Core.Events.OnManualVideoFeedChange?.Invoke(this, device.Cameras.First().FQID);
        }
    }
}
