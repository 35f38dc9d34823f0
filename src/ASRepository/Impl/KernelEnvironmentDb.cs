/*
 * Builds the kernel environment database model. BuildModel registers six entity types by
 * convention, with no explicit relationships, and sets the initializer for this context;
 * OnModelCreating forwards to it.
 */
using System.Data.Entity;
using System.Data.Common;

using ASRepository.SchemaSetup;
using ASRepository.BL;
using ASRepository;

namespace ASRepository.Impl
{
    /// <summary>
    /// Kernel database context
    /// </summary>
    class KernelEnvironmentDb : ASDbContext
    {

        public KernelEnvironmentDb(DbConnection dbConn)
            : base(dbConn)
        {
        }

        /// <summary>
        /// When a compiled model is passed, OnModelCreating and therefore BuildModel do not run, so
        /// the initializer registration in BuildModel is skipped as well.
        /// </summary>
        public KernelEnvironmentDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn, dcm)
        {
        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            // starts with all the entities
            modelBuilder.Entity<ASDataObjects.AstorBase.INFO>();//base
            modelBuilder.Entity<ASDataObjects.AstorKernelEnvironment.TemplateReportObject>();
            modelBuilder.Entity<ASDataObjects.AstorKernelEnvironment.NumberingMethod>();
            modelBuilder.Entity<ASDataObjects.AstorKernelEnvironment.NCDBStyle>();
            modelBuilder.Entity<ASDataObjects.AstorKernelEnvironment.HatchesMap>();
            modelBuilder.Entity<ASDataObjects.AstorKernelEnvironment.BomDwgToken>();

            // The shared initializer must implement IDatabaseInitializer<KernelEnvironmentDb>, or
            // this cast throws during model building.
            Database.SetInitializer((IDatabaseInitializer<KernelEnvironmentDb>)RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }

    }
}
