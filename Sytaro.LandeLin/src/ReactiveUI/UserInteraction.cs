using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Reactive.Subjects;

namespace ReactiveUI
{
    /// <summary>
    /// A ConfirmationRequest is a special type of request that also
    /// includes a field for returning a result (in other words, this
    /// is an RPC call).
    /// </summary>
    /// <typeparam name="TResult">The type of result to be returned
    /// in response to the ConfirmationRequest.</typeparam>
    public class UserInteraction<TResult> : UserInteraction
    {
        /// <summary>
        /// Gets the result returned in response to this request.
        /// </summary>
        public new IObservable<TResult> Raise()
        {
            // The base result is cast to TResult. A value of another type fails with
            // InvalidCastException when it arrives, not when Raise is called.
            return base.Raise()
                       .Cast<TResult>();
        }

        /// <summary>
        /// This hides the base method rather than overriding it. Calls through a
        /// UserInteraction-typed reference get the untyped base observable.
        /// </summary>
        public new IObservable<TResult> RaiseGlobal()
        {
            return base.RaiseGlobal()
                       .Cast<TResult>();
        }

        /// <summary>
        /// Sets the result of this request. This method should be called from
        /// within the Confirmation event handler.
        /// </summary>
        /// <param name="result">The result of the request.</param>
        public void SetResult(TResult result)
        {
            // This typed wrapper is what limits stored results to TResult, matching the cast that
            // Raise and RaiseGlobal apply.
            base.SetResult(result);
        }
    }

    /// <summary>
    /// Helper class for ConfirmationRequests that represent errors.
    /// </summary>
    /// <typeparam name="TResult">The type of
    /// responses.</typeparam>
    public class UserErrorInteraction<TResult> : UserInteraction<TResult>
    {
        private readonly Exception error;
        /// <summary>
        /// The exception is stored as given; null is not rejected.
        /// </summary>
        public UserErrorInteraction(Exception error)
        {
            this.error = error;
        }

        public Exception Error
        {
            get { return error; }
        }
    }
}
