/*
 * Hands out SQLite repository contexts through the singleton Instance, shared per thread, database
 * and project. GetContext looks up a key from GetContextId: if a context is cached, its reference
 * count is raised; otherwise one is created with count 1. ReleaseRepo lowers the count and drops
 * the entry at zero. Created contexts get ReleaseRepository as their OnDisposing callback, which
 * leads back into ReleaseRepo on the singleton. All dictionary access happens under a lock on the
 * instance.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SQLite;
using System.Threading;

using ASRepository;
using ASRepository.Impl;
using ASRepository.SchemaSetup;
using ASDataObjects;

namespace ASRepositorySQLite
{
    /// <summary>
    /// creates repository context using the database parameters specifice to a database type and stores the connection parameters to all of the created repositories
    /// </summary>
    public class DatabaseContextManager : IDatabaseContextManager
    {
        public static DatabaseContextManager Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Pairs a cached context with the number of GetContext calls that currently hold it.
        /// </summary>
        private class RepoInfo
        {
            public IRepositoryContext RepoCtx = null;
            public int RepoCtxRefCount = 0;
        }
        private Dictionary<string, RepoInfo> _ctxDic = new Dictionary<string, RepoInfo>();
        //method for getting database context

        public IRepositoryContext GetContext<T>(Dictionary<string, string> contextParams) where T : class
        {
            IRepositoryContext ctx = null;
            // Dictionary is not thread-safe and is used from many threads, so lookup, increment
            // and insert all happen under this one lock.
            lock (this)
            {
                RepoInfo repoInfo = null;
                string repoId = GetContextId<T>(contextParams);
                _ctxDic.TryGetValue(repoId, out repoInfo);
                if (repoInfo != null)
                {
                    repoInfo.RepoCtxRefCount++;
                    ctx = repoInfo.RepoCtx;
                }
                else
                {
                    repoInfo = new RepoInfo();
                    // If CreateContext throws, nothing is added, so a later call tries creation
                    // again. The ID set on the next line equals the one CreateContext already
                    // assigned, because both are computed on this thread.
                    ctx = repoInfo.RepoCtx = CreateContext<T>(contextParams);
                    ctx.ID = repoId;
                    repoInfo.RepoCtxRefCount = 1;
                    _ctxDic.Add(repoId, repoInfo);
                }
            }
            return ctx;
        }

        /// <summary>
        /// Returns the remaining count, or -1 for an id not in the cache. Example: after two
        /// GetContext calls with the same key, the first release returns 1. The second returns 0
        /// and removes the entry, so the next GetContext builds a new context.
        /// </summary>
        public int ReleaseRepo(string ctxId)
        {
            int count = -1;
            lock (this)
            {
                RepoInfo repoInfo = null;

                _ctxDic.TryGetValue(ctxId, out repoInfo);
                if (repoInfo != null)
                {
                    repoInfo.RepoCtxRefCount--;
                    count = repoInfo.RepoCtxRefCount;
                    if (repoInfo.RepoCtxRefCount == 0)
                    {
                        _ctxDic.Remove(ctxId);
                    }
                }
            }
            return count;
        }

        private static IRepositoryContext CreateContext<T>(Dictionary<string, string> contextParams)
        {
            ASRepositoryContext repo = new ASRepositoryContext(ASDatabaseStructures.GetDatabase<T>(contextParams), new SQLiteDbConnectionFactory());
            repo.ID = GetContextId<T>(contextParams);
            repo.OnDisposing = ReleaseRepository;
            return repo;
        }

        /// <summary>
        /// Example: on managed thread 12 with AS_CONTEXT_PROJECT_IDX set to "3", the id is "12",
        /// then the database value's string form, then "3". Without a project entry, TryGetValue
        /// leaves prjIndex null, which concatenates as empty. Because the thread id is part of the
        /// key, a context is reused only by calls on the thread that created it.
        /// </summary>
        public static string GetContextId<T>(Dictionary<string, string> contextParams)
        {
            string prjIndex = string.Empty;
            contextParams.TryGetValue(RepositoryContextParameters.AS_CONTEXT_PROJECT_IDX, out prjIndex);
            return System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ASDatabaseStructures.GetDatabase<T>(contextParams).ToString() + prjIndex;
        }

        /// <summary>
        /// True only when this release dropped the last reference; false for an unknown id (count
        /// -1) or for a context still held elsewhere.
        /// </summary>
        public static bool ReleaseRepository(string id)
        {
            return Instance.ReleaseRepo(id) == 0;
        }

        //metog za demo
        public IRepository<T> GetRepository<T>() where T : class
        {
            // Returns null for every T.
            return null;
        }

        public IDatabase GetDatabase()
        {
            // Creates a new SQLiteDatabase on every call; nothing is cached.
            return new SQLiteDatabase();
        }

        /// <summary>
        /// Set by the static initializer, so Instance holds a value before any static member,
        /// including ReleaseRepository, uses it.
        /// </summary>
        static private DatabaseContextManager _Instance = new DatabaseContextManager();
    }
}
