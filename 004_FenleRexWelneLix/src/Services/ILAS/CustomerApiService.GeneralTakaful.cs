/*
 * Gathers one customer's General Takaful records into a DataSet with three tables: policies
 * matched on the customer id as party code, claims matched on the same id as policy holder, and
 * complaint tickets matched on the customer's email. Each query is assembled as SQL text, run
 * through DB.ExecuteQuery and given a table name. The ticket query gets an extra partner filter
 * when the logged-in user is a partner agent. Ticket rows are then worked over in memory to fill
 * the end-date and exceed-days columns that the SQL leaves empty. The tables are added to the
 * DataSet only after every query has run.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.BelvaVia.Utils;
using System.Data.Odbc;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.Ticket;
using FenleRex.WelneLix.Models.Ticket;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class CustomerApiService
    {
        /// <summary>
        /// Returns the tables in a fixed order: Policies, Claims and Complains.
        /// </summary>
        public DataSet GetDataForGT(CustomerApiInputDataModel input)
        {
            // I N I T . . .
            var orgId = 5;
            // Both reserved words are read once and written into the SQL as quoted literals. The
            // GLAS id narrows the alteration-type outer join, and the general-parameter id picks
            // which parameter header supplies payment modes.
            var glasAppId = CacheManager.GetReserveWord("GLAS_APP_ID");
            var genParamAppId = CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID");

            // F R O M
            StringBuilder sqlFrom = new StringBuilder("TK_DOC_HEADER_T a left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID and t.ALTERATION_TYPE=a.ALTERATION_TYPE AND t.application_id = '")
                .Append(glasAppId).Append("'), GLAS_SUB_PRODUCT_SETUP_T b, GLAS_CLIENT_SETUP_T p ,GEN_PARAM_SETUPHD_T g ,GEN_PARAM_SETUP_DTL_T gp ");

            // W H E R E   C L A U S E
            StringBuilder sqlWhere = new StringBuilder("WHERE a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = p.CLIENT_CODE AND a.ORG_ID = p.ORG_ID AND g.ORG_ID = gp.ORG_ID AND g.SETUP_ID = gp.SETUP_ID AND gp.ORG_ID = a.ORG_ID AND gp.APPLICATION_ID = g.APPLICATION_ID AND a.APPLICATION_ID  = b.APPLICATION_ID ");
            // Here the organisation is bound as :ORG_ID, while the claims and ticket queries below
            // write the same orgId into the SQL text.
            sqlWhere.Append(" and a.ORG_ID=:ORG_ID ");
            // The General Takaful application id is quoted into the text rather than bound, so
            // only that application's headers are returned.
            sqlWhere.Append(" and a.APPLICATION_ID='").Append(ProjectGlobalValues.GeneralTakafulAppId).Append("' ");
            // A null CustomerId binds as DBNull, and an equality with NULL is never true in SQL,
            // so the table then comes back empty rather than holding every policy.
            sqlWhere.Append(" and a.PPS_PARTY_CODE=:PPS_PARTY_CODE ");
            // The payment mode is resolved by matching the header's code to the ABBREVIATION rows
            // of the 'PAYMENT MODE' setup. The sub-product, client and parameter tables are in the
            // comma list, so they act as inner joins. A policy with no setup row for any of them
            // is dropped, while a missing alteration type only leaves its description null.
            sqlWhere.Append(" and gp.ABBREVIATION = a.PAYMENT_MODE ");
            sqlWhere.Append(" and g.SETUP_NAME='PAYMENT MODE' AND g.APPLICATION_ID  = '").Append(genParamAppId).Append("' ");

            // The ORDER BY sits in the WHERE builder, so it has to be appended last; a filter
            // appended after it would land behind ORDER BY and break the statement.
            sqlWhere.Append(" order by DOCUMENT_YEAR,DOCUMENT_NO,endorsement_no");

            // S E L E C T
            StringBuilder sqlSelect = new StringBuilder("to_char(a.IFRS_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') IFRS_DATE, a.CONVERT_TAG, a.REVISED_TAG, a.OCCUPATIONAL_CLASS, a.COVER_TYPE,a.CONVERTED_POLICY_NO, a.DOCUMENT_DAYS,a.PERIOD_TYPE");
            sqlSelect.Append(" ,a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE,a.RECEIVABLE_FROM, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO");
            sqlSelect.Append(" ,a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, p.CLIENT_DESC as PolicyHolder");
            sqlSelect.Append(" ,a.POSTING_TAG,a.ORG_BRANCH_ID");
            // NVL turns a missing gross premium into 0, while sum insured and net premium stay
            // null when absent.
            sqlSelect.Append(" ,a.GDH_DOC_REFERENCE_NO, a.PPS_PARTY_CODE,GDH_SUM_INSURED,").Append(DBSyntax.NVL).Append("(GDH_GROSS_PREMIUM,0) GDH_GROSS_PREMIUM,GDH_NET_PREMIUM, b.DESCRIPTION");
            // Most dates are selected twice: a _DISPLAY column in the month-name format and a
            // plain column in day/month/year form, so one can be shown and the other parsed.
            sqlSelect.Append(" ,to_char(GDH_ISSUE_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') GDH_ISSUE_DATE_DISPLAY");
            sqlSelect.Append(" ,to_char(GDH_ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') GDH_ISSUE_DATE");
            sqlSelect.Append(" ,to_char(GDH_COMM_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') GDH_COMM_DATE_DISPLAY");
            sqlSelect.Append(" ,to_char(GDH_COMM_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') GDH_COMM_DATE");
            sqlSelect.Append(" ,to_char(ALTERATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ALTERATION_DATE");
            sqlSelect.Append(" ,to_char(ALTERATION_ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ALTERATION_ISSUE_DATE");
            sqlSelect.Append(" ,to_char(GDH_EXPIRY_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') GDH_EXPIRY_DATE_DISPLAY");
            sqlSelect.Append(" ,to_char(GDH_EXPIRY_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') GDH_EXPIRY_DATE");
            sqlSelect.Append(" ,to_char(GDH_EXPIRY_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') GDH_EXPIRY_DATE_FORMATTED");
            sqlSelect.Append(" ,a.REMARKS, a.MEMBER_ID_TYPE, a.PREMIUM_BASIS, a.PRODUCER_CODE, a.CURRENCY_CODE, a.PAYMENT_MODE, a.PAYER_TYPE, a.RATE_BASED_ON, a.DATA_TYPE,a.COST_CENTER_CODE");
            sqlSelect.Append(" ,a.MEMBER_ID_LABEL, a.WAKALA_FEE, a.LOADING_OVRD_RATE, a.LOADING_RATE, a.POLICY_FEE, a.OVERRIDING_RATE, a.EXCHANGE_RATE");
            sqlSelect.Append(" ,a.LOADING_RATE, a.SUB_DOCUMENT_NO, a.CREATED_BY, a.SPECIALDISCOUNT, a.SPECIALDISCOUNTAMOUNT, a.BASE_DOC_NO, a.MAX_AGE_LIMIT,a.CLASS_LOAD_BASIS,a.MASTER_REF_NO ");
            sqlSelect.Append(" ,a.SUB_PRODUCT_CODE, a.STANDARD_TREATY ");
            sqlSelect.Append(" ,to_char(NEXT_DUE_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') NEXT_DUE_DATE");
            sqlSelect.Append(" ,to_char(QUOTATION_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') QUOTATION_DATE");
            sqlSelect.Append(" ,to_char(a.CREATION_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') CREATION_DATE");
            sqlSelect.Append(" ,to_char(a.POST_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') POST_DATE");
            sqlSelect.Append(" ,a.LAST_UPDATED_BY ,to_char(a.LAST_UPDATE_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') LAST_UPDATE_DATE");
            // SORT_ID joins the two-digit day, two-digit month and four-digit year of
            // CREATION_DATE into eight characters, so the 5th of the 3rd month gives '0503'
            // followed by the year.
            sqlSelect.Append(" ,to_char(a.CREATION_DATE,'dd')||to_char(a.CREATION_DATE,'mm')||to_char(a.CREATION_DATE,'yyyy') SORT_ID , a.CREATED_BY, a.BASE_DOC_NO, a.ALTERATION_TYPE,t.DESCRIPTION alteration,gp.ABBREVIATION,gp.DESCRIPTION Payment_Type ,DISCOUNT_PCT_NO_WAKALA ,DISCOUNT_AMOUNT_NO_WAKALA,BUSINESS_TYPE");
            // POLICY_STATUS compares dates with the time stripped. A policy is Active while its
            // expiry is today or later, Grace for one calendar month after expiry, and In-Active
            // after that. A policy that expired 20 days ago shows Grace, and one that expired two
            // months ago shows In-Active.
            sqlSelect.Append(" ,case when trunc(GDH_EXPIRY_DATE)>=trunc(sysdate) then 'Active' when ADD_MONTHS(trunc(GDH_EXPIRY_DATE),1)>=TRUNC(SYSDATE) THEN 'Grace' else 'In-Active' end as POLICY_STATUS,LOCK_TAG,LOCK_USER,LOCK_DATE,APPROVE_TAG ");
            // APPROVER takes the approver from one pending approval row with the same document
            // key, where a null status counts as pending. ROWNUM=1 has no ORDER BY, so when
            // several rows are pending, any one of them may be returned.
            sqlSelect.Append(" ,(SELECT approver FROM GLAS_DOC_APPROVAL_T da WHERE NVL(da.APPROVAL_STATUS,'N')<>'Y' AND ROWNUM=1 and da.org_id=a.org_id and da.branch_id=a.branch_id and da.product_code=a.product_code and da.sub_product_code=a.sub_product_code and da.takaful_type=a.takaful_type and da.document_type=a.document_type and da.document_no=a.document_no and da.record_type=a.record_type and da.document_year=a.document_year and da.issue_count=a.issue_count and da.endorsement_no=a.endorsement_no and da.application_id=a.application_id) as APPROVER ");
            // NON_APPROVED_COUNT counts rows whose status is 'N' or null. A row with some other
            // non-'Y' status can therefore supply APPROVER yet not be counted here.
            // ALL_APPROVAL_COUNT below counts every approval row of the document, whatever its
            // status.
            sqlSelect.Append(" ,(SELECT COUNT(*) FROM GLAS_DOC_APPROVAL_T da WHERE NVL(da.APPROVAL_STATUS,'N')='N' and da.org_id=a.org_id and da.branch_id=a.branch_id and da.product_code=a.product_code and da.sub_product_code=a.sub_product_code and da.takaful_type=a.takaful_type and da.document_type=a.document_type and da.document_no=a.document_no and da.record_type=a.record_type and da.document_year=a.document_year and da.issue_count=a.issue_count and da.endorsement_no=a.endorsement_no and da.application_id=a.application_id) as NON_APPROVED_COUNT ");
            sqlSelect.Append(" ,(SELECT COUNT(*) FROM GLAS_DOC_APPROVAL_T da WHERE da.org_id=a.org_id and da.branch_id=a.branch_id and da.product_code=a.product_code and da.sub_product_code=a.sub_product_code and da.takaful_type=a.takaful_type and da.document_type=a.document_type and da.document_no=a.document_no and da.record_type=a.record_type and da.document_year=a.document_year and da.issue_count=a.issue_count and da.endorsement_no=a.endorsement_no and da.application_id=a.application_id) as ALL_APPROVAL_COUNT ");

            // S Q L   S T A T E M E N T
            var sql = new StringBuilder("select ").Append(sqlSelect).Append(" from ").Append(sqlFrom).Append(sqlWhere).ToString();

            // E X E C U T E    Q U E R Y
            var data = DB.ExecuteQuery(sql, new[] { new OracleParameter("ORG_ID", orgId), new OracleParameter("PPS_PARTY_CODE", (object)input.CustomerId ?? DBNull.Value) });
            // Distinct table names let callers reach each result by name in the returned DataSet.
            data.TableName = "Policies";


            #region ================================================= CLAIMS ================================================

            #region Query

            // DISTINCT applies to the whole selected row, not only to the sub-product description
            // in parentheses, so only rows that match in every column collapse. INSURED_PERSON
            // joins first and last name with no separator.
            sql = @"SELECT DISTINCT (s.DESCRIPTION) SUB_PRODUCT,a.reporting_time,NVL(A.CANCEL_TAG,'N')CANCEL_TAG,a.CANCEL_BY,a.EMPLOYEE_ID,cl.CLIENT_DESC, A.CLAIM_YEAR,A.FAX_NO,a.ORG_ID,a.BRANCH_ID,a.SUB_PRODUCT_CODE,a.CLAIM_NO, a.APPLICATION_ID,a.INITIAL_CLAIM_AMOUNT, a.CLAIM_INTIMATION_NM,a.TOTAL_DAYS,  
        a.REPORTED_MOB_NM, a.REPORTED_CNIC,a.REPORTED_EMAIL,A.DISTRICT,a.REPORTED_RELATION,a.CLAIM_REGISTRATION_NO,a.REPORTED_BY,a.POLICY_HOLDER, TO_CHAR (REPORTING_DATE, '" + DateFormats.DD_MM_YYYY + "') REPORTING_DATE, TO_CHAR (REPORTING_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') REPORTING_DATE_DISPLAY,
        TO_CHAR (A.EVENT_DATE, '" + DateFormats.DD_MM_YYYY + "') EVENT_DATE,TO_CHAR (A.EVENT_DATE, '" + DateFormats.DD_MM_YYYY + @"') EVENT_DATE_DISPLAY,a.INSURED_NAME_REPORTED, a.POLICY_NO,a.ENDORSEMENT_NO,a.INSURED_ID,(i.FIRST_NAME||i.last_name) INSURED_PERSON,
        a.LOSS_NATURE,a.LOSS_TYPE,A.PROXIMATE_CAUSE,a.CAUSE_OF_LOSS,a.REMARKS,a.CREATED_BY,a.IS_TRANSFERRED,a.CLAIM_INTIMATION_NM, TO_CHAR (a.CREATION_DATE, '" + DateFormats.DD_MM_YYYY + "') CREATION_DATE, TO_CHAR (a.CREATION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') CREATION_DATE_DISPLAY,
         TO_CHAR (a.ADMISSION_DATE, '" + DateFormats.DD_MM_YYYY + "') ADMISSION_DATE,TO_CHAR (a.DISCHARGE_DATE, '" + DateFormats.DD_MM_YYYY + "') DISCHARGE_DATE,TO_CHAR (a.ISSUE_DATE, '" + DateFormats.DD_MM_YYYY + @"') ISSUE_DATE,
         TO_CHAR(a.LAST_ACTIVE_AT_WORK_DATE, '" + DateFormats.DD_MM_YYYY + "') LAST_ACTIVE_AT_WORK_DATE, TO_CHAR(a.LAST_SALARY_PAID_DATE, '" + DateFormats.DD_MM_YYYY + @"') LAST_SALARY_PAID_DATE, a.EVENT_PLACE,a.REPORTED_MOB_NM,a.EVENT_COUNTRY,a.EVENT_STATE,a.HOSPITAL_TYPE,a.PANEL_HOSPITAL,a.NON_PANEL_HOSPITAL 
        FROM CLAIM_REGISTRATION_T a 
left join GLAS_CLIENT_SETUP_T cl on a.org_id=cl.org_id and a.POLICY_HOLDER=cl.client_code 
         LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T s  ON s.ORG_ID = a.ORG_ID AND s.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE 
        LEFT JOIN TK_DOC_HEADER_T dh ON  dh.ORG_ID = a.ORG_ID AND dh.BRANCH_ID = a.BRANCH_ID AND dh.master_ref_no = a.policy_no AND dh.endorsement_no = a.endorsement_no ";
            // This condition is appended straight after the dh ON clause, so it belongs to that
            // outer join. A claim still appears when no original-record header covers its event
            // date, but then the header columns and insured-item columns are null.
            sql = sql + @"  AND dh.RECORD_TYPE = 'O' and trunc(A.EVENT_DATE) between trunc(dh.gdh_comm_date) and trunc(dh.gdh_expiry_date)";
            // Insured items are reached through dh and matched on ITEM_NO = INSURED_ID, so
            // INSURED_PERSON is filled only when the header join above found a row.
            sql = sql + @"LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (i.ORG_ID = dh.ORG_ID AND i.BRANCH_ID = dh.BRANCH_ID AND i.product_code = dh.product_code
         AND i.sub_product_code = dh.sub_product_code AND i.takaful_type = dh.takaful_type AND i.document_type = dh.document_type AND i.record_type = dh.record_type
        AND i.document_no = dh.document_no AND i.document_year = dh.document_year AND i.issue_count = dh.issue_count AND i.endorsement_no = dh.endorsement_no
         AND i.application_id = dh.application_id AND i.ITEM_NO = a.INSURED_ID)
        where a.ORG_ID='" + orgId + @"'  and a.APPLICATION_ID='" + ProjectGlobalValues.GeneralTakafulAppId.ToString() + @"'";
            // Claims are tied to the customer through POLICY_HOLDER rather than party code, and a
            // null CustomerId again gives an empty table.
            sql += " and a.POLICY_HOLDER=:POLICY_HOLDER ";


            sql += " order by claim_no";

            #endregion

            var claimsData = DB.ExecuteQuery(sql, new[] { new OracleParameter("POLICY_HOLDER", (object)input.CustomerId ?? DBNull.Value) });
            claimsData.TableName = "Claims";
            #endregion

            #region ================================================= COMPLAINS ================================================

            // Looks up the logged-in user as an agent. IS_PARTNER comes through the agent-partner
            // links, so an agent with several links can return several rows, and only the first
            // row is used below.
            sql = "select DISTINCT a.AGENT_ID,a.AGENT_NAME,p.IS_PARTNER from AM_AGENT_T a LEFT JOIN AM_AGENT_PARTNER_T ap on a.ORG_ID=ap.ORG_ID AND a.AGENT_ID=ap.AGENT_ID  LEFT join AM_PARTNER_T p on a.ORG_ID=p.ORG_ID AND p.PARTNER_ID=ap.PARTNER_ID where a.ORG_ID=" + orgId.ToString() + " and a.USERNAME=:USERNAME";
            // A null username binds as DBNull, no agent row is found, and the partner filter is
            // then skipped.
            var userRes = DB.ExecuteQuery(sql, new[] { new OracleParameter("USERNAME", (object)UserGlobals.GetUserName() ?? DBNull.Value) });
            // The ticket query reuses the builder variables with new contents.
            sqlFrom = new StringBuilder("TICKET_T a  ");

            // Ticket type, sub-type and department are outer joins, so a ticket without them keeps
            // its row with null titles.
            sqlFrom.Append(" left outer join TICKET_TYPE_T b on (a.ORG_ID = b.ORG_ID and a.TICKET_TYPE = b.TICKET_TYPE_ID) ");
            sqlFrom.Append(" left outer join TICKET_SUB_TYPE_T c on (a.ORG_ID = c.ORG_ID and b.TICKET_TYPE_ID = c.TICKET_TYPE_ID and a.TICKET_SUB_TYPE=c.TICKET_SUB_TYPE_ID ) ");
            sqlFrom.Append(" left join TKT_RESPONSIBLE_DEPT_T d on a.ORG_ID=D.ORG_ID AND A.RESPONSIBLE_DEPT=D.DEPT_ID  ");
            // The IL join only matches branch '14', endorsement 0, original records, takaful type
            // 'D' and the ticket's own document type. Among those it takes only unposted
            // quotations or policies. Other tickets keep null document columns.
            sqlFrom.Append(" left join IL_DOC_HEADER_T IL ON (IL.ORG_ID=A.ORG_ID AND IL.APPLICATION_ID=A.APPLICATION_ID and il.branch_id='14'  and ((NVL(IL.POLICY_POSTED,'N')<>'Y' AND IL.DOCUMENT_TYPE='Q') OR IL.DOCUMENT_TYPE='P') and  a.DOCUMENT_NO=IL.DOC_REFERENCE_NO and IL.ENDORSEMENT_NO=0 and IL.record_type='O' AND IL.TAKAFUL_TYPE='D' AND IL.DOCUMENT_TYPE=A.DOCUMENT_TYPE) ");
            sqlFrom.Append(" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T pers ON (pers.ORG_ID=IL.ORG_ID AND pers.BRANCH_ID=IL.BRANCH_ID AND IL.MAIN_PRODUCT_CODE=pers.MAIN_PRODUCT_CODE AND IL.SUB_PRODUCT_CODE=pers.SUB_PRODUCT_CODE AND IL.TAKAFUL_TYPE = pers.TAKAFUL_TYPE AND IL.DOCUMENT_TYPE = pers.DOCUMENT_TYPE AND IL.DOCUMENT_NO = pers.DOCUMENT_NO AND IL.RECORD_TYPE = pers.RECORD_TYPE AND IL.DOCUMENT_YEAR = pers.DOCUMENT_YEAR AND IL.ISSUE_COUNT = pers.ISSUE_COUNT AND IL.ENDORSEMENT_NO = pers.ENDORSEMENT_NO AND IL.APPLICATION_ID = pers.APPLICATION_ID AND il.CLIENT_CODE = pers.CLIENT_CODE) ");
            sqlFrom.Append(" LEFT JOIN IL_DOC_CONTACT_T contact ON (contact.ORG_ID=IL.ORG_ID AND contact.BRANCH_ID=IL.BRANCH_ID AND IL.MAIN_PRODUCT_CODE=contact.MAIN_PRODUCT_CODE AND IL.SUB_PRODUCT_CODE=contact.SUB_PRODUCT_CODE AND  IL.TAKAFUL_TYPE = contact.TAKAFUL_TYPE AND IL.DOCUMENT_TYPE = contact.DOCUMENT_TYPE AND IL.DOCUMENT_NO = contact.DOCUMENT_NO AND IL.RECORD_TYPE = contact.RECORD_TYPE AND IL.DOCUMENT_YEAR = contact.DOCUMENT_YEAR AND IL.ISSUE_COUNT = contact.ISSUE_COUNT AND IL.ENDORSEMENT_NO = contact.ENDORSEMENT_NO AND IL.APPLICATION_ID = contact.APPLICATION_ID AND IL.CLIENT_CODE = contact.CLIENT_CODE AND contact.ENTRY_TYPE = 'CL')");
            sqlFrom.Append(" left join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and IL.CLIENT_CODE = f.CLIENT_CODE) ");
            sqlFrom.Append(" left outer join IL_DOC_STATUS_SETUP_T st on (il.ORG_ID = st.ORG_ID and il.UNDWT_STATUS = st.STATUS_CODE) ");
            sqlFrom.Append(" left outer join il_decision_setup_t dc ON ( a.org_id = dc.org_id AND il.undwt_decision = dc.decision_code ) ");
            // History is narrowed to the row with the highest serial number for the same document
            // and status. That row must also match the status and decision codes joined from st
            // and dc.
            sqlFrom.Append(" left join IL_DOC_HISTORY_T h on il.org_id=h.org_id and il.branch_id=h.branch_id and il.main_product_code=h.main_product_code and il.sub_product_code=h.sub_product_code and il.takaful_type=h.takaful_type and il.document_type=h.document_type and il.document_no=h.document_no and il.record_type=h.record_type and il.document_year=h.document_year and il.issue_count=h.issue_count and il.endorsement_no=h.endorsement_no and il.application_id=h.application_id and h.STATUS_CODE = st.STATUS_CODE and h.DECISION_CODE = dc.DECISION_CODE " +
                               @"
                 and h.serial_no=(select max(h2.serial_no) from IL_DOC_HISTORY_T h2 where h2.org_id=h.org_id and h2.branch_id=h.branch_id and h2.main_product_code=h.main_product_code and 
h2.sub_product_code=h.sub_product_code and h2.takaful_type=h.takaful_type and h2.document_type=h.document_type and
h2.document_no=h.document_no and h2.record_type=h.record_type and h2.document_year=h.document_year and h2.issue_count=h.issue_count
and h2.endorsement_no=h.endorsement_no and h2.application_id=h.application_id and h.STATUS_CODE = h2.STATUS_CODE )");
            sqlFrom.Append(" left join TK_BRANCH_SETUP_T BR ON A.ORG_ID=BR.ORG_ID AND IL.BRANCH_ID=BR.BRANCH_ID ");
            
            // TH is the ticket's latest update for the same document. NVL makes the subquery
            // return 0 when there are no updates, so the join finds no row and the LAST_ATTENDED
            // columns stay null.
            sqlFrom.Append(" left join HCM_TICKET_UPDATE_T TH ON TH.ORG_ID=a.ORG_ID AND TH.TICKET_ID=a.TICKET_ID ");
            sqlFrom.Append(" AND TH.DOCUMENT_NO = a.DOCUMENT_NO  and th.TICKET_UPDATE_ID = (select " + DBSyntax.NVL + "(max(TICKET_UPDATE_ID), 0) from HCM_TICKET_UPDATE_T where ORG_ID = a.ORG_ID AND TICKET_ID = a.TICKET_ID");
            sqlFrom.Append(" AND DOCUMENT_NO = a.DOCUMENT_NO)");
            
            var ticketParameters = new List<OracleParameter>();
            sqlWhere = new StringBuilder(" WHERE a.ORG_ID='").Append(orgId).Append("' ");
            sqlWhere.Append(" and a.callback_email=:CALLBACK_EMAIL ");
            // Tickets belong to the customer through callback_email; a null Email binds as DBNull
            // and matches nothing.
            ticketParameters.Add(new OracleParameter("CALLBACK_EMAIL", (object)input.Email ?? DBNull.Value));
            // The partner filter is added only when the first user row has a non-empty AGENT_ID
            // and IS_PARTNER equal to "1". Otherwise tickets are filtered by organisation and
            // email alone.
            if (userRes.Rows.Count > 0)
            {
                if (userRes.Rows[0]["AGENT_ID"] != DBNull.Value && userRes.Rows[0]["IS_PARTNER"] != DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(userRes.Rows[0]["AGENT_ID"].ToString()) && userRes.Rows[0]["IS_PARTNER"].ToString().Equals("1"))
                    {
                        // The subquery lists the partners linked to this agent that also exist in
                        // AM_PARTNER_T. The agent id is bound as :AGENT_ID and added to the
                        // parameter list at the same time, so placeholders and parameters stay in
                        // step.
                        sqlWhere.Append(" AND A.PARTNER_ID in (")
                            .Append("select DISTINCT a.PARTNER_ID from AM_AGENT_PARTNER_T a left join AM_AGENT_PARTNER_BRANCHES_T b ON a.ORG_ID = b.ORG_ID AND a.AGENT_ID = b.AGENT_ID");
                        sqlWhere.Append(" and a.PARTNER_ID = b.PARTNER_ID INNER join AM_PARTNER_T p on a.ORG_ID=p.ORG_ID AND a.PARTNER_ID=p.PARTNER_ID  where a.org_id = ").Append(orgId).Append(" and a.agent_id = :AGENT_ID)");
                        ticketParameters.Add(new OracleParameter("AGENT_ID", userRes.Rows[0]["AGENT_ID"].ToString()));
                    }
                }
            }
            // With DESC, Oracle puts null serial numbers first, so tickets with no matching
            // history row come before the rest.
            sqlWhere.Append(" order by h.SERIAL_NO desc ");
            // EXCEED_DAYS and TICKET_END_DATE are selected as empty literals only to create the
            // columns that the loop below fills. TURN_AROUND_TIME goes through NVL, so a ticket
            // with no sub-type reads as 0 days.
            sqlSelect = new StringBuilder("'' as EXCEED_DAYS,h.SERIAL_NO,h.STATUS_CODE,case a.operation_mode when 'S' then 'Single' when 'T' then 'Team' else '' end as OP_MODE,f.client_desc,BR.BRANCH_DESC,IL.BRANCH_ID,to_char(a.CLOSED_AT,'DD/MM/YYYY HH24:MI:SS')CLOSED_AT,a.COMPLETION_ATTACHMENT,'' TICKET_END_DATE,(" + DBSyntax.NVL + $@"(c.TURN_AROUND_TIME,0))TURN_AROUND_TIME,th.CREATED_BY AS LAST_ATTENDED_BY,to_char(th.CREATION_DATE,'DD/MM/YYYY HH24:MI:SS')LAST_ATTENDED_AT,to_char(th.NEXT_FOLLOW_UP,'DD/MM/YYYY HH24:MI:SS')NEXT_FOLLOW_UP ,a.*,B.TICKET_TYPE_TITLE,C.TICKET_SUB_TITLE,to_char(a.CREATION_DATE,'DD-MM-YYYY HH24:MI:SS')CREATED_AT,D.DEPT_NAME,a.TICKET_REF_NO");
            sqlSelect.Append(",IL.SUBMIT_TAG,IL.REJECTED_TAG,A.TICKET_DETAIL,IL.CANCEL_TAG,IL.REVISED_TAG,IL.CONVERT_TAG,IL.CONVERTED_POLICY_NO,IL.DOCUMENT_TYPE,IL.LOCK_TAG,IL.POSTING_TAG,st.STATUS_DESC ");

            // The space before sqlWhere is needed because the FROM builder ends in a closing
            // parenthesis.
            sql = new StringBuilder("select ").Append(sqlSelect).Append(" from ").Append(sqlFrom).Append(" ").Append(sqlWhere).ToString();

            // ticketParameters holds CALLBACK_EMAIL and, when the partner filter applies, AGENT_ID
            // as well.
            var tktData = DB.ExecuteQuery(sql.ToString(), ticketParameters.ToArray());
            tktData.TableName = "Complains";
            

            var ticketService = new TicketService();
            // Holidays are fetched once, and only when there are tickets, then reused for every
            // row.
            if(tktData.Rows.Count > 0)
            {
                var holidays = ticketService.GetHolidays(orgId);
                foreach (DataRow row in tktData.Rows)
                {
                    string createdAt = row["CREATED_AT"].ToString();
                    string closedAt = row["CLOSED_AT"].ToString();
                    string turnAroundTime = row["TURN_AROUND_TIME"].ToString();
                    // TURN_AROUND_TIME is never null after NVL, so in practice this test only
                    // skips rows with no CREATED_AT; their end date falls back to the creation
                    // string.
                    if (!string.IsNullOrEmpty(turnAroundTime) && !string.IsNullOrEmpty(createdAt))
                    {
                        // The due date is worked out from the creation timestamp string in
                        // dd-MM-yyyy layout, the turnaround in whole days, and the holiday list.
                        DateTime ticketEndDate = ticketService.AddBusinessDays(createdAt, Convert.ToInt32(turnAroundTime), holidays);
                        if (!string.IsNullOrEmpty(closedAt))
                        {
                            // CLOSED_AT was selected as DD/MM/YYYY HH24:MI:SS, which matches the
                            // layout this parse expects.
                            var endDate  =  ConversionExtensions.ToDateTime(closedAt, "dd/MM/yyyy HH:mm:ss").Value;
                            TimeSpan diff = endDate - ticketEndDate;
                            
                            // TimeSpan.Days truncates toward zero. Closing 3 days and 5 hours
                            // after the due date gives 3, and closing 10 hours before it gives 0,
                            // which is shown as 0 rather than '-'. Only a close at least one full
                            // day early gives a negative value and '-'.
                            if (diff.Days < 0)
                            {
                                row["EXCEED_DAYS"] = '-';
                            }
                            else
                            {
                                row["EXCEED_DAYS"] = diff.Days;
                            }
                        }
                        else
                        {
                            // Open tickets are measured by the service against its own reference
                            // time, and a negative result also shows '-'.
                            int diff = ticketService.CalculateExceedDays(ticketEndDate);
                            if (diff < 0)
                            {
                                row["EXCEED_DAYS"] = '-';
                            }
                            else
                                row["EXCEED_DAYS"] = diff;
                        }
                        // The end date is written in the same dd-MM-yyyy layout as CREATED_AT, so
                        // the fallback below keeps the column format the same.
                        row["TICKET_END_DATE"] = ticketEndDate.ToString("dd-MM-yyyy HH:mm:ss");
                    }
                    else
                    {
                        row["TICKET_END_DATE"] = createdAt;
                    }
                }
            }

            #endregion

            // Tables are added as Policies, Claims, Complains, so callers that use indexes see
            // them in that order.
            var ds = new DataSet();
            ds.Tables.Add(data);
            ds.Tables.Add(claimsData);
            ds.Tables.Add(tktData);
            return ds;
        }
    }
}
