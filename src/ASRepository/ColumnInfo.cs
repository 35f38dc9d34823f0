namespace ASRepository
{
    /// <summary>
    /// One column of a table as read from its schema.
    /// </summary>
    public class ColumnInfo
    {
        public string Name { get; set; }

        /// <summary>
        /// The CLR full name, e.g. "System.String".
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// The declared SQL type, "" when none.
        /// </summary>
        public string SqlDataType { get; set; } = "";

        public int MaxLength { get; set; }

        public bool IsKey { get; set; }

        /// <summary>
        /// The quoted name and its SQL type, one column as CreateTable takes it.
        /// </summary>
        public string GetFormatedString(IDatabase db)
        {
            return db.CreateCommandBuilder().QuoteIdentifier(Name) + " " + db.GetSQLTypeFromColumnInfo(this);
        }
    }
}
