/*
 * Describes serializable store entries, each with a name, one URL per store and a list of
 * key/value fields. GetURL returns the Google URL on Android and in the Windows and macOS editors,
 * and the Apple URL on iPhone. It throws on any other platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale.Plugins.PSDK;
using UnityEngine;

namespace ObroVik.PSDKSupport
{
    [Serializable]
    public class StoreItem
    {
        public string Name;
        public string GoogleURL;
        public string AppleURL;
        public StoreItemDataList Data;
        
        public string GetURL()
        {
            var platform = Application.platform;
			
            switch (platform)
            {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.Android:
                case RuntimePlatform.OSXEditor:
                    return GoogleURL;
                case RuntimePlatform.IPhonePlayer:
                    return AppleURL;
                default:
                    throw new NotImplementedException("platform not supported for store item::" + platform);
            }
        }
    }
	
    [Serializable]
    public class StoreItemDataList
    {
        public List<StoreItemData> Fields;
		
        public bool Has(string key)
        {
            return Fields.Any(element => element.Key == key);
        }
		
        /// <summary>
        /// Returns the value of the first field with a matching key. With no match, List.Find
        /// returns null and reading Value throws, so call Has first when the key may be absent.
        /// </summary>
        public string Find(string key)
        {
            return Fields.Find(element => element.Key == key).Value;
        }
    }
	
    [Serializable]
    public class StoreItemData
    {
        public string Key;
        public string Value;
    }
}
