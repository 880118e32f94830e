/*
 * Reads setup and policy data from Oracle for the GLAS screens. Each method puts values from a DTO
 * into named OracleParameters, builds SQL text in a StringBuilder, and passes both to
 * DB.ExecuteQuery, returning the resulting DataTable or DataSet as is. GetOrgParameterNew is a
 * dispatcher: from the request's SetupName it picks one of these lookups, or the generic
 * GetOrgParameter with a table name and SQL suffix. ListOfPendingMemberExcelReport runs three
 * queries in a fixed order; the first collects master references, and its results are spliced as
 * literal IN lists into the detail and summary queries that follow. None of the shown methods
 * writes shared state; they only read through DB.
 */
using DevExpress.Spreadsheet;
using DevExpress.Web;
using DevExpress.XtraPrinting;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using QRCoder;
using System;
using System.Collections.Generic; 
using System.Data;
using System.Web;
using System.Linq;
using System.Resources;
using System.Security.AccessControl;
using System.Text;
using System.Web.Configuration;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using static FenleRex.WelneLix.Services.CommonParamsService;

namespace FenleRex.WelneLix.Services
{
    public partial class CommonParamsGLASService
    {
        /// <summary>
        /// Returns the SETUP_ID of the generic setup header named 'MAIN PRODUCT' for the given org
        /// and application, so an empty table means no such header exists. Both ids are bound as
        /// strings.
        /// </summary>
        public DataTable BtnAddNewApplication(BaseDTO record)
        {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", record.OrgId.ToString()),
                                           new OracleParameter("APPLICATION_ID", record.AppId.ToString())
            };
            var sbSql = new StringBuilder(" Select SETUP_ID from GEN_PARAM_SETUPHD_T ");
            sbSql.Append(" Where ORG_ID=:ORG_ID and APPLICATION_ID=:APPLICATION_ID and SETUP_NAME='MAIN PRODUCT'");

            return DB.ExecuteQuery(sbSql.ToString(), objParam);
        }

