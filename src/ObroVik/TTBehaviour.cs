/*
 * Base class for game scripts that react to the run lifecycle and share one set of manager
 * references. The first Awake of any subclass finds the TTGameManager object and caches its
 * components in static fields, so every instance reads the same managers. Awake hooks the ten
 * abstract run handlers to TTGameFlow's static events, and OnDestroy removes them along with any
 * debug watches. The protected helpers check the flow state and pass score, currency and sound
 * requests to the cached managers.
 */
using System.Collections.Generic;

namespace ObroVik
{
    using UnityEngine;
	using PSDKSupport;
    using System;
    using Core;

    public abstract class TTBehaviour : MonoBehaviour
    {
		protected static TTGameFlow gameFlow;
		static GameObject gameManager;
		protected static TTScoreManager scoreManager;
		protected static TTDataHolder dataHolder;
		static TTCurrencyManager currencyManager;
		protected static TTAudioManager audioManager;
		protected static TTStatisticsManager statisticsManager;
        protected static LanmeZa.TTLevelManager levelsManager;
		protected static TTDebugManager debugManager = null;
        protected static PlayerState playerState;

        /// <summary>
        /// Per-instance record of the debug watches registered through WatchParam, keyed by
        /// parameter name, so that OnDestroy can unregister each one.
        /// </summary>
        Dictionary<string, Action> watches = new Dictionary<string, Action>();

        /// <summary>
        /// Static flag set at the end of InitializeReferences that stays true afterwards, so later
        /// instances skip the lookups and reuse the cached references.
        /// </summary>
        protected static bool initializedReferences;

        public PSDKWrapper PSDK { get { return Singleton<PSDKWrapper>.Instance; } }
        
		public ScriptableHud hudData { get { return dataHolder.hudData; } }
		public ScriptableFlow flowData { get { return dataHolder.flowData; } }
		public ScriptableAchivements achievemtnsData { get { return dataHolder.achivementsData;} }
		public ScriptableSounds soundsData { get { return dataHolder.soundsData;} }

        void InitializeReferences()
        {
            // Every GetComponent call below reads from this object, so it must be found first;
            // only debugManager is searched for across the whole scene instead.
            gameManager = GameObject.Find("TTGameManager");
			gameFlow = gameManager.GetComponent<TTGameFlow>();
			scoreManager = gameManager.GetComponent<TTScoreManager>();
			dataHolder = gameManager.GetComponent<TTDataHolder>();
			currencyManager = gameManager.GetComponent<TTCurrencyManager>();
			audioManager = gameManager.GetComponent<TTAudioManager>();
			debugManager = GameObject.FindObjectOfType<TTDebugManager>();
			// This runs only with the one-time initialization, so currentGeneralData is refreshed
			// from generalData on the first Awake of any subclass and not again.
			dataHolder.currentGeneralData.CopyFrom(dataHolder.generalData);
            playerState = gameManager.GetComponent<PlayerState>();
            statisticsManager = gameManager.GetComponent<TTStatisticsManager>();
            levelsManager = gameManager.GetComponent<LanmeZa.TTLevelManager>();

            initializedReferences = true;
        }

        public abstract void OnRunEnter();
        public abstract void OnRunStart();
        public abstract void OnRunPause();
        public abstract void OnRunResume();
        public abstract void OnRunEnd();
        public abstract void OnRunLose();
        public abstract void OnRunContinue();
        public abstract void OnRunExit();
        public abstract void OnRunStartSwitchLevel();
        public abstract void OnRunEndSwitchLevel();
        /// <summary>
        /// Subclasses that override Awake must call base.Awake, or the shared references may stay
        /// unset and their run handlers never get subscribed.
        /// </summary>
        public virtual void Awake()
        {
            if (!initializedReferences)
            {
                InitializeReferences();
            }
            TTGameFlow.OnRunEnter += OnRunEnter;
            TTGameFlow.OnRunStart += OnRunStart;
            TTGameFlow.OnRunEnd += OnRunEnd;
            TTGameFlow.OnRunExit += OnRunExit;
            TTGameFlow.OnRunPause += OnRunPause;
            TTGameFlow.OnRunResume += OnRunResume;
            TTGameFlow.OnRunLose += OnRunLose;
            TTGameFlow.OnRunContinue += OnRunContinue;
            TTGameFlow.OnRunStartSwitchLevel += OnRunStartSwitchLevel;
            TTGameFlow.OnRunEndSwitchLevel += OnRunEndSwitchLevel;
        }

