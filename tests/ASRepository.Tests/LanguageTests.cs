/*
 * Checks that switching RepositorySettings.Language changes what an already open ProfileSetup
 * context reads. Opened under German, the context reads the _DE columns, and after each switch it
 * reads the columns of the new language. Returning to a language reuses that language's cached
 * compiled model. Because the language is process-wide, finally sets it back to English for the
 * other tests.
 */
using System;
using System.Data.Common;
using System.Linq;

using ASDataObjects.AstorProfiles;
using Xunit;

namespace ASRepository.Tests
{
    [Collection("Host")]
    public class LanguageTests
    {
        private readonly Host host;

        public LanguageTests(Host host)
        {
            this.host = host;
        }

        /// <summary>
        /// AsNoTracking makes each call query the store, so a switch shows up in the next read
        /// instead of in already tracked entities. Each table holds one row, which Single requires.
        /// </summary>
        private static string Names(IRepositoryContext repo)
        {
            var ctx = repo.Context<ProfileMasterTable>();
            return ctx.Set<ProfileMasterTable>().AsNoTracking().Single().RunName + "/" + ctx.Set<ProfileSubtype>().AsNoTracking().Single().Description;
        }

        [Fact]
        public void SwitchingTheLanguageRebuildsOpenContextsWithLocalizedColumns()
        {
            // Each localized column has a _DE twin: the German model reads RunName_DE and
            // Description_DE, where English reads the plain columns.
            host.Table(eDatabase.ProfileSetup, "ProfileMasterTables", "ID INTEGER", "RunName TEXT", "RunName_DE TEXT");
            host.Table(eDatabase.ProfileSetup, "ProfileSubtypes", "ID INTEGER", "Description TEXT", "Description_DE TEXT");
            using (DbConnection conn = host.Db.CreateConnection(eDatabase.ProfileSetup))
            {
                conn.Open();
                Host.Execute(conn, "INSERT INTO ProfileMasterTables (RunName, RunName_DE) VALUES ('Beam', 'Träger')");
                Host.Execute(conn, "INSERT INTO ProfileSubtypes (Description, Description_DE) VALUES ('Hot rolled', 'Warmgewalzt')");
            }

            // Opened while German is set, the context starts with the German model.
            RepositorySettings.Instance.Language = eLanguageID.German_DE;
            IRepositoryContext repo;
            try
            {
                using (repo = RepositoryFactory.GetContextManager().GetContext<ProfileMasterTable>(Host.Params()))
                {
                    Assert.Equal("Träger/Warmgewalzt", Names(repo));
                    RepositorySettings.Instance.Language = eLanguageID.English_US;
                    Assert.Equal("Beam/Hot rolled", Names(repo));
                    // Takes the English model cached by the earlier switch. After switching away
                    // and back, the cache must still hold the very same object.
                    var english = DatabaseCompiledModelCache.baseModels[new DatabaseCompiledModelCacheKey(eLanguageID.English_US, eDatabase.ProfileSetup)];
                    RepositorySettings.Instance.Language = eLanguageID.German_DE;
                    Assert.Equal("Träger/Warmgewalzt", Names(repo));
                    RepositorySettings.Instance.Language = eLanguageID.English_US;
                    Assert.Equal("Beam/Hot rolled", Names(repo));
                    Assert.Same(english, DatabaseCompiledModelCache.baseModels[new DatabaseCompiledModelCacheKey(eLanguageID.English_US, eDatabase.ProfileSetup)]);
                }

                // A disposed context stays disposed at later switches.
                RepositorySettings.Instance.Language = eLanguageID.German_DE;
                // Switching the language does not bring back a disposed context; reading from it
                // still throws.
                Assert.Throws<InvalidOperationException>(() => Names(repo));
            }
            finally
            {
                // Resets the language even when an assertion fails, so the other tests see
                // English.
                RepositorySettings.Instance.Language = eLanguageID.English_US;
            }
        }
    }
}
