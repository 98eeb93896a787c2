using System;

namespace RenveLix
{
    /// <summary>
    /// 日志。Entries go to the day's log file beside the program and to the log panel. The forms
    /// with a source name that source instead of the calling class's.
    /// </summary>
    public interface ILog
    {
        void Info(string message);

        void Info(string source, string message);

        void Warning(string message);

        void Warning(string source, string message);

        void Error(string message);

        void Error(string source, string message);

        void Error(string message, Exception exception);

        /// <summary>
        /// An error the program cannot work around (for example no device description); exception
        /// may be null.
        /// </summary>
        void FatalError(string message, Exception exception);
    }
}
