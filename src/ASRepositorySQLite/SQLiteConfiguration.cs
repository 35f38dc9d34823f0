/*
 * Holds one shared table of SQLite connection strings, keyed by eDatabase, and builds
 * SQLiteConnection objects from it. Most entries point at a fixed .sqlite file under
 * RepositorySettings.Instance.DatabaseFolderPath, which is read once when the single instance is
 * built. Three entries hold only the bare "data source=" prefix until SetConnectionString supplies
 * a full string. GetConnectionString appends a read-only flag whenever RepositoryFactory reports
 * read-only as the default, and both GetDatabasePath and CreateConnection(eDatabase) go through
 * it, so they see that flag too. CreateConnection(DbFile) skips the table and joins the settable
 * template with the file's path.
 */
using System;
using System.Collections.Generic;

using ASDataObjects;
using ASRepository;
using System.Data.SQLite;
using System.Data.Common;
using System.IO;
using System.Runtime.ExceptionServices;

namespace ASRepositorySQLite
{
    class SQLiteConfiguration : ConfigurationBase
    {
        /// <summary>
        /// Prefix that every connection string starts from; a path is appended straight after it
        /// with no separator.
        /// </summary>
        private static readonly string defaultConnStringTemplate = "data source=";
        private static readonly String databaseExtension = "sqlite";
        private static readonly String databaseLogExtension = string.Empty;
        private static readonly string readOnlyConnString = ";Read Only=True";
        private static readonly SQLiteConfiguration instance = new SQLiteConfiguration();

        /// <summary>
        /// Folder and file name are joined with no separator added, so DatabaseFolderPath has to
        /// end with one: a folder "D:\data\" gives "data source=D:\data\AstorBase.sqlite".
        /// External, ProfilesSettings and KernelTWS hold only the prefix until they are set.
        /// </summary>
        private Dictionary<eDatabase, String> dbConnStrings = new Dictionary<eDatabase, String>()
        {
            {eDatabase.Local, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstorBase.sqlite"},
            {eDatabase.Settings, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstorSettings.sqlite"},
            {eDatabase.CrtlPoints, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstCrtlDb.sqlite"},
            {eDatabase.Bitmaps, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstorBitmaps.sqlite"},
            {eDatabase.Details, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstorDetails.sqlite"},
            {eDatabase.External, defaultConnStringTemplate},
            {eDatabase.Common, defaultConnStringTemplate+ RepositorySettings.Instance.DatabaseFolderPath + "AstorDetailsBase.sqlite"},
            {eDatabase.Gratings, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstorGratings.sqlite"},
            {eDatabase.Joints, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstorJointsCalculation.sqlite"},
            {eDatabase.Environment, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstorKernelEnvironment.sqlite"},
            {eDatabase.Profiles, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstorProfiles.sqlite"},
            {eDatabase.ProfilesSettings, defaultConnStringTemplate},
            {eDatabase.Rules, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstorRules.sqlite"},
            {eDatabase.GTCMapping, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "GTCMapping.sqlite"},
            {eDatabase.AddIn, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstorAddIn.sqlite"},
            {eDatabase.Project, defaultConnStringTemplate + RepositorySettings.Instance.DatabaseFolderPath + "AstorProject.sqlite"},
            {eDatabase.KernelTWS, defaultConnStringTemplate}
        };

        /// <summary>
        /// Prefix used only by CreateConnection(DbFile). It starts equal to the default and can be
        /// replaced through ConnStringTemplate, which leaves the dictionary entries that are
        /// already built unchanged.
        /// </summary>
        private String connStringTemplate = defaultConnStringTemplate;

        /// <summary>
        /// Private, so Instance is the only object and every caller shares its dictionary.
        /// </summary>
        private SQLiteConfiguration()
        {
        }

        public static SQLiteConfiguration Instance
        {
            get { return instance; }
        }

        public override string ConnStringTemplate
        {
            get { return connStringTemplate; }
            set { connStringTemplate = value; }
        }

        public override string DefaultConnStringTemplate
        {
            get { return defaultConnStringTemplate; }
        }

        public static String GetDatabaseExtension()
        {
            return databaseExtension;
        }

        public static String GetDatabaseLogExtension()
        {
            return databaseLogExtension;
        }

        /// <summary>
        /// Only keys already in the table are updated; a db value that is not there is ignored and
        /// never added.
        /// </summary>
        public override void SetConnectionString(eDatabase db, string connStr)
        {
            if (dbConnStrings.ContainsKey(db))
            {
                DatabaseAccess.resetCache(db, null);
                dbConnStrings[db] = connStr;
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an eDatabase value that is not in the table. The
        /// read-only suffix is added on each call rather than stored, so a change of the read-only
        /// default takes effect on the next call: "data source=X.sqlite" becomes "data
        /// source=X.sqlite;Read Only=True".
        /// </summary>
        public override string GetConnectionString(eDatabase db)
        {
            String str = dbConnStrings[db];
            if (RepositoryFactory.GetReadOnlyDefault())
                str = str + readOnlyConnString;
            return str;
        }

        /// <summary>
        /// Parses the full connection string, read-only suffix included, with the SQLite builder
        /// and returns only its Data Source part, which is the file path.
        /// </summary>
        public override string GetDatabasePath(eDatabase db)
        {
            var builder = new SQLiteConnectionStringBuilder(GetConnectionString(db));
            return builder.DataSource;
        }

        /// <summary>
        /// Uses the mutable template instead of the table and never adds the read-only suffix.
        /// </summary>
        public override DbConnection CreateConnection(DbFile file)
        {
            return new SQLiteConnection(connStringTemplate + file.Path);
        }

        public override DbConnection CreateConnection(eDatabase db)
        {
            return new SQLiteConnection(GetConnectionString(db));
        }
    }
}
