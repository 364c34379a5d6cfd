/*
 * Resolves a non-null, still pending RSG promise with the value and returns it; null or settled
 * promises pass through unchanged.
 */
namespace ObroVik.Core.Utilities
{
    public static class AttemptResolve
    {
        public static RSG.Promise<T> Perform<T>(RSG.Promise<T> promise, T value)
        {
            if (promise != null && promise.CurState == RSG.PromiseState.Pending)
            {
                promise.Resolve(value);
            }
            return promise;
        }
    }
}
