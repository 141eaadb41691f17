namespace Sytaro.Client.Entities
{
    public enum McIssueType
    {
        /// <summary>
        /// WARNING is zero and so is the default value of an unset field.
        /// </summary>
        WARNING, ERROR
    }
}
