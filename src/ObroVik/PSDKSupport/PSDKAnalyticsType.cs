namespace ObroVik.PSDKSupport {
	/// <summary>
	/// Timed events are sent to the PSDK as timed events (LogEvent's timed flag).
	/// </summary>
	public enum PSDKAnalyticsType {
		Untimed,
		Timed
	}
}
