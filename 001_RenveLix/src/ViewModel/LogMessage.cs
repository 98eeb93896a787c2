using System;

namespace RenveLix.ViewModel
{
    /// <summary>
    /// 一条日志：时间、级别、来源和内容。
    /// </summary>
    public class LogMessage
    {
        public DateTime Time { get; set; }

        /// <summary>
        /// "Info", "Warning", "Error" or "FatalError".
        /// </summary>
        public string Level { get; set; }

        public string Source { get; set; }

        public string Message { get; set; }
    }
}
