using System;

namespace RenveLix
{
    /// <summary>Names the log source of a class's entries; without it the class name is used.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class LoggerSourceAttribute : Attribute
    {
        public string ClassName { get; set; }
    }
}
