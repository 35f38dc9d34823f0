namespace ASRepository
{
    /// <summary>
    /// A store file given by its path.
    /// </summary>
    public class DbFile
    {
        public DbFile(string path)
        {
            Path = path;
        }

        public string Path { get; set; }
    }
}
