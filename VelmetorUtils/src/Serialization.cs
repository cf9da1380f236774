using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Velmetor.Utils
{
    public static class Serialization
    {
        public static string SerializeObjectToXML(object obj)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(obj.GetType()).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static string SerializeObjectToJSON(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
