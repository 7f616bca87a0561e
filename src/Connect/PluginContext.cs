using System;
using System.IO;
using BraraFen.Models;
using ConnectPro.Models;
using Microsoft.EntityFrameworkCore;

namespace BraraFen.Connect
{
    /// <summary>
    /// The plug-in's local database: the configuration of each machine, the intercom devices, the
    /// host's cameras, the links between them and the exception log. One SQLite file per machine.
    /// </summary>
    public class PluginContext : DbContext
    {
        public static readonly string DatabasePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Selrevel", "CallHandler.db");

        public PluginContext() { }

        public PluginContext(DbContextOptions<PluginContext> options) : base(options) { }

        public DbSet<ConnectPro.Configuration> Configuration { get; set; }
        public DbSet<Device> Devices { get; set; }
        public DbSet<XProtectCamera> XProtectCameras { get; set; }
        public DbSet<DeviceCamera> DeviceCamera { get; set; }
        public DbSet<ExceptionLog> ExceptionLogs { get; set; }

        /// <summary>
        /// Creates the database and its schema when they are missing.
        /// </summary>
        public void InitializeDatabase()
        {
            var directory = Path.GetDirectoryName(Database.GetDbConnection().DataSource);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            Database.EnsureCreated();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
                optionsBuilder.UseSqlite("Data Source=" + DatabasePath);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The camera lists that the device and the camera keep in memory are not stored.
            modelBuilder.Entity<Device>().Ignore(d => d.Cameras);
            modelBuilder.Entity<XProtectCamera>().Ignore(c => c.AssociatedDevices);
            // A link's camera is typed by the SDK's camera interface; here it is always an XProtectCamera.
            modelBuilder.Entity<DeviceCamera>()
                .HasOne(typeof(XProtectCamera), nameof(ConnectPro.Models.DeviceCamera.Camera))
                .WithMany(nameof(XProtectCamera.DeviceCameras))
                .HasForeignKey(nameof(ConnectPro.Models.DeviceCamera.CameraId));
        }
    }
}
