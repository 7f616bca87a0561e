using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;

namespace BraraFen
{
    /// <summary>
    /// Contains the MIP plug-in definition items specific for this plug-in
    /// </summary>
    public class BraraFenDefinition : VideoOS.Platform.PluginDefinition
    {
        /// <summary>
        /// The plugin's identification, this should be a static value.
        /// </summary>
        internal static System.Guid BraraFenPluginId = new System.Guid("72c47b80-0caa-4306-a16b-29af0b761d87");
        /// <summary>
        /// These GUIDs identify plugin parts to the MIP platform. Changing one makes saved
        /// references to that part stop resolving.
        /// </summary>
        internal static System.Guid BraraFenKind = new System.Guid("13f75f87-2e5a-437c-abb2-d421361807b7");
        internal static System.Guid BraraFenSidePanel = new System.Guid("cda7365d-5974-4aae-a649-e69abc601b41");
        internal static System.Guid BraraFenViewItemPlugin = new System.Guid("0d6458a3-92e9-481e-909f-8d396cf4047b");
        internal static System.Guid BraraFenSettingsPanel = new System.Guid("413b19f1-9fec-4375-813f-420d8f255b5a");
        internal static System.Guid BraraFenBackgroundPlugin = new System.Guid("beab3f38-b021-4f9e-9c78-877b89348034");
        internal static System.Guid BraraFenWorkSpacePluginId = new System.Guid("05f42e85-8677-4d04-badf-37f38545138f");
        internal static System.Guid BraraFenWorkSpaceViewItemPluginId = new System.Guid("dbc0a5cc-9ec8-42c7-8924-9cd0581cbbb9");
        internal static System.Guid BraraFenTabPluginId = new System.Guid("57ffdc04-f57a-4cc5-bb5a-14908e5f2502");
        internal static System.Guid BraraFenViewLayoutId = new System.Guid("d48e6683-ddff-40e3-a997-714bcdce95ee");
        /// <summary>
        /// These two are Guid.Empty, so the toolbar plugin ids are all zeros.
        /// </summary>
        internal static System.Guid BraraFenWorkSpaceToolbarPluginId = new System.Guid();
        internal static System.Guid BraraFenViewItemToolbarPluginId = new System.Guid();

        private static System.Drawing.Image _treeNodeImage = Properties.Resources.SelrevelLogo;
        private static System.Drawing.Image _topTreeNodeImage = Properties.Resources.Server;
        private System.Collections.Generic.List<BackgroundPlugin> _backgroundPlugins = new System.Collections.Generic.List<BackgroundPlugin>();
        private System.Collections.ObjectModel.Collection<VideoOS.Platform.Client.SettingsPanelPlugin> _settingsPanelPlugins = new System.Collections.ObjectModel.Collection<VideoOS.Platform.Client.SettingsPanelPlugin>();
        private List<VideoOS.Platform.Client.ViewItemPlugin> _viewItemPlugins = new System.Collections.Generic.List<VideoOS.Platform.Client.ViewItemPlugin>();
        private System.Collections.Generic.List<ItemNode> _itemNodes = new System.Collections.Generic.List<ItemNode>();
        private System.Collections.Generic.List<VideoOS.Platform.Client.SidePanelPlugin> _sidePanelPlugins = new List<VideoOS.Platform.Client.SidePanelPlugin>();
        private System.Collections.Generic.List<string> _messageIdStrings = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<VideoOS.Platform.Admin.SecurityAction> _securityActions = new System.Collections.Generic.List<VideoOS.Platform.Admin.SecurityAction>();
        private System.Collections.Generic.List<VideoOS.Platform.Client.WorkSpacePlugin> _workSpacePlugins = new List<VideoOS.Platform.Client.WorkSpacePlugin>();
        private System.Collections.Generic.List<VideoOS.Platform.Client.ViewItemToolbarPlugin> _viewItemToolbarPlugins = new System.Collections.Generic.List<VideoOS.Platform.Client.ViewItemToolbarPlugin>();
        private System.Collections.Generic.List<VideoOS.Platform.Client.WorkSpaceToolbarPlugin> _workSpaceToolbarPlugins = new System.Collections.Generic.List<VideoOS.Platform.Client.WorkSpaceToolbarPlugin>();
        /// <summary>
        /// The view layout is created with the field, not in Init, and Close does not clear it. It
        /// stays registered while the definition exists.
        /// </summary>
        System.Collections.Generic.List<VideoOS.Platform.Client.ViewLayout> _viewLayouts = new System.Collections.Generic.List<VideoOS.Platform.Client.ViewLayout>() {
            new Client.BraraFenViewLayout()
        };

