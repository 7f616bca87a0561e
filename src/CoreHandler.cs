/*
 * Keeps one lazily built Core for the whole process, loading this machine's configuration row from
 * the plugin database, and attaches a handler instance to its device, popup and exception events.
 * Device list events merge the server's registered devices into the Devices table under a lock and
 * then run the helper's sync. Popup requests build one call-handler window on its own dispatcher
 * and then show or hide it. Closing that window only hides it and reconciles the local active and
 * queued call lists with the server's calls. Exceptions from these paths are written as rows in
 * the exception log through a separate context.
 */
using ConnectPro;
using ConnectPro.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using VideoOS.Platform;
using ConnectPro.Models;
using System.Media;
using System.Windows.Media.Imaging;
using Events = ConnectPro.Events;
using ConnectPro.Tools;
using BraraFen.UIElements;
using BraraFen.Client;
using VideoOS.Platform.Client;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Drawing;
using VideoOS.Platform.Admin;
using System.Xml.Linq;

namespace BraraFen
{
    public class CoreHandler : IDisposable
    {
        public CoreHandler() { }

        #region DB Declarations
        /// <summary>
        /// Guards only the swap and lazy creation of the shared context inside the Context
        /// property, not the queries and saves made through it.
        /// </summary>
        private static readonly object _contextLock = new object();
        #region Context
        public static Connect.PluginContext _context = new Connect.PluginContext();
        /// <summary>
        /// The getter rebuilds the context when it has been set to null. The setter disposes the
        /// current context before storing the new value, so any reference taken earlier points at a
        /// disposed context afterwards.
        /// </summary>
        public static Connect.PluginContext Context
        {
            get
            {
                lock (_contextLock)
                {
                    if (_context == null)
                    {
                        _context = new Connect.PluginContext();
                    }

                    return _context;
                }
            }
            set
            {
                lock (_contextLock)
                {
                    if (_context != null)
                    {
                        _context.Dispose();
                    }
                    _context = value;
                }
            }
        }
        #endregion

        private Tools.DbHelper dbHelper = new Tools.DbHelper();
        private object dbContextLock = new object();

        /// <summary>
        /// Set by Dispose; SyncDeviceDatabase checks it inside its lock and returns without
        /// touching the database once it is set.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// A lock for each handler instance, so a list-change event and a retrieval-end event for
        /// the same handler cannot merge devices at the same time.
        /// </summary>
        private object _lockObj = new object();

        #endregion

        #region private variables 

        /// <summary>
        /// Process-wide Core, built on the first read of Core; assigning null through the setter
        /// makes the next read build, start and wire a new one.
        /// </summary>
        private static Core core = null;


        #region Member variable
        private DateTime LastDBSync = DateTime.MinValue;
        /// <summary>
        /// Created on the thread that constructs the handler, which fixes the dispatcher that
        /// HandlePopupRequest posts to; its content is built on the first request.
        /// </summary>
        private Window _popupWindow = new Window();
        #endregion

        #endregion
        #region public properties
        /// <summary>
        /// The first read picks the configuration row whose MachineName equals this computer's
        /// name. With no such row it falls back to a default configuration with empty credentials,
        /// which is not added to the context.
        /// </summary>
        public static Core Core
        {
            get
            {
                if (core == null)
                {
                    // This instance receives every Core event subscribed below and is referenced
                    // only through those subscriptions.
                    var handler = new CoreHandler();

                    if (Context.Configuration.Where(x => x.MachineName == Environment.MachineName).FirstOrDefault() != null)
                    {
                        core = new Core
                        {
                            Configuration = Context.Configuration.Where(x => x.MachineName == Environment.MachineName).FirstOrDefault()
                        };
                        // The password is stored encrypted in the database and decrypted only on
                        // the in-memory copy. The plain text is made the original value too and
                        // marked unmodified, so a later SaveChanges on this context leaves the
                        // stored value encrypted.
                        core.Configuration.Password = ConnectPro.Tools.Cryptography.Decrypt(core.Configuration.Password);
                        var password = Context.Entry(core.Configuration).Property(x => x.Password);
                        password.OriginalValue = core.Configuration.Password;
                        password.IsModified = false;
                        // Raised only when a stored row was found; the default-configuration path
                        // raises no change event.
                        core.Events.OnConfigurationChanged?.Invoke(handler, core.Configuration);
                    }
                    else
                    {
                        core = new Core();

                        core.Configuration = new ConnectPro.Configuration()
                        {
                            ServerAddr = "192.168.1.5",
                            Port = "8086",
                            UserName = "",
                            Password = "",
                            MachineName = Environment.MachineName,
                            Realm = ""
                        };
                    }

                    // Started before the handlers below are attached, so events raised during
                    // Start do not reach them.
                    core.Start();

                    core.Events.OnDeviceListChange += handler.HandleDeviceListChange;
                    core.Events.OnDeviceRetrievalEnd += handler.HandleDeviceRetrievalEnd;
                    core.Events.CallHandlerPopupRequested += handler.HandlePopupRequest;
                    core.Events.OnExceptionThrown += handler.LogException;

                }

                return core;
            }
            set => core = value;
        }
        #endregion

