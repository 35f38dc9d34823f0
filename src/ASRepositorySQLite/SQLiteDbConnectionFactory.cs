/*
 * Lets code that depends on IDbConnFactory get connections from the shared SQLite connection
 * table.
 */
using System.Data.Common;
using ASRepository;
using ASRepository.Impl;

namespace ASRepositorySQLite
{
    class SQLiteDbConnectionFactory : IDbConnFactory
    {
        public DbConnection CreateConnection(eDatabase target)
        {
            return SQLiteConfiguration.Instance.CreateConnection(target);
        }
    }
}
