/*
 * Holds one support ticket and its latest update, with department, assignee, responsible person
 * and file paths. Every field is a string, including ids. It extends TakafulDocDataModel,
 * overriding the names the base class uses to find the ticket's table and number column.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.Ticket
{
    public class TicketModel : TakafulDocDataModel
    {
        /// <summary>
        /// Declared here as a string, separate from any organisation id the base class may carry.
        /// </summary>
        public string ORG_ID { get; set; }
        public string DOC_REFERENCE_KEY { get; set; }
        public string TICKET_ID { get; set; }
        public string TICKET_UPDATE_ID { get; set; }
        public string TICKET_TYPE_ID { get; set; }
        public string DOCUMENT_TYPE { get; set; }
        public string TICKET_SUB_TYPE_ID { get; set; }
        public string DEPT_ID { get; set; }
        public string SUB_TYP_FILE_PATH { get; set; }
        public string TICKET_FILE_PATH { get; set; }
        public string DOCUMENT_NO { get; set; }
        public string TICKET_ASSIGNEE { get; set; }
        public string OPERATION_MODE { get; set; }
        public string RESPONSIBLE_PERSON { get; set; }
        public string RESPONSIBLE_DEPT { get; set; }
        public string RESPONSIBLE_DEPT_DESC { get; set; }
        public string TKT_UPDATE_SUMMARY { get; set; }
        public string TKT_UPDATE_DESCRIPTION { get; set; }
        public string COMP_COMMENTS { get; set; }
        public string ISM_DEPARTMENT { get; set; }
        public string ISM { get; set; }
        public string PARTNER_ID { get; set; }
        public string PARTNER_BRANCH_ID { get; set; }
        public string COMP_UPLOAD_PATH { get; set; }


        public string TicketNumber { get; set; }
        public string TicketRefNo { get; set; }


        /// <summary>
        /// Unlike ClaimModel, the document-number key and the column name differ here: TICKET_NO as
        /// the key, TICKET_ID as the column.
        /// </summary>
        public override string DocNoKey { get { return "TICKET_NO"; } }
        public override string DocNoFieldName { get { return "TICKET_ID"; } }
        public override string TableName { get { return "TICKET_T"; } }
        public override string DocTypeFieldName { get { return string.Empty; } }
    }
}
