/*
 * Declares the contracts through which callers reach the stores. A manager hands out repository
 * contexts by entity type, along with the IDatabase of the engine. Each repository context gives
 * the DbContext that holds a given type and saves changes either for that type or for all of them.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;

namespace ASRepository
{
    public interface IRepositoryContext : IDisposable
    {
        string ID { get; set; }

        DbContext Context<T>() where T : class;

        void SaveChanges<T>() where T : class;

        void SaveChanges();
    }

    public interface IDbConnFactory
    {
        DbConnection CreateConnection(eDatabase target);
    }

    public interface IRepository<T> where T : class
    {
    }

    public interface IDatabaseContextManager
    {
        IRepositoryContext GetContext<T>(Dictionary<string, string> contextParams) where T : class;

        int ReleaseRepo(string ctxId);

        IRepository<T> GetRepository<T>() where T : class;

        IDatabase GetDatabase();
    }
}
