/*
 * Tracks which phase a play run is in and broadcasts each change. Every public method first sets
 * the state and then raises the matching static event, so handlers already read the new State. The
 * flags in flowData let EnterRun chain straight into StartRun and EndRun straight into LoseRun. No
 * method checks the current state, so any transition can be called from any state.
 */
using System;
using ObroVik;
using UnityEngine;

namespace ObroVik
{
    public class TTGameFlow : MonoBehaviour
    {
        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no subscribers does not
        /// throw. Because the events are static, handlers are shared by every instance and stay
        /// attached until they are removed.
        /// </summary>
        public static event Action OnRunEnter = delegate { };
        public static event Action OnRunStart = delegate { };
        public static event Action OnRunPause = delegate { };
        public static event Action OnRunResume = delegate { };
        public static event Action OnRunEnd = delegate { };
        public static event Action OnRunLose = delegate { };
        public static event Action OnRunContinue = delegate { };
        public static event Action OnRunExit = delegate { };
        public static event Action OnRunStartSwitchLevel = delegate { };
        public static event Action OnRunEndSwitchLevel = delegate { };

        public GameState State { get { return state; } }

        public ScriptableFlow flowData;
        private GameState state;

        private void Log(string log)
        {
            Debug.Log("Flow: " + log);
        }

        void Start()
        {
            // Menu is the enum's first value and so also the field's default, which means State
            // already reads Menu before Start runs.
            state = GameState.Menu;
        }

        public void EnterRun()
        {
            Log("START RUN");
            state = GameState.StartPlay;
            OnRunEnter();

            // With skipStartSequence set, subscribers receive OnRunEnter and then OnRunStart
            // within this one call, and the state ends as Play.
            if (flowData.skipStartSequence)
            {
                StartRun();
            }
        }

        public void StartRun()
        {
            Log("START RUN PLAY");
            state = GameState.Play;
            OnRunStart();
        }

        public void EndRun()
        {
            Log("END RUN");
            state = GameState.EndPlay;
            OnRunEnd();

            // With skipEndSequence set, the state ends as LoseDialog instead of EndPlay, and
            // OnRunLose follows OnRunEnd.
            if (flowData.skipEndSequence)
            {
                LoseRun();
            }
        }

        public void ExitRun()
        {
            Log("EXIT RUN");
            state = GameState.Menu;
            OnRunExit();
        }

        public void PauseRun()
        {
            Log("PAUSE RUN");
            state = GameState.Pause;
            OnRunPause();
        }

        public void ResumeRun()
        {
            Log("RESUME RUN");
            state = GameState.Play;
            OnRunResume();
        }

        public void LoseRun()
        {
            Log("LOSE RUN");
            state = GameState.LoseDialog;
            OnRunLose();
        }

        public void ContinueRun()
        {
            Log("CONTINUE RUN");
            state = GameState.Play;
            OnRunContinue();
        }

        public void StartSwitchLevel()
        {
            Log("START SWITCH LEVEL");
            state = GameState.SwichLevel;
            OnRunStartSwitchLevel();
        }

        public void EndSwitchLevel()
        {
            Log("END SWITCH LEVEL");
            // ResumeRun, ContinueRun and EndSwitchLevel all return to Play, whatever state they
            // are called from.
            state = GameState.Play;
            OnRunEndSwitchLevel();
        }

        //Game Flow

        public enum GameState
        {
            Menu,
            StartPlay,
            Play,
            SwichLevel,
            Pause,
            LoseDialog,
            EndPlay
        }
    }
}
