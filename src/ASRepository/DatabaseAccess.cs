/*
 * Schema helpers around the entity models. The helpers that take a connection run on one the
 * caller has already opened, and they quote every table and column name with the engine's command
 * builder. The existence check opens a connection of its own through the registered context
 * manager instead. The cache reset edits the process-wide compiled model dictionary, so the next
 * context for that store builds its model again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace ASRepository
{
    /// <summary>
    /// Schema helpers that run through an IDatabase on an open connection.
    /// </summary>
    public static class DatabaseAccess
    {
        public static List<ColumnInfo> GetTableColumnsInfo(IDatabase db, DbConnection connection, string table)
        {
            var columns = new List<ColumnInfo>();
            // SchemaOnly returns column metadata and no rows, and KeyInfo adds the key flags read
            // below.
            string query = "SELECT * FROM " + db.CreateCommandBuilder().QuoteIdentifier(table);
            using (DbCommand cmd = db.CreateCommand(query, connection))
            using (DbDataReader reader = cmd.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly))
            {
                // Each schema row describes one column of the table.
                foreach (DataRow row in reader.GetSchemaTable().Rows)
                {
                    // ColumnName and DataType are cast directly, while a DBNull in DataTypeName or
                    // IsKey falls back to "" or false through the as casts.
                    columns.Add(new ColumnInfo
                    {
                        Name = (string)row[SchemaTableColumn.ColumnName],
                        DataType = ((Type)row[SchemaTableColumn.DataType]).FullName,
                        SqlDataType = row["DataTypeName"] as string ?? "",
                        MaxLength = Convert.ToInt32(row[SchemaTableColumn.ColumnSize]),
                        IsKey = row[SchemaTableColumn.IsKey] as bool? ?? false
                    });
                }
            }
            return columns;
        }

        /// <summary>
        /// Copies the rows of from into to, each column of from (a key of map) into the column
        /// map names for it.
        /// </summary>
        public static void CopyTableContents(IDatabase db, DbConnection connection, string from, string to, Dictionary<String, String> map)
        {
            DbCommandBuilder bld = db.CreateCommandBuilder();
            // The keys and values of an unchanged Dictionary enumerate in matching order, so each
            // source column lines up with its target. For example, map {A: X, B: Y} gives INSERT
            // INTO to (X,Y) SELECT A,B FROM from, with every name quoted.
            string query = "INSERT INTO " + bld.QuoteIdentifier(to)
                + " (" + String.Join(",", map.Values.Select(c => bld.QuoteIdentifier(c))) + ")"
                + " SELECT " + String.Join(",", map.Keys.Select(c => bld.QuoteIdentifier(c)))
                + " FROM " + bld.QuoteIdentifier(from);
            using (DbCommand cmd = db.CreateCommand(query, connection))
            {
                cmd.ExecuteNonQuery();
            }
        }

        public static void DropTable(IDatabase db, DbConnection connection, string table)
        {
            using (DbCommand cmd = db.CreateCommand("DROP TABLE " + db.CreateCommandBuilder().QuoteIdentifier(table), connection))
            {
                cmd.ExecuteNonQuery();
            }
        }

        public static bool DoesTableExists(eDatabase db, string table)
        {
            using (DbConnection connection = RepositoryFactory.GetContextManager().GetDatabase().CreateConnection(db))
            {
                connection.Open();
                // Lists the tables from the provider's schema collection and compares names
                // ignoring case, so "profiledynamics" also finds ProfileDynamics; the using block
                // closes the connection even on return.
                return connection.GetSchema("Tables").Rows.Cast<DataRow>()
                    .Any(r => String.Equals((string)r["TABLE_NAME"], table, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Drops the store's compiled models, of every language for null, so they are built again
        /// against its current connection.
        /// </summary>
        public static void resetCache(eDatabase db, eLanguageID? language)
        {
            // The keys are copied to a list first, because removing entries while enumerating the
            // dictionary would throw. For ProfileSetup and null, the entries of every language for
            // that store go; for a given language, only that one entry goes.
            var keys = DatabaseCompiledModelCache.baseModels.Keys
                .Where(k => k.Database == db && (language == null || k.Language == language)).ToList();
            foreach (var key in keys)
                DatabaseCompiledModelCache.baseModels.Remove(key);
        }
    }
}
