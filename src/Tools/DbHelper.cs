/*
 * Keeps the database in step with the in-memory device collection and the cameras reported by
 * XProtect, and rebuilds each registered device's camera list from the stored device-camera pairs.
 * Every step works through the shared CoreHandler.Context. SyncDevices and SyncXProtectCameras
 * save their changes and rethrow on error. The association pass changes only in-memory lists, and
 * it and ClearDatabase report errors through the core exception event instead of throwing.
 */
using ConnectPro.Models;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using BraraFen.Models;

namespace BraraFen.Tools
{
    public class DbHelper
    {

        /// <summary>
        /// Order matters: SyncDevicesWithAssociatedCameras finds pair rows by DeviceId, which
        /// SyncDevices copies onto devices that are already stored.
        /// </summary>
        public void SyncData() {
            SyncDevices();
            SyncXProtectCameras();
            SyncDevicesWithAssociatedCameras();
        }
        public void SyncDevices()
        {
            try
            {
                // Snapshot of the stored devices, used below to work out which stored ids no
                // longer appear in memory.
                List<Device> dbDevices = CoreHandler.Context.Devices.Include(d => d.DeviceCameras).ThenInclude(dc => dc.Camera).ToList();
                List<Device> imDevices = CoreHandler.Core.Collection.RegisteredDevices.ToList();

                foreach (Device d in imDevices)
                {
                    // Devices are matched by dirno, not by id. A match copies the stored DeviceId
                    // and camera list onto the in-memory object; a device with no match is queued
                    // for insert.
                    var dbDevice = CoreHandler.Context.Devices.Where(x => x.dirno == d.dirno).FirstOrDefault();
                    if (dbDevice != null)
                    {
                        d.DeviceId = dbDevice.DeviceId;
                        d.Cameras = dbDevice.Cameras;
                    }
                    else {
                        CoreHandler.Context.Devices.Add(d);
                    }
                }

                // Example: stored ids 1, 2 and 3, with in-memory devices matched to 1 and 3, leave
                // only 2 in this list, and device 2 is removed.
                var dataToRemove = dbDevices.Select(x => x.DeviceId).Except(imDevices.Select(x => x.DeviceId)).ToList();
                foreach (var id in dataToRemove)
                {
                    Device device = dbDevices.First(x => x.DeviceId == id);
                    CoreHandler.Context.Devices.Remove(device);
                }
                CoreHandler.Context.SaveChanges();
            }
            catch (Exception e)
            {               
                throw e;
            }            
        }

        public static void SyncXProtectCameras()
        {
            try
            {
                List<XProtectCamera> dbCameras = CoreHandler.Context.XProtectCameras.ToList();
                List<XProtectCamera> imCameras = XProtectController.GetInstance().Cameras.ToList();

                // Remove Cameras that doesn't exist in imCameras
                var removedCameras = dbCameras.Where(db => !imCameras.Any(im => im.FQID == db.FQID)).ToList();
                CoreHandler.Context.XProtectCameras.RemoveRange(removedCameras);

                // Add Cameras that doesn't exist in dbCameras
                var addedCameras = imCameras.Where(im => !dbCameras.Any(db => db.FQID == im.FQID)).ToList();
                CoreHandler.Context.XProtectCameras.AddRange(addedCameras);

                // Sync Cameras that has difference in Name or IsSelected
                foreach (var imCamera in imCameras)
                {
                    // Only cameras that are already stored are updated in place, matched by FQID;
                    // new ones were queued for insert above.
                    var dbCamera = dbCameras.FirstOrDefault(db => db.FQID == imCamera.FQID);
                    if (dbCamera != null)
                    {
                        dbCamera.Name = imCamera.Name;
                        dbCamera.FQID = imCamera.FQID;
                        dbCamera.IsSelected = imCamera.IsSelected;
                    }
                }

                 // Stored rows that share an FQID are reduced to the first row of each group and
                 // the rest are deleted. For example, three rows with one FQID leave one row.
                 var distinctItems = dbCameras
                 .GroupBy(c => c.FQID)
                 .Select(g => g.First()) 
                 .ToList();

                removedCameras = dbCameras.Except(distinctItems).ToList();
                CoreHandler.Context.XProtectCameras.RemoveRange(removedCameras);
                CoreHandler.Context.SaveChanges();
            }
            catch (Exception e)
            {                
                throw e;
            }            
        }

        public void SyncDevicesWithAssociatedCameras()
        {
            try
            {
                // All pair rows are read once and then filtered per device in memory. Nothing in
                // this method is saved to the database.
                var deviceCameraUpdatePairs = CoreHandler.Context.DeviceCamera.ToList();
                foreach (var device in CoreHandler.Core.Collection.RegisteredDevices)
                {
                    var deviceCameraPairs = deviceCameraUpdatePairs.Where(x => x.DeviceId == device.DeviceId).ToList();

                    foreach (var deviceCamera in deviceCameraPairs)
                    {
                        // Adds stored cameras that are missing from the device's list, matched by
                        // FQID. It then drops listed cameras that no stored pair names, so the
                        // list ends up matching the pairs.
                        if (!device.Cameras.Any(x => x.FQID == deviceCamera.Camera.FQID))
                        {
                            device.Cameras.Add(deviceCamera.Camera);
                        }
                    }

                    var camerasToRemove = device.Cameras.Where(camera => !deviceCameraPairs.Any(x => x.Camera.FQID == camera.FQID)).ToList();
                    foreach (var camera in camerasToRemove)
                    {
                        device.Cameras.Remove(camera);
                    }
                }
            }
            catch (Exception e)
            {
                CoreHandler.Core.Events.OnExceptionThrown?.Invoke(this, e);
            }
        }


        public void ClearDatabase() {
            try {

                // Every tracked entity is detached first, so the removals below work on freshly
                // loaded rows instead of instances the context already holds.
                foreach (var entry in CoreHandler.Context.ChangeTracker.Entries().ToList())
                {
                    entry.State = EntityState.Detached;
                }

                // Pair rows and devices are removed in the same SaveChanges, so no pair is left
                // pointing at a deleted device. Camera rows are kept.
                var allDeviceCameraPairs = CoreHandler.Context.DeviceCamera.ToList();
                CoreHandler.Context.DeviceCamera.RemoveRange(allDeviceCameraPairs);

                var allDevices = CoreHandler.Context.Devices.ToList();
                CoreHandler.Context.Devices.RemoveRange(allDevices);

                CoreHandler.Context.SaveChanges();

            }
            catch (Exception e) {
                CoreHandler.Core.Events.OnExceptionThrown?.Invoke(this, e);
            }
        }
    }
}
