using System.Globalization;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Formats money amounts.
    /// </summary>
    public static class Money
    {
        /// <summary>
        /// Formats an invariant decimal as currency of the given culture ("3.99", "en-US" gives "$3.99");
        /// a value that is no number comes back unchanged.
        /// </summary>
        public static string PrintMoney(string value, string cultureFormat)
        {
            decimal amount;
            if (!decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
            {
                return value;
            }

            return amount.ToString("C", new CultureInfo(cultureFormat));
        }
    }
}
