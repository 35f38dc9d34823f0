/*
 * Holds one ASDbContext for a single target database and rebuilds it whenever the repository
 * language changes. Compiled models are cached per language and target in
 * DatabaseCompiledModelCache.baseModels, so only the first context for a given pair pays for
 * building the model through a temporary context. The constructor subscribes to LanguageChanged
 * and Dispose unsubscribes. An optional OnDisposing callback, given ID, can veto disposal.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;

namespace ASRepository.Impl
{
    public class ASRepositoryContext : IRepositoryContext, IDisposable
    {
        protected eDatabase _target = eDatabase.unknown;

        protected ASDbContext _dbCtxBase;
        protected IDbConnFactory _dbConnFactory;


        ~ASRepositoryContext()
        {
            Dispose(false);
        }

        /// <summary>
        /// Passed to OnDisposing so the callback can tell which context is being disposed; empty
        /// unless a caller sets it.
        /// </summary>
        public string ID { get; set; }
        public ASRepositoryContext(eDatabase target, IDbConnFactory connFactory)
        {
            ID = string.Empty;
            _target = target;
            _dbConnFactory = connFactory;
            // Starts with the current language's model. Later language switches rebuild through
            // LanguageChanged.
            InitContext(RepositorySettings.Instance.Language);

            RepositorySettings.Instance.LanguageChanged += LanguageChanged;
        }

        /// <summary>
        /// The English_US default applies only when a caller omits the language; the constructor
        /// and LanguageChanged always pass one explicitly.
        /// </summary>
        public void InitContext(
            eLanguageID currLangId = eLanguageID.English_US)
        {
            DbCompiledModel dcm = null;
            // Example: the first context for English_US and Prompts misses the cache, builds the
            // model and stores it; later contexts for that same pair skip straight to creating the
            // context with the cached model.
            DatabaseCompiledModelCache.baseModels.TryGetValue(new DatabaseCompiledModelCacheKey(currLangId, _target), out dcm);
            if (dcm == null)
            {
                // This temporary context runs BuildModel and supplies the connection from which
                // the builder reads the provider information needed to compile. It is disposed,
                // together with the connection it owns, once the model is stored.
                _dbCtxBase = ASDbContext.Create(_target, _dbConnFactory.CreateConnection(_target), null);
                var modelBuilder = new DbModelBuilder(DbModelBuilderVersion.Latest);
                _dbCtxBase.BuildModel(modelBuilder);
                dcm = modelBuilder.Build(_dbCtxBase.Database.Connection).Compile();
                DatabaseCompiledModelCache.baseModels[new DatabaseCompiledModelCacheKey(currLangId, _target)] = dcm;
                _dbCtxBase.Dispose();
            }

            _dbCtxBase = ASDbContext.Create(_target, _dbConnFactory.CreateConnection(_target), dcm);
        }

        private void LanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            InitContext(e.Language);
        }

        /// <summary>
        /// T is not used: every call returns the same context, whatever the entity type.
        /// </summary>
        public DbContext Context<T>() where T : class
        {
            return _dbCtxBase;
        }

        public void SaveChanges<T>() where T : class
        {
            try
            {
                Context<T>().SaveChanges();
            }
            catch (DbEntityValidationException exValidation)
            {
                foreach (DbEntityValidationResult eve in exValidation.EntityValidationErrors)
                {
                    foreach (DbValidationError ve in eve.ValidationErrors)
                    {
                    }
                }
                // throw; rethrows the original validation exception with its stack trace
                // unchanged.
                throw;
            }
        }


       

        public void SaveChanges()
        {
            _dbCtxBase.SaveChanges();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool isDisposed = false;
       
        
      public OnDisposingRepositoryContext OnDisposing = null;

       public delegate bool OnDisposingRepositoryContext(string id);

       protected virtual void Dispose(bool disposing)
       {
           if (this.isDisposed)
               return;

            // A callback returning false cancels disposal and leaves isDisposed false, so a later
            // Dispose call runs these checks again.
            if ((OnDisposing != null) && (OnDisposing(ID)) == false)
                return;

            _dbCtxBase.Dispose();
            // A disposed context is no longer rebuilt at language switches, nor kept alive by them.
            RepositorySettings.Instance.LanguageChanged -= LanguageChanged;

           isDisposed = true;
       }
    }
}
