/*
 * Defines the entity model for the joints calculation database on an ASDbContext subclass.
 * BuildModel registers the entity types and wires optional one-to-many relationships between
 * lookup tables and the rows that point to them. It then registers the shared initializer for this
 * context type. OnModelCreating only forwards to BuildModel, so EF and any caller that builds a
 * model by hand get the same mapping.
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
    /// Joint Calculations database context
    /// </summary>
    class JointsCalculationDb : ASDbContext
    {

        public JointsCalculationDb(DbConnection dbConn)
            : base(dbConn)
        {
        }

        /// <summary>
        /// Takes an already compiled model, and EF6 does not call OnModelCreating for a context
        /// built this way. BuildModel is skipped here, so the supplied model has to carry this
        /// mapping already.
        /// </summary>
        public JointsCalculationDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn, dcm)
        {
        }

        /// <summary>
        /// Registering a type through Entity&lt;T&gt;() with no further configuration puts it into
        /// the model by convention, even when the context has no DbSet property for it.
        /// </summary>
        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            // starts with all the entities
            modelBuilder.Entity<ASDataObjects.AstorBase.INFO>();//base
            modelBuilder.Entity<ASDataObjects.AstorJointsCalculation.StressAnalysisCode>();
            modelBuilder.Entity<ASDataObjects.AstorJointsCalculation.NSAModule>();
            modelBuilder.Entity<ASDataObjects.AstorJointsCalculation.NSAModuleDllSigned>();
            modelBuilder.Entity<ASDataObjects.AstorJointsCalculation.NSAModuleDefinition>();
            modelBuilder.Entity<ASDataObjects.AstorJointsCalculation.NodeSupportType>();
            modelBuilder.Entity<ASDataObjects.AstorJointsCalculation.BeamConnectionType>();
            modelBuilder.Entity<ASDataObjects.AstorJointsCalculation.DegreeOfFreedom>();
            // create entity relationships, primary keys etc.
            modelBuilder
                .Entity<ASDataObjects.AstorJointsCalculation.CCSGrade>()
                .HasMany(e => e.CCS_EC3_Bolt_Conversion)
                .WithOptional(e => e.CCSGrade1)
                .HasForeignKey(e => e.CCSGrade);

            // As with CCSGrade above, each CCS_EC3_Bolt_Conversion row may point to one size
            // through its CCSSize key property, and CCSSize1 is the navigation to it. WithOptional
            // makes that key nullable, so a conversion row without a size is allowed.
            modelBuilder
                .Entity<ASDataObjects.AstorJointsCalculation.CCSSize>()
                .HasMany(e => e.CCS_EC3_Bolt_Conversion)
                .WithOptional(e => e.CCSSize1)
                .HasForeignKey(e => e.CCSSize);

            modelBuilder
                .Entity<ASDataObjects.AstorJointsCalculation.CCSType>()
                .HasMany(e => e.CCS_EC3_Bolt_Conversion)
                .WithOptional(e => e.CCSType1)
                .HasForeignKey(e => e.CCSType);

            // NSAModuleDescriptions rows are tied to a module by NSAModuleInternalName and to a
            // unit type by UnitType. Both links are optional, so one description belongs to at
            // most one of each.
            modelBuilder
                .Entity<ASDataObjects.AstorJointsCalculation.NSAModule>()
                .HasMany(e => e.NSAModuleDescriptions)
                .WithOptional(e => e.NSAModule)
                .HasForeignKey(e => e.NSAModuleInternalName);

            modelBuilder
                .Entity<ASDataObjects.AstorJointsCalculation.UnitsValueType>()
                .HasMany(e => e.NSAModuleDescriptions)
                .WithOptional(e => e.UnitsValueType)
                .HasForeignKey(e => e.UnitType);

            // The cast throws InvalidCastException if the shared initializer object does not
            // implement IDatabaseInitializer for this context type. SetInitializer is kept per
            // context type, so each context class registers its own.
            Database.SetInitializer((IDatabaseInitializer<JointsCalculationDb>)RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }

    }
}
