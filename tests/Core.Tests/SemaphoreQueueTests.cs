using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sytaro.Core.Queue;
using Xunit;

namespace Core.Tests
{
    public class SemaphoreQueueTests
    {
        private class Message : ISemaphoreQueueMessage
        {
            public string Name;
            public string Key = "door";
            public DateTime? Expiration { get; set; }
            public int Priority { get; set; }
        }

        /// <summary>
        /// A message whose hash (the queue's default key) is its Key.
        /// </summary>
        private class KeyedMessage : Message
        {
            public override int GetHashCode() => Key.GetHashCode();
        }

        [Fact]
        public void HigherPriorityRunsFirstAndOneJobRunsPerKey()
        {
            var gate = new TaskCompletionSource<string>();
            var order = new List<string>();
            var allDone = new CountdownEvent(3);
            var queue = new SemaphoreQueue<Message, string>(m => m.Key, m => m.Name == "first" ? gate.Task : Task.FromResult(m.Name));
            queue.Started += (s, a) => { lock (order) order.Add(a.Message.Name); };
            queue.Completed += (s, a) => allDone.Signal();

            queue.AddMessage(new Message { Name = "first" });
            queue.AddMessages(new Message { Name = "low", Priority = SemaphoreQueueMessagePriority.Low },
                              new Message { Name = "high", Priority = SemaphoreQueueMessagePriority.High });
            Assert.Equal(new[] { "first" }, order);

            gate.SetResult("first");
            Assert.True(allDone.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { "first", "high", "low" }, order);
        }

        [Fact]
        public void AWaitingMessageExpiresWithoutRunning()
        {
            var gate = new TaskCompletionSource<string>();
            var expired = new ManualResetEventSlim();
            var ran = new List<string>();
            var queue = new SemaphoreQueue<Message, string>(m => m.Key, m => gate.Task);
            queue.Started += (s, a) => ran.Add(a.Message.Name);
            queue.Expired += (s, a) => { if (a.Message.Name == "stale") expired.Set(); };

            queue.AddMessage(new Message { Name = "busy" });
            queue.AddMessage(new Message { Name = "stale", Expiration = DateTime.Now.AddMilliseconds(200) });

            Assert.True(expired.Wait(TimeSpan.FromSeconds(10)));
            gate.SetResult("busy");
            Assert.DoesNotContain("stale", ran);
        }

        [Fact]
        public void AWaitingMessageExpiresAfterTheRunningOneIsPastItsExpiration()
        {
            var gate = new TaskCompletionSource<string>();
            var expired = new ManualResetEventSlim();
            var queue = new SemaphoreQueue<Message, string>(m => m.Key, m => gate.Task);
            queue.Expired += (s, a) => { if (a.Message.Name == "stale") expired.Set(); };

            queue.AddMessage(new Message { Name = "busy", Expiration = DateTime.Now.AddMilliseconds(100) });
            queue.AddMessage(new Message { Name = "stale", Expiration = DateTime.Now.AddMilliseconds(300) });

            Assert.True(expired.Wait(TimeSpan.FromSeconds(5)));
            gate.SetResult("busy");
        }

        [Fact]
        public void AQueueWithoutKeySelector_AlsoRunsHigherPriorityFirst()
        {
            var gate = new TaskCompletionSource<string>();
            var order = new List<string>();
            var allDone = new CountdownEvent(3);
            var queue = new SemaphoreQueue<KeyedMessage, string>(m => m.Name == "first" ? gate.Task : Task.FromResult(m.Name));
            queue.Started += (s, a) => { lock (order) order.Add(a.Message.Name); };
            queue.Completed += (s, a) => allDone.Signal();

            queue.AddMessage(new KeyedMessage { Name = "first" });
            queue.AddMessages(new KeyedMessage { Name = "low", Priority = SemaphoreQueueMessagePriority.Low },
                              new KeyedMessage { Name = "high", Priority = SemaphoreQueueMessagePriority.High });

            gate.SetResult("first");
            Assert.True(allDone.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { "first", "high", "low" }, order);
        }

        [Fact]
        public void AQueueWithOnlyATaskLimit_AlsoExpiresAWaitingMessage()
        {
            var gate = new TaskCompletionSource<string>();
            var expired = new ManualResetEventSlim();
            var ran = new List<string>();
            var queue = new SemaphoreQueue<Message, string>(1, m => gate.Task);
            queue.Started += (s, a) => { lock (ran) ran.Add(a.Message.Name); };
            queue.Expired += (s, a) => { if (a.Message.Name == "stale") expired.Set(); };

            queue.AddMessage(new Message { Name = "busy" });
            queue.AddMessage(new Message { Name = "stale", Expiration = DateTime.Now.AddMilliseconds(200) });

            Assert.True(expired.Wait(TimeSpan.FromSeconds(5)));
            gate.SetResult("busy");
            lock (ran)
                Assert.DoesNotContain("stale", ran);
        }

        [Fact]
        public void TheCompletedEventCarriesTheJobsResult()
        {
            var completed = new TaskCompletionSource<string>();
            var queue = new SemaphoreQueue<Message, string>(m => m.Key, m => Task.FromResult(m.Name));
            queue.Completed += (s, a) => completed.TrySetResult(a.Result);

            queue.AddMessage(new Message { Name = "done" });

            Assert.True(completed.Task.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("done", completed.Task.Result);
        }

        [Fact]
        public void TheTaskLimitHoldsBackOtherKeys()
        {
            var gate = new TaskCompletionSource<string>();
            var started = new List<string>();
            var queue = new SemaphoreQueue<Message, string>(1, m => m.Key, m => gate.Task);
            queue.Started += (s, a) => started.Add(a.Message.Key);

            queue.AddMessages(new Message { Key = "a" }, new Message { Key = "b" });

            Assert.Equal(new[] { "a" }, started);
            gate.SetResult("done");
        }
    }
}
