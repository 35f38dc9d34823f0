using System;
using System.IO;

namespace ASRepository
{
    public class LanguageChangedEventArgs : EventArgs
    {
        public LanguageChangedEventArgs(eLanguageID language)
        {
            Language = language;
        }

        public eLanguageID Language { get; private set; }
    }

    /// <summary>
    /// Process-wide settings the host sets before the first store is used.
    /// </summary>
    public class RepositorySettings
    {
        private static readonly RepositorySettings instance = new RepositorySettings();

        private string databaseFolderPath = AppDomain.CurrentDomain.BaseDirectory;
        private eLanguageID language = eLanguageID.English_US;

        public static RepositorySettings Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The folder of the store files; it ends with the directory separator, since the file
        /// names are appended to it.
        /// </summary>
        public string DatabaseFolderPath
        {
            get { return databaseFolderPath; }
            set { databaseFolderPath = Path.EndsInDirectorySeparator(value) ? value : value + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// The EF initializer of every context; null sets none, as the stores exist.
        /// </summary>
        public object Initializer { get; set; }

        public eLanguageID Language
        {
            get { return language; }
            set
            {
                if (language == value)
                    return;
                language = value;
                LanguageChanged?.Invoke(this, new LanguageChangedEventArgs(value));
            }
        }

        public event EventHandler<LanguageChangedEventArgs> LanguageChanged;
    }
}