        public static Connect.PluginContext GetNewContext() => new Connect.PluginContext();

        #region Event Handlers

        /// <summary>
        /// A change to the server's device list triggers a full merge into the database.
        /// </summary>
        private void HandleDeviceListChange(object sender, EventArgs e)
        {
            SyncDeviceDatabase();
        }


        /// <summary>
        /// The end of a device retrieval runs the same full merge.
        /// </summary>
        private void HandleDeviceRetrievalEnd(object sender, EventArgs e)
        {
            SyncDeviceDatabase();
        }

        // Syncs the device database with the registered devices on the Connect server
        private void SyncDeviceDatabase()
        {
            try
            {
                lock (_lockObj)
                {
                    if (Context != null)
                    {
                        if (_disposed)
                            return;

                        // Loads the whole Devices table once. Each server device is matched
                        // against this list by device_ip, and the first row with that address
                        // wins.
                        var dbDevices = Context.Devices.ToList();

                        foreach (var apiDevice in core.Collection.RegisteredDevices)
                        {
                            var dbDevice = dbDevices.FirstOrDefault(d => d.device_ip == apiDevice.device_ip);

                            if (dbDevice != null)
                            {
                                // Identity and credentials flow from the database onto the server
                                // object, so values kept locally survive each sync.
                                apiDevice.DeviceId = dbDevice.DeviceId;
                                apiDevice.Username = dbDevice.Username;
                                apiDevice.Password = dbDevice.Password;

                                // dbDevice was found by an equal device_ip, so the first operand
                                // is true and every matched row gets the server's fields copied.
                                var canUpdate = dbDevice.device_ip == apiDevice.device_ip || dbDevice.device_ip == apiDevice.device_ip && dbDevice.name == apiDevice.name && dbDevice.dirno == apiDevice.dirno;

                                if (canUpdate)
                                {
                                    dbDevice.NodeNumber = apiDevice.NodeNumber;
                                    dbDevice.device_ip = apiDevice.device_ip;
                                    dbDevice.dirno = apiDevice.dirno;
                                    dbDevice.location = apiDevice.location;
                                    dbDevice.name = apiDevice.name;
                                    dbDevice.DeviceState = apiDevice.DeviceState;
                                    dbDevice.device_type = apiDevice.device_type;
                                }
                            }
                            else
                            {
                                // A server device with no row at its address is inserted as is,
                                // and that same object is now tracked by the context.
                                Context.Devices.Add(apiDevice);
                            }
                        }

                        // Saved once after the loop, so the inserts and updates of one sync are
                        // written together. If the save throws, the helper sync is skipped and the
                        // error goes to the exception event.
                        Context.SaveChanges();
                        dbHelper.SyncData();
                    }
                }
            }
            catch (Exception e)
            {
                core.Events.OnExceptionThrown?.Invoke(this, e);
            }
        }


        #region Pop up Methods

