/*
 * Runs the repository end to end on SQLite. The store folder, the provider and the context manager
 * are set first, and every later step reaches the database and the contexts through that manager.
 * The store file and its two tables are made on a raw connection. A first repository context then
 * saves a subtype with two child profiles, and a second context reads them back with their
 * profiles loaded eagerly.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.IO;
using System.Linq;

using ASDataObjects.AstorProfiles;
using ASRepository;
using ASRepositorySQLite;

namespace ASRepositoryExample
{
    /// <summary>
    /// Does the host's part: sets the store folder (the first argument, else a new temporary
    /// folder), registers the SQLite provider and the context manager, creates the profiles store
    /// with two of its tables, writes a subtype with its profiles and prints what it reads back.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // CreateTempSubdirectory makes a new, uniquely named folder under the system temp path
            // with this prefix; a folder given as the first argument is used as is.
            string folder = args.Length > 0 ? args[0] : Directory.CreateTempSubdirectory("asrepository-").FullName;
            Directory.CreateDirectory(folder);
            RepositorySettings.Instance.DatabaseFolderPath = folder;
            // Entity Framework accepts a code-based configuration only before its first use, so
            // this has to come before any context or connection.
            DbConfiguration.SetConfiguration(new SQLiteProviderConfiguration());
            RepositoryFactory.SetContextManager(DatabaseContextManager.Instance);

            IDatabase db = RepositoryFactory.GetContextManager().GetDatabase();
            string path = db.GetDatabasePath(eDatabase.ProfileSetup);
            Console.WriteLine("store: " + path + ", created: " + db.CreateDatabaseFile(new DbFile(path), eDatabaseType.DEFAULT));
            using (DbConnection conn = db.CreateConnection(eDatabase.ProfileSetup))
            {
                conn.Open();
                // DoesTableExists opens a connection of its own. When the subtype table is already
                // there, neither table is created again, so a rerun on the same folder keeps the
                // old rows and adds more.
                if (!DatabaseAccess.DoesTableExists(eDatabase.ProfileSetup, "ProfileDynamicSubtypes"))
                {
                    db.CreateTable(conn, "ProfileDynamicSubtypes", new[] { "\"ID\" INTEGER", "\"Description\" TEXT" }, new[] { "ID" });
                    db.CreateTable(conn, "ProfileDynamics", new[] { "\"ID\" INTEGER", "\"ClassDesc\" TEXT", "\"DynClassSubType\" INT" }, new[] { "ID" });
                }
            }

            var contextParams = new Dictionary<string, string>();
            using (IRepositoryContext repo = RepositoryFactory.GetContextManager().GetContext<ProfileDynamicSubtype>(contextParams))
            {
                var subtype = new ProfileDynamicSubtype { Description = "Plates" };
                subtype.ProfileDynamics.Add(new ProfileDynamic { ClassDesc = "Flat plate" });
                subtype.ProfileDynamics.Add(new ProfileDynamic { ClassDesc = "Chequered plate" });
                // Adding the subtype also adds the two profiles reachable through its collection,
                // and saving fills in the IDs printed below.
                repo.Context<ProfileDynamicSubtype>().Set<ProfileDynamicSubtype>().Add(subtype);
                repo.SaveChanges<ProfileDynamicSubtype>();
                Console.WriteLine("wrote: subtype " + subtype.ID + " " + subtype.Description + " with " + subtype.ProfileDynamics.Count + " profiles");
            }

            // A fresh context tracks nothing yet, so this reads the rows from the store instead of
            // handing back the objects saved above.
            using (IRepositoryContext repo = RepositoryFactory.GetContextManager().GetContext<ProfileDynamicSubtype>(contextParams))
            {
                foreach (var subtype in repo.Context<ProfileDynamicSubtype>().Set<ProfileDynamicSubtype>().Include(s => s.ProfileDynamics).ToList())
                {
                    Console.WriteLine("read: subtype " + subtype.ID + " " + subtype.Description);
                    // The collection has no set order, so the profiles are sorted by ID before
                    // printing.
                    foreach (var profile in subtype.ProfileDynamics.OrderBy(p => p.ID))
                        Console.WriteLine("read:   profile " + profile.ID + " " + profile.ClassDesc + " (subtype " + profile.DynClassSubType + ")");
                }
            }
        }
    }
}
