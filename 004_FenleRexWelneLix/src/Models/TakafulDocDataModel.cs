/*
 * Abstract base for takaful document records that holds identifiers shared by every document kind.
 * It derives four flags by comparing AppId with app ids in ProjectGlobalValues. Each subclass must
 * supply the document-number key, the field names for number and type, and the table name.
 */
using System.Web;

namespace FenleRex.WelneLix.Models
{
    public abstract class TakafulDocDataModel
    {
        public virtual int OrgId { get; set; }
        public virtual int BranchId { get; set; }
        public int AppId { get; set; }
        public int InsuredId { get; set; }
        public string PolicyNo { get; set; }
        public string DocumentNo { get; set; }
        public string DocumentType { get; set; }
        public string DocumentYear { get; set; }
        public string RecordType { get; set; }
        public string EventDate { get; set; }

        /// <summary>
        /// Each flag is a fresh comparison on every read; an AppId that matches none of the four
        /// ids leaves all four flags false.
        /// </summary>
        public bool IsGroupHealth => AppId == CalvoVio.ProjectGlobalValues.GHASAppId;
        public bool IsGroupLife => AppId == CalvoVio.ProjectGlobalValues.GroupLifeAppId;
        public bool IsGeneralTakaful => AppId == CalvoVio.ProjectGlobalValues.GeneralTakafulAppId;
        public bool IsIndividualTakaful => AppId == CalvoVio.ProjectGlobalValues.ILASAppId;
        public abstract string DocNoKey { get; }
        public abstract string DocNoFieldName { get; }
        public abstract string DocTypeFieldName { get; }
        public abstract string TableName { get; }

    }
}
