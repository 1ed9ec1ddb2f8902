/*
 * Runs the web library inside the example site held by the shared SiteHost fixture, in two ways.
 * Get and Post send requests; cookies they set collect in _site.Cookies and go back with later
 * requests. Run executes a delegate inside the site, returns its result as an object that the
 * tests cast, and lets its exceptions escape to Assert.Throws. Sign-in tests sign up their own
 * address first, then check statuses, Location headers and the cookie jar. xUnit shares one
 * fixture across the class, so each test first empties the jar and no earlier sign-in carries
 * over.
 */
namespace CommerceServerContrib.Tests
{
    using System;
    using System.Globalization;
    using System.Security.Principal;
    using System.Text.RegularExpressions;
    using CommerceServerContrib.CrossTier;
    using CommerceServerContrib.CrossTier.Interfaces;
    using CommerceServerContrib.Web;
    using CommerceServerContrib.Web.Helpers;
    using Xunit;

    /// <summary>
    /// The web library's service location, brands, settings, resources, security and users, through the
    /// example site hosted in process.
    /// </summary>
    public class BrandsSecurityAndUsersTests : IClassFixture<SiteHost>
    {
        private readonly SiteHost _site;

        public BrandsSecurityAndUsersTests(SiteHost site)
        {
            _site = site;
            // The fixture, and so its cookie jar, outlives each test, so clearing it here makes
            // every test start as an anonymous visitor.
            _site.Cookies.Clear();
        }

        [Fact]
        public void EncryptsAndDecryptsWithNamedAesAndRsaKeys()
        {
            // The three entries are the first three characters of the AES ciphertext, its
            // decryption, and the RSA round trip.
            var result = (string[])_site.Run(() =>
            {
                string aes = EncryptionHelper.Encrypt("secret", "CookieKey");
                string rsa = EncryptionHelper.Encrypt("secret", "RsaKey");
                // If the RSA group gave back the plain text unchanged, the third entry would be
                // null and the assertion would fail, so this also proves RSA really changed the
                // text.
                return new[] { aes.Substring(0, 3), EncryptionHelper.Decrypt(aes, "CookieKey"), rsa == "secret" ? null : EncryptionHelper.Decrypt(rsa, "RsaKey") };
            });

            // Expected: the AES output starts with "024", and both key groups decrypt back to
            // "secret".
            Assert.Equal(new[] { "024", "secret", "secret" }, result);
        }

        [Fact]
        public void MissingKeyGroupIsReported()
        {
            // Asking for a key group the configuration lacks throws MissingFieldException out of
            // Run, and the message names the group.
            var error = Assert.Throws<MissingFieldException>(() => _site.Run(() => EncryptionHelper.Encrypt("secret", "NoSuchKey")));
            Assert.Contains("NoSuchKey", error.Message);
        }

        [Fact]
        public void SignUpThenSignInSetsCookiesAndLaterRequestsReadTheUser()
        {
            // Sign-up has to answer with a page mentioning "created" before the same credentials
            // can sign in.
            Assert.Contains("created", _site.Post("/SignUp.aspx", "email", "ann@example.com", "password", "secret1").Body);
            SiteResponse signIn = _site.Post("/SignIn.aspx", "email", "ann@example.com", "password", "secret1");

            // A good sign-in redirects (302) and leaves the forms ticket cookie plus the
            // registered-user cookie, whose value must not hold the address as plain text.
            Assert.Equal(302, signIn.Status);
            Assert.True(_site.Cookies.ContainsKey(".ASPXAUTH"));
            Assert.DoesNotContain("ann@example.com", _site.Cookies["__CLRegisteredUser"]);
            // The next request carries both cookies back: the home page names the user and also
            // contains the registered-user cookie's value.
            string home = _site.Get("/Default.aspx").Body;
            Assert.Contains("Signed in as ann@example.com", home);
            Assert.Contains(_site.Cookies["__CLRegisteredUser"], home);
            // Even with a Forms principal for the same user placed on the current context,
            // IsUserIdentityValid answers false when handed null.
            Assert.False((bool)_site.Run(() =>
            {
                System.Web.HttpContext.Current.User = new GenericPrincipal(new GenericIdentity("ann@example.com", "Forms"), null);
                return PresentationServiceLocator.Current.GetImplementation<IAuthenticationProvider>().IsUserIdentityValid(null);
            }));
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            // The user signs up with one password and then signs in with another.
            _site.Post("/SignUp.aspx", "email", "bob@example.com", "password", "secret1");
            SiteResponse signIn = _site.Post("/SignIn.aspx", "email", "bob@example.com", "password", "wrong1");

            // A refused sign-in renders the form again (200, no redirect) with an error, and it
            // sets neither cookie.
            Assert.Equal(200, signIn.Status);
            Assert.Contains("not right", signIn.Body);
            Assert.DoesNotContain(".ASPXAUTH", _site.Cookies.Keys);
            Assert.DoesNotContain("__CLRegisteredUser", _site.Cookies.Keys);
        }

