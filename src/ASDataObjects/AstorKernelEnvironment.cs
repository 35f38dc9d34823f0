/*
 * Declares kernel environment entity classes, each holding just an integer ID, its key by
 * convention, with no navigations.
 */
namespace ASDataObjects.AstorKernelEnvironment
{
    public class TemplateReportObject
    {
        public int ID { get; set; }
    }

    public class NumberingMethod
    {
        public int ID { get; set; }
    }

    public class NCDBStyle
    {
        public int ID { get; set; }
    }

    public class HatchesMap
    {
        public int ID { get; set; }
    }

    public class BomDwgToken
    {
        public int ID { get; set; }
    }
}
