/*
 * Holds an operation's outcome as a success flag plus a failure code and message.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Sytaro.Communication.MibeVik
{
    public class ResultDetails
    {
        public bool Success { get; set; }

        public string FailureCode { get; set; }

        public string FailureMessage { get; set; }
    }
}
