using System;

namespace ObroVik.Core.Extensions
{
    /// <summary>
    /// Raises an event with the given sender; an event nobody listens to is skipped.
    /// </summary>
    public static class EventExtensions
    {
        public static void Raise(this object sender, EventHandler handler)
        {
            Raise(sender, handler, EventArgs.Empty);
        }

        public static void Raise(this object sender, EventHandler handler, EventArgs args)
        {
            if (handler != null)
            {
                handler(sender, args ?? EventArgs.Empty);
            }
        }

        public static void Raise<T>(this object sender, EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(sender, args);
            }
        }
    }
}