        private System.Windows.Forms.UserControl _treeNodeInfoUserControl;

       

        /// <summary>
        /// Image used for the plugin's tree nodes.
        /// </summary>
        internal static System.Drawing.Image TreeNodeImage
        {
            get { return _treeNodeImage; }
        }


        /// <summary>
        /// Gets a collection of definitions of "Background task" plug-ins.
        /// </summary>
        /// <value>The background plugins.</value>
        public override System.Collections.Generic.List<VideoOS.Platform.Background.BackgroundPlugin> BackgroundPlugins
        {
            get { return _backgroundPlugins; }
        }

        /// <summary>
        /// Most MIP plugin classes implement ***Definition classes which returns instances of plugins providing 
        /// specific functions in the system.
        /// 
        /// Examples of plugin classes are:
        /// - ...BackgroundPlugin - running always as a background thread (started from the Init method above).
        /// </summary>
        public override void Init()
        {
            // Called once when environment is loaded

            // Client plugins are only loaded in Client environment

            // Populate all client plugin definitions

            if (VideoOS.Platform.EnvironmentManager.Instance.EnvironmentType == VideoOS.Platform.EnvironmentType.SmartClient)
            {
                // Client-only plugins are built only in the Smart Client environment. In other
                // environments these lists stay empty.
                _workSpacePlugins.Add(new Client.BraraFenWorkSpacePlugin());
                _sidePanelPlugins.Add(new Client.BraraFenSidePanelPlugin());
                _viewItemPlugins.Add(new Client.BraraFenViewItemPlugin());
                _viewItemToolbarPlugins.Add(new Client.BraraFenViewItemToolbarPlugin());
                _workSpaceToolbarPlugins.Add(new Client.BraraFenWorkSpaceToolbarPlugin());
                _settingsPanelPlugins.Add(new Client.BraraFenSettingsPanelPlugin());
            }

            // Background Plugin implementation running always as a background thread when the EnvironmentManager has been loaded.
            _backgroundPlugins.Add(new Background.BraraFenBackgroundPlugin());
        }

        /// <summary>
        /// Packages may loaded and un-loaded dynamically during the lifetime of the application. This extra loading and un-loading
        /// needs to clean up.
        /// </summary>
        public override void Close()
        {
            // The lists are cleared so that a later Init, after the package is reloaded, does not
            // add the same plugins twice.
            _itemNodes.Clear();
            _sidePanelPlugins.Clear();
            _viewItemPlugins.Clear();
            _settingsPanelPlugins.Clear();
            _backgroundPlugins.Clear();
            _workSpacePlugins.Clear();
            _viewItemToolbarPlugins.Clear();
            _workSpaceToolbarPlugins.Clear();
        }


        /// <summary>
        /// Custom message identifications may be defined in a plugin administration and the OnMessageTask method will
        /// receive these. Then the custom message will have a direct identification so that the MIP plugin can work
        /// directly with these.
        /// </summary>
        /// <value>The plugin defined message ids.</value>
        public override System.Collections.Generic.List<string> PluginDefinedMessageIds
        {
            get { return _messageIdStrings; }
        }

        /// <summary>
        /// All Plugin defined security capabilities should be defined in the PluginDefinition
        /// </summary>
        public override System.Collections.Generic.List<SecurityAction> SecurityActions
        {
            get { return _securityActions; }
            // The setter does nothing, so assigned values are thrown away. The list can only be
            // changed through the getter.
            set { }
        }
        #region Public available properties

        /// <summary>
        /// A unique id for the plugin definition - it must match what is placed in a config file
        /// </summary>
        public override System.Guid Id
        {
            get { return BraraFenPluginId; }
        }

