// Stands in for AntiXSS's Microsoft.Security.Application.Encoder: hands each call on to System.Web's encoders.
using System.Web;

namespace Microsoft.Security.Application
{
    public static class Encoder
    {
        public static string HtmlEncode(string input)
        {
            return HttpUtility.HtmlEncode(input);
        }

        public static string HtmlAttributeEncode(string input)
        {
            return HttpUtility.HtmlAttributeEncode(input);
        }

        public static string UrlEncode(string input)
        {
            return HttpUtility.UrlEncode(input);
        }

        public static string JavaScriptEncode(string input, bool emitQuotes)
        {
            // With emitQuotes, this adds double quotes; AntiXSS adds single quotes.
            return HttpUtility.JavaScriptStringEncode(input, emitQuotes);
        }
    }
}
