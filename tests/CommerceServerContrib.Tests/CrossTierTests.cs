// The tests share the stand-in data folder (COMMERCESERVER_DATA) and the hosted example site: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CommerceServerContrib.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using CommerceServer.Foundation;
    using CommerceServer.Foundation.RequestTemplates;
    using CommerceServerContrib.CrossTier;
    using CommerceServerContrib.CrossTier.Configuration;
    using CommerceServerContrib.CrossTier.Diagnostics;
    using CommerceServerContrib.CrossTier.Entities;
    using CommerceServerContrib.CrossTier.Exceptions;
    using CommerceServerContrib.CrossTier.Helpers;
    using CommerceServerContrib.CrossTier.Providers;
    using Microsoft.Practices.Unity;
    using Xunit;

    /// <summary>
    /// Each test writes its configuration to a new temporary file. Tests whose code reads the
    /// application's own configuration (Unity, the event log) run in a separate AppDomain through
    /// InDomain, whose config file is that temp file, and send back one string through Report.
    /// </summary>
    public class CrossTierTests
    {
        /// <summary>
        /// Put ahead of every body WriteConfig writes, so both the presentation group and the unity
        /// section map to their handler types, whichever of them a body contains.
        /// </summary>
        private const string SectionDeclarations = @"<configSections>
    <sectionGroup name=""commerceLiveWeb""><section name=""presentation"" type=""CommerceServerContrib.CrossTier.Configuration.PresentationConfigurationSection, CommerceServerContrib.CrossTier""/></sectionGroup>
    <section name=""unity"" type=""Microsoft.Practices.Unity.Configuration.UnityConfigurationSection, Microsoft.Practices.Unity.Configuration""/>
  </configSections>";

        /// <summary>
        /// A string.Format template whose {0} takes the csrf settings XML from LoadPresentation, so
        /// any literal brace added here must be doubled. The default brand sets secure pages, a
        /// key, user security and an exception policy, while Shop sets only its own key and policy,
        /// which shows what merging fills in.
        /// </summary>
        private const string Presentation = @"<commerceLiveWeb>
    <presentation renderFileLocation=""~/Views"" preferredRenderTypes=""Xslt,Ascx"">
      {0}
      <defaultBrand name=""Default"">
        <securePages requireSsl=""true"" sslOffloadPort=""8443""><addPage path=""/Checkout.aspx""/></securePages>
        <encryptionKeys>
          <encryptionKey name=""CookieKey"" encryptionProviderType=""AesEncryptionProvider""><key name=""aes"" value=""a2V5""/></encryptionKey>
        </encryptionKeys>
        <userSecurityManagement path=""/shop"">
          <registeredUser sslMode=""Dual"" secureEncryptionKeyName=""CookieKey"" nonSecureEncryptionKeyName=""CookieKey""/>
          <anonymousUser cookieName=""anon"" timeout=""01:00:00""/>
        </userSecurityManagement>
        <exceptionHandling defaultExceptionPolicy=""Default""/>
      </defaultBrand>
      <brands>
        <brand name=""Shop"">
          <encryptionKeys>
            <encryptionKey name=""ShopKey"" encryptionProviderType=""RsaEncryptionProvider""><key name=""public"" value=""01""/></encryptionKey>
          </encryptionKeys>
          <exceptionHandling defaultExceptionPolicy=""Shop""/>
        </brand>
      </brands>
    </presentation>
  </commerceLiveWeb>";

        [Fact]
        public void PresentationSectionLoadsBrandsAndABrandTakesWhatItLeavesUnsetFromTheDefaultBrand()
        {
            PresentationConfigurationSection section = LoadPresentation(string.Empty);

            // MergeWith fills the parts Shop leaves unset from the default brand, so every user
            // security value asserted below comes from the default brand's XML.
            Brand defaultBrand = new Brand(section.DefaultBrand);
            Brand shop = new Brand(section.Brands.Cast<BrandElement>().Single());
            shop.MergeWith(defaultBrand);

            Assert.Equal("Shop", shop.Name);
            Assert.True(shop.SecurePageSettings.RequireSsl);
            Assert.Equal(8443, shop.SecurePageSettings.SslOffloadPort);
            // Checks the raw element collection, not the merged brand.
            Assert.Equal("/Checkout.aspx", section.DefaultBrand.SecurePages[0].Path);
            Assert.Equal("/shop", shop.UserSecurityManagement.Path);
            Assert.Equal(UserCookieSslMode.Dual, shop.UserSecurityManagement.RegisteredUser.SslMode);
            // No cookie name is set on registeredUser in the XML, so this is the value the
            // configuration supplies when it is unset.
            Assert.Equal("__CLRegisteredUser", shop.UserSecurityManagement.RegisteredUser.SecureCookieName);
            Assert.Equal("anon", shop.UserSecurityManagement.AnonymousUser.CookieName);
            Assert.Equal(TimeSpan.FromHours(1), shop.UserSecurityManagement.AnonymousUser.Timeout);
            // Shop sets its own policy, so merging keeps "Shop" and not the default brand's
            // "Default".
            Assert.Equal("Shop", shop.ExceptionHandling.DefaultExceptionPolicy);
            // Encryption keys are combined: CookieKey comes from the default brand and ShopKey
            // from Shop.
            Assert.Equal(new[] { "CookieKey", "ShopKey" }, shop.EncryptionProviders.Keys.OrderBy(k => k));
            Assert.Equal("a2V5", shop.EncryptionProviders["CookieKey"].EncryptionKeys["aes"].Value);
        }

        [Fact]
        public void UnsetUserPartsAreAbsentAndTheAnonymousTimeoutHasItsDefault()
        {
            PresentationConfigurationSection section = LoadPresentation(string.Empty);
            // Without MergeWith, Shop has no userSecurityManagement element of its own, so the
            // part is not mapped and RegisteredUser is null.
            Brand shop = new Brand(section.Brands.Cast<BrandElement>().Single());

            Assert.False(shop.UserSecurityManagement.IsMappedToConfiguration);
            Assert.Null(shop.UserSecurityManagement.RegisteredUser);
            // Fresh elements show the defaults that apply when an attribute is left out.
            Assert.Equal(AnonymousUserElement.TimeoutDefaultValue, new AnonymousUserElement().Timeout);
            Assert.Equal(UserCookieSslMode.Flexible, new RegisteredUserElement().SslMode);
        }

        [Fact]
        public void CsrfRedirectWithoutErrorPageFailsAtLoad()
        {
            // The load fails when RedirectToPage is given without errorPage; the second load shows
            // that adding errorPage is enough.
            var ex = Assert.Throws<ConfigurationErrorsException>(
                () => LoadPresentation(@"<csfrSettings errorHandlingBehavior=""RedirectToPage""/>"));
            Assert.Contains("The errorHandlingBehavior value 'RedirectToPage' requires the errorPage attribute.", ex.Message);

            Assert.Equal("/error.aspx", LoadPresentation(@"<csfrSettings errorHandlingBehavior=""RedirectToPage"" errorPage=""/error.aspx""/>").CsrfSettings.ErrorPage);
        }

        [Fact]
        public void UnityHelperSetsUpContainersAndFindsAliasesInTheContainerThenInTheSection()
        {
            // One alias sits at section level, Default registers StringBuilder under the name
            // Builder, and Shop registers ArrayList without a name.
            string result = InDomain(Unity(@"<alias alias=""Shared"" type=""System.Text.StringBuilder, mscorlib""/>
                <container name=""Default""><register name=""Builder"" type=""System.Text.StringBuilder, mscorlib""/></container>
                <container name=""Shop""><register type=""System.Collections.ArrayList, mscorlib""/></container>"), () =>
            {
                IUnityContainer shop;
                // Expected, in order: "SHOP" finds Shop regardless of case, Shop has ArrayList,
                // "Other" is not found, "builder" matches Builder in Default regardless of case,
                // "shared" in Shop falls back to the section alias, an unknown container still
                // resolves Builder, which only Default registers, and an unknown name gives null.
                Report(string.Join(",",
                    UnityHelper.TryGetContainer("SHOP", out shop),
                    shop.IsRegistered<System.Collections.ArrayList>(),
                    UnityHelper.TryGetContainer("Other", out shop),
                    UnityHelper.GetTypeForAlias("Default", "builder").Name,
                    UnityHelper.GetTypeForAlias("Shop", "shared").Name,
                    UnityHelper.GetTypeForAlias("Unknown", "Builder").Name,
                    UnityHelper.GetTypeForAlias("Shop", "Missing") == null));
            });

            Assert.Equal("True,True,False,StringBuilder,StringBuilder,StringBuilder,True", result);
        }

        [Fact]
        public void UnityHelperRefusesARegistrationWhoseTypeDoesNotExist()
        {
            // A registration naming a type that cannot be loaded.
            string result = InDomain(Unity(@"<container name=""Default""><register type=""No.Such.Type, mscorlib""/></container>"), () =>
            {
                IUnityContainer container;
                try
                {
                    // The bad type ends TryGetContainer with an ArgumentException and not with a
                    // false result, and the "no error" report makes the assertion show it if
                    // nothing is thrown.
                    UnityHelper.TryGetContainer("Default", out container);
                    Report("no error");
                }
                catch (ArgumentException ex)
                {
                    Report(ex.Message);
                }
            });

            Assert.Equal("The type 'No.Such.Type, mscorlib' named in the unity configuration does not exist.", result);
        }

        [Fact]
        public void SerializationHelperRoundTripsUserCookiesAndParameterSelections()
        {
            var cookie = new UserCookie { User = new User { Id = "u1", Email = "a@b.c", RememberMe = true }, CookieName = "c", IssueDate = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc) };
            var selections = new List<ParameterSelection> { new ParameterSelection { Id = "Search_Category", SetType = "QueryString", ContextValue = "cat", DefaultValue = "Books" } };

            // The same values go through both supported formats.
            foreach (string outputType in new[] { "xml", "json" })
            {
                UserCookie cookieBack = SerializationHelper.Deserialize<UserCookie>(SerializationHelper.Serialize(cookie, outputType), outputType);
                Assert.Equal("a@b.c", cookieBack.User.Email);
                Assert.True(cookieBack.User.RememberMe);
                // Compared in UTC, so a date that comes back as local time still matches.
                Assert.Equal(cookie.IssueDate, cookieBack.IssueDate.ToUniversalTime());

                var selectionsBack = SerializationHelper.Deserialize<List<ParameterSelection>>(SerializationHelper.Serialize(selections, outputType), outputType);
                Assert.Equal("Books", selectionsBack.Single().DefaultValue);
                Assert.Equal("QueryString", selectionsBack.Single().SetType);
            }

            // An unknown output type gives null instead of text.
            Assert.Null(SerializationHelper.Serialize(cookie, "object"));
        }

        [Fact]
        public void CacheKeyHoldsTemplateParametersOutputTypeAndCulture()
        {
            var parameters = new RequestTemplateParameterCollection();
            parameters.Add(new RequestTemplateParameter("Search_Category", "Books"));
            var provider = new DefaultRequestTemplateCacheKeyProvider();

            // Key parts are joined with underscores: template name, each parameter name and value,
            // then the output type and culture in lower case ("XML" becomes "xml", "en-US" becomes
            // "en-us").
            Assert.Equal("GetItems_Search_Category_Books_xml_en-us", provider.GetCacheKey("GetItems", parameters, "XML", "en-US"));

            // The thread culture is saved and put back in finally, so other tests on this thread
            // keep theirs.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                // A null culture falls back to the current thread culture, so with en-US set both
                // keys must be equal; null parameters and output type are accepted too.
                Assert.Equal(provider.GetCacheKey("GetItems", null, null, "en-US"), provider.GetCacheKey("GetItems", null, null, null));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EventLogWritesExceptionsAndFailedResponses()
        {
            // A new folder per run, passed to the other domain as domain data under "folder" and
            // not captured by the lambda, because the delegate must cross into that domain.
            string folder = Path.Combine(Path.GetTempPath(), "eventlog-" + Guid.NewGuid().ToString("N"));
            string entries = InDomain(null, () =>
            {
                string logFolder = (string)AppDomain.CurrentDomain.GetData("folder");
                // Points Mono's event log at local files in that folder before the log is created,
                // so the entries can be read back as files.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + logFolder);
                var log = new CLEventLog("CrossTierTests", CLClientTraceSource.CrossTier);
                log.WriteException(new CommerceLiveBaseException("Shop", "broken") { EventId = 42 });
                var response = new CommerceResponse();
                response.OperationResponses.Add(new CommerceOperationResponse { OperationName = "Query", Status = new CommerceResponseStatus { Success = true } });
                response.OperationResponses.Add(new CommerceOperationResponse { OperationName = "Update", Status = new CommerceResponseStatus { FaultName = "ItemDoesNotExist", FaultDetails = new GeneralOperationFault { Message = "no such user" } } });
                // The response has one successful and one failed operation; only the failed Update
                // is expected in the log.
                log.WriteResponseIfFailed(response);
                // All log files are read in path order and joined, so the assertions below search
                // every entry at once.
                Report(string.Join("\n---\n", Directory.GetFiles(logFolder, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(File.ReadAllText)));
            }, folder);

            Assert.Contains("broken", entries);
            Assert.Contains("Channel: Shop, event id: 42", entries);
            Assert.Contains("Operation: Update", entries);
            Assert.Contains("Message: no such user", entries);
            Assert.DoesNotContain("Operation: Query", entries);
        }

        private static PresentationConfigurationSection LoadPresentation(string csrf)
        {
            // Each call writes a new file and opens it as a mapped configuration, so the test
            // process's own config file is never used; an invalid section makes GetSection throw.
            string file = WriteConfig(string.Format(Presentation, csrf));
            var map = new ExeConfigurationFileMap { ExeConfigFilename = file };
            return (PresentationConfigurationSection)ConfigurationManager
                .OpenMappedExeConfiguration(map, ConfigurationUserLevel.None)
                .GetSection("commerceLiveWeb/presentation");
        }

        private static string Unity(string body)
        {
            // Wraps containers and aliases in the unity root element, with its schema namespace,
            // for InDomain's config file.
            return @"<unity xmlns=""http://schemas.microsoft.com/practices/2010/unity"">" + body + "</unity>";
        }

        private static string WriteConfig(string body)
        {
            // GetTempFileName gives a new unique file each time, so no two loads share a
            // configuration file.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<configuration>" + SectionDeclarations + body + "</configuration>");
            return file;
        }

        private static void Report(string result)
        {
            // Stored in the current domain's data under "result", where InDomain reads it once
            // DoCallBack returns; a body that never reports yields null.
            AppDomain.CurrentDomain.SetData("result", result);
        }

        /// <summary> Runs a test body in an application domain of its own, with its own configuration file. </summary>
        private static string InDomain(string configBody, CrossAppDomainDelegate body, string folder = null)
        {
            // The new domain uses the test base directory so it loads the same assemblies, and its
            // config file holds the declarations plus the body, or the declarations alone when
            // configBody is null.
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = WriteConfig(configBody ?? string.Empty) };
            AppDomain domain = AppDomain.CreateDomain("test", null, setup);
            try
            {
                // Set before the callback runs, so the body can read it; it may be null.
                domain.SetData("folder", folder);
                domain.DoCallBack(body);
                return (string)domain.GetData("result");
            }
            finally
            {
                // Unloaded in finally, so the domain goes away even when the body throws, and the
                // exception still reaches the test.
                AppDomain.Unload(domain);
            }
        }
    }
}
