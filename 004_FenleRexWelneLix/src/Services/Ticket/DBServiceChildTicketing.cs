/*
 * Overrides the DBService BeforeSave, AfterSave and AfterUpdate hooks for child ticket records,
 * each given the record and an OracleCommand. Before the insert, a ticket number is generated and
 * then used to build a reference number, which is written back into TICKET_REF_NO. After the
 * insert, the sub type's handling defaults and the current user's partner and branch are copied
 * onto the TICKET_T row. A creation entry is also logged in HCM_TICKET_UPDATE_T, and start
 * notifications are sent for the linked document header. After an update, only the TICKET_T
 * defaults are reapplied.
 */
using System;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Ticket;
using FenleRex.WelneLix.Models.Travel;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Setups;

namespace FenleRex.WelneLix.Services.Ticket
{
    public class DBServiceChildTicketing : DBService
    {
        /// <summary>
        /// Key passed to NumberGenerationService.GetNewUniqueTicketNumber when the reference number
        /// is built.
        /// </summary>
        private const string refNoKey = "TICKET_REFERENCE";

        /// <summary>
        /// Only TICKET_REF_NO is written back to the record; the generated ticket number stays on
        /// the local model and serves as input to the reference number.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            var docObj = new TicketModel();
           
            // FillModel takes both of its org values from this int OrgId.
            docObj.OrgId = GetColumnValue(record, "ORG_ID").ToInt32();
            docObj.ORG_ID = GetColumnValue(record, "ORG_ID");
            docObj.DOCUMENT_NO = GetColumnValue(record, "DOCUMENT_NO");
            docObj.TICKET_ID = GetColumnValue(record, "TICKET_ID");

            // The ticket number must be generated first, because GetTicketUniqueNo reads
            // docObj.TicketNumber; swapping these two lines would pass an unset number.
            docObj.TicketNumber = GetNewTicketNo(docObj, command);
            docObj.TicketRefNo = GetTicketUniqueNo(docObj, refNoKey);
            System.Console.Write(docObj);

            SetColumnValue(record, "TICKET_REF_NO", docObj.TicketRefNo);
            
        }

