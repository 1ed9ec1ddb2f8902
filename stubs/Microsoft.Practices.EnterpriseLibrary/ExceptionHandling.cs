// Stand-in for Enterprise Library's exception handling block: the container that hands out the
// ExceptionManager, and the manager, which handles an exception by the named policy of the configuration
// section "exceptionHandling" (declared with type
// "Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.ExceptionHandlingSection, Stubs"). Format:
//   <exceptionHandling>
//     <policy name="Default">
//       <exception type="System.Exception" postHandlingAction="None" log="true"/>
//     </policy>
//   </exceptionHandling>
// The first <exception> whose type is the exception's type or a base of it applies: log="true" writes the
// exception to the trace source "ExceptionHandling"; postHandlingAction "NotifyRethrow" makes HandleException
// return true (the caller rethrows), "None" false. An exception no entry covers is rethrown (true); an
// unknown policy raises ConfigurationErrorsException.
namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    using System;

    public class EnterpriseLibraryContainer
    {
        private static readonly EnterpriseLibraryContainer Container = new EnterpriseLibraryContainer();

        public static EnterpriseLibraryContainer Current
        {
            get { return Container; }
        }

        public T GetInstance<T>()
        {
            return Activator.CreateInstance<T>();
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    using System;
    using System.Configuration;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    public class ExceptionHandlingSection : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            return XElement.Parse(section.OuterXml);
        }
    }

    public class ExceptionManager
    {
        private static readonly TraceSource Log = new TraceSource("ExceptionHandling");

        public bool HandleException(Exception exceptionToHandle, string policyName)
        {
            var section = ConfigurationManager.GetSection("exceptionHandling") as XElement;
            XElement policy = section == null ? null : section.Elements("policy").FirstOrDefault(p => (string)p.Attribute("name") == policyName);
            if (policy == null)
            {
                throw new ConfigurationErrorsException("The exception policy '" + policyName + "' is not configured.");
            }

            XElement entry = policy.Elements("exception").FirstOrDefault(e => Type.GetType((string)e.Attribute("type"), true).IsInstanceOfType(exceptionToHandle));
            if (entry == null)
            {
                return true;
            }

            if ((bool?)entry.Attribute("log") == true)
            {
                Log.TraceEvent(TraceEventType.Error, 0, "Policy {0}: {1}", policyName, exceptionToHandle);
            }

            return (string)entry.Attribute("postHandlingAction") == "NotifyRethrow";
        }
    }
}
