using Sytaro.Business.Entities;
using Sytaro.Core.Utils;

namespace Sytaro.Business.Managers.Util
{
    public static class ControllerExtensions
    {
        /// <summary>
        /// Versions are compared as major, minor, build. Scanning and upserts share one minimum,
        /// while IO config has its own higher one. Each _STRING field joins the parts with dots,
        /// for example "1.9.4".
        /// </summary>
        public static readonly int[] MIN_CONTROLLER_VERSION_TO_SCAN = { 1, 9, 0 };
        public static readonly string MIN_CONTROLLER_VERSION_TO_SCAN_STRING = string.Join(".", MIN_CONTROLLER_VERSION_TO_SCAN);

        public static readonly int[] MIN_CONTROLLER_VERSION_TO_UPSERT = { 1, 9, 0 };
        public static readonly string MIN_CONTROLLER_VERSION_TO_UPSERT_STRING = string.Join(".", MIN_CONTROLLER_VERSION_TO_UPSERT);

        public static readonly int[] MIN_CONTROLLER_VERSION_TO_CONFIG_IO = { 1, 9, 4 };
        public static readonly string MIN_CONTROLLER_VERSION_TO_CONFIG_IO_STRING = string.Join(".", MIN_CONTROLLER_VERSION_TO_CONFIG_IO);

        public static bool SupportsScanning(this Controller controller)
        {
            // Only a CompareVersions result of -1 counts as unsupported, and any other result
            // passes. The three checks differ only in the minimum they pass.
            return VersionHelper.CompareVersions(new[] { controller.FirmwareMajorVersion, controller.FirmwareMinorVersion, controller.FirmwareBuildVersion }, MIN_CONTROLLER_VERSION_TO_SCAN) != -1;
        }

        public static bool SupportsUpserts(this Controller controller)
        {
            return VersionHelper.CompareVersions(new[] { controller.FirmwareMajorVersion, controller.FirmwareMinorVersion, controller.FirmwareBuildVersion }, MIN_CONTROLLER_VERSION_TO_UPSERT) != -1;
        }

        public static bool SupportsControllerIOConfig(this Controller controller)
        {
            return VersionHelper.CompareVersions(new[] { controller.FirmwareMajorVersion, controller.FirmwareMinorVersion, controller.FirmwareBuildVersion }, MIN_CONTROLLER_VERSION_TO_CONFIG_IO) != -1;
        }
    }
}
