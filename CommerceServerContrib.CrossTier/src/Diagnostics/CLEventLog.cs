/*
 * Writes failed Commerce Server responses, exceptions and formatted messages to the Windows event
 * log under a named source. Seven shared instances, one per source name, are created up front and
 * exposed through static properties, and callers may also create their own with a client trace
 * source. Every public write ends in the five-argument Write, which formats the message, maps an
 * undefined event ID to Generic, appends process, thread, application and request details through
 * FormatMessageDetails, and writes the entry. System exceptions raised while writing are caught
 * there, so a failed write does not throw into the caller; the three Format methods are virtual so
 * a subclass can change the text.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using CommerceServer.Foundation;
using CommerceServerContrib.CrossTier.Exceptions;

#endregion

namespace CommerceServerContrib.CrossTier.Diagnostics
{
    /// <summary>
    /// Provides tracing of exceptions to the Windows Event Log.
    /// </summary>
    public class CLEventLog
    {
        /// <summary>
        /// These are created when the class is first used. The first four use the internal
        /// constructor, which takes a CLTraceSource and skips the empty-source check done by the
        /// public constructor.
        /// </summary>
        private static CLEventLog _defaultSource = new CLEventLog(CrossTierResources.EventSource_Default, CLTraceSource.LiveTier);
        private static CLEventLog _requestTemplateFrameworkSource = new CLEventLog(CrossTierResources.EventSource_RequestTemplateFramework, CLTraceSource.PipelineTier);
        private static CLEventLog _sequenceComponentsSource = new CLEventLog(CrossTierResources.EventSource_SequenceComponents, CLTraceSource.PipelineTier);
        private static CLEventLog _clientFrameworkSource = new CLEventLog(CrossTierResources.EventSource_ClientFramework, CLTraceSource.ClientTier);
        /// <summary>
        /// The last three use the public constructor. The internal constructor leaves TraceSource
        /// at its default value, and the public one leaves InternalTraceSource null.
        /// </summary>
        private static CLEventLog _crossTierCustomSource = new CLEventLog(CrossTierResources.EventSource_CrossTierCustom, CLClientTraceSource.CrossTier);
        private static CLEventLog _applicationTierCustomSource = new CLEventLog(CrossTierResources.EventSource_ApplicationTierCustom, CLClientTraceSource.ApplicationTier);
        private static CLEventLog _presentationTierCustomSource = new CLEventLog(CrossTierResources.EventSource_PresentationTierCustom, CLClientTraceSource.PresentationTier);

        /// <summary>
        /// This is the event source name given to EventLog on every write; it is fixed at
        /// construction.
        /// </summary>
        private string _source;
        private CLClientTraceSource _traceSource;
        /// <summary>
        /// This is nullable so the public constructor can mark an instance as having no internal
        /// trace source.
        /// </summary>
        private CLTraceSource? _internalTraceSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="CLEventLog"/> class.
        /// </summary>
        /// <param name="source">The source of the event log.</param>
        /// <param name="traceSource">The Client Tier trace source with which to write client events.</param>
        public CLEventLog( string source, CLClientTraceSource traceSource )
        {
            // Null or empty is rejected before anything is stored, because every write uses this
            // value as the EventLog source.
            ParameterChecker.CheckForNullOrEmpty( source, "source" );

            Source = source;
            InternalTraceSource = null;
            TraceSource = traceSource;
        }

        internal CLEventLog( string source, CLTraceSource traceSource )
        {
            // Unlike the public constructor, this one does not check source.
            Source = source;
            InternalTraceSource = traceSource;
        }

        /// <summary>
        /// Gets the default source of logged events to the event viewer.
        /// </summary>
        /// <value>
        /// The default source of logged events to the event viewer.
        /// </value>
        public static CLEventLog DefaultSource
        {
            get
            {
                return _defaultSource;
            }
        }

        /// <summary>
        /// Gets the Client Framework source of logged events to the event viewer.
        /// </summary>
        /// <value>
        /// The Client Framework source of logged events to the event viewer.
        /// </value>
        public static CLEventLog ClientFrameworkSource
        {
            get
            {
                return _clientFrameworkSource;
            }
        }

        /// <summary>
        /// Gets the Cross-Tier based source of logged events to the event viewer.
        /// </summary>
        /// <value>
        /// The Cross-Tier based source of logged events to the event viewer.
        /// </value>
        public static CLEventLog CrossTierSource
        {
            get
            {
                return _crossTierCustomSource;
            }
        }

        /// <summary>
        /// Gets the Application-Tier based source of logged events to the event viewer.
        /// </summary>
        /// <value>
        /// The Application-Tier based source of logged events to the event viewer.
        /// </value>
        public static CLEventLog ApplicationTierSource
        {
            get
            {
                return _applicationTierCustomSource;
            }
        }

        /// <summary>
        /// Gets the Presentation-Tier based source of logged events to the event viewer.
        /// </summary>
        /// <value>
        /// The Presentation-Tier based source of logged events to the event viewer.
        /// </value>
        public static CLEventLog PresentationTierSource
        {
            get
            {
                return _presentationTierCustomSource;
            }
        }

        /// <summary>
        /// Gets the source of logged events to the event viewer.
        /// </summary>
        /// <value>
        /// The source of logged events to the event viewer.
        /// </value>
        public string Source
        {
            get
            {
                return _source;
            }
            private set
            {
                _source = value;
            }
        }

        /// <summary>
        /// Gets the Client Tier trace source with which to write client events.
        /// </summary>
        /// <value>
        /// The Client Tier trace source with which to write client events.
        /// </value>
        public CLClientTraceSource TraceSource
        {
            get
            {
                return _traceSource;
            }
            private set
            {
                _traceSource = value;
            }
        }

        private CLTraceSource? InternalTraceSource
        {
            get
            {
                return _internalTraceSource;
            }
            set
            {
                _internalTraceSource = value;
            }
        }

        /// <summary>
        /// Writes a <see cref="CommerceResponse" /> (including all of its <see cref="CommerceOperationResponse" />s
        /// to the Windows Event Log using the current source on this object.
        /// </summary>
        /// <remarks>
        /// This method will only write "failed" response objects, and will only invoke a response if
        /// <see cref="CommerceResponseStatus.Success" /> is <c>false</c>.
        /// </remarks>
        /// <param name="response">The response.</param>
        public void WriteResponseIfFailed( CommerceResponse response )
        {
            // Passes a null request context and otherwise behaves exactly like the two-argument
            // overload.
            WriteResponseIfFailed( response, null );
        }

        /// <summary>
        /// Writes a <see cref="CommerceResponse" /> (including all of its <see cref="CommerceOperationResponse" />s
        /// to the Windows Event Log using the current source on this object.
        /// </summary>
        /// <remarks>
        /// This method will only write "failed" response objects, and will only invoke a response if
        /// <see cref="CommerceResponseStatus.Success" /> is <c>false</c>.
        /// </remarks>
        /// <param name="response">The response.</param>
        /// <param name="requestContext">The underlying <see cref="CommerceRequestContext" />.</param>
        public void WriteResponseIfFailed( CommerceResponse response, CommerceRequestContext requestContext )
        {
            if ( response != null )
            {
                // Each operation response is checked and written separately, so one failed
                // operation yields one event entry and successful ones yield none; a null response
                // writes nothing.
                foreach ( CommerceOperationResponse operationResponse in response.OperationResponses )
                {
                    WriteResponseIfFailed( operationResponse, requestContext );
                }
            }
        }

        /// <summary>
        /// Writes a <see cref="CommerceOperationResponse" /> to the Windows Event Log using 
        /// the current source on this object.
        /// </summary>
        /// <remarks>
        /// This method will only write "failed" response objects, and will only invoke a response if
        /// <see cref="CommerceResponseStatus.Success" /> is <c>false</c>.
        /// </remarks>
        /// <param name="operationResponse">The <see cref="CommerceOperationResponse" /> to write to the Windows Event Log.</param>
        public void WriteResponseIfFailed( CommerceOperationResponse operationResponse )
        {
            WriteResponseIfFailed( operationResponse, null );
        }

        /// <summary>
        /// Writes a <see cref="CommerceOperationResponse" /> to the Windows Event Log using 
        /// the current source on this object.
        /// </summary>
        /// <remarks>
        /// This method will only write "failed" response objects, and will only invoke a response if
        /// <see cref="CommerceResponseStatus.Success" /> is <c>false</c>.
        /// </remarks>
        /// <param name="operationResponse">The <see cref="CommerceOperationResponse" /> to write to the Windows Event Log.</param>
        /// <param name="requestContext">The underlying <see cref="CommerceRequestContext" />.</param>
        public void WriteResponseIfFailed( CommerceOperationResponse operationResponse, CommerceRequestContext requestContext )
        {
            // Null responses and those without a Status are skipped, so only a Status reporting
            // failure is logged, and FormatResponseStatus never receives a null Status from this
            // path.
            if ( operationResponse != null &&
                 operationResponse.Status != null &&
                 !operationResponse.Status.Success )
            {
                string message = FormatResponseStatus( operationResponse );

                // The formatted message is passed as the format string with no arguments, so Write
                // does not format it again and braces in fault text cannot break it. Every failed
                // operation is logged as an Error with the ServerEvent ID.
                Write( EventLogEntryType.Error, (int)CommerceLiveEventIdentifer.ServerEvent, message );
            }
        }

        /// <summary>
        /// Writes an exception to the Windows Event Log using the current source on this object.
        /// </summary>
        /// <param name="ex">The exception to write to the Windows Event Log.</param>
        /// <param name="additionalInformation">Any additional information that should be included with the exception.</param>
        public virtual void WriteException( Exception ex, params KeyValuePair<string, string>[] additionalInformation )
        {
            // Passing Undefined lets the next overload choose the event ID.
            WriteException( ex, (int)CommerceLiveEventIdentifer.Undefined, additionalInformation );
        }

        /// <summary>
        /// Writes an exception to the Windows Event Log using the current source on this object.
        /// </summary>
        /// <param name="ex">The exception to write to the Windows Event Log.</param>
        /// <param name="eventId">The event ID to use when the error is logged.</param>
        /// <param name="additionalInformation">Any additional information that should be included with the exception.</param>
        public virtual void WriteException( Exception ex, int eventId, params KeyValuePair<string, string>[] additionalInformation )
        {
            ParameterChecker.CheckForNull( ex, "ex" );

            // The ID is chosen in this order: the caller's ID, or Exception if the caller passed
            // Undefined; then a CommerceLiveBaseException's own EventId wins when it is defined.
            // Example: WriteException(ex, 500) logs 42 when ex is a CommerceLiveBaseException with
            // EventId 42, and 500 for a plain exception.
            if ( eventId == (int)CommerceLiveEventIdentifer.Undefined )
            {
                eventId = (int)CommerceLiveEventIdentifer.Exception;
            }

            CommerceLiveBaseException commerceLiveException = ex as CommerceLiveBaseException;
            if ( commerceLiveException != null &&
                 commerceLiveException.EventId != (int)CommerceLiveEventIdentifer.Undefined )
            {
                eventId = commerceLiveException.EventId;
            }

            string message = FormatException( ex );
            // The exception text is passed as the format with no arguments, so it is written
            // verbatim; FormatMessageDetails appends additionalInformation.
            Write( EventLogEntryType.Error, eventId, additionalInformation, message );
        }

        /// <summary>
        /// Writes an error event to the Windows Event Log.
        /// </summary>
        /// <param name="format">The format of the message to write.</param>
        /// <param name="args">A list of optional arguments that should be used in string formatting.</param>
        public void Error( string format, params object[] args )
        {
            // Write turns this Undefined ID into Generic.
            Error(
                (int)CommerceLiveEventIdentifer.Undefined,
                format, args );
        }

        /// <summary>
        /// Writes an error event to the Windows Event Log.
        /// </summary>
        /// <param name="eventId">The event ID to use when the error is logged.</param>
        /// <param name="format">The format of the message to write.</param>
        /// <param name="args">A list of optional arguments that should be used in string formatting.</param>
        public void Error( int eventId, string format, params object[] args )
        {
            // Error, Warn and Info differ only in the EventLogEntryType they pass on.
            Write( EventLogEntryType.Error, eventId, format, args );
        }

        /// <summary>
        /// Writes a warning event to the Windows Event Log.
        /// </summary>
        /// <param name="format">The format of the message to write.</param>
        /// <param name="args">A list of optional arguments that should be used in string formatting.</param>
        public void Warn( string format, params object[] args )
        {
            Warn(
                (int)CommerceLiveEventIdentifer.Undefined,
                format, args );
        }

        /// <summary>
        /// Writes a warning event to the Windows Event Log.
        /// </summary>
        /// <param name="eventId">The event ID to use when the error is logged.</param>
        /// <param name="format">The format of the message to write.</param>
        /// <param name="args">A list of optional arguments that should be used in string formatting.</param>
        public void Warn( int eventId, string format, params object[] args )
        {
            Write( EventLogEntryType.Warning, eventId, format, args );
        }

        /// <summary>
        /// Writes an information event to the Windows Event Log.
        /// </summary>
        /// <param name="format">The format of the message to write.</param>
        /// <param name="args">A list of optional arguments that should be used in string formatting.</param>
        public void Info( string format, params object[] args )
        {
            Info(
                (int)CommerceLiveEventIdentifer.Undefined,
                format, args );
        }

        /// <summary>
        /// Writes an information event to the Windows Event Log.
        /// </summary>
        /// <param name="eventId">The event ID to use when the error is logged.</param>
        /// <param name="format">The format of the message to write.</param>
        /// <param name="args">A list of optional arguments that should be used in string formatting.</param>
        public void Info( int eventId, string format, params object[] args )
        {
            Write( EventLogEntryType.Information, eventId, format, args );
        }

        /// <summary>
        /// Writes an event of the specified <see cref="EventLogEntryType" /> to the Windows Event Log.
        /// </summary>
        /// <param name="entryType">The type of event to write.</param>
        /// <param name="eventId">The event ID to use when the error is logged.</param>
        /// <param name="format">The format of the message to write.</param>
        /// <param name="args">A list of optional arguments that should be used in string formatting.</param>
        public void Write( EventLogEntryType entryType, int eventId, string format, params object[] args )
        {
            // Passes no additional information; the five-argument overload formats and writes the
            // message.
            Write( entryType, eventId, null, format, args );
        }

        /// <summary>
        /// Writes an event of the specified <see cref="EventLogEntryType" /> to the Windows Event Log.
        /// </summary>
        /// <param name="entryType">The type of event to write.</param>
        /// <param name="eventId">The event ID to use when the error is logged.</param>
        /// <param name="additionalInformation">Any additional information that should be included with the exception.</param>
        /// <param name="format">The format of the message to write.</param>
        /// <param name="args">A list of optional arguments that should be used in string formatting.</param>
        public void Write( EventLogEntryType entryType, int eventId, KeyValuePair<string, string>[] additionalInformation, string format, params object[] args )
        {
            // message starts as the raw format, so the text stays defined and unformatted when
            // String.Format below throws.
            string message = format;

            try
            {
                // Formatting is skipped when there are no args, so text containing braces, such as
                // exception output, is written unchanged. With args, a malformed format throws
                // FormatException, a SystemException caught below.
                if ( args != null &&
                     args.Length > 0 )
                {
                    // Arguments are formatted with the thread's current culture.
                    message = String.Format( CultureInfo.CurrentCulture, format, args );
                }

                // A new EventLog is created and disposed on each write, so no EventLog object is
                // kept between calls.
                using ( EventLog eventLog = new EventLog() )
                {
                    eventLog.Source = this.Source;

                    // This is the final mapping of Undefined, so no entry is ever written with the
                    // Undefined ID, whichever path led here.
                    if ( eventId == (int)CommerceLiveEventIdentifer.Undefined )
                    {
                        eventId = (int)CommerceLiveEventIdentifer.Generic;
                    }

                    // The details are gathered inside the try block, so a failure while collecting
                    // them is handled like a failed write.
                    message = FormatMessageDetails( message, additionalInformation );
                    eventLog.WriteEntry( message, entryType, eventId );
                }
            }
            catch ( InvalidOperationException ex )
            {
                // InvalidOperationException, Win32Exception and ArgumentException all derive from
                // SystemException, so the last catch would cover them too; C# requires the more
                // specific catches to come first. Every branch ends in
                // TraceEventLogWriteException, and the exception is not rethrown.
                TraceEventLogWriteException( ex, message );
            }
            catch ( Win32Exception ex )
            {
                TraceEventLogWriteException( ex, message );
            }
            catch ( ArgumentException ex )
            {
                TraceEventLogWriteException( ex, message );
            }
            catch ( SystemException ex )
            {
                TraceEventLogWriteException( ex, message );
            }
        }

        /// <summary>
        /// Formats the response status as a string, suitable for a message in the event log.
        /// </summary>
        /// <remarks>
        /// This method is overridable in case a developer would like a custom string format
        /// for writing out the <see cref="CommerceResponse" /> and the 
        /// <see cref="CommerceOperationResponse" /> to the Window Event Log. By default, if
        /// <see cref="CommerceResponseStatus.Success" /> is <c>false</c>, this method will
        /// format a string using the <c>LogOperationResponseInformation</c> resource.
        /// </remarks>
        /// <param name="operationResponse">The operation response with a populated status object.</param>
        /// <returns>The string that should be printed to the Windows Event Log.</returns>
        protected virtual string FormatResponseStatus( CommerceOperationResponse operationResponse )
        {
            ParameterChecker.CheckForNull( operationResponse, "operationResponse" );
            // Status must be non-null because FaultName and FaultDetails are read below;
            // WriteResponseIfFailed already checks this before calling.
            ParameterChecker.CheckForNullProperty( operationResponse.Status, operationResponse, "Status" );

            // FaultDetails may be null, and then the three values taken from it become empty
            // strings instead of causing a null dereference.
            GeneralOperationFault faultDetails = operationResponse.Status.FaultDetails;
            // Placeholders {0} to {5} in the LogOperationResponseInformation resource receive, in
            // this order, the response type name, operation name, fault name, fault event ID,
            // exception details and fault message.
            return String.Format(
                CultureInfo.CurrentCulture,
                CrossTierResources.LogOperationResponseInformation,
                operationResponse.GetType().FullName,
                operationResponse.OperationName,
                operationResponse.Status.FaultName,
                faultDetails == null ? String.Empty : faultDetails.EventId.ToString( CultureInfo.CurrentCulture ),
                faultDetails == null ? String.Empty : faultDetails.ExceptionDetails,
                faultDetails == null ? String.Empty : faultDetails.Message );
        }

        /// <summary>
        /// Formats the exception as a string, suitable for a message in the event log.
        /// </summary>
        /// <remarks>
        /// This method is overridable in case a developer would like a custom string format
        /// for writing out the <see cref="Exception" /> object to the Window Event Log. By 
        /// default, this method will format a string using the <c>LogExceptionInformation</c> 
        /// resource.
        /// </remarks>
        /// <param name="ex">The exception to print into a string.</param>
        /// <returns>
        /// The string that should be printed to the Windows Event Log.
        /// </returns>
        protected virtual string FormatException( Exception ex )
        {
            ParameterChecker.CheckForNull( ex, "ex" );

            StringBuilder sb = new StringBuilder();
            // The first block fills the resource with the type name and ex.ToString(), which
            // already includes the message, stack trace and inner exceptions.
            sb.AppendLine(
                String.Format(
                    CultureInfo.CurrentCulture,
                    CrossTierResources.LogExceptionInformation,
                    ex.GetType().FullName,
                    ex.ToString() ) );

            // The data section is added only when the exception carries entries, and each key and
            // value pair goes through LogExceptionDataLine.
            if ( ex.Data != null &&
                 ex.Data.Count > 0 )
            {
                sb.AppendLine();
                sb.AppendLine( CrossTierResources.LogExceptionData );

                // Keys and values are formatted with String.Format, so a null value appears as an
                // empty string.
                foreach ( object key in ex.Data.Keys )
                {
                    AppendFormatLine(
                        sb,
                        CrossTierResources.LogExceptionDataLine,
                        key,
                        ex.Data[key] );
                }
            }

            // A CommerceLiveBaseException adds a final block with its Channel and EventId; other
            // exceptions end after the data section.
            CommerceLiveBaseException commerceLiveException = ex as CommerceLiveBaseException;
            if ( commerceLiveException != null )
            {
                sb.AppendLine();
                AppendFormatLine(
                    sb,
                    CrossTierResources.LogCommerceLiveExceptionInformation,
                    commerceLiveException.Channel,
                    commerceLiveException.EventId );
            }

            return sb.ToString();
        }

        /// <summary>
        /// Formats the exception as a string, suitable for a message in the event log.
        /// </summary>
        /// <remarks>
        /// This method is overridable in case a developer would like a custom string format
        /// for writing out the exception to the Window Event Log. By default, this method
        /// will format a string using the <c>LogProcessInformation</c> and
        /// <c>LogThreadInformation</c> resource, and will also add any additional information
        /// that's provided in the <paramref name="additionalInformation" /> collection.
        /// </remarks>
        /// <param name="message">The message to return with the appended information.</param>
        /// <param name="additionalInformation">Any additional information that should be included with the message.</param>
        /// <returns>The string that should be printed to the Windows Event Log.</returns>
        protected virtual string FormatMessageDetails( string message, KeyValuePair<string, string>[] additionalInformation )
        {
            StringBuilder sb = new StringBuilder();
            // The current Windows identity, which is the process account or an impersonated one,
            // and the thread's .NET principal are both gathered because they can differ.
            Process currentProcess = Process.GetCurrentProcess();
            Thread currentThread = Thread.CurrentThread;
            WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
            IIdentity threadIdentity = Thread.CurrentPrincipal.Identity;

            // The resulting layout is the original message, a blank line, then process, thread and
            // application details, then any additional key and value lines, and finally request
            // details when inside an HTTP request.
            sb.AppendLine( message );
            sb.AppendLine();

            // The authentication type is read through SafeGetAuthenticationType because reading it
            // can throw UnauthorizedAccessException.
            AppendFormatLine(
                sb,
                CrossTierResources.LogProcessInformation,
                currentProcess.Id,
                currentProcess.ProcessName,
                windowsIdentity.IsAuthenticated,
                SafeGetAuthenticationType(windowsIdentity),
                windowsIdentity.Name );

            sb.AppendLine();
            AppendFormatLine(
                sb,
                CrossTierResources.LogThreadInformation,
                currentThread.ManagedThreadId,
                currentThread.Name,
                threadIdentity.IsAuthenticated,
                SafeGetAuthenticationType( threadIdentity ),
                threadIdentity.Name );

            sb.AppendLine();
            // Outside a web request HttpContext.Current is null, so the virtual and physical
            // application paths are logged as empty strings.
            AppendFormatLine(
                sb,
                CrossTierResources.LogApplicationInformation,
                Thread.GetDomain().FriendlyName,
                Environment.MachineName,
                HttpContext.Current == null ? String.Empty : HttpRuntime.AppDomainAppVirtualPath,
                HttpContext.Current == null ? String.Empty : HttpRuntime.AppDomainAppPath );

            if ( additionalInformation != null &&
                 additionalInformation.Length > 0 )
            {
                // Each pair becomes an indented "key = value" line directly under the application
                // block, with no heading or blank line before it; a null or empty array adds
                // nothing.
                foreach ( KeyValuePair<string, string> keyValuePair in additionalInformation )
                {
                    AppendFormatLine(
                        sb,
                        "  {0} = {1}",
                        keyValuePair.Key,
                        keyValuePair.Value );
                }
            }

            // The request block is written only when there is a current HTTP request; a null User
            // leaves its three identity fields empty.
            if ( HttpContext.Current != null &&
                 HttpContext.Current.Request != null )
            {
                // The request's user comes from HttpContext.User, which can differ from the thread
                // principal logged above.
                HttpRequest request = HttpContext.Current.Request;
                IPrincipal webUser = HttpContext.Current.User;

                sb.AppendLine();

                AppendFormatLine(
                    sb,
                    CrossTierResources.LogRequestInformation,
                    request.Url,
                    request.Path,
                    request.UserHostAddress,
                    webUser == null ? String.Empty : webUser.Identity.IsAuthenticated.ToString(),
                    webUser == null ? String.Empty : SafeGetAuthenticationType( webUser.Identity ),
                    webUser == null ? String.Empty : webUser.Identity.Name );
            }

            return sb.ToString();
        }

        private static void TraceEventLogWriteException( Exception eventWriteException, string attemptedEventMessage )
        {
            // Every failed write ends here. Debug.Assert runs only in debug builds, so in release
            // builds this method does nothing and the failure goes no further.
            System.Diagnostics.Debug.Assert( eventWriteException != null,
                "The value of eventWriteException should never be null." );
        }

        private static string SafeGetAuthenticationType( IIdentity identity )
        {
            try
            {
                // Only UnauthorizedAccessException is turned into an empty string; any other
                // exception from AuthenticationType still propagates.
                return identity.AuthenticationType;
            }
            catch ( UnauthorizedAccessException )
            {
                return String.Empty;
            }
        }

        private static StringBuilder AppendFormatLine( StringBuilder sb, string format, params object[] args )
        {
            System.Diagnostics.Debug.Assert( sb != null,
                "The value of sb should never be null." );

            // Formats with the current culture, ends the line, and returns the builder so calls
            // can be chained.
            return sb.AppendLine( String.Format( CultureInfo.CurrentCulture, format, args ) );
        }
    }
}
