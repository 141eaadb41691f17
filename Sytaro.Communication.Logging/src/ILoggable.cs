namespace Sytaro.Communication.Logging
{
	/// <summary>
	/// Marks a class whose instances log through the LoggerExtensions (this.Log(...)).
	/// </summary>
	public interface ILoggable
	{
	}
}
