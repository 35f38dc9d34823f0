/*
 * Exercises the SQLite IDatabase: connection strings and moving a store to another file, the
 * read-only default, connection tests, creating files, table and column changes, SQL type mapping
 * and ADO.NET objects. Tests that need a scratch file borrow KernelTWS through OpenNewFile, which
 * points it at a fresh file. Tests that change process-wide state put it back in finally.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.EntityClient;
using System.IO;
using System.Linq;

using ASDataObjects.AstorBase;
using ASDataObjects.AstorKernelEnvironment;
using ASRepository.Impl;
using Xunit;

namespace ASRepository.Tests
{
    [Collection("Host")]
    public class StoreTests
    {
        private readonly Host host;
        private readonly IDatabase db;

        public StoreTests(Host host)
        {
            this.host = host;
            db = host.Db;
        }

        /// <summary>
        /// Counts through a context under project index 0, so the count follows whatever file
        /// KernelEnvironment points at.
        /// </summary>
        private static int CountNumberingMethods()
        {
            using (IRepositoryContext repo = RepositoryFactory.GetContextManager().GetContext<NumberingMethod>(Host.Params()))
                return repo.Context<NumberingMethod>().Set<NumberingMethod>().Count();
        }

        /// <summary>
        /// A new empty file, opened through KernelTWS's connection, which no context uses.
        /// </summary>
        private DbConnection OpenNewFile(string name)
        {
            // The file is deleted first so it starts empty, since CreateDatabaseFile keeps an
            // existing file. Each call re-points KernelTWS, so only the newest file can be reached
            // through it. The caller owns the open connection and disposes it.
            string path = host.Folder + name;
            File.Delete(path);
            db.CreateDatabaseFile(new DbFile(path), eDatabaseType.DEFAULT);
            db.SetConnection(eDatabase.KernelTWS, new DbFile(path));
            DbConnection conn = db.CreateConnection(eDatabase.KernelTWS);
            conn.Open();
            return conn;
        }

        [Fact]
        public void StoresPointAtTheirFilesAndMoveToAnother()
        {
            // With the read-only default off, the connection string is just "data source="
            // followed by the path.
            string plain = "data source=" + host.Folder + "AstorKernelEnvironment.sqlite";
            Assert.Equal(plain, db.GetConnectionString(eDatabase.Environment));
            host.Table(eDatabase.KernelEnvironment, "NumberingMethods", "ID INTEGER");
            int before = CountNumberingMethods();
            // Counting built a compiled model for KernelEnvironment, so the cache now holds a key
            // for it.
            Assert.Contains(DatabaseCompiledModelCache.baseModels.Keys, k => k.Database == eDatabase.KernelEnvironment);

            string moved = host.Folder + "moved.sqlite";
            using (DbConnection conn = OpenNewFile("moved.sqlite"))
            {
                // The new file gets three rows of its own, so a count of 3 after the move tells it
                // apart from the first file.
                db.CreateTable(conn, "NumberingMethods", new[] { "\"ID\" INTEGER" }, new[] { "ID" });
                Host.Execute(conn, "INSERT INTO NumberingMethods (ID) VALUES (101),(102),(103)");
            }
            try
            {
                // SetConnection drops the store's cached models, as checked next, so the next
                // context is built for the new file.
                db.SetConnection(eDatabase.KernelEnvironment, new DbFile(moved));
                Assert.DoesNotContain(DatabaseCompiledModelCache.baseModels.Keys, k => k.Database == eDatabase.KernelEnvironment);
                Assert.Equal("data source=" + moved, db.GetConnectionString(eDatabase.KernelEnvironment));
                Assert.Equal(moved, db.GetDatabasePath(eDatabase.KernelEnvironment));
                Assert.Equal(3, CountNumberingMethods());
            }
            finally
            {
                // Restores the first connection string, so the final count, and the later tests,
                // use the first file again.
                db.SetConnectionString(eDatabase.KernelEnvironment, plain);
            }
            Assert.Equal(before, CountNumberingMethods());
        }

        [Fact]
        public void ReadOnlyDefaultMakesWritesFailAndKeepsThePlainPath()
        {
            host.Table(eDatabase.KernelEnvironment, "NumberingMethods", "ID INTEGER");
            string path = db.GetDatabasePath(eDatabase.KernelEnvironment);
            // With the default on, ";Read Only=True" is added to the connection string, but
            // GetDatabasePath stays the plain path.
            RepositoryFactory.SetReadOnlyDefault(true);
            try
            {
                Assert.EndsWith(";Read Only=True", db.GetConnectionString(eDatabase.KernelEnvironment));
                Assert.Equal(path, db.GetDatabasePath(eDatabase.KernelEnvironment));
                // A project index of its own gives a new context whose connection is built under
                // the read-only default, instead of reusing a shared one.
                using (IRepositoryContext repo = RepositoryFactory.GetContextManager().GetContext<NumberingMethod>(Host.Params("read-only")))
                {
                    repo.Context<NumberingMethod>().Set<NumberingMethod>().Add(new NumberingMethod());
                    // Record.Exception captures the failure of SaveChanges, and the base
                    // exception's message must contain "readonly".
                    Exception e = Record.Exception(() => repo.SaveChanges<NumberingMethod>());
                    Assert.Contains("readonly", e.GetBaseException().Message);
                }
            }
            finally
            {
                // Turns the default back off even on failure, since later connections in the
                // process read it.
                RepositoryFactory.SetReadOnlyDefault(false);
            }
        }

        [Fact]
        public void TestConnectionTellsWhetherTheStoreOpens()
        {
            string message = null;
            // TestConnection returns 1 and leaves the message null for a store that opens. For a
            // file inside a folder that does not exist, it returns 0 and the message contains
            // "unable to open".
            Assert.Equal(1, db.TestConnection(eDatabase.Prompts, ref message));
            Assert.Null(message);

            db.SetConnection(eDatabase.External, new DbFile(host.Folder + "no such folder/x.sqlite"));
            Assert.Equal(0, db.TestConnection(eDatabase.External, ref message));
            Assert.Contains("unable to open", message);
        }

        [Fact]
        public void CreateDatabaseFileMakesAnEmptyOrABlankStoreAndKeepsAnExistingFile()
        {
            var empty = new DbFile(host.Folder + "default.sqlite");
            // DEFAULT makes a zero-length file, which SQLite opens as an empty database.
            Assert.Equal(1, db.CreateDatabaseFile(empty, eDatabaseType.DEFAULT));
            Assert.Equal(0, new FileInfo(empty.Path).Length);

            var blank = new DbFile(host.Folder + "blank.sqlite");
            // BLANK makes a store in which a Details context finds an empty INFO table and can
            // save to it.
            Assert.Equal(1, db.CreateDatabaseFile(blank, eDatabaseType.BLANK));
            using (ASDbContext ctx = ASDbContext.Create(eDatabase.Details, db.CreateConnection(blank), null))
            {
                Assert.Empty(ctx.Set<INFO>().ToList());
                ctx.Set<INFO>().Add(new INFO());
                ctx.SaveChanges();
            }

            // The file is overwritten with text and then requested again as BLANK: the call still
            // returns 1, but the text stays, because an existing file is kept.
            File.WriteAllText(empty.Path, "kept");
            Assert.Equal(1, db.CreateDatabaseFile(empty, eDatabaseType.BLANK));
            Assert.Equal("kept", File.ReadAllText(empty.Path));
        }

        [Fact]
        public void TablesAreCreatedCopiedAndRenamed()
        {
            using (DbConnection conn = OpenNewFile("tables.sqlite"))
            {
                // The inserts leave out ID, so the key column fills it in, with values 1 and 2.
                db.CreateTable(conn, "Parts", new[] { "\"ID\" INTEGER", "\"PartsName\" TEXT(20)" }, new[] { "ID" });
                Host.Execute(conn, "INSERT INTO Parts (PartsName) VALUES ('plate'),('beam')");
                Assert.True(DatabaseAccess.GetTableColumnsInfo(db, conn, "Parts").Single(c => c.Name == "ID").IsKey);

                // The source is named "parts" against the table "Parts", and it is still found.
                // The last argument false copies the two rows; true, on the next call, remakes the
                // existing PartsCopy empty.
                db.CopyTable(eDatabase.KernelTWS, "parts", "PartsCopy", false);
                Assert.Equal(new[] { "ID", "PartsName" }, DatabaseAccess.GetTableColumnsInfo(db, conn, "PartsCopy").Select(c => c.Name));
                Assert.Equal(2, Host.Scalar(conn, "SELECT COUNT(*) FROM PartsCopy"));
                db.CopyTable(eDatabase.KernelTWS, "Parts", "PartsCopy", true);
                Assert.Equal(0, Host.Scalar(conn, "SELECT COUNT(*) FROM PartsCopy"));

                db.RenameTable(conn, "PartsCopy", "PartsEmpty");
                // DoesTableExists looks tables up by store, so it searches the file that
                // OpenNewFile gave to KernelTWS.
                Assert.False(DatabaseAccess.DoesTableExists(eDatabase.KernelTWS, "PartsCopy"));
                Assert.True(DatabaseAccess.DoesTableExists(eDatabase.KernelTWS, "PartsEmpty"));
            }
        }

        [Fact]
        public void ColumnChangesRebuildTheTableKeepingRowsAndKey()
        {
            using (DbConnection conn = OpenNewFile("columns.sqlite"))
            {
                db.CreateTable(conn, "Parts", new[] { "\"ID\" INTEGER", "\"Name\" TEXT(20)", "\"Weight\" DOUBLE" }, new[] { "ID" });
                Host.Execute(conn, "INSERT INTO Parts (Name, Weight) VALUES ('plate', 1.5),('beam', 2.5)");

                // Both rows stay and are found under the new column name.
                db.RenameColumn(conn, "Parts", "Name", "Title");
                Assert.Equal(2, Host.Scalar(conn, "SELECT COUNT(*) FROM Parts WHERE Title IN ('plate','beam')"));

                // ModifyColumn renames and retypes in one call. A String column of length 80
                // reports TEXT with MaxLength 80, and the beam row keeps its value.
                db.ModifyColumn(conn, "Parts", "Title", new ColumnInfo { Name = "Label", DataType = "System.String", MaxLength = 80 });
                var label = DatabaseAccess.GetTableColumnsInfo(db, conn, "Parts").Single(c => c.Name == "Label");
                Assert.Equal(("TEXT", 80), (label.SqlDataType, label.MaxLength));
                Assert.Equal(1, Host.Scalar(conn, "SELECT COUNT(*) FROM Parts WHERE Label = 'beam'"));

                // After the column is removed, ID is still the first column and the key. The new
                // row gets ID 3, one past the two rows, and all three weights (1.5, 2.5, 3.5)
                // exceed 1.
                db.RemoveColumn(conn, "Parts", "Label");
                var columns = DatabaseAccess.GetTableColumnsInfo(db, conn, "Parts");
                Assert.Equal(new[] { "ID", "Weight" }, columns.Select(c => c.Name));
                Assert.True(columns[0].IsKey);
                Host.Execute(conn, "INSERT INTO Parts (Weight) VALUES (3.5)");
                Assert.Equal(3, Host.Scalar(conn, "SELECT MAX(ID) FROM Parts"));
                Assert.Equal(3, Host.Scalar(conn, "SELECT COUNT(*) FROM Parts WHERE Weight > 1"));
            }
        }

        [Fact]
        public void SqlTypesFollowTheClrTypeAndTheDeclaredLength()
        {
            // A string of length 50 keeps its length as TEXT(50), while length 300 falls back to
            // plain TEXT. Unsigned types map to a wider signed type so every value fits: UInt16 to
            // INT, UInt32 to BIGINT.
            Assert.Equal("TEXT(50)", db.GetSQLTypeFromDataType("System.String", 50));
            Assert.Equal("TEXT", db.GetSQLTypeFromDataType("System.String", 300));
            Assert.Equal("INT", db.GetSQLTypeFromDataType("System.UInt16"));
            Assert.Equal("BIGINT", db.GetSQLTypeFromDataType("System.UInt32"));
            // A given SqlDataType wins, taking MaxLength as its length. Without one, DataType
            // decides, and Boolean gives BIT.
            Assert.Equal("TEXT(30)", db.GetSQLTypeFromColumnInfo(new ColumnInfo { SqlDataType = "TEXT", MaxLength = 30 }));
            Assert.Equal("INTEGER", db.GetSQLTypeFromColumnInfo(new ColumnInfo { SqlDataType = "INTEGER", DataType = "System.Int64" }));
            Assert.Equal("BIT", db.GetSQLTypeFromColumnInfo(new ColumnInfo { DataType = "System.Boolean" }));
            // An unmapped CLR type throws Exception itself, which Assert.Throws requires exactly.
            Assert.Throws<Exception>(() => db.GetSQLTypeFromDataType("System.Guid"));
        }

        [Fact]
        public void AdoNetObjectsWorkTogetherOnASQLiteConnection()
        {
            using (DbConnection conn = OpenNewFile("adonet.sqlite"))
            {
                db.CreateTable(conn, "Parts", new[] { "\"ID\" INTEGER", "\"Name\" TEXT" }, new[] { "ID" });
                Host.Execute(conn, "INSERT INTO Parts (Name) VALUES ('plate'),('beam')");

                // @name selects the beam row, the second one inserted, so its ID is 2. SQLite
                // hands back integers as 64-bit, hence 2L.
                DbCommand select = db.CreateCommand("SELECT * FROM Parts WHERE Name = @name", conn);
                select.Parameters.Add(db.CreateParameter("@name", "beam"));
                DbDataAdapter adapter = db.CreateDataAdapter();
                adapter.SelectCommand = select;
                // The builder attached to the adapter supplies the UPDATE command that Update runs
                // for the changed row.
                DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                var table = new DataTable();
                adapter.Fill(table);
                Assert.Equal(2L, table.Rows.Cast<DataRow>().Single()["ID"]);

                table.Rows[0]["Name"] = "girder";
                adapter.Update(table);
                Assert.Equal(1, Host.Scalar(conn, "SELECT COUNT(*) FROM Parts WHERE Name = 'girder'"));

                var filled = new DataTable();
                // This overload takes the SQL and the connection together, and fills both rows.
                db.CreateDataAdapter("SELECT * FROM Parts", conn).Fill(filled);
                Assert.Equal(2, filled.Rows.Count);
            }
            // A null connection, or one that is not SQLite such as an EntityConnection, gives null
            // instead of a command or adapter. A null adapter likewise gives null from
            // CreateCommandBuilder.
            Assert.Null(db.CreateCommand("SELECT 1", null));
            Assert.Null(db.CreateCommand("SELECT 1", new EntityConnection()));
            Assert.Null(db.CreateDataAdapter("SELECT 1", new EntityConnection()));
            Assert.Null(db.CreateCommandBuilder(null));
        }
    }
}
