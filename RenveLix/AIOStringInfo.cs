/*
 * Supplies every user-visible text as a static property that resolves its key through
 * GetStaticSource on each read. The table behind it is loaded once, on first use, from
 * GloableConfigManager.LoadLanguageTable and kept for the life of the process. App also copies the
 * whole table into the WPF resources at startup. Texts with placeholders are returned as stored,
 * so callers format them, and a translation must keep the same placeholders.
 */
using System;
using System.Collections.Generic;

namespace RenveLix
{
    /// <summary>
    /// Each text is looked up by its key in the current language's table on every read; the second
    /// argument is the built-in Chinese default. Keys are what the language files match, so renaming
    /// a property must not change its key.
    /// </summary>
    public static class AIOStringInfo
    {
        /// <summary>
        /// Lazy's default thread-safe mode runs LoadLanguageTable at most once, on the first read
        /// of Table. If it throws, the exception is cached and rethrown on every later read.
        /// </summary>
        private static readonly Lazy<IDictionary<string, string>> _table =
            new Lazy<IDictionary<string, string>>(() => GloableConfigManager.Instance.LoadLanguageTable());

        /// <summary>
        /// The table of the language chosen at start; a change of language takes effect after a restart.
        /// </summary>
        public static IDictionary<string, string> Table => _table.Value;

        /// <summary>
        /// Lookup order: a table entry wins even over the default, a missing key falls back to
        /// defaultValue, and with no default the key itself is shown, which makes gaps in a
        /// language file visible.
        /// </summary>
        public static string GetStaticSource(string key, string defaultValue = null)
        {
            if (Table.TryGetValue(key, out var value))
            {
                return value;
            }
            // ?? picks the key only when defaultValue is null; an empty default string is returned
            // as given.
            return defaultValue ?? key;
        }

        /// <summary>
        /// Each property passes its own name as the key. App copies the table into Resources under
        /// these same keys, so a key serves both lookups.
        /// </summary>
        public static string AIOBoxBase_Description => GetStaticSource("AIOBoxBase_Description", "描述");

        public static string AIOBoxBase_Name => GetStaticSource("AIOBoxBase_Name", "名称");

        public static string AIOBoxType => GetStaticSource("AIOBoxType", "类型");

        public static string AIOBoxVendorName => GetStaticSource("AIOBoxVendorName", "制造商");

        public static string AioBox_HardwareVersion => GetStaticSource("AioBox_HardwareVersion", "硬件版本");

        public static string AioBox_SoftwareVersion => GetStaticSource("AioBox_SoftwareVersion", "软件版本");

        /// <summary>Format text. {0}{1}: the CRC bytes received; {2}{3}: the CRC computed.</summary>
        public static string CRCError => GetStaticSource("CRCError", "CRC校验错误：收到{0:X2}{1:X2}，应为{2:X2}{3:X2}");

        public static string CommBoardCMD_AddModule => GetStaticSource("CommBoardCMD_AddModule", "添加模块");

        public static string Commboard => GetStaticSource("Commboard", "通讯板");

        public static string CommboardConnect => GetStaticSource("CommboardConnect", "转至在线");

        public static string CommboardDelete => GetStaticSource("CommboardDelete", "删除通讯板");

        public static string CommboardDisConnect => GetStaticSource("CommboardDisConnect", "转至离线");

        public static string CommboardDownloadConfig => GetStaticSource("CommboardDownloadConfig", "下载参数");

        public static string CommboardUploadConfig => GetStaticSource("CommboardUploadConfig", "上传参数");

        public static string ConfigNetFail => GetStaticSource("ConfigNetFail", "网络配置失败");

        public static string ConfigNetSuccess => GetStaticSource("ConfigNetSuccess", "网络配置成功");

        public static string DoIt => GetStaticSource("DoIt", "正在执行...");

        /// <summary>Format text. {0}: the file path.</summary>
        public static string ErrCanNotLoadGsdFile => GetStaticSource("ErrCanNotLoadGsdFile", "找不到设备描述文件：{0}");

        /// <summary>
        /// ErrCode and ExecutionState end in a full-width colon, so the code or state goes after
        /// them.
        /// </summary>
        public static string ErrCode => GetStaticSource("ErrCode", "错误码：");

