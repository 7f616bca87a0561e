// Stands in for the host's SDK (VideoOS.Platform): the environment, the item tree and the plug-in
// definition that the Smart Client loads. Only the members that the plug-in uses are here.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform
{
    public enum EnvironmentType { SmartClient, Administration, Service, Standalone }

    public enum FolderType { No, SystemDefined, UserDefined }

    public enum HasChildren { No, Yes }

    public static class Kind
    {
        public static readonly Guid Camera = new Guid("5135ba21-f1dc-4321-806a-6ce2017343c0");
    }

    /// <summary>Identifies an item: which kind it is, whether it is a folder, and its ids.</summary>
    public class FQID
    {
        public Guid ObjectId { get; set; }
        public Guid ParentId { get; set; }
        public Guid Kind { get; set; }
        public FolderType FolderType { get; set; }
    }

    public class Item
    {
        private readonly List<Item> _children = new List<Item>();

        public Item(FQID fqid, string name)
        {
            FQID = fqid;
            Name = name;
        }

        public FQID FQID { get; set; }
        public string Name { get; set; }
        public HasChildren HasChildren { get; set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        /// <summary>The item's children; the host adds to this list as it builds its tree.</summary>
        public virtual List<Item> GetChildren() => _children;
    }

    /// <summary>The host's configuration: the item tree it holds in memory.</summary>
    public class Configuration
    {
        private readonly List<Item> _items = new List<Item>();

        public static Configuration Instance { get; } = new Configuration();

        /// <summary>The top-level items; the host adds to this list as it builds its tree.</summary>
        public List<Item> GetItems() => _items;

        /// <summary>Searches the whole tree for the item with this id and kind; null when none.</summary>
        public Item GetItem(Guid id, Guid kind) => Find(_items, id, kind);

        private static Item Find(List<Item> items, Guid id, Guid kind)
        {
            foreach (var item in items)
            {
                if (item.FQID.ObjectId == id && item.FQID.Kind == kind)
                    return item;
                var found = Find(item.GetChildren(), id, kind);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class EnvironmentManager
    {
        public static EnvironmentManager Instance { get; } = new EnvironmentManager();

        /// <summary>Set by the host that loads the plug-ins.</summary>
        public EnvironmentType EnvironmentType { get; set; }

        public FQID MasterSite { get; set; }
    }

    public abstract class PluginDefinition
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();

        public virtual Guid SharedNodeId => Guid.Empty;
        public virtual string Manufacturer => "";
        public virtual string VersionString => "";
        public virtual System.Drawing.Image Icon => null;
        public virtual List<Admin.ItemNode> ItemNodes => new List<Admin.ItemNode>();
        public virtual List<Admin.SecurityAction> SecurityActions { get; set; } = new List<Admin.SecurityAction>();
        public virtual List<string> PluginDefinedMessageIds => new List<string>();
        public virtual System.Windows.Forms.UserControl GenerateUserControl() => null;
        public virtual bool UserControlFillEntirePanel => false;
        public virtual List<Background.BackgroundPlugin> BackgroundPlugins => new List<Background.BackgroundPlugin>();
        public virtual List<Client.ViewItemPlugin> ViewItemPlugins => new List<Client.ViewItemPlugin>();
        public virtual System.Collections.ObjectModel.Collection<Client.SettingsPanelPlugin> SettingsPanelPlugins => new System.Collections.ObjectModel.Collection<Client.SettingsPanelPlugin>();
        public virtual List<Client.SidePanelPlugin> SidePanelPlugins => new List<Client.SidePanelPlugin>();
        public virtual List<Client.WorkSpacePlugin> WorkSpacePlugins => new List<Client.WorkSpacePlugin>();
        public virtual List<Client.ViewItemToolbarPlugin> ViewItemToolbarPlugins => new List<Client.ViewItemToolbarPlugin>();
        public virtual List<Client.WorkSpaceToolbarPlugin> WorkSpaceToolbarPlugins => new List<Client.WorkSpaceToolbarPlugin>();
        public virtual List<Client.ViewLayout> ViewLayouts => new List<Client.ViewLayout>();
    }
}

namespace VideoOS.Platform.Admin
{
    public class ItemNode { }

    public class SecurityAction { }
}

namespace VideoOS.Platform.Background
{
    public abstract class BackgroundPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();

        /// <summary>The environments the host starts this plug-in in.</summary>
        public virtual List<EnvironmentType> TargetEnvironments => new List<EnvironmentType> { EnvironmentType.Service };
    }
}

namespace VideoOS.Platform.Login
{
    public class LoginSettings { }

    /// <summary>Sign-in is not rebuilt: the stand-in holds no login, so no site has settings.</summary>
    public static class LoginSettingsCache
    {
        public static LoginSettings GetLoginSettings(FQID fqid) => null;
    }
}
