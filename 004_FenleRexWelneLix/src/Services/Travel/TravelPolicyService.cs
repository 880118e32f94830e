/*
 * Runs the data access behind travel insurance policies, agent invoices and payment receipts (PR)
 * against Oracle, building SQL text and returning DataTables or applying updates. Reads filter by
 * ORG_ID and usually BRANCH_ID taken from the model. Writes run inside a TransactionHandler
 * delegate that receives the OracleCommand every statement uses. Helpers that take a command
 * (UpdatePolicy, UpdateTravelPolicyInvoiceTag, the amount getters) are composed into a caller's
 * delegate. Policies are picked up by agent invoices, invoices are posted, and receipts settle
 * them through the SETTLED_TAG values 'S' and 'Y'. The current user comes from
 * UserGlobals.GetUserName and is stamped on clearing, posting and settling rows.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Travel;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.Travel
{
    /// <summary>
    /// Keeps no fields, so each call builds its own TransactionHandler and query text, and one
    /// instance can serve any number of requests.
    /// </summary>
    public class TravelPolicyService
    {
        /// <summary>
        /// Wraps UpdatePolicy in its own TransactionHandler, so the status change runs through the
        /// command the handler passes to the delegate.
        /// </summary>
        public void ClearPolicy(TravelModel travelModel)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                UpdatePolicy(travelModel, command);
            };
            transactionHandler.ExecuteTransaction(dbCode);
        }

        /// <summary>
        /// Takes the caller's command instead of opening a transaction, so other code can run it
        /// alongside its own statements. It sets POLICY_STATUS to 'C' and records the clearing user
        /// and the database system time. Only the policy number is bound. OrgId and BranchId narrow
        /// the match to one organisation and branch, and a number with no row in that branch
        /// changes nothing.
        /// </summary>
        public void UpdatePolicy(TravelModel travelModel, OracleCommand command)
        {
            string sql = "update TRAVLE_POLICY_T  set  ";
            sql = sql + " POLICY_STATUS='C' ,CLEAR_BY='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "',CLEAR_AT=" + FenleRex.DordaTia.Utils.DBSyntax.GetSysdateSyntax() + "";
            sql = sql + " where POLICY_NUMBER=:POLICY_NUMBER and ORG_ID=" + travelModel.OrgId.ToString() + " and BRANCH_ID=" + travelModel.BranchId.ToString() + "";
            var param = new List<OracleParameter>();
            param.Add(new OracleParameter("POLICY_NUMBER", travelModel.POLICY_NUMBER));
            FenleRex.DordaTia.Utils.DB.ExecuteDML(sql, param.ToArray(), command);

        }

        public DataTable GetLookUpForTravelPolicy(TravelModel model)
        {
            // Each policy is left-joined to its plan, then to invoice detail rows by policy
            // number, then to the invoice header. A policy with no invoice still appears with null
            // invoice columns, and a policy listed on two invoice detail rows appears twice.
            string Tables = "TRAVLE_POLICY_T a left join TRAVEL_PLAN_T b on(a.ORG_ID=b.ORG_ID AND a.PLAN=b.TP_ID and a.branch_id=b.branch_id)";
            Tables += " LEFT JOIN TRAVEL_INVOICE_DETAIL_T  D ON (A.ORG_ID=D.ORG_ID AND A.POLICY_NUMBER=D.POLICY_NUMBER AND A.BRANCH_ID=D.BRANCH_ID)";
            Tables += "\r\n            LEFT JOIN travel_invoice_header_t H ON (D.ORG_ID=H.ORG_ID AND D.INVOICE_NO=H.INVOICE_NO AND D.BRANCH_ID=H.BRANCH_ID)";

            // PAYABLE_TO_INSURANCE_COMPANY is the detail row's contribution minus the agent's
            // share: a TOTAL_CONTRIBUTION of 5000 and an AGENT_AMOUNT of 750 give 4250. It is null
            // when the policy has no invoice detail. The dates come back as text in
            // DateFormats.DD_MM_YYYY.
            string Fields = " H.INVOICE_NO,(D.TOTAL_CONTRIBUTION-D.AGENT_AMOUNT)AS PAYABLE_TO_INSURANCE_COMPANY,H.POST_FLAG,H.SETTLED_TAG,a.ORG_ID,a.branch_id ,B.PLAN_NAME,a.CANCEL_STATUS,a.DOCUMENT_NUMBER,a.EMAIL,a.ADDRESS,a.TRAVEL_PURPOSE,a.DESTINATION_COUNTRY,a.DESTINATION_CITY,a.DESTINATION_STATE ,a.CONTRIBUTION_AMOUNT,a.NM_OF_DAYS,a.POLICY_NUMBER ,a.POLICY_STATUS,a.FULL_NAME , a.MOBILE_NO ,a.PLAN,a.PLAN_TYPE,a.DESTINATION,to_char(a.START_DATE,'" + DateFormats.DD_MM_YYYY + "') START_DATE, to_char(a.DATE_OF_BIRTH,'" + DateFormats.DD_MM_YYYY + "')DATE_OF_BIRTH ,a.FILER , a.CNIC_NO ,to_char(a.CNIC_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "')CNIC_ISSUE_DATE ,";
            // NVL supplies defaults when the flags were never set: AGE_TYPE reads 'Y', OVER_AGE
            // 'N' and ALLOW_OVER_AGE 'N'. AllowOverAgeForPolicy is what turns the last one to 'Y'.
            Fields += " a.PASSPORT_NO, a.AGE_AT_ENTRY,NVL(A.AGE_TYPE,'Y') AS AGE_TYPE,NVL(A.OVER_AGE,'N') AS OVER_AGE,NVL(A.ALLOW_OVER_AGE,'N')AS ALLOW_OVER_AGE,a.NO_OF_DEPENDENT, a.SPOUSE_NAME,a.CHILD_NAME_1,a.DESTINATION2, a.CHILD_NAME_2, a.CHILD_NAME_3,a.CREATED_BY,to_char(a.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "')CREATION_DATE";
            string Conditions = " WHERE a.org_id=" + model.OrgId.ToString() + " and a.BRANCH_ID=" + model.BranchId.ToString() + "";
            var param = new List<OracleParameter>();
            // An exact S_POLICY_NUMBER overrides every other filter. When it is given, PolicyNo,
            // the date range and the passport number are all ignored.
            if (!string.IsNullOrEmpty(model.S_POLICY_NUMBER))
            {
                Conditions += " AND a.POLICY_NUMBER=:S_POLICY_NUMBER";
                param.Add(new OracleParameter("S_POLICY_NUMBER", model.S_POLICY_NUMBER));
            }
            else
            {
                if (!string.IsNullOrEmpty(model.PolicyNo))
                {
                    // Matches the policy number as a substring: a PolicyNo of 123 matches any
                    // policy number that contains 123 anywhere.
                    Conditions += " AND a.POLICY_NUMBER  like '%'||:POLICY_NO||'%'";
                    param.Add(new OracleParameter("POLICY_NO", model.PolicyNo));
                }

                if (!string.IsNullOrEmpty(model.FROM_DATE))
                {
                    // Includes the whole FROM day. Rows created after midnight of that day pass
                    // the greater-than test, and the to_char equality adds rows stamped exactly at
                    // midnight.
                    Conditions += " AND (a.CREATION_DATE>to_date(:FROM_DATE,'" + DateFormats.DD_MM_YYYY + "') or to_char(A.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "')=:FROM_DATE)";
                    param.Add(new OracleParameter("FROM_DATE", model.FROM_DATE));
                }
                if (!string.IsNullOrEmpty(model.TO_DATE))
                {
                    // The less-than test stops at midnight at the start of the TO day. The to_char
                    // equality then adds back every row created during that day, so the range is
                    // inclusive at day granularity.
                    Conditions += " AND (a.CREATION_DATE<to_date(:TO_DATE,'" + DateFormats.DD_MM_YYYY + "') or to_char(A.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "')=:TO_DATE)";
                    param.Add(new OracleParameter("TO_DATE", model.TO_DATE));
                }
                if (!string.IsNullOrEmpty(model.PASSPORT_NUMBER))
                {
                    Conditions += " AND a.PASSPORT_NO=:PASSPORT_NUMBER";
                    param.Add(new OracleParameter("PASSPORT_NUMBER", model.PASSPORT_NUMBER));
                }
            }

            // Users whose role description is "agent" (any letter case) see only the policies they
            // created. Every other role, including the "0" returned when the user has no role
            // mapping, sees the whole branch.
            string strRole = GetRoleOfTheUser(model.AppId.ToString());
            if (strRole.Equals("agent", StringComparison.InvariantCultureIgnoreCase))
            {
                Conditions += " AND a.CREATED_BY='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "' ";
            }

            string query = "select " + Fields + " from " + Tables + " " + Conditions;
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, param.ToArray());
        }

        /// <summary>
        /// The three keys are bound as strings. A policy number with no matching row in that
        /// organisation and branch updates nothing and raises no error.
        /// </summary>
        public void AllowOverAgeForPolicy(string OrgId, string BranchId,string PolicyNumber)
        {
            string query = "update travle_policy_t set allow_over_age='Y' WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND POLICY_NUMBER=:POLICY_NUMBER";
            OracleParameter[] OPARAM = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("BRANCH_ID", BranchId), new OracleParameter("POLICY_NUMBER", PolicyNumber) };
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                FenleRex.DordaTia.Utils.DB.ExecuteDML(query, OPARAM, command);
            };
            transactionHandler.ExecuteTransaction(dbCode);
        }

        public DataTable GetSavedFamilyInfo(int ORG_ID, int branchId, string DOCUMENT_NUMBER,string POLICY_NUMBER)
        {
            // Relation codes are resolved through the parameter setup named RELATION under
            // GlobalParameterAppId. These are inner joins, so a family member whose RELATION code
            // has no active ('Y') setup detail row is left out of the result.
            string Tables = "TRAVEL_INSURED_FAMILY_INFO_T a,GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c";
            string Conditions = " where a.ORG_ID = b.ORG_ID and a.RELATION = c.ABBREVIATION and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and  a.ORG_ID='" + ORG_ID.ToString() + "' AND a.DOCUMENT_NUMBER=:DOCUMENT_NUMBER AND a.POLICY_NUMBER=:POLICY_NUMBER and a.BRANCH_ID=" + branchId.ToString() + " and b.SETUP_NAME='RELATION' and c.ACTIVE='Y'";
            // RELATION_VAL holds the setup description for the stored code, and RELATION still
            // holds the raw code, so callers can show the text and save the code.
            string Fields = " c.DESCRIPTION RELATION_VAL,a.NAME,to_char(a.DATE_OF_BIRTH,'" + DateFormats.DD_MM_YYYY + "')DATE_OF_BIRTH,a.RELATION,a.GENDER,a.PASSPORT_NUMBER";
            string query = new StringBuilder("select ").Append(Fields).Append(" from ").Append(Tables).Append(" ").Append(Conditions).ToString();
            OracleParameter[] OPARAM = { new OracleParameter("DOCUMENT_NUMBER", DOCUMENT_NUMBER), new OracleParameter("POLICY_NUMBER", POLICY_NUMBER) };
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, OPARAM);
        }

        /// <summary>
        /// Lists policies one agent created in one branch, with CREATED_BY matched exactly against
        /// Agent. Dates are rendered in DateFormats.DD_MON_YYYY_DASH, not in the DD_MM_YYYY format
        /// used by the other policy lookup.
        /// </summary>
        public DataTable GetLookUpForStatus(string OrgId, string Agent, string branchId, string FROM_DATE, string TO_DATE)
        {
            string Tables = "TRAVLE_POLICY_T";
            string Conditions = " WHERE org_id=:ORG_ID and BRANCH_ID=:BRANCH_ID and CREATED_BY=:AGENT ";
            var param = new List<OracleParameter>();
            param.Add(new OracleParameter("ORG_ID", OrgId));
            param.Add(new OracleParameter("BRANCH_ID", branchId));
            param.Add(new OracleParameter("AGENT", Agent));
            if (!string.IsNullOrEmpty(FROM_DATE))
            {
                // Unlike the policy lookup above, both bounds compare directly with to_date. The
                // TO bound is midnight at the start of that day, so a policy created later on the
                // TO day is not returned.
                Conditions += " AND CREATION_DATE>=TO_DATE(:FROM_DATE,'" + DateFormats.DD_MM_YYYY + "')";
                param.Add(new OracleParameter("FROM_DATE", FROM_DATE));
            }

            if (!string.IsNullOrEmpty(TO_DATE))
            {
                Conditions += " AND CREATION_DATE<=TO_DATE(:TO_DATE,'" + DateFormats.DD_MM_YYYY + "')";
                param.Add(new OracleParameter("TO_DATE", TO_DATE));
            }
            string Fields = "ORG_ID ,POLICY_NUMBER ,DOCUMENT_NUMBER,CREATED_BY,to_char(CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')CREATION_DATE,CLEAR_BY,TO_CHAR(CLEAR_AT,'" + DateFormats.DD_MON_YYYY_DASH + "')CLEAR_AT,FULL_NAME , MOBILE_NO ,PLAN_TYPE,DESTINATION,to_char(START_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') START_DATE, to_char(DATE_OF_BIRTH,'" + DateFormats.DD_MON_YYYY_DASH + "')DATE_OF_BIRTH ,FILER , CNIC_NO ,to_char(CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')CNIC_ISSUE_DATE ,";
            Fields += " PASSPORT_NO, NO_OF_DEPENDENT, SPOUSE_NAME,CHILD_NAME_1, CHILD_NAME_2, CHILD_NAME_3,POLICY_STATUS,CONTRIBUTION_AMOUNT";
            string query = new StringBuilder("select ").Append(Fields).Append(" from ").Append(Tables).Append(" ").Append(Conditions).ToString();
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, param.ToArray());
        }

        /// <summary>
        /// Runs the same join and relation rules as GetSavedFamilyInfo but has no BRANCH_ID
        /// condition. Family rows with this document and policy number from every branch of the
        /// organisation are returned.
        /// </summary>
        public DataTable GetLookUp(int ORG_ID, string DOCUMENT_NUMBER, string POLICY_NUMBER)
        {
            string Tables = "TRAVEL_INSURED_FAMILY_INFO_T a,GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c";
            string Conditions = " where a.ORG_ID = b.ORG_ID and a.RELATION = c.ABBREVIATION and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and  a.ORG_ID='" + ORG_ID.ToString() + "' AND a.DOCUMENT_NUMBER=:DOCUMENT_NUMBER AND a.POLICY_NUMBER=:POLICY_NUMBER and b.SETUP_NAME='RELATION' and c.ACTIVE='Y'";
            string Fields = " c.DESCRIPTION RELATION_VAL,a.NAME,to_char(a.DATE_OF_BIRTH,'" + DateFormats.DD_MM_YYYY + "')DATE_OF_BIRTH,a.RELATION,a.GENDER,a.PASSPORT_NUMBER";
            string query = new StringBuilder("select ").Append(Fields).Append(" from ").Append(Tables).Append(" ").Append(Conditions).ToString();
            OracleParameter[] OPARAM = { new OracleParameter("DOCUMENT_NUMBER", DOCUMENT_NUMBER), new OracleParameter("POLICY_NUMBER", POLICY_NUMBER) };
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, OPARAM);
        }

        /// <summary>
        /// Uses the same RELATION setup join as the family lookups, so beneficiaries whose relation
        /// code has no active setup detail are dropped. PERCENTAGE is returned as stored, and its
        /// values are not totalled or checked here.
        /// </summary>
        public DataTable GetBeneficaries(string ORG_ID, string POLICY_NUMBER, string BRANCH_ID)
        {
            string Tables = "INSURED_BENEFICARY_INFO_T a , GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c";
            string Conditions = " where a.ORG_ID = b.ORG_ID and a.RELATION = c.ABBREVIATION and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "'  and  a.ORG_ID=:ORG_ID AND a.POLICY_NUMBER=:POLICY_NUMBER and b.SETUP_NAME='RELATION' and c.ACTIVE='Y' AND A.BRANCH_ID=:BRANCH_ID";
            string Fields = "a.NAME,a.RELATION,a.PERCENTAGE,c.ABBREVIATION,c.DESCRIPTION RELATION_VAL";
            string query = new StringBuilder("select ").Append(Fields).Append(" from ").Append(Tables).Append(" ").Append(Conditions).ToString();
            OracleParameter[] OPARAM = { new OracleParameter("ORG_ID", ORG_ID), new OracleParameter("POLICY_NUMBER", POLICY_NUMBER), new OracleParameter("BRANCH_ID", BRANCH_ID) };
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, OPARAM);
        }

        /// <summary>
        /// Finds the current user by USERNAME and returns ROLE_DESC from the first mapping row for
        /// the given application. There is no ORDER BY, so a user with several roles gets whichever
        /// row comes first. No mapping returns "0". A mapping whose role row is missing returns an
        /// empty string, because the DBNull turns into "".
        /// </summary>
        public string GetRoleOfTheUser(string APPLICATION_ID)
        {
            string Table = " SM_USER_ROLE_MAPPING_T A LEFT JOIN SM_ROLE_SETUP_T B ON(B.ROLE_ID = A.ROLE_ID) LEFT JOIN SM_USERS_T U ON(U.USERID = A.USERID) ";
            string Condition = " WHERE A.APPLICATION_ID=" + APPLICATION_ID + " AND U.USERNAME='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'";
            string Fields = " B.ROLE_DESC ";
            DataTable dtRole = new DBService().PrepareAndGetData(Table, Condition, Fields, null);
            if (dtRole.Rows.Count > 0)
                return dtRole.Rows[0][0].ToString();
            else
                return "0";
        }

        /// <summary>
        /// Same lookup as GetRoleOfTheUser, but returns ROLE_ID as text, with "0" when the user has
        /// no mapping for the application.
        /// </summary>
        public string GetRoleCodeOfTheUser(string APPLICATION_ID)
        {
            string Table = " SM_USER_ROLE_MAPPING_T A LEFT JOIN SM_ROLE_SETUP_T B ON(B.ROLE_ID = A.ROLE_ID) LEFT JOIN SM_USERS_T U ON(U.USERID = A.USERID) ";
            string Condition = " WHERE A.APPLICATION_ID=" + APPLICATION_ID + " AND U.USERNAME='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'";
            string Fields = " B.ROLE_ID ";
            DataTable dtRole = new DBService().PrepareAndGetData(Table, Condition, Fields, null);
            if (dtRole.Rows.Count > 0)
                return dtRole.Rows[0][0].ToString();
            else
                return "0";
        }

        /// <summary>
        /// Lists the uninvoiced, non-cancelled policies sold by a set of agents or by their
        /// sub-agents, oldest first. The result is the pool that SaveTravelInvoiceDetail later
        /// records against an invoice.
        /// </summary>
        public DataTable GetTravelPolicyDataAgainstAgent(TravelModel model)
        {
            DataTable dt = new DataTable();
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {

                var param = new List<OracleParameter>();
                var agentBinds = new List<string>();
                // Turns the comma-separated AGENT_ID into one bind per id. For example, "12,
                // 15,,7" yields :AGENT_ID0, :AGENT_ID1 and :AGENT_ID2 bound to 12, 15 and 7,
                // because blanks are skipped. A null or empty AGENT_ID yields no binds and an
                // empty list.
                foreach (string agentId in (model.AGENT_ID ?? string.Empty).Split(','))
                {
                    string trimmedAgentId = agentId.Trim();
                    if (trimmedAgentId.Length == 0)
                        continue;
                    // Bind names come from the running count of accepted ids, so they stay
                    // consecutive even when blank entries are skipped.
                    string bindName = "AGENT_ID" + agentBinds.Count.ToString();
                    agentBinds.Add(":" + bindName);
                    param.Add(new OracleParameter(bindName, trimmedAgentId));
                }
                string agentList = string.Join(",", agentBinds);

                StringBuilder sfTravel = new StringBuilder("select b.USER_ID AS AGENT_ID,p.AGENT_COMISSION AS PARENT_COMMISSION,b.AGENT_COMISSION,to_char(a.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE_DISPLAY,a.* from TRAVLE_POLICY_T a ");
                // Finds the selling agent by matching the policy's CREATED_BY to the username of
                // the agent-authority user in the same branch. The second join then brings in that
                // agent's parent agent, whose AGENT_COMISSION is returned as PARENT_COMMISSION.
                sfTravel.Append(" LEFT JOIN AGENT_AUTHORITY_T b on a.CREATED_BY=(SELECT USERNAME FROM SM_USERS_T u WHERE u.USERID=b.USER_ID AND b.BRANCH_ID=a.BRANCH_ID) ");
                sfTravel.Append(" LEFT JOIN AGENT_AUTHORITY_T p on b.PARENT_AGENT=p.USER_ID AND P.BRANCH_ID=A.BRANCH_ID");
                // A policy is kept when its seller is one of the listed agents, or when its
                // seller's PARENT_AGENT is one of them. The same bind list is used in both IN
                // lists.
                sfTravel.Append(" WHERE (a.CANCEL_STATUS is null or a.CANCEL_STATUS='') and a.ORG_ID=:ORG_ID AND A.BRANCH_ID=:BRANCH_ID AND (b.USER_ID IN (").Append(agentList).Append(") or b.PARENT_AGENT in (").Append(agentList).Append(")) ");
                if (!string.IsNullOrEmpty(model.FROM_DATE))
                    sfTravel.Append("AND (a.CREATION_DATE>to_date(:FROM_DATE,'" + DateFormats.DD_MM_YYYY + "') or to_char(a.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "')=:FROM_DATE)");
                if (!string.IsNullOrEmpty(model.TO_DATE))
                    sfTravel.Append("AND (a.CREATION_DATE<to_date(:TO_DATE,'" + DateFormats.DD_MM_YYYY + "') or to_char(a.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "')=:TO_DATE)");
                // Excludes every policy already on any invoice detail row in this organisation and
                // branch, so a policy can be invoiced only once.
                sfTravel.Append(" AND A.POLICY_NUMBER NOT IN(SELECT POLICY_NUMBER FROM TRAVEL_INVOICE_DETAIL_T WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID)");
                sfTravel.Append(" order by a.CREATION_DATE ASC");
                // The agent binds are added before ORG_ID, BRANCH_ID and the optional dates. Each
                // date bind is added under the same condition that appended its SQL, so the text
                // and the parameters stay paired.
                param.Add(new OracleParameter("ORG_ID", model.OrgId));
                param.Add(new OracleParameter("BRANCH_ID", model.BranchId));
                if (!string.IsNullOrEmpty(model.FROM_DATE))
                    param.Add(new OracleParameter("FROM_DATE", model.FROM_DATE));
                if (!string.IsNullOrEmpty(model.TO_DATE))
                    param.Add(new OracleParameter("TO_DATE", model.TO_DATE));
                dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sfTravel.ToString(), param.ToArray(), command);

            };

            transactionHandler.ExecuteTransaction(dbCode);
            return dt;
        }

        /// <summary>
        /// Returns one invoice header with its receipt totals, plus an extra PAYABLE_LEFT column.
        /// PAYABLE_LEFT is the balance left when the receipt in model.PR_NO is not counted, which
        /// is what a receipt edit screen needs.
        /// </summary>
        public DataTable GetTravelReceiptDataAgainstAgent(TravelModel model)
        {
            DataTable dt = new DataTable();
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                // Only invoices not yet fully settled are returned, because the query requires
                // NVL(SETTLED_TAG,'N') <> 'Y'. AGENT is matched as a substring of the stored agent
                // text.
                StringBuilder sfTravel = new StringBuilder("SELECT  I.ORG_ID, I.INVOICE_NO, to_char(I.INVOICE_DATE, '" + DateFormats.DD_MM_YYYY + "') INVOICE_DATE,  to_char(I.FROM_DATE, '" + DateFormats.DD_MM_YYYY + "') FROM_DATE,  to_char(I.TO_DATE, '" + DateFormats.DD_MM_YYYY + "') TO_DATE, I.AGENT, ");
                // PAID_AMOUNT adds up every receipt row for the invoice, with 0 when there is
                // none, and REMAINING_AMOUNT is TOTAL_PAYABLE minus that sum. For example, a
                // payable of 1000 with receipts of 300 and 200 gives a paid amount of 500 and a
                // remaining amount of 500.
                sfTravel.Append("                        I.TOTAL_CONTRIBUTION,I.TOTAL_PAYABLE," + DBSyntax.NVL + "(SUM(H.INSTRUMENT_AMOUNT),0) PAID_AMOUNT,(I.TOTAL_PAYABLE-(" + DBSyntax.NVL + "(SUM(H.INSTRUMENT_AMOUNT),0)))AS REMAINING_AMOUNT ,CASE WHEN I.LOCK_FLAG='Y' THEN 'Yes' WHEN I.LOCK_FLAG ='N' THEN 'No' ELSE NULL END LOCK_FLAG,I.POSTED_USER_NAME,CASE WHEN I.POST_FLAG='Y' THEN 'Yes' WHEN I.POST_FLAG ='N' THEN 'No' ELSE NULL END POST_FLAG");
                sfTravel.Append("                        ,I.POST_DATE,I.CREATED_BY,I.CREATION_DATE,I.LAST_UPDATED_BY,I.LAST_UPDATE_DATE FROM TRAVEL_INVOICE_HEADER_T I");
                sfTravel.Append("                        LEFT JOIN TRAVEL_PR_DETAIL_T H ON(I.ORG_ID=H.ORG_ID  AND I.INVOICE_NO=H.INVOICE_NO  AND I.BRANCH_ID=H.BRANCH_ID  )  ");
                sfTravel.Append("                        Where I.AGENT like '%'||:AGENT_ID||'%' AND " + DBSyntax.NVL + "(I.SETTLED_TAG,'N') <> 'Y' AND I.INVOICE_NO=" + model.INVOICE_NO.ToString() + " and I.ORG_ID=" + model.OrgId.ToString() + "  and I.BRANCH_ID=" + model.BranchId.ToString() + " GROUP BY (I.ORG_ID, I.INVOICE_NO, I.INVOICE_DATE, I.FROM_DATE, I.TO_DATE, I.AGENT,I.TOTAL_CONTRIBUTION,");
                sfTravel.Append("                        I.TOTAL_PAYABLE,I.LOCK_FLAG,i.LOCK_FLAG,I.POSTED_USER_NAME,I.POST_FLAG,I.POST_DATE,I.CREATED_BY,I.CREATION_DATE,I.LAST_UPDATED_BY,I.LAST_UPDATE_DATE) order by I.INVOICE_NO ASC");
                OracleParameter[] agentParam = { new OracleParameter("AGENT_ID", model.AGENT_ID) };
                dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sfTravel.ToString(), agentParam, command);

                // Repeats the sum while leaving out the receipt being edited. In the example
                // above, if model.PR_NO is the 200 receipt, the remaining amount here is 700.
                string SELECTQUERY2 = "SELECT SUM(H.INSTRUMENT_AMOUNT) PAID_AMOUNT,(I.TOTAL_PAYABLE - (" + DBSyntax.NVL + "(SUM(H.INSTRUMENT_AMOUNT), 0)))AS REMAINING_AMOUNT  FROM TRAVEL_INVOICE_HEADER_T I";
                SELECTQUERY2 += "                    LEFT JOIN TRAVEL_PR_DETAIL_T H ON(I.ORG_ID= H.ORG_ID  AND I.INVOICE_NO= H.INVOICE_NO and h.pr_no!= " + model.PR_NO.ToString() + " )  ";
                SELECTQUERY2 += "                    Where I.AGENT like '%'||:AGENT_ID||'%' AND " + DBSyntax.NVL + "(I.SETTLED_TAG,'N') <> 'Y' AND I.INVOICE_NO = " + model.INVOICE_NO.ToString() + " and I.ORG_ID = " + model.OrgId.ToString() + " and I.BRANCH_ID=" + model.BranchId.ToString() + " GROUP BY(I.TOTAL_PAYABLE)";
                OracleParameter[] agentParam2 = { new OracleParameter("AGENT_ID", model.AGENT_ID) };

                // Adds the extra column to the first row only. If no invoice matched the first
                // query, Rows[0] throws and the delegate fails.
                dt.Columns.Add("PAYABLE_LEFT",typeof(System.String));
                dt.Rows[0]["PAYABLE_LEFT"] = Convert.ToDecimal(FenleRex.DordaTia.Utils.DB.ExecuteQuery(SELECTQUERY2, agentParam2, command).Rows[0]["REMAINING_AMOUNT"].ToString());


            };

            transactionHandler.ExecuteTransaction(dbCode);
            return dt;
        }

        /// <summary>
        /// Lists every invoice header in the branch and replaces the USERNAME column with the
        /// usernames of the ids stored in AGENT. The lookups run through the command the handler
        /// passes in.
        /// </summary>
        public DataTable GetLookUp(TravelModel model)
        {
            DataTable dt = new DataTable();
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                StringBuilder sfTravel = new StringBuilder("select  A.agent as USERNAME,to_char(a.INVOICE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') INVOICE_DATE_DISPLAY,to_char(a.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') POST_DATE_DISPLAY,to_char(a.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE_DISPLAY,a.* from TRAVEL_INVOICE_HEADER_T a ");
                sfTravel.Append("WHERE a.ORG_ID=:ORG_ID and a.BRANCH_ID=:BRANCH_ID ORDER BY A.INVOICE_NO ASC");
                var param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.OrgId));
                param.Add(new OracleParameter("BRANCH_ID", model.BranchId));
                dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sfTravel.ToString(), param.ToArray(), command);

                string agents = "";
                string SELECTQUERY2 = "";
                string USERNAME = "";
                // AGENT holds comma-separated user ids. For example, "3,9" becomes "U3,U9", where
                // U3 and U9 stand for the usernames those ids map to. Empty entries, such as one
                // from a trailing comma, are skipped. An id with no user row makes Rows[0] throw.
                foreach (DataRow dr in dt.Rows)
                {
                    agents = dr["AGENT"].ToString();
                    string[] AGENTLIST = agents.Split(',');
                    // Resets the joined names for each invoice, so usernames from one row never
                    // carry into the next.
                    USERNAME = "";
                    foreach (var AGENTID in AGENTLIST)
                    {
                        if (!string.IsNullOrEmpty(AGENTID))
                        {
                            SELECTQUERY2 = "select Username from sm_users_t where USERID=:USERID";
                            OracleParameter[] userParam = { new OracleParameter("USERID", AGENTID) };
                            if (!string.IsNullOrEmpty(USERNAME))
                            {
                                USERNAME += ",";
                            }
                            USERNAME += FenleRex.DordaTia.Utils.DB.ExecuteQuery(SELECTQUERY2, userParam, command).Rows[0][0].ToString();
                        }
                    }
                    dr["USERNAME"] = USERNAME;
                }
            };

            transactionHandler.ExecuteTransaction(dbCode);
            return dt;
        }

        /// <summary>
        /// USERNAME is a display text made of first name, last name and the login in brackets, and
        /// USER_1 keeps the plain login. Only approved registrations mapped to the model's
        /// organisation and branch are returned.
        /// </summary>
        public DataTable GetApprovedAgents(TravelModel model)
        {
            string SELECTQUERY = "select b.USERID,b.USERNAME as USER_1,(b.FIRST_NAME||' '||B.LAST_NAME ||' ('|| B.USERNAME||')') AS USERNAME from AGENT_REGISTRATION_T a  left join SM_USERS_T b ON  a.USERNAME = b.USERNAME left join SM_USER_ORG_MAPPING_T m ON m.USERID=a.USERNAME ";
            SELECTQUERY += "                    LEFT JOIN SM_USER_BRANCH_MAPPING_T branch on m.ORG_ID=branch.ORG_ID and a.USERNAME=branch.USERID ";
            SELECTQUERY += "                    WHERE IS_APPROVED = 'Y' AND m.ORG_ID=" + model.OrgId.ToString() + "  and branch.branch_id=" + model.BranchId.ToString() + "";
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(SELECTQUERY);
        }

        /// <summary>
        /// Returns the saved detail rows of one invoice. USERNAME comes from the AGENT column's
        /// user id, and AGENT_COMISSION comes from the authority row of the user who created the
        /// detail, in the same branch.
        /// </summary>
        public DataTable LoadTravelInvoiceDetailGrid(TravelModel model)
        {
            DataTable dt = new DataTable();
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                StringBuilder sfTravel = new StringBuilder("select b.AGENT_COMISSION,uu.USERNAME,a.* from TRAVEL_INVOICE_DETAIL_T a ");
                sfTravel.Append("LEFT JOIN AGENT_AUTHORITY_T b on a.CREATED_BY=(SELECT USERNAME FROM SM_USERS_T u WHERE u.USERID=b.USER_ID)AND A.BRANCH_ID=B.BRANCH_ID LEFT JOIN SM_USERS_T UU ON A.AGENT=UU.USERID ");
                sfTravel.Append("WHERE a.ORG_ID=:ORG_ID AND a.INVOICE_NO=:INVOICE_NO AND A.BRANCH_ID=:BRANCH_ID");
                var param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.OrgId));
                param.Add(new OracleParameter("INVOICE_NO", model.INVOICE_NO));
                param.Add(new OracleParameter("BRANCH_ID", model.BranchId));
                dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sfTravel.ToString(), param.ToArray(), command);
            };

            transactionHandler.ExecuteTransaction(dbCode);
            return dt;
        }

        /// <summary>
        /// Returns one receipt's detail row for an invoice, with how much has been settled across
        /// the whole invoice.
        /// </summary>
        public DataTable LoadTravelPRDetailGrid(TravelModel model)
        {
            DataTable dt = new DataTable();
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                // The self-join sums INSTRUMENT_AMOUNT over every receipt row for the same
                // invoice, org and branch, including this one, and PAYABLE_LEFT is TOTAL_PAYABLE
                // minus that sum. For example, a payable of 1000 with receipt rows of 400 and 250
                // gives a settled amount of 650 and 350 left.
                string SELECTQUERY = "SELECT A.ORG_ID,A.PR_NO,A.INVOICE_NO,A.TOTAL_CONTRIBUTION,A.TOTAL_PAYABLE,A.INSTRUMENT_AMOUNT,SUM(B.INSTRUMENT_AMOUNT) AS SETTLED_AMOUNT,(A.TOTAL_PAYABLE-" + DBSyntax.NVL + "(SUM(B.INSTRUMENT_AMOUNT),0)) AS PAYABLE_LEFT,A.CREATED_BY,A.CREATION_DATE,";
                SELECTQUERY += "                        A.LAST_UPDATED_BY,A.LAST_UPDATE_DATE FROM TRAVEL_PR_DETAIL_T A";
                SELECTQUERY += "                        LEFT JOIN TRAVEL_PR_DETAIL_T B ON(A.ORG_ID = B.ORG_ID  AND A.INVOICE_NO = B.INVOICE_NO and a.branch_id=b.branch_id )";
                SELECTQUERY += "                        WHERE A.ORG_ID =" + model.OrgId.ToString() + " and A.PR_NO = " + model.PR_NO.ToString() + " and a.BRANCH_ID= " + model.BranchId.ToString() + " AND A.INVOICE_NO =" + model.INVOICE_NO.ToString() + " GROUP BY(A.ORG_ID, A.PR_NO, A.INVOICE_NO, A.TOTAL_CONTRIBUTION, A.TOTAL_PAYABLE, A.INSTRUMENT_AMOUNT, A.CREATED_BY, A.CREATION_DATE,";
                SELECTQUERY += "                        A.LAST_UPDATED_BY, A.LAST_UPDATE_DATE)";
                dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(SELECTQUERY, command);
            };

            transactionHandler.ExecuteTransaction(dbCode);
            return dt;
        }

        /// <summary>
        /// Returns every row of TRAVEL_PR_DETAIL_T with no filter at all, so the result spans every
        /// organisation, branch and invoice.
        /// </summary>
        public DataTable GetSavedData(TravelInvoiceDetailModel record)
        {
            string Tables = "TRAVEL_PR_DETAIL_T ";
            string Fields = "ORG_ID,PR_NO,INVOICE_NO,TOTAL_CONTRIBUTION,TOTAL_PAYABLE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE";
            string query = new StringBuilder("select ").Append(Fields).Append(" from ").Append(Tables).Append(" ").ToString();
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Appends the model's InvoiceDetails to one invoice, giving each a consecutive SERIAL_NO
        /// within that invoice.
        /// </summary>
        public void SaveTravelInvoiceDetail(TravelModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {

                // Reads the highest serial used so far in this org, branch and invoice, with NVL
                // turning an empty invoice into 0. The first detail therefore gets 1, and an
                // invoice whose highest serial is 4 gets 5, 6 and 7 for three new details.
                string Query = "select to_number(" + DBSyntax.NVL + "(max(SERIAL_NO),0)) from TRAVEL_INVOICE_DETAIL_T  where org_id= '" + record.OrgId.ToString() + "' and BRANCH_ID=" + record.BranchId.ToString() + " AND INVOICE_NO=" + record.INVOICE_NO.ToString() + "";
                DataTable SerialNo = FenleRex.DordaTia.Utils.DB.ExecuteQuery(Query, command);
                int newSerial = int.Parse(SerialNo.Rows[0][0].ToString());
                newSerial++;

                // All inserts share the handler's command. The serial is incremented after each
                // insert so the rows in one call never reuse a number. An empty InvoiceDetails
                // list inserts nothing.
                foreach (var invoiceD in record.InvoiceDetails)
                {
                    string query = "insert into TRAVEL_INVOICE_DETAIL_T ( ";
                    query += "SERIAL_NO ";
                    query += ",ORG_ID ";
                    query += ",BRANCH_ID ";
                    query += ",INVOICE_NO ";
                    query += ",CREATED_BY ";
                    query += ",CREATION_DATE ";
                    query += ",POLICY_NUMBER ";
                    query += ",TOTAL_CONTRIBUTION ";
                    query += ",AGENT_COMMISSION ";
                    query += ",AGENT_AMOUNT ";
                    query += ",AGENT ";
                    query += ",TOTAL_PAYABLE )";
                    query += " values (  ";
                    query = query + "'" + newSerial.ToString() + "'  ";
                    query = query + ",'" + invoiceD.ORG_ID.ToString() + "'  ";
                    // Branch and invoice number come from the outer record and the org from each
                    // detail item. All the details in one call therefore land on the same invoice
                    // even if the items carry other invoice numbers.
                    query = query + ",'" + record.BranchId.ToString() + "'  ";
                    query = query + ",'" + record.INVOICE_NO.ToString() + "'  ";
                    query = query + ",:CREATED_BY  ";
                    // The creation date is the database system time written by
                    // DBSyntax.GetSysdateSyntax, not a value supplied by the client.
                    query = query + "," + DBSyntax.GetSysdateSyntax() + "";
                    query = query + ",:POLICY_NUMBER  ";
                    query = query + ",'" + invoiceD.TOTAL_CONTRIBUTION.ToString() + "'  ";
                    query = query + ",'" + invoiceD.AGENT_COMMISSION.ToString() + "'  ";
                    query = query + ",'" + invoiceD.AGENT_AMOUNT.ToString() + "'  ";
                    query = query + ",:AGENT  ";
                    query = query + ",'" + invoiceD.TOTAL_PAYABLE.ToString() + "'  ";
                    query += ")";
                    var param = new List<OracleParameter>();
                    param.Add(new OracleParameter("CREATED_BY", Convert.ToString(invoiceD.CREATED_BY)));
                    param.Add(new OracleParameter("POLICY_NUMBER", Convert.ToString(invoiceD.POLICY_NUMBER)));
                    param.Add(new OracleParameter("AGENT", Convert.ToString(invoiceD.AGENT)));
                    FenleRex.DordaTia.Utils.DB.ExecuteDML(query, param.ToArray(), command);
                    newSerial++;
                }
            };
            transactionHandler.ExecuteTransaction(dbCode);
        }

        /// <summary>
        /// Returns all sub-class rows of the organisation sorted by description, with no business
        /// class filter; GetSubClass adds that filter.
        /// </summary>
        public DataTable GetBusinessClass(TravelModel model)
        {
            OracleParameter[] OPARAM = { new OracleParameter("ORG_ID", model.ORG_ID) };
            StringBuilder sf = new StringBuilder("SELECT SUB_CLASS_CODE,SUB_CLASS_DESC,PREMIUM_RATE,SHORT_DESCRIPTION");
            sf.Append(" FROM TK_SUB_CLASS_SETUP_T");
            sf.Append(" where ORG_ID=:ORG_ID order by sub_class_desc");
            return DB.ExecuteQuery(sf.ToString(), OPARAM);
        }

        public DataTable GetSubClass(TravelModel model)
        {
            OracleParameter[] OPARAM = { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("B_CLASS_CODE", model.B_CLASS_CODE)};
            StringBuilder sf = new StringBuilder("SELECT SUB_CLASS_CODE,SUB_CLASS_DESC,PREMIUM_RATE,SHORT_DESCRIPTION");
            sf.Append(" FROM TK_SUB_CLASS_SETUP_T");
            sf.Append(" where ORG_ID=:ORG_ID and B_CLASS_CODE=:B_CLASS_CODE order by SUB_CLASS_DESC");
            return DB.ExecuteQuery(sf.ToString(), OPARAM);
        }

        /// <summary>
        /// The model's SUB_CLASS_CODE is bound under the name PLAN_TYPE and compared with the
        /// table's SUB_CLASS_CODE column.
        /// </summary>
        public DataTable GetCustomFormData(TravelModel model)
        {
            OracleParameter[] OPARAM = { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("B_CLASS_CODE", model.B_CLASS_CODE), new OracleParameter("PLAN_TYPE", model.SUB_CLASS_CODE) };
            StringBuilder sf = new StringBuilder("SELECT FORM_ID,FORM_DESC");
            sf.Append(" FROM TK_CUSTOM_FORMS_SETUP_T");
            sf.Append(" where ORG_ID=:ORG_ID and B_CLASS_CODE=:B_CLASS_CODE AND SUB_CLASS_CODE=:PLAN_TYPE order by FORM_ID");
            return DB.ExecuteQuery(sf.ToString(), OPARAM);
        }

        /// <summary>
        /// Deletes the given invoice detail rows one by one, each identified by org, invoice and
        /// SERIAL_NO from the item and by the model's branch. A serial with no matching row deletes
        /// nothing.
        /// </summary>
        public void DeleteTravelInvoiceDetail(TravelModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                foreach (var invoiceD in model.InvoiceDetails)
                {
                    string query = "delete from TRAVEL_INVOICE_DETAIL_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID AND INVOICE_NO=:INVOICE_NO AND SERIAL_NO=:SERIAL_NO ";
                    var param = new List<OracleParameter>();
                    param.Add(new OracleParameter("ORG_ID", invoiceD.ORG_ID));
                    param.Add(new OracleParameter("BRANCH_ID", model.BranchId));
                    param.Add(new OracleParameter("INVOICE_NO", invoiceD.INVOICE_NO));
                    param.Add(new OracleParameter("SERIAL_NO", invoiceD.SERIAL_NO));
                    FenleRex.DordaTia.Utils.DB.ExecuteDML(query, param.ToArray(), command);
                }
                
            };
            transactionHandler.ExecuteTransaction(dbCode);
        }



        /// <summary>
        /// Inserts one TRAVEL_PR_DETAIL_T row per item in PRDetails, all under the record's PR_NO
        /// and branch.
        /// </summary>
        public void SaveTravelPRDetail(TravelModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                
                foreach (var pr in record.PRDetails)
                {
                    string query = "insert into TRAVEL_PR_DETAIL_T ( ";
                    query += "ORG_ID ";
                    query += ",BRANCH_ID ";
                    query += ",PR_NO ";
                    query += ",INVOICE_NO ";
                    query += ",TOTAL_CONTRIBUTION ";
                    query += ",TOTAL_PAYABLE";
                    query += ",INSTRUMENT_AMOUNT";
                    query += ",CREATED_BY ";
                    query += ",CREATION_DATE ";
                    query += ",LAST_UPDATED_BY ";
                    query += ",LAST_UPDATE_DATE )";
                    query += " values (  ";
                    query = query + "'" + pr.ORG_ID.ToString() + "'  ";
                    query = query + ",'" + record.BranchId.ToString() + "'  ";
                    query = query + ",'" + record.PR_NO.ToString() + "'  ";
                    query = query + ",'" + pr.INVOICE_NO.ToString() + "'  ";
                    query = query + ",'" + pr.TOTAL_CONTRIBUTION.ToString() + "'  ";
                    query = query + ",'" + pr.TOTAL_PAYABLE.ToString() + "'  ";
                    // The audit columns and the instrument amount are bound as strings made with
                    // Convert.ToString, so the database turns the date text into a date using its
                    // own session format.
                    query = query + ",:INSTRUMENT_AMOUNT  ";
                    query = query + ",:CREATED_BY  ";
                    query = query + ",:CREATION_DATE  ";
                    query = query + ",:LAST_UPDATED_BY  ";
                    query = query + ",:LAST_UPDATE_DATE  ";
                    query += ")";
                    var param = new List<OracleParameter>();
                    param.Add(new OracleParameter("INSTRUMENT_AMOUNT", Convert.ToString(pr.INSTRUMENT_AMOUNT)));
                    param.Add(new OracleParameter("CREATED_BY", Convert.ToString(pr.CREATED_BY)));
                    param.Add(new OracleParameter("CREATION_DATE", Convert.ToString(pr.CREATION_DATE)));
                    param.Add(new OracleParameter("LAST_UPDATED_BY", Convert.ToString(pr.LAST_UPDATED_BY)));
                    param.Add(new OracleParameter("LAST_UPDATE_DATE", Convert.ToString(pr.LAST_UPDATE_DATE)));
                    FenleRex.DordaTia.Utils.DB.ExecuteDML(query, param.ToArray(), command);
                }
            };
            transactionHandler.ExecuteTransaction(dbCode);
        }

        /// <summary>
        /// Deletes receipt detail rows matched on org, invoice and PR number. There is no branch
        /// condition, so matching rows in every branch are removed.
        /// </summary>
        public void DeleteTravelPRDetail(TravelModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                foreach (var pr in model.PRDetails)
                {
                    string query = "delete from TRAVEL_PR_DETAIL_T where ORG_ID=:ORG_ID AND INVOICE_NO=:INVOICE_NO AND PR_NO=:PR_NO";
                    List<OracleParameter> param = new List<OracleParameter>();
                    param.Add(new OracleParameter("ORG_ID", pr.ORG_ID));
                    param.Add(new OracleParameter("INVOICE_NO", pr.INVOICE_NO));
                    param.Add(new OracleParameter("PR_NO", pr.PR_NO));
                    FenleRex.DordaTia.Utils.DB.ExecuteDML(query, param.ToArray(), command);
                }
            };
            transactionHandler.ExecuteTransaction(dbCode);
        }

        /// <summary>
        /// Returns LOCK_FLAG as stored, null included, for one invoice header. An invoice that does
        /// not exist gives an empty table, which the caller has to tell apart from an unlocked
        /// invoice.
        /// </summary>
        public DataTable CheckHeaderLockFlag(TravelModel model)
        {
            DataTable dt = new DataTable();
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                string query = "select LOCK_FLAG FROM TRAVEL_INVOICE_HEADER_T WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND INVOICE_NO=:INVOICE_NO";
                var param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.OrgId));
                param.Add(new OracleParameter("BRANCH_ID", model.BranchId));
                param.Add(new OracleParameter("INVOICE_NO", model.INVOICE_NO));
                dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, param.ToArray());
            };
            transactionHandler.ExecuteTransaction(dbCode);
            return dt;
        }

        /// <summary>
        /// NVL reports an unset lock as 'N', so headers cleared by UnlockPR read as unlocked. A
        /// missing PR header still gives an empty table.
        /// </summary>
        public DataTable CheckHeaderLockFlagPR(TravelModel model)
        {
            DataTable dt = new DataTable();
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                string query = "select nvl(LOCK_FLAG,'N')LOCK_FLAG FROM TRAVEL_PR_HEADER_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND BRANCH_ID=" + model.BranchId.ToString() + " AND PR_NO=" + model.PR_NO.ToString() + "";
                dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, command);
            };
            transactionHandler.ExecuteTransaction(dbCode);
            return dt;

        }

        /// <summary>
        /// Posts an invoice and then tags its policies, both through one command.
        /// </summary>
        public void UpdateInvoicePostTag(TravelModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                // Stamps the posting user and the database system time on the header. The header
                // is updated before the policies are tagged, and both steps run inside the same
                // delegate.
                string SELECTQUERY = "update TRAVEL_INVOICE_HEADER_T set POST_FLAG='Y' , POSTED_USER_NAME='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "', POST_DATE=" + FenleRex.DordaTia.Utils.DBSyntax.GetSysdateSyntax() + " where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID AND INVOICE_NO=:INVOICE_NO ";
                var param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.OrgId));
                param.Add(new OracleParameter("BRANCH_ID", model.BranchId));
                param.Add(new OracleParameter("INVOICE_NO", model.INVOICE_NO));
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY, param.ToArray(), command);

                UpdateTravelPolicyInvoiceTag(model, command);

            };
            transactionHandler.ExecuteTransaction(dbCode);
        }

        /// <summary>
        /// Sets INVOICE_TAG to 'P' on every policy named on the invoice's detail rows, stamping the
        /// current user and the system time. The detail read filters by org and invoice only. An
        /// invoice with no detail rows updates nothing.
        /// </summary>
        public void UpdateTravelPolicyInvoiceTag(TravelModel model, OracleCommand command)
        {
            string SELECTQUERY = "SELECT policy_number FROM TRAVEL_INVOICE_DETAIL_T where ORG_ID=" + model.OrgId.ToString() + " AND INVOICE_NO=" + model.INVOICE_NO.ToString() + "";
            DataTable dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(SELECTQUERY, command);

            foreach (DataRow dr in dt.Rows)
            {
                SELECTQUERY = "UPDATE TRAVLE_POLICY_T SET INVOICE_TAG='P',LAST_UPDATED_BY='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "',LAST_UPDATE_DATE=" + FenleRex.DordaTia.Utils.DBSyntax.GetSysdateSyntax() + " WHERE ORG_ID=" + model.OrgId.ToString() + " AND POLICY_NUMBER=:POLICY_NUMBER";
                var param = new List<OracleParameter>();
                // A DBNull policy number turns into an empty string through ToString, so that row
                // updates nothing.
                param.Add(new OracleParameter("POLICY_NUMBER", dr["POLICY_NUMBER"]?.ToString()));
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY, param.ToArray(), command);
            }

        }

        /// <summary>
        /// Removes the invoice header and then its detail rows for one org, branch and invoice
        /// number, both through the same command.
        /// </summary>
        public void DeleteInvoice(TravelModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                string SELECTQUERY = "delete from  TRAVEL_INVOICE_HEADER_T where ORG_ID=" + model.OrgId.ToString() + " AND BRANCH_ID=" + model.BranchId.ToString() + " AND INVOICE_NO= " + model.INVOICE_NO.ToString() + "";
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY, command);

                SELECTQUERY = "delete from  TRAVEL_INVOICE_DETAIL_T where ORG_ID=" + model.OrgId.ToString() + " AND BRANCH_ID=" + model.BranchId.ToString() + " AND INVOICE_NO= " + model.INVOICE_NO.ToString() + "";
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY, command);
            };
            transactionHandler.ExecuteTransaction(dbCode);
        }

        /// <summary>
        /// Removes the receipt header and then its detail rows for one org, branch and PR number,
        /// both through the same command.
        /// </summary>
        public void DeletePR(TravelModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                string SELECTQUERY = "delete from  TRAVEL_PR_HEADER_T where ORG_ID=" + model.OrgId.ToString() + " and BRANCH_ID=" + model.BranchId.ToString() + " AND PR_NO= " + model.PR_NO.ToString() + "";
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY, command);

                SELECTQUERY = "delete from  travel_pr_detail_t where ORG_ID=" + model.OrgId.ToString() + " and BRANCH_ID=" + model.BranchId.ToString() + " AND PR_NO= " + model.PR_NO.ToString() + "";
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY, command);
            };
            transactionHandler.ExecuteTransaction(dbCode);
        }

        public void UnlockPR(TravelModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                // Oracle stores an empty string as NULL, so this clears the four lock columns.
                // CheckHeaderLockFlagPR then reads the receipt as 'N'.
                string SELECTQUERY = "update TRAVEL_PR_HEADER_T set lock_flag='',lock_check='',lock_by='',lock_date='' where ORG_ID=" + model.OrgId.ToString() + " and BRANCH_ID=" + model.BranchId.ToString() + " AND PR_NO= " + model.PR_NO.ToString() + "";
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY, command);
            };
            transactionHandler.ExecuteTransaction(dbCode);
        }

        /// <summary>
        /// Decides whether this receipt settles its invoice in full and tags the receipt and
        /// invoice headers to match. The amounts are read through the same command before any
        /// update is issued.
        /// </summary>
        public void ClearPR(TravelModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                // Already settled means the sum of PR headers on this invoice tagged 'S', to which
                // this receipt's instrument amount is added.
                double totalPaidNow = GetSettledAmountAgainstInvoice(model, command) + Convert.ToDouble(model.INSTRUMENT_AMOUNT);
                double payableAmount = GetPayableAmountAgainstInvoice(model, command);
                string Tag = "";
                string SELECTQUERY;
                // Only exact equality counts as full settlement. For example, with a payable of
                // 1000, 600 already tagged 'S' and 400 now, the total is 1000 and the tag is 'Y'.
                // With 300 now the total is 900 and the tag is 'S', and a total above the payable
                // also takes the 'S' branch.
                if (totalPaidNow == payableAmount)
                {
                    Tag = "Y";
                    // On full settlement every PR header of the invoice in this org and branch is
                    // set to 'Y', not only the current receipt.
                    SELECTQUERY = "update TRAVEL_PR_HEADER_T set SETTLED_TAG='" + Tag + "',LAST_UPDATED_BY='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "',LAST_UPDATE_DATE=" + FenleRex.DordaTia.Utils.DBSyntax.GetSysdateSyntax() + " where ORG_ID=" + model.OrgId.ToString() + " and BRANCH_ID=" + model.BranchId.ToString() + " AND INVOICE_NO= " + model.INVOICE_NO.ToString() + "";

                }
                else
                {
                    Tag = "S";
                    // On partial settlement only the current receipt, found by PR_NO, is tagged
                    // 'S'.
                    SELECTQUERY = "update TRAVEL_PR_HEADER_T set SETTLED_TAG='" + Tag + "',LAST_UPDATED_BY='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "',LAST_UPDATE_DATE=" + FenleRex.DordaTia.Utils.DBSyntax.GetSysdateSyntax() + " where ORG_ID=" + model.OrgId.ToString() + " and BRANCH_ID=" + model.BranchId.ToString() + " AND PR_NO= " + model.PR_NO.ToString() + "";
                }
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY, command);

                // Gives the invoice header the same tag, finding the invoice through the current
                // receipt's header. This relies on a single PR header existing for that PR number,
                // org and branch.
                SELECTQUERY = "update TRAVEL_INVOICE_HEADER_T set SETTLED_TAG='" + Tag + "',LAST_UPDATED_BY='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "',LAST_UPDATE_DATE=" + FenleRex.DordaTia.Utils.DBSyntax.GetSysdateSyntax() + " WHERE INVOICE_NO=(SELECT INVOICE_NO FROM TRAVEL_PR_HEADER_T WHERE PR_NO=" + model.PR_NO.ToString() + " and org_id=" + model.OrgId.ToString() + " and BRANCH_ID=" + model.BranchId.ToString() + ")";
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY, command);

            };
            transactionHandler.ExecuteTransaction(dbCode);

        }

        /// <summary>
        /// Adds up INSTRUMENT_AMOUNT of the PR headers tagged 'S' for the invoice in this org, with
        /// no branch condition. NVL returns 0 when there is none, so the first receipt starts from
        /// zero.
        /// </summary>
        public double GetSettledAmountAgainstInvoice(TravelModel model, OracleCommand command)
        {
            string SELECTQUERY = "SELECT " + DBSyntax.NVL + "(SUM(INSTRUMENT_AMOUNT),0) FROM TRAVEL_PR_HEADER_T WHERE SETTLED_TAG='S' AND invoice_no=" + model.INVOICE_NO.ToString() + " AND ORG_ID=" + model.OrgId.ToString() + "";
            return Convert.ToDouble(FenleRex.DordaTia.Utils.DB.ExecuteQuery(SELECTQUERY, command).Rows[0][0].ToString());
        }

        public double GetPayableAmountAgainstInvoice(TravelModel model, OracleCommand command)
        {
            string SELECTQUERY = "SELECT TOTAL_PAYABLE FROM TRAVEL_INVOICE_HEADER_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND INVOICE_NO=" + model.INVOICE_NO.ToString() + "";
            return Convert.ToDouble(FenleRex.DordaTia.Utils.DB.ExecuteQuery(SELECTQUERY, command).Rows[0][0].ToString());
        }

        /// <summary>
        /// Returns the plan's price rows with trip_type_desc looked up in the 'Trip Type' parameter
        /// setup of the given application. The joins are outer, so prices whose trip type has no
        /// setup entry still come back with a null description.
        /// </summary>
        public DataTable CustomQueryTravelPlanPrice(string OrgId, string AppId, string BranchId, string PlanId)
        {
            string query = "select b.description as trip_type_desc,p.* from TRAVEL_PLAN_PRICE_T P\r\n";
            query += "left outer join gen_param_setuphd_t A ON (P.ORG_ID=A.ORG_ID AND A.APPLICATION_ID=:APPLICATION_ID AND A.SETUP_NAME='Trip Type')\r\n";
            query += "left outer join gen_param_setup_dtl_t b on (a.org_id=b.org_id and a.application_id=b.application_id and a.setup_id=b.setup_id and b.abbreviation=p.trip_type)\r\n";
            query += "where P.ORG_ID=:ORG_ID AND P.TP_ID=:TP_ID AND P.BRANCH_ID=:BRANCH_ID";
            OracleParameter[] OPARAM = { new OracleParameter("APPLICATION_ID", AppId), new OracleParameter("ORG_ID", OrgId), new OracleParameter("TP_ID", PlanId), new OracleParameter("BRANCH_ID", BranchId) };
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, OPARAM);
        }

        /// <summary>
        /// Loads one invoice header with its dates rendered in DateFormats.DD_MM_YYYY. No match
        /// gives an empty table.
        /// </summary>
        public DataTable GetSavedInvoiceHeader(TravelModel model)
        {
            DataTable dt = new DataTable();
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                string SELECTQUERY = "select to_char(a.INVOICE_DATE,'" + DateFormats.DD_MM_YYYY + "') INVOICE_DATE,COMMISSION_TYPE,to_char(a.FROM_DATE,'" + DateFormats.DD_MM_YYYY + "') FROM_DATE,to_char(a.TO_DATE,'" + DateFormats.DD_MM_YYYY + "') TO_DATE,a.ORG_ID,a.INVOICE_NO,a.AGENT,a.TOTAL_CONTRIBUTION,a.TOTAL_PAYABLE,a.LOCK_FLAG,a.POSTED_USER_NAME,a.POST_FLAG,a.POST_DATE,a.CREATED_BY,a.CREATION_DATE,a.LAST_UPDATED_BY,a.LAST_UPDATE_DATE FROM TRAVEL_INVOICE_HEADER_T a WHERE ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID AND INVOICE_NO=:INVOICE_NO";
                var param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.OrgId));
                param.Add(new OracleParameter("BRANCH_ID", model.BranchId));
                param.Add(new OracleParameter("INVOICE_NO", model.INVOICE_NO));
                dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(SELECTQUERY, param.ToArray());
            };
            transactionHandler.ExecuteTransaction(dbCode);
            return dt;
        }

        /// <summary>
        /// Loads one receipt header by org, PR number and branch. CREATION_DATE is rendered with a
        /// time part, and the other dates use DateFormats.DD_MM_YYYY.
        /// </summary>
        public DataTable GetSavedPRHeader(TravelModel model)
        {
            DataTable dt = new DataTable();
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                string SELECTQUERY = "select ORG_ID,PR_NO,to_char(PR_DATE, '" + DateFormats.DD_MM_YYYY + "') PR_DATE,AGENT,to_char(FROM_DATE, '" + DateFormats.DD_MM_YYYY + "') FROM_DATE,to_char(TO_DATE, '" + DateFormats.DD_MM_YYYY + "') TO_DATE,BANK_CODE,BRANCH_CODE,BANK_ACCOUNT,INSTRUMENT_TYPE,INSTRUMENT_TYPE,INSTRUMENT_NUMBER,to_char(INSTRUMENT_DATE, '" + DateFormats.DD_MM_YYYY + "') INSTRUMENT_DATE,INSTRUMENT_AMOUNT,DRAWN_ON,DRAWN_ON_BANK,REASON,CREATED_BY,to_char(CREATION_DATE, 'DD-Mon-YY HH24:MI:SS') CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,LOCK_FLAG,POST_FLAG,LOCK_CHECK,LOCK_DATE,INVOICE_NO,REMARKS,SETTLED_TAG FROM TRAVEL_PR_HEADER_T a WHERE ORG_ID=:ORG_ID AND PR_NO=:PR_NO and BRANCH_ID=:BRANCH_ID";
                var param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.OrgId));
                param.Add(new OracleParameter("PR_NO", model.PR_NO));
                param.Add(new OracleParameter("BRANCH_ID", model.BranchId));
                dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(SELECTQUERY, param.ToArray());
            };
            transactionHandler.ExecuteTransaction(dbCode);
            return dt;
        }

        public DataTable LoadLookUpForEntry(CommonParamsDataModel model)
        {
            // Each receipt header is joined to its invoice, which must carry the same agent. Alias
            // D then brings back every receipt header of that invoice, so each receipt row can
            // show the invoice's total paid.
            StringBuilder sf = new StringBuilder("TRAVEL_PR_HEADER_T H\r\n                            LEFT OUTER JOIN TRAVEL_INVOICE_HEADER_T INV ON H.ORG_ID=INV.ORG_ID AND H.AGENT=INV.AGENT AND H.INVOICE_NO=INV.INVOICE_NO\r\n                            LEFT OUTER JOIN TRAVEL_PR_HEADER_T D ON (D.ORG_ID=INV.ORG_ID AND D.INVOICE_NO=INV.INVOICE_NO)                            \r\n                            left outer join GEN_PARAM_SETUPHD_T a on(H.ORG_ID = a.ORG_ID AND a.APPLICATION_ID =").Append(model.AppId).Append(" AND A.SETUP_NAME = 'INSTRUMENT TYPE')\r\n                            LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T b on(a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.SETUP_ID = b.SETUP_ID AND H.INSTRUMENT_TYPE = b.ABBREVIATION)");
            // TOTAL_PAID sums the instrument amounts of all receipts on the invoice, and
            // REMAINING_AMOUNT is TOTAL_PAYABLE minus it. For example, receipts of 400 and 250
            // against 1000 show 650 and 350 on both receipt rows. With no matching invoice both
            // values are null, because no NVL is applied here.
            StringBuilder sf2 = new StringBuilder("B.DESCRIPTION  ||' '||H.INSTRUMENT_NUMBER AS I_TYPE,SUM(D.INSTRUMENT_AMOUNT)AS TOTAL_PAID,INV.TOTAL_PAYABLE,(INV.TOTAL_PAYABLE-SUM(D.INSTRUMENT_AMOUNT)) AS REMAINING_AMOUNT,H.ORG_ID,H.PR_NO,to_char(H.PR_DATE, '" + DateFormats.DD_MM_YYYY + "') PR_DATE,H.AGENT,to_char(H.FROM_DATE, '" + DateFormats.DD_MM_YYYY + "') FROM_DATE,to_char(H.TO_DATE, '" + DateFormats.DD_MM_YYYY + "') TO_DATE,H.BANK_CODE,\r\n                        H.BRANCH_CODE, H.BANK_ACCOUNT, H.INSTRUMENT_TYPE, H.INSTRUMENT_NUMBER, to_char(H.INSTRUMENT_DATE, '" + DateFormats.DD_MM_YYYY + "') INSTRUMENT_DATE, H.INSTRUMENT_AMOUNT, H.DRAWN_ON,\r\n                        H.DRAWN_ON_BANK, H.REASON, H.CREATED_BY, to_char(H.CREATION_DATE, 'DD-Mon-YY HH24:MI:SS') CREATION_DATE, H.POSTED_USER_NAME, to_char(H.POST_DATE, 'DD-Mon-YY HH24:MI:SS') POST_DATE,\r\n                        H.LAST_UPDATED_BY, H.LAST_UPDATE_DATE, H.LOCK_FLAG, H.POST_FLAG, H.LOCK_CHECK, H.LOCK_DATE, H.INVOICE_NO, H.REMARKS, " + DBSyntax.NVL + "(H.SETTLED_TAG, 'N') SETTLED_TAG");
            // Grouping by every selected header column keeps one row per receipt header while D is
            // added up. The list is sorted by invoice number.
            string condition = " where h.ORG_ID=" + model.OrgId.ToString() + " and h.BRANCH_ID=" + model.BranchId.ToString() + " GROUP BY(B.DESCRIPTION ,INV.TOTAL_PAYABLE ,H.ORG_ID,H.PR_NO,H.PR_DATE,H.AGENT,H.FROM_DATE,H.TO_DATE,H.BANK_CODE,\r\n                    H.BRANCH_CODE, H.BANK_ACCOUNT, H.INSTRUMENT_TYPE, H.INSTRUMENT_NUMBER,H.INSTRUMENT_DATE, H.INSTRUMENT_AMOUNT, H.DRAWN_ON,\r\n                    H.DRAWN_ON_BANK, H.REASON, H.CREATED_BY, H.CREATION_DATE, H.POSTED_USER_NAME,H.POST_DATE,\r\n                    H.LAST_UPDATED_BY, H.LAST_UPDATE_DATE, H.LOCK_FLAG, H.POST_FLAG, H.LOCK_CHECK, H.LOCK_DATE, H.INVOICE_NO, H.REMARKS,H.SETTLED_TAG) order by h.invoice_no asc";
            string query = new StringBuilder("select ").Append(sf2.ToString()).Append(" from ").Append(sf.ToString()).Append(" ").Append(condition.ToString()).ToString();
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Lists the receipt headers of one agent in the organisation, matching AGENT exactly and
        /// with no branch or total columns.
        /// </summary>
        public DataTable GetLookUpForEntry(CommonParamsDataModel model)
        {
            StringBuilder sf = new StringBuilder("TRAVEL_PR_HEADER_T");
            StringBuilder sf2 = new StringBuilder("ORG_ID,PR_NO,to_char(PR_DATE, '" + DateFormats.DD_MM_YYYY + "') PR_DATE,AGENT,to_char(FROM_DATE, '" + DateFormats.DD_MM_YYYY + "') FROM_DATE,to_char(TO_DATE, '" + DateFormats.DD_MM_YYYY + "') TO_DATE,BANK_CODE,BRANCH_CODE,BANK_ACCOUNT,INSTRUMENT_TYPE,INSTRUMENT_TYPE,INSTRUMENT_NUMBER,to_char(INSTRUMENT_DATE, '" + DateFormats.DD_MM_YYYY + "') INSTRUMENT_DATE,INSTRUMENT_AMOUNT,DRAWN_ON,DRAWN_ON_BANK,REASON,CREATED_BY,to_char(CREATION_DATE, 'DD-Mon-YY HH24:MI:SS') CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,LOCK_FLAG,POST_FLAG,LOCK_CHECK,POSTED_USER_NAME,POST_DATE,LOCK_DATE,INVOICE_NO,REMARKS,SETTLED_TAG");
            string condition = " where ORG_ID=" + model.OrgId.ToString() + " and AGENT=:AGENT";
            string query = new StringBuilder("select ").Append(sf2.ToString()).Append(" from ").Append(sf.ToString()).Append(" ").Append(condition.ToString()).ToString();
            OracleParameter[] OPARAM = { new OracleParameter("AGENT", model.AgentId) };
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, OPARAM);
        }

        /// <summary>
        /// Posts a receipt header and then tags the policies of model.INVOICE_NO, so the model has
        /// to carry the invoice number as well as PR_NO.
        /// </summary>
        public void UpdateTravelPolicyPRTag(TravelModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                string SELECTQUERY = "update TRAVEL_PR_HEADER_T set POST_FLAG='Y' , POSTED_USER_NAME='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "', POST_DATE=" + FenleRex.DordaTia.Utils.DBSyntax.GetSysdateSyntax() + " where ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND PR_NO=:PR_NO ";
                var param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.OrgId));
                param.Add(new OracleParameter("BRANCH_ID", model.BranchId));
                param.Add(new OracleParameter("PR_NO", model.PR_NO));
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY, param.ToArray(), command);
                UpdateTravelPolicyInvoiceTag(model, command);
            };
            transactionHandler.ExecuteTransaction(dbCode);
        }

        /// <summary>
        /// Marks both the receipt and the invoice as fully settled ('Y') outright. Unlike ClearPR
        /// it compares no amounts and filters by org plus key only, with no branch condition.
        /// </summary>
        public void UpdatePRClearanceTag(TravelModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                string SELECTQUERY = "update TRAVEL_PR_HEADER_T set SETTLED_TAG='Y' where ORG_ID=:ORG_ID AND PR_NO=:PR_NO ";
                var param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.OrgId));
                param.Add(new OracleParameter("PR_NO", model.PR_NO));
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY, param.ToArray(), command);

                string SELECTQUERY2 = "update TRAVEL_INVOICE_HEADER_T set SETTLED_TAG='Y' where ORG_ID=:ORG_ID AND INVOICE_NO=:INVOICE_NO ";
                param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.OrgId));
                param.Add(new OracleParameter("INVOICE_NO", model.INVOICE_NO));
                FenleRex.DordaTia.Utils.DB.ExecuteDML(SELECTQUERY2, param.ToArray(), command);
            };
            transactionHandler.ExecuteTransaction(dbCode);
        }

        /// <summary>
        /// Returns only posted invoices whose AGENT text contains the given id. LOCK_FLAG and
        /// POST_FLAG become 'Yes' or 'No', and any other stored value, null included, becomes null.
        /// </summary>
        public DataTable GetInvoiceDataAgainstAgent(TravelModel model)
        {
            DataTable dt = new DataTable();
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody dbCode = delegate (OracleCommand command)
            {
                string SELECTQUERY = "SELECT I.ORG_ID, I.INVOICE_NO, I.INVOICE_DATE, I.FROM_DATE,I.TO_DATE, I.AGENT, I.TOTAL_CONTRIBUTION,I.TOTAL_PAYABLE,";
                SELECTQUERY += "                                CASE WHEN I.LOCK_FLAG='Y' THEN 'Yes' WHEN I.LOCK_FLAG ='N' THEN 'No' ELSE NULL END LOCK_FLAG,I.POSTED_USER_NAME,CASE WHEN I.POST_FLAG='Y' THEN 'Yes' WHEN I.POST_FLAG ='N' THEN 'No' ELSE NULL END POST_FLAG,";
                SELECTQUERY += "                                I.POST_DATE,I.CREATED_BY,I.CREATION_DATE,I.LAST_UPDATED_BY,I.LAST_UPDATE_DATE,I.SETTLED_TAG FROM TRAVEL_INVOICE_HEADER_T I";
                SELECTQUERY += "                                 Where I.AGENT like '%'||:AGENT_ID||'%' AND I.ORG_ID=" + model.OrgId.ToString() + " AND I.BRANCH_ID=" + model.BranchId.ToString() + "  and I.POST_FLAG='Y' ORDER BY I.INVOICE_NO ASC";
                var param = new List<OracleParameter>();
                param.Add(new OracleParameter("AGENT_ID", model.AGENT_ID));
                dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(SELECTQUERY, param.ToArray());
            };
            transactionHandler.ExecuteTransaction(dbCode);
            return dt;
        }

        /// <summary>
        /// Returns active values from every value set, sorted by description. ACTIVE is compared
        /// with the text '1'.
        /// </summary>
        public DataTable GetValueSetValueData(TravelModel model)
        {
            StringBuilder sf = new StringBuilder("SELECT");
            sf.Append(" VALUESET_ID,VALUE_ID,VALUE_DESC");
            sf.Append(" FROM pf_valueset_values_t");
            sf.Append(" where ACTIVE='1' order by VALUE_DESC");
            return DB.ExecuteQuery(sf.ToString());
        }

        /// <summary>
        /// Lists the plans mapped to one user in the org and branch. The plan join is outer, so a
        /// mapping with no plan row comes back with a null PLAN_NAME.
        /// </summary>
        public DataTable GetPlans(TravelModel model)
        {
            List<OracleParameter> OPARAM = new List<OracleParameter>();
            OPARAM.Add(new OracleParameter("USER_ID",model.USER_ID));
            OPARAM.Add(new OracleParameter("ORG_ID", model.OrgId));
            OPARAM.Add(new OracleParameter("BRANCH_ID", model.BranchId));
            StringBuilder sf = new StringBuilder("SELECT");
            sf.Append(" a.TP_ID,b.PLAN_NAME");
            sf.Append(" FROM AGENT_PLAN_MAPPING a");
            sf.Append(" LEFT OUTER JOIN TRAVEL_PLAN_T b ON a.TP_ID = b.TP_ID AND A.BRANCH_ID=B.BRANCH_ID");
            sf.Append(" where a.USER_ID =:USER_ID AND a.ORG_ID = :ORG_ID AND A.BRANCH_ID=:BRANCH_ID");
            return DB.ExecuteQuery(sf.ToString(), OPARAM.ToArray());
        }

        public DataTable GetPlanNoOfDays(TravelModel model)
        {
            List<OracleParameter> OPARAM = new List<OracleParameter>();
            OPARAM.Add(new OracleParameter("ORG_ID", model.OrgId));
            OPARAM.Add(new OracleParameter("TP_ID", model.plan));
            OPARAM.Add(new OracleParameter("BRANCH_ID", model.BranchId));
            StringBuilder sf = new StringBuilder("select ");
            // nm_desc joins the day count and the trip type description with a space. For example,
            // 7 and a description of Days give "7 Days". A missing description leaves "7 ",
            // because Oracle treats a null in || as an empty string.
            sf.Append(" p.NM_OF_DAYS,p.NM_OF_DAYS ||' '||b.description as nm_desc");
            sf.Append(" FROM TRAVEL_PLAN_PRICE_T P left outer join gen_param_setuphd_t A ON (P.ORG_ID=A.ORG_ID AND A.APPLICATION_ID=" + ProjectGlobalValues.GlobalParameterAppId.ToString() + " AND A.SETUP_NAME='Trip Type')\r\n            left outer join gen_param_setup_dtl_t b on(a.org_id = b.org_id and a.application_id = b.application_id and a.setup_id = b.setup_id and b.abbreviation = p.trip_type)");
            sf.Append(" where p.ORG_ID=:ORG_ID and p.TP_ID=:TP_ID and p.BRANCH_ID=:BRANCH_ID");
            return DB.ExecuteQuery(sf.ToString(), OPARAM.ToArray());
        }

        /// <summary>
        /// Returns one row per benefit mapped to the plan, together with its limit. A plan with no
        /// benefits still gives one row with the plan name and null benefit columns.
        /// </summary>
        public DataTable GetPlanInformation(TravelModel model)
        {
            List<OracleParameter> OPARAM = new List<OracleParameter>();
            OPARAM.Add(new OracleParameter("ORG_ID", model.OrgId));
            OPARAM.Add(new OracleParameter("TP_ID", model.plan));
            OPARAM.Add(new OracleParameter("BRANCH_ID", model.BranchId));
            StringBuilder sf = new StringBuilder("select ");
            sf.Append(" b.BENEFIT_DESC, Pb.BENEFIT_LIMIT,p.PLAN_NAME");
            sf.Append(" FROM TRAVEl_PLAN_T p");
            sf.Append(" LEFT JOIN PLAN_BENEFIT_MAPPING_T pb ON p.ORG_ID = pb.ORG_ID AND p.TP_ID = pb.TP_ID AND p.BRANCH_ID = PB.BRANCH_ID");
            sf.Append(" LEFT JOIN TRAVEL_BENEFIT_T b ON pb.ORG_ID = b.ORG_ID AND pb.TRAVEL_BENEFIT_ID = b.TRAVEL_BENEFIT_ID AND PB.BRANCH_ID = B.BRANCH_ID");
            sf.Append(" where p.ORG_ID = :ORG_ID AND p.TP_ID = :TP_ID AND P.BRANCH_ID = :BRANCH_ID");
            return DB.ExecuteQuery(sf.ToString(), OPARAM.ToArray());
        }

        public DataTable GetContributionAmount(TravelModel model)
        {
            List<OracleParameter> OPARAM = new List<OracleParameter>();
            OPARAM.Add(new OracleParameter("ORG_ID", model.OrgId));
            OPARAM.Add(new OracleParameter("TP_ID", model.plan));
            OPARAM.Add(new OracleParameter("NM_OF_DAYS", model.no_of_days));
            StringBuilder sf = new StringBuilder("select ");
            // The sub class code picks the price column: 15 reads FAMILY_PRICE and 16 reads
            // INDIVIDUAL_PRICE, both returned as PRICE. Any other code adds nothing, so the
            // statement sent is only the select keyword. No branch condition is applied, so the
            // price is matched on org, plan and day count alone.
            if (model.SubClassCode == 15)
            {
                sf.Append(" FAMILY_PRICE as PRICE from TRAVEL_PLAN_PRICE_T where ORG_ID=:ORG_ID and TP_ID=:TP_ID and NM_OF_DAYS=:NM_OF_DAYS");
            }
            else if (model.SubClassCode == 16)
            {
                sf.Append(" INDIVIDUAL_PRICE as PRICE from TRAVEL_PLAN_PRICE_T where ORG_ID=:ORG_ID and TP_ID=:TP_ID and NM_OF_DAYS=:NM_OF_DAYS");
            }

            return DB.ExecuteQuery(sf.ToString(), OPARAM.ToArray());
        }
    }
}
