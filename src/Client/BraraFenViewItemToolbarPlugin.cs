/*
 * Adds a button to camera view items that shows the item's camera in the call popup. The plug-in
 * registers the camera view item kind in Init and makes one instance per request. Each instance
 * keeps its view item from Init for Activate. Activate looks the camera up in the host's
 * configuration, asks the core for the popup, then queues the camera's FQID, as JSON, to the
 * popup's video feed.
 */
using System;
using System.Windows.Threading;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace BraraFen.Client
{
    /// <summary>
    /// A button on camera view items that shows that camera in the call popup.
    /// </summary>
    public class BraraFenViewItemToolbarPlugin : ViewItemToolbarPlugin
    {
        public override Guid Id => BraraFenDefinition.BraraFenViewItemToolbarPluginId;

        public override string Name => "Show in call handler";

        public override void Init()
        {
            // Adds the built-in camera view item kind to the places that take this button.
            ViewItemToolbarPlaceDefinition.ViewItemIds.Add(ViewAndLayoutItem.CameraBuiltinId);
        }

        public override void Close() { }

        public override ViewItemToolbarPluginInstance GenerateViewItemToolbarPluginInstance() => new BraraFenViewItemToolbarPluginInstance();
    }

    public class BraraFenViewItemToolbarPluginInstance : ViewItemToolbarPluginInstance
    {
        private Item _viewItemInstance;

        public override void Init(Item viewItemInstance, Item window)
        {
            // Activate reads the camera id from this item's properties, so Init must run before
            // the button is pressed.
            _viewItemInstance = viewItemInstance;
            Title = "Show in call handler";
        }

        public override void Activate()
        {
            // Nothing happens when the view item has no CameraId property or its value does not
            // parse as a GUID.
            if (!_viewItemInstance.Properties.TryGetValue("CameraId", out var cameraId) || !Guid.TryParse(cameraId, out var id))
                return;
            // A GUID that names no camera in the host's configuration also stops here, before the
            // popup is requested.
            var camera = Configuration.Instance.GetItem(id, Kind.Camera);
            if (camera == null)
                return;

            // The popup request runs synchronously. Unlike the call lists, which send a camera's
            // FQID as it is, this sends the FQID converted to JSON through the same object-typed
            // event.
            CoreHandler.Core.Events.CallHandlerPopupRequested?.Invoke(this, true);
            // The popup builds its video preview on the dispatcher, so the camera follows it there.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                CoreHandler.Core.Events.OnManualVideoFeedChange?.Invoke(this, Tools.ObjectConverter.ConvertFQIDtoJSON(camera.FQID))));
        }

        public override void Close() { }
    }
}
