/*
 * Builds the prompts database model from eight AstCrtlDb entity types plus the shared INFO type,
 * all mapped by convention with no relationships configured, and registers the initializer for
 * this context. OnModelCreating forwards to BuildModel.
 */
using System.Data.Entity;
using System.Data.Common;

using ASRepository.SchemaSetup;
using ASRepository.BL;
using ASRepository;
using ASDataObjects;

namespace ASRepository.Impl
{
    /// <summary>
    /// Prompts database context
    /// </summary>
    class PromptsDb : ASDbContext
    {
        public PromptsDb(DbConnection dbConn)
            : base(dbConn)
        {
        }

        /// <summary>
        /// With a compiled model EF6 does not call OnModelCreating, so neither the registrations
        /// nor the initializer in BuildModel are applied.
        /// </summary>
        public PromptsDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn, dcm)
        {
        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            // starts with all the entities
            modelBuilder.Entity<ASDataObjects.AstCrtlDb.ASVersion>();
            modelBuilder.Entity<ASDataObjects.AstCrtlDb.ErrorClasses>();
            modelBuilder.Entity<ASDataObjects.AstCrtlDb.ErrorMessages>();
            modelBuilder.Entity<ASDataObjects.AstCrtlDb.ErrorTypes>();
            modelBuilder.Entity<ASDataObjects.AstorBase.INFO>();//base
            modelBuilder.Entity<ASDataObjects.AstCrtlDb.INFOSTATUS>();
            modelBuilder.Entity<ASDataObjects.AstCrtlDb.InfoTableRelations>();
            modelBuilder.Entity<ASDataObjects.AstCrtlDb.MenueLinearUnits>();
            modelBuilder.Entity<ASDataObjects.AstCrtlDb.PromptSetDefinition>();

            // The cast throws if the shared initializer does not implement
            // IDatabaseInitializer<PromptsDb>.
            Database.SetInitializer((IDatabaseInitializer<PromptsDb>)RepositorySettings.Instance.Initializer); 
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }

    }
}
