namespace Sytaro.Client.Entities
{
    /// <summary>
    /// How writing a credential to a card ended.
    /// </summary>
    public enum WriteToCardState
    {
        SUCCESS,
        TIMEOUT,
        WRITE_ERROR,
        WRONG_CARD
    }
}
