/*
 * Copies the example site into a fresh temp folder without its bin, fills a new bin with the test
 * run's DLLs, and starts ASP.NET on that folder through ApplicationHost, which creates
 * SiteHostAgent in the site's AppDomain and hands back a proxy. Get and Post build a Cookie header
 * from Cookies and send it through the agent. The agent runs the request in HttpRuntime with a
 * custom SimpleWorkerRequest that records status, headers and Set-Cookie lines into a serializable
 * SiteResponse. Send then folds those Set-Cookie lines back into Cookies. Run executes a delegate
 * in that AppDomain under a stand-alone HttpContext, and Dispose deletes the copy.
 */
namespace CommerceServerContrib.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Web;
    using System.Web.Hosting;

    /// <summary>
    /// Hosts a copy of example/ in process: ASP.NET runs it in its own AppDomain, with the test's assemblies in
    /// its bin. Requests carry the cookies earlier responses set (Cookies; clear it for a new visitor).
    /// </summary>
    public sealed class SiteHost : IDisposable
    {
        /// <summary>
        /// Proxy to the agent living in the site's AppDomain, so every call on it crosses the
        /// AppDomain boundary.
        /// </summary>
        private readonly SiteHostAgent _agent;

        public SiteHost()
        {
            string example = FindExample();
            // A new GUID in "N" form (no hyphens) gives each host its own folder, so two hosts
            // never share files.
            Root = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(example, "*", SearchOption.AllDirectories))
            {
                // The + 1 drops the separator after the example path: for example
                // "...\example\Views\a.xslt" becomes "Views\a.xslt".
                string relative = file.Substring(example.Length + 1);
                // The example's own bin is left out because a new bin is filled from the test run
                // below; the ordinal prefix check matches only a lower-case "bin" folder.
                if (!relative.StartsWith("bin" + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    // File.Copy does not create folders, so each file's parent folder is created
                    // first.
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Root, relative)));
                    File.Copy(file, Path.Combine(Root, relative));
                }
            }

            Directory.CreateDirectory(Path.Combine(Root, "bin"));
            // The site's AppDomain loads SiteHostAgent and any delegate passed to Run from its
            // bin, so every DLL beside the test assembly is copied there.
            foreach (string assembly in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(assembly, Path.Combine(Root, "bin", Path.GetFileName(assembly)));
            }

            Cookies = new Dictionary<string, string>();
            // Runs last, after bin is filled, because the new AppDomain loads SiteHostAgent from
            // it; the site is mapped at virtual root "/" on Root.
            _agent = (SiteHostAgent)ApplicationHost.CreateApplicationHost(typeof(SiteHostAgent), "/", Root);
        }

        /// <summary>The physical folder of the hosted copy.</summary>
        public string Root { get; private set; }

        /// <summary>
        /// Name-to-value pairs sent with every request and updated from each response's Set-Cookie
        /// lines.
        /// </summary>
        public Dictionary<string, string> Cookies { get; private set; }

        public SiteResponse Get(string pathAndQuery)
        {
            return Send("GET", pathAndQuery, null);
        }

        /// <summary>Posts form fields ("name", "value", "name", "value", ...).</summary>
        public SiteResponse Post(string pathAndQuery, params string[] fields)
        {
            var form = new StringBuilder();
            // Reads fields in pairs; a trailing name without a value is dropped, so ("a", "1",
            // "b") posts "a=1".
            for (int i = 0; i + 1 < fields.Length; i += 2)
            {
                // UrlEncode writes a space as '+' and escapes '&' and '=', so ("q", "a b", "x",
                // "&") becomes "q=a+b&x=%26".
                form.Append(form.Length == 0 ? string.Empty : "&").Append(HttpUtility.UrlEncode(fields[i])).Append('=').Append(HttpUtility.UrlEncode(fields[i + 1]));
            }

            return Send("POST", pathAndQuery, form.ToString());
        }

        /// <summary>
        /// Runs code in the site's AppDomain, within a request for Default.aspx. The delegate must not capture
        /// locals (it is serialized into the site's AppDomain); the result must be serializable.
        /// </summary>
        public object Run(Func<object> action)
        {
            return _agent.Run(action);
        }

        public void Dispose()
        {
            // A delete that throws IOException is swallowed and leaves the folder behind, so
            // teardown still completes.
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }

        private SiteResponse Send(string verb, string pathAndQuery, string form)
        {
            // Joins the cookies as "a=1; b=2"; with none it is empty, which WorkerRequest turns
            // into no Cookie header.
            string cookieHeader = string.Join("; ", Cookies.Select(c => c.Key + "=" + c.Value));
            SiteResponse response = _agent.Process(verb, pathAndQuery, form, cookieHeader);
            foreach (string setCookie in response.SetCookies)
            {
                // Only the first segment holds name=value; the later segments are attributes such
                // as path and expires.
                string[] parts = setCookie.Split(';');
                int equals = parts[0].IndexOf('=');
                string name = parts[0].Substring(0, equals).Trim();
                string value = parts[0].Substring(equals + 1);
                // Finds the expires attribute in any letter case; a session cookie has none and
                // gives null.
                string expires = parts.Skip(1).Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("expires=", StringComparison.OrdinalIgnoreCase));
                // An empty value or an expiry before now counts as a deletion; Substring(8) skips
                // the eight characters of "expires=".
                if (value.Length == 0 || (expires != null && DateTime.Parse(expires.Substring(8), CultureInfo.InvariantCulture).ToUniversalTime() < DateTime.UtcNow))
                {
                    Cookies.Remove(name);
                }
                else
                {
                    // A repeated name overwrites the stored value, so the last Set-Cookie for a
                    // name wins.
                    Cookies[name] = value;
                }
            }

            return response;
        }

        private static string FindExample()
        {
            // Walks from the test's base folder up through each parent and stops at the first one
            // holding example/web.config.
            for (var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder != null; folder = folder.Parent)
            {
                if (File.Exists(Path.Combine(folder.FullName, "example", "web.config")))
                {
                    return Path.Combine(folder.FullName, "example");
                }
            }

            // Reached when the drive root has been passed without a match.
            throw new DirectoryNotFoundException("example/web.config not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }

    /// <summary>
    /// Serializable so the agent's result is copied by value back into the test's AppDomain.
    /// </summary>
    [Serializable]
    public class SiteResponse
    {
        public SiteResponse()
        {
            // Header names compare without regard to case, as HTTP header names do.
            Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Kept apart from Headers because a response can set several cookies, and a dictionary
            // would keep only the last.
            SetCookies = new List<string>();
        }

        /// <summary>
        /// Stays 0 if the runtime never calls SendStatus.
        /// </summary>
        public int Status { get; set; }

        public string Body { get; set; }

        public Dictionary<string, string> Headers { get; private set; }

        public List<string> SetCookies { get; private set; }
    }

    /// <summary>Lives in the site's AppDomain and hands requests to ASP.NET.</summary>
    public class SiteHostAgent : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            // A null lease gives the proxy an unlimited lifetime, so it stays usable however long
            // the test class runs.
            return null;
        }

        public SiteResponse Process(string verb, string pathAndQuery, string form, string cookieHeader)
        {
            // The page must be app-relative, so the leading '/' goes; only the first '?' splits,
            // so "/Catalog.aspx?category=Helmets" gives "Catalog.aspx" and "category=Helmets".
            string[] parts = pathAndQuery.TrimStart('/').Split(new[] { '?' }, 2);
            var output = new StringWriter();
            var request = new WorkerRequest(parts[0], parts.Length > 1 ? parts[1] : string.Empty, output, verb, form, cookieHeader);
            // The runtime can finish the request on another thread, so completion is awaited on
            // Done rather than assumed on return.
            HttpRuntime.ProcessRequest(request);
            // Waits up to 60 seconds; the wait's result is ignored, so a slower request returns
            // whatever was captured by then.
            request.Done.WaitOne(TimeSpan.FromSeconds(60));
            // The writer is read only after the wait, when the page output has been written to it.
            request.Response.Body = output.ToString();
            return request.Response;
        }

        public object Run(Func<object> action)
        {
            // Code run this way sees HttpContext.Current for Default.aspx, although no request
            // goes through the pipeline.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("Default.aspx", string.Empty, new StringWriter()));
            try
            {
                return action();
            }
            finally
            {
                // Cleared in finally so the thread carries no stale context into later calls, even
                // when the delegate throws.
                HttpContext.Current = null;
            }
        }

        /// <summary>
        /// Extends SimpleWorkerRequest with a verb, a form body, a Cookie header and capture of the
        /// response.
        /// </summary>
        private sealed class WorkerRequest : SimpleWorkerRequest
        {
            private readonly string _page;
            private readonly string _verb;
            private readonly byte[] _body;
            private readonly string _cookieHeader;

            public WorkerRequest(string page, string query, TextWriter output, string verb, string form, string cookieHeader)
                : base(page, query, output)
            {
                _page = page;
                _verb = verb;
                // Null for GET, which makes the body-length methods return 0 and the content
                // headers absent.
                _body = form == null ? null : Encoding.UTF8.GetBytes(form);
                _cookieHeader = cookieHeader;
                Response = new SiteResponse();
                // Unsignalled until EndOfRequest, and Process blocks on it.
                Done = new ManualResetEvent(false);
            }

            public SiteResponse Response { get; private set; }

            public ManualResetEvent Done { get; private set; }

            // The base class takes what follows the first '/' of the page for path info.
            public override string GetUriPath()
            {
                // The leading '/' places the page directly under the "/" virtual root.
                return "/" + _page;
            }

            public override string GetFilePath()
            {
                return GetUriPath();
            }

            public override string GetPathInfo()
            {
                return string.Empty;
            }

            public override string GetFilePathTranslated()
            {
                // Maps the page onto the physical copy under Root.
                return Path.Combine(HttpRuntime.AppDomainAppPath, _page);
            }

            public override string GetHttpVerbName()
            {
                return _verb;
            }

            public override string GetKnownRequestHeader(int index)
            {
                switch (index)
                {
                    case HeaderCookie:
                        // Null leaves the header out instead of sending an empty one.
                        return _cookieHeader.Length == 0 ? null : _cookieHeader;
                    case HeaderContentType:
                        // A body is always a URL-encoded form, as built by Post.
                        return _body == null ? null : "application/x-www-form-urlencoded";
                    case HeaderContentLength:
                        return _body == null ? null : _body.Length.ToString(CultureInfo.InvariantCulture);
                    default:
                        return base.GetKnownRequestHeader(index);
                }
            }

            public override byte[] GetPreloadedEntityBody()
            {
                return _body;
            }

            public override int GetPreloadedEntityBodyLength()
            {
                return _body == null ? 0 : _body.Length;
            }

            public override int GetTotalEntityBodyLength()
            {
                return GetPreloadedEntityBodyLength();
            }

            public override bool IsEntireEntityBodyIsPreloaded()
            {
                // The whole body is handed over through GetPreloadedEntityBody, so the runtime has
                // nothing left to read.
                return true;
            }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                // Only the code is kept; the description is dropped.
                Response.Status = statusCode;
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                // Known headers go by name through the same path, so Set-Cookie lands in
                // SetCookies however it is sent.
                SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (string.Equals(name, "Set-Cookie", StringComparison.OrdinalIgnoreCase))
                {
                    Response.SetCookies.Add(value);
                }
                else
                {
                    // A later header with the same name replaces the earlier value.
                    Response.Headers[name] = value;
                }
            }

            public override void EndOfRequest()
            {
                // The base class finishes first; then Done releases the waiting Process.
                base.EndOfRequest();
                Done.Set();
            }
        }
    }
}
