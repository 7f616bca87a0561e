using System;
using System.Windows.Controls;
using VideoOS.Platform.Client;

namespace BraraFen.Client
{
    /// <summary>
    /// A panel in the Smart Client's settings with the call handler's configuration. The panel
    /// saves with its own button, so the host's save has nothing left to do.
    /// </summary>
    public class BraraFenSettingsPanelPlugin : SettingsPanelPlugin
    {
        public override Guid Id => BraraFenDefinition.BraraFenSettingsPanel;

        public override string Title => "Selrevel Call Handler";

        public override UserControl GenerateUserControl() => new UIElements.ConfigurationWindow(null);

        public override bool TrySaveChanges(out string errorMessage)
        {
            errorMessage = null;
            return true;
        }

        public override void Init() { }

        public override void Close() { }
    }
}