        /// <summary>
        /// Lists each master reference number once for documents whose producer is the given agent;
        /// PRODUCER_CODE is bound from AgentId.
        /// </summary>
        public DataTable GetProducerPolicies(CommonParamsDataModel record)
        {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", record.OrgId),
                                           new OracleParameter("PRODUCER_CODE", record.AgentId)
            };
            StringBuilder sbSql = new StringBuilder(" select distinct a.MASTER_REF_NO from TK_DOC_HEADER_T a");
            // DB.GetWhereFromParamWithAlias produces the filter clause from this parameter array
            // and the alias a, so the clause depends on the parameter names given above.
            sbSql.Append(DB.GetWhereFromParamWithAlias(objParam,"a"));
            return DB.ExecuteQuery(sbSql.ToString(), objParam);
        }

        /// <summary>
        /// Reads the mortality table with no org or other filter, drops duplicate rows and orders
        /// by MORTALITYID.
        /// </summary>
        public DataTable GetMortality()
        {
            StringBuilder sbSql = new StringBuilder("select distinct MR.MORTALITYID,  MR.AGE, MR.RATE , MR.YEAR from MORTALITY_RATE MR ORDER BY MR.MORTALITYID ASC");
            return DB.ExecuteQuery(sbSql.ToString());
        }

        public DataTable GetPeriodsData(CommonParamsDataModel model)
        {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", model.OrgId.ToString()),
                                           new OracleParameter("BRANCH_ID", model.BranchId.ToString())
            };
            // Dates come back as text in DateFormats.DD_MM_YYYY rather than as date values, so
            // callers that sort or compare them must parse them first. Only periods marked
            // START_PERIOD='Y' for the given org and branch are returned.
            var sbSql = new StringBuilder("select distinct to_char(FROM_DATE, '" + DateFormats.DD_MM_YYYY + "') FROM_DATE, to_char(TO_DATE, '" + DateFormats.DD_MM_YYYY + "') TO_DATE, STATUS, BRANCH_ID ");
            sbSql.Append(" from GL_PERIOD_SETUP_T ");
            sbSql.Append(" Where org_Id =:ORG_ID AND BRANCH_ID =:BRANCH_ID and START_PERIOD ='Y'");

            return DB.ExecuteQuery(sbSql.ToString(), objParam);
        }

        public DataTable GetRequirementDetails(CommonParamsDataModel model)
        {

            OracleParameter[] objParam = { new OracleParameter("ORG_ID", model.OrgId),
                                           new OracleParameter("REQ_CODE", model.RequirementCode) };
            // The left join keeps requirement rows that have no medical test, with MEDICALNAME
            // null in that case. ATTACHMENT is returned twice with the same value, raw and under
            // the alias ATTACHMENT_FORMATTED.
            var sbSql = new StringBuilder(@"select a.ORG_ID,a.REQ_CODE,a.REQ_DTL_CODE,a.DESCRIPTION, a.ATTACHMENT ATTACHMENT_FORMATTED,a.ACTIVE,a.SHORT_DESC,a.REMARKS,a.ATTACHMENT,ms.DESCRIPTION MEDICALNAME,a.MEDICAL_TEST_CODE " +
 " from GLAS_UNDWT_REQ_DTL_SETUP_T a left join IL_MEDICAL_TEST_SETUP_T ms on a.MEDICAL_TEST_CODE=ms.MEDICAL_TEST_CODE and a.org_id=ms.org_id ");
            // Rows come back newest detail code first, since REQ_DTL_CODE is sorted descending.
            sbSql.Append(" where a.org_id=:ORG_ID and a.REQ_CODE=:REQ_CODE order by a.REQ_DTL_CODE desc");

            return DB.ExecuteQuery(sbSql.ToString(), objParam);
        }


        /// <summary>
        /// Sends the request to a lookup by SetupName. Matching is exact and case-sensitive, and an
        /// unknown name throws CustomException. For plain setup tables, the third argument is SQL
        /// text appended after the org filter, so it must start with AND or ORDER BY.
        /// </summary>
        public DataTable GetOrgParameterNew(BaseDTO model)
        {
            // The checks run top to bottom and return on the first match, and a null SetupName
            // matches none of the literals and ends in the exception. Several names share a table
            // with different suffixes: GL_SUBLEDGER_ACCOUNTS is filtered by SL_TYPE EMP, POL or
            // CLM, and GLAS_SERVICE_PROVIDER_T is ordered for GetProducer but not for
            // GetServiceProvider.
            if (model.SetupName == "NatureOfBusiness") return GetNatureOfBusiness(model);
            else if (model.SetupName == "Channel") return GetChannel(model);
            else if (model.SetupName == "BU") return GetOrgParameter(model, "BUSINESS_UNIT_T", "AND ACTIVE='Y'");
            else if (model.SetupName == "LOB") return GetOrgParameter(model, "LINE_OF_BUSINESS_T", "AND ACTIVE='Y'");
            else if (model.SetupName == "DocumentType") return GetOrgParameter(model, "DOCUMENT_TYPE_SETUP_T", "");
            else if (model.SetupName == "TakafulType") return GetOrgParameter(model, "TAKAFUL_TYPE_SETUP_T", "");
            else if (model.SetupName == "IncomeBand") return GetOrgParameter(model, "GLAS_INCOME_BAND_T", "and ACTIVE='Y' ORDER BY BAND_CODE");
            else if (model.SetupName == "GetDiseases") return GetOrgParameter(model, "GLAS_DISEASE_SETUP_T", "and ACTIVE='Y' ORDER BY DISEASE_CODE");
            else if (model.SetupName == "GetExclusions") return GetOrgParameter(model, "TK_EXCLUSION_SETUP_T", "order by EX_CODE");
            else if (model.SetupName == "GetConditions") return GetOrgParameter(model, "TK_CONDITION_SETUP_T", "order by CN_CODE");
            else if (model.SetupName == "GetCharges") return GetCharges(model);
            else if (model.SetupName == "GetReceivableFrom") return GetOrgParameter(model, "TK_AGENT_SETUP_T", "order by AGENT_DESC");
            else if (model.SetupName == "GetProducer") return GetOrgParameter(model, "GLAS_SERVICE_PROVIDER_T", "order by SP_DESC");
            else if (model.SetupName == "GetProducerName") return GetOrgParameter(model, "TK_AGENCY_SETUP_T", "order by AGENCY_DESC");
            else if (model.SetupName == "GetAgent") return GetAgent(model);
            else if (model.SetupName == "GetDimensionEmployee") return GetOrgParameter(model, "GL_SUBLEDGER_ACCOUNTS", "and SL_TYPE='EMP' AND ACTIVE='Y' AND SL_DESC IS NOT NULL order by SL_CODE asc");
            else if (model.SetupName == "GetDimensionPolicies") return GetOrgParameter(model, "GL_SUBLEDGER_ACCOUNTS", "and SL_TYPE='POL' AND ACTIVE='Y' AND SL_DESC IS NOT NULL order by SL_CODE asc");
            else if (model.SetupName == "GetCreatedBy") return GetCreatedBy(model);
            else if (model.SetupName == "GetCoaCode") return GetCoaCode(model);
            else if (model.SetupName == "GetDimensionClaim") return GetOrgParameter(model, "GL_SUBLEDGER_ACCOUNTS", "and SL_TYPE='CLM' AND ACTIVE='Y' AND SL_DESC IS NOT NULL order by SL_CODE asc");
            else if (model.SetupName == "GetExpenseMargin") return GetOrgParameter(model, "GLAS_EXPENSE_MARGIN_SETUP_T", "AND ACTIVE='Y'");
            else if (model.SetupName == "GetFund") return GetOrgParameter(model, "FUND_SETUP_T", "AND ACTIVE='Y'");
            else if (model.SetupName == "GetServiceProvider") return GetOrgParameter(model, "GLAS_SERVICE_PROVIDER_T", "");
            else if (model.SetupName == "GetRelation") return GetOrgParameter(model, "GLAS_RELATION_SETUP_T", "and ACTIVE='Y'  ORDER BY RELATION_CODE");
            else if (model.SetupName == "GetDeduction") return GetDeduction(model);
            else if (model.SetupName == "GetLetters") return GetLetters(model);
            else if (model.SetupName == "GetEmployeeName") return GetEmployeeName(model);
            else if (model.SetupName == "GetAgentFullInfo") return GetAgentFullInfo(model);
            else if (model.SetupName == "GetAssessment") return GetAssessment(model);
            else if (model.SetupName == "GetAgentReinstateReason") return GetOrgParameter(model, "AM_AGENT_REINSTATE_REASON_T", "");
            else if (model.SetupName == "GetAgentTransferReason") return GetOrgParameter(model, "AM_AGENT_TRANSFER_REASON_T", "");
            else if (model.SetupName == "GetOrgBranch") return GetOrgBranch(model);
            else if (model.SetupName == "GetProductCategory") return GetProductCategory(model);
            else if (model.SetupName == "GetAgentHierarchyReason") return GetOrgParameter(model, "AM_AGENT_HIERARCHY_REASON_T", "");
            else if (model.SetupName == "GetSubledgerTypes") return GetSubledgerTypes(model);
            else if (model.SetupName == "GetICD") return GetICD(model);
            else if (model.SetupName == "GetSavedMedicalEntityCategory") return GetSavedMedicalEntityCategory(model);
            else if (model.SetupName == "GetFieldTypes") return GetFieldTypes(model);
            else if (model.SetupName == "MainProduct") return GetMainProductWithoutAppId(model);
            else if (model.SetupName == "GetCompensationType") return GetOrgParameter(model, "AM_COMPENSATION_TYPE_T", "");
            else if (model.SetupName == "GetKPIType") return GetOrgParameter(model, "AM_KPI_TYPE_T", "");
            else if (model.SetupName == "GetFormula") return GetFormula(model);
            else if (model.SetupName == "LoadBranches") return LoadBranches(model);

            else throw new CustomException("Not a valid Parameter Type: " + model.SetupName);
        }

        /// <summary>
        /// Lists every branch of the org, with no active flag or ordering. It is also reached
        /// through GetOrgParameterNew with SetupName "LoadBranches".
        /// </summary>
        public DataTable LoadBranches(BaseDTO model)
            {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", model.OrgId.ToString()) };
            StringBuilder sbSql = new StringBuilder("select a.BRANCH_ID,a.BRANCH_DESC  from TK_BRANCH_SETUP_T a  where a.ORG_ID=:ORG_ID");
            return DB.ExecuteQuery(sbSql.ToString(), objParam);
            }
        /// <summary>
        /// Builds the pending member report as a DataSet with two tables. The first has one detail
        /// row per insured item flagged over age, over FCL or below age and still without a
        /// decision code; the second summarises those items by requirement category. The value
        /// "Select" or "All" in MasterRefNo, AgentName or PolicyHolderName means that field sets no
        /// direct filter.
        /// </summary>
        public DataSet ListOfPendingMemberExcelReport(CommonParamsDataModel model)
        {
            // recordCount counts the master references appended so far and controls where commas
            // and 1000-item breaks go below.
            int recordCount = 0;
            StringBuilder MstrRef = new StringBuilder();
            StringBuilder endorsementNo = new StringBuilder();
            DataSet datas = new DataSet();

            var smsParam = new List<OracleParameter> { new OracleParameter("ORG_ID", model.OrgId.ToString()) };
            // Finds the highest endorsement number for each master reference among the org's
            // policy documents (Document_type 'P'). The joins to agent and client are there so the
            // optional filters below can test ch.AGENT_ID and b.CLIENT_CODE.
            var sms = new StringBuilder("SELECT a.MASTER_REF_NO, max(endorsement_no) ENDORSEMENT_NO FROM TK_DOC_HEADER_T a LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.PRODUCER_CODE  = ch.AGENT_ID) " +
                " LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE) WHERE a.ORG_ID=:ORG_ID and a.Document_type = 'P' ");
            // A null MasterRefNo passes both checks, so the filter is added with a null value,
            // which no row equals.
            if (model.MasterRefNo != "Select" && model.MasterRefNo != "All")
            {
                sms.Append(" and a.MASTER_REF_NO =:MASTER_REF_NO");
                smsParam.Add(new OracleParameter("MASTER_REF_NO", model.MasterRefNo));
            }
            // AgentName only decides whether to filter; the value bound is AGENT_ID.
            if (model.AgentName != "Select" && model.AgentName != "All")
            {
                sms.Append(" and ch.AGENT_ID = :AGENT_ID");
                smsParam.Add(new OracleParameter("AGENT_ID", model.AGENT_ID.ToString()));
            }
            // PolicyHolderName only decides whether to filter; PolicyId supplies the CLIENT_CODE
            // value.
            if (model.PolicyHolderName != "Select" && model.PolicyHolderName != "All")
            {
                sms.Append(" and b.CLIENT_CODE = :CLIENT_CODE");
                smsParam.Add(new OracleParameter("CLIENT_CODE", model.PolicyId.ToString()));
            }
            // Grouping gives one row per master reference, so each reference appears once in the
            // IN lists built next.
            sms.Append(" GROUP BY a.MASTER_REF_NO ");

            // Parameters were added in the same order their placeholders appear in the text:
            // ORG_ID, then MASTER_REF_NO, AGENT_ID and CLIENT_CODE when present.
            DataTable mstrrefNo = DB.ExecuteQuery(sms.ToString(), smsParam.ToArray());
            // Builds comma-separated lists of quoted master references, for example
            // 'M1','M2','M3', split into IN lists of at most 1000 items. recordCount keeps the
            // comma off the first item.
            if (mstrrefNo.Rows.Count > 0)
            {
                foreach (DataRow row in mstrrefNo.AsEnumerable())
                {
                    if (recordCount == 0)
                    {
                        MstrRef.Append("'" + row["MASTER_REF_NO"]?.ToString() + "'");
                        endorsementNo.Append("'" + row["ENDORSEMENT_NO"]?.ToString() + "'");
                    }
                    else
                    {
                        // Oracle rejects an IN list of more than 1000 expressions, so every 1000th
                        // item closes the list and opens a new OR'd one. With 1001 references,
                        // item index 1000 yields ('M1',...,'M1000') or a.MASTER_REF_NO in
                        // ('M1001'). This parses only because callers wrap MstrRef in
                        // (a.MASTER_REF_NO in ( ... )).
                        MstrRef.Append(recordCount % 1000 == 0 ? ") or a.MASTER_REF_NO in (" : ",");
                        endorsementNo.Append(',');
                        MstrRef.Append("'" + row["MASTER_REF_NO"]?.ToString() + "'");
                        endorsementNo.Append("'" + row["ENDORSEMENT_NO"]?.ToString() + "'");
                    }
                    recordCount++;
                }
            }
            else
            {
                // With no matching references the list becomes NULL, and a.MASTER_REF_NO in (NULL)
                // is never true, so every query that uses the list returns no rows.
                MstrRef.Append("NULL");
            }
            
            // AS_AT_DATE is bound from model.AsAtDate and compared with trunc(a.gdh_expiry_date),
            // so only policies expiring on or after that day are reported.
            var sbParam = new List<OracleParameter> { new OracleParameter("ORG_ID", model.OrgId.ToString()),
                                                      new OracleParameter("AS_AT_DATE", model.AsAtDate) };
            // The query keeps only the latest endorsement for each master reference and issue
            // count, and it needs RECORD_TYPE 'O' when that endorsement is 0 and 'P' otherwise.
            // For example, with endorsements 0, 1 and 2, only endorsement 2 rows of type 'P'
            // qualify. Because the conditions on e and i sit in WHERE, rows with no primary
            // contact person or no insured item are dropped despite the outer joins.
            var sbSql = new StringBuilder();
            // ApprovedTakafulSum caps the requested sum at FCL, and PendingTakaful is the excess.
            // SUM_INSURED 500000 with FCL 300000 gives 300000 approved and 200000 pending, while
            // SUM_INSURED 200000 gives 200000 approved and 0 pending. LISTAGG joins the distinct
            // SHORT_DESC values of an item's medical rows (UW_STATUS other than 'N') into one
            // InfoReq text, ordered by display_order.
            sbSql.AppendLine("SELECT \r\n" +
                "            initcap(" + DBSyntax.NVL + "(i.FIRST_NAME, '-')) EmployeeName,\r\n" +
            "            i.item_no CertificateNo,\r\n" +
            "            to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + "') DOB,\r\n" +
            "            i.age Age,\r\n" +
            "            i.SUM_INSURED RequestedTakafulSum,\r\n" +
            "            CASE WHEN " + DBSyntax.NVL + "(i.SUM_INSURED,0) > " + DBSyntax.NVL + "(i.FCL,0) THEN i.FCL ELSE i.SUM_INSURED END AS ApprovedTakafulSum,\r\n" +
            "            CASE WHEN " + DBSyntax.NVL + "(i.SUM_INSURED,0) > " + DBSyntax.NVL + "(i.FCL,0) THEN (i.SUM_INSURED - i.FCL) ELSE 0 END AS PendingTakaful,\r\n" +
            "            ben.gross_rate GrossRate,\r\n" +
            "            b.CLIENT_DESC ParticipantName,\r\n" +
            "            to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') PolicyStartDate,\r\n" +
            "            to_char(a.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') PolicyEndDate,\r\n" +
            "            ch.AGENT_NAME agentname,\r\n" +
            "            LISTAGG(DISTINCT SHORT_DESC, ', ') WITHIN GROUP (ORDER BY med.display_order ASC) AS InfoReq\r\n" +
            "            FROM TK_DOC_HEADER_T a \r\n" +
            "            LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.PRODUCER_CODE = ch.AGENT_ID)\r\n" +
            "            LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)\r\n" +
            "            LEFT OUTER JOIN GLAS_DOC_BENEFIT_T ben ON (ben.ORG_ID = a.ORG_ID and ben.BRANCH_ID = a.BRANCH_ID and ben.product_code = a.product_code and ben.sub_product_code = a.sub_product_code and ben.takaful_type = a.takaful_type and ben.document_type = a.document_type and ben.record_type = a.record_type and ben.document_no = a.document_no and ben.document_year = a.document_year and ben.issue_count = a.issue_count and ben.endorsement_no = a.endorsement_no and ben.application_id = a.application_id AND ben.BENEFIT_TYPE='B')\r\n" +
            "            LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)\r\n" +
            "            LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = a.ORG_ID AND e.CLIENT_CODE = a.PPS_PARTY_CODE AND e.BUS_UNIT_CODE = i.item_branch_id)\r\n" +
            "            LEFT OUTER JOIN GLAS_DOC_MED_DTL_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code and a.sub_product_code = med.sub_product_code and a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type and a.document_no = med.document_no and a.document_year = med.document_year and a.issue_count = med.issue_count and a.endorsement_no = med.endorsement_no and a.application_id = med.application_id AND i.item_no = med.ITEM_NO AND med.UW_STATUS <> 'N')\r\n" +
            "            LEFT OUTER JOIN glas_undwt_req_setup_t u ON (a.org_id = u.org_id AND u.REQ_CODE = MED.UW_CODE)  \r\n" +
            "            WHERE i.DECISION_CODE IS NULL and e.CONTACT_TYPE = 'P' AND e.CATEGORY = 'P' AND a.ORG_ID =:ORG_ID and a.Document_type = 'P' \r\n" +
            "            and trunc(a.gdh_expiry_date) >= :AS_AT_DATE AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y') OR (i.below_age_tag = 'Y')) and a.RECORD_TYPE = case a.Endorsement_No when 0 then 'O' ELSE 'P' END and a.Endorsement_No = (select max(dh.endorsement_no) from TK_DOC_HEADER_T dh where dh.master_ref_no = a.master_ref_no and dh.issue_count = a.issue_count)");
            // In "Agent Wise" mode the client filter is skipped, and the master reference list is
            // used for both "Select" and "All". In other modes, "All" adds no reference filter and
            // "Select" falls back to the list from the first query.
            if (model.CategoryCode == "Agent Wise")
            {
                if (model.AgentName != "Select" && model.AgentName != "All")
                {
                    sbSql.AppendLine(" and ch.AGENT_ID = :AGENT_ID");
                    sbParam.Add(new OracleParameter("AGENT_ID", model.AGENT_ID.ToString()));
                }
               if (model.MasterRefNo != "Select" && model.MasterRefNo != "All")
                {
                sbSql.AppendLine(" and a.MASTER_REF_NO =:MASTER_REF_NO");
                sbParam.Add(new OracleParameter("MASTER_REF_NO", model.MasterRefNo));
                }
                else
                {
                    // MstrRef already reflects the agent and client restrictions of the first
                    // query, so this list narrows the rows to those references.
                    sbSql.AppendLine(" and (a.MASTER_REF_NO in (" + MstrRef + "))");
                }

            }
            else
            {
                if (model.PolicyHolderName != "Select" && model.PolicyHolderName != "All")
                {
                    sbSql.AppendLine(" and b.CLIENT_CODE = :CLIENT_CODE");
                    sbParam.Add(new OracleParameter("CLIENT_CODE", model.PolicyId.ToString()));
                }
                if (model.MasterRefNo != "Select" && model.MasterRefNo != "All")
                {
                    sbSql.AppendLine(" and a.MASTER_REF_NO =:MASTER_REF_NO");
                    sbParam.Add(new OracleParameter("MASTER_REF_NO", model.MasterRefNo));
                }
                else if (model.MasterRefNo == "All")
                {
                    // Appends only a blank line, so every master reference of the org that meets
                    // the other conditions is reported, without the agent narrowing the first
                    // query applied.
                    sbSql.AppendLine(" ");
                }
                else
                {
                    sbSql.AppendLine(" and (a.MASTER_REF_NO in (" + MstrRef + "))");
                }
            }

            // Every non-aggregated selected column is listed so that LISTAGG collapses an item's
            // several medical rows into one row; rows are ordered by participant name.
            sbSql.AppendLine(" GROUP BY i.item_no,b.CLIENT_DESC,\r\n" +
           "                i.DATE_OF_BIRTH,i.age ,i.SUM_INSURED ,a.GDH_COMM_DATE ,\r\n" +
           "                a.GDH_EXPIRY_DATE  ,i.FCL,ben.gross_rate,\r\n" +
           "               ch.AGENT_NAME,i.FIRST_NAME \r\n" +
           "               ORDER BY b.CLIENT_DESC");


            // The names ListofPMAgentWise and ListofPMAgentWiseSummary are how the two results are
            // told apart inside the returned DataSet.
            DataTable dt = DB.ExecuteQuery(sbSql.ToString(), sbParam.ToArray());
            dt.TableName = "ListofPMAgentWise";
            datas.Tables.Add(dt);

            // The summary repeats the detail query's joins and conditions but applies no agent or
            // client filter, and it adds the agent's partner region through the partner branch
            // tables.
            var sbParam1 = new List<OracleParameter> { new OracleParameter("ORG_ID", model.OrgId.ToString()),
                                                       new OracleParameter("AS_AT_DATE", model.AsAtDate) };
            StringBuilder sbSql1 = new StringBuilder("SELECT ITEM_NO, PendingTakaful amt, approved_sa amtt, partner_region_name, AGENT_NAME agentname, count(RECORD_COUNT) RECORD_COUNT, SHORT_DESC FROM ");
            // PendingTakaful here is the sum of SUM_INSURED minus FCL over the inner group when
            // total SUM_INSURED exceeds total FCL, else 0. This uses plain nvl instead of
            // DBSyntax.NVL.
            sbSql1.Append("( SELECT i.ITEM_NO, CASE WHEN sum(nvl(i.SUM_INSURED,0)) > sum(nvl(i.FCL,0)) THEN sum((i.SUM_INSURED - i.FCL)) ELSE 0 END AS PendingTakaful, i.approved_sa,count (short_desc) RECORD_COUNT, ch.AGENT_NAME,re.PARTNER_REGION_NAME,");
            // Every description other than 'counteroffer acceptance required' or 'mq', compared
            // trimmed and lower-cased, is reported as the category 'MED'.
            sbSql1.Append(" CASE WHEN LOWER(TRIM(SHORT_DESC)) NOT IN ('counteroffer acceptance required','mq') THEN 'MED' ELSE SHORT_DESC END SHORT_DESC ");
            sbSql1.Append("FROM TK_DOC_HEADER_T a ");
            sbSql1.Append("LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.PRODUCER_CODE  = ch.AGENT_ID) ");
            sbSql1.Append("LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T ap ON (ap.ORG_ID = a.ORG_ID AND ap.AGENT_ID = a.PRODUCER_CODE) ");
            sbSql1.Append("LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID  and apbt.partner_id = ap.partner_id  AND apbt.PARTNER_BRANCH_ID  = ap.branch_id) ");
            sbSql1.Append("LEFT OUTER JOIN AM_PARTNER_REGION_T re ON (re.ORG_ID = a.ORG_ID AND re.PARTNER_ID = apbt.PARTNER_ID AND re.PARTNER_REGION_ID  = APBT.REGION_ID) ");

            sbSql1.Append("left outer join  GLAS_DOC_INSURED_ITEMS_T i ON ");
            sbSql1.Append("(a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id) ");

            sbSql1.Append("LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = a.ORG_ID \tAND e.CLIENT_CODE = a.PPS_PARTY_CODE  AND e.BUS_UNIT_CODE = i.item_branch_id) ");
            sbSql1.Append("left outer join  GLAS_DOC_MED_DTL_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code and a.sub_product_code = med.sub_product_code and a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type and a.document_no = med.document_no and a.document_year = med.document_year and a.issue_count = med.issue_count and a.endorsement_no = med.endorsement_no and a.application_id = med.application_id AND i.item_no = med.ITEM_NO AND med.UW_STATUS <> 'N') ");
            sbSql1.Append("LEFT OUTER JOIN glas_undwt_req_setup_t u ON (a.org_id = u.org_id AND u.REQ_CODE = MED.UW_CODE) ");

            sbSql1.Append("WHERE i.DECISION_CODE IS NULL and e.CONTACT_TYPE = 'P' AND e.CATEGORY = 'P' AND a.ORG_ID = :ORG_ID and a.Document_type = 'P' and trunc(a.gdh_expiry_date) >= :AS_AT_DATE ");
            if (model.MasterRefNo != "Select" && model.MasterRefNo != "All")
            {
                sbSql1.Append(" and a.MASTER_REF_NO = :MASTER_REF_NO ");
                sbParam1.Add(new OracleParameter("MASTER_REF_NO", model.MasterRefNo));
            }
            else if (model.MasterRefNo == "All")
            {
                sbSql1.Append(" ");
            }
            else
            {
                // This is the same three-way choice as in the detail query's non-agent branch: a
                // single bound reference, no filter for "All", or the list from the first query.
                sbSql1.Append(" AND (a.MASTER_REF_NO IN ( " + MstrRef + "\t))");
            }
            sbSql1.Append("AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y') OR (i.below_age_tag = 'Y'))  and a.RECORD_TYPE = case a.Endorsement_No when 0 then 'O' ELSE 'P' END and a.Endorsement_No = (select max(dh.endorsement_no) from TK_DOC_HEADER_T dh where dh.master_ref_no = a.master_ref_no and dh.issue_count = a.issue_count ) ");


            sbSql1.Append("GROUP BY ch.AGENT_NAME ,SHORT_DESC ,re.PARTNER_REGION_NAME,i.approved_sa,i.ITEM_NO ");
            // The outer grouping merges inner rows that share all the listed values, and
            // count(RECORD_COUNT) counts how many inner rows fell into each outer group, not the
            // sum of their counts.
            sbSql1.Append(") GROUP BY AGENT_NAME ,SHORT_DESC ,PARTNER_REGION_NAME,approved_sa,PendingTakaful,ITEM_NO ");

            DataTable dt2 = DB.ExecuteQuery(sbSql1.ToString(), sbParam1.ToArray());
            dt2.TableName = "ListofPMAgentWiseSummary";
            datas.Tables.Add(dt2);

            return datas;
        }

        public DataTable GetIHBenefits(CommonParamsDataModel record)
        {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", record.OrgId),
                                           new OracleParameter("MAIN_PRODUCT_CODE", record.MainProductCode),
                                           new OracleParameter("SUB_PRODUCT_CODE", record.SubProductCode),
                                           new OracleParameter("PLAN_CODE", record.PlanCode) };
            // NVL inside TO_CHAR makes a null limit show as 0.00 and formats other values with
            // group separators and two decimals, so 1234567.5 becomes 1,234,567.50. The raw
            // BENEFIT_LIMIT and PERIL_LIMIT are returned alongside.
            StringBuilder sbSql = new StringBuilder(@"SELECT b.MAIN_PRODUCT_CODE ,b.SUB_PRODUCT_CODE ,b.IH_BENEFIT_CODE,b.DEDUCTABLE_PERCENTAGE,b.BEN_PAYMENT_BASIS,b.WAKALA_PERCENTAGE,b.COMMISSION_PERCENTAGE,b.LIMIT_TYPE,b.PLAN_CODE,b.BENEFIT_LIMIT,TO_CHAR(NVL(b.BENEFIT_LIMIT, 0), '999,999,999,990.00') AS FORMATTED_BENEFIT_LIMIT,c.BENEFIT_DESC,b.BENEFIT_TYPE,b.PERIL_LIMIT,TO_CHAR(NVL(b.PERIL_LIMIT, 0), '999,999,999,990.00') AS FORMATTED_PERIL_LIMIT ");
                // The comma joins are inner joins tied in the WHERE clause, so a product benefit
                // with no matching sub-product or benefit setup row for the same application is
                // left out.
                sbSql.Append(" FROM GLAS_SUB_PRODUCT_SETUP_T a,GHAS_PROD_BENEFIT_T b,GLAS_BENEFIT_SETUP_T c ");
                sbSql.Append("  WHERE a.ORG_ID = b.ORG_ID AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND b.ORG_ID = c.ORG_ID AND b.IH_BENEFIT_CODE = c.BENEFIT_CODE AND a.APPLICATION_ID = c.APPLICATION_ID AND b.ORG_ID = :ORG_ID AND b.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE AND b.PLAN_CODE = :PLAN_CODE");

            return DB.ExecuteQuery(sbSql.ToString(), objParam);
        }

        /// <summary>
        /// Returns the sub-benefit map rows of one product benefit and plan. The description joins
        /// are outer, so map rows come back even when no sub-benefit description or room type
        /// matches, and APPLICATION_ID limits only the description join.
        /// </summary>
        public DataTable GetIHSubBenefits(CommonParamsDataModel record)
        {
            OracleParameter[] objParam = { new OracleParameter("APPLICATION_ID", record.AppId),
                                           new OracleParameter("ORG_ID", record.OrgId),
                                           new OracleParameter("MAIN_PRODUCT_CODE", record.MainProductCode),
                                           new OracleParameter("SUB_PRODUCT_CODE", record.SubProductCode),
                                           new OracleParameter("PLAN_CODE", record.PlanCode),
                                           new OracleParameter("IH_BENEFIT_CODE", record.BenefitCode) };
            StringBuilder sbSql = new StringBuilder("SELECT a.*, c.DESCRIPTION ,e.SUB_BENEFIT_DESC ");
            sbSql.Append(" FROM GHAS_PROD_SUB_BENEFIT_MAP_T a ");
            sbSql.Append(" LEFT JOIN GLAS_SUB_BENEFITS_T e ON a.ORG_ID = e.ORG_ID AND a.IH_BENEFIT_CODE = e.BENEFIT_CODE AND a.SUB_BEN_CODE = e.SUB_BENEFIT_CODE AND e.APPLICATION_ID = :APPLICATION_ID ");
            sbSql.Append(" LEFT JOIN GHAS_PROD_BENEFIT_T b ON a.ORG_ID = b.ORG_ID AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.PLAN_CODE = b.PLAN_CODE AND a.IH_BENEFIT_CODE = b.IH_BENEFIT_CODE ");
            // Room type text comes from the generic setup header named 'ROOM TYPE' for the org;
            // its detail row whose ABBREVIATION equals the map row's ROOM_TYPE supplies
            // DESCRIPTION.
            sbSql.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T d ON d.ORG_ID = a.ORG_ID AND d.SETUP_NAME = 'ROOM TYPE' ");
            sbSql.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T c ON c.ABBREVIATION = a.ROOM_TYPE AND d.ORG_ID = c.ORG_ID AND d.SETUP_ID = c.SETUP_ID ");
            sbSql.Append("  WHERE a.ORG_ID = :ORG_ID AND a.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE AND a.PLAN_CODE = :PLAN_CODE AND a.IH_BENEFIT_CODE = :IH_BENEFIT_CODE");

            return DB.ExecuteQuery(sbSql.ToString(), objParam);
        }

        /// <summary>
        /// Returns the age limits per relation for one product benefit. The inner join to
        /// GLAS_RELATION_SETUP_T drops limits whose RELATION has no matching relation code in the
        /// same org.
        /// </summary>
        public DataTable GetIHBenefitMaxAge(CommonParamsDataModel record)
        {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", record.OrgId),
                                           new OracleParameter("MAIN_PRODUCT_CODE", record.MainProductCode),
                                           new OracleParameter("SUB_PRODUCT_CODE", record.SubProductCode),
                                           new OracleParameter("PLAN_CODE", record.PlanCode),
                                           new OracleParameter("IH_BENEFIT_CODE", record.BenefitCode) };
            StringBuilder sbSql = new StringBuilder($"SELECT a.*, b.RELATION_DESC ");
            sbSql.Append(" FROM GHAS_PROD_BEN_AGE_LIMIT_T a, GLAS_RELATION_SETUP_T b ");
            sbSql.Append("  WHERE a.ORG_ID = b.ORG_ID AND a.ORG_ID = :ORG_ID AND a.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE AND a.PLAN_CODE = :PLAN_CODE AND a.IH_BENEFIT_CODE = :IH_BENEFIT_CODE AND a.RELATION = b.RELATION_CODE");

            return DB.ExecuteQuery(sbSql.ToString(), objParam);
        }

        /// <summary>
        /// Returns the exclusions for one product benefit and plan. The left join keeps exclusions
        /// whose description for this application and benefit is missing, with EX_DESC null.
        /// </summary>
        public DataTable GetIHExclution(CommonParamsDataModel record)
        {
            OracleParameter[] objParam = { new OracleParameter("APPLICATION_ID", record.AppId),
                                           new OracleParameter("ORG_ID", record.OrgId),
                                           new OracleParameter("MAIN_PRODUCT_CODE", record.MainProductCode),
                                           new OracleParameter("SUB_PRODUCT_CODE", record.SubProductCode),
                                           new OracleParameter("PLAN_CODE", record.PlanCode),
                                           new OracleParameter("IH_BENEFIT_CODE", record.BenefitCode) };
            StringBuilder sbSql = new StringBuilder("SELECT a.*,b.EX_DESC ");
            sbSql.Append(" FROM GHAS_PROD_BEN_EXCLUSION_T a ");
            sbSql.Append(" LEFT JOIN GLAS_EXCLUTION_T b ON a.ORG_ID = b.ORG_ID AND a.EXCLUSION_CODE = b.EXCLUSION_CODE AND a.Ih_benefit_code = b.benefit_code AND b.application_id = :APPLICATION_ID");
            sbSql.Append("  WHERE a.ORG_ID = :ORG_ID AND a.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE AND a.PLAN_CODE = :PLAN_CODE AND a.IH_BENEFIT_CODE = :IH_BENEFIT_CODE");

            return DB.ExecuteQuery(sbSql.ToString(), objParam);
        }
    }
}
