using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedEdit;
using Sytaro.Core.Enums.AdvancedFilter;
using Xunit;

namespace Core.Tests
{
    public class EnumHelperTests
    {
        [Fact]
        public void ASearchRuleListsEverySearchTypeItAppliesTo()
        {
            var attribute = Sytaro.Core.Enums.AdvancedFilter.EnumHelper.GetAttributeOfType<PropertySearchTypeAttribute>(UsingRule.GreaterThan);

            Assert.Equal(new[] { PropertySearchType.Number, PropertySearchType.DateTime }, attribute.PropertySearchType);
        }

        [Fact]
        public void ATriggerSourceBelongsToTheEventTypesItIsMarkedWith()
        {
            Assert.True(TriggerSource.LOW_BATTERY.IsOfAttributeType<TriggerEventTypeAttribute>(TriggerEventType.SYSTEM_EVENT));
            Assert.True(TriggerSource.LOW_BATTERY.IsOfAttributeType<TriggerEventTypeAttribute>(TriggerEventType.DOOR_EVENT));
            Assert.False(TriggerSource.LOW_BATTERY.IsOfAttributeType<TriggerEventTypeAttribute>(TriggerEventType.USER_EVENT));
        }

        [Fact]
        public void AnUnknownEventCodeLooksUpAsTheUnknownEvent()
        {
            Assert.Equal(EventCodes.UNKNOWN_EVENT, EventCodeHelper.EventCodeLookup((EventSourceType)999, (EventCodeType)999));
        }

        [Fact]
        public void ASourceAndTypeThatSeveralCodesShareLooksUpAsOneOfThem()
        {
            var code = EventCodeHelper.EventCodeLookup(EventSourceType.Door, EventCodeType.FAILED);

            Assert.Equal(EventSourceType.Door, code.EventSourceType);
            Assert.Equal(EventCodeType.FAILED, code.EventCodeType);
        }

        [Fact]
        public void FinishedLockMessagesAreNotActive()
        {
            Assert.False(LockMessageStatusHelper.IsActiveStatus(LockMessageStatus.DONE));
            Assert.False(LockMessageStatusHelper.IsActiveStatus(LockMessageStatus.FAILURE_NOT_IN_RANGE));
            Assert.True(LockMessageStatusHelper.IsActiveStatus(LockMessageStatus.BLE_CONNECTED));
        }
    }
}
