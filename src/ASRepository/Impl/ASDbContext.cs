/*
 * Defines the Entity Framework context base class for the repository's databases and a factory
 * that maps each eDatabase value to its concrete context type. Every constructor forwards to a
 * DbContext base constructor and then runs LogSetup. The constructors that take a DbConnection let
 * the context own that connection. Create picks the subclass and either lets it build its own
 * model or hands it a precompiled DbCompiledModel, while BuildModel is where a subclass describes
 * its model. Disposal first detaches every tracked entity.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace ASRepository.Impl
{
    public class ASDbContext : DbContext
    {
        public ASDbContext()
        {
            LogSetup();            
        }
        
        /// <summary>
        /// The true argument makes the context own dbConn, so disposing the context also disposes
        /// the connection; the same holds for the constructor that also takes a compiled model.
        /// </summary>
        public ASDbContext(DbConnection dbConn) : base(dbConn, true)
        {
            LogSetup();
        }

        public ASDbContext(string  strDbName) : base(strDbName)
        {
            LogSetup();
        }

        public ASDbContext(string strDbName, DbCompiledModel dcm) : base(strDbName, dcm)
        {
            LogSetup();
        }

        public ASDbContext(DbConnection dbConn, DbCompiledModel dcm) : base(dbConn, dcm, true)
        {
            LogSetup();
        }


      
        /// <summary>
        /// Every tracked entry is switched to Detached before the base disposal, so entity objects
        /// handed out by this context are no longer tracked by it once it is gone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            foreach (DbEntityEntry entry in ChangeTracker.Entries())
                if (entry.Entity != null)
                {
                    entry.State = EntityState.Detached;
                }

            base.Dispose(disposing);
        }

        private void DebugWrite(string s)
        {
        }


        private void LogSetup()
        {
        }

        /// <summary>
        /// A null dcm selects the connection-only constructor, leaving model creation to the
        /// subclass; otherwise the supplied compiled model is used. Details and ProjectDetail both
        /// produce a DetailsDb, and any value without a case, such as unknown, falls to default and
        /// yields null.
        /// </summary>
        public static ASDbContext Create(eDatabase db, DbConnection dbConn, DbCompiledModel dcm)
        {
            switch (db)
            {
                case eDatabase.Prompts:
                    return dcm == null ? new PromptsDb(dbConn) : new PromptsDb(dbConn, dcm);
                case eDatabase.Base:
                    return dcm == null ? new BaseDb(dbConn) : new BaseDb(dbConn, dcm);
                case eDatabase.Bitmaps:
                    return dcm == null ? new BitmapsDb(dbConn) : new BitmapsDb(dbConn, dcm);
                case eDatabase.Details:
                    return dcm == null ? new DetailsDb(dbConn) : new DetailsDb(dbConn, dcm);
                case eDatabase.DetailsBase:
                    return dcm == null ? new DetailsBaseDb(dbConn) : new DetailsBaseDb(dbConn, dcm);
                case eDatabase.gratings:
                    return dcm == null ? new GratingsDb(dbConn) : new GratingsDb(dbConn, dcm);
                case eDatabase.JointCalculations:
                    return dcm == null ? new JointsCalculationDb(dbConn) : new JointsCalculationDb(dbConn, dcm);
                case eDatabase.KernelEnvironment:
                    return dcm == null ? new KernelEnvironmentDb(dbConn) : new KernelEnvironmentDb(dbConn, dcm);
                case eDatabase.ProfileSetup:
                    return dcm == null ? new ProfilesDb(dbConn) : new ProfilesDb(dbConn, dcm);
                case eDatabase.rules:
                    return dcm == null ? new RulesDb(dbConn) : new RulesDb(dbConn, dcm);
                case eDatabase.Settings:
                    return dcm == null ? new DefaultsDb(dbConn) : new DefaultsDb(dbConn, dcm);
                case eDatabase.ProfileSetupGTCMapping:
                    return dcm == null ? new GTCMappingDb(dbConn) : new GTCMappingDb(dbConn, dcm);
                case eDatabase.Addin:
                    return dcm == null ? new AddinDb(dbConn) : new AddinDb(dbConn, dcm);
                case eDatabase.CurrentProject:
                    return dcm == null ? new CurrentProjectDb(dbConn) : new CurrentProjectDb(dbConn, dcm);
                case eDatabase.ProjectDb:
                    return dcm == null ? new ProjectDb(dbConn) : new ProjectDb(dbConn, dcm);
                case eDatabase.ProjectDetail:
                    return dcm == null ? new DetailsDb(dbConn) : new DetailsDb(dbConn, dcm);
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Empty here, so a subclass that does not override it adds no configuration;
        /// ASRepositoryContext calls it on a fresh DbModelBuilder, then compiles and caches the
        /// result.
        /// </summary>
        public virtual void BuildModel(DbModelBuilder modelBuilder)
        {
            
        }
    }
}