        /// <summary>
        /// Steps run in a fixed order on one command: sub type defaults, header lookup, TICKET_T
        /// update, log insert, and notifications last.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {               
          string orgId = GetColumnValue(record, "ORG_ID");
          string ticketTypeId = GetColumnValue(record, "TICKET_TYPE");
          string ticketSubTypeId = GetColumnValue(record, "TICKET_SUB_TYPE");          
          TicketModel ticketModel = new TicketModel();
          ticketModel = GetTicketSubTypeRow(orgId, ticketTypeId, ticketSubTypeId);
          // Convert.ToInt32 returns 0 for a null ORG_ID and throws FormatException for non-numeric
          // text.
          ticketModel.OrgId = System.Convert.ToInt32(orgId);
            
            
          ticketModel.TICKET_ID = GetColumnValue(record, "TICKET_ID");
          ticketModel.DOCUMENT_NO = GetColumnValue(record, "DOCUMENT_NO");
          ticketModel.DOCUMENT_TYPE = GetColumnValue(record, "DOCUMENT_TYPE");
          ticketModel.ORG_ID = GetColumnValue(record, "ORG_ID");
          // The master reference is the part of DOCUMENT_NO before the first hyphen, so "T100-2"
          // gives "T100"; with no hyphen the whole number is used. DOCUMENT_NO must not be null
          // here, since Contains is called on it.
          string docNo = ticketModel.DOCUMENT_NO;
          if (ticketModel.DOCUMENT_NO.Contains("-"))
            docNo = ticketModel.DOCUMENT_NO.Substring(0, ticketModel.DOCUMENT_NO.IndexOf('-'));
          OracleParameter[] parameters = new OracleParameter[] {
              new OracleParameter("ORG_ID", orgId),
              new OracleParameter("MASTER_REF_NO", docNo)
          };
          // Finds the first issue of that master document with no endorsement and uses only the
          // first returned row; if none matches, DOC_REFERENCE_KEY is not set here.
          String sql = "select DOC_REFERENCE_KEY from IL_DOC_HEADER_T where ORG_ID=:ORG_ID and MASTER_REF_NO=:MASTER_REF_NO and ISSUE_COUNT = 1 and ENDORSEMENT_NO = 0 ";          
          DataTable dt = DB.ExecuteQuery(sql, parameters);
          if (dt.Rows.Count > 0)
          {
            ticketModel.DOC_REFERENCE_KEY = dt.Rows[0][0].ToString();
          }
          DocumentHeaderModelILAS ilDocHeaderModel = new DocumentHeaderModelILAS();
          // The loaded header is used only by the messaging call at the end.
          ilDocHeaderModel = DocHeaderUtilityILAS.GetDocObj(ticketModel.DOC_REFERENCE_KEY, "O", ticketModel.DOCUMENT_TYPE, command, false, true, false, false);
          UpdateTicketTable(ticketModel, command);
          // Writes the creation log entry; AfterUpdate does not call this.
          InsertUpdate(ticketModel, command);
          DocMessagingService.SendTicketStartSMSAndEmail(ilDocHeaderModel, command);

        }

        /// <summary>
        /// Unlike AfterSave, this sets neither OrgId nor DOC_REFERENCE_KEY and sends no messages;
        /// it only reapplies sub type and partner values to TICKET_T.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
          string orgId = GetColumnValue(record, "ORG_ID");
          string ticketTypeId = GetColumnValue(record, "TICKET_TYPE");
          string ticketSubTypeId = GetColumnValue(record, "TICKET_SUB_TYPE");          
          TicketModel ticketModel = new TicketModel();
          ticketModel = GetTicketSubTypeRow(orgId, ticketTypeId, ticketSubTypeId);           
          ticketModel.TICKET_ID = GetColumnValue(record, "TICKET_ID");
          ticketModel.DOCUMENT_NO = GetColumnValue(record, "DOCUMENT_NO");
          UpdateTicketTable(ticketModel, command);
        }

        /// <summary>
        /// Builds a TicketModel from two reads: the sub type's defaults and the current user's
        /// partner and branch. ORG_ID, TICKET_TYPE_ID and TICKET_SUB_TYPE_ID are set from the
        /// arguments whether or not any row matched, and UpdateTicketTable needs all three for its
        /// WHERE clause.
        /// </summary>
        public TicketModel GetTicketSubTypeRow(string orgId, string ticketTypeId, string ticketSubTypeId)
        {
            TicketModel ticketModel = new TicketModel();
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", orgId),
                new OracleParameter("TICKET_TYPE_ID", ticketTypeId),
                new OracleParameter("TICKET_SUB_TYPE_ID", ticketSubTypeId)
            };
            String query = "select * from TICKET_SUB_TYPE_T where ORG_ID=:ORG_ID and TICKET_TYPE_ID=:TICKET_TYPE_ID and TICKET_SUB_TYPE_ID=:TICKET_SUB_TYPE_ID ";
            
            DataTable dt = DB.ExecuteQuery(query, parameters);
            if(dt.Rows.Count > 0)
            {
                // Each matching row overwrites the previous one, so with several rows the last one
                // wins; with none, these fields keep TicketModel's defaults.
                foreach (DataRow row in dt.Rows)
                {
                    ticketModel.OPERATION_MODE = row["OPERATION_MODE"].ToString();
                    ticketModel.RESPONSIBLE_PERSON = row["RESPONSIBLE_PERSON"].ToString();
                    ticketModel.RESPONSIBLE_DEPT = row["RESPONSIBLE_DEPT"].ToString();                    
                    ticketModel.ISM_DEPARTMENT = row["DEPT_ID"].ToString();
                    ticketModel.ISM = row["ISM_CODE"].ToString();
                   
                }                
            }

            OracleParameter[] userParameters = new OracleParameter[] {
                new OracleParameter("USERNAME", UserGlobals.GetUserName())
            };
            // The left outer joins keep the agent row even when it has no partner or branch; those
            // missing values come back as DBNull, whose ToString gives an empty string.
            query = "select partner.IS_PARTNER,partner.PARTNER_ID,partnerBranch.PARTNER_BRANCH_ID from AM_AGENT_T agent " +
                    " left outer join AM_AGENT_PARTNER_T apentP " +
                    "on(agent.ORG_ID= apentP.ORG_ID AND agent.AGENT_ID= apentP.AGENT_ID) " +
                    "LEFT OUTER JOIN  AM_PARTNER_T partner " +
                    "on(apentP.ORG_ID= partner.ORG_ID AND apentP.PARTNER_ID= partner.PARTNER_ID) " +
                    "LEFT OUTER JOIN  AM_PARTNER_BRANCHES_T partnerBranch " +
                    "on(partner.ORG_ID= partnerBranch.ORG_ID AND partner.PARTNER_ID= partnerBranch.PARTNER_ID) " +
                    " WHERE AGENT.USERNAME = :USERNAME ";

            dt = DB.ExecuteQuery(query, userParameters);
            if (dt.Rows.Count > 0)
            {
                // A partner with several branches yields several rows, and the branch from the
                // last row is kept.
                foreach (DataRow row in dt.Rows)
                {
                    ticketModel.PARTNER_ID = row["PARTNER_ID"].ToString();
                    ticketModel.PARTNER_BRANCH_ID = row["PARTNER_BRANCH_ID"].ToString();

                }
            }
            ticketModel.ORG_ID = orgId;
            ticketModel.TICKET_TYPE_ID = ticketTypeId;
            ticketModel.TICKET_SUB_TYPE_ID = ticketSubTypeId;            
            return ticketModel;
        }

        /// <summary>
        /// Values are inlined as quoted literals after EscapeSql, and a null field becomes '',
        /// which Oracle stores as NULL. The WHERE clause needs all five keys to match, so a model
        /// missing any of them updates no rows.
        /// </summary>
        public void UpdateTicketTable(TicketModel model, OracleCommand command)
        {
          String sql = "update TICKET_T set PARTNER_ID='" + EscapeSql(model.PARTNER_ID) + "' , PARTNER_BRANCH_ID='" + EscapeSql(model.PARTNER_BRANCH_ID) + "', RESPONSIBLE_PERSON='" + EscapeSql(model.RESPONSIBLE_PERSON) + "' , RESPONSIBLE_DEPT='" + EscapeSql(model.RESPONSIBLE_DEPT) + "' , OPERATION_MODE='" + EscapeSql(model.OPERATION_MODE) + "' ,ISM_DEPARTMENT='" + EscapeSql(model.ISM_DEPARTMENT) + "' ,ISM='" + EscapeSql(model.ISM) +"' ";
          sql = sql + " where ORG_ID='" + EscapeSql(model.ORG_ID) + "' and TICKET_TYPE='" + EscapeSql(model.TICKET_TYPE_ID) + "' and TICKET_SUB_TYPE='" + EscapeSql(model.TICKET_SUB_TYPE_ID) + "' and TICKET_ID='" + EscapeSql(model.TICKET_ID) + "' and DOCUMENT_NO='" + EscapeSql(model.DOCUMENT_NO) +"' ";
          
          DB.ExecuteDML(sql, command);
        }

        public void InsertUpdate(TicketModel model, OracleCommand command)
        {
          StringBuilder insertQuery_HCM_TICKET_UPDATE_T = new StringBuilder("INSERT INTO HCM_TICKET_UPDATE_T(ORG_ID,TICKET_ID,DOCUMENT_NO,TICKET_UPDATE_ID,TKT_UPDATE_SUMMARY,ISM_DEPARTMENT,ISM,CREATED_BY,CREATION_DATE) VALUES(");
          insertQuery_HCM_TICKET_UPDATE_T.Append("'").Append(model.OrgId).Append("',");
          insertQuery_HCM_TICKET_UPDATE_T.Append("'").Append(EscapeSql(model.TICKET_ID)).Append("',");
          insertQuery_HCM_TICKET_UPDATE_T.Append("'").Append(EscapeSql(model.DOCUMENT_NO)).Append("',");
          // TICKET_UPDATE_ID is always '1' and the summary is fixed text, since this entry only
          // records creation.
          insertQuery_HCM_TICKET_UPDATE_T.Append("'1',");
          insertQuery_HCM_TICKET_UPDATE_T.Append("'Ticket Created',");
          insertQuery_HCM_TICKET_UPDATE_T.Append("'").Append(EscapeSql(model.ISM_DEPARTMENT)).Append("',");
          insertQuery_HCM_TICKET_UPDATE_T.Append("'").Append(EscapeSql(model.ISM)).Append("',");
          // CREATED_BY comes from the current HTTP request's user, so HttpContext.Current must be
          // set when this runs.
          insertQuery_HCM_TICKET_UPDATE_T.Append("'").Append(EscapeSql(System.Web.HttpContext.Current.User.Identity.Name)).Append("',");
          insertQuery_HCM_TICKET_UPDATE_T.Append("SYSDATE");
          insertQuery_HCM_TICKET_UPDATE_T.Append(")");
          DB.ExecuteDML(insertQuery_HCM_TICKET_UPDATE_T.ToString(), command);
        }

        /// <summary>
        /// Both number helpers hand the four-column posting model from FillModel to
        /// NumberGenerationService; only this one also passes the command.
        /// </summary>
        public static string GetNewTicketNo(TicketModel model, OracleCommand command)
        {
          PostingDataModel pModel = new PostingDataModel();
          FillModel(pModel, model);          
          string ticketNumber = NumberGenerationService.GetNewNumber(model, pModel, command);
          return ticketNumber;
        }
        public static string GetTicketUniqueNo(TicketModel model, string key)
        {
          PostingDataModel pModel = new PostingDataModel();
          FillModel(pModel, model);          
          string ticketRefNo = NumberGenerationService.GetNewUniqueTicketNumber(model, pModel, key, model.TicketNumber);
          return ticketRefNo;
        }

        public static void FillModel(PostingDataModel model, TicketModel DocObj)
        {
          // COLS and VALS are parallel arrays, with VALS[i] holding the value for COLS[i]. ORG_ID
          // and OrgId carry the same value, so either name resolves to it.
          String[] str = { "ORG_ID", "OrgId", "TICKET_ID", "DOCUMENT_NO" };
          String[] str2 = new String[str.Length];
          str2[0] = DocObj.OrgId.ToString() ?? "";
          str2[1] = DocObj.OrgId.ToString() ?? "";
          str2[2] = DocObj.TICKET_ID;
          str2[3] = DocObj.DOCUMENT_NO;
    
          model.COLS = str;
          model.VALS = str2;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; for example,
        /// it's becomes it''s. Null stays null and concatenates as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
          return value == null ? null : value.Replace("'", "''");
        }

    }
}
