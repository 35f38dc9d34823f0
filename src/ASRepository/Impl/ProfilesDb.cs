/*
 * Builds the profiles database model, in which several text columns carry names that depend on the
 * current language. BuildModel registers the entity types, and then AddLocalization looks up a
 * translated column name for each localized property and maps the property onto it. After that,
 * one relationship and the initializer are set. The names are resolved while the model is built,
 * so the mapping reflects the language in effect at that moment; OnModelCreating forwards to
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
    /// Profile database context
    /// </summary>
    class ProfilesDb : ASDbContext
    {

        public ProfilesDb(DbConnection dbConn)
            : base(dbConn)
        {
        }

        public ProfilesDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn, dcm)
        {
        }

        /// <summary>
        /// Each step asks DatabaseLocalization for the column name of a (table, column) pair in
        /// ProfilesDb and passes the answer to HasColumnName. The CLR property keeps its name,
        /// while the SQL column follows the translation. Seven properties are mapped, one on each
        /// of seven entities.
        /// </summary>
        private static void AddLocalization(DbModelBuilder modelBuilder)
        {
            
            string colProfileMasterTableRunName = Localization.DatabaseLocalization.GetTranslatedColumnName(eDatabase.ProfilesDb, "ProfileMasterTable", "RunName");
            modelBuilder
             .Entity<ASDataObjects.AstorProfiles.ProfileMasterTable>()
             .Property(p => p.RunName)
             .HasColumnName(colProfileMasterTableRunName);
            string colCompoundMasterTableCompoundClassRunName = Localization.DatabaseLocalization.GetTranslatedColumnName(eDatabase.ProfilesDb, "CompoundMasterTable", "CompoundClassRunName");
            modelBuilder
                .Entity<ASDataObjects.AstorProfiles.CompoundMasterTable>()
                .Property(p => p.CompoundClassRunName)
                .HasColumnName(colCompoundMasterTableCompoundClassRunName);
            // ClassDesc is mapped twice, here and on ProfileDynamic below, with different table
            // keys ("ProfileDynamicClassDesc" and "ProfileDynamic"). Each entity can therefore
            // receive its own translated name.
            string colProfileDynamicClassDescClassDesc = Localization.DatabaseLocalization.GetTranslatedColumnName(eDatabase.ProfilesDb, "ProfileDynamicClassDesc", "ClassDesc");
            modelBuilder
                .Entity<ASDataObjects.AstorProfiles.ProfileDynamicClassDesc>()
                .Property(p => p.ClassDesc)
                .HasColumnName(colProfileDynamicClassDescClassDesc);

            string colProfileDynamicSubtypeDescription = Localization.DatabaseLocalization.GetTranslatedColumnName(eDatabase.ProfilesDb, "ProfileDynamicSubtype", "Description");
            modelBuilder
            .Entity<ASDataObjects.AstorProfiles.ProfileDynamicSubtype>()
            .Property(p => p.Description)
            .HasColumnName(colProfileDynamicSubtypeDescription);


            string colProfileDynamicClassDesc = Localization.DatabaseLocalization.GetTranslatedColumnName(eDatabase.ProfilesDb, "ProfileDynamic", "ClassDesc");
            modelBuilder
            .Entity<ASDataObjects.AstorProfiles.ProfileDynamic>()
            .Property(p => p.ClassDesc)
            .HasColumnName(colProfileDynamicClassDesc);

            string colProfileShapeRunName = Localization.DatabaseLocalization.GetTranslatedColumnName(eDatabase.ProfilesDb, "ProfileShapeRunName", "RunName");
            modelBuilder
            .Entity<ASDataObjects.AstorProfiles.ProfileShapeRunName>()
            .Property(p => p.RunName)
            .HasColumnName(colProfileShapeRunName);

            // The table key passed is "ProfileSubtypes", not the entity name ProfileSubtype; the
            // lookup is made with that string exactly as given.
            string colProfileSubtypes = Localization.DatabaseLocalization.GetTranslatedColumnName(eDatabase.ProfilesDb, "ProfileSubtypes", "Description");
            modelBuilder
            .Entity<ASDataObjects.AstorProfiles.ProfileSubtype>()
            .Property(p => p.Description)
            .HasColumnName(colProfileSubtypes);
        }



        /// <summary>
        /// Maps the localized columns of the current language through AddLocalization.
        /// </summary>
        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            // starts with all the entities

            modelBuilder.Entity<ASDataObjects.AstorBase.INFO>();//base
            // Entity<T>() here and in AddLocalization returns configuration for the same type.
            // Registering first and adding column names afterwards builds one mapping per entity,
            // not two.
            modelBuilder.Entity<ASDataObjects.AstorProfiles.CompoundMasterTable>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.ColdRolledOwner>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.SectionBehaviour>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.SectionBehaviourAssignment>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.ProfileTypeClassDefinition>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.ProfileSubtype>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.ProfileMasterTable>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.ProfileShapeRunName>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.ProfileDynamicSubtype>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.ProfileDynamic>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.ProfileDynamicClassDesc>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.ExtnamesToIntname>();
            modelBuilder.Entity<ASDataObjects.AstorProfiles.RevitASProfileConversion>();
            // Runs after every entity it renames has been registered. The relationship that
            // follows makes ProfileDynamicSubtype the optional parent of ProfileDynamic rows
            // through their nullable DynClassSubType key.
            AddLocalization(modelBuilder);
            // create entity relationships, primary keys etc.
            modelBuilder
                .Entity<ASDataObjects.AstorProfiles.ProfileDynamicSubtype>()
                .HasMany(e => e.ProfileDynamics)
                .WithOptional(e => e.ProfileDynamicSubtype)
                .HasForeignKey(e => e.DynClassSubType);

            // The cast throws if the shared initializer does not implement
            // IDatabaseInitializer<ProfilesDb>.
            Database.SetInitializer((IDatabaseInitializer<ProfilesDb>)RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }

    }
}
