/*
 * Wraps a VideoOS Platform Item as a selectable camera model. The object constructor stores the
 * item's FQID as JSON and its Name, then copies each public item property whose name matches one
 * on this class. IsSelected raises PropertyChanged so bound views can track selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using VideoOS.Platform;
using BraraFen.Tools;

namespace BraraFen.Models
{
    public class XProtectCamera : ConnectPro.Interfaces.ICamera, INotifyPropertyChanged
    {
        private bool _isSelected;


        public int Id { get; set; }
        public string FQID { get; set; }
        public string Name { get; set; }

        public ICollection<ConnectPro.Models.Device> AssociatedDevices { get; set; }
        /// <summary>
        /// Explicit interface implementation with its own storage: code using ICamera reads and
        /// writes this property, not the public DeviceCameras list below.
        /// </summary>
        ICollection<ConnectPro.Models.DeviceCamera> ConnectPro.Interfaces.ICamera.DeviceCameras { get; set; }
        public virtual ICollection<ConnectPro.Models.DeviceCamera> DeviceCameras { get; set; } = new List<ConnectPro.Models.DeviceCamera>();

        public XProtectCamera() { }

        public XProtectCamera(object item)
        {
            // A null item leaves every property at its default, with DeviceCameras still an empty
            // list.
            if (item == null)
                return;

            try
            {
                // If item is not an Item, the cast throws and the outer catch leaves the camera
                // unfilled.
                FQID = ObjectConverter.ConvertFQIDtoJSON(((Item)item).FQID);
                Name = ((Item)item).Name;

                Type itemType = item.GetType();
                Type cameraType = this.GetType();
                PropertyInfo[] properties = itemType.GetProperties();
                foreach (var itemProperty in properties)
                {
                    try
                    {
                        // Matching is by name only; if the value's type does not fit, SetValue
                        // throws, that property is skipped, and the loop continues.
                        PropertyInfo cameraProperty = cameraType.GetProperty(itemProperty.Name);

                        if (cameraProperty != null)
                        {
                            cameraProperty.SetValue(this, itemProperty.GetValue(item));
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }



}
