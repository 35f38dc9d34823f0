using System.Collections.Generic;
using System.Data.Entity.Infrastructure;

namespace ASRepository
{
    public struct DatabaseCompiledModelCacheKey
    {
        public DatabaseCompiledModelCacheKey(eLanguageID language, eDatabase database)
        {
            Language = language;
            Database = database;
        }

        public eLanguageID Language { get; }

        public eDatabase Database { get; }
    }

    /// <summary>
    /// Compiled models by language and store, shared by every context of the process.
    /// </summary>
    public static class DatabaseCompiledModelCache
    {
        public static Dictionary<DatabaseCompiledModelCacheKey, DbCompiledModel> baseModels = new Dictionary<DatabaseCompiledModelCacheKey, DbCompiledModel>();
    }
}
