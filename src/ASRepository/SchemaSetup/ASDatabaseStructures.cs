/*
 * Maps an entity type to the store that holds it, by matching the namespace of the type argument
 * against seven fixed ASDataObjects namespaces.
 */
using System.Collections.Generic;

namespace ASRepository.SchemaSetup
{
    public static class ASDatabaseStructures
    {
        /// <summary>
        /// The store of an entity type, from its ASDataObjects namespace, which names the store's
        /// file.
        /// </summary>
        public static eDatabase GetDatabase<T>(Dictionary<string, string> contextParams)
        {
            // The match compares the exact namespace string. A type in a nested namespace, or
            // outside these seven, falls to unknown. contextParams is not read here, so the result
            // depends on T alone.
            switch (typeof(T).Namespace)
            {
                case "ASDataObjects.AstorBase":
                    return eDatabase.Base;
                case "ASDataObjects.AstCrtlDb":
                    return eDatabase.Prompts;
                case "ASDataObjects.AstorJointsCalculation":
                    return eDatabase.JointCalculations;
                case "ASDataObjects.AstorKernelEnvironment":
                    return eDatabase.KernelEnvironment;
                case "ASDataObjects.AstorProfiles":
                    return eDatabase.ProfileSetup;
                case "ASDataObjects.AstorProject":
                    return eDatabase.ProjectDb;
                case "ASDataObjects.AstorRules":
                    return eDatabase.rules;
                // Callers get unknown rather than an exception, and must check for it themselves.
                default:
                    return eDatabase.unknown;
            }
        }
    }
}
