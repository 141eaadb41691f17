/*
 * Configures Entity Framework code-first migrations for the IdentityServer3 operational database,
 * and creates that database on construction if it is missing.
 */
using IdentityServer3.EntityFramework;
using System.Data.Entity;
using System.Data.Entity.Migrations;

namespace Sytaro.Data.Migrations.Migrations.IdentityServer.OperationalConfiguration
{
    internal sealed class Configuration : DbMigrationsConfiguration<OperationalDbContext>
    {
        public Configuration()
        {
            // Schema changes reach the database only through explicit migration classes.
            AutomaticMigrationsEnabled = false;
            MigrationsDirectory = @"Migrations\IdentityServer\OperationalConfiguration";

            Database.SetInitializer(new SytaroOperationalDbInitializer());
            using (var c = new OperationalDbContext())
            {
                // Passing true forces the initializer to run even if it already ran in this app
                // domain; it creates the database only when none exists.
                c.Database.Initialize(true);
            }
        }

        protected override void Seed(OperationalDbContext context)
        {
        }

        /// <summary>
        /// Keeps the base create-if-missing behaviour unchanged.
        /// </summary>
        public class SytaroOperationalDbInitializer : CreateDatabaseIfNotExists<OperationalDbContext>
        {

        }
    }
}
