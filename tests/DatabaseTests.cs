/*
 * Checks that PluginContext stores and reads back devices with their linked cameras, and
 * per-machine configuration rows, in a SQLite file under a fresh temporary folder. Each test
 * writes with one context and reads with a second, so the read goes to the file rather than to
 * objects the first context already tracks. Dispose deletes the folder afterwards.
 */
using System;
using System.IO;
using System.Linq;
using BraraFen.Connect;
using BraraFen.Models;
using ConnectPro.Models;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace BraraFen.Tests
{
    public class DatabaseTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        private PluginContext NewContext() => new PluginContext(new DbContextOptionsBuilder<PluginContext>()
            .UseSqlite("Data Source=" + Path.Combine(_folder, "plugin.db")).Options);

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void ADeviceIsReadBackWithItsLinkedCamera()
        {
            using (var context = NewContext())
            {
                context.InitializeDatabase();
                var camera = new XProtectCamera { FQID = "{\"ObjectId\":\"1\"}", Name = "Gate" };
                var device = new Device { dirno = "101", name = "Gate intercom" };
                // Adding only the link row also inserts the new device and camera it points to,
                // because EF Core adds the whole graph reachable from an added entity.
                context.DeviceCamera.Add(new DeviceCamera { Device = device, Camera = camera });
                context.SaveChanges();
            }

            using (var context = NewContext())
            {
                var device = context.Devices.Include(d => d.DeviceCameras).ThenInclude(dc => dc.Camera).Single();

                Assert.Equal("101", device.dirno);
                Assert.Equal("Gate", ((XProtectCamera)device.DeviceCameras.Single().Camera).Name);
            }
        }

        [Fact]
        public void TheConfigurationRowOfThisMachineIsFound()
        {
            using (var context = NewContext())
            {
                context.InitializeDatabase();
                context.Configuration.Add(new ConnectPro.Configuration { MachineName = "other", ServerAddr = "other-server" });
                context.Configuration.Add(new ConnectPro.Configuration { MachineName = Environment.MachineName, ServerAddr = "intercom" });
                context.SaveChanges();
            }

            using (var context = NewContext())
            {
                // Of the two rows, only the second has this machine's name, so ServerAddr reads
                // intercom.
                var configuration = context.Configuration.Where(x => x.MachineName == Environment.MachineName).FirstOrDefault();

                Assert.Equal("intercom", configuration.ServerAddr);
            }
        }
    }
}
