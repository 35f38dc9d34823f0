/*
 * Entity Framework 6 configuration that registers the SQLite provider factories under both
 * invariant names. It reads the provider services from the non-public static Instance field of the
 * EF6 assembly's SQLiteProviderServices by reflection and attaches them to the plain
 * "System.Data.SQLite" name.
 */
using System;

using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.Data.Entity;
using System.Reflection;
using System.Data.Entity.Core.Common;


namespace ASRepositorySQLite
{
    public class SQLiteProviderConfiguration : DbConfiguration
    {
        public SQLiteProviderConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);

            System.Type type = System.Type.GetType("System.Data.SQLite.EF6.SQLiteProviderServices, System.Data.SQLite.EF6");
            FieldInfo field = type.GetField("Instance", BindingFlags.Static | BindingFlags.NonPublic);
            DbProviderServices instance = (DbProviderServices)field.GetValue(null);
            SetProviderServices("System.Data.SQLite", instance);
        }
    }
}
