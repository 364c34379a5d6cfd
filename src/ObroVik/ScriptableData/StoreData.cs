/*
 * Looks up store items in an asset loaded from Resources at Data/StoreData and cached in a static
 * field on first access to Instance. Lookup by name logs a warning and returns null when no item
 * has that name. Lookup by id compares the id with each item's platform URL, so it throws on
 * platforms GetURL does not support.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale.Plugins.PSDK;
using ObroVik.PSDKSupport;
using UnityEngine;

namespace ObroVik.ScriptableData
{
    public class StoreData : ScriptableObject
    {
        public List<StoreItem> ItemList;
        static StoreData _instance;
		
        public static StoreData Instance
        {
            get { return GetInstance(); }
        }
		
        public bool ValidateItem(string item_name)
        {
            var exists = ItemList.Any(element => element.Name == item_name);
			
            if (!exists)
            {
                Debug.LogWarningFormat("Store Item Missing::{0}", item_name);
            }
            return exists;
        }
		
        public StoreItem FindItemByName(string item_name)
        {
            ValidateItem(item_name);
            PsdkUtils.NativeLog("Store::Requesting Item By Name::" + item_name);
            return ItemList.FirstOrDefault(element => element.Name == item_name);
        }
		
        public StoreItem FindItemById(string item_id)
        {
            PsdkUtils.NativeLog("Store::Requesting Item By ID::" + item_id);
            return ItemList.FirstOrDefault(element => element.GetURL() == item_id);
        }
		
        static StoreData GetInstance()
        {
            if (_instance != null)
            {
                return _instance;
            }
            // If the asset is absent, null is cached and the load is tried again on the next
            // access.
            return _instance = Resources.Load<StoreData>("Data/StoreData");
        }
    }
}
