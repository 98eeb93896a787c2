using System;
using System.IO;
using System.Xml.Serialization;

namespace CnifLibX.Tools
{
    public static class XmlSerializeHelper
    {
        /// <summary>
        /// 序列化 obj（按 type 的 XML 映射）为 XML 文本。
        /// </summary>
        public static string Serializer(Type type, object obj)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(type).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        /// <summary>
        /// The encoding named in the XML declaration is ignored, since the text is already decoded.
        /// </summary>
        public static T Deserialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
