/*
 * Entity Framework context for the base store, whose model maps INFO and MapInternToExtern; both
 * constructors hand the connection to ASDbContext, the second along with a compiled model.
 */
using System.Data.Entity;
using System.Data.Common;

namespace ASRepository.Impl
{
    /// <summary>
    /// Base database context
    /// </summary>
    class BaseDb : ASDbContext
    {
        public BaseDb(DbConnection dbConn)
            : base(dbConn)
        {
        }

        public BaseDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn, dcm)
        {
        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ASDataObjects.AstorBase.INFO>();//base
            modelBuilder.Entity<ASDataObjects.AstorBase.MapInternToExtern>();
            // SetInitializer is static per context type, so this sets the initializer for every
            // BaseDb in the process.
            Database.SetInitializer((IDatabaseInitializer<BaseDb>)RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }

    }
}
