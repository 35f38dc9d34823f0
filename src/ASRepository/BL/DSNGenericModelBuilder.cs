using System.Data.Entity;

namespace ASRepository.BL
{
    public static class DSNGenericModelBuilder
    {
        /// <summary>
        /// Maps the joints assigned to joint groups.
        /// </summary>
        public static void BuildAutoConnectionModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ASDataObjects.AstorRules.GroupsJointAssignment>();
        }
    }
}
