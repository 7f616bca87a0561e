/*
 * WPF control that shows one XProtect camera in _videoBox and uses call activity to decide which
 * camera. Core events drive it. An active-feed change picks a device from the active calls or the
 * call queue and shows that device's first camera. A manual change shows a camera given as FQID
 * JSON. Each switch disconnects, sets CameraFQID, initialises and reconnects the box on its
 * dispatcher thread, and Dispose detaches the handlers that the constructor attaches.
 */
using ConnectPro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VideoOS.Platform;

namespace BraraFen.UIElements
{
    /// <summary>
    /// Interaction logic for VideoPreview.xaml
    /// </summary>
    /// 
    public partial class VideoPreview : UserControl, IDisposable
    {
        /// <summary>
        /// Write-only: assigning a device switches the feed at once to its first camera, or resets
        /// it to no camera when the device has none.
        /// </summary>
        public Device AssociatedDevice { 
            set { 
                SetActiveCameraFeed(value);               
            }  
        }
        public VideoPreview()
        {
            InitializeComponent();
            // Handlers are attached here and detached in Dispose.
            CoreHandler.Core.Events.OnActiveVideoFeedChange += HandleVideoFeedChange;
            CoreHandler.Core.Events.OnManualVideoFeedChange += HandleManualVideoFeedChange;
        }

        public void Disconnect()
        {
            _videoBox.Disconnect();
        }
        //Private Functions
        private void VideoPreview_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading only disconnects the video; the core event handlers stay attached until
            // Dispose.
            Disconnect();
        }

        private void HandleVideoFeedChange(object sender, EventArgs e)
        {
            Device device = null;
            // The first active call wins. Only when there is no active call does the queue decide,
            // taking the entry with the lowest priority value: priorities 3 and 1 pick the entry
            // with 1.
            if (CoreHandler.Core.Collection.ActiveCalls.Count > 0)
            {
                string dirno = CoreHandler.Core.Collection.ActiveCalls[0].dirno;
                device = CoreHandler.Core.Collection.RegisteredDevices.Find(x => x.dirno == dirno);
            }
            else if (CoreHandler.Core.Collection.CallQueue.Count > 0) {
                string dirno = CoreHandler.Core.Collection.CallQueue.OrderBy(x => x.priority).FirstOrDefault().from_dirno;
                device = CoreHandler.Core.Collection.RegisteredDevices.Find(x => x.dirno == dirno);                            
            }

            // A device that was not found gives null here, which fails the comparison. So having
            // no device and having no cameras both disconnect the feed.
            if (device?.Cameras.Count > 0)
            {
                SetActiveCameraFeed(device);
            }
            else {
                DisconnectCameraFeed();
            }
        }

        private void HandleManualVideoFeedChange(object sender, object cameraFQID)
        {
            if (cameraFQID != null) {
                // The payload is read as FQID JSON through its string form.
                FQID fqid = JsonConvert.DeserializeObject<FQID>(cameraFQID.ToString());
                SetActiveCameraFeed(fqid);
            }            
        }

        private void SetActiveCameraFeed(Device device) {
            if (device.Cameras.Count > 0)
            {
                // Stored camera FQIDs are JSON strings, so the first camera's value is
                // deserialized before use.
                FQID _cameraFQID = Tools.ObjectConverter.ConvertToFQID(device.Cameras.ToList()[0].FQID);
                // Events may arrive off the UI thread. The work runs directly when on the
                // dispatcher thread, and otherwise through a blocking Invoke.
                if (_videoBox.Dispatcher.CheckAccess())
                {
                    _videoBox.Disconnect();
                    _videoBox.CameraFQID = _cameraFQID;
                    _videoBox.Initialize();
                    _videoBox.Connect();
                }
                else
                {
                    _videoBox.Dispatcher.Invoke(() =>
                    {
                        _videoBox.Disconnect();
                        _videoBox.CameraFQID = _cameraFQID;
                        _videoBox.Initialize();
                        _videoBox.Connect();
                    });
                }
            }
            else {
                // With no cameras, the box is reset with a null CameraFQID.
                _videoBox.Dispatcher.Invoke(() =>
                {
                    _videoBox.Disconnect();
                    _videoBox.CameraFQID = null;
                    _videoBox.Initialize();
                    _videoBox.Connect();
                });
            }
        }

        private void SetActiveCameraFeed(FQID cameraFQID)
        {
            // A null FQID leaves the current feed unchanged.
            if (cameraFQID != null)
            {
                if (_videoBox.Dispatcher.CheckAccess())
                {
                    _videoBox.Disconnect();
                    _videoBox.CameraFQID = cameraFQID;
                    _videoBox.Initialize();
                    _videoBox.Connect();
                }
                else
                {
                    _videoBox.Dispatcher.Invoke(() =>
                        {
                            _videoBox.Disconnect();
                            _videoBox.CameraFQID = cameraFQID;
                            _videoBox.Initialize();
                            _videoBox.Connect();
                        });
                }
            }
        }

        private void DisconnectCameraFeed() {
            _videoBox.Dispatcher.Invoke(() =>
            {
                _videoBox.Disconnect();
            });
        }

        /// <summary>
        /// Same camera search as in XProtectController: the children of every item are searched,
        /// and only camera items that are not folders are kept.
        /// </summary>
        public List<Item> GetChildren(List<Item> oItem)
        {
            List<Item> Cameras = new List<Item>();


            foreach (var item in oItem)
            {
                if ((item.FQID.Kind == Kind.Camera) && (item.FQID.FolderType == FolderType.No))
                    Cameras.Add(item);

                Cameras.AddRange(GetChildren(item.GetChildren()));
            }

            return Cameras;
        }

        public List<Item> GetCameras(Item oItem)
        {
            List<Item> Cameras = new List<Item>();

            if ((oItem.FQID.Kind == Kind.Camera) && (oItem.FQID.FolderType == FolderType.No))
                Cameras.Add(oItem);

            if (oItem.HasChildren != VideoOS.Platform.HasChildren.No)
            {
                Cameras.AddRange(GetChildren(oItem.GetChildren()));
            }

            return Cameras;
        }

        /// <summary>
        /// Detaches the core event handlers. Errors while disconnecting are reported through the
        /// core exception event instead of escaping Dispose.
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached before disconnecting, so later feed events no longer reach
            // this control.
            CoreHandler.Core.Events.OnActiveVideoFeedChange -= HandleVideoFeedChange;
            CoreHandler.Core.Events.OnManualVideoFeedChange -= HandleManualVideoFeedChange;
            try
            {
                Disconnect();
            }
            catch (Exception e) {
                CoreHandler.Core.Events.OnExceptionThrown?.Invoke(this, e);
            }
        }
    }
}
