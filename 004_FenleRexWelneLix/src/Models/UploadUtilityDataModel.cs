/*
 * Carries the inputs for an upload: a setup name, organisation, partner, agent and application
 * ids, up to two DataTables, sheet names and a file path. Flags mark multi-sheet and multi-dataset
 * uploads.
 */
using System;
using System.Web;
using System.Data;
namespace FenleRex.WelneLix.Models
{
    #region "UploadUtilityDataModel"

    public class UploadUtilityDataModel
    {

        public string SetupName { get; set; }
        public string AppendRecords { get; set; }
        public string ExtraUploadValues { get; set; }
        public string Org { get; set; }
        public DataTable dt { get; set; }
        public DataTable dt_1 { get; set; }
        public string[] SheetNames { get; set; }
        /// <summary>
        /// Defaults to "Sheet1" when not set.
        /// </summary>
        public string SheetName { get; set; } = "Sheet1";
        public bool MultiSheetsUpload { get; set; }
        public string filePath { get; set; }

        /// <summary>
        /// These ids are kept as strings rather than numbers.
        /// </summary>
        public string OrgId { get; set; }
        public string PartnerId { get; set; }
        public string AgentId { get; set; }
        public string ApplicationId { get; set; }
        public string SerialNo { get; set; }
        
        public bool MultiDataSetUpload { get; set; }

    }
    #endregion
}