        [Fact]
        public void SignOutClearsTheCookies()
        {
            _site.Post("/SignUp.aspx", "email", "cy@example.com", "password", "secret1");
            _site.Post("/SignIn.aspx", "email", "cy@example.com", "password", "secret1");
            // Signing out redirects to the sign-in page; afterwards the jar holds neither cookie,
            // so the home page treats the visitor as anonymous.
            SiteResponse signOut = _site.Get("/SignOut.aspx");

            Assert.Equal("/SignIn.aspx", signOut.Headers["Location"]);
            Assert.False(_site.Cookies.ContainsKey(".ASPXAUTH"));
            Assert.False(_site.Cookies.ContainsKey("__CLRegisteredUser"));
            Assert.Contains("not signed in", _site.Get("/Default.aspx").Body);
        }

        [Fact]
        public void ResetPasswordSignsIn()
        {
            _site.Post("/SignUp.aspx", "email", "dee@example.com", "password", "secret1");
            // The reset page shows the new password after "Your new password: "; the capture stops
            // at the next tag and is HTML-decoded because the page encodes it.
            string reset = _site.Post("/ResetPassword.aspx", "email", "dee@example.com").Body;
            string password = System.Web.HttpUtility.HtmlDecode(Regex.Match(reset, "Your new password: ([^<]*)<").Groups[1].Value);

            // The old password is now refused (200) while the new one signs in (302).
            Assert.Equal(200, _site.Post("/SignIn.aspx", "email", "dee@example.com", "password", "secret1").Status);
            Assert.Equal(302, _site.Post("/SignIn.aspx", "email", "dee@example.com", "password", password).Status);
        }

        [Fact]
        public void ResetPasswordOfUnknownUserSaysTheUserCouldNotBeValidated()
        {
            // No user was signed up with this address, so the reset has nobody to validate.
            string reset = _site.Post("/ResetPassword.aspx", "email", "nobody@example.com").Body;

            Assert.Contains("The membership user could not be validated.", reset);
        }

        [Fact]
        public void CheckoutFlowCookieIsSetOnTheFirstStepAndDroppedAfterTheLast()
        {
            // The first Step1 request issues the flow cookie, and its value is kept before Step2
            // removes it.
            _site.Get("/Checkout/Step1.aspx");
            string flowId = _site.Cookies["__CLCheckoutFlowId"];
            string again = _site.Get("/Checkout/Step1.aspx").Body;
            string last = _site.Get("/Checkout/Step2.aspx").Body;

            // The id is a lower-case GUID in braces, 38 characters. The second Step1 and Step2
            // both show that same id, so it is reused rather than issued again. After Step2 the
            // jar no longer holds the cookie.
            Assert.Matches("^{[0-9a-f-]{36}}$", flowId);
            Assert.Contains(flowId, again);
            Assert.Contains(flowId, last);
            Assert.False(_site.Cookies.ContainsKey("__CLCheckoutFlowId"));
            // Issuing the cookie twice within one request keeps the later value: GetCheckoutFlowId
            // reads "second", not "first".
            Assert.Equal("second", _site.Run(() =>
            {
                UserCookieHelper.IssueCheckoutFlowIdCookie("first");
                UserCookieHelper.IssueCheckoutFlowIdCookie("second");
                return UserCookieHelper.GetCheckoutFlowId();
            }));
        }

