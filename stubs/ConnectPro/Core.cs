// Stands in for the Connect Pro SDK's core and its intercom server. The server commands other
// machines and is not rebuilt: its state (devices, groups, calls, queues, audio messages) is held
// in memory, filled by whoever hosts the plug-in, and no network connection is opened.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ConnectPro.Enums;
using ConnectPro.Models;

namespace ConnectPro
{
    public class Configuration
    {
        public int Id { get; set; }
        public string ServerAddr { get; set; }
        public string Port { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string MachineName { get; set; }
        public string Realm { get; set; }
        public string OperatorDirNo { get; set; }
    }

    /// <summary>Public delegate fields, so that the SDK's users may raise them too.</summary>
    public class Events
    {
        public EventHandler<Configuration> OnConfigurationChanged;
        public EventHandler OnDeviceListChange;
        public EventHandler OnDeviceRetrievalEnd;
        public EventHandler<bool> CallHandlerPopupRequested;
        public EventHandler<Exception> OnExceptionThrown;
        public EventHandler OnActiveCallListValueChange;
        public EventHandler OnCallQueueListValueChange;
        public EventHandler<string> OnOperatorDirNoChange;
        public EventHandler<bool> OnConnectionChanged;
        public EventHandler OnGroupsListChange;
        public EventHandler<object> OnGroupsMsgUpdate;
        public EventHandler<bool> OnAudioMessagesChange;
        public EventHandler OnActiveVideoFeedChange;
        public EventHandler<object> OnManualVideoFeedChange;
    }

    public class Collection
    {
        public List<Device> RegisteredDevices { get; } = new List<Device>();
        public List<Group> Groups { get; } = new List<Group>();
        public List<Device> ActiveCalls { get; } = new List<Device>();
        public List<QueueLeg> CallQueue { get; } = new List<QueueLeg>();
        public List<AudioMessage> AudioMessages { get; } = new List<AudioMessage>();
    }

    public class Core
    {
        public Core()
        {
            CallHandler = new CallHandler(this);
            DeviceHandler = new DeviceHandler(this);
            BroadcastingHandler = new BroadcastingHandler(this);
            ConnectionHandler = new ConnectionHandler(this);
        }

        public Configuration Configuration { get; set; } = new Configuration();
        public Events Events { get; } = new Events();
        public Collection Collection { get; } = new Collection();
        public CallHandler CallHandler { get; }
        public DeviceHandler DeviceHandler { get; }
        public BroadcastingHandler BroadcastingHandler { get; }
        public ConnectionHandler ConnectionHandler { get; }

        public void Start() => ConnectionHandler.Recconect();
    }

    public class ConnectionHandler
    {
        private readonly Core _core;

        public ConnectionHandler(Core core) => _core = core;

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Connected when the configuration names a server, a user name and a password; once
        /// connected, the server's device list counts as retrieved.
        /// </summary>
        public Task Recconect()
        {
            var configuration = _core.Configuration;
            IsConnected = !string.IsNullOrEmpty(configuration.ServerAddr)
                && !string.IsNullOrEmpty(configuration.UserName)
                && !string.IsNullOrEmpty(configuration.Password);
            _core.Events.OnConnectionChanged?.Invoke(this, IsConnected);
            if (IsConnected)
                _core.Events.OnDeviceRetrievalEnd?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(IsConnected);
        }
    }

    public class CallHandler
    {
        private readonly Core _core;
        // The server's call table.
        private readonly List<CallElement> _calls = new List<CallElement>();
        private int _lastCallId;

        public CallHandler(Core core) => _core = core;

        /// <summary>A "setup" records a call from one number to another; an auto-answered call is active at once.</summary>
        public Task<bool> PostCall(string from, string dest, string mode, bool shouldAutoAnswer)
        {
            if (mode != "setup")
                return Task.FromResult(false);
            lock (_calls)
            {
                _calls.Add(new CallElement
                {
                    CallId = ++_lastCallId,
                    FromDirno = from,
                    ToDirno = dest,
                    ToDirnoCurrent = dest,
                    CallState = shouldAutoAnswer ? CallState.Active : CallState.RINGING
                });
            }
            return Task.FromResult(true);
        }

        /// <summary>The call table, or only the calls from or to a directory number when one is given.</summary>
        public Task<List<CallElement>> GetAllCals(string dirno = null)
        {
            lock (_calls)
            {
                return Task.FromResult(_calls.Where(c => string.IsNullOrEmpty(dirno)
                    || c.FromDirno == dirno || c.ToDirno == dirno || c.ToDirnoCurrent == dirno).ToList());
            }
        }

        public Task<bool> DeleteCall(int callId)
        {
            lock (_calls)
            {
                return Task.FromResult(_calls.RemoveAll(c => c.CallId == callId) > 0);
            }
        }

        /// <summary>The legs of the calls that wait in a queue; each filter that is not empty must match.</summary>
        public List<QueueLeg> GetAllQueues(string dirno, string fromDirno, string priority, string callId)
        {
            lock (_calls)
            {
                return _calls
                    .Where(c => c.CallState == CallState.InAlarmQueue || c.CallState == CallState.WaitToSwitchWindow)
                    .Select(c => new QueueLeg { call_id = c.CallId, dirno = c.ToDirnoCurrent, from_dirno = c.FromDirno })
                    .Where(l => (string.IsNullOrEmpty(dirno) || l.dirno == dirno)
                        && (string.IsNullOrEmpty(fromDirno) || l.from_dirno == fromDirno)
                        && (string.IsNullOrEmpty(priority) || l.priority.ToString() == priority)
                        && (string.IsNullOrEmpty(callId) || l.call_id.ToString() == callId))
                    .ToList();
            }
        }

        public Task AddToActiveCalls(Device device)
        {
            if (!_core.Collection.ActiveCalls.Contains(device))
                _core.Collection.ActiveCalls.Add(device);
            _core.Events.OnActiveCallListValueChange?.Invoke(this, EventArgs.Empty);
            _core.Events.OnActiveVideoFeedChange?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task AddToQueuedCalls(QueueLeg leg)
        {
            if (!_core.Collection.CallQueue.Any(l => l.call_id == leg.call_id))
                _core.Collection.CallQueue.Add(leg);
            _core.Events.OnCallQueueListValueChange?.Invoke(this, EventArgs.Empty);
            _core.Events.OnActiveVideoFeedChange?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public void RemoveFromActiveCall(Device device)
        {
            _core.Collection.ActiveCalls.Remove(device);
            _core.Events.OnActiveCallListValueChange?.Invoke(this, EventArgs.Empty);
            _core.Events.OnActiveVideoFeedChange?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DeviceHandler
    {
        private readonly Core _core;

        public DeviceHandler(Core core) => _core = core;

        /// <summary>Presses or releases a key on a device; only a registered number with a key and an edge takes it.</summary>
        public bool SimulateKeyPress(string dirno, string key, string edge)
        {
            return !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(edge)
                && _core.Collection.RegisteredDevices.Any(d => d.dirno == dirno);
        }
    }

    public class BroadcastingHandler
    {
        private readonly Core _core;

        public BroadcastingHandler(Core core) => _core = core;

        public void PlayAudioMessage(AudioMessage message, string dirno, string mode)
        {
            message.IsPlaying = true;
            _core.Events.OnAudioMessagesChange?.Invoke(message, true);
        }

        public void StopAudioMessage(AudioMessage message)
        {
            message.IsPlaying = false;
            _core.Events.OnAudioMessagesChange?.Invoke(message, false);
        }
    }
}
