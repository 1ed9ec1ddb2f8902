// Stand-in for Commerce Server Foundation's segment tracing: a scope that traces its start and end to the
// FrameworkSource trace source.
namespace CommerceServer.Foundation
{
    using System;

    public static class CLSegmentTrace
    {
        public static IDisposable PresentationInstance(object instance, string segmentName)
        {
            return new Segment((instance == null ? string.Empty : instance.GetType().Name) + "." + segmentName);
        }

        public static IDisposable ApplicationInstance(Type type, string segmentName)
        {
            return new Segment((type == null ? string.Empty : type.Name) + "." + segmentName);
        }

        private sealed class Segment : IDisposable
        {
            private readonly string _name;

            public Segment(string name)
            {
                _name = name;
                CLTrace.Diagnostic(CLTraceSource.FrameworkSource, "Enter {0}", name);
            }

            public void Dispose()
            {
                CLTrace.Diagnostic(CLTraceSource.FrameworkSource, "Leave {0}", _name);
            }
        }
    }
}
