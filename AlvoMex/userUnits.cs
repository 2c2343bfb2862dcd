/*
 * Pairs a username with its unit system, and ToString gives text like "user:IMPERIAL".
 */
namespace AlvoMex
{
    public class userUnits
    {
        public string Username;
        public Units_e Units;

        public override string ToString()
        {
            return Username + ":" + Units.ToString();
        }

    }
}
