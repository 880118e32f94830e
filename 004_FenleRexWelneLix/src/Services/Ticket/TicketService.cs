/*
 * Serves a ticketing screen backed by Oracle. It builds SQL text for lookups of ticket types,
 * subtypes, departments, ISM mappings, agents and policy documents, runs it through
 * DB.ExecuteQuery and returns DataTables. Writes go through a TransactionHandler delegate that
 * receives the OracleCommand. Most caller-supplied strings pass through SqlText, SqlLiteral or
 * SqlList so that embedded single quotes are doubled before concatenation. GetTicketLookUp and
 * GetTicketsForManagerDashboard post-process their rows in C#, using GetHolidays, AddBusinessDays,
 * IsWorkDay, IsHoliday and the day-difference helpers to compute a due date and overdue days that
 * skip weekends and listed holidays. Ticket updates are numbered per organisation, ticket and
 * document by GetMaxTicketUpdateId, and the lookups always treat the update with the highest
 * number as the latest.
 */
using System;
using System.Web;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;


using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.Ticket
{
    /// <summary>
    /// Holds no fields. Each call builds its own SQL and, for writes, its own TransactionHandler,
    /// so calls share no state through the instance.
    /// </summary>
    public class TicketService
    {
        /// <summary>
        /// Lists who tickets of each subtype go to. In operation mode 'S' this is the subtype's
        /// responsible person; in any other mode it is the name of its responsible department,
        /// which is null when no department row matches. DISTINCT collapses subtypes that share an
        /// assignee into one row.
        /// </summary>
        public DataTable GetAssignedTo(FenleRex.WelneLix.Models.CommonParamsDataModel model)
        {
            string SelectQry = @"SELECT DISTINCT
                                CASE
                                    WHEN TST.operation_mode = 'S' THEN TST.responsible_person

                                    ELSE(TRD.DEPT_NAME) END AS assigned_to
                                FROM

                                    TICKET_SUB_TYPE_T TST
                                LEFT OUTER JOIN TKT_RESPONSIBLE_DEPT_T TRD ON
                                    (TST.ORG_ID = TRD.ORG_ID
                                    AND TST.responsible_dept = TRD.DEPT_ID) where TST.ORG_ID= '" + model.OrgId.ToString() + "'";

            return DB.ExecuteQuery(SelectQry);
        }
        /// <summary>
        /// Returns the distinct CREATED_BY values of the organisation's ticket subtypes, one row
        /// per creator.
        /// </summary>
        public DataTable GetAssignedBy(FenleRex.WelneLix.Models.CommonParamsDataModel model)
        {
            string SelectQry = @" SELECT DISTINCT  TST.CREATED_BY FROM TICKET_SUB_TYPE_T TST where TST.ORG_ID= '" + model.OrgId.ToString() + "' ";

            return DB.ExecuteQuery(SelectQry);
        }



        /// <summary>
        /// Finds the departments that the reassignment mapping names in its ISM column for one
        /// ticket type and subtype. Because of the left join, a mapping whose ISM matches no
        /// department still yields a row, with a null id and name.
        /// </summary>
        public DataTable GetISMDepartmentMapping(string orgId,string ticketType,string TicketSubType)
        {
            string SelectQry = @"select distinct b.dept_id,b.dept_name from TICKET_REASSIGN_ISM_MAPP_T a 
            left join TKT_RESPONSIBLE_DEPT_T b on (a.org_id=b.org_id and b.dept_id=a.ism)
            where a.org_id=" + SqlLiteral(orgId) + " and a.ticket_type_id=" + SqlLiteral(ticketType) + " and a.ticket_sub_type_id= " + SqlLiteral(TicketSubType);

            return DB.ExecuteQuery(SelectQry);
        }
        /// <summary>
        /// Narrows the same mapping to one department. It adds the ISM code and description from
        /// TKT_RESP_DEPT_ISM_T, matched on organisation, department and the mapping's own ISM_CODE,
        /// and returns every mapping column as well.
        /// </summary>
        public DataTable GetISMReassignMapping(string orgId, string ticketType, string TicketSubType,string DepartmentId)
        {
            string SelectQry = @"select distinct c.ism_code,c.ism_desc,a.* from TICKET_REASSIGN_ISM_MAPP_T a 
         left join TKT_RESPONSIBLE_DEPT_T b on (a.org_id=b.org_id and b.dept_id=a.ism)
            left join TKT_RESP_DEPT_ISM_T c on (b.org_id=c.org_id and b.dept_id=c.dept_id and a.ism_code=c.ism_code)
            where a.org_id=" + SqlLiteral(orgId) + " and a.ticket_type_id=" + SqlLiteral(ticketType) + " and a.ticket_sub_type_id=" + SqlLiteral(TicketSubType) + " and a.ism=" + SqlLiteral(DepartmentId);

            return DB.ExecuteQuery(SelectQry);
        }
        /// <summary>
        /// Lists policy reference numbers with their document keys for the organisation. OrgId is
        /// inserted without quotes, so it must render as a plain number.
        /// </summary>
        public DataTable GetPolicies(FenleRex.WelneLix.Models.CommonParamsDataModel model)
        {
            string SelectQry = @"SELECT DISTINCT DOC_REFERENCE_NO POLICYNUMBER,DOC_REFERENCE_KEY FROM il_doc_header_t WHERE org_Id =" + model.OrgId.ToString() + "";

            return DB.ExecuteQuery(SelectQry);
        }

        /// <summary>
        /// Returns the organisation's tax setups from the HCM schema as TAX_ID and TAX_NAME pairs.
        /// </summary>
        public DataTable GetTaxYears(FenleRex.WelneLix.Models.CommonParamsDataModel model)
        {
            string SelectQry = @"SELECT DISTINCT TAX_ID, TAX_NAME FROM HCM.CUST_TAX_SETUP_T WHERE Org_Id =" + model.OrgId.ToString() + "";

            return DB.ExecuteQuery(SelectQry);
        }

        /// <summary>
        /// Fetches every column of one tax setup, matching model.TaxYear against TAX_ID.
        /// </summary>
        public DataTable GetTaxYear(FenleRex.WelneLix.Models.CommonParamsDataModel model)
        {
            string SelectQry = @"SELECT DISTINCT * FROM HCM.CUST_TAX_SETUP_T WHERE Org_Id =" + model.OrgId.ToString() + " and TAX_ID = " + SqlLiteral(model.TaxYear);

            return DB.ExecuteQuery(SelectQry);
        }

        /// <summary>
        /// Returns the organisation's ticket types sorted by title. The ORDER BY sits at the end of
        /// the Where string, so any condition appended later would land after it.
        /// </summary>
        public DataTable GetTicketType(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string Table = " TICKET_TYPE_T  ";
            string Where = " Where ORG_ID=" + SqlLiteral(model.ORG_ID) + "   ORDER BY TICKET_TYPE_TITLE ASC";
            string Column = "TICKET_TYPE_TITLE,TICKET_TYPE_ID ";

            // The Table, Where and Column strings carry their own padding, and the builder adds
            // only " from " and one space between the parts, so keep those spaces.
            string SelectStatement = new StringBuilder("select ").Append(Column).Append(" from ").Append(Table).Append(" ").Append(Where).ToString();

            return DB.ExecuteQuery(SelectStatement);
        }


        /// <summary>
        /// Returns the member rows of one department from TKT_RESP_DEPT_PERS_T, keyed by
        /// organisation and department.
        /// </summary>
        public DataTable GetDepartmentUsers(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string SelectQry = @"SELECT * FROM TKT_RESP_DEPT_PERS_T ";
            SelectQry = SelectQry + @"where org_id=" + SqlLiteral(model.ORG_ID) + " AND DEPT_ID=" + SqlLiteral(model.DEPT_ID) + " ";

            return DB.ExecuteQuery(SelectQry);
        }
        /// <summary>
        /// Looks up tickets by exact document number within the organisation and returns every
        /// ticket that carries that number.
        /// </summary>
        public DataTable GetTicket(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string SelectQry = "select TICKET_ID,TICKET_DETAIL from TICKET_T WHERE DOCUMENT_NO='" + SqlText(model.DOCUMENT_NO) + "' and org_id=" + SqlLiteral(model.ORG_ID) + "";

            return DB.ExecuteQuery(SelectQry);
        }

        /// <summary>
        /// Returns the subtypes of one ticket type as id and title pairs, sorted by subtitle.
        /// </summary>
        public DataTable GetTicketSubType(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string Table = " TICKET_SUB_TYPE_T  ";
            string Where = " Where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and TICKET_TYPE_ID=" + SqlLiteral(model.TICKET_TYPE_ID) + "  ORDER BY TICKET_SUB_TITLE ASC";
            string Column = "TICKET_SUB_TYPE_ID,TICKET_SUB_TITLE ";

            string SelectStatement = new StringBuilder("select ").Append(Column).Append(" from ").Append(Table).Append(" ").Append(Where).ToString();

            return DB.ExecuteQuery(SelectStatement);
        }


        /// <summary>
        /// Returns the organisation's responsible departments sorted by name.
        /// </summary>
        public DataTable GetResponsibleDepartments(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string Table = " TKT_RESPONSIBLE_DEPT_T  ";
            string Where = " Where ORG_ID=" + SqlLiteral(model.ORG_ID) + "  ORDER BY DEPT_NAME ASC";
            string Column = "DEPT_ID,DEPT_NAME ";

            string SelectStatement = new StringBuilder("select ").Append(Column).Append(" from ").Append(Table).Append(" ").Append(Where).ToString();

            return DB.ExecuteQuery(SelectStatement);
        }
        /// <summary>
        /// Returns the same membership rows as GetDepartmentUsers, but takes the organisation and
        /// department keys as plain strings.
        /// </summary>
        public DataTable GetDepartmentTeamMembers(string ORG_ID, string APP_ID, string DEPARTMENT_ID)
        {
            string Query = "select * from TKT_RESP_DEPT_PERS_T where ORG_ID=" + SqlLiteral(ORG_ID) + " AND DEPT_ID=" + SqlLiteral(DEPARTMENT_ID) + "";
            return DB.ExecuteQuery(Query);
        }
        /// <summary>
        /// Returns every reassignment mapping row for a ticket type and subtype. Each row carries
        /// the department name and an ISM label built as the code, a space, then the description.
        /// Missing department or ISM rows leave those joined columns null.
        /// </summary>
        public DataTable CustomQueryISMReassignmapping(string ORG_ID, string TicketTypeId, string TicketSubTypeId)
        {
            string Query = @"SELECT A.*,B.DEPT_NAME,C.ISM_CODE||' '||C.ISM_DESC as ism_desc FROM TICKET_REASSIGN_ISM_MAPP_T A
        LEFT JOIN TKT_RESPONSIBLE_DEPT_T B ON(A.ORG_ID = B.ORG_ID AND A.ISM = B.DEPT_ID)
        LEFT JOIN TKT_RESP_DEPT_ISM_T C ON(A.ORG_ID = C.ORG_ID AND B.DEPT_ID = C.DEPT_ID AND A.ISM_CODE = C.ISM_CODE)
        WHERE A.ORG_ID =" + SqlLiteral(ORG_ID) + " AND A.TICKET_TYPE_ID =" + SqlLiteral(TicketTypeId) + " AND A.TICKET_SUB_TYPE_ID = " + SqlLiteral(TicketSubTypeId);
            return DB.ExecuteQuery(Query);
        }

        /// <summary>
        /// Returns the ISM entries of one department. ISM_DESC is rebuilt as "code - description",
        /// so code 7 with description "Claims" reads "7 - Claims".
        /// </summary>
        public DataTable GetISM(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string Table = " TKT_RESP_DEPT_ISM_T  ";
            string Where = " Where ORG_ID=" + SqlLiteral(model.ORG_ID) + " AND DEPT_ID=" + SqlLiteral(model.DEPT_ID) + " ORDER BY ISM_DESC ASC";
            string Column = " ISM_CODE,ISM_CODE|| ' - '||  ISM_DESC AS ISM_DESC ";

            string SelectStatement = new StringBuilder("select ").Append(Column).Append(" from ").Append(Table).Append(" ").Append(Where).ToString();

            return DB.ExecuteQuery(SelectStatement);
        }

        /// <summary>
        /// Resolves a subtype's operation mode code to its description. TICKET_SUB_TYPE_T is joined
        /// to the general parameter header and detail tables. The header must be the 'OPERATION
        /// MODE' setup of the application in ProjectGlobalValues.GlobalParameterAppId, and the
        /// detail row must be active with an ABBREVIATION equal to the subtype's OPERATION_MODE. If
        /// the detail row is inactive or missing, the table comes back empty.
        /// </summary>
        public DataTable GetOperationMode(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            // These are comma joins, so their join conditions live in the Where string. Dropping
            // any of the first conditions turns the query into a cross product.
            string Table = " TICKET_SUB_TYPE_T TS,GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c  ";
            string Where = " Where TS.ORG_ID=b.ORG_ID AND TS.OPERATION_MODE = c.ABBREVIATION and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
            Where = Where + @" AND TS.ORG_ID=" + SqlLiteral(model.ORG_ID) + " AND TS.TICKET_SUB_TYPE_ID=" + SqlLiteral(model.TICKET_SUB_TYPE_ID) + " AND TS.TICKET_TYPE_ID=" + SqlLiteral(model.TICKET_TYPE_ID) + " ";
            Where = Where + @" and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId + "' and b.ORG_ID=" + SqlLiteral(model.ORG_ID) + " and b.SETUP_NAME='OPERATION MODE' and c.ACTIVE='Y' ";
            string Column = " c.ABBREVIATION AS OPERATION_MODE, c.DESCRIPTION AS OPERATION_MODE_DESC ";

            string SelectStatement = new StringBuilder("select ").Append(Column).Append(" from ").Append(Table).Append(" ").Append(Where).ToString();


            return DB.ExecuteQuery(SelectStatement);
        }

        /// <summary>
        /// Returns every row of TKT_RESPONSIBLE_PERSON_T.
        /// </summary>
        public DataTable GetResponsiblePersons(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string SelectQry = @"select * from TKT_RESPONSIBLE_PERSON_T a ";

            return DB.ExecuteQuery(SelectQry);
        }
        /// <summary>
        /// Lists the partners linked to agent a in organisation o, with each partner's IS_PARTNER
        /// flag and branch ids. The left join keeps a partner with no branch rows as one row with a
        /// null BRANCH_ID; a partner with several branches yields one row per branch. The inner
        /// join drops links whose partner row is missing.
        /// </summary>
        public DataTable GetAgentPartner(string o, string a)
        {
            string SelectQry = @"select a.PARTNER_ID,b.BRANCH_ID,p.IS_PARTNER from AM_AGENT_PARTNER_T a left join AM_AGENT_PARTNER_BRANCHES_T b ON a.ORG_ID = b.ORG_ID AND a.AGENT_ID = b.AGENT_ID and a.PARTNER_ID = b.PARTNER_ID INNER join AM_PARTNER_T p on a.ORG_ID=p.ORG_ID AND a.PARTNER_ID=p.PARTNER_ID  where a.org_id = " + SqlLiteral(o) + " and a.agent_id = " + SqlLiteral(a);

            return DB.ExecuteQuery(SelectQry);
        }

        /// <summary>
        /// Stores a file path as the attachment link of one ticket subtype. The UPDATE runs inside
        /// the delegate, so it uses the OracleCommand that ExecuteTransaction supplies rather than
        /// a command of its own.
        /// </summary>
        public void SaveTicketSubtypeFilePath(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            TransactionHandler zealTxnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                string sql = "Update TICKET_SUB_TYPE_T  ";
                sql = sql + " set ATTACHMENT_LINK='" + SqlText(model.SUB_TYP_FILE_PATH) + "'";
                sql = sql + " where org_id=" + SqlLiteral(model.ORG_ID) + " and TICKET_TYPE_ID=" + SqlLiteral(model.TICKET_TYPE_ID) + " AND TICKET_SUB_TYPE_ID=" + SqlLiteral(model.TICKET_SUB_TYPE_ID) + " ";

                FenleRex.DordaTia.Utils.DB.ExecuteDML(sql, command);
            });
            // Nothing touches the database until this call runs the body.
            zealTxnHandler.ExecuteTransaction(body);

        }

        /// <summary>
        /// Searches tickets for the lookup screen and adds due-date and overdue columns computed in
        /// C#. First it reads the current user's agent row to decide whether the partner and
        /// subordinate filters apply. Then it joins each ticket to its policy or quotation header,
        /// client details, the latest history entry for the header's status and the latest ticket
        /// update, and applies the optional filters. Finally it walks the rows to fill
        /// TICKET_END_DATE and EXCEED_DAYS using the organisation's holidays.
        /// </summary>
        public DataTable GetTicketLookUp(string ORG_ID, string TICKET_TYPE, string TICKET_SUB_TYPE, string DOCUMENT_NO, string TICKET_ID, string SubOrdindates, string CNIC, string Email, string CellNumber)
        {

            // Only the first row of this result is read below. An empty table means the user is
            // not an agent, and then neither the partner filter nor the subordinate filter is
            // added.
            string SelectQry = @"select DISTINCT a.AGENT_ID,a.AGENT_NAME,p.IS_PARTNER from AM_AGENT_T a LEFT JOIN AM_AGENT_PARTNER_T ap on a.ORG_ID=ap.ORG_ID AND a.AGENT_ID=ap.AGENT_ID  LEFT join AM_PARTNER_T p on a.ORG_ID=p.ORG_ID AND p.PARTNER_ID=ap.PARTNER_ID where a.ORG_ID=" + SqlLiteral(ORG_ID) + " and a.USERNAME='" + UserGlobals.GetUserName() + "'";
            DataTable dt = DB.ExecuteQuery(SelectQry);

            StringBuilder FromTable = new StringBuilder("TICKET_T a  ");
            FromTable.Append(" left outer join TICKET_TYPE_T b on (a.ORG_ID = b.ORG_ID and a.TICKET_TYPE = b.TICKET_TYPE_ID) ");
            FromTable.Append(" left outer join TICKET_SUB_TYPE_T c on (a.ORG_ID = c.ORG_ID and b.TICKET_TYPE_ID = c.TICKET_TYPE_ID and a.TICKET_SUB_TYPE=c.TICKET_SUB_TYPE_ID ) ");
            FromTable.Append(" left join TKT_RESPONSIBLE_DEPT_T d on a.ORG_ID=D.ORG_ID AND A.RESPONSIBLE_DEPT=D.DEPT_ID  ");
            // A header is joined only when it matches the ticket's document type, branch '14',
            // endorsement 0, record type 'O' and takaful type 'D'. Quotations count only while
            // they are not posted as policies. A ticket without such a header keeps null IL
            // columns, and any email, mobile or CNIC filter then excludes it.
            FromTable.Append(" left join IL_DOC_HEADER_T IL ON (IL.ORG_ID=A.ORG_ID AND IL.APPLICATION_ID=A.APPLICATION_ID and il.branch_id='14'  and ((NVL(IL.POLICY_POSTED,'N')<>'Y' AND IL.DOCUMENT_TYPE='Q') OR IL.DOCUMENT_TYPE='P') and  a.DOCUMENT_NO=IL.DOC_REFERENCE_NO and IL.ENDORSEMENT_NO=0 and IL.record_type='O' AND IL.TAKAFUL_TYPE='D' AND IL.DOCUMENT_TYPE=A.DOCUMENT_TYPE) ");
            // Client personal info and contact rows must match the header on every key column, and
            // only contact rows of entry type 'CL' are joined.
            FromTable.Append(" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T pers ON (pers.ORG_ID=IL.ORG_ID AND pers.BRANCH_ID=IL.BRANCH_ID AND IL.MAIN_PRODUCT_CODE=pers.MAIN_PRODUCT_CODE AND IL.SUB_PRODUCT_CODE=pers.SUB_PRODUCT_CODE AND IL.TAKAFUL_TYPE = pers.TAKAFUL_TYPE AND IL.DOCUMENT_TYPE = pers.DOCUMENT_TYPE AND IL.DOCUMENT_NO = pers.DOCUMENT_NO AND IL.RECORD_TYPE = pers.RECORD_TYPE AND IL.DOCUMENT_YEAR = pers.DOCUMENT_YEAR AND IL.ISSUE_COUNT = pers.ISSUE_COUNT AND IL.ENDORSEMENT_NO = pers.ENDORSEMENT_NO AND IL.APPLICATION_ID = pers.APPLICATION_ID AND il.CLIENT_CODE = pers.CLIENT_CODE) ");
            FromTable.Append(" LEFT JOIN IL_DOC_CONTACT_T contact ON (contact.ORG_ID=IL.ORG_ID AND contact.BRANCH_ID=IL.BRANCH_ID AND IL.MAIN_PRODUCT_CODE=contact.MAIN_PRODUCT_CODE AND IL.SUB_PRODUCT_CODE=contact.SUB_PRODUCT_CODE AND  IL.TAKAFUL_TYPE = contact.TAKAFUL_TYPE AND IL.DOCUMENT_TYPE = contact.DOCUMENT_TYPE AND IL.DOCUMENT_NO = contact.DOCUMENT_NO AND IL.RECORD_TYPE = contact.RECORD_TYPE AND IL.DOCUMENT_YEAR = contact.DOCUMENT_YEAR AND IL.ISSUE_COUNT = contact.ISSUE_COUNT AND IL.ENDORSEMENT_NO = contact.ENDORSEMENT_NO AND IL.APPLICATION_ID = contact.APPLICATION_ID AND IL.CLIENT_CODE = contact.CLIENT_CODE AND contact.ENTRY_TYPE = 'CL')");
            FromTable.Append(" left join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and IL.CLIENT_CODE = f.CLIENT_CODE) ");
            FromTable.Append(" left outer join IL_DOC_STATUS_SETUP_T sts on (il.ORG_ID = sts.ORG_ID and il.UNDWT_STATUS = sts.STATUS_CODE) ");
            FromTable.Append(" left outer join il_decision_setup_t dcs ON ( a.org_id = dcs.org_id AND il.undwt_decision = dcs.decision_code ) ");
            // Picks the history row with the highest serial number among rows that share the
            // header's keys and status. The row must also match the header's current status and
            // decision through sts and dcs. When no history row qualifies, SERIAL_NO and
            // STATUS_CODE stay null.
            FromTable.Append(@" left join IL_DOC_HISTORY_T h on il.org_id=h.org_id and il.branch_id=h.branch_id and il.main_product_code=h.main_product_code and il.sub_product_code=h.sub_product_code and il.takaful_type=h.takaful_type and il.document_type=h.document_type and il.document_no=h.document_no and il.record_type=h.record_type and il.document_year=h.document_year and il.issue_count=h.issue_count and il.endorsement_no=h.endorsement_no and il.application_id=h.application_id and h.STATUS_CODE = sts.STATUS_CODE and h.DECISION_CODE = dcs.DECISION_CODE 
                 and h.serial_no=(select max(h2.serial_no) from IL_DOC_HISTORY_T h2 where h2.org_id=h.org_id and h2.branch_id=h.branch_id and h2.main_product_code=h.main_product_code and 
h2.sub_product_code=h.sub_product_code and h2.takaful_type=h.takaful_type and h2.document_type=h.document_type and
h2.document_no=h.document_no and h2.record_type=h.record_type and h2.document_year=h.document_year and h2.issue_count=h.issue_count
and h2.endorsement_no=h.endorsement_no and h2.application_id=h.application_id and h.STATUS_CODE = h2.STATUS_CODE )");
            FromTable.Append(" left join TK_BRANCH_SETUP_T BR ON A.ORG_ID=BR.ORG_ID AND IL.BRANCH_ID=BR.BRANCH_ID ");
            FromTable.Append(" left join HCM_TICKET_UPDATE_T TH ON TH.ORG_ID=a.ORG_ID AND TH.TICKET_ID=a.TICKET_ID ");
            // Joins only the newest ticket update. NVL turns an absent maximum into 0, which
            // matches no row because AddTicketUpdate numbers updates from 1, so tickets without
            // updates show null LAST_ATTENDED columns.
            FromTable.Append(" AND TH.DOCUMENT_NO = a.DOCUMENT_NO  and th.TICKET_UPDATE_ID = (select " + DBSyntax.NVL + "(max(TICKET_UPDATE_ID), 0) from HCM_TICKET_UPDATE_T where ORG_ID = a.ORG_ID AND TICKET_ID = a.TICKET_ID");
            FromTable.Append(" AND DOCUMENT_NO = a.DOCUMENT_NO)");

            // ORG_ID is always filtered. Each optional filter below is added only when its
            // argument is non-empty, and its text is quote-doubled by SqlText.
            StringBuilder WhereClause = new StringBuilder(" WHERE a.ORG_ID=").Append(SqlLiteral(ORG_ID)).Append(" ");

            if (!string.IsNullOrEmpty(TICKET_TYPE))
                WhereClause.Append(" and a.TICKET_TYPE='").Append(SqlText(TICKET_TYPE)).Append("' ");
            if (!string.IsNullOrEmpty(TICKET_SUB_TYPE))
                WhereClause.Append(" and a.TICKET_SUB_TYPE='").Append(SqlText(TICKET_SUB_TYPE)).Append("' ");
            // The document number is matched as a substring, so "123" also finds "A-1234-X".
            // Ticket type, subtype and ticket id must match exactly.
            if (!string.IsNullOrEmpty(DOCUMENT_NO))
                WhereClause.Append(" and a.DOCUMENT_NO like '%").Append(SqlText(DOCUMENT_NO)).Append("%' ");
            if (!string.IsNullOrEmpty(TICKET_ID))
                WhereClause.Append(" and a.TICKET_ID='").Append(SqlText(TICKET_ID)).Append("' ");
            // Email and mobile come from the client contact row and CNIC from the client's
            // personal info; both are reached through the policy header join.
            if (!string.IsNullOrEmpty(Email))
                WhereClause.Append(" and contact.email='").Append(SqlText(Email)).Append("' ");
            if (!string.IsNullOrEmpty(CellNumber))
                WhereClause.Append(" and contact.mobile_phone='").Append(SqlText(CellNumber)).Append("' ");
            if (!string.IsNullOrEmpty(CNIC))
                WhereClause.Append(" and pers.CNIC_NO='").Append(SqlText(CNIC)).Append("' ");
            if (dt.Rows.Count > 0)
            {
                // Both columns must be non-null before their text is compared. A partner flag of
                // "1" limits the tickets to the partners linked to this agent; any other flag
                // leaves the partner unrestricted.
                if (dt.Rows[0]["AGENT_ID"] != DBNull.Value && dt.Rows[0]["IS_PARTNER"] != DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(dt.Rows[0]["AGENT_ID"].ToString()) && dt.Rows[0]["IS_PARTNER"].ToString() == "1")
                    {
                        WhereClause.Append(" AND A.PARTNER_ID in (").Append(@"select DISTINCT a.PARTNER_ID from AM_AGENT_PARTNER_T a left join AM_AGENT_PARTNER_BRANCHES_T b ON a.ORG_ID = b.ORG_ID AND a.AGENT_ID = b.AGENT_ID");
                        WhereClause.Append(" and a.PARTNER_ID = b.PARTNER_ID INNER join AM_PARTNER_T p on a.ORG_ID=p.ORG_ID AND a.PARTNER_ID=p.PARTNER_ID  where a.org_id = ").Append(SqlLiteral(ORG_ID)).Append(" and a.agent_id = ").Append(SqlLiteral(dt.Rows[0]["AGENT_ID"].ToString())).Append(")");
                    }
                }

                // A list of agent ids such as "12, 15" becomes il.agent_id in ('12','15'), while
                // "0" or an empty value adds no filter. This check sits inside the agent check, so
                // non-agents never get it.
                if (!string.IsNullOrEmpty(SubOrdindates) && SubOrdindates != "0")
                {
                    WhereClause.Append(" and il.agent_id in (").Append(SqlList(SubOrdindates)).Append(")");
                }

            }
            // Sorts the newest history serial first. Tickets without a history row have a null
            // SERIAL_NO, and Oracle places nulls first in a descending sort.
            WhereClause.Append(" order by h.SERIAL_NO desc ");

            // EXCEED_DAYS and TICKET_END_DATE start as empty placeholders that the loop below
            // overwrites. CREATED_AT is formatted 'DD-MM-YYYY HH24:MI:SS' and CLOSED_AT
            // 'DD/MM/YYYY HH24:MI:SS' because the loop parses them with exactly those patterns, so
            // changing either format breaks the parsing. TURN_AROUND_TIME is wrapped in NVL, so a
            // subtype without one counts as 0 days.
            StringBuilder Columns = new StringBuilder(@"'' as EXCEED_DAYS,h.SERIAL_NO,h.STATUS_CODE,case a.operation_mode when 'S' then 'Single' when 'T' then 'Team' else '' end as OP_MODE,f.client_desc,BR.BRANCH_DESC,IL.BRANCH_ID,to_char(a.CLOSED_AT,'DD/MM/YYYY HH24:MI:SS')CLOSED_AT,a.COMPLETION_ATTACHMENT,'' TICKET_END_DATE,(" + DBSyntax.NVL + "(c.TURN_AROUND_TIME,0))TURN_AROUND_TIME,th.CREATED_BY AS LAST_ATTENDED_BY,to_char(th.CREATION_DATE,'DD/MM/YYYY HH24:MI:SS')LAST_ATTENDED_AT,to_char(th.NEXT_FOLLOW_UP,'DD/MM/YYYY HH24:MI:SS')NEXT_FOLLOW_UP ,a.*,B.TICKET_TYPE_TITLE,C.TICKET_SUB_TITLE,to_char(a.CREATION_DATE,'DD-MM-YYYY HH24:MI:SS')CREATED_AT,D.DEPT_NAME,a.TICKET_REF_NO");
            Columns.Append(",IL.SUBMIT_TAG,IL.REJECTED_TAG,A.TICKET_DETAIL,IL.CANCEL_TAG,IL.REVISED_TAG,IL.CONVERT_TAG,IL.CONVERTED_POLICY_NO,IL.DOCUMENT_TYPE,IL.LOCK_TAG,IL.POSTING_TAG,sts.STATUS_DESC ");


            string SelectStatement = new StringBuilder("select ").Append(Columns).Append(" from ").Append(FromTable).Append(" ").Append(WhereClause).ToString();

            DataTable dt1 = DB.ExecuteQuery(SelectStatement.ToString());

            // The holidays are read once per call and reused for every row. ORG_ID must parse as
            // an integer here.
            if (dt1.Rows.Count > 0)
            {
                DataTable Holidays = GetHolidays(Convert.ToInt32(ORG_ID));

                foreach (DataRow dr in dt1.Rows)
                {
                    string CreatedAt = dr["CREATED_AT"].ToString();

                    string ClosedDate = dr["CLOSED_AT"].ToString();
                    string TurnAroundTime = dr["TURN_AROUND_TIME"].ToString();

                    // When a creation time is present, the end date is AddBusinessDays from
                    // creation. For example, a ticket created Friday 10:00 with turnaround 2 ends
                    // Tuesday 10:00 when no holiday falls in between. Because TURN_AROUND_TIME is
                    // never null here, the else branch is reached only when CREATED_AT is empty.
                    if (!string.IsNullOrEmpty(TurnAroundTime) && !string.IsNullOrEmpty(CreatedAt))
                    {
                        var Enddate = AddBusinessDays(CreatedAt, Convert.ToInt32(TurnAroundTime), Holidays);

                        // A closed ticket compares its close time with the end date in whole
                        // calendar days, truncated. Closing 3.5 days after the end date gives 3,
                        // and a negative whole-day count gives '-'. Closing less than a day before
                        // the end date truncates to 0 and shows 0.
                        if (!string.IsNullOrEmpty(ClosedDate))
                        {
                            // CLOSED_AT is parsed with slashes to match its SQL format, and .Value
                            // is taken from the parse result.
                            var cdate = ClosedDate.ToDateTime("dd/MM/yyyy HH:mm:ss").Value;
                            var diff = cdate - Enddate;
                            if (diff.Days < 0)
                            {
                                dr["EXCEED_DAYS"] = '-';
                            }
                            else
                            {
                                dr["EXCEED_DAYS"] = diff.Days;
                            }
                           
                        }
                        else
                        {
                            // An open ticket measures the same calendar-day gap from the end date
                            // to now through CalculateExceedDays. Weekends and holidays are
                            // counted here, unlike in GetTicketsForManagerDashboard.
                            int diff = CalculateExceedDays(Enddate);

                            if (diff < 0)
                            {
                                dr["EXCEED_DAYS"] = '-';
                            }
                            else
                                dr["EXCEED_DAYS"] = diff;
                        }

                        // The due date is written back in 'dd-MM-yyyy HH:mm:ss', the same dash
                        // pattern as CREATED_AT.
                        dr["TICKET_END_DATE"] = Enddate.ToString("dd-MM-yyyy HH:mm:ss");
                    }
                    else
                    {
                       
                        // Without a creation time there is nothing to add to, so the end date is
                        // left as the empty creation text and EXCEED_DAYS stays as selected.
                        dr["TICKET_END_DATE"] = CreatedAt;

                    }
                }
            }

            return dt1;
        }
        /// <summary>
        /// Reads the partner flag, partner id and agent name of the agent whose USERNAME is the
        /// current user. An agent with no partner link gives one row with null partner columns, and
        /// a user who is not an agent gives an empty table.
        /// </summary>
        public DataTable GetPartnerStatus()
        {
            string SelectQry = @"select partner.IS_PARTNER,partner.PARTNER_ID,agent.AGENT_NAME from AM_AGENT_T agent left outer join AM_AGENT_PARTNER_T apentP on(agent.ORG_ID= apentP.ORG_ID AND agent.AGENT_ID= apentP.AGENT_ID) LEFT OUTER JOIN AM_PARTNER_T partner on(apentP.ORG_ID= partner.ORG_ID AND apentP.PARTNER_ID= partner.PARTNER_ID) WHERE AGENT.USERNAME = '" + UserGlobals.GetUserName() + "' ";

            return DB.ExecuteQuery(SelectQry);
        }

        /// <summary>
        /// Saves a file path on one ticket, keyed by organisation, ticket id and document number,
        /// inside the transaction body.
        /// </summary>
        public void SaveTicketFilePath(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            TransactionHandler zealTxnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                string sql = "Update TICKET_T  ";
                sql = sql + " set FILE_PATH='" + SqlText(model.TICKET_FILE_PATH) + "'";
                sql = sql + " where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and TICKET_ID=" + SqlLiteral(model.TICKET_ID) + " AND DOCUMENT_NO='" + SqlText(model.DOCUMENT_NO) + "' ";

                FenleRex.DordaTia.Utils.DB.ExecuteDML(sql, command);
            });
            zealTxnHandler.ExecuteTransaction(body);

        }

        /// <summary>
        /// Saves the attachment link of one ticket update. TICKET_UPDATE_ID selects that update
        /// among the updates of the ticket and document.
        /// </summary>
        public void SaveTicketUpdateFilePath(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            TransactionHandler zealTxnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                string sql = "Update HCM_TICKET_UPDATE_T  ";
                sql = sql + " set ATTACHMENT_LINK='" + SqlText(model.TICKET_FILE_PATH) + "'";
                sql = sql + " where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and TICKET_ID=" + SqlLiteral(model.TICKET_ID) + " AND TICKET_UPDATE_ID=" + SqlLiteral(model.TICKET_UPDATE_ID) + " AND DOCUMENT_NO='" + SqlText(model.DOCUMENT_NO) + "'";

                FenleRex.DordaTia.Utils.DB.ExecuteDML(sql, command);
            });
            zealTxnHandler.ExecuteTransaction(body);

        }

        /// <summary>
        /// Reads the attachment link that SaveTicketSubtypeFilePath stores for one type and
        /// subtype.
        /// </summary>
        public DataTable GetTicketSubTypeAttachment(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string Table = " TICKET_SUB_TYPE_T ";
            string Where = " Where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and TICKET_TYPE_ID=" + SqlLiteral(model.TICKET_TYPE_ID) + " and TICKET_SUB_TYPE_ID=" + SqlLiteral(model.TICKET_SUB_TYPE_ID) + " ";
            string Column = " ATTACHMENT_LINK";

            string SelectStatement = new StringBuilder("select ").Append(Column).Append(" from ").Append(Table).Append(" ").Append(Where).ToString();

            return DB.ExecuteQuery(SelectStatement);
        }

        /// <summary>
        /// Returns the tickets of one document number and document type with readable type,
        /// subtype, department and operation-mode labels. CREATION_DATE_U holds the creation time
        /// formatted with DateFormats.DD_MM_YYYY_HH24_MI_SS, next to the raw CREATION_DATE from
        /// A.*.
        /// </summary>
        public DataTable CustomQueryForTicket(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string Query = @"SELECT case a.operation_mode when 'S' then 'Single' when 'T' then 'Team' else '' end as OP_MODE,B.TICKET_TYPE_TITLE,C.TICKET_SUB_TITLE AS TICKET_SUB_TITLE_DESC,d.DEPT_NAME,to_char(a.CREATION_DATE,'" + DordaTia.Utils.DateFormats.DD_MM_YYYY_HH24_MI_SS + "') as CREATION_DATE_U,A.* FROM TICKET_T A ";
            Query += "LEFT JOIN TICKET_TYPE_T B ON A.ORG_ID=B.ORG_ID AND A.TICKET_TYPE=B.TICKET_TYPE_ID ";
            // The subtype join also requires the type from B, so a ticket whose type row is
            // missing gets no subtype title either.
            Query += "LEFT JOIN TICKET_SUB_TYPE_T C ON A.ORG_ID=C.ORG_ID and b.ticket_type_id=c.ticket_type_id AND A.TICKET_SUB_TYPE=C.TICKET_SUB_TYPE_ID ";
            Query += "left join TKT_RESPONSIBLE_DEPT_T d on A.ORG_ID=D.ORG_ID AND A.RESPONSIBLE_DEPT=D.DEPT_ID ";
            Query = Query + @"WHERE A.ORG_ID=" + SqlLiteral(model.ORG_ID) + " AND A.DOCUMENT_NO='" + SqlText(model.DOCUMENT_NO) + "' and a.document_type=" + SqlLiteral(model.DOCUMENT_TYPE);
            return DB.ExecuteQuery(Query);
        }
        /// <summary>
        /// Lists responsible persons with their usernames, keeping only active users mapped to the
        /// organisation. The user table is left-joined, but the inner join on the mapping table
        /// still drops persons whose user row or mapping is missing.
        /// </summary>
        public DataTable CustomQueryForResponsiblePerson(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string Query = @"SELECT B.USERNAME,A.* FROM TKT_RESPONSIBLE_PERSON_T A ";
            Query += "LEFT JOIN SM_USERS_T B ON A.RESP_PERSON_ID=B.USERID ";
            Query += "inner join SM_USER_ORG_MAPPING_T tk on (b.USERNAME=tk.USERID)  ";
            Query = Query + @"where b.ACTIVE='1' and tk.org_id=" + SqlLiteral(model.ORG_ID) + " order by b.USERID ";
            return DB.ExecuteQuery(Query);
        }

        /// <summary>
        /// Searches policy or quotation headers of one branch, document type, takaful type and
        /// application for a lookup grid. Filters are gathered in SubQueryWhere and appended after
        /// the sub-product join condition. Status, decision, client, alteration type, non-financial
        /// activity and agent descriptions come from left joins. The sub-product description comes
        /// from the comma join to GLAS_SUB_PRODUCT_SETUP_T b.
        /// </summary>
        public DataTable GetLookUp(FenleRex.WelneLix.Models.CommonParamsDataModel model)
        {
            StringBuilder FromTable = new StringBuilder("IL_DOC_HEADER_T a  ");
            FromTable.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a.ORG_ID = c.ORG_ID and a.UNDWT_STATUS = c.STATUS_CODE) ");
            FromTable.Append(" left outer join IL_DECISION_SETUP_T d on (a.ORG_ID = d.ORG_ID and a.UNDWT_DECISION = d.DECISION_CODE) ");
            // History rows are kept only when they carry the header's current status and decision.
            // The many history entries of one document therefore produce identical rows, which the
            // DISTINCT in the column list merges.
            FromTable.Append(" left join IL_DOC_HISTORY_T h on a.org_id=h.org_id and a.branch_id=h.branch_id and a.main_product_code=h.main_product_code and a.sub_product_code=h.sub_product_code and a.takaful_type=h.takaful_type and a.document_type=h.document_type and a.document_no=h.document_no and a.record_type=h.record_type and a.document_year=h.document_year and a.issue_count=h.issue_count and a.endorsement_no=h.endorsement_no and a.application_id=h.application_id ");
            FromTable.Append(" and h.STATUS_CODE = c.STATUS_CODE and h.DECISION_CODE = d.DECISION_CODE ");
            FromTable.Append(" left outer join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE) ");
            FromTable.Append(" left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID and t.ALTERATION_TYPE=a.ALTERATION_TYPE and a.APPLICATION_ID=t.application_id) ");
            FromTable.Append(" left outer join NON_FINANCIAL_ACTIVITY_T fin on (fin.ORG_ID=a.ORG_ID and fin.ACTIVITY_CODE=a.NON_FINANCIAL_ACTIVITY) ");
            FromTable.Append(" left outer join NON_FINANCIAL_SUB_ACTIVITY_T sub on (sub.ORG_ID=a.ORG_ID and sub.SUB_ACTIVITY_CODE=a.NON_FINANCIAL_SUB_ACTIVITY) ");
            FromTable.Append(" left outer join AM_AGENT_T agent on (agent.ORG_ID=a.ORG_ID and agent.AGENT_ID=a.AGENT_ID) ");
            // The comma join brings b in after all the left joins. Its join condition opens
            // WhereClause, so a header without a matching sub-product row drops out.
            FromTable.Append(" , GLAS_SUB_PRODUCT_SETUP_T b");


            StringBuilder WhereClause = new StringBuilder("where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and  a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");


            // OrgId and BranchId are appended without SqlLiteral, so they must render as plain
            // numbers.
            StringBuilder SubQueryWhere = new StringBuilder("  a.ORG_ID='").Append(model.OrgId).Append("' ");

            string SubQueryItemLevel = @"where a2.ORG_ID='" + model.OrgId.ToString() + "'  and a2.DOCUMENT_TYPE=" + SqlLiteral(model.DocType) + "  and a2.BRANCH_ID='" + model.BranchId.ToString() + "' and a2.RECORD_TYPE= 'O'  and a2.TAKAFUL_TYPE=" + SqlLiteral(model.TakafulType) + "  and a2.APPLICATION_ID=" + SqlLiteral(model.AppId) + " and a2.POSTING_TAG='Y'   and a2.DOC_REFERENCE_KEY is not null";


            SubQueryWhere.Append(" and a.DOCUMENT_TYPE=").Append(SqlLiteral(model.DocType)).Append(" ");



            // Quotations ("Q") are listed only while not yet posted as policies; NVL treats a null
            // POLICY_POSTED as 'N'.
            if (model.DocType == "Q")
            {
                SubQueryWhere.Append(" and " + DBSyntax.NVL + "(a.POLICY_POSTED,'N')<>'Y' ");
            }
            SubQueryWhere.Append(" and a.BRANCH_ID=").Append(model.BranchId);
            SubQueryWhere.Append(" and a.RECORD_TYPE= 'O' ");

            // A main product code of 0 means any product.
            if (model.MainProductCode != 0)
            {
                SubQueryWhere.Append(" and a.MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("' ");
            }

            SubQueryWhere.Append(" and a.TAKAFUL_TYPE=").Append(SqlLiteral(model.TakafulType)).Append(" ");
            SubQueryWhere.Append(" and a.APPLICATION_ID=").Append(SqlLiteral(model.AppId)).Append(" ");

            SubQueryWhere.Append(" and a.DOC_REFERENCE_KEY is not null ");


            // The base document number must match exactly.
            if (!string.IsNullOrEmpty(model.BaseDocNumber))
            {
                SubQueryWhere.Append(" and a.BASE_DOC_NO='").Append(SqlText(model.BaseDocNumber)).Append("' ");
            }
            // The reference number is matched as a case-insensitive substring: "ab12" is
            // upper-cased to "AB12" and finds "XAB123". This filter is skipped when the call comes
            // from a decision update.
            if (!string.IsNullOrEmpty(model.RefNo) && !model.IsFromDecisionUpdate)
            {
                SubQueryWhere.Append(" and UPPER(a.DOC_REFERENCE_NO) like '%").Append(SqlText(model.RefNo.ToUpper())).Append("%' ");
                SubQueryItemLevel = SubQueryItemLevel + @"  and UPPER(a2.DOC_REFERENCE_NO) like '%" + SqlText(model.RefNo.ToUpper()) + "%'";

            }
            // Name1 is trimmed and compared with CLIENT_CODE, not with the NAME1 column.
            if (!string.IsNullOrEmpty(model.Name1))
            {
                SubQueryWhere.Append(" and a.CLIENT_CODE='").Append(SqlText(model.Name1.Trim())).Append("' ");
            }
            if (!string.IsNullOrEmpty(model.CNIC))
            {
                SubQueryWhere.Append(" and a.CNIC_NO='").Append(SqlText(model.CNIC)).Append("' ");
                SubQueryItemLevel = SubQueryItemLevel + @"  and a2.CNIC_NO='" + SqlText(model.CNIC) + "'";
            }
            // A SubmitTag of "N" also matches rows whose tag is null; any other value must match
            // exactly.
            if (!string.IsNullOrEmpty(model.SubmitTag))
            {
                if (model.SubmitTag == "N")
                    SubQueryWhere.Append(" and (a.SUBMIT_TAG='").Append(model.SubmitTag).Append("' or a.SUBMIT_TAG IS NULL) ");
                else
                    SubQueryWhere.Append(" and a.SUBMIT_TAG=").Append(SqlLiteral(model.SubmitTag)).Append(" ");
            }

            // A partner branch of 0 means any partner branch.
            if (model.PartnerBranchId != 0)
                SubQueryWhere.Append(" and a.PARTNER_BRANCH_ID='").Append(model.PartnerBranchId).Append("' ");

            // Agent filtering runs only for a non-empty AgentId other than "0". It reads the
            // current user's agent row, and when that row belongs to a partner agent ("1"),
            // headers are also limited to model.PartnerId.
            if (!string.IsNullOrEmpty(model.AgentId) && model.AgentId != "0")
            {
                string SelectQryy = @"select DISTINCT a.AGENT_ID,a.AGENT_NAME,p.IS_PARTNER from AM_AGENT_T a LEFT JOIN AM_AGENT_PARTNER_T ap on a.ORG_ID=ap.ORG_ID AND a.AGENT_ID=ap.AGENT_ID  LEFT join AM_PARTNER_T p on a.ORG_ID=p.ORG_ID AND p.PARTNER_ID=ap.PARTNER_ID where a.ORG_ID=" + model.OrgId.ToString() + " and a.USERNAME='" + UserGlobals.GetUserName() + "'";
                DataTable dtt = DB.ExecuteQuery(SelectQryy);

                if (dtt.Rows.Count > 0 && dtt.Rows[0]["IS_PARTNER"] != DBNull.Value)
                {
                    // A null AGENT_ID reads as an empty string through ToString, so the
                    // IsNullOrEmpty check covers it.
                    if (!string.IsNullOrEmpty(dtt.Rows[0]["AGENT_ID"].ToString()) && dtt.Rows[0]["IS_PARTNER"].ToString() == "1")
                    {
                        SubQueryWhere.Append(" AND A.PARTNER_ID=").Append(SqlLiteral(model.PartnerId)).Append(" ");
                    }
                }

                // A subordinate list such as "3,9" widens the agent filter to those agents;
                // otherwise only model.AgentId is matched.
                if (model.SubOrdinatesList != "0" && !string.IsNullOrEmpty(model.SubOrdinatesList))
                {
                    SubQueryWhere.Append(" and a.AGENT_ID in (").Append(SqlList(model.SubOrdinatesList)).Append(") ");
                }
                else
                {
                    SubQueryWhere.Append(" and a.AGENT_ID=").Append(SqlLiteral(model.AgentId)).Append(" ");
                }
            }

            // Only base documents, those with ENDORSEMENT_NO 0, are listed.
            WhereClause.Append(" AND ").Append(SubQueryWhere).Append(" AND A.ENDORSEMENT_NO=0 ");

            // DISTINCT covers every selected column. Any added column whose value differs between
            // joined rows would split one document into several rows.
            StringBuilder Columns = new StringBuilder("DISTINCT a.ORG_ID,h.STATUS_CODE, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.REVISED_TAG,a.REJECTED_TAG");
            Columns.Append(", a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.BASE_DOC_NO");
            Columns.Append(",a.POSTING_TAG, a.CLIENT_CODE, a.CNIC_NO, a.APPLICATION_ID, " + DBSyntax.NVL + "(a.PAYER_SAME_TAG,'Y') PAYER_SAME_TAG");
            Columns.Append(",a.DOC_REFERENCE_NO, b.DESCRIPTION");
            Columns.Append(",a.REMARKS, a.PREMIUM_BASIS, a.PRODUCER_CODE, a.CURRENCY_CODE, a.PAYMENT_MODE");
            Columns.Append(", a.WAKALA_FEE, a.LOADING_OVRD_RATE, a.LOADING_RATE, a.POLICY_FEE, a.OVERRIDING_RATE, a.EXCHANGE_RATE");
            Columns.Append(",a.LOADING_RATE, a.SUB_DOCUMENT_NO, a.ISSUE_COUNT, a.CREATED_BY ");
            Columns.Append(",a.SUB_PRODUCT_CODE, a.STANDARD_TREATY ");
            Columns.Append(",to_char(NEXT_DUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') NEXT_DUE_DATE");
            Columns.Append(",to_char(QUOTATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') QUOTATION_DATE");

            Columns.Append(",to_char(a.CREATION_DATE,'").Append(DateFormats.DD_MM_YYYY_HH24_MI_SS).Append("') CREATION_DATE");
            Columns.Append(",to_char(a.DOB1,'").Append(DateFormats.DD_MM_YYYY).Append("') DOB1");
            Columns.Append(",to_char(a.DOB2,'").Append(DateFormats.DD_MM_YYYY).Append("') DOB2");

            Columns.Append(",to_char(a.ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ISSUE_DATE");
            Columns.Append(",to_char(a.ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') ISSUE_DATE_DISPLAY");

            Columns.Append(",to_char(a.COMM_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') COMM_DATE");
            Columns.Append(",to_char(a.COMM_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') COMM_DATE_DISPLAY");
            Columns.Append(",to_char(a.PROPOSAL_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') PROPOSAL_DATE");
            Columns.Append(",to_char(a.DOC_DISPATCH_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') DOC_DISPATCH_DATE");
            Columns.Append(",to_char(a.DOC_RECEIVE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') DOC_RECEIVE_DATE");
            Columns.Append(",to_char(a.CANCEL_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CANCEL_DATE");

            Columns.Append(",to_char(a.ALTERATION_ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ALTERATION_ISSUE_DATE");
            Columns.Append(",to_char(a.ALTERATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ALTERATION_DATE");
            // SORT_ID joins the two-digit day, two-digit month and four-digit year into one
            // eight-character string, in that order.
            Columns.Append(", to_char(a.CREATION_DATE,'dd')||to_char(a.CREATION_DATE,'mm')||to_char(a.CREATION_DATE,'yyyy') SORT_ID");
            Columns.Append(",a.SECOND_LIFE,a.NAME1, a.NAME2, a.AGE1, a.AGE2, a.GENDER1, a.GENDER2, a.POLICY_TERM, a.SUM_COVERED, a.SUM_COVERED_INDEX");
            // MASTER_REF_NO falls back to the document's own reference number when it has none.
            Columns.Append(", a.CONTRIBUTION_INDEX, a.BASIC_CONTRIBUTION, a.GROSS_CONTRIBUTION, a.NET_CONTRIBUTION, " + DBSyntax.NVL + "(a.MASTER_REF_NO,a.DOC_REFERENCE_NO) MASTER_REF_NO ");
            Columns.Append(",a.COVER_MULTIPLE, a.CONT_MARGIN, a.LAST_AGE_INDEX, a.EXPECTED_CLAIM, a.INVESTMENT_INCOME,A.BID_OFFER, a.BASIC_CONTRIBUTION_MODAL");
            Columns.Append(", a.SUM_COVERED_MODAL, a.UNDWT_STATUS, c.STATUS_DESC, d.DECISION_DESC, a.CONVERT_TAG, a.CONVERTED_POLICY_NO, a.SUBMIT_TAG");
            Columns.Append(", a.UNDWT_DECISION,a.RISK_PROFILE, a.CONTRIBUTION_TYPE, a.RISK_PROFILE_COMMENTS, a.CUSTOMER_PROFILE_COMMENTS, a.ADVANCE_AMOUNT, a.PAYMENT_TERM ");
            Columns.Append(", f.CLIENT_DESC, f.CLIENT_TYPE, a.ILLUSTRATION_REF_NO,a.CHANNEL_ID, a.MODEL_ID, a.AGENT_ID, a.PARTNER_ID,a.TOPUP_AMOUNT,a.TOTAL_CONTRIBUTION_MODAL,a.DOC_REFERENCE_KEY ");
            Columns.Append(", a.ALTERATION_TYPE,t.DESCRIPTION alteration, a.CANCELLATION_TYPE, a.CHARGEABLE_FROM, a.CHARGEABLE_AMOUNT,a.CANCEL_TAG, a.CANCEL_BY, a.POLICY_POSTED,a.NON_FINANCIAL_ACTIVITY,a.NON_FINANCIAL_SUB_ACTIVITY,agent.AGENT_NAME, a.UNDWT_DECISION_REASON,a.UNDWT_NOTES,a.UNDERWRITING_IL_CREATE,a.PROPOSAL_APPROVED_BY,a.UNDWT_OTHER_EXCULUSIONS,a.ILLUSTRATION_REF_NO_KEY,a.BASE_DOC_NO_KEY,a.CONVERTED_DOC_NO_KEY,a.LOCK_TAG,a.INITIAL_TOPUP ");
            Columns.Append(", fin.ACTIVITY_DESCRIPTION AS NON_FIN_ACTIVITY_DESC ");
            Columns.Append(", sub.SUB_ACTIVITY_DESCRIPTION AS NON_FIN_SUB_ACTIVITY_DESC ,a.DOC_REFERENCE_KEY");
            // WhereClause already starts with "where", so the three parts are joined with single
            // spaces only.
            string SelectStatement = "select " + Columns.ToString() + " from " + FromTable.ToString() + " " + WhereClause.ToString();
            return DB.ExecuteQuery(SelectStatement);
        }

        /// <summary>
        /// Lists the tickets the current user must work on. In single mode these are the tickets
        /// where the user is the responsible person; in team mode they are the tickets whose
        /// responsible department has the user as a member. Each row then gets a business-day due
        /// date, the working days taken to close (CLOSED_TAT) and the working days overdue
        /// (EXCEED_DAYS), all computed in C# against the organisation's holidays.
        /// </summary>
        public DataTable GetTicketsForManagerDashboard(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            // The SQL TICKET_END_DATE adds the turnaround as calendar days, but the loop always
            // overwrites it with the business-day result. S_DATE uses dashes and CLOSED_DATE uses
            // slashes because the loop parses them with those patterns.
            StringBuilder Query = new StringBuilder("SELECT t.COMPLETION_ATTACHMENT,TO_CHAR(t.creation_date,'DD-MM-YYYY HH24:MI:SS') as S_DATE,TS.TURN_AROUND_TIME,to_char(T.CREATION_DATE+(" + DBSyntax.NVL + "(TS.TURN_AROUND_TIME,0)),'" + DateFormats.DD_MM_YYYY + "') AS TICKET_END_DATE,TS.TURN_AROUND_TIME,'' AS CLOSED_TAT,'' as EXCEED_DAYS,th.CREATED_BY AS LAST_ATTENDED_BY,d.DEPT_NAME,to_char(th.CREATION_DATE,'DD/MM/YYYY HH24:MI:SS')LAST_ATTENDED_AT,to_char(t.CREATION_DATE,'DD/MM/YYYY HH24:MI:SS')CREATION_DATE,to_char(T.CLOSED_AT,'DD/MM/YYYY HH24:MI:SS')CLOSED_DATE,to_char(th.NEXT_FOLLOW_UP,'" + DateFormats.DD_MM_YYYY + "')NEXT_FOLLOW_UP , T.OPERATION_MODE,A.APPLICATION_DESC,TT.TICKET_TYPE_TITLE,TS.TICKET_SUB_TITLE,T.RESPONSIBLE_DEPT,T.RESPONSIBLE_PERSON,T.*,case T.operation_mode when 'S' then 'Single' when 'T' then 'Team' else '' end as OP_MODE FROM TICKET_T T ");

            Query.Append(" LEFT JOIN TICKET_TYPE_T TT ON T.TICKET_TYPE=TT.TICKET_TYPE_ID AND T.ORG_ID=TT.ORG_ID ");
            Query.Append(" LEFT JOIN TICKET_SUB_TYPE_T TS ON T.ORG_ID=TS.ORG_ID AND T.TICKET_SUB_TYPE=TS.TICKET_SUB_TYPE_ID AND TT.TICKET_TYPE_ID=TS.TICKET_TYPE_ID");
            Query.Append("  left join HCM_TICKET_UPDATE_T TH ON TH.ORG_ID=t.ORG_ID AND TH.TICKET_ID=t.TICKET_ID  AND TH.DOCUMENT_NO = t.DOCUMENT_NO");
            Query.Append("  and th.TICKET_UPDATE_ID = (select " + DBSyntax.NVL + "(max(TICKET_UPDATE_ID), 0) from HCM_TICKET_UPDATE_T where ORG_ID = t.ORG_ID AND TICKET_ID = t.TICKET_ID AND DOCUMENT_NO = t.DOCUMENT_NO)");
            // This is an inner join, so tickets whose APPLICATION_ID has no application setup row
            // are not listed.
            Query.Append(" INNER JOIN SM_APPLICATION_SETUPHD_T A ON T.APPLICATION_ID=A.APPLICATION_ID ");
            Query.Append(" left join TKT_RESPONSIBLE_DEPT_T d on T.ORG_ID=D.ORG_ID AND T.RESPONSIBLE_DEPT=D.DEPT_ID");
            Query.Append(" where T.org_id=").Append(SqlLiteral(model.ORG_ID));
            Query.Append(" and  ((t.OPERATION_MODE='S' AND t.RESPONSIBLE_PERSON='").Append(UserGlobals.GetUserName()).Append("') ");
            // The subquery returns the department id only when the user belongs to the ticket's
            // own department, so the comparison holds exactly for members. It requires at most one
            // membership row per user and department; two rows make the subquery return more than
            // one value, which Oracle rejects.
            Query.Append(" OR( t.OPERATION_MODE='T' AND t.RESPONSIBLE_DEPT=(SELECT DEPT_ID FROM TKT_RESP_DEPT_PERS_T WHERE ORG_ID=").Append(SqlLiteral(model.ORG_ID));
            Query.Append(" AND USER_ID='").Append(UserGlobals.GetUserName()).Append("'  AND DEPT_ID=t.RESPONSIBLE_DEPT))) ").Append(" order by T.TICKET_ID");

            var dt = DB.ExecuteQuery(Query.ToString());

            if (dt.Rows.Count > 0)
            {
                DataTable Holidays = GetHolidays(Convert.ToInt32(model.ORG_ID));

                foreach (DataRow dr in dt.Rows)
                {
                    string CreatedAt = dr["S_DATE"].ToString();

                    string ClosedDate = dr["CLOSED_DATE"].ToString();
                    string TurnAroundTime = dr["TURN_AROUND_TIME"].ToString();
                    DateTime Enddate;
                    Enddate = new DateTime();

                    // TURN_AROUND_TIME is not wrapped in NVL here, so it can be empty. In that
                    // case the due date is the creation time itself.
                    if (!string.IsNullOrEmpty(TurnAroundTime))
                    {
                        Enddate = AddBusinessDays(CreatedAt, Convert.ToInt32(TurnAroundTime), Holidays);
                    }
                    else
                    {
                        Enddate = CreatedAt.ToDateTime("dd-MM-yyyy HH:mm:ss").Value;
                    }
                    // CLOSED_TAT counts working days from creation to close. EXCEED_DAYS counts
                    // working days from the due date to the close time, but only when the close is
                    // later; otherwise it shows '-'. For example, due Monday 10:00 and closed
                    // Wednesday 09:00 counts Monday and Tuesday, giving 2.
                    if (!string.IsNullOrEmpty(ClosedDate))
                    {
                        DateTime CDate = ClosedDate.ToDateTime("dd/MM/yyyy HH:mm:ss").Value;
                        dr["CLOSED_TAT"] = CalculateDayDifferenceExcludingWeekends(CreatedAt.ToDateTime("dd-MM-yyyy HH:mm:ss").Value, CDate, Holidays) ;
                        if (DateTime.Compare(Enddate, CDate) < 0)
                        {
                            dr["EXCEED_DAYS"] = CalculateDayDifferenceExcludingWeekends(Enddate,CDate,Holidays);
                        }
                        else
                        {
                            dr["EXCEED_DAYS"] = '-';
                        }
                    }
                    else
                    {
                        // For open tickets the current time takes the place of the close time.
                        if (DateTime.Compare(Enddate, DateTime.Now) < 0)
                        {
                            dr["EXCEED_DAYS"] = CalculateDayDifferenceExcludingWeekends(Enddate, DateTime.Now, Holidays);// working days the ticket is overdue
                        }                        else
                            dr["EXCEED_DAYS"] = '-';
                    }

                    // The due date is written in the same dash pattern that S_DATE uses.
                    dr["TICKET_END_DATE"] = Enddate.ToString("dd-MM-yyyy HH:mm:ss");

                }
            }
            return dt;
        }

        /// <summary>
        /// Returns whole calendar days from d to now, truncated toward zero by TimeSpan.Days. For
        /// example, 2.9 days ago gives 2, and half a day ahead gives 0 rather than a negative
        /// number.
        /// </summary>
        public int CalculateExceedDays(DateTime d)
        {
            DateTime c = DateTime.Now;
            var diff = c - d;
            return diff.Days;
        }
        /// <summary>
        /// Steps one day at a time from fDate while it is earlier than toDate, counting each step
        /// that lands on a weekday that is not a holiday. The time of day matters: Friday 09:00 to
        /// Monday 10:00 counts Friday and Monday for 2, while Friday 09:00 to Monday 08:00 gives 1.
        /// Equal or reversed dates give 0.
        /// </summary>
        public int CalculateDayDifferenceExcludingWeekends(DateTime fDate, DateTime toDate, DataTable Holidays)
        {
            int result = 0;


            for (; DateTime.Compare(fDate, toDate) < 0; fDate = fDate.AddDays(1))
            {

                if (IsWorkDay(fDate))
                {
                    if (!IsHoliday(Holidays, fDate))
                        result++;
                }

            }
            return result;
        }
        /// <summary>
        /// Parses startDate as "dd-MM-yyyy HH:mm:ss", so it must match the CREATED_AT and S_DATE
        /// strings. The first loop counts the start day itself: each working, non-holiday day it
        /// stands on uses up one day before it moves a day forward. The second loop then skips
        /// weekends and holidays, so the result always lands on a working day at the same time of
        /// day. Thursday plus 1 gives Friday and Friday plus 2 gives Tuesday. A count of zero or
        /// less returns the start, or the next working day when the start is a weekend or holiday.
        /// </summary>
        public DateTime AddBusinessDays(string startDate, int workDaysToAdd, DataTable Holidays)
        {
            DateTime startdate = startDate.ToDateTime("dd-MM-yyyy HH:mm:ss").Value;
            while (workDaysToAdd > 0)
            {
                if (IsWorkDay(startdate))
                {
                    if (!IsHoliday(Holidays, startdate))
                        workDaysToAdd--;
                }
                startdate = startdate.AddDays(1);
            }
            bool CheckDate = false;
            while (!CheckDate)
            {
                if (!IsWorkDay(startdate) || IsHoliday(Holidays, startdate))
                {
                    startdate = startdate.AddDays(1);
                }
                else
                {
                    CheckDate = true;
                }
            }

            return startdate;
        }

        /// <summary>
        /// HOLD_DATE is formatted 'dd-mm-yyyy' in SQL because IsHoliday parses it with
        /// "dd-MM-yyyy". The rows are sorted by date, but IsHoliday does not rely on that order.
        /// </summary>
        public DataTable GetHolidays(int OrgId)
        {
            string Query = "select to_char(HOLD_DATE,'dd-mm-yyyy')as HOLD_DATE from holiday_t where ORG_ID=" + OrgId.ToString() + " order by HOLD_DATE";

            return DB.ExecuteQuery(Query);
        }
        /// <summary>
        /// Only Saturday and Sunday count as non-working days; IsHoliday checks holidays
        /// separately.
        /// </summary>
        public bool IsWorkDay(DateTime date)
        {
            if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drops the time of day from date, then scans every holiday row, parsing its text each
        /// time, and returns on the first equal date. Any time on a listed day, such as 18:30,
        /// therefore matches that day's holiday. An empty table means no day is a holiday.
        /// </summary>
        public bool IsHoliday(DataTable holidays, DateTime date)
        {
            DateTime Holiday;
            Holiday = new DateTime();
            date = new DateTime(date.Year, date.Month, date.Day);
            foreach (DataRow dr in holidays.Rows)
            {
                Holiday = dr["HOLD_DATE"].ToString().ToDateTime("dd-MM-yyyy").Value;
                if (DateTime.Compare(Holiday, date) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the current user has at least one membership row for the department.
        /// </summary>
        public bool IsDepartmentUser(int OrgId, int DepartmentId)
        {
            string Query = "SELECT * FROM TKT_RESP_DEPT_PERS_T where org_id=" + OrgId.ToString() + " and dept_id=" + DepartmentId.ToString() + " and user_id='" + UserGlobals.GetUserName() + "'";
            DataTable dt = DB.ExecuteQuery(Query);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the summary of the highest-numbered update of the ticket and document. When the
        /// ticket has no updates it returns an empty string, because the NVL fallback of 0 matches
        /// no update row.
        /// </summary>
        public string GetPreviousUpdateSummary(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {

            string Query = @"select tkt_update_summary from hcm.hcm_ticket_update_t where org_id=" + SqlLiteral(model.ORG_ID) + " and document_no='" + SqlText(model.DOCUMENT_NO) + "' and ticket_id=" + SqlLiteral(model.TICKET_ID) + @" and ticket_update_id=
(select nvl(max(ticket_update_id),0) from hcm_ticket_update_t where org_id=" + SqlLiteral(model.ORG_ID) + " and ticket_id=" + SqlLiteral(model.TICKET_ID) + " and document_no='" + SqlText(model.DOCUMENT_NO) + "')";
            DataTable dt = DB.ExecuteQuery(Query);
            string summary = dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "";
            return summary;
        }


        /// <summary>
        /// Hands the ticket to another person along with its ISM department and ISM. It stamps the
        /// current user and the database sysdate as the last update and leaves the responsible
        /// department unchanged.
        /// </summary>
        public void AssignTicketToOtherEmployee(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            TransactionHandler zealTxnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                string sql = "Update TICKET_T ";
                sql = sql + " set RESPONSIBLE_PERSON=" + SqlLiteral(model.RESPONSIBLE_PERSON);
                sql = sql + ",ISM_DEPARTMENT=" + SqlLiteral(model.ISM_DEPARTMENT) + " ,ISM=" + SqlLiteral(model.ISM) + " , LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "' , LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax();
                sql = sql + " where org_id=" + SqlLiteral(model.ORG_ID) + " and TICKET_ID=" + SqlLiteral(model.TICKET_ID) + " AND DOCUMENT_NO='" + SqlText(model.DOCUMENT_NO) + "' ";

                FenleRex.DordaTia.Utils.DB.ExecuteDML(sql, command);
            });
            zealTxnHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Moves the ticket to another responsible department with new ISM values and the same
        /// audit stamping, leaving the responsible person unchanged.
        /// </summary>
        public void TransferToOtherDepartment(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            TransactionHandler zealTxnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                string sql = "Update TICKET_T ";
                sql = sql + " set RESPONSIBLE_DEPT=" + SqlLiteral(model.RESPONSIBLE_DEPT);
                sql = sql + ",ISM_DEPARTMENT=" + SqlLiteral(model.ISM_DEPARTMENT) + " ,ISM=" + SqlLiteral(model.ISM) + " , LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "' , LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax();
                sql = sql + " where org_id=" + SqlLiteral(model.ORG_ID) + " and TICKET_ID=" + SqlLiteral(model.TICKET_ID) + " AND DOCUMENT_NO='" + SqlText(model.DOCUMENT_NO) + "' ";

                FenleRex.DordaTia.Utils.DB.ExecuteDML(sql, command);
            });
            zealTxnHandler.ExecuteTransaction(body);
        }
        /// <summary>
        /// Appends one update row with AUTO_TAG 'Y'. Its id is one more than the current maximum
        /// for the organisation, ticket and document, so the first update gets 1, and the lookups
        /// treat the highest id as the latest.
        /// </summary>
        public void AddTicketUpdate(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            TransactionHandler zealTxnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                // GetMaxTicketUpdateId runs its own query through DB.ExecuteQuery, not through the
                // command handed to this delegate.
                var updateid = GetMaxTicketUpdateId(model) + 1;

                string sql = "insert into HCM_TICKET_UPDATE_T (";
                sql = sql + "ORG_ID,TICKET_ID,DOCUMENT_NO,TICKET_UPDATE_ID,TKT_UPDATE_DESC,TKT_UPDATE_SUMMARY,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,AUTO_TAG,ISM_DEPARTMENT,ISM) ";
                sql = sql + "VALUES(" + SqlLiteral(model.ORG_ID) + "," + SqlLiteral(model.TICKET_ID) + ",'" + SqlText(model.DOCUMENT_NO) + "'," + updateid.ToString() + ",'" + SqlText(model.TKT_UPDATE_DESCRIPTION) + "','" + SqlText(model.TKT_UPDATE_SUMMARY) + "','" + UserGlobals.GetUserName() + "'," + DordaTia.Utils.DBSyntax.GetSysdateSyntax() + ",'" + UserGlobals.GetUserName() + "'," + DordaTia.Utils.DBSyntax.GetSysdateSyntax() + ",'Y'," + SqlLiteral(model.ISM_DEPARTMENT) + "," + SqlLiteral(model.ISM) + ")";

                DordaTia.Utils.DB.ExecuteDML(sql, command);
            });
            zealTxnHandler.ExecuteTransaction(body);
        }
        /// <summary>
        /// Returns the highest update id for the ticket and document, or 0 through DBSyntax.IsNull
        /// when there are none.
        /// </summary>
        public int GetMaxTicketUpdateId(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string Query = @"select " + DBSyntax.IsNull("max(TICKET_UPDATE_ID)", "0") + " from HCM_TICKET_UPDATE_T";
            Query = Query + @" where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and TICKET_ID=" + SqlLiteral(model.TICKET_ID) + " and DOCUMENT_NO='" + SqlText(model.DOCUMENT_NO) + "' ";
            return Convert.ToInt32(DB.ExecuteQuery(Query).Rows[0][0].ToString());
        }

        /// <summary>
        /// Marks the ticket closed with status 'C' and sets CLOSED_AT to the database time. The
        /// lookups later compare that CLOSED_AT with the due date.
        /// </summary>
        public void CompleteTicket(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            TransactionHandler zealTxnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                string sql = "Update TICKET_T ";
                sql = sql + " set TICKET_STATUS='C',CLOSED_AT=" + DordaTia.Utils.DBSyntax.GetSysdateSyntax() + ",COMP_COMMENTS='" + SqlText(model.COMP_COMMENTS) + "' ,COMPLETION_ATTACHMENT='" + SqlText(model.COMP_UPLOAD_PATH) + "' ";
                sql = sql + " where org_id=" + SqlLiteral(model.ORG_ID) + " and TICKET_ID=" + SqlLiteral(model.TICKET_ID) + " AND DOCUMENT_NO='" + SqlText(model.DOCUMENT_NO) + "' ";

                DordaTia.Utils.DB.ExecuteDML(sql, command);
            });
            zealTxnHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// DOCUMENT_NO must contain a '-'. The text before the first one is taken as the master
        /// reference ("ABC" from "ABC-2"), and a number without '-' makes Substring throw. If a
        /// first-issue, base-endorsement header with that reference exists, its key replaces
        /// model.DOC_REFERENCE_KEY; otherwise the key already on the model is used. The passed
        /// command goes on to GetDocObj and to SendTicketEndSMSAndEmail.
        /// </summary>
        public void SendSMSOnCompleteTicket(FenleRex.WelneLix.Models.Ticket.TicketModel model, OracleCommand command)
        {
            string mrefno = model.DOCUMENT_NO.Substring(0, model.DOCUMENT_NO.IndexOf('-'));
            string docqry = "select DOC_REFERENCE_KEY from IL_DOC_HEADER_T where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and MASTER_REF_NO='" + SqlText(mrefno) + "' and ISSUE_COUNT = 1 and ENDORSEMENT_NO = 0 ";
            DataTable dt = DB.ExecuteQuery(docqry);
            if (dt.Rows.Count > 0)
            {
                model.DOC_REFERENCE_KEY = dt.Rows[0][0].ToString();
            }
            DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS();
            doc = DocHeaderUtilityILAS.GetDocObj(model.DOC_REFERENCE_KEY, "O", model.DOCUMENT_TYPE, command, false, true, false, false, null);
            DocMessagingService.SendTicketEndSMSAndEmail(doc, command);
        }

        /// <summary>
        /// Returns all subtypes of one ticket type with an OP_MODE label: 'S' shows as Single, 'T'
        /// as Team and anything else as empty.
        /// </summary>
        public DataTable CustomQueryForTicketSubType(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string Query = @"select case a.operation_mode when 'S' then 'Single' when 'T' then 'Team' else '' end as OP_MODE,a.* from TICKET_SUB_TYPE_T a ";
            Query = Query + @"WHERE A.ORG_ID=" + SqlLiteral(model.ORG_ID) + " AND A.TICKET_TYPE_ID=" + SqlLiteral(model.TICKET_TYPE_ID) + " ";
            return DB.ExecuteQuery(Query);
        }

        /// <summary>
        /// Returns the completion attachment path of one ticket. When no ticket matches, Rows[0]
        /// throws, so callers need an existing ticket.
        /// </summary>
        public string GetCompletionAttachmentPath(string o, string t, string ticketType, string ticketSubType)
        {
            string SelectQry = @"select COMPLETION_ATTACHMENT from TICKET_T WHERE ORG_ID=" + SqlLiteral(o) + " and ticket_id=" + SqlLiteral(t) + " and ticket_type=" + SqlLiteral(ticketType) + " and ticket_sub_type=" + SqlLiteral(ticketSubType);
            return DB.ExecuteQuery(SelectQry).Rows[0][0].ToString();
        }
        /// <summary>
        /// Lists a ticket's update history newest first. The department name and ISM description
        /// are resolved from the update's ISM_DEPARTMENT and ISM, and NEXT_FOLLOW_UP is formatted
        /// twice under two column names.
        /// </summary>
        public DataTable GetDepartmentsUserData(FenleRex.WelneLix.Models.Ticket.TicketModel model)
        {
            string Query = @"SELECT a.ORG_ID, a.TICKET_ID, a.DOCUMENT_NO,a.ATTACHMENT_LINK, a.TICKET_UPDATE_ID, a.TKT_UPDATE_SUMMARY, a.TKT_UPDATE_DESC, a.CREATED_BY, a.CREATION_DATE, a.LAST_UPDATED_BY, a.LAST_UPDATE_DATE,TO_CHAR(a.NEXT_FOLLOW_UP, 'DD/MM/YYYY HH24:MI:SS') NEXT_FOLLOW_UP,TO_CHAR(a.NEXT_FOLLOW_UP, 'DD/MM/YYYY HH24:MI:SS') NEXT_FOLLOW_UP_U, a.EMAIL_ENABLE,";
            Query += "TO_CHAR(a.LAST_UPDATE_DATE, 'DD/MM/YYYY HH24:MI:SS') MODIFY_DATE,b.dept_name,c.ism_desc ";
            Query += "FROM HCM_TICKET_UPDATE_T a left outer join TKT_RESPONSIBLE_DEPT_T b on(a.org_id = b.org_id and a.ism_department = b.dept_id)  left outer join TKT_RESP_DEPT_ISM_T c on(a.org_id = c.org_id and b.dept_id = c.dept_id and a.ism = c.ism_code) ";
            Query = Query + @"WHERE a.ORG_ID=" + SqlLiteral(model.ORG_ID) + " and a.DOCUMENT_NO='" + SqlText(model.DOCUMENT_NO) + "' AND a.TICKET_ID=" + SqlLiteral(model.TICKET_ID) + " ORDER BY a.TICKET_UPDATE_ID DESC";
            return DB.ExecuteQuery(Query);
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, turning
        /// O'Neil into O''Neil. Null stays null, and concatenating it leaves nothing between the
        /// surrounding quotes.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Quote-doubles any value and wraps it in single quotes. Numbers go through
        /// Convert.ToString, so 42 becomes '42', and Oracle converts it where it is compared with a
        /// numeric column.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return "'" + SqlText(Convert.ToString(value)) + "'";
        }

        /// <summary>
        /// Splits a comma-separated list, trims each item and quotes it, so "12, 15" becomes
        /// '12','15'. values must not be null; both callers check for an empty value first.
        /// </summary>
        private static string SqlList(string values)
        {
            string[] items = values.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = SqlLiteral(items[i].Trim());
            }
            return string.Join(",", items);
        }
    }
}
