/*
 * Adds JSON conversion of XProtect FQID values with Newtonsoft.Json on top of the inherited
 * ConnectPro object converter.
 */
using VideoOS.Platform;
using Newtonsoft.Json;

namespace BraraFen.Tools
{
    public class ObjectConverter : ConnectPro.Tools.ObjectConverter
    {
        public static FQID ConvertToFQID(string json) {
            return JsonConvert.DeserializeObject<FQID>(json);
        }

        public static string ConvertFQIDtoJSON(FQID fqid)
        {
            return JsonConvert.SerializeObject(fqid);
        }
    }
}
