namespace ObroVik
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Registry of watched debug values: every watcher registered under a name is called once per
    /// frame so it can refresh the value it shows.
    /// </summary>
    public class TTDebugManager : MonoBehaviour
    {
        Dictionary<string, Action> watches = new Dictionary<string, Action>();

        public void RequestWatchParam(string name, Action watcher)
        {
            Debug.Log("Debug Manager::Watching::" + name);
            // Several behaviours may watch the same name; their watchers are combined.
            Action current;
            watches[name] = watches.TryGetValue(name, out current) ? current + watcher : watcher;
        }

        public void RequestUnwatchParam(string name, Action watcher)
        {
            Action current;
            if (!watches.TryGetValue(name, out current))
            {
                return;
            }
            Debug.Log("Debug Manager::Unwatching::" + name);
            current -= watcher;
            if (current == null)
            {
                watches.Remove(name);
            }
            else
            {
                watches[name] = current;
            }
        }

        void Update()
        {
            // A copy, since a watcher may register or release watches while being called.
            foreach (var watcher in watches.Values.ToList())
            {
                watcher();
            }
        }
    }
}
