/*
 * Pairs of per-platform strings, one for iOS and one for Google, for store identifiers and store
 * links; each pair is set through its two-argument constructor and is serializable for Unity.
 */
using System;

namespace ObroVik
{
    [Serializable]
    public class StoreId
    {
        public string ios;
        public string google;

        public StoreId(string iosValue, string googleValue)
        {
            ios = iosValue;
            google = googleValue;
        }
    }

    [Serializable]
    public class StoreUrl
    {
        public string ios;
        public string google;

        public StoreUrl(string iosValue, string googleValue)
        {
            ios = iosValue;
            google = googleValue;
        }
    }
}
