// Stands in for AntiXSS's Microsoft.Security.Application.Sanitizer: hands on to the HtmlSanitizer package.
namespace Microsoft.Security.Application
{
    public static class Sanitizer
    {
        public static string GetSafeHtmlFragment(string input)
        {
            return input == null ? null : new Ganss.Xss.HtmlSanitizer().Sanitize(input);
        }
    }
}
