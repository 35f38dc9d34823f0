/*
 * Builds the project database model, which ties model selections, extracted models and reports
 * together. BuildModel registers ten entity types and then six optional one-to-many relationships.
 * These form a chain from ModelSelection to ModelSelectionApplication to ModelExtract to Report,
 * plus ReportCategory to ReportType and ReportTemplate to Report. OnModelCreating forwards to
 * BuildModel.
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
    /// Project database context
    /// </summary>
    class ProjectDb : ASDbContext
    {

        public ProjectDb(DbConnection dbConn)
            : base(dbConn)
        {
        }

        public ProjectDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn, dcm)
        {
        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            // starts with all the entities
            modelBuilder.Entity<ASDataObjects.AstorProject.ModelExtract>();//current selected cache
            modelBuilder.Entity<ASDataObjects.AstorProject.ModelExtractUpdateInfo>();//Holds models information and dates
            modelBuilder.Entity<ASDataObjects.AstorProject.ModelSelectionApplication>();
            modelBuilder.Entity<ASDataObjects.AstorProject.ModelSelection>();
            modelBuilder.Entity<ASDataObjects.AstorBase.MapInternToExtern>();
            modelBuilder.Entity<ASDataObjects.AstorProject.ReportCategory>();
            modelBuilder.Entity<ASDataObjects.AstorProject.Report>();
            modelBuilder.Entity<ASDataObjects.AstorProject.ReportTemplate>();
            modelBuilder.Entity<ASDataObjects.AstorProject.ReportType>();
            modelBuilder.Entity<ASDataObjects.AstorProject.XmlData>();
            // create entity relationships, primary keys etc.
            modelBuilder
                .Entity<ASDataObjects.AstorProject.ModelExtract>()
                .HasMany(e => e.Reports)
                .WithOptional(e => e.ModelExtract1)
                .HasForeignKey(e => e.ModelExtract);

            // A ModelExtract may belong to one update info record through UpdateInfo and, in the
            // next mapping, to one selection application through SelectionApplication. Both keys
            // are nullable, so an extract can exist with neither.
            modelBuilder
                .Entity<ASDataObjects.AstorProject.ModelExtractUpdateInfo>()
                .HasMany(e => e.ModelExtracts)
                .WithOptional(e => e.ModelExtractUpdateInfo)
                .HasForeignKey(e => e.UpdateInfo);

            modelBuilder
                .Entity<ASDataObjects.AstorProject.ModelSelectionApplication>()
                .HasMany(e => e.ModelExtracts)
                .WithOptional(e => e.ModelSelectionApplication)
                .HasForeignKey(e => e.SelectionApplication);

            // Selections own applications through Selection, which completes the chain: a report
            // reaches its selection through ModelExtract, then SelectionApplication, then
            // Selection.
            modelBuilder
                .Entity<ASDataObjects.AstorProject.ModelSelection>()
                .HasMany(e => e.ModelSelectionApplications)
                .WithOptional(e => e.ModelSelection)
                .HasForeignKey(e => e.Selection);

            modelBuilder
                .Entity<ASDataObjects.AstorProject.ReportCategory>()
                .HasMany(e => e.ReportTypes)
                .WithOptional(e => e.ReportCategory)
                .HasForeignKey(e => e.Category);

            // Report therefore has two independent optional parents, ModelExtract (navigation
            // ModelExtract1) and ReportTemplate (navigation ReportTemplate1). The key properties
            // take the plain names, and the navigations take the names ending in 1.
            modelBuilder
                .Entity<ASDataObjects.AstorProject.ReportTemplate>()
                .HasMany(e => e.Reports)
                .WithOptional(e => e.ReportTemplate1)
                .HasForeignKey(e => e.ReportTemplate);

            // The cast throws if the shared initializer does not implement
            // IDatabaseInitializer<ProjectDb>.
            Database.SetInitializer((IDatabaseInitializer<ProjectDb>)RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }

    }
}
