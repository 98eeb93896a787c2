using System;

namespace BoxPconn
{
    /// <summary>
    /// 通讯错误码。Codes below 0x100 are the error-code field of the box's reply, except Timeout which
    /// the library raises itself; codes from 0x100 up are replies the library could not read.
    /// </summary>
    public enum PconnExceptionCode
    {
        /// <summary>
        /// 命令不支持
        /// </summary>
        UnknownCommand = 0x01,
        /// <summary>
        /// 请求数据长度错误
        /// </summary>
        DataLengthError = 0x02,
        /// <summary>
        /// 请求校验错误
        /// </summary>
        CrcError = 0x03,
        /// <summary>
        /// 槽位与模块ID不符
        /// </summary>
        ModuleMismatch = 0x04,
        /// <summary>
        /// 应答超时
        /// </summary>
        Timeout = 160,
        /// <summary>
        /// 设备已重启
        /// </summary>
        DeviceRestarted = 224,
        /// <summary>
        /// 应答长度错误
        /// </summary>
        ReplyLengthError = 0x100,
        /// <summary>
        /// 应答校验错误
        /// </summary>
        ReplyCrcError = 0x101,
        /// <summary>
        /// 应答命令不符
        /// </summary>
        ReplyCommandError = 0x102,
    }

    /// <summary>
    /// 应答格式错误：the reply could not be read (length, CRC or command wrong).
    /// </summary>
    public class PconnException : Exception
    {
        public PconnExceptionCode ExceptionCode { get; }

        public PconnException(PconnExceptionCode code, string message) : base(message)
        {
            ExceptionCode = code;
        }
    }

    /// <summary>
    /// 通讯错误：no answer in time (160), or the box answered with an error code (224 = restarted).
    /// </summary>
    public class PconnIoException : PconnException
    {
        public PconnIoException(PconnExceptionCode code, string message) : base(code, message)
        {
        }
    }
}
