namespace Sytaro.Business.Entities
{
    using Sytaro.Core.Enums;
    using System.Linq;

    /// <summary>
    /// Store application code
    /// To keep it cleared from too many static code in the model classes
    /// Keep all these application code specific to Sytaro in this file
    /// You have refer any classes in Sytaro.Core DLL
    /// </summary>
    public class App
    {
        /// <summary>
        /// Runs once per AppDomain before first use of App; loads configuration and maps legacy
        /// settings when a new config is detected.
        /// </summary>
        static App()
        {
            Configuration = new SytaroConfiguration();
            Configuration.Initialize();

            if (Configuration.NewConfigDetected)
            {
                Configuration.MapLegacyConfiguration();
            }

            // An off time of 1 triggers a one-time rewrite to on 10, off 800 and red; after Write
            // the off time is no longer 1, so this does not repeat.
            if (Configuration.InteriorLEDLockdownTimeOff == 1)
            {
                Configuration.InteriorLEDLockdownTimeOn = 10;
                Configuration.InteriorLEDLockdownTimeOff = 800;
                Configuration.LockdownNotificationColorMask = LEDColorMask.Red;
                Configuration.Write();
            }
        }

        public static SytaroConfiguration Configuration
        {
            get;set;
        }
    }
}
