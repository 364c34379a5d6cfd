/*
 * Exposes vibration, music and sound-effect switches as static properties stored as booleans in
 * player preferences. Each get reads from storage again, and a setting that was never saved reads
 * as on.
 */
using ObroVik.Core.Extensions;

public class TTUserSettings {
	#region Properties

	public static bool VibratesOn {
		get { return ObroVik.TTPlayerPrefs.GetBool ("VibratesOn", true); }
		set { ObroVik.TTPlayerPrefs.SetBool ("VibratesOn", value); }
	}

	public static bool MusicOn {
		get { return ObroVik.TTPlayerPrefs.GetBool ("MusicOn", true); }
		set { ObroVik.TTPlayerPrefs.SetBool ("MusicOn", value); }
	}

	public static bool SfxOn {
		get { return ObroVik.TTPlayerPrefs.GetBool ("SfxOn", true); }
		set { ObroVik.TTPlayerPrefs.SetBool ("SfxOn", value); }
	}

	#endregion Properties
}
