/*
 * Declares the joint calculation entity classes. Most are keyed by an integer ID, but NSAModule is
 * keyed by a string name instead. Descriptions and bolt conversion rows refer to their owners
 * through plain columns, each paired with a virtual navigation. Each owning side keeps a
 * collection that starts as an empty HashSet, so children can be added to a new object without a
 * null check.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ASDataObjects.AstorJointsCalculation
{
    public class StressAnalysisCode
    {
        public int ID { get; set; }
    }

    public class NSAModuleDllSigned
    {
        public int ID { get; set; }
    }

    public class NSAModuleDefinition
    {
        public int ID { get; set; }
    }

    public class NodeSupportType
    {
        public int ID { get; set; }
    }

    public class BeamConnectionType
    {
        public int ID { get; set; }
    }

    public class DegreeOfFreedom
    {
        public int ID { get; set; }
    }

    /// <summary>
    /// Keyed by its internal name, on which its descriptions join.
    /// </summary>
    public class NSAModule
    {
        [Key]
        public string NSAModuleInternalName { get; set; }

        /// <summary>
        /// Starts empty, so descriptions can be added to a module that is not yet saved.
        /// </summary>
        public virtual ICollection<NSAModuleDescription> NSAModuleDescriptions { get; set; } = new HashSet<NSAModuleDescription>();
    }

    public class NSAModuleDescription
    {
        public int ID { get; set; }

        /// <summary>
        /// Same type and name as the NSAModule key it refers to.
        /// </summary>
        public string NSAModuleInternalName { get; set; }

        public virtual NSAModule NSAModule { get; set; }

        /// <summary>
        /// Nullable, so a description may have no unit type.
        /// </summary>
        public int? UnitType { get; set; }

        public virtual UnitsValueType UnitsValueType { get; set; }
    }

    public class UnitsValueType
    {
        public int ID { get; set; }

        public virtual ICollection<NSAModuleDescription> NSAModuleDescriptions { get; set; } = new HashSet<NSAModuleDescription>();
    }

    public class CCSGrade
    {
        public int ID { get; set; }

        public virtual ICollection<CCS_EC3_Bolt_Conversion> CCS_EC3_Bolt_Conversion { get; set; } = new HashSet<CCS_EC3_Bolt_Conversion>();
    }

    public class CCSSize
    {
        public int ID { get; set; }

        public virtual ICollection<CCS_EC3_Bolt_Conversion> CCS_EC3_Bolt_Conversion { get; set; } = new HashSet<CCS_EC3_Bolt_Conversion>();
    }

    public class CCSType
    {
        public int ID { get; set; }

        public virtual ICollection<CCS_EC3_Bolt_Conversion> CCS_EC3_Bolt_Conversion { get; set; } = new HashSet<CCS_EC3_Bolt_Conversion>();
    }

    /// <summary>
    /// The key columns carry the plain names, so the navigations end in 1.
    /// </summary>
    public class CCS_EC3_Bolt_Conversion
    {
        public int ID { get; set; }

        /// <summary>
        /// All three are nullable, so a conversion row may leave any of grade, size and type unset.
        /// </summary>
        public int? CCSGrade { get; set; }

        public int? CCSSize { get; set; }

        public int? CCSType { get; set; }

        public virtual CCSGrade CCSGrade1 { get; set; }

        public virtual CCSSize CCSSize1 { get; set; }

        public virtual CCSType CCSType1 { get; set; }
    }
}
