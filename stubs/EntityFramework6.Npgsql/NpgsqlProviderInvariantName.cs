// Stands in for the EntityFramework6.Npgsql package (not served): tells Entity Framework the invariant name of
// Npgsql's connection factory, which .NET Framework does not list unless a config file adds it.
using System.Data.Entity.Infrastructure;

namespace Npgsql
{
    internal sealed class NpgsqlProviderInvariantName : IProviderInvariantName
    {
        public string Name => NpgsqlServices.ProviderInvariantName;
    }
}
