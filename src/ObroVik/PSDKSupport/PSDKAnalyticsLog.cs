/*
 * Builds named analytics events with string parameter maps and sends them through the SDK
 * analytics service. Each public Log method fills a dictionary and calls Send. Send does nothing
 * before initialization; otherwise it appends a game_time entry from the shared timer and passes a
 * timed flag to LogEvent. World and level indices arrive zero-based and are reported one-based.
 * Coin and score values are rounded down into buckets with an upper cap.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale.Plugins.PSDK;
using ObroVik.WordSandwich.Data;
using ObroVik.WordSandwich;
using ObroVik.Core.Utilities;

namespace ObroVik.PSDKSupport {
	public class PSDKAnalyticsLog : PSDKSupportService {
		#region Variables

		/// <summary>
		/// Stays null when the SDK offers no analytics service; Initialize only logs a warning in
		/// that case.
		/// </summary>
		private IPsdkAnalytics _analytics;

		#endregion Variables

		#region Properties

		/// <summary>
		/// Shared game timer, whose string form is attached to every event as game_time.
		/// </summary>
		public GameTimer Timer {
			get { return PSDK.Timer; }
		}

		#endregion Properties

		#region Class Implementation

		/// <summary>
		/// The word combination is sent as the value of the level parameter.
		/// </summary>
		public void Log_hint_button_suggestion_click(string word_combination) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("level", word_combination);

			Send ("hint_button_suggestion_click", data, PSDKAnalyticsType.Untimed);
		}
		
		public void Log_hint_button_suggestion_impression(string word_combination) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("level", word_combination);
			
			Send ("hint_button_suggestion_impression", data, PSDKAnalyticsType.Untimed);
		}

		public void Log_time_limit_bonus_success(string word_combination) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("level", word_combination);
			Send ("level_time_limit_bonus_success", data, PSDKAnalyticsType.Untimed);
		}

		/// <summary>
		/// Normal puzzles log the no-time-limit duration event and Gold puzzles the time-limit one.
		/// Any other type throws before anything is sent.
		/// </summary>
		public void LogLevelDuration(PuzzleType type) {
			switch(type) {
			case PuzzleType.Normal:
				LogLevelDurationWithNoTime ();
				break;
			case PuzzleType.Gold:
				LogLevelDurationWithTime ();
				break;
			default:
				throw new System.NotImplementedException ("unknown puzzle type requested for logging");
			}
		}

		/// <summary>
		/// Sent as a timed event whose only data is game_time.
		/// </summary>
		public void LogLevelDurationWithNoTime() {
			Send ("level_duration_no_time_limit", PSDKAnalyticsType.Timed);
		}

		public void LogLevelDurationWithTime() {
			Send ("level_duration_with_time_limit", PSDKAnalyticsType.Timed);
		}

		public void LogLevelStartWorld(int world_id, int level_id, string word_combination) {
			// Example: world_id 0, level_id 4 and combination X send level_start_world_1 with
			// level_5 set to X.
			string level_key = "level_" + (level_id + 1);

			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add (level_key, word_combination);

			string key = "level_start_world_" + (world_id + 1);
			Send (key, data, PSDKAnalyticsType.Untimed);
		}

		public void LogLevelCompletedWorld(int world_id, int level_id, string word_combination) {
			string level_key = "level_" + (level_id + 1);

			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add (level_key, word_combination);
			
			string key = "level_completed_world_" + (world_id + 1);
			Send (key, data, PSDKAnalyticsType.Untimed);
		}

		/// <summary>
		/// The caller chooses the parameter name, and the word combination is its value.
		/// </summary>
		public void LogHintMenuClick(string param_name, string word_combination) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add (param_name, word_combination);

			Send ("hint_menu_clicks", data, PSDKAnalyticsType.Untimed);
		}

		public void LogHintButtonClickedInWorld(int world_id, int level_id, int coins) {
			// Rounds down to a multiple of ten and caps the label. For example, 1237 gives 1230,
			// 2005 gives 2000 and 2015 gives 2000+. A negative count rounds toward zero, so -15
			// gives -10, because the C# remainder keeps the sign of the dividend.
			int rounded_coins = coins - coins % 10;
			string coins_value = rounded_coins <= 2000 ? rounded_coins.ToString () : "2000+";
			
			string level_key = "level_" + (level_id + 1);
			
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add (level_key, coins_value);
			
			// The event suffix is built from world_id and the field from level_id, both reported
			// one-based.
			string key = "hint_button_click_world_" + (world_id + 1);
			
			Send (key, data, PSDKAnalyticsType.Untimed);
		}

		public void LogHintMenuEntered(string word_combination) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("level", word_combination);

			Send ("hint_menu_entry", data, PSDKAnalyticsType.Untimed);
		}

		public void LogWorldUnlocked(int id) {
			// Example: id 2 sends unlock_world with its unlock_world parameter set to world_3.
			int actual_world_id = id + 1;

			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("unlock_world", "world_" + actual_world_id);
			Send ("unlock_world", data, PSDKAnalyticsType.Untimed);
		}

		public void LogLevelShare(string word_combination) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("level", word_combination);
			Send ("level_share", data, PSDKAnalyticsType.Untimed);
		}

		public void LogRecipeOpened(string recipe_name) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("recipe", recipe_name);
			Send ("recipe_entry", data, PSDKAnalyticsType.Untimed);
		}

		public void LogRecipeShare(string recipe_name) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("recipe", recipe_name);

			Send ("recipe_share", data, PSDKAnalyticsType.Untimed);
		}

		public void LogStoreOpened(string source) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("source", source);

			Send ("store_opened", data, PSDKAnalyticsType.Untimed);
		}

		public void LogStoreItemClicked(string item_name) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("item", item_name);
			Send ("store_item_clicked", data, PSDKAnalyticsType.Untimed);
		}

		public void LogRecipePackClick(string source) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add("source", source);
			Send ("recipe_iap_pack_click", data, PSDKAnalyticsType.Untimed);
		}

		public void LogHintLetterRVAvailable(string word_combination) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("level", word_combination);
			Send ("rv_hint_letter_available", data, PSDKAnalyticsType.Untimed);
		}

		public void LogHintLetterRVClick(string word_combination) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("level", word_combination);
			Send ("rv_hint_letter_click", data, PSDKAnalyticsType.Untimed);
		}

		/// <summary>
		/// Sends the fixed value silence under the button parameter, with no caller input.
		/// </summary>
		public void LogMusicSilence() {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("button", "silence");
			Send ("music_silence", data, PSDKAnalyticsType.Untimed);
		}

		public void LogDailyBonusReceived(int coins) {
			// Uses the same ten-coin rounding and 2000+ cap as LogHintButtonClickedInWorld, this
			// time reported as coin_balance.
			int rounded_coins = coins - coins % 10;
			string coins_value = rounded_coins <= 2000 ? rounded_coins.ToString () : "2000+";

			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("coin_balance", coins_value);
			
			Send ("daily_bonus_received", data, PSDKAnalyticsType.Untimed);
		}

		#endregion Class Implementation

		#region PSDKSupportService Implementation

		/// <summary>
		/// Only warns when the service is missing. The base class's Initialized flag is what gates
		/// Send.
		/// </summary>
		protected override void Initialize() {
			_analytics = PSDK.Manager.GetAnalyticsService ();
			
			if(_analytics == null) {
				Debug.LogWarning ("PSDK::Analytics Log::Initialized Failed");
			}
		}

		#endregion PSDKSupportService Implementation

		#region Purchases

		public void LogItemPurchaseRequested(StoreItem item) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			// The store item's URL is sent as the purchase type, both here and on completion.
			data.Add ("type", item.GetURL ());

			Send ("iap_purchase", data, PSDKAnalyticsType.Untimed);
		}

		public void LogItemPurchaseFinalized(StoreItem item) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("type", item.GetURL ());
			
			Send ("iap_purchase_completed", data, PSDKAnalyticsType.Untimed);
		}

		public void LogShopImpression() {
			Send ("iap_shop_impression", PSDKAnalyticsType.Untimed);
		}

		public void LogShopClicked() {
			Send ("iap_shop", PSDKAnalyticsType.Untimed);
		}

		#endregion Purchases

		#region Levels

		/// <summary>
		/// Sends played as a timed event. LogPlayEnded later sends the same name untimed, together
		/// with the result.
		/// </summary>
		public void LogPlayStarted() {
			Send ("played", PSDKAnalyticsType.Timed);
		}

		public void LogPlayEnded(int score, bool used_revive) {
			// Rounds down to a multiple of five and caps the label at 1495. For example, 1234
			// gives 1230 and 1498 gives 1495+.
			int rounded_score = score - score % 5;
			
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("revive", used_revive ? "TRUE" : "FALSE");
			data.Add ("score", rounded_score >= 1495 ? "1495+" : rounded_score.ToString ());
			// fail_reason is always Quit, whatever the score or revive flag.
			data.Add ("fail_reason", "Quit");
			Send ("played", data, PSDKAnalyticsType.Untimed);
		}


		#endregion Levels

		#region Ads

		public void LogAdShow() {
			Send ("ad_show", PSDKAnalyticsType.Untimed);
		}
		#endregion Ads

		#region RewardVideo

		/// <summary>
		/// The three reward-video helpers are private and differ only in event name: RV_complete,
		/// RV and RV_impression, each keyed by type.
		/// </summary>
		private void LogRVWatched(string rv_type) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("type", rv_type);
			Send ("RV_complete", data, PSDKAnalyticsType.Untimed);
		}

		private void LogRVClicked(string rv_type) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("type", rv_type);
			Send ("RV", data, PSDKAnalyticsType.Untimed);
		}

		private void LogRVImpression(string rv_type) {
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add ("type", rv_type);
			Send ("RV_impression", data, PSDKAnalyticsType.Untimed);
		}

		#endregion RewardVideo

		#region Utility

		/// <summary>
		/// Overload for events with no parameters. It passes a fresh dictionary so that game_time
		/// can still be added.
		/// </summary>
		private void Send(string event_name, PSDKAnalyticsType type = PSDKAnalyticsType.Untimed) {
			Send (event_name, new Dictionary<string, string> (), type);
		}

		/// <summary>
		/// Adds game_time to the caller's dictionary. A dictionary that already holds that key,
		/// whether reused or passed as a custom parameter name, makes Add throw.
		/// </summary>
		private void Send(string event_name, Dictionary<string, string> data, PSDKAnalyticsType type = PSDKAnalyticsType.Untimed) {
			if (!Initialized) {
				return;
			}

			Debug.LogFormat ("PSDK::Analytics::{0}", event_name);
			data.Add ("game_time", Timer.GenerateString ());
			_analytics.LogEvent (event_name, data, type == PSDKAnalyticsType.Timed);
		}
		#endregion Utility
	}
}
