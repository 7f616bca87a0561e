/*
 * Reads the XProtect configuration tree through one shared instance and turns its camera items
 * into XProtectCamera objects. Cameras calls Items, which reads the configuration again on every
 * access. Items takes only the first top-level item and searches it recursively, so each read
 * returns a fresh list. Login settings are fetched lazily for the master site and can be replaced
 * through the setter.
 */
using ConnectPro.Models;
using BraraFen.Models;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Login;

namespace BraraFen.Tools
{
    public class XProtectController : Camera
    {
        private static XProtectController _xProtectController;
        private Configuration oInstance = VideoOS.Platform.Configuration.Instance;
        private List<Item> oItems;
        private LoginSettings _loginSettings;
        /// <summary>
        /// The instance is created on the first call and reused for every call after that.
        /// </summary>
        public static XProtectController GetInstance() {

            if (_xProtectController == null)
            {
                _xProtectController = new XProtectController();            
            }
            return _xProtectController;
        }

        public List<Item> Items
        {
            get
            {
                // An empty configuration list makes oItems[0] throw.
                oItems = oInstance.GetItems();
                return GetCameras(oItems[0]);
            }
        }

        public List<XProtectCamera> Cameras {

            get {
               return GetXProtectCameras(Items);
            }
        }

        public LoginSettings loginSettings{

            get {
                if (_loginSettings == null)
                    _loginSettings = LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite);
                return _loginSettings;
            }

            set {
                _loginSettings = value; 
            }
        }

        private List<Item> GetChildren(List<Item> oItem)
        {
            List<Item> Cameras = new List<Item>();


            foreach (Item item in oItem)
            {
                // Every item is searched whether or not it matched, so cameras under folders and
                // groups are found at any depth.
                if ((item.FQID.Kind == Kind.Camera) && (item.FQID.FolderType == FolderType.No))
                    Cameras.Add(item);

                Cameras.AddRange(GetChildren(item.GetChildren()));
            }

            return Cameras;
        }

        private List<Item> GetCameras(Item oItem)
        {
            List<Item> Cameras = new List<Item>();

            if ((oItem.FQID.Kind == Kind.Camera) && (oItem.FQID.FolderType == FolderType.No))
                Cameras.Add(oItem);

            // The root item is checked first, and its children are searched only when it reports
            // having any.
            if (oItem.HasChildren != VideoOS.Platform.HasChildren.No)
            {
                Cameras.AddRange(GetChildren(oItem.GetChildren()));
            }

            return Cameras;
        }

        private List<XProtectCamera> GetXProtectCameras(List<Item> Items)
        {
            List<XProtectCamera> Cameras = new List<XProtectCamera>();

            foreach (Item item in Items)
            {
                Cameras.Add(new XProtectCamera(item));
            }

            return Cameras;
        }
    }
}
