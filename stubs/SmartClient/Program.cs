// Stands in for the Smart Client: it does the host's part for the plug-in and no more. It sets the
// environment to Smart Client, fills the host's item tree with one site that holds a camera for each
// name given on the command line, loads the plug-in definition, starts its background plug-ins,
// shows the workspace's view item in a window and closes the plug-in on exit. It runs where WPF runs.
using System;
using System.Windows;
using VideoOS.Platform;

namespace SmartClient
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            var site = new Item(new FQID { ObjectId = Guid.NewGuid(), Kind = Guid.NewGuid() }, Environment.MachineName);
            foreach (var name in args)
                site.GetChildren().Add(new Item(new FQID { ObjectId = Guid.NewGuid(), ParentId = site.FQID.ObjectId, Kind = Kind.Camera }, name));
            site.HasChildren = args.Length > 0 ? HasChildren.Yes : HasChildren.No;
            Configuration.Instance.GetItems().Add(site);

            var app = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            var definition = new BraraFen.BraraFenDefinition();
            definition.Init();
            foreach (var backgroundPlugin in definition.BackgroundPlugins)
                backgroundPlugin.Init();

            var workSpace = definition.WorkSpacePlugins[0];
            workSpace.Init();
            var viewItem = definition.ViewItemPlugins[0].GenerateViewItemManager().GenerateViewItemWpfUserControl();
            viewItem.Init();
            app.Run(new Window { Title = workSpace.Name, Width = 800, Height = 600, Content = viewItem });

            viewItem.Close();
            workSpace.Close();
            foreach (var backgroundPlugin in definition.BackgroundPlugins)
                backgroundPlugin.Close();
            definition.Close();
        }
    }
}
