/*
 * Edits this machine's call handler settings. The constructor fills the fields from the core's
 * in-memory configuration. Save writes them to this machine's row in the plug-in database, makes
 * that row the core's configuration and raises the change events. It then clears stored data when
 * the server changed and reconnects. HandleClosing hides the parent window given at construction;
 * the settings panel passes null.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BraraFen.UIElements
{
    /// <summary>
    /// The call handler's settings: the Connect Pro server and the operator of this machine.
    /// </summary>
    public partial class ConfigurationWindow : UserControl
    {
        private Window _parent;

        public ConfigurationWindow(Window parent)
        {
            InitializeComponent();
            _parent = parent;

            // The core's configuration holds the password in plain text, as Save leaves it, so the
            // password box shows it unchanged.
            var configuration = CoreHandler.Core.Configuration;
            txtServerAddr.Text = configuration.ServerAddr;
            txtPort.Text = configuration.Port;
            txtUserName.Text = configuration.UserName;
            txtPassword.Password = configuration.Password;
            txtRealm.Text = configuration.Realm;
            txtOperatorDirNo.Text = configuration.OperatorDirNo;
            // HandleConnectionChange has the shape of the core's EventHandler<bool> connection
            // event; here it is called once to show the state when the control is built.
            HandleConnectionChange(this, CoreHandler.Core.ConnectionHandler.IsConnected);
        }

        public void HandleConnectionChange(object sender, bool isConnected)
        {
            lblConnectionState.Text = isConnected ? "Connected" : "Not Connected!";
            lblConnectionState.Foreground = isConnected ? Brushes.Green : Brushes.Red;
        }

        /// <summary>
        /// The window is only hidden, since the main view shows the same one again.
        /// </summary>
        public void HandleClosing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps the window and the values typed into it alive for the
            // next time it is shown.
            e.Cancel = true;
            _parent.Hide();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Only the server address is required; the port, user name, password, realm and
            // operator number may be empty.
            if (string.IsNullOrWhiteSpace(txtServerAddr.Text))
            {
                MessageBox.Show("Enter the server address.", "Call Handler Settings");
                return;
            }

            try
            {
                var core = CoreHandler.Core;
                // Both comparisons read the core's configuration before it is replaced below, so
                // they compare old values with the typed ones.
                bool serverChanged = core.Configuration.ServerAddr != txtServerAddr.Text;
                bool operatorChanged = core.Configuration.OperatorDirNo != txtOperatorDirNo.Text;

                // Configuration rows are keyed by machine name: the first row for this machine is
                // updated, or a new one is added when none exists.
                var configuration = CoreHandler.Context.Configuration.FirstOrDefault(x => x.MachineName == Environment.MachineName);
                if (configuration == null)
                {
                    configuration = new ConnectPro.Configuration { MachineName = Environment.MachineName };
                    CoreHandler.Context.Configuration.Add(configuration);
                }
                configuration.ServerAddr = txtServerAddr.Text;
                configuration.Port = txtPort.Text;
                configuration.UserName = txtUserName.Text;
                // Only the encrypted password is written by the SaveChanges below.
                configuration.Password = ConnectPro.Tools.Cryptography.Encrypt(txtPassword.Password);
                configuration.Realm = txtRealm.Text;
                configuration.OperatorDirNo = txtOperatorDirNo.Text;
                CoreHandler.Context.SaveChanges();

                // As in CoreHandler.Core: the plain password is kept in memory as the unmodified
                // original value, so a later save on this context leaves the stored one encrypted.
                configuration.Password = txtPassword.Password;
                var password = CoreHandler.Context.Entry(configuration).Property(x => x.Password);
                password.OriginalValue = configuration.Password;
                password.IsModified = false;
                // The core now shares the tracked entity itself, so later changes to
                // core.Configuration change the context's row.
                core.Configuration = configuration;

                // The configuration event is raised on every save; the operator event only when
                // the operator number text differs from the old one.
                core.Events.OnConfigurationChanged?.Invoke(this, configuration);
                if (operatorChanged)
                    core.Events.OnOperatorDirNoChange?.Invoke(this, configuration.OperatorDirNo);
                // The stored data is cleared only when the address text differs; a change of port,
                // user or realm alone does not clear it.
                if (serverChanged)
                    new Tools.DbHelper().ClearDatabase();
                // The check sees the plain password restored above. The reconnect's task is not
                // awaited, so Save returns without waiting for it.
                if (!string.IsNullOrEmpty(configuration.UserName) && !string.IsNullOrEmpty(configuration.Password))
                    core.ConnectionHandler.Recconect();
            }
            catch (Exception ex)
            {
                // Failures from the database, the events' handlers or the clearing go to the
                // core's exception event, and the fields keep what was typed.
                CoreHandler.Core.Events.OnExceptionThrown?.Invoke(this, ex);
            }
        }
    }
}
