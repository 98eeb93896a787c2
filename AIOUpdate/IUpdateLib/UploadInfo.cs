/*
 * Wraps the slot list from UploadDataPacket.BackInf as a ParamObject so a property grid can show
 * it read-only.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace IUpdateLib
{
    /// <summary>
    /// 设备返回的通讯板和模块信息，通讯板在第一项
    /// </summary>
    public class UploadInfo : ParamObject
    {
        [Category("设备")]
        [DisplayName("设备信息")]
        [ReadOnly(true)]
        public List<AioModuleInfo> Info { get; set; }
    }
}
