// Stands in for the host's SDK (VideoOS.Platform.Client): the Smart Client's plug-in types and its
// video viewer. The host that creates and shows these is the Smart Client, which is not rebuilt.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;

namespace VideoOS.Platform.Client
{
    /// <summary>
    /// Abstract plug-in bases for the client host: most declare an Id, a name, and Init and Close
    /// for the host to call, and hand out WPF controls or per-window instances through Generate
    /// methods. Where a base supplies a default, it is null or an empty list, so a plug-in that
    /// overrides nothing shows no control. The viewer and layout classes keep only enough state to
    /// show a camera's name and to reject a bad layout index.
    /// </summary>
    public enum WorkSpaceState { Normal }

    public static class ClientControl
    {
        public static readonly Guid LiveBuildInWorkSpaceId = new Guid("6b1e2bb0-6ae8-4d7c-9d4f-3ee9d2b4f1a1");
    }

    public abstract class ViewItemPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract ViewItemManager GenerateViewItemManager();
    }

    public abstract class ViewItemManager
    {
        protected ViewItemManager(string type) { }

        public virtual ViewItemWpfUserControl GenerateViewItemWpfUserControl() => null;
    }

    public class ViewItemWpfUserControl : UserControl
    {
        public virtual void Init() { }
        public virtual void Close() { }
    }

    public class SidePanelPlaceDefinition
    {
        public Guid WorkSpaceId { get; set; }
        public List<WorkSpaceState> WorkSpaceStates { get; set; }
    }

    public abstract class SidePanelPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public virtual SidePanelWpfUserControl GenerateWpfUserControl() => null;
        public virtual List<SidePanelPlaceDefinition> SidePanelPlaceDefinitions => new List<SidePanelPlaceDefinition>();
    }

    public class SidePanelWpfUserControl : UserControl { }

    public abstract class SettingsPanelPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Title { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract UserControl GenerateUserControl();
        public abstract bool TrySaveChanges(out string errorMessage);
    }

    /// <summary>A view and its layout. The host fills the areas; the stand-in only checks the index.</summary>
    public class ViewAndLayoutItem
    {
        public static readonly Guid CameraBuiltinId = new Guid("9c8d9e02-3f3c-4d5a-b6d4-8f9f6fa8b1e0");

        public string Name { get; set; }
        public Rectangle[] Layout { get; set; } = new Rectangle[0];

        public void InsertViewItemPlugin(int index, ViewItemPlugin viewItemPlugin, Dictionary<string, string> properties)
        {
            if (index < 0 || index >= Layout.Length)
                throw new ArgumentOutOfRangeException(nameof(index));
        }
    }

    public abstract class WorkSpacePlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public ViewAndLayoutItem ViewAndLayoutItem { get; } = new ViewAndLayoutItem();
    }

    public class ViewItemToolbarPlaceDefinition
    {
        public List<Guid> ViewItemIds { get; set; } = new List<Guid>();
    }

    public abstract class ViewItemToolbarPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract ViewItemToolbarPluginInstance GenerateViewItemToolbarPluginInstance();
        public ViewItemToolbarPlaceDefinition ViewItemToolbarPlaceDefinition { get; } = new ViewItemToolbarPlaceDefinition();
    }

    public abstract class ViewItemToolbarPluginInstance
    {
        public string Title { get; set; }
        public abstract void Init(Item viewItemInstance, Item window);
        public abstract void Activate();
        public abstract void Close();
    }

    public abstract class WorkSpaceToolbarPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract WorkSpaceToolbarPluginInstance GenerateWorkSpaceToolbarPluginInstance();
    }

    public abstract class WorkSpaceToolbarPluginInstance
    {
        public string Title { get; set; }
        public abstract void Init(Item window);
        public abstract void Activate();
        public abstract void Close();
    }

    public abstract class ViewLayout
    {
        public abstract Guid Id { get; }
        public abstract string DisplayName { get; }
        public abstract Rectangle[] Rectangles { get; }
    }

    /// <summary>
    /// Stands in for the host's video renderer: it shows which camera is connected, by name where
    /// the host's tree holds it, else by id, and clears on Disconnect.
    /// </summary>
    public class ImageViewerWpfControl : UserControl
    {
        private bool _initialized;

        public FQID CameraFQID { get; set; }

        public void Initialize() => _initialized = CameraFQID != null;

        public void Connect()
        {
            if (!_initialized)
                return;
            var camera = Configuration.Instance.GetItem(CameraFQID.ObjectId, CameraFQID.Kind);
            Content = new TextBlock { Text = camera != null ? camera.Name : CameraFQID.ObjectId.ToString() };
        }

        public void Disconnect()
        {
            _initialized = false;
            Content = null;
        }
    }
}
