/*
 * Lists the registered devices by number and, for the selected one, every camera of the host's
 * controller, checked where a link row exists in the plug-in database. The selection handler fills
 * _cameras, which Save reads. Save therefore uses the cameras and checks last shown, replaces that
 * device's link rows with them and then re-syncs the devices with their cameras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BraraFen.Models;
using BraraFen.Tools;
using ConnectPro.Models;

namespace BraraFen.UIElements
{
    /// <summary>
    /// The registered devices, and for the selected one the host's cameras that are linked to it.
    /// </summary>
    public partial class DeviceList : UserControl
    {
        /// <summary>
        /// The cameras last shown; their IsSelected flags carry the checkboxes that Save turns into
        /// links.
        /// </summary>
        private List<XProtectCamera> _cameras = new List<XProtectCamera>();

        public DeviceList()
        {
            InitializeComponent();
            LoadDevices();
            CoreHandler.Core.Events.OnDeviceListChange += HandleDeviceListChange;
            CoreHandler.Core.Events.OnDeviceRetrievalEnd += HandleDeviceListChange;
        }

        public void LoadDevices()
        {
            // OrderBy on the string dirno sorts by text, so "10" lists before "9".
            lvDevices.ItemsSource = CoreHandler.Core.Collection.RegisteredDevices.OrderBy(d => d.dirno).ToList();
        }

        private void HandleDeviceListChange(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(LoadDevices));
        }

        private void lvDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var device = lvDevices.SelectedItem as Device;
            if (device == null)
            {
                lbCameras.ItemsSource = null;
                return;
            }

            // Collects the FQIDs of stored cameras that have a link row for this device. The loop
            // below matches the controller's cameras to these by FQID string.
            var linked = CoreHandler.Context.XProtectCameras.Where(c => c.DeviceCameras.Any(dc => dc.DeviceId == device.DeviceId)).Select(c => c.FQID).ToList();
            // Every camera's flag is set whether it is linked or not, so checks from a previously
            // selected device do not carry over.
            _cameras = XProtectController.GetInstance().Cameras;
            foreach (var camera in _cameras)
                camera.IsSelected = linked.Contains(camera.FQID);
            lbCameras.ItemsSource = _cameras;
        }

        /// <summary>
        /// Replaces the selected device's links with the checked cameras.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            var device = lvDevices.SelectedItem as Device;
            if (device == null)
                return;

            try
            {
                // The sync runs before the stored rows are read. A checked camera with no stored
                // row of the same FQID makes First below throw, and the catch reports it.
                DbHelper.SyncXProtectCameras();
                var storedCameras = CoreHandler.Context.XProtectCameras.ToList();
                // All of this device's links are removed and rebuilt from the checks, so
                // unchecking a camera drops its link. The removals and additions are written
                // together by one SaveChanges.
                CoreHandler.Context.DeviceCamera.RemoveRange(CoreHandler.Context.DeviceCamera.Where(dc => dc.DeviceId == device.DeviceId));
                foreach (var camera in _cameras.Where(c => c.IsSelected))
                {
                    CoreHandler.Context.DeviceCamera.Add(new DeviceCamera
                    {
                        DeviceId = device.DeviceId,
                        Camera = storedCameras.First(s => s.FQID == camera.FQID)
                    });
                }
                CoreHandler.Context.SaveChanges();
                // Runs after SaveChanges, so it reads the new link rows.
                new DbHelper().SyncDevicesWithAssociatedCameras();
            }
            catch (Exception ex)
            {
                // Failures go to the core's exception event; no message is shown here.
                CoreHandler.Core.Events.OnExceptionThrown?.Invoke(this, ex);
            }
        }
    }
}
