/*
 * Implements the IDatabase contract for SQLite. The connection, command, adapter and parameter
 * factories either hand off to the shared SQLiteConfiguration instance or construct
 * System.Data.SQLite objects directly. Schema changes are made by rebuilding tables: RenameColumn,
 * ModifyColumn and RemoveColumn edit a ColumnInfo list read from the live table and pass it to
 * CreateNewTableFrom. That method renames the table to a backup, creates the new layout through
 * CreateTable, copies rows by a column map and drops the backup. CopyTable instead clones a table
 * from the DDL stored in sqlite_master, and GetSQLTypeFromDataType and GetSQLTypeFromColumnInfo
 * turn .NET type names into the SQL type text used in column definitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Reflection;

using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using ASRepository;


namespace ASRepositorySQLite
{
    public class SQLiteDatabase : IDatabase
    {
        public DbConnection CreateConnection(eDatabase db)
        {
            return SQLiteConfiguration.Instance.CreateConnection(db);
        }

        public System.Data.Common.DbCommand CreateCommand()
        {
            return new System.Data.SQLite.SQLiteCommand();
        }

        /// <summary>
        /// Returns null, not an exception, when connection is null or is not a SQLiteConnection, so
        /// callers have to check the result.
        /// </summary>
        public System.Data.Common.DbCommand CreateCommand(string commandText, DbConnection connection)
        {
            if ((connection != null) && (connection is SQLiteConnection))
            {
                return new System.Data.SQLite.SQLiteCommand(commandText, connection as SQLiteConnection);
            }
            return null;
        }

        public DbDataAdapter CreateDataAdapter()
        {
            return new SQLiteDataAdapter();
        }

        /// <summary>
        /// Same null-on-mismatch rule as above, here for an adapter that is not a
        /// SQLiteDataAdapter.
        /// </summary>
        public DbCommandBuilder CreateCommandBuilder(DbDataAdapter adapter)
        {
            if ((adapter != null) && (adapter is SQLiteDataAdapter))
            {
                return new SQLiteCommandBuilder(adapter as SQLiteDataAdapter);
            }
            return null;
        }

        public DbCommandBuilder CreateCommandBuilder()
        {
            return new SQLiteCommandBuilder();
        }

        public DbDataAdapter CreateDataAdapter(string query, DbConnection connection)
        {
            if ((connection != null) && (connection is SQLiteConnection))
            {
                return new SQLiteDataAdapter(query, connection as SQLiteConnection);
            }
            return null;
        }

        public DbParameter CreateParameter(string name, object value)
        {
            return new System.Data.SQLite.SQLiteParameter(name, value);
        }

        public void SetConnection(eDatabase db, DbFile file)
        {
            SQLiteConfiguration.Instance.SetConnectionString(db, file);
        }

        public String GetConnectionString(eDatabase db)
        {
            return SQLiteConfiguration.Instance.GetConnectionString(db);
        }

        public string GetDatabaseFileExtension()
        {
            return SQLiteConfiguration.GetDatabaseExtension();
        }

        public string GetDatabaseLogFileExtension()
        {
            return SQLiteConfiguration.GetDatabaseLogExtension();
        }

        public DbConnection CreateConnection(DbFile file)
        {
            return SQLiteConfiguration.Instance.CreateConnection(file);
        }

        /// <summary>
        /// An existing file is left untouched whatever databaseType is. The result is 1 if the file
        /// exists afterwards and 0 otherwise, so a file that was already there also gives 1.
        /// </summary>
        public int CreateDatabaseFile(DbFile file, eDatabaseType databaseType)
        {
            if (!File.Exists(file.Path))
            {
                switch (databaseType)
                {
                    case eDatabaseType.DEFAULT:
                        SQLiteConnection.CreateFile(file.Path);
                        break;
                    // Copies a prebuilt database embedded in this assembly, 4096 bytes at a time,
                    // instead of creating an empty file.
                    case eDatabaseType.BLANK:
                        String resourceName = "ASRepositorySQLite.AstorDetailProcessesBLANK.sqlite";
                        using (System.IO.Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                        {
                            using (Stream output = File.OpenWrite(file.Path))
                            {
                                byte[] buffer = new byte[4096];
                                int bytesRead;
                                while ((bytesRead = resource.Read(buffer, 0, buffer.Length)) > 0)
                                    output.Write(buffer, 0, bytesRead);
                            }
                        }
                        break;
                    // Reached only when the file is missing; for an existing file the method
                    // returns 1 before the switch runs.
                    default:
                        throw new NotImplementedException(String.Format("Unknown database type {0}", databaseType.ToString()));
                }
            }
            return File.Exists(file.Path) ? 1 : 0;
        }

        public string GetDatabasePath(eDatabase db)
        {
            return SQLiteConfiguration.Instance.GetDatabasePath(db);
        }

        public void DisableConstraints(eDatabase db, string tableName)
        {
        }

        /// <summary>
        /// Works on its own connection to db. An existing targetTable is dropped first. The new
        /// table is then created from the original's stored DDL with the name swapped, and rows are
        /// copied with INSERT ... SELECT *, which works because both tables come from the same DDL
        /// and share column order. Only the CREATE TABLE statement is copied, so indexes and
        /// triggers of the original are not recreated.
        /// </summary>
        public void CopyTable(eDatabase db, string originalTable, string targetTable, bool copyOnlySchema)
        {
            using (DbConnection connection = CreateConnection(db))
            {
                connection.Open();
                DbCommandBuilder bld = CreateCommandBuilder();
                // The quoted names are used in the INSERT, while the DDL lookup below takes the
                // raw name as a parameter.
                string qryOriginalTable = bld.QuoteIdentifier(originalTable);
                string qryTargetTable = bld.QuoteIdentifier(targetTable);
                if (DatabaseAccess.DoesTableExists(db, targetTable))
                    DatabaseAccess.DropTable(this, connection, targetTable);

                //take schema
                string query = "SELECT sql FROM (SELECT * FROM sqlite_master UNION ALL SELECT * FROM sqlite_temp_master) WHERE tbl_name LIKE @originalTable AND type!= 'meta' AND sql NOT NULL AND name NOT LIKE 'sqlite_%' ORDER BY substr(type, 2, 1), name";
                // The query searches sqlite_master and sqlite_temp_master and skips internal
                // sqlite_ objects. It orders by the second letter of type, so the table's own row
                // ('a' in table) comes before indexes ('n') and triggers ('r'); only that first
                // row is read.
                string ddl = "";
                DbCommand cmdToTakeDdl = CreateCommand(query, connection);
                DbParameter param = cmdToTakeDdl.CreateParameter();
                param.ParameterName = "@originalTable";
                param.Value = originalTable;
                cmdToTakeDdl.Parameters.Add(param);
                DbDataReader reader = cmdToTakeDdl.ExecuteReader();
                if (reader.Read())
                {
                    ddl = reader.GetString(0);
                }
                // Closed before the next commands run on the same connection.
                reader.Close(); 
                // Only the table name after CREATE TABLE changes, not column names that contain it,
                // in any letter case, as the LIKE lookup above finds it.
                ddl = new Regex("(?<=^CREATE TABLE [\"\\[`']?)" + Regex.Escape(originalTable), RegexOptions.IgnoreCase).Replace(ddl, m => targetTable, 1);

                //create table with schema
                DbCommand createCommand = CreateCommand(ddl, connection);
                // Example: for originalTable "parts" and targetTable "P2", the DDL "CREATE TABLE
                // [Parts] (PartsId INT)" runs as "CREATE TABLE [P2] (PartsId INT)". The lookbehind
                // keeps the opening bracket, and only the first match is replaced.
                createCommand.ExecuteNonQuery();

                //copy data
                query = "INSERT INTO " + qryTargetTable + " SELECT * FROM " + qryOriginalTable;
                // WHERE 1 = 0 matches no rows, so the insert copies nothing and only the empty
                // table remains.
                if (copyOnlySchema)
                    query += " WHERE 1 = 0";
                DbCommand cmd = CreateCommand(query, connection);
                cmd.ExecuteNonQuery();

                connection.Close();
            }
        }

        public String GetTableSchema { get { return "'TABLE'"; } }

        /// <summary>
        /// Pattern in SQLite strftime notation: year-month-day and 24-hour time to the second.
        /// </summary>
        public String GetDateTimeFormat { get { return "%Y-%m-%d %H:%M:%S"; } }

        public string MaxVarcharValue
        {
            get { return "1000000"; }
        }

        public int DetachDatabase(DbFile file, bool forceDbToGoOffline = false)
        {
            return 1;
        }

        public int DetachDatabase(eDatabase db, bool forceDbToGoOffline = false)
        {
            return 1;
        }

        /// <summary>
        /// Runs on the caller's connection, which must already be open; both names are quoted by
        /// the SQLite command builder.
        /// </summary>
        public void RenameTable(DbConnection connection, string table, string newTableName)
        {
            using (var cmd = connection.CreateCommand())
            {
                DbCommandBuilder bld = CreateCommandBuilder();
                string tbl = bld.QuoteIdentifier(table);
                string ntbl = bld.QuoteIdentifier(newTableName);
                cmd.CommandText = "ALTER TABLE " + tbl + " RENAME TO " + ntbl;
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// If column is not found, nothing happens. Otherwise every column maps to itself except
        /// the renamed one: columns A, B with B renamed to C give {A→A, B→C}, with keys as old
        /// names and values as new ones. The matching ColumnInfo is renamed before the list is
        /// passed on for the rebuild.
        /// </summary>
        public void RenameColumn(DbConnection connection, string table, string column, string newName)
        {
            var info = DatabaseAccess.GetTableColumnsInfo(this, connection, table);
            //rename column in info (c# object)
            var ci = info.FirstOrDefault(c => c.Name == column);
            if (ci != null)
            {
                //build dictionary with current names and values
                var names = info.Select(c => c.Name);
                var values = new Dictionary<String, String>();
                foreach (string c in names) values.Add(c, c);
                values[column] = newName;
                ci.Name = newName;
                CreateNewTableFrom(connection, table, info, values);
            }
        }

        /// <summary>
        /// ci replaces the whole column definition, name included; the column's rows are copied
        /// into ci's name, the others by their existing names.
        /// </summary>
        public void ModifyColumn(DbConnection connection, string table, string column, ColumnInfo ci)
        {
            var info = DatabaseAccess.GetTableColumnsInfo(this, connection, table).ToList();
            int index = info.FindIndex(c => c.Name == column);
            // A column that is not found leaves the table untouched. Otherwise, for columns A, B
            // where B is changed into a definition named C, the map is {A→A, B→C}. ToDictionary
            // throws if two columns share a name.
            if (index >= 0)
            {
                var values = info.ToDictionary(c => c.Name, c => c.Name);
                values[column] = ci.Name;
                info[index] = ci;
                CreateNewTableFrom(connection, table, info, values);
            }
        }

        /// <summary>
        /// Unlike the two methods above, this rebuilds the table even when column is absent,
        /// recreating the same columns. A removed column is simply left out of the map, so its data
        /// is not carried over.
        /// </summary>
        public void RemoveColumn(DbConnection connection, string table, string column)
        {
            var info = DatabaseAccess.GetTableColumnsInfo(this, connection, table).ToList();
            info.RemoveAll(c => c.Name == column);
            var names = info.Select(c => c.Name);
            //build dictionary with current names and values
            var values = new Dictionary<String, String>();
            foreach (string c in names) values.Add(c, c);
            CreateNewTableFrom(connection, table, info, values);
        }

        /// <summary>
        /// Column names are read before the rename so that a default identity map can be built from
        /// them. The steps depend on their order: renaming the original to table + "_backup" frees
        /// its name, the new table is created, rows are copied from the backup through mapColumns
        /// (old name to new name, as the callers build it), and then the backup is dropped. No
        /// table named table + "_backup" may exist beforehand. Primary keys are the columns whose
        /// IsKey is set.
        /// </summary>
        public void CreateNewTableFrom(DbConnection connection, string table, ICollection<ColumnInfo> info, Dictionary<String, String> mapColumns = null)
        {
            var names = DatabaseAccess.GetTableColumnsInfo(this, connection, table).Select(c => c.Name);
            //rename existing table as backup
            string backupTable = table + "_backup";
            RenameTable(connection, table, backupTable);
            //create table with info
            IEnumerable<string> columns = info.Select(c => c.GetFormatedString(this));
            var primaryKeys = info.Where(c => c.IsKey).Select(c => c.Name);
            CreateTable(connection, table, columns, primaryKeys.ToList());

            //insert into new table from backup using mapping of columns
            if (mapColumns == null)
            {
                mapColumns = new Dictionary<String, String>();
                foreach (string c in names) mapColumns.Add(c, c);
            }
            DatabaseAccess.CopyTableContents(this, connection, backupTable, table, mapColumns);
            //remove backup table
            DatabaseAccess.DropTable(this, connection, backupTable);
        }

        public void AddPrimaryKey(DbConnection connection, string table, IEnumerable<string> primaryKeys)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The column definitions are joined with commas as given, unquoted, so each must be a
        /// complete definition; only the table and key names are quoted. For table T, columns {"a
        /// INT","b TEXT"} and key {a}, the result is CREATE TABLE &lt;T&gt; (a INT,b TEXT, PRIMARY
        /// KEY (&lt;a&gt;)), where &lt;&gt; marks the builder's quoting. An empty pkColumns adds no
        /// key clause.
        /// </summary>
        public void CreateTable(DbConnection connection, string table, IEnumerable<string> columnsNamesAndTypes, ICollection<string> pkColumns)
        {
            DbCommandBuilder builder = CreateCommandBuilder();
            string primaryKeyConstraints = "";

            if (pkColumns.Count > 0)
            {
                primaryKeyConstraints = string.Format(", PRIMARY KEY ({0})", String.Join(",", pkColumns.Select(c => builder.QuoteIdentifier(c))));
            }

            string query = "CREATE TABLE {0} ({1}{2})";
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = String.Format(query, builder.QuoteIdentifier(table), string.Join(",", columnsNamesAndTypes.ToArray()), primaryKeyConstraints);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Matches .NET full type names exactly, and any other name throws. A string gets a length
        /// only for 1 to 255: maxLen 50 gives TEXT(50), while 0 or 1000 gives plain TEXT. UInt16
        /// maps to INT and UInt32 to BIGINT, so their full ranges fit the signed types.
        /// </summary>
        public string GetSQLTypeFromDataType(String dataType, int maxLen = 0)
        {
            var result = "";
            switch (dataType)
            {
                case "System.String":
                    var lenDef = (maxLen > 0 && maxLen < 256) ? String.Format("({0})", maxLen) : "";
                    result = "TEXT" + lenDef;
                    break;
                case "System.Byte":
                    result = "TINYINT";
                    break;
                case "System.Int16":
                    result = "SMALLINT";
                    break;
                case "System.UInt16":
                case "System.Int32":
                    result = "INT";
                    break;
                case "System.Single":
                    result = "REAL";
                    break;
                case "System.Double":
                    result = "DOUBLE";
                    break;
                case "System.UInt32":
                case "System.Int64":
                    result = "BIGINT";
                    break;
                case "System.Decimal":
                    result = "NUMERIC";
                    break;
                case "System.DateTime":
                    result = "DATE";
                    break;
                case "System.Boolean":
                    result = "BIT";
                    break;
                default:
                    throw new Exception(dataType + " not implemented !");
            }
            return result;
        }

        /// <summary>
        /// A stored SqlDataType is used as it is, with the same 1-to-255 length rule added for
        /// TEXT. Only an empty SqlDataType falls back to deriving the type from DataType and
        /// MaxLength.
        /// </summary>
        public string GetSQLTypeFromColumnInfo(ColumnInfo ci)
        {
            String result = ci.SqlDataType;
            //for varchar values
            if (ci.SqlDataType == "TEXT")
            {
                var lenDef = (ci.MaxLength > 0 && ci.MaxLength < 256) ? String.Format("({0})", ci.MaxLength.ToString()) : "";
                result += lenDef;
            }
            if (result == "")
            {
                //for the first time when the sql type is not generated
                result = GetSQLTypeFromDataType(ci.DataType, ci.MaxLength);
            }
            return result;
        }

        /// <summary>
        /// Returns 1 if the connection opens. Any failure returns 0 and puts the exception's
        /// message in exceptionMessage, which is left unchanged on success.
        /// </summary>
        public int TestConnection(eDatabase db, ref String exceptionMessage)
        {
            try
            {
                using (DbConnection conn = CreateConnection(db))
                {
                    conn.Open();
                    return 1;
                }
            }
            catch (Exception e)
            {
                exceptionMessage = e.Message;
                return 0;
            }
        }

        public void SetConnectionString(eDatabase db, string connStr)
        {
            SQLiteConfiguration.Instance.SetConnectionString(db, connStr);
        }

        public bool CheckDbEngine(bool doAutoRepair = true)
        {
            return true;
        }
    }
}
