/*
 * A workspace toolbar button that asks the core for the call popup. The plug-in makes one instance
 * each time the host asks. An instance only sets its title in Init and raises the core's popup
 * request event with true in Activate.
 */
using System;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace BraraFen.Client
{
    /// <summary>
    /// A workspace toolbar button that opens the call popup.
    /// </summary>
    public class BraraFenWorkSpaceToolbarPlugin : WorkSpaceToolbarPlugin
    {
        public override Guid Id => BraraFenDefinition.BraraFenWorkSpaceToolbarPluginId;

        public override string Name => "Open call handler";

        public override void Init() { }

        public override void Close() { }

        public override WorkSpaceToolbarPluginInstance GenerateWorkSpaceToolbarPluginInstance() => new BraraFenWorkSpaceToolbarPluginInstance();
    }

    public class BraraFenWorkSpaceToolbarPluginInstance : WorkSpaceToolbarPluginInstance
    {
        public override void Init(Item window)
        {
            Title = "Open call handler";
        }

        public override void Activate()
        {
            // When no handler is subscribed, the null-conditional invoke does nothing, and the
            // popup's current camera is not touched here.
            CoreHandler.Core.Events.CallHandlerPopupRequested?.Invoke(this, true);
        }

        public override void Close() { }
    }
}
