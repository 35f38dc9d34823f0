/*
 * Builds the one Host shared by every test class in the "Host" collection. Its constructor makes a
 * temporary folder, points the settings at it, registers the SQLite EF configuration and the
 * context manager, and keeps the manager's database object. Tests then create just the tables they
 * need with Table, and run raw SQL through Execute and Scalar.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.IO;
using System.Linq;

using ASRepository;
using ASRepositorySQLite;
using Xunit;

namespace ASRepository.Tests
{
    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<Host>
    {
    }

    /// <summary>
    /// Sets the host up once for the process, as a program does before its first store is used,
    /// on a new temporary folder.
    /// </summary>
    public class Host
    {
        public Host()
        {
            // The trailing separator makes Folder plus a file name a path inside the folder.
            Folder = Directory.CreateTempSubdirectory("asrepository-tests-").FullName + Path.DirectorySeparatorChar;
            RepositorySettings.Instance.DatabaseFolderPath = Folder;
            // EF reads this configuration when the first context is built. xUnit constructs this
            // fixture before any test of the collection runs.
            DbConfiguration.SetConfiguration(new SQLiteProviderConfiguration());
            RepositoryFactory.SetContextManager(DatabaseContextManager.Instance);
            Db = RepositoryFactory.GetContextManager().GetDatabase();
        }

        public string Folder { get; }

        public IDatabase Db { get; }

        /// <summary>
        /// Contexts are shared per project index, so a test that passes an index of its own gets a
        /// fresh context.
        /// </summary>
        public static Dictionary<string, string> Params(string projectIndex = "0")
        {
            return new Dictionary<string, string> { { RepositoryContextParameters.AS_CONTEXT_PROJECT_IDX, projectIndex } };
        }

        /// <summary>
        /// Creates the store's file and the table, once; each column is "Name TYPE", the first
        /// one the key.
        /// </summary>
        public void Table(eDatabase store, string table, params string[] columns)
        {
            // CreateDatabaseFile leaves an existing file alone, so calling Table again for the
            // same store keeps its data.
            Db.CreateDatabaseFile(new DbFile(Db.GetDatabasePath(store)), eDatabaseType.DEFAULT);
            // When the table already exists this returns before building it, so several tests can
            // ask for the same table.
            if (DatabaseAccess.DoesTableExists(store, table))
                return;
            using (DbConnection conn = Db.CreateConnection(store))
            {
                conn.Open();
                // Each column splits at its space: the name is quoted and the type kept as
                // written, so "ID INTEGER" becomes the quoted ID followed by INTEGER. A type
                // containing a space would be cut short.
                var defs = columns.Select(c => c.Split(' ')).Select(c => Db.CreateCommandBuilder().QuoteIdentifier(c[0]) + " " + c[1]);
                Db.CreateTable(conn, table, defs, new[] { columns[0].Split(' ')[0] });
            }
        }

        public static int Execute(DbConnection conn, string sql)
        {
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                return cmd.ExecuteNonQuery();
            }
        }

        public static long Scalar(DbConnection conn, string sql)
        {
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                // The cast assumes the result is a 64-bit integer, which SQLite returns for COUNT
                // and MAX. Any other result type throws.
                return (long)cmd.ExecuteScalar();
            }
        }
    }
}
