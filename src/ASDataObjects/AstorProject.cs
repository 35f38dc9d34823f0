/*
 * Declares the project entity classes and how they link. A ModelExtract points to an update info
 * and to a selection application, which in turn points to a selection, and it owns reports. A
 * report also points to its template, and a report type points to its category. Each pointer is a
 * nullable int next to a virtual navigation, and each owning side keeps a collection that starts
 * empty.
 */
using System.Collections.Generic;

namespace ASDataObjects.AstorProject
{
    /// <summary>
    /// The current selected cache.
    /// </summary>
    public class ModelExtract
    {
        public int ID { get; set; }

        /// <summary>
        /// Both nullable, so an extract may lack update info or a selection application.
        /// </summary>
        public int? UpdateInfo { get; set; }

        public int? SelectionApplication { get; set; }

        public virtual ICollection<Report> Reports { get; set; } = new HashSet<Report>();

        public virtual ModelExtractUpdateInfo ModelExtractUpdateInfo { get; set; }

        public virtual ModelSelectionApplication ModelSelectionApplication { get; set; }
    }

    public class ModelExtractUpdateInfo
    {
        public int ID { get; set; }

        public virtual ICollection<ModelExtract> ModelExtracts { get; set; } = new HashSet<ModelExtract>();
    }

    public class ModelSelectionApplication
    {
        public int ID { get; set; }

        public int? Selection { get; set; }

        public virtual ICollection<ModelExtract> ModelExtracts { get; set; } = new HashSet<ModelExtract>();

        public virtual ModelSelection ModelSelection { get; set; }
    }

    public class ModelSelection
    {
        public int ID { get; set; }

        public virtual ICollection<ModelSelectionApplication> ModelSelectionApplications { get; set; } = new HashSet<ModelSelectionApplication>();
    }

    public class ReportCategory
    {
        public int ID { get; set; }

        public virtual ICollection<ReportType> ReportTypes { get; set; } = new HashSet<ReportType>();
    }

    public class ReportType
    {
        public int ID { get; set; }

        /// <summary>
        /// Nullable, so a report type may have no category; ReportCategory is its navigation.
        /// </summary>
        public int? Category { get; set; }

        public virtual ReportCategory ReportCategory { get; set; }
    }

    public class ReportTemplate
    {
        public int ID { get; set; }

        public virtual ICollection<Report> Reports { get; set; } = new HashSet<Report>();
    }

    /// <summary>
    /// The key columns carry the plain names, so the navigations end in 1.
    /// </summary>
    public class Report
    {
        public int ID { get; set; }

        /// <summary>
        /// Both nullable, so a report may have no extract or no template.
        /// </summary>
        public int? ModelExtract { get; set; }

        public int? ReportTemplate { get; set; }

        public virtual ModelExtract ModelExtract1 { get; set; }

        public virtual ReportTemplate ReportTemplate1 { get; set; }
    }

    public class XmlData
    {
        public int ID { get; set; }
    }
}
