using System.Data.Common;

namespace ASRepository
{
    /// <summary>
    /// The connection strings of the stores of one database engine.
    /// </summary>
    public abstract class ConfigurationBase
    {
        public abstract string ConnStringTemplate { get; set; }

        public abstract string DefaultConnStringTemplate { get; }

        public abstract void SetConnectionString(eDatabase db, string connStr);

        /// <summary>
        /// Points the store at the file, with the connection string built as for CreateConnection(DbFile).
        /// </summary>
        public void SetConnectionString(eDatabase db, DbFile file)
        {
            SetConnectionString(db, ConnStringTemplate + file.Path);
        }

        public abstract string GetConnectionString(eDatabase db);

        public abstract string GetDatabasePath(eDatabase db);

        public abstract DbConnection CreateConnection(DbFile file);

        public abstract DbConnection CreateConnection(eDatabase db);
    }
}
