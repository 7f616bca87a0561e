/*
 * Offers the call handler's main view as a view item. The plug-in makes a manager, the manager
 * makes a WPF control, and that control builds a new MainView. The workspace plug-in in this
 * program inserts this plug-in into its layout.
 */
using System;
using VideoOS.Platform.Client;

namespace BraraFen.Client
{
    /// <summary>
    /// A view item that shows the call handler's main view.
    /// </summary>
    public class BraraFenViewItemPlugin : ViewItemPlugin
    {
        public override Guid Id => BraraFenDefinition.BraraFenViewItemPlugin;

        public override string Name => "Selrevel Call Handler";

        public override ViewItemManager GenerateViewItemManager() => new BraraFenViewItemManager();

        public override void Init() { }

        public override void Close() { }
    }

    public class BraraFenViewItemManager : ViewItemManager
    {
        public BraraFenViewItemManager() : base("BraraFenViewItemManager") { }

        public override ViewItemWpfUserControl GenerateViewItemWpfUserControl() => new BraraFenViewItemWpfUserControl();
    }

    public class BraraFenViewItemWpfUserControl : ViewItemWpfUserControl
    {
        public BraraFenViewItemWpfUserControl()
        {
            // Each view item builds its own MainView, so two view items of this kind show two
            // separate views.
            Content = new UIElements.MainView();
        }
    }
}
