/*
 * Checks the context manager end to end over SQLite files in the shared host folder. The tests
 * write entities of each store and read them back, and check that contexts are shared by project
 * index and freed when their last holder disposes them. They also map each store to its context
 * type and confirm that the manager's database object is the SQLite one. Every test opens contexts
 * through RepositoryFactory, so each one depends on the Host having registered the manager first.
 */
using System;
using System.Data.Entity;
using System.Linq;

using ASDataObjects.AstCrtlDb;
using ASDataObjects.AstorBase;
using ASDataObjects.AstorJointsCalculation;
using ASDataObjects.AstorKernelEnvironment;
using ASDataObjects.AstorProfiles;
using ASDataObjects.AstorProject;
using ASDataObjects.AstorRules;
using ASRepository.Impl;
using ASRepositorySQLite;
using Xunit;

namespace ASRepository.Tests
{
    /// <summary>
    /// Classes in one xUnit collection share a single Host instance and do not run in parallel with
    /// each other, which matters because the settings and the manager are process-wide.
    /// </summary>
    [Collection("Host")]
    public class ContextTests
    {
        private readonly Host host;

        public ContextTests(Host host)
        {
            this.host = host;
        }

        /// <summary>
        /// Opens a context for T's store under project index 0, then adds and saves the entity. It
        /// returns the entity after the context is disposed, so the caller can still read values
        /// filled in at save, such as the ID.
        /// </summary>
        private static T Write<T>(T entity) where T : class
        {
            using (IRepositoryContext repo = RepositoryFactory.GetContextManager().GetContext<T>(Host.Params()))
            {
                repo.Context<T>().Set<T>().Add(entity);
                repo.SaveChanges<T>();
            }
            return entity;
        }

        /// <summary>
        /// The query runs inside the using block, so it must produce a finished result with Count,
        /// Single or ToArray. A deferred IQueryable returned from here would run against a disposed
        /// context.
        /// </summary>
        private static R Read<T, R>(Func<IQueryable<T>, R> query) where T : class
        {
            using (IRepositoryContext repo = RepositoryFactory.GetContextManager().GetContext<T>(Host.Params()))
            {
                return query(repo.Context<T>().Set<T>());
            }
        }

        [Fact]
        public void EachStoreWritesAndReadsBackItsEntities()
        {
            // Each block makes only the columns the mapping needs, writes one entity and reads it
            // back by key. Between them the blocks cover all seven namespaces that GetDatabase
            // knows.
            host.Table(eDatabase.Base, "INFOes", "ID INTEGER");
            int info = Write(new INFO()).ID;
            Assert.Equal(1, Read<INFO, int>(q => q.Count(e => e.ID == info)));

            host.Table(eDatabase.Prompts, "ASVersions", "ID INTEGER");
            int version = Write(new ASVersion()).ID;
            Assert.Equal(1, Read<ASVersion, int>(q => q.Count(e => e.ID == version)));

            host.Table(eDatabase.KernelEnvironment, "NumberingMethods", "ID INTEGER");
            int method = Write(new NumberingMethod()).ID;
            Assert.Equal(1, Read<NumberingMethod, int>(q => q.Count(e => e.ID == method)));

            // NSAModules is keyed by a TEXT name rather than an ID. Both descriptions, saved along
            // with their parent, must come back through Include.
            host.Table(eDatabase.JointCalculations, "NSAModules", "NSAModuleInternalName TEXT");
            host.Table(eDatabase.JointCalculations, "NSAModuleDescriptions", "ID INTEGER", "NSAModuleInternalName TEXT", "UnitType INT");
            var module = new NSAModule { NSAModuleInternalName = "Bolted" };
            module.NSAModuleDescriptions.Add(new NSAModuleDescription());
            module.NSAModuleDescriptions.Add(new NSAModuleDescription());
            Write(module);
            Assert.Equal(2, Read<NSAModule, int>(q => q.Include(m => m.NSAModuleDescriptions).Single(m => m.NSAModuleInternalName == "Bolted").NSAModuleDescriptions.Count));

            host.Table(eDatabase.ProfileSetup, "ProfileDynamicSubtypes", "ID INTEGER", "Description TEXT");
            host.Table(eDatabase.ProfileSetup, "ProfileDynamics", "ID INTEGER", "ClassDesc TEXT", "DynClassSubType INT");
            var subtype = new ProfileDynamicSubtype { Description = "Plates" };
            subtype.ProfileDynamics.Add(new ProfileDynamic { ClassDesc = "Flat" });
            int subtypeId = Write(subtype).ID;
            // AsEnumerable moves the string concatenation and the inner Single into memory, after
            // the filtered query has loaded the subtype with its dynamics. The result is "Plates:
            // Flat".
            Assert.Equal("Plates: Flat", Read<ProfileDynamicSubtype, string>(q => q.Include(s => s.ProfileDynamics).Where(s => s.ID == subtypeId)
                .AsEnumerable().Select(s => s.Description + ": " + s.ProfileDynamics.Single().ClassDesc).Single()));

            // Reports.ModelExtract is the foreign key column. Both reports saved with the extract
            // must carry its ID, for example {5, 5} for extract 5.
            host.Table(eDatabase.ProjectDb, "ModelExtracts", "ID INTEGER", "UpdateInfo INT", "SelectionApplication INT");
            host.Table(eDatabase.ProjectDb, "Reports", "ID INTEGER", "ModelExtract INT", "ReportTemplate INT");
            var extract = new ModelExtract();
            extract.Reports.Add(new Report());
            extract.Reports.Add(new Report());
            int extractId = Write(extract).ID;
            Assert.Equal(new int?[] { extractId, extractId }, Read<ModelExtract, int?[]>(q => q.Include(e => e.Reports).Single(e => e.ID == extractId).Reports.Select(r => r.ModelExtract).ToArray()));

            // JointGroup has two child collections that point back through different columns,
            // Group and InGroup, and each must hold the group's ID.
            host.Table(eDatabase.rules, "JointGroups", "ID INTEGER");
            host.Table(eDatabase.rules, "GroupsJointAssignments", "ID INTEGER", "Group INT");
            host.Table(eDatabase.rules, "PagesGroupAssignments", "ID INTEGER", "InGroup INT");
            var group = new JointGroup();
            group.GroupsJointAssignments.Add(new GroupsJointAssignment());
            group.PagesGroupAssignments.Add(new PagesGroupAssignment());
            int groupId = Write(group).ID;
            Assert.Equal(new int?[] { groupId, groupId }, Read<JointGroup, int?[]>(q => q.Include(g => g.GroupsJointAssignments).Include(g => g.PagesGroupAssignments).Where(g => g.ID == groupId)
                .AsEnumerable().Select(g => new[] { g.GroupsJointAssignments.Single().Group, g.PagesGroupAssignments.Single().InGroup }).Single()));
        }

