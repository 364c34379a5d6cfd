// Stand-in for the RSG C-Sharp-Promise library: the promise members the game calls.
namespace RSG
{
    public enum PromiseState { Pending, Rejected, Resolved }

    public interface IPromise<PromisedT> { }

    public class Promise<PromisedT> : IPromise<PromisedT>
    {
        public PromiseState CurState { get; private set; }

        public void Resolve(PromisedT value)
        {
            if (CurState != PromiseState.Pending)
                throw new System.InvalidOperationException("Promise already " + CurState);
            CurState = PromiseState.Resolved;
        }
    }
}