        public void HandlePopupRequest(object sender, bool openPopup)
        {
            // BeginInvoke queues the work on the window's dispatcher and returns at once, so
            // callers on other threads never touch the window directly and get no exception from
            // it.
            _popupWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only the first request sets size, title, icon, content and the closing hook;
                // later requests reuse the same window.
                if (_popupWindow.Content == null)
                {
                    Uri imageUri = new Uri("pack://application:,,,/MilestoneXProtectMIPCallHandler;component/Resources/Images/SelrevelLogo.ico", UriKind.RelativeOrAbsolute);
                    _popupWindow.Width = 500d;
                    _popupWindow.Height = 700d;
                    _popupWindow.Title = "Selrevel Call Handler";
                    _popupWindow.ResizeMode = ResizeMode.NoResize;
                    _popupWindow.Icon = BitmapFrame.Create(imageUri);
                    if (_popupWindow.Content == null)
                    {
                        _popupWindow.Content = new UIElements.PopupView();
                        // Attached once together with the content, so closing always becomes
                        // hide-and-reconcile instead of destroying the window.
                        _popupWindow.Closing += OverridePopupClosingMethod;
                        _popupWindow.Topmost = true;
                    }
                }
                try
                {
                    if (openPopup)
                    {
                        if (!_popupWindow.IsVisible)
                            _popupWindow.Show();
                    }
                    else
                    {
                        // A hide request is ignored while any call remains; for example, one
                        // queued call and no active calls keep the window visible.
                        if (core.Collection.ActiveCalls.Count == 0 && core.Collection.CallQueue.Count == 0)
                        {
                            _popupWindow.Hide();
                        }
                    }

                }
                catch (Exception ex)
                {
                    core.Events.OnExceptionThrown?.Invoke(this, ex);
                }
            }));
        }

        /// <summary>
        /// Cancels the close and starts an async pass that reconciles the local call lists with the
        /// server's list of calls; a failure of that pass is reported through the exception event.
        /// The window is hidden straight away only if both lists were already empty. The
        /// background pass does not wait for that check.
        /// </summary>
        private void OverridePopupClosingMethod(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;

            Task.Run(async () =>
            {

                // Fetches the server's current calls before any pruning; if this throws, the whole
                // pass stops and the fault handler below reports it.
                var callElements = await Core.CallHandler.GetAllCals();

                foreach (var call in Core.Collection.ActiveCalls.ToList())
                {
                    // An active call stays when some server call has its dirno as caller
                    // (FromDirno) or as current callee (ToDirnoCurrent). Otherwise it is removed
                    // and the change event is raised once per removal.
                    if (!callElements.Any(x => x.FromDirno == call.dirno || x.ToDirnoCurrent == call.dirno))
                    {
                        Core.CallHandler.RemoveFromActiveCall(call);
                        Core.Events.OnActiveCallListValueChange?.Invoke(this, EventArgs.Empty);
                    }
                }

                foreach (var call in Core.Collection.CallQueue.ToList())
                {
                    // Queued calls are kept when their dirno matches a server caller or their
                    // from_dirno matches a server call's current callee.
                    if (!callElements.Any(x => x.FromDirno == call.dirno || x.ToDirnoCurrent == call.from_dirno))
                    {
                        Core.Collection.CallQueue.Remove(call);
                        Core.Events.OnCallQueueListValueChange?.Invoke(this, EventArgs.Empty);
                    }

                }

                // After pruning, every server call is offered back by state. Each device lookup
                // takes the first registered device with that dirno, or null.
                foreach (var element in callElements)
                {
                    var fromDevice = Core.Collection.RegisteredDevices.FirstOrDefault(x => x.dirno == element.FromDirno);
                    var toDevice = Core.Collection.RegisteredDevices.FirstOrDefault(x => x.dirno == element.ToDirno);
                    var toCurrentDevice = Core.Collection.RegisteredDevices.FirstOrDefault(x => x.dirno == element.ToDirnoCurrent);
                    var operatorDevice = Core.Collection.RegisteredDevices.FirstOrDefault(x => x.dirno == Core.Configuration.OperatorDirNo);

                    switch (element.CallState)
                    {
                        case CallState.InAlarmQueue:
                        case CallState.WaitToSwitchWindow:
                            {
                                // Looks up the queue leg by call id alone, with the other filters
                                // empty, and passes the first result, or null if there is none.
                                var leg = Core.CallHandler.GetAllQueues("", "", "", element.CallId.ToString()).FirstOrDefault();
                                await Core.CallHandler.AddToQueuedCalls(leg);
                            }
                            break;

                        case CallState.Active:
                            {
                                // With no registered operator device there is no side to add from.
                                if (operatorDevice == null)
                                    break;

                                // Example: the operator is 100 and a call runs 200 to 300 with
                                // current target 100. If 300 is not registered, toDevice is null,
                                // the current target matches and 200 is added. If 300 were the
                                // operator, 200 is added. If 200 were the operator, 300 is added.
                                if (toDevice == null)
                                {
                                    if (toCurrentDevice?.dirno == operatorDevice.dirno)
                                    {
                                        await Core.CallHandler.AddToActiveCalls(fromDevice);
                                    }
                                }
                                else if (toDevice.dirno == operatorDevice.dirno)
                                {
                                    await Core.CallHandler.AddToActiveCalls(fromDevice);
                                }
                                else if (fromDevice?.dirno == operatorDevice.dirno)
                                {
                                    await Core.CallHandler.AddToActiveCalls(toDevice);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }).ContinueWith(t => Core.Events.OnExceptionThrown?.Invoke(this, t.Exception), TaskContinuationOptions.OnlyOnFaulted);

            // Evaluated right after the task is started, on the closing thread, against the lists
            // as they stand before reconciliation.
            if (Core.Collection.ActiveCalls.Count == 0 && Core.Collection.CallQueue.Count == 0)
                ((Window)sender).Visibility = Visibility.Hidden;
        }

        #endregion
        /// <summary>
        /// The new row is written at once through a context of its own, so rows that a failed save
        /// left on the shared context cannot hold it back. Any failure is swallowed so that logging
        /// can never throw back into the code raising the event.
        /// </summary>
        private void LogException(object sender, Exception exception)
        {
            try
            {
                using (var context = GetNewContext())
                {
                    context.ExceptionLogs.Add(new ExceptionLog()
                    {

                        Sender = sender.ToString(),
                        Message = exception.ToString(),
                        Type = "Exception"
                    });
                    context.SaveChanges();
                }
            }
            catch
            {
            }
        }

        #endregion
        /// <summary>
        /// Only sets the flag. Handlers stay subscribed to Core events and the shared context stays
        /// open, so later device events still arrive, but the sync returns early.
        /// </summary>
        public void Dispose() => _disposed = true;
    }
}
