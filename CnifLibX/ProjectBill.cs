using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace CnifLibX
{
    /// <summary>
    /// Vendor and product texts read from the vendor-info file that the program names (its CnifPath
    /// setting). Without a file every lookup gives the caller's default and IsOem is false.
    /// </summary>
    public static class ProjectBill
    {
        private static Dictionary<string, string> _mainInfo = new Dictionary<string, string>();
        private static Dictionary<string, string> _charInfo = new Dictionary<string, string>();

        /// <summary>
        /// True when the vendor-info file marks the product as an OEM build; the program then hides
        /// the maker's name.
        /// </summary>
        public static bool IsOem { get; private set; }

        /// <summary>
        /// Reads the vendor-info file. A relative path is taken from the program folder. An empty
        /// path or a missing file clears what an earlier call loaded, so the defaults apply again.
        /// </summary>
        public static void Load(string path)
        {
            var mainInfo = new Dictionary<string, string>();
            var charInfo = new Dictionary<string, string>();
            var isOem = false;
            if (!string.IsNullOrEmpty(path))
            {
                var fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
                if (File.Exists(fullPath))
                {
                    ProjectBillFile file;
                    using (var stream = File.OpenRead(fullPath))
                    {
                        file = (ProjectBillFile)new XmlSerializer(typeof(ProjectBillFile)).Deserialize(stream);
                    }
                    foreach (var item in file.MainInfo)
                        mainInfo[item.Key] = item.Value;
                    foreach (var item in file.CharInfo)
                        charInfo[item.Key] = item.Value;
                    isOem = file.IsOem;
                }
            }
            _mainInfo = mainInfo;
            _charInfo = charInfo;
            IsOem = isOem;
        }

        /// <summary>
        /// Short texts such as the name, phone number and web address.
        /// </summary>
        public static string GetMainInfo(string key, string defaultValue = null)
        {
            return _mainInfo.TryGetValue(key, out var value) ? value : defaultValue ?? string.Empty;
        }

        /// <summary>
        /// Long texts such as descriptions, image paths and hints.
        /// </summary>
        public static string GetCharInfo(string key, string defaultValue)
        {
            return _charInfo.TryGetValue(key, out var value) ? value : defaultValue;
        }
    }

    /// <summary>
    /// Layout of the vendor-info file:
    /// <code>
    /// &lt;ProjectBill IsOem="false"&gt;
    ///   &lt;MainInfo&gt;&lt;Item Key="SoftwareName"&gt;...&lt;/Item&gt;&lt;/MainInfo&gt;
    ///   &lt;CharInfo&gt;&lt;Item Key="Description"&gt;...&lt;/Item&gt;&lt;/CharInfo&gt;
    /// &lt;/ProjectBill&gt;
    /// </code>
    /// </summary>
    [XmlRoot("ProjectBill")]
    public class ProjectBillFile
    {
        [XmlAttribute]
        public bool IsOem { get; set; }

        [XmlArray("MainInfo")]
        [XmlArrayItem("Item")]
        public List<ProjectBillItem> MainInfo { get; set; } = new List<ProjectBillItem>();

        [XmlArray("CharInfo")]
        [XmlArrayItem("Item")]
        public List<ProjectBillItem> CharInfo { get; set; } = new List<ProjectBillItem>();
    }

    public class ProjectBillItem
    {
        [XmlAttribute]
        public string Key { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
