/*
 * Records a location on the PSDK crash tool as a breadcrumb, prefixed with a fixed label naming
 * the location-show call.
 */
using TabTale.Plugins.PSDK;
using UnityEngine;

namespace ObroVik.PSDKSupport {
	public static class PSDKSupportExtensions
	{
        public static void AddLocationCrumb(this IPsdkCrashTool crash_tool, string location)
	    {
	        crash_tool.AddBreadCrumb("PSDK.LocationManager.ShowLocation: " + location);
	    }
	}
}
