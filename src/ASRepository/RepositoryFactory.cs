namespace ASRepository
{
    /// <summary>
    /// Holds the program's context manager, set once at start, and the read-only default of new
    /// connections.
    /// </summary>
    public static class RepositoryFactory
    {
        private static IDatabaseContextManager contextManager;
        private static bool readOnlyDefault = false;

        public static void SetContextManager(IDatabaseContextManager manager)
        {
            contextManager = manager;
        }

        public static IDatabaseContextManager GetContextManager()
        {
            return contextManager;
        }

        public static bool GetReadOnlyDefault()
        {
            return readOnlyDefault;
        }

        public static void SetReadOnlyDefault(bool readOnly)
        {
            readOnlyDefault = readOnly;
        }
    }

    public static class RepositoryContextParameters
    {
        public const string AS_CONTEXT_PROJECT_IDX = "AS_CONTEXT_PROJECT_IDX";
    }
}
