// Stand-in for Commerce Server Foundation's tracing: the trace source names and CLTrace, which writes
// to a System.Diagnostics.TraceSource of the same name.
namespace CommerceServer.Foundation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;

    public enum CLTraceSource
    {
        LiveTier,
        PipelineTier,
        ClientTier,
        PresentationFoundationSource,
        LogicalProcess,
        CommerceExceptionHandlerTraceSource,
        FrameworkSource,
    }

    public static class CLTrace
    {
        private static readonly Dictionary<CLTraceSource, TraceSource> Sources = new Dictionary<CLTraceSource, TraceSource>();

        public static void Error(CLTraceSource source, string format, params object[] args)
        {
            Trace(source, TraceEventType.Error, format, args);
        }

        public static void Warning(CLTraceSource source, string format, params object[] args)
        {
            Trace(source, TraceEventType.Warning, format, args);
        }

        public static void Information(CLTraceSource source, string format, params object[] args)
        {
            Trace(source, TraceEventType.Information, format, args);
        }

        public static void Diagnostic(CLTraceSource source, string format, params object[] args)
        {
            Trace(source, TraceEventType.Verbose, format, args);
        }

        private static void Trace(CLTraceSource source, TraceEventType type, string format, object[] args)
        {
            TraceSource traceSource;
            lock (Sources)
            {
                if (!Sources.TryGetValue(source, out traceSource))
                {
                    Sources[source] = traceSource = new TraceSource(source.ToString());
                }
            }

            traceSource.TraceEvent(type, 0, args == null || args.Length == 0 ? format : string.Format(CultureInfo.CurrentCulture, format, args));
        }
    }
}
