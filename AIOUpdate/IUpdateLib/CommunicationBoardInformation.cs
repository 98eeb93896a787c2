/*
 * Slot 0 entry; it adds the device MAC that UploadDataPacket.BackInf formats from the frame.
 */
using System.ComponentModel;

namespace IUpdateLib
{
    public class CommunicationBoardInformation : AioModuleInfo
    {
        /// <summary>
        /// 设备的MAC地址，如"00-1A-2B-3C-4D-5E"
        /// </summary>
        [Category("模块")]
        [DisplayName("MAC地址")]
        [ReadOnly(true)]
        public string ModuleMAC { get; set; }
    }
}
