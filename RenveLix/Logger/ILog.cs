using System;

namespace RenveLix
{
    /// <summary>Entries go to the log panel; a form with a source logs under it, not the calling class.</summary>
    public interface ILog
    {
        void Info(string message);

        void Info(string source, string message);

        void Warning(string message);

        void Warning(string source, string message);

        void Error(string message);

        void Error(string source, string message);

        void Error(string message, Exception exception);

        /// <summary>An error the program cannot work around, e.g. no device description; exception may be null.</summary>
        void FatalError(string message, Exception exception);
    }
}
