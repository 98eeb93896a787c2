using System;
using System.IO;
using System.Text;
using RenveLix.ViewModel;

namespace RenveLix
{
    /// <summary>
    /// The logger of one source. Each entry is appended to Logs/yyyy-MM-dd.log in the program
    /// folder and handed to every live LogMessagesViewModel.
    /// </summary>
    internal class AioLogger : ILog
    {
        private static readonly object _fileLock = new object();
        private readonly string _source;

        public AioLogger(string source)
        {
            _source = source;
        }

        /// <summary>
        /// 日志文件目录：程序目录下的 Logs。
        /// </summary>
        public static string LogDir => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");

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
            var time = DateTime.Now;
            WriteFile(time, level, source, message, exception);

            // The panel shows the exception's message after the entry's when they differ; the
            // file keeps the whole exception.
            if (exception != null && exception.Message != message)
            {
                message = message + " (" + exception.Message + ")";
            }
            LogMessagesViewModel.Publish(new LogMessage
            {
                Time = time,
                Level = level,
                Source = source,
                Message = message
            });
        }

        private static void WriteFile(DateTime time, string level, string source, string message, Exception exception)
        {
            var line = new StringBuilder();
            line.AppendFormat("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] [{2}] {3}", time, level, source, message);
            line.AppendLine();
            if (exception != null)
            {
                line.AppendLine(exception.ToString());
            }
            lock (_fileLock)
            {
                try
                {
                    Directory.CreateDirectory(LogDir);
                    File.AppendAllText(Path.Combine(LogDir, time.ToString("yyyy-MM-dd") + ".log"), line.ToString(), Encoding.UTF8);
                }
                catch (IOException)
                {
                    // Another instance of the program holds today's file; the entry still reaches
                    // the panel.
                }
            }
        }
    }
}
