/*
 * Contract for an upgrade back end: choose a serial or IP link, load a file, read the device's
 * slots and run the upgrade. Status text, progress and results are reported through IProgress
 * callbacks, and since it is IDisposable, owners must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IUpdateLib
{
    public interface IUpdate : IDisposable
    {
        void SetInterface(string SerialPortNum, string IP, bool IsSerialPort);

        Task<ParamObject> LoadFile(IProgress<string> ProcessState, string filepath);

        /// <summary>
        /// 取消时返回null
        /// </summary>
        Task<List<AioModuleInfo>> GetDeviceParam(IProgress<string> ProcessState, CancellationToken ct);

        Task<ParamObject> Update(IProgress<ParamObject> UploadInf, IProgress<ProgressState> ProgressState, IProgress<string> ProcessState, OperationType OperationLevel, CancellationToken ct);
    }
}
