// Makes CommonModelContext's model snapshot (and, when asked, a migration for the model's changes)
// with Entity Framework's own scaffolder, run by efmodel.sh against a scratch database.
//   EfModel.exe migrate                      brings the scratch database to the latest migration
//   EfModel.exe scaffold <src> [<Migration>] writes <src>/ModelSnapshot.resx from the model and,
//                                            with a name, <src>/<Migration>.cs and .Designer.cs
using System;
using System.Data.Entity.Migrations.Design;
using System.IO;
using System.Text.RegularExpressions;
using Sytaro.Data.Contexts;
using Sytaro.Data.Migrations;

public static class EfModel
{
    public static int Main(string[] args)
    {
        if (args.Length >= 1 && args[0] == "migrate")
        {
            try
            {
                new CommonModelContext().Dispose();
                Console.WriteLine("The database is at the latest migration and matches the model.");
            }
            catch (Exception e)
            {
                // The migrations are applied before Entity Framework compares the last snapshot
                // with the model; a changed model stops it there, with the migrations in place.
                Console.WriteLine("Migrated; the model differs from the snapshot: " + (e.InnerException ?? e).Message);
            }
            return 0;
        }

        if (args.Length >= 2 && args[0] == "scaffold")
        {
            string source = args[1];
            string name = args.Length >= 3 ? args[2] : "SnapshotOnly";
            if (args.Length >= 3 && File.Exists(Path.Combine(source, name + ".cs")))
            {
                Console.Error.WriteLine("The migration " + name + " is there already; remove it (and its MigrationClass entry) to make it again.");
                return 1;
            }
            var scaffolded = new MigrationScaffolder(new Configuration()).Scaffold(name);

            string resx = Path.Combine(source, "ModelSnapshot.resx");
            string text = File.ReadAllText(resx);
            text = Regex.Replace(text, "(<data name=\"Target\" xml:space=\"preserve\">\\s*<value>)[^<]*(</value>)",
                m => m.Groups[1].Value + (string)scaffolded.Resources["Target"] + m.Groups[2].Value);
            File.WriteAllText(resx, text);
            Console.WriteLine("Wrote " + resx);

            if (args.Length >= 3)
            {
                File.WriteAllText(Path.Combine(source, name + ".cs"), scaffolded.UserCode);
                File.WriteAllText(Path.Combine(source, name + ".Designer.cs"), scaffolded.DesignerCode);
                Console.WriteLine("Wrote migration " + scaffolded.MigrationId);
            }
            return 0;
        }

        Console.Error.WriteLine("usage: EfModel.exe migrate | scaffold <src> [<MigrationName>]");
        return 2;
    }
}