        /// <summary>
        /// Depth-first, pre-order walk of every descendant of baseObject, not baseObject itself,
        /// that appends matches to childrenList without clearing it. Example: root with tagged
        /// child A, where A has children B (tagged) and C (untagged), yields A then B.
        /// </summary>
        protected void FindChildrenByTag(GameObject baseObject, string tag, List<GameObject> childrenList)
        {
            int numberOfChildren = baseObject.transform.childCount;
            for (int i = 0; i < numberOfChildren; ++i)
            {
                GameObject go = baseObject.transform.GetChild(i).gameObject;
                if (go.CompareTag(tag))
                {
                    childrenList.Add(go);
                }
                if (go.transform.childCount > 0)
                {
                    FindChildrenByTag(go, tag, childrenList);
                }
            }
        }

        /// <summary>
        /// Unsubscribing here stops destroyed instances from receiving further TTGameFlow events,
        /// so overrides must call base.OnDestroy for the same reason.
        /// </summary>
        public virtual void OnDestroy()
        {
            TTGameFlow.OnRunEnter -= OnRunEnter;
            TTGameFlow.OnRunStart -= OnRunStart;
            TTGameFlow.OnRunEnd -= OnRunEnd;
            TTGameFlow.OnRunExit -= OnRunExit;
            TTGameFlow.OnRunPause -= OnRunPause;
            TTGameFlow.OnRunResume -= OnRunResume;
            TTGameFlow.OnRunLose -= OnRunLose;
            TTGameFlow.OnRunContinue -= OnRunContinue;
            TTGameFlow.OnRunStartSwitchLevel -= OnRunStartSwitchLevel;
            TTGameFlow.OnRunEndSwitchLevel -= OnRunEndSwitchLevel;

            foreach (var key in watches.Keys)
            {
                debugManager.RequestUnwatchParam(key, watches[key]);
            }
            watches.Clear();
        }

        protected void WatchParam(string name, Action watcher)
        {
            debugManager.RequestWatchParam(name, watcher);
            // Storing by name replaces an earlier watcher with the same name, so only the latest
            // one is passed to RequestUnwatchParam on destroy.
            watches[name] = watcher;
        }

        /// <summary>
        /// Using gameFlow as a bool applies Unity's object check, so each state helper returns
        /// false while the flow component is missing or destroyed.
        /// </summary>
        protected bool IsPlayStart() { return gameFlow && gameFlow.State == TTGameFlow.GameState.StartPlay; }
        protected bool IsPlayEnd() { return gameFlow && gameFlow.State == TTGameFlow.GameState.EndPlay; }
        protected bool IsInLoseDialog() { return gameFlow && gameFlow.State == TTGameFlow.GameState.LoseDialog; }
        protected bool IsPlaying() { return gameFlow && gameFlow.State == TTGameFlow.GameState.Play; }
        protected bool IsLevelSwitch() { return gameFlow && gameFlow.State == TTGameFlow.GameState.SwichLevel; }
        protected bool IsPaused() { return gameFlow && gameFlow.State == TTGameFlow.GameState.Pause; }
        protected bool IsInMenu() { return gameFlow && gameFlow.State == TTGameFlow.GameState.Menu; }
        /// <summary>
        /// Score is awarded only in the Play state, so calls during start, pause, level switch or
        /// menus are ignored.
        /// </summary>
        protected void GiveScore(int value = 1) { if (IsPlaying()) scoreManager.GiveScore(value); }
        protected bool UseCurrency() { return currencyManager.UseCurrency(); }
        protected void EarnCurrency(string name, int value) { currencyManager.Earn(name, value); }
        protected bool PayCurrency(string name, int value) { return currencyManager.Pay(name, value); }
        protected bool CanAffordCurrency(string name, int value) { return currencyManager.CanAfford(name, value); }
        protected int HowMuchCurrnecy(string name) { return currencyManager.HowMuch(name); }

        /// <summary>
        /// The overloads without a name act on the first currency listed in the currency asset.
        /// </summary>
        protected void EarnCurrency(int value) { currencyManager.Earn(value); }
        protected bool PayCurrency(int value) { return currencyManager.Pay(value); }
        protected bool CanAffordCurrency(int value) { return currencyManager.CanAfford(value); }
        protected int HowMuchCurrnecy() { return currencyManager.HowMuch(); }

        protected void PlaySound(string soundId) { audioManager.PlaySound(soundId); 
        }
    }
}
