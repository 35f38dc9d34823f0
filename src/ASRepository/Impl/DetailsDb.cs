/*
 * Entity Framework context for the details store, whose model maps only INFO; both constructors
 * hand the connection to ASDbContext, the second along with a compiled model.
 */
using System.Data.Entity;
using System.Data.Common;

namespace ASRepository.Impl
{
    /// <summary>
    /// Details database context
    /// </summary>
    class DetailsDb : ASDbContext
    {
        public DetailsDb(DbConnection dbConn)
            : base(dbConn)
        {
        }

        public DetailsDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn, dcm)
        {
        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ASDataObjects.AstorBase.INFO>();//base
            // SetInitializer is static per context type, so this sets the initializer for every
            // DetailsDb in the process.
            Database.SetInitializer((IDatabaseInitializer<DetailsDb>)RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }

    }
}
