using System;
using System.IO;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Xunit;

namespace Security.Tests
{
    public class SytaroConfigurationTests
    {
        [Fact]
        public void FirstStartStoresTheDefaultsAndLaterStartsReadBackWhatWasWritten()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "sytaro-config-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("SYTARO_DATA", dataFolder);
            try
            {
                var first = App.Configuration;
                Assert.True(first.NewConfigDetected);
                Assert.Equal(6, first.UnlockTime);

                first.UnlockTime = 9;
                first.DoorForcedOpenAlarmSetting = DoorAlarmOptions.Audible;
                first.Write();

                var next = new SytaroConfiguration();
                next.Initialize();
                Assert.False(next.NewConfigDetected);
                Assert.Equal(9, next.UnlockTime);
                Assert.Equal(DoorAlarmOptions.Audible, next.DoorForcedOpenAlarmSetting);
                Assert.Equal(30, next.UnlockTimeExtended);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SYTARO_DATA", null);
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
