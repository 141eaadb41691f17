// Stand-in for Westwind.Utilities' IConfigurationProvider (the Westwind.Utilities package is not
// served): where a configuration object is read from and written to.
namespace Westwind.Utilities.Configuration
{
    public interface IConfigurationProvider
    {
        /// <summary>
        /// Fills the object from the store. False when the store holds nothing readable, in which
        /// case the object keeps its values.
        /// </summary>
        bool Read(AppConfiguration config);

        bool Write(AppConfiguration config);
    }
}
