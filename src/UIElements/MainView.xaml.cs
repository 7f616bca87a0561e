/*
 * Hosts the plugin's main panel: it initializes the database, loads the first stored configuration
 * into the core and shows operator and connection status. Core events for operator number and
 * connection changes update the labels on the UI thread. Connection changes are also forwarded
 * through OnConnectionChange to the settings window once it has been opened. The settings window
 * is created on first use and reused afterwards, and selecting or clicking the device list tab
 * reloads its devices.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.Remoting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Label = System.Windows.Controls.Label;
using System.Media;
using System.IO;
using BraraFen.Connect;

namespace BraraFen.UIElements
{
    public partial class MainView : System.Windows.Controls.UserControl
    {

        private Window _configurationWindow;
       

        /// <summary>
        /// Assigned only when the settings content is created, replacing any earlier delegate; it
        /// stays null until the settings window is first opened.
        /// </summary>
        public EventHandler<bool> OnConnectionChange;
        private TextToSpeech tts = new TextToSpeech();
        

        

        System.Media.SoundPlayer soundPlayerConnected;

        public MainView()
        {
            // The database is initialized before the configuration query below reads from it.
            CoreHandler.Context.InitializeDatabase();

            InitializeComponent();

            CoreHandler.Core.Events.OnOperatorDirNoChange += HandleOperatorDirNoChange;

            CoreHandler.Core.Events.OnConnectionChanged += HandleConnectionChange_Client;

            soundPlayerConnected = new System.Media.SoundPlayer(BraraFen.Properties.Resources.Connection);

            // Only the first stored configuration row is used; with none, Core.Configuration keeps
            // whatever it already held and no change event is raised.
            if (CoreHandler.Context.Configuration.FirstOrDefault() != null)
            {
                CoreHandler.Core.Configuration = CoreHandler.Context.Configuration.FirstOrDefault();

                CoreHandler.Core.Events.OnConfigurationChanged?.Invoke(this, CoreHandler.Core.Configuration);
            }

            if (CoreHandler.Core.ConnectionHandler.IsConnected)
            {
                this.lblOperator.Content = "Operator: " + CoreHandler.Core.Configuration.OperatorDirNo;
                this.lblConnectionStatus.Text = "Connected to " + CoreHandler.Core.Configuration.ServerAddr;
                this.lblConnectionStatus.Foreground = Brushes.LightGray;

            }
            else
            {
                this.lblOperator.Content = "Operator: " + CoreHandler.Core.Configuration.OperatorDirNo;
                this.lblConnectionStatus.Text = "Not Connected!";
                this.lblConnectionStatus.Foreground = Brushes.Red;
#pragma warning disable CS4014
                // Reconnection is attempted only when both a user name and a password are stored,
                // and its task is not awaited, so the constructor returns while it runs.
                if (!string.IsNullOrEmpty(CoreHandler.Core.Configuration.Password) && !string.IsNullOrEmpty(CoreHandler.Core.Configuration.UserName)) CoreHandler.Core.ConnectionHandler.Recconect();



#pragma warning restore CS4014
            }


        }


        private void btnOpenConfig_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window is built once and kept; later clicks reuse it and only show or
                // activate it.
                if (_configurationWindow == null)
                {

                    string currentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    string parentDirectory = Path.Combine(currentDirectory, "..");
                    string mipplugins = Path.Combine(parentDirectory, "MIPPlugins");
                    // The icon path is resolved from the application's base directory, one level
                    // up, under MIPPlugins.
                    string filePath = Path.Combine(mipplugins, "Selrevel Audio\\Resources\\Images\\SelrevelLogo.ico");
                    var iconUri = new Uri(filePath, UriKind.RelativeOrAbsolute);

                    _configurationWindow = new Window()
                    {
                        Width = 400,
                        Height = 450,
                        Padding = new Thickness(10),
                        Title = "Call Handler Settings",
                        Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri),
                        BorderThickness = new Thickness(1, 0, 1, 1),
                        BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFD600")),
                        WindowStartupLocation = WindowStartupLocation.CenterScreen

                    };
                }

                    // Content is created once per window, so the Closing handler and
                    // OnConnectionChange are hooked up only the first time.
                    if (_configurationWindow.Content == null)
                    {

                        ConfigurationWindow content = new ConfigurationWindow(_configurationWindow);

                        _configurationWindow.Content = content;
                        _configurationWindow.Closing += content.HandleClosing;
                        OnConnectionChange = content.HandleConnectionChange;
                    }

                    if (!_configurationWindow.IsVisible)
                        _configurationWindow.Show();

                    // Activate brings an already visible window to the front.
                    _configurationWindow.Activate();
                
            }
            catch(Exception ex)
            {
                
                // An exception while building or showing the window, such as one from loading the
                // icon, is reported through OnExceptionThrown instead of leaving the click
                // handler.
                CoreHandler.Core.Events.OnExceptionThrown?.Invoke(this, ex);
            }
        }

        private void HandleOperatorDirNoChange(object sender, string operatorDirNo)
        {
            this.Dispatcher.BeginInvoke(new Action(() => {

                // The text is read from Core.Configuration, not from the event argument.
                this.lblOperator.Content = "Operator: " + CoreHandler.Core.Configuration.OperatorDirNo;
          
            }));

        }

        private void HandleConnectionChange_Client(object sender, bool isConnected)
        {
            this.Dispatcher.BeginInvoke(new Action(() => {

                // The settings window hears about the change before the labels here are updated.
                OnConnectionChange?.Invoke(this, isConnected);

                if (isConnected == true)
                {

                    this.lblConnectionStatus.Text = "Connected to " + CoreHandler.Core.Configuration.ServerAddr;
                    this.lblConnectionStatus.Foreground = Brushes.LightGray;

                    try
                    {
                        // Stopping first makes each connect start the sound from the beginning.
                        soundPlayerConnected.Stop();
                        soundPlayerConnected.Play();
                    }
                    catch (Exception ex)
                    {

                        CoreHandler.Core.Events.OnExceptionThrown.Invoke(this, ex);
                    }
                }
                else
                {
                    this.lblConnectionStatus.Text = "Not Connected!";
                    this.lblConnectionStatus.Foreground = Brushes.Red;
                }
            }));
        }


        private void TabControl_SelectionOrMouseDown(object sender, EventArgs e)
        {

            // SelectionChanged and MouseDown share this logic, so the device list reloads both
            // when its tab becomes selected and when the tab control is clicked while that tab is
            // selected.
            if (sender is TabControl)
            {
                var selectedTab = (sender as TabControl).SelectedItem as TabItem;
                if (selectedTab != null && selectedTab == this.DeviceListTab)
                {
                    this.ucDeviceList.LoadDevices();
                }
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionOrMouseDown(sender, e);
        }

        private void TabControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TabControl_SelectionOrMouseDown(sender, e);
        }
    }
}
