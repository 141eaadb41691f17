/*
 * Tells CsvHelper how CSV columns map onto Door records: all five mapped members are optional, so
 * a row that lacks a column gets the default listed here instead of failing.
 */
using CsvHelper.Configuration;
using Sytaro.LandeLin.Classmaps;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.Classmaps
{
    public class DoorClassMap : CsvHelper.Configuration.ClassMap<Door>
    {
        public DoorClassMap()
        {
            Map(m => m.DoorId).Default(0).Optional();
            Map(m => m.ExternalId).Default("").Optional();
            Map(m => m.Name).Default("").Optional();
            Map(m => m.LockType).Default("Cylindrical").Optional();
            Map(m => m.ControllerId).Default(0).Optional();
        }
    }
}
