/*
 * A store price as display text plus a numeric value. Valid checks only the text, so Invalid, with
 * empty text, reports false.
 */
namespace ObroVik.PSDKSupport
{
    public class Price
    {
        public readonly string Coin;
        public readonly decimal Value;

        public Price(string coin_name, decimal value)
        {
            Coin = coin_name;
            Value = value;
        }

        public static Price Invalid { get { return new Price(string.Empty, (decimal) -0.1F); } }

        public bool Valid { get { return !string.IsNullOrEmpty(Coin); } }
    }
}
