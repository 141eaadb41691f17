using System;
using Models.AcsController;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Xunit;
using Response = Models.AcsController.LockMessageCommResponse.Types.Response;

namespace Security.Tests
{
    public class LockMessageTrackerTests
    {
        private static LockMessageCommResponse Union(int current, int total, Response response)
        {
            return new LockMessageCommResponse { CurrentMessageUnionNumber = current, TotalMessageUnionCount = total, Response = response };
        }

        [Fact]
        public void TrackerIsDoneOnlyAfterTheLastUnionAndEveryExpectedBundle()
        {
            var item = new LockMessageTrackerItem(4, Guid.NewGuid(), LockMessageType.LM_REQUEST_AUDITS) { TotalExpectedReponseBundleCount = 2 };
            Assert.Equal(LockMessageStatus.SENT_PENDING, item.LockMessageStatus);

            item.SetMessageCommStatus(Union(1, 2, Response.Success));
            Assert.Equal(LockMessageStatus.SYNCHRONIZING, item.LockMessageStatus);

            item.CurrentResponseBundleCount = 1;
            item.SetMessageCommStatus(Union(2, 2, Response.Success));
            Assert.Equal(LockMessageStatus.SYNCHRONIZING, item.LockMessageStatus);

            item.CurrentResponseBundleCount = 2;
            item.SetMessageCommStatus(Union(2, 2, Response.Success));
            Assert.Equal(LockMessageStatus.DONE, item.LockMessageStatus);
        }

        [Fact]
        public void LockFailuresBecomeTheTrackerStatus()
        {
            var item = new LockMessageTrackerItem(4, Guid.NewGuid(), LockMessageType.LM_LOCK_CONFIG);

            item.SetMessageCommStatus(Union(1, 1, Response.FailureNotInRange));

            Assert.Equal(LockMessageStatus.FAILURE_NOT_IN_RANGE, item.LockMessageStatus);
        }
    }
}
