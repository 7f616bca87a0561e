// Stands in for the Connect Pro SDK's models: the intercom server's devices, groups, calls, queue
// legs and audio messages, as the plug-in reads and stores them.
using System.Collections.Generic;
using System.ComponentModel;
using ConnectPro.Enums;
using ConnectPro.Interfaces;

namespace ConnectPro.Enums
{
    public enum CallState { IDLE, INIT, QUEUED, RINGING, FORWARDING, ACTIVE, OFFLINE, InAlarmQueue, WaitToSwitchWindow, Active }
}

namespace ConnectPro.Interfaces
{
    /// <summary>A camera of any video system that can be linked to an intercom device.</summary>
    public interface ICamera
    {
        string FQID { get; set; }
        ICollection<Models.DeviceCamera> DeviceCameras { get; set; }
    }
}

namespace ConnectPro.Models
{
    /// <summary>The base of a video system's camera source.</summary>
    public abstract class Camera { }

    public class Device
    {
        public int DeviceId { get; set; }
        public string dirno { get; set; }
        public string name { get; set; }
        public string location { get; set; }
        public string device_ip { get; set; }
        public string device_type { get; set; }
        public int NodeNumber { get; set; }
        public CallState DeviceState { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public ICollection<DeviceCamera> DeviceCameras { get; set; } = new List<DeviceCamera>();
        /// <summary>The cameras linked to this device, kept in memory only.</summary>
        public ICollection<ICamera> Cameras { get; set; } = new List<ICamera>();
    }

    /// <summary>Links a device to a camera.</summary>
    public class DeviceCamera
    {
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public Device Device { get; set; }
        public int CameraId { get; set; }
        public ICamera Camera { get; set; }
    }

    public class Group : INotifyPropertyChanged
    {
        private bool _isBussy;
        private string _brodcastedMessageName;

        public string Dirno { get; set; }
        public string DisplayName { get; set; }

        public bool IsBussy
        {
            get => _isBussy;
            set { _isBussy = value; OnPropertyChanged(nameof(IsBussy)); }
        }

        public string BrodcastedMessageName
        {
            get => _brodcastedMessageName;
            set { _brodcastedMessageName = value; OnPropertyChanged(nameof(BrodcastedMessageName)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class AudioMessage : INotifyPropertyChanged
    {
        private bool _isPlaying;

        public string Dirno { get; set; }
        public string FileName { get; set; }

        public bool IsPlaying
        {
            get => _isPlaying;
            set { _isPlaying = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsPlaying))); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>One call in the server's call table.</summary>
    public class CallElement
    {
        public int CallId { get; set; }
        public string FromDirno { get; set; }
        public string ToDirno { get; set; }
        public string ToDirnoCurrent { get; set; }
        public CallState CallState { get; set; }
    }

    /// <summary>A call waiting in a queue: the queue's number, the caller's number and its priority.</summary>
    public class QueueLeg
    {
        public int call_id { get; set; }
        public string dirno { get; set; }
        public string from_dirno { get; set; }
        public int priority { get; set; }
    }
}
