/*
 * Declares the rule entity classes, most holding only an integer ID. JointGroup is the one parent
 * here. Joint assignments refer to it through Group and page assignments through InGroup, both
 * nullable, each next to a virtual JointGroup navigation. The group keeps a set of each kind, and
 * both sets start empty.
 */
using System.Collections.Generic;

namespace ASDataObjects.AstorRules
{
    public class RulesNew
    {
        public int ID { get; set; }
    }

    public class RulesSubtype
    {
        public int ID { get; set; }
    }

    public class Rules2nd
    {
        public int ID { get; set; }
    }

    public class RuleNameMapping
    {
        public int ID { get; set; }
    }

    public class HRLDefinition
    {
        public int ID { get; set; }
    }

    public class ConvertHRLToCOMJoint
    {
        public int ID { get; set; }
    }

    public class AutoFilteringConfig
    {
        public int ID { get; set; }
    }

    public class JointGroup
    {
        public int ID { get; set; }

        public virtual ICollection<GroupsJointAssignment> GroupsJointAssignments { get; set; } = new HashSet<GroupsJointAssignment>();

        public virtual ICollection<PagesGroupAssignment> PagesGroupAssignments { get; set; } = new HashSet<PagesGroupAssignment>();
    }

    /// <summary>
    /// A joint assigned to a joint group.
    /// </summary>
    public class GroupsJointAssignment
    {
        public int ID { get; set; }

        /// <summary>
        /// Nullable, so a joint assignment may name no group.
        /// </summary>
        public int? Group { get; set; }

        public virtual JointGroup JointGroup { get; set; }
    }

    public class PagesGroupAssignment
    {
        public int ID { get; set; }

        /// <summary>
        /// Nullable like Group, but under another name.
        /// </summary>
        public int? InGroup { get; set; }

        public virtual JointGroup JointGroup { get; set; }
    }
}