        [Fact]
        public void ContextsAreSharedPerStoreAndProjectAndReleasedByTheLastUser()
        {
            // Two entity types under project index 1 must get the same context object, while index
            // 2 gets another.
            host.Table(eDatabase.Base, "INFOes", "ID INTEGER");
            var manager = RepositoryFactory.GetContextManager();
            IRepositoryContext first = manager.GetContext<INFO>(Host.Params("1"));
            IRepositoryContext second = manager.GetContext<MapInternToExtern>(Host.Params("1"));
            IRepositoryContext other = manager.GetContext<INFO>(Host.Params("2"));
            Assert.Same(first, second);
            Assert.NotSame(first, other);

            // Disposing the second holder leaves the shared context usable while first still holds
            // it. Once the last holder disposes it, using it throws InvalidOperationException.
            second.Dispose();
            Assert.True(first.Context<INFO>().Set<INFO>().Count() >= 0);
            first.Dispose();
            Assert.Throws<InvalidOperationException>(() => first.Context<INFO>().Set<INFO>().Count());

            // Asking again after the context was released builds a new one instead of reviving the
            // disposed one.
            using (IRepositoryContext again = manager.GetContext<INFO>(Host.Params("1")))
                Assert.NotSame(first, again);
            other.Dispose();
            // ReleaseRepo returns -1 both for an ID that is already released and for one it never
            // handed out.
            Assert.Equal(-1, manager.ReleaseRepo(first.ID));
            Assert.Equal(-1, manager.ReleaseRepo("no such context"));
        }

        [Fact]
        public void CreateGivesEachStoreItsContextType()
        {
            // Aliases name the same stores, so Local means Base and Common means DetailsBase.
            // ProjectDetail and Details both map to DetailsDb.
            var expected = new (eDatabase, string)[]
            {
                (eDatabase.Prompts, "PromptsDb"), (eDatabase.Local, "BaseDb"), (eDatabase.Bitmaps, "BitmapsDb"),
                (eDatabase.Details, "DetailsDb"), (eDatabase.Common, "DetailsBaseDb"), (eDatabase.Gratings, "GratingsDb"),
                (eDatabase.Joints, "JointsCalculationDb"), (eDatabase.Environment, "KernelEnvironmentDb"),
                (eDatabase.Profiles, "ProfilesDb"), (eDatabase.Rules, "RulesDb"), (eDatabase.Settings, "DefaultsDb"),
                (eDatabase.GTCMapping, "GTCMappingDb"), (eDatabase.AddIn, "AddinDb"), (eDatabase.CurrentProject, "CurrentProjectDb"),
                (eDatabase.Project, "ProjectDb"), (eDatabase.ProjectDetail, "DetailsDb")
            };
            // All contexts share one file, since only their types are checked.
            var file = new DbFile(host.Folder + "contexttypes.sqlite");
            foreach (var (db, type) in expected)
                using (ASDbContext ctx = ASDbContext.Create(db, host.Db.CreateConnection(file), null))
                    Assert.Equal(type, ctx.GetType().Name);
            // Stores that have no context type give null instead of throwing.
            Assert.Null(ASDbContext.Create(eDatabase.unknown, host.Db.CreateConnection(file), null));
            Assert.Null(ASDbContext.Create(eDatabase.External, host.Db.CreateConnection(file), null));
        }

        [Fact]
        public void GetDatabaseHandsOutTheSQLiteStoreOperations()
        {
            // The path is the settings folder followed by the store's file name, for example
            // AstorRules.sqlite for rules.
            IDatabase db = RepositoryFactory.GetContextManager().GetDatabase();
            Assert.IsType<SQLiteDatabase>(db);
            Assert.Equal(host.Folder + "AstorRules.sqlite", db.GetDatabasePath(eDatabase.rules));
        }
    }
}
