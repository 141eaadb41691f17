namespace Sytaro.Communication.MibeVik.Models
{
    /// <summary>
    /// A message the cloud forwards to the phone of the user with this e-mail address.
    /// </summary>
    public class AcsUserNotificationViewModel
    {
        public string EmailAddress { get; set; }
        public string Message { get; set; }
    }
}
