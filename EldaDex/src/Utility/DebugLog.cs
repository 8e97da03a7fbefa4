using System;
using System.Diagnostics;

namespace EldaDex.Utility
{
    /// <summary>
    /// Routes debug messages through a replaceable sink.
    /// </summary>
    internal static class DebugLog
    {
        //Messages go to the trace output by default, but can be swapped to write to a log.
        public static Action<string, object[]> LoggingStream { get; set; } = WriteToTrace;

        public static void Write(string format, params object[] args)
        {
            // Setting the sink to null silences all messages instead of throwing.
            LoggingStream?.Invoke(format, args);
        }

        private static void WriteToTrace(string format, params object[] args)
        {
            Trace.WriteLine(args.Length == 0 ? format : string.Format(format, args));
        }
    }
}
