/*
 * Declares the stores, the two display languages and the two kinds of new store file. Each alias
 * takes its target's value, and the next plain member counts on from there.
 */
namespace ASRepository
{
    /// <summary>
    /// The program's stores. The names that stand for one store are aliases of one value.
    /// </summary>
    public enum eDatabase
    {
        unknown,
        Base,
        /// <summary>
        /// Local = Base makes both 1. The plain member that follows, Prompts, becomes 2, so adding
        /// aliases never shifts the values after them.
        /// </summary>
        Local = Base,
        Prompts,
        CrtlPoints = Prompts,
        DetailsBase,
        Common = DetailsBase,
        gratings,
        Gratings = gratings,
        JointCalculations,
        Joints = JointCalculations,
        KernelEnvironment,
        Environment = KernelEnvironment,
        ProfileSetup,
        ProfilesDb = ProfileSetup,
        /// <summary>
        /// Two aliases in a row: ProfilesDb and Profiles both equal ProfileSetup.
        /// </summary>
        Profiles = ProfileSetup,
        rules,
        Rules = rules,
        ProfileSetupGTCMapping,
        GTCMapping = ProfileSetupGTCMapping,
        Addin,
        AddIn = Addin,
        ProjectDb,
        Project = ProjectDb,
        Settings,
        Bitmaps,
        Details,
        External,
        ProfilesSettings,
        KernelTWS,
        CurrentProject,
        ProjectDetail
    }

    public enum eLanguageID
    {
        English_US,
        German_DE
    }

    /// <summary>
    /// The tests show that DEFAULT makes a zero-length file, while BLANK makes a store that a
    /// Details context can read and write.
    /// </summary>
    public enum eDatabaseType
    {
        DEFAULT,
        BLANK
    }
}
