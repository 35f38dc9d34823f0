/*
 * Builds the rules database model. BuildModel registers the rule, joint group and filtering entity
 * types and makes JointGroup the optional parent of two kinds of assignment rows. It then passes
 * the same builder to DSNGenericModelBuilder for further mapping, and finally sets the
 * initializer. OnModelCreating forwards to BuildModel.
 */
using System.Data.Common;
using System.Data.Entity;

using ASDataObjects;

using ASRepository.SchemaSetup;
using ASRepository.BL;
using ASRepository;

namespace ASRepository.Impl
{
    class RulesDb : ASDbContext
    {
        public RulesDb(DbConnection dbConn) : base(dbConn)
        {
        }

        public RulesDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn, dcm)
        {
        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            // starts with all the entities
            modelBuilder.Entity<ASDataObjects.AstorBase.INFO>();//base
            modelBuilder.Entity<ASDataObjects.AstorRules.RulesNew>();
            modelBuilder.Entity<ASDataObjects.AstorRules.RulesSubtype>();
            
            modelBuilder.Entity<ASDataObjects.AstorRules.Rules2nd>();
            modelBuilder.Entity<ASDataObjects.AstorRules.RuleNameMapping>();
            modelBuilder.Entity<ASDataObjects.AstorRules.PagesGroupAssignment>();

            modelBuilder.Entity<ASDataObjects.AstorRules.HRLDefinition>();
            modelBuilder.Entity<ASDataObjects.AstorRules.JointGroup>();
            modelBuilder.Entity<ASDataObjects.AstorRules.ConvertHRLToCOMJoint>();

            

            modelBuilder.Entity<ASDataObjects.AstorRules.AutoFilteringConfig>();

            // create entity relationships, primary keys etc.
            // define relationships for the previously defined entitiies
            modelBuilder
                .Entity<ASDataObjects.AstorRules.JointGroup>()
                .HasMany(e => e.GroupsJointAssignments)
                .WithOptional(e => e.JointGroup)
                .HasForeignKey(e => e.Group);

            // Both relationships start from JointGroup and use JointGroup as the navigation on the
            // dependent side, but the keys differ: Group on GroupsJointAssignments rows and
            // InGroup on the rows of PagesGroupAssignments.
            modelBuilder
                .Entity<ASDataObjects.AstorRules.JointGroup>()
                .HasMany(e => e.PagesGroupAssignments)
                .WithOptional(e => e.JointGroup)
                .HasForeignKey(e => e.InGroup);

            // Runs after this context's own relationships and before the initializer is set,
            // adding its configuration to the same builder, so everything ends up in a single
            // model.
            DSNGenericModelBuilder.BuildAutoConnectionModel(modelBuilder);

            // The cast throws if the shared initializer does not implement
            // IDatabaseInitializer<RulesDb>.
            Database.SetInitializer((IDatabaseInitializer<RulesDb>)RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }
    }
}
