using System.ComponentModel.Composition.Hosting;

namespace Sytaro.Core.Common
{
    /// <summary>
    /// Holds the MEF container the program builds at start-up; repositories, managers and services
    /// resolve their parts through it.
    /// </summary>
    public abstract class ObjectBase
    {
        public static CompositionContainer Container { get; set; }
    }
}
