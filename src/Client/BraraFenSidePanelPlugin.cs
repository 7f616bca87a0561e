/*
 * Places the call handler in a side panel of the Live workspace. The plug-in class gives the host
 * its id, name and placement. GenerateWpfUserControl returns a fresh WPF control that hosts its
 * own MainView each time the host asks for one.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform.Client;

namespace BraraFen.Client
{
    /// <summary>
    /// A side panel in the Live workspace that shows the call handler's main view.
    /// </summary>
    public class BraraFenSidePanelPlugin : SidePanelPlugin
    {
        public override Guid Id => BraraFenDefinition.BraraFenSidePanel;

        public override string Name => "Selrevel Call Handler";

        /// <summary>
        /// The getter builds a new list on each read, with one place only: the built-in Live
        /// workspace in its Normal state.
        /// </summary>
        public override List<SidePanelPlaceDefinition> SidePanelPlaceDefinitions => new List<SidePanelPlaceDefinition>
        {
            new SidePanelPlaceDefinition { WorkSpaceId = ClientControl.LiveBuildInWorkSpaceId, WorkSpaceStates = new List<WorkSpaceState> { WorkSpaceState.Normal } }
        };

        public override SidePanelWpfUserControl GenerateWpfUserControl() => new BraraFenSidePanelWpfUserControl();

        public override void Init() { }

        public override void Close() { }
    }

    public class BraraFenSidePanelWpfUserControl : SidePanelWpfUserControl
    {
        public BraraFenSidePanelWpfUserControl()
        {
            // Each control builds its own MainView, so every panel the host creates shows a
            // separate instance of the view.
            Content = new UIElements.MainView();
        }
    }
}
