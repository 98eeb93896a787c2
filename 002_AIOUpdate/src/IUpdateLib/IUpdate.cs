using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IUpdateLib
{
    /// <summary>
    /// 在线升级接口：设置通讯接口、加载升级文件、读取设备信息、升级通讯板和模块的固件
    /// </summary>
    public interface IUpdate : IDisposable
    {
        /// <summary>
        /// 设置通讯接口：串口号或设备IP（端口固定为1024）
        /// </summary>
        void SetInterface(string SerialPortNum, string IP, bool IsSerialPort);

        /// <summary>
        /// 加载升级文件，返回文件头解析出的信息
        /// </summary>
        Task<ParamObject> LoadFile(IProgress<string> ProcessState, string filepath);

        /// <summary>
        /// 读取通讯板和各模块的信息；取消时返回null
        /// </summary>
        Task<List<AioModuleInfo>> GetDeviceParam(IProgress<string> ProcessState, CancellationToken ct);

        /// <summary>
        /// 按所选插槽升级固件
        /// </summary>
        /// <param name="UploadInf">读到的设备信息</param>
        /// <param name="ProgressState">升级进度</param>
        /// <param name="ProcessState">日志信息</param>
        /// <param name="OperationLevel">操作权限</param>
        /// <param name="ct">取消升级</param>
        Task<ParamObject> Update(IProgress<ParamObject> UploadInf, IProgress<ProgressState> ProgressState, IProgress<string> ProcessState, OperationType OperationLevel, CancellationToken ct);
    }
}