        /// <summary>
        /// Format text. {0}: the expected byte count; {1}: the actual count. A translation must
        /// keep both placeholders with the same meaning, as the text is returned unformatted.
        /// </summary>
        public static string ErrDataLength => GetStaticSource("ErrDataLength", "数据长度错误：应为{0}字节，实际为{1}字节");

        /// <summary>Format text. {0}: the data type; {1}: its bytes per value.</summary>
        public static string ErrDataTypeLenth => GetStaticSource("ErrDataTypeLenth", "数据超出范围：{0}类型每个数据{1}字节");

        public static string ErrDeviceIsNotOpen => GetStaticSource("ErrDeviceIsNotOpen", "设备未打开");

        public static string ErrDigtStartName => GetStaticSource("ErrDigtStartName", "名称不能以数字开头！");

        public static string ErrEmptyOrNullName => GetStaticSource("ErrEmptyOrNullName", "名称不能为空！");

        public static string ErrLoadGsdFileError => GetStaticSource("ErrLoadGsdFileError", "加载设备描述文件失败");

        /// <summary>Format text. {0}: the module id.</summary>
        public static string ErrModuleNotFound => GetStaticSource("ErrModuleNotFound", "设备描述文件中没有此模块：{0}");

        public static string ErrModuleStruct => GetStaticSource("ErrModuleStruct", "设备的模块结构与组态不一致");

        /// <summary>
        /// Format text. {0}: the maximum number of characters in a name.
        /// </summary>
        public static string ErrOutofRangeName => GetStaticSource("ErrOutofRangeName", "名称长度不能超过{0}个字符！");

        public static string ErrSameProjectName => GetStaticSource("ErrSameProjectName", "工程名称不能相同！");

        public static string ErrSelectCom => GetStaticSource("ErrSelectCom", "请选择串口！");

        /// <summary>Format text. {0}: the file dropped; {1}: the extension required.</summary>
        public static string ErrUpdateFile => GetStaticSource("ErrUpdateFile", "不支持的升级文件：{0}，请选择{1}文件");

        /// <summary>
        /// Ethernet and SerialPort name the two link kinds that IUpdate.SetInterface chooses
        /// between.
        /// </summary>
        public static string Ethernet => GetStaticSource("Ethernet", "以太网");

        public static string ExecutionState => GetStaticSource("ExecutionState", "执行状态：");

        public static string HaveStop => GetStaticSource("HaveStop", "已停止");

        public static string LightFail => GetStaticSource("LightFail", "闪灯失败");

        public static string LightSuccess => GetStaticSource("LightSuccess", "闪灯成功");

        public static string ModuleDownloadConfig => GetStaticSource("ModuleDownloadConfig", "下载模块参数");

        public static string ModuleUpdateOperationDirect => GetStaticSource("ModuleUpdateOperationDirect", "直接升级");

        public static string ModuleUpdateOperationHardware => GetStaticSource("ModuleUpdateOperationHardware", "硬件升级");

        public static string ModuleUpdateOperationNormal => GetStaticSource("ModuleUpdateOperationNormal", "普通升级");

        public static string ModuleUploadConfig => GetStaticSource("ModuleUploadConfig", "上传模块参数");

        /// <summary>Format text. {0}: the software name; {1}: its version.</summary>
        public static string MsgAioStart => GetStaticSource("MsgAioStart", "{0} {1} 已启动");

        /// <summary>Format text. {0}: the language name.</summary>
        public static string MsgConfigCurrentLanguage => GetStaticSource("MsgConfigCurrentLanguage", "语言已设为：{0}");

        /// <summary>Format text. {0}: the description file name.</summary>
        public static string MsgConfigGsdCurrent => GetStaticSource("MsgConfigGsdCurrent", "设备描述文件已设为：{0}");

        public static string MsgConfigGsdNeedStart => GetStaticSource("MsgConfigGsdNeedStart", "新的设备描述文件在软件重启后生效");

        /// <summary>
        /// A yes/no question, unlike MsgConfigGsdNeedStart and MsgConfigNeedStart, which only
        /// inform.
        /// </summary>
        public static string MsgConfigNeedReStartTip => GetStaticSource("MsgConfigNeedReStartTip", "设置在软件重启后生效，是否立即重启？");

