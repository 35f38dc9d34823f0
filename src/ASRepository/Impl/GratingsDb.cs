/*
 * Entity Framework context for the gratings store, whose model maps only INFO; both constructors
 * hand the connection to ASDbContext, the second along with a compiled model.
 */
using System.Data.Entity;
using System.Data.Common;

namespace ASRepository.Impl
{
    /// <summary>
    /// Gratings database context
    /// </summary>
    class GratingsDb : ASDbContext
    {
        public GratingsDb(DbConnection dbConn)
            : base(dbConn)
        {
        }

        public GratingsDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn, dcm)
        {
        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ASDataObjects.AstorBase.INFO>();//base
            // SetInitializer is static per context type, so this sets the initializer for every
            // GratingsDb in the process.
            Database.SetInitializer((IDatabaseInitializer<GratingsDb>)RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }

    }
}
