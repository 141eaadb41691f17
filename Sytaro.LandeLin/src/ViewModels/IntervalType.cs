namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The unit of a repeating system schedule's interval.
    /// </summary>
    public enum IntervalType
    {
        Seconds,
        Minutes,
        Hours,
    }
}