        public static string MsgConfigNeedStart => GetStaticSource("MsgConfigNeedStart", "语言设置在软件重启后生效");

        /// <summary>
        /// Format text. {0}: the name of the communication board added.
        /// </summary>
        public static string MsgCreateModule => GetStaticSource("MsgCreateModule", "已添加通讯板：{0}");

        /// <summary>
        /// Format text. {0}: the name of the project deleted.
        /// </summary>
        public static string MsgDeleteProject => GetStaticSource("MsgDeleteProject", "已删除工程：{0}");

        public static string MsgDeviceOffOnline => GetStaticSource("MsgDeviceOffOnline", "设备已离线");

        public static string MsgDeviceOnline => GetStaticSource("MsgDeviceOnline", "设备已在线");

        public static string MsgDeviceRestartOffline => GetStaticSource("MsgDeviceRestartOffline", "设备已重启，转为离线");

        public static string MsgDeviceTimeout => GetStaticSource("MsgDeviceTimeout", "设备响应超时，转为离线");

        public static string MsgDownloadConfigSuccess => GetStaticSource("MsgDownloadConfigSuccess", "参数下载成功");

        /// <summary>Format text. {0}: the module node name.</summary>
        public static string MsgDownloadModuleConfigSuccess => GetStaticSource("MsgDownloadModuleConfigSuccess", "模块{0}参数下载成功");

        public static string MsgModuleManage => GetStaticSource("MsgModuleManage", "打开模块管理");

        public static string MsgProcessDataDownloadSuccess => GetStaticSource("MsgProcessDataDownloadSuccess", "过程数据下载成功");

        /// <summary>Format text. {0}: the file name.</summary>
        public static string MsgProjectLoad => GetStaticSource("MsgProjectLoad", "已打开工程：{0}");

        /// <summary>Format text. {0}: the file path.</summary>
        public static string MsgProjectSave => GetStaticSource("MsgProjectSave", "工程已保存：{0}");

        public static string MsgReadInfoSuccess => GetStaticSource("MsgReadInfoSuccess", "读取设备信息成功");

        public static string MsgSelectUpdateFile => GetStaticSource("MsgSelectUpdateFile", "请先选择升级文件！");

        /// <summary>Format text. {0}: the board id.</summary>
        public static string MsgUnknowCommboard => GetStaticSource("MsgUnknowCommboard", "设备描述文件中没有此通讯板：{0}");

        /// <summary>Format text. {0}: the module id.</summary>
        public static string MsgUnknowModule => GetStaticSource("MsgUnknowModule", "设备描述文件中没有此模块：{0}，是否继续？");

        public static string MsgUpdateSuccess => GetStaticSource("MsgUpdateSuccess", "升级成功");

        public static string MsgUploadConfigSuccess => GetStaticSource("MsgUploadConfigSuccess", "参数上传成功");

        /// <summary>Format text. {0}: the module node name.</summary>
        public static string MsgUploadModuleConfigSuccess => GetStaticSource("MsgUploadModuleConfigSuccess", "模块{0}参数上传成功");

        public static string NewBoxIo => GetStaticSource("NewBoxIo", "新建通讯板");

        public static string Online => GetStaticSource("Online", "在线");

        public static string PleaseSelectModule => GetStaticSource("PleaseSelectModule", "请选择一个模块！");

        public static string Properties => GetStaticSource("Properties", "属性");

        public static string Rename => GetStaticSource("Rename", "重命名");

        public static string RestartFailure => GetStaticSource("RestartFailure", "重启失败");

        /// <summary>
        /// Format text. {0}: the number of devices found; with the built-in text, 3 gives
        /// 扫描完成，共找到3个设备.
        /// </summary>
        public static string ScanFinish => GetStaticSource("ScanFinish", "扫描完成，共找到{0}个设备");

        public static string ScanNoDevice => GetStaticSource("ScanNoDevice", "未找到设备");

        public static string SelectCard => GetStaticSource("SelectCard", "请选择网卡！");

        public static string SerialPort => GetStaticSource("SerialPort", "串口");
    }
}
