/*
 * Sends log entries to the log panel. Each Info, Warning, Error or FatalError call builds one
 * LogMessage with the level name, the current local time and a source, then publishes it through
 * LogMessagesViewModel. Overloads without a source use the one given at construction, while those
 * with a source override it for that entry only.
 */
using System;
using RenveLix.ViewModel;

namespace RenveLix
{
    /// <summary>
    /// The logger of one source. Each entry is handed to every live LogMessagesViewModel.
    /// </summary>
    internal class AioLogger : ILog
    {
        private readonly string _source;

        public AioLogger(string source)
        {
            _source = source;
        }

        public void Info(string message) => Write("Info", _source, message, null);

        public void Info(string source, string message) => Write("Info", source, message, null);

        public void Warning(string message) => Write("Warning", _source, message, null);

        public void Warning(string source, string message) => Write("Warning", source, message, null);

        public void Error(string message) => Write("Error", _source, message, null);

        public void Error(string source, string message) => Write("Error", source, message, null);

        public void Error(string message, Exception exception) => Write("Error", _source, message, exception);

        public void FatalError(string message, Exception exception) => Write("FatalError", _source, message, exception);

        private static void Write(string level, string source, string message, Exception exception)
        {
            // The panel shows the exception's message after the entry's when they differ.
            if (exception != null && exception.Message != message)
            {
                // Only the exception's message joins the entry; its type and stack trace are
                // dropped. Example: Error("Open failed", ex) where ex.Message is "Disk full" gives
                // "Open failed (Disk full)".
                message = message + " (" + exception.Message + ")";
            }
            LogMessagesViewModel.Publish(new LogMessage
            {
                Time = DateTime.Now,
                Level = level,
                Source = source,
                Message = message
            });
        }
    }
}
