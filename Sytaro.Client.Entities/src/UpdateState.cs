namespace Sytaro.Client.Entities
{
    public enum UpdateState : int
    {
        /// <summary>
        /// Values are explicit, so they can be stored as integers; keep them unchanged when adding
        /// states.
        /// </summary>
        NONE = 0,
        UPDATING = 1,
        ERROR = 2,
        CANCELED = 3
    }
}
