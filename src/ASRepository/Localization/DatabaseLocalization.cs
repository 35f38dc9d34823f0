namespace ASRepository.Localization
{
    public static class DatabaseLocalization
    {
        /// <summary>
        /// The physical column for the current language: the column itself for English_US, else
        /// the column with the language's country part, e.g. RunName_DE for German_DE.
        /// </summary>
        public static string GetTranslatedColumnName(eDatabase db, string table, string column)
        {
            eLanguageID language = RepositorySettings.Instance.Language;
            if (language == eLanguageID.English_US)
                return column;
            string name = language.ToString();
            return column + "_" + name.Substring(name.LastIndexOf('_') + 1);
        }
    }
}
