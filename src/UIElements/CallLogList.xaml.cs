using System;
using System.Windows.Controls;

namespace BraraFen.UIElements
{
    /// <summary>
    /// The calls that the server reports, reloaded when the active calls or the queue change.
    /// </summary>
    public partial class CallLogList : UserControl
    {
        public CallLogList()
        {
            InitializeComponent();
            LoadCalls();
            CoreHandler.Core.Events.OnActiveCallListValueChange += HandleCallListChange;
            CoreHandler.Core.Events.OnCallQueueListValueChange += HandleCallListChange;
        }

        private async void LoadCalls()
        {
            lvCalls.ItemsSource = await CoreHandler.Core.CallHandler.GetAllCals();
        }

        private void HandleCallListChange(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(LoadCalls));
        }
    }
}
