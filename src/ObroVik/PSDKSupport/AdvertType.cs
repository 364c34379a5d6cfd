namespace ObroVik.PSDKSupport {
	/// <summary>
	/// None means no advert is showing; the others map to PSDK locations (AdvertTypeExtensions).
	/// </summary>
	public enum AdvertType {
		None,
		ChartBoost,
		Interstitial,
		MoreApps,
		PostLevel,
		BackToMainMenu
	}
}
