/*
 * Declares entity classes that hold only an integer ID, which is each one's key by Entity
 * Framework convention; none has a navigation, so nothing links them to each other.
 */
namespace ASDataObjects.AstCrtlDb
{
    public class ASVersion
    {
        public int ID { get; set; }
    }

    public class ErrorClasses
    {
        public int ID { get; set; }
    }

    public class ErrorMessages
    {
        public int ID { get; set; }
    }

    public class ErrorTypes
    {
        public int ID { get; set; }
    }

    public class INFOSTATUS
    {
        public int ID { get; set; }
    }

    public class InfoTableRelations
    {
        public int ID { get; set; }
    }

    public class MenueLinearUnits
    {
        public int ID { get; set; }
    }

    public class PromptSetDefinition
    {
        public int ID { get; set; }
    }
}
