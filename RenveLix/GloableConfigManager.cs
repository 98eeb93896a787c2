using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using CnifLibX.Tools;

namespace RenveLix
{
    /// <summary>
    /// The settings kept in GloableConfig.xml beside the program. The file is written with the
    /// defaults when it is missing, and SaveConfig writes the current values back.
    /// </summary>
    [XmlRoot("GloableConfig")]
    public class GloableConfigManager
    {
        public const string ConfigFileName = "GloableConfig.xml";

        private static readonly Lazy<GloableConfigManager> _instance = new Lazy<GloableConfigManager>(LoadConfig);

        public static GloableConfigManager Instance => _instance.Value;

        public string GsdFileName { get; set; } = "AIOBox.gsdx";

        /// <summary>
        /// The vendor-info file, empty when there is none; a relative path is taken from the program folder.
        /// </summary>
        public string CnifPath { get; set; } = string.Empty;

        public string CurrentLanguage { get; set; } = "zh-CN";

        public string Accent { get; set; } = "Blue";

        /// <summary>
        /// The scan dialog sends its scan, light and network commands to this address on UDP port 8967.
        /// </summary>
        public string BroadcastAddress { get; set; } = "255.255.255.255";

        /// <summary>
        /// The online-update window's admin (Ctrl+O x3) and super-admin (Ctrl+D x5) passwords, kept as
        /// their SHA-256 in hex so that the file does not show them and a new hash here changes them.
        /// </summary>
        public string AdminPasswordHash { get; set; } = "C574F256B65200EE6D9618953DA3C41F8C27ADE746DFB7D88F0E9C52909BB1CD";

        public string SuperAdminPasswordHash { get; set; } = "FDE98F75E66787DA78AF308912AD119E64B9C61C789557F1DBB12673D2EF8BF6";

        /// <summary>
        /// Ends in a separator so that a file name can be appended.
        /// </summary>
        [XmlIgnore]
        public string GsdDir => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GSD") + Path.DirectorySeparatorChar;

        [XmlIgnore]
        public List<string> GsdFiles
        {
            get
            {
                if (!Directory.Exists(GsdDir))
                {
                    return new List<string>();
                }
                return Directory.GetFiles(GsdDir).Select(Path.GetFileName).OrderBy(f => f).ToList();
            }
        }

        [XmlIgnore]
        public string LanguageDir => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages") + Path.DirectorySeparatorChar;

        [XmlIgnore]
        public List<AioLanguage> Languages
        {
            get
            {
                return ReadLanguageFiles()
                    .Select(f => new AioLanguage { Language = f.Language, LanguageName = f.LanguageName })
                    .ToList();
            }
        }

        /// <summary>
        /// Empty when no file gives CurrentLanguage, so every text falls back to its default.
        /// </summary>
        public IDictionary<string, string> LoadLanguageTable()
        {
            var table = new Dictionary<string, string>();
            var file = ReadLanguageFiles().FirstOrDefault(f => f.Language == CurrentLanguage);
            if (file != null)
            {
                foreach (var text in file.Texts)
                {
                    table[text.Key] = text.Value ?? string.Empty;
                }
            }
            return table;
        }

        public static bool IsPassword(string password, string hash)
        {
            using (var sha = SHA256.Create())
            {
                byte[] digest = sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty));
                return ByteToolsHelper.ByteArrayToHexString(digest).Equals(hash, StringComparison.OrdinalIgnoreCase);
            }
        }

        public static void SaveConfig()
        {
            WriteConfig(Instance);
        }

        private static string ConfigFilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName);

        private static GloableConfigManager LoadConfig()
        {
            if (!File.Exists(ConfigFilePath))
            {
                var config = new GloableConfigManager();
                WriteConfig(config);
                return config;
            }
            using (var stream = File.OpenRead(ConfigFilePath))
            {
                return (GloableConfigManager)new XmlSerializer(typeof(GloableConfigManager)).Deserialize(stream);
            }
        }

        private static void WriteConfig(GloableConfigManager config)
        {
            using (var stream = File.Create(ConfigFilePath))
            {
                new XmlSerializer(typeof(GloableConfigManager)).Serialize(stream, config);
            }
        }

        private List<AioLanguageFile> ReadLanguageFiles()
        {
            var files = new List<AioLanguageFile>();
            if (!Directory.Exists(LanguageDir))
            {
                return files;
            }
            var serializer = new XmlSerializer(typeof(AioLanguageFile));
            foreach (var path in Directory.GetFiles(LanguageDir, "*.xml").OrderBy(p => p))
            {
                using (var stream = File.OpenRead(path))
                {
                    files.Add((AioLanguageFile)serializer.Deserialize(stream));
                }
            }
            return files;
        }
    }

    public class AioLanguage
    {
        public string Language { get; set; }

        public string LanguageName { get; set; }
    }

    /// <summary>
    /// Layout of a language file:
    /// <code>
    /// &lt;LanguageFile Language="zh-CN" LanguageName="简体中文"&gt;
    ///   &lt;Text Key="MainMenuFile"&gt;文件&lt;/Text&gt;
    /// &lt;/LanguageFile&gt;
    /// </code>
    /// </summary>
    [XmlRoot("LanguageFile")]
    public class AioLanguageFile
    {
        [XmlAttribute]
        public string Language { get; set; }

        [XmlAttribute]
        public string LanguageName { get; set; }

        [XmlElement("Text")]
        public List<AioLanguageText> Texts { get; set; } = new List<AioLanguageText>();
    }

    public class AioLanguageText
    {
        [XmlAttribute]
        public string Key { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
