/*
 * Entity Framework context for the GTC mapping store, whose model maps only INFO; both
 * constructors hand the connection to ASDbContext, the second along with a compiled model.
 */
using System.Data.Entity;
using System.Data.Common;

namespace ASRepository.Impl
{
    /// <summary>
    /// GTC mapping database context
    /// </summary>
    class GTCMappingDb : ASDbContext
    {
        public GTCMappingDb(DbConnection dbConn)
            : base(dbConn)
        {
        }

        public GTCMappingDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn, dcm)
        {
        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ASDataObjects.AstorBase.INFO>();//base
            // SetInitializer is static per context type, so this sets the initializer for every
            // GTCMappingDb in the process.
            Database.SetInitializer((IDatabaseInitializer<GTCMappingDb>)RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }

    }
}
