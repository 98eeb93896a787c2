/*
 * One log panel entry, as built by AioLogger with the current local time.
 */
using System;

namespace RenveLix.ViewModel
{
    public class LogMessage
    {
        public DateTime Time { get; set; }

        /// <summary>"Info", "Warning", "Error" or "FatalError".</summary>
        public string Level { get; set; }

        public string Source { get; set; }

        public string Message { get; set; }
    }
}
