/*
 * A WinForms help page that fills itself with one label of fixed text about what the call handler
 * shows, where its server settings are made and where devices are linked to cameras.
 */
using System.Windows.Forms;

namespace BraraFen.Admin
{
    /// <summary>
    /// The plug-in's help page in the host's tree.
    /// </summary>
    public class HelpPage : UserControl
    {
        public HelpPage()
        {
            // Dock Fill sizes the label to the whole page, and each \r\n\r\n pair puts one blank
            // line between the text's two paragraphs.
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = "Selrevel Connect Call Handler shows the intercom's calls, call queues, groups and devices, "
                    + "and the camera of the device in a call.\r\n\r\n"
                    + "Configure the Connect Pro server in the Smart Client: Settings > Selrevel Call Handler, "
                    + "or the Settings button of the call handler's view. Link devices to cameras on its Devices tab."
            });
        }
    }
}