        /// <summary>
        /// Get the Guid (if any) for the plugin we want to share our ItemNode with - normally this should simply be 
        /// the None Guid (Guid.Empty) since sharing ItemNodes across different plugins is not often used.
        /// </summary>
        public override System.Guid SharedNodeId
        {
            get { return System.Guid.Empty; }
        }

        /// <summary>
        /// The name to be displayed in the admin and client environment - if there is more than 1 plugin available
        /// </summary>
        public override string Name
        {
            get { return "Selrevel Connect Call Handler"; }
        }

        /// <summary>
        /// The manufacturer name to be displayed in the admin and client environment - if there is more than 1 plugin available
        /// </summary>
        public override string Manufacturer
        {
            get { return "Selrevel"; }
        }

        /// <summary>
        /// The version is fixed in code and is not read from the assembly.
        /// </summary>
        public override string VersionString { get { return "3.0.8.0"; } }

        /// <summary>
        /// Get the icon for the plugins (used when displaying all plugin icons at once)
        /// </summary>
        public override System.Drawing.Image Icon
        {
            get { return _topTreeNodeImage; }
        }

        /// <summary>
        /// Get a list of the Itemnodes representing the plugin.
        /// </summary>
        public override System.Collections.Generic.List<ItemNode> ItemNodes
        {
            get { return _itemNodes; }
        }

        /// <summary>
        /// Get user control representing the plugins
        /// </summary>
        public override System.Windows.Forms.UserControl GenerateUserControl()
        {
            // A new help page is created on every call, and the field keeps only the newest one.
            _treeNodeInfoUserControl = new Admin.HelpPage();
            return _treeNodeInfoUserControl;
        }

        /// <summary>
        /// Return true if you want the user control to fill up the entire panel in the display
        /// </summary>
        public override bool UserControlFillEntirePanel
        {
            get { return false; }
        }



        /// <summary>
        /// Return a list of ViewItemPlugins added to your plugin for use in the smart client application
        /// </summary>
        /// <value>The view item plugins.</value>
        public override System.Collections.Generic.List<VideoOS.Platform.Client.ViewItemPlugin> ViewItemPlugins
        {
            get { return _viewItemPlugins; }
        }

        /// <summary>
        /// Gets a collection of definitions of "Settings panel" plug-ins.
        /// </summary>
        /// <value>The settings panel plugins.</value>
        public override System.Collections.ObjectModel.Collection<VideoOS.Platform.Client.SettingsPanelPlugin> SettingsPanelPlugins
        {
            get { return _settingsPanelPlugins; }
        }

        /// <summary>
        /// Gets a collection of definitions of "Side panel" plug-ins.
        /// </summary>
        /// <value>The side panel plugins.</value>
        public override System.Collections.Generic.List<VideoOS.Platform.Client.SidePanelPlugin> SidePanelPlugins
        {
            get { return _sidePanelPlugins; }
        }

        /// <summary>
        /// Gets a collection of definitions of "Work space" plug-ins.
        /// </summary>
        /// <value>The WorkSpace plugins.</value>
        public override System.Collections.Generic.List<VideoOS.Platform.Client.WorkSpacePlugin> WorkSpacePlugins
        {
            get { return _workSpacePlugins; }
        }

        /// <summary>
        /// Gets a collection of definitions of "ViewItem toolbar" plug-ins.
        /// </summary>
        /// <value>The view item toolbar plugins.</value>
        public override System.Collections.Generic.List<VideoOS.Platform.Client.ViewItemToolbarPlugin> ViewItemToolbarPlugins
        {
            get { return _viewItemToolbarPlugins; }
        }

        /// <summary>
        /// Gets a collection of definitions of "Workspace toolbar" plug-ins.
        /// </summary>
        /// <value>The work space toolbar plugins.</value>
        public override System.Collections.Generic.List<VideoOS.Platform.Client.WorkSpaceToolbarPlugin> WorkSpaceToolbarPlugins
        {
            get { return _workSpaceToolbarPlugins; }
        }

        /// <summary>
        /// Gets a collection of definitions of view layouts to be supported by the plug-in.
        /// </summary>
        /// <value>The view layouts.</value>
        public override System.Collections.Generic.List<VideoOS.Platform.Client.ViewLayout> ViewLayouts
        {
            get { return _viewLayouts; }
        }
        #endregion

    }
}
