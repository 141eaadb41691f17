/*
 * Holds a request's ids and byte payload and lets callers await its reply: GetReplyTask creates a
 * TaskCompletionSource on first call and keeps it, and SetReply stores the reply and completes
 * that source only if it already exists.
 */
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace Sytaro.Communication.CloudServerProxy.Models
{
    public class Request
    {
        private TaskCompletionSource<Reply> replyTask;

        public string RequestId { get; set; }
        public string InstallationId { get; set; }
        public byte[] Message { get; set; }
        public Reply Reply { get; set; }
        public void SetReply(Reply reply)
        {
            Reply = reply;
            if(replyTask != null)
                GetReplyTask().SetResult(reply);
        }

        public TaskCompletionSource<Reply> GetReplyTask()
        {
            if (replyTask == null)
                replyTask = new TaskCompletionSource<Reply>();
            return replyTask;
        }

        /// <summary>
        /// Left out when this object is serialized as a data contract.
        /// </summary>
        [IgnoreDataMember]
        public bool WaitLonger { get; set; }
    }

}
