using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveLix.Model
{
    /// <summary>
    /// The project file (.apj): each project, board and module with its name, module id ("0x" and eight
    /// hex digits) and parameter bytes as hex text. MainViewModel serializes it and compresses the text.
    /// </summary>
    [XmlRoot("AioBoxProfile")]
    public class AioBoxProfile
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// 保存该文件的软件版本
        /// </summary>
        [XmlAttribute]
        public string Ver { get; set; }

        [XmlElement("Project")]
        public List<AioBoxProfileProject> Project { get; set; } = new List<AioBoxProfileProject>();
    }

    public class AioBoxProfileProject
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("Commboard")]
        public List<AioBoxProfileProjectCommboard> Commboard { get; set; } = new List<AioBoxProfileProjectCommboard>();
    }

    /// <summary>
    /// InterfaceType is the interface text as chosen: AIOStringInfo.SerialPort or AIOStringInfo.Ethernet.
    /// </summary>
    public class AioBoxProfileProjectCommboard
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string ModuleId { get; set; }

        [XmlAttribute]
        public string PortName { get; set; }

        [XmlAttribute]
        public string IPAddress { get; set; }

        [XmlAttribute]
        public string InterfaceType { get; set; }

        [XmlAttribute]
        public string Configs { get; set; }

        /// <summary>
        /// 模块，按槽位顺序
        /// </summary>
        [XmlElement("SubModule")]
        public List<AioBoxProfileProjectCommboardSubModule> SubModule { get; set; } = new List<AioBoxProfileProjectCommboardSubModule>();
    }

    public class AioBoxProfileProjectCommboardSubModule
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string ModuleId { get; set; }

        [XmlAttribute]
        public string Configs { get; set; }
    }
}