        [Fact]
        public void RedirectOutsideTheDomainWhiteListEndsInNotFound()
        {
            _site.Post("/SignUp.aspx", "email", "eve@example.com", "password", "secret1");
            // ReturnUrl values, URL-decoded: an absolute URL on a host outside the white list, an
            // absolute URL on LocalHost, and the relative path /Checkout/Step1.aspx.
            SiteResponse outside = _site.Post("/SignIn.aspx?ReturnUrl=http%3A%2F%2Fevil.example.com%2F", "email", "eve@example.com", "password", "secret1");
            SiteResponse listed = _site.Post("/SignIn.aspx?ReturnUrl=http%3A%2F%2FLocalHost%2FDefault.aspx", "email", "eve@example.com", "password", "secret1");
            SiteResponse relative = _site.Post("/SignIn.aspx?ReturnUrl=%2fCheckout%2fStep1.aspx", "email", "eve@example.com", "password", "secret1");

            // A host outside the list ends in 404 instead of a redirect. The listed host and the
            // relative path redirect with the Location decoded and the host's casing kept as sent.
            Assert.Equal(404, outside.Status);
            Assert.Equal(302, listed.Status);
            Assert.Equal("http://LocalHost/Default.aspx", listed.Headers["Location"]);
            Assert.Equal(302, relative.Status);
            Assert.Equal("/Checkout/Step1.aspx", relative.Headers["Location"]);
        }

        [Fact]
        public void BrandsByNameTakeUnsetValuesFromTheDefaultBrand()
        {
            // Looking up "outlet" returns the brand whose Name is "Outlet". Current is the Default
            // brand, and two brands exist in all.
            var result = (string)_site.Run(() =>
            {
                IBrandProvider brands = PresentationServiceLocator.Current.BrandProvider;
                Brand outlet = brands.GetBrandByName("outlet");
                Brand current = brands.Current;
                return string.Join("|", outlet.Name, current.Name, brands.GetAllBrands().Count,
                    outlet.UserSecurityManagement.RegisteredUser.SecureCookieName,
                    outlet.ExceptionHandling.DefaultExceptionPolicy,
                    outlet.EncryptionProviders.ContainsKey("RsaKey"),
                    outlet.EncryptionProviders["CookieKey"] == current.EncryptionProviders["CookieKey"]);
            });

            // Outlet reports Default's secure cookie name and default exception policy, since it
            // leaves them unset. It has its own RsaKey, and its CookieKey provider compares
            // unequal to Default's (False).
            Assert.Equal("Outlet|Default|2|__CLRegisteredUser|Default|True|False", result);
        }

        [Fact]
        public void ResourcesComeFromTheBrandResxWithCultureFallback()
        {
            // The same key is read in three cultures, plus one key that does not exist.
            var result = (string)_site.Run(() => string.Join(
                "|",
                ResourceHelper.Get("CommerceLive", "Welcome", new CultureInfo("fr-FR")),
                ResourceHelper.Get("CommerceLive", "SignedInAs", new CultureInfo("fr-FR")),
                ResourceHelper.Get("CommerceLive", "Welcome", CultureInfo.InvariantCulture),
                ResourceHelper.Get("CommerceLive", "NoSuchKey", new CultureInfo("fr"))));

            // fr-FR gives the French Welcome text, while SignedInAs falls back to the English text
            // with its {0} left unformatted. The invariant culture gives English, and a missing
            // key yields "[CommerceLive].NoSuchKey" rather than null or an exception.
            Assert.Equal("Bienvenue dans la boutique exemple|Signed in as {0}|Welcome to the example store|[CommerceLive].NoSuchKey", result);
        }

        [Fact]
        public void DiskFileProviderReadsAFileOfTheSite()
        {
            var result = (string)_site.Run(() =>
            {
                // The path is relative to the site. The file's text and the bool from FileExists
                // are concatenated, so the result ends in "False" when the missing file is
                // reported as absent.
                IFileProvider files = PresentationServiceLocator.Current.GetImplementation<IFileProvider>();
                return files.GetFileAsString("SiteSettings.config") + files.FileExists("NoSuchFile.txt");
            });

            Assert.Contains("<group id=\"CheckoutSteps\">", result);
            Assert.EndsWith("False", result);
        }

        [Fact]
        public void ExceptionsGoThroughTheBrandsPolicy()
        {
            // Without a policy name the exception is handled and swallowed, so Run reaches its
            // return. Naming the "Rethrow" policy makes HandleException throw an
            // InvalidOperationException out of Run.
            Assert.Equal("handled", _site.Run(() =>
            {
                CommerceLiveExceptionManager.HandleException(new InvalidOperationException("logged, not rethrown"));
                return "handled";
            }));
            Assert.Throws<InvalidOperationException>(() => _site.Run(() =>
            {
                CommerceLiveExceptionManager.HandleException(new InvalidOperationException("rethrown"), "Rethrow");
                return "handled";
            }));
        }
    }
}
