namespace ASDataObjects.AstorBase
{
    /// <summary>
    /// The "base" entity every store holds.
    /// </summary>
    public class INFO
    {
        public int ID { get; set; }
    }

    public class MapInternToExtern
    {
        public int ID { get; set; }
    }
}
