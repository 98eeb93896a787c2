/*
 * Hands out one AioLogger per source name, named after the class that asked for it. GetLogger
 * walks the current stack to find that class and takes its LoggerSourceAttribute class name, or
 * else its short type name. It caches the logger in a concurrent dictionary, so later calls from
 * the same class, or from any class with the same name, share one instance.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace RenveLix
{
    public static class LoggerFactory
    {
        private static readonly ConcurrentDictionary<string, AioLogger> _loggers = new ConcurrentDictionary<string, AioLogger>();

        /// <summary>
        /// The caller is the first stack frame outside the logger. A lambda, iterator or async
        /// method counts as the class that declares it.
        /// </summary>
        public static ILog GetLogger()
        {
            var source = GetSourceName(FindCallerType());
            // GetOrAdd may run the factory twice under a race, but only one logger is kept for a
            // name.
            return _loggers.GetOrAdd(source, s => new AioLogger(s));
        }

        private static Type FindCallerType()
        {
            foreach (var frame in new StackTrace().GetFrames())
            {
                var type = frame.GetMethod()?.DeclaringType;
                if (type == null || type == typeof(LoggerFactory))
                {
                    continue;
                }
                while (type.DeclaringType != null && type.IsDefined(typeof(CompilerGeneratedAttribute), false))
                {
                    type = type.DeclaringType;
                }
                return type;
            }
            return null;
        }

        private static string GetSourceName(Type type)
        {
            if (type == null)
            {
                // When no caller outside this class is found, all such calls share the logger with
                // the empty source name.
                return string.Empty;
            }
            var attribute = type.GetCustomAttribute<LoggerSourceAttribute>(true);
            return string.IsNullOrEmpty(attribute?.ClassName) ? type.Name : attribute.ClassName;
        }
    }
}
