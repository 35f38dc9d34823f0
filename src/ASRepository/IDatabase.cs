/*
 * Describes what a database engine must supply. That covers connections to a store named by enum
 * or given as a file, and the ADO.NET command, adapter, builder and parameter objects. It also
 * covers connection strings and file extensions, and schema changes that run on an open
 * connection. DatabaseAccess and ColumnInfo build their SQL through CreateCommand and
 * CreateCommandBuilder, and the example program makes its store file and tables through
 * CreateDatabaseFile and CreateTable.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ASRepository
{
    /// <summary>
    /// Connections, ADO.NET objects and schema operations of one database engine.
    /// </summary>
    public interface IDatabase
    {
        /// <summary>
        /// One overload targets a store known by its enum; the other at CreateConnection(DbFile)
        /// targets any file path.
        /// </summary>
        DbConnection CreateConnection(eDatabase db);
        DbCommand CreateCommand();
        DbCommand CreateCommand(string commandText, DbConnection connection);
        DbDataAdapter CreateDataAdapter();
        DbCommandBuilder CreateCommandBuilder(DbDataAdapter adapter);
        DbCommandBuilder CreateCommandBuilder();
        DbDataAdapter CreateDataAdapter(string query, DbConnection connection);
        DbParameter CreateParameter(string name, object value);
        void SetConnection(eDatabase db, DbFile file);
        String GetConnectionString(eDatabase db);
        string GetDatabaseFileExtension();
        string GetDatabaseLogFileExtension();
        DbConnection CreateConnection(DbFile file);
        int CreateDatabaseFile(DbFile file, eDatabaseType databaseType);
        string GetDatabasePath(eDatabase db);
        void DisableConstraints(eDatabase db, string tableName);
        void CopyTable(eDatabase db, string originalTable, string targetTable, bool copyOnlySchema);
        String GetTableSchema { get; }
        String GetDateTimeFormat { get; }
        string MaxVarcharValue { get; }
        int DetachDatabase(DbFile file, bool forceDbToGoOffline = false);
        int DetachDatabase(eDatabase db, bool forceDbToGoOffline = false);
        void RenameTable(DbConnection connection, string table, string newTableName);
        void RenameColumn(DbConnection connection, string table, string column, string newName);
        void ModifyColumn(DbConnection connection, string table, string column, ColumnInfo ci);
        void RemoveColumn(DbConnection connection, string table, string column);
        void CreateNewTableFrom(DbConnection connection, string table, ICollection<ColumnInfo> info, Dictionary<String, String> mapColumns = null);
        void AddPrimaryKey(DbConnection connection, string table, IEnumerable<string> primaryKeys);
        /// <summary>
        /// Each entry of columnsNamesAndTypes is a whole column definition, a quoted name followed
        /// by its SQL type as ColumnInfo.GetFormatedString makes it; pkColumns holds bare names, as
        /// the example passes "ID".
        /// </summary>
        void CreateTable(DbConnection connection, string table, IEnumerable<string> columnsNamesAndTypes, ICollection<string> pkColumns);
        string GetSQLTypeFromDataType(String dataType, int maxLen = 0);
        string GetSQLTypeFromColumnInfo(ColumnInfo ci);
        int TestConnection(eDatabase db, ref String exceptionMessage);
        void SetConnectionString(eDatabase db, string connStr);
        bool CheckDbEngine(bool doAutoRepair = true);
    }
}
