/*
 * Read-only settings, all prefixed ControllerTest_: an enable flag, a version override string,
 * dummy and real credential counts and placement, upsert sending, a delay in milliseconds, and
 * controller input, output and reconnect options.
 */
namespace Sytaro.Business.Managers.Test
{
    public interface ITestControllerConfiguration
    {
        bool ControllerTest_Enabled { get; }
        string ControllerTest_AcsVersionOverride { get; }
        int ControllerTest_AddDummyCredsCount { get; }
        bool ControllerTest_AddDummyCredsToTop { get; }
        int ControllerTest_RealCredLimit { get; }
        bool ControllerTest_SendCredsAsUpsert { get; }
        int ControllerTest_DelayGetCredentialInfoMillis { get; }
        bool ControllerTest_ControllerIoEnabled { get; }
        int ControllerTest_SetAllControllerInputTo { get; }
        bool ControllerTest_SetAllControllerOutputToAux { get; }
        bool ControllerTest_TestOutputsAfterReconnect { get; }
    }
}
