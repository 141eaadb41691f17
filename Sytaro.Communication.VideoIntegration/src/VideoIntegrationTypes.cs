/*
 * Integer codes for VideoIntegrationType; GetNameOfType maps 0 to "Mock", 1 to "WisenetWave" and
 * any other value, such as 7, to "Unknown".
 */
namespace Sytaro.Communication.VideoIntegration
{
    public class VideoIntegrationTypes
    {
        public const int Mock = 0;
        public const int WisenetWave = 1;

        public static string GetNameOfType(int type)
        {
            switch (type)
            {
                case Mock: return "Mock";
                case WisenetWave: return "WisenetWave";
            }
            return "Unknown";
        }
    }
}
