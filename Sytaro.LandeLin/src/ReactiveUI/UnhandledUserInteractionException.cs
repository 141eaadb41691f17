using System;

namespace ReactiveUI
{
    /// <summary>
    /// This exception is raised when an interaction is raised but no registered
    /// handler has responded to it.
    /// </summary>
    public class UnhandledUserInteractionException : Exception
    {
        /// <summary>
        /// The unanswered interaction is kept so that whoever catches this can inspect it. No
        /// message is passed to the base, so Message is the default text.
        /// </summary>
        private readonly UserInteraction userInteraction;

        public UnhandledUserInteractionException(UserInteraction userInteraction)
        {
            this.userInteraction = userInteraction;
        }

        public UserInteraction UserInteraction
        {
            get { return userInteraction; }
        }
    }
}
