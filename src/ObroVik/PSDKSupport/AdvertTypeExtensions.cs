/*
 * Translates between advert types and the location strings the ad service uses. The two switches
 * are inverses, so a new type has to be added to both. Any unmatched string, and any type without
 * a case such as None, throws NotImplementedException.
 */
namespace ObroVik.PSDKSupport {
	public static class AdvertTypeExtensions {
		#region Extensions

		public static AdvertType GetAdvertType(this string value) {
			switch(value) {
			// The session-start location maps to the ChartBoost type, not to a type of the same
			// name.
			case "sessionStart":
				return AdvertType.ChartBoost;
			case "sceneTransitions":
				return AdvertType.Interstitial;
			case "moreApps":
				return AdvertType.MoreApps;
			case "postLevel":
				return AdvertType.PostLevel;
			case "backToMainMenu":
				return AdvertType.BackToMainMenu;
			}

			throw new System.NotImplementedException("given string is not an advert type::" + value);
		}

		public static string GetLocationString(this AdvertType value) {
			switch(value) {
			case AdvertType.ChartBoost:
				return "sessionStart";
			case AdvertType.Interstitial:
				return "sceneTransitions";
			case AdvertType.MoreApps:
				return "moreApps";
			case AdvertType.PostLevel:
				return "postLevel";
			case AdvertType.BackToMainMenu:
				return "backToMainMenu";
			}

			throw new System.NotImplementedException("unknown advert requested");
		}

		#endregion Extensions
	}
}
