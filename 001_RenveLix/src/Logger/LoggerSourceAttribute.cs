using System;

namespace RenveLix
{
    /// <summary>
    /// 日志来源名称. Names the source of the log entries of a class, e.g.
    /// [LoggerSource(ClassName = "Main")]; without it the class name is used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class LoggerSourceAttribute : Attribute
    {
        public string ClassName { get; set; }
    }
}
