/*
 * Declares the profile entity classes: most hold an integer ID and at most one text column. Only
 * ProfileDynamicSubtype and ProfileDynamic are linked. A subtype owns a set of profiles, and each
 * profile refers back through a nullable subtype number and a virtual navigation.
 */
using System.Collections.Generic;

namespace ASDataObjects.AstorProfiles
{
    public class ColdRolledOwner
    {
        public int ID { get; set; }
    }

    public class SectionBehaviour
    {
        public int ID { get; set; }
    }

    public class SectionBehaviourAssignment
    {
        public int ID { get; set; }
    }

    public class ProfileTypeClassDefinition
    {
        public int ID { get; set; }
    }

    public class ExtnamesToIntname
    {
        public int ID { get; set; }
    }

    public class RevitASProfileConversion
    {
        public int ID { get; set; }
    }

    public class ProfileMasterTable
    {
        public int ID { get; set; }

        public string RunName { get; set; }
    }

    public class ProfileShapeRunName
    {
        public int ID { get; set; }

        public string RunName { get; set; }
    }

    public class CompoundMasterTable
    {
        public int ID { get; set; }

        public string CompoundClassRunName { get; set; }
    }

    public class ProfileSubtype
    {
        public int ID { get; set; }

        public string Description { get; set; }
    }

    public class ProfileDynamicClassDesc
    {
        public int ID { get; set; }

        public string ClassDesc { get; set; }
    }

    public class ProfileDynamicSubtype
    {
        public int ID { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Starts empty, so profiles can be added to a new subtype before it is saved, as the
        /// example program does.
        /// </summary>
        public virtual ICollection<ProfileDynamic> ProfileDynamics { get; set; } = new HashSet<ProfileDynamic>();
    }

    public class ProfileDynamic
    {
        public int ID { get; set; }

        public string ClassDesc { get; set; }

        /// <summary>
        /// Nullable, so a profile may exist without a subtype.
        /// </summary>
        public int? DynClassSubType { get; set; }

        public virtual ProfileDynamicSubtype ProfileDynamicSubtype { get; set; }
    }
}
