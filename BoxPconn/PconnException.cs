using System;

namespace BoxPconn
{
    /// <summary>
    /// Codes below 0x100 are the error-code field of the box's reply (ModuleMismatch: the slot is empty or
    /// holds a module of another id) and come as PconnIoException, as does Timeout, which the library raises
    /// itself when no answer comes in time; codes from 0x100 up are replies the library could not read and
    /// come as PconnException.
    /// </summary>
    public enum PconnExceptionCode
    {
        UnknownCommand = 0x01,
        DataLengthError = 0x02,
        CrcError = 0x03,
        ModuleMismatch = 0x04,
        Timeout = 160,
        DeviceRestarted = 224,
        ReplyLengthError = 0x100,
        ReplyCrcError = 0x101,
        ReplyCommandError = 0x102,
    }

    public class PconnException : Exception
    {
        public PconnExceptionCode ExceptionCode { get; }

        public PconnException(PconnExceptionCode code, string message) : base(message)
        {
            ExceptionCode = code;
        }
    }

    public class PconnIoException : PconnException
    {
        public PconnIoException(PconnExceptionCode code, string message) : base(code, message)
        {
        }
    }
}
