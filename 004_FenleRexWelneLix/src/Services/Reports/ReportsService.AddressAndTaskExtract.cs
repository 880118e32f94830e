/*
 * Builds and runs the query behind a single document's address-and-name report, and builds the
 * text of a task extract query over a date range. GetAddressAndName refreshes the document from
 * the cache and picks whether the client or the payer is the addressee. It joins the document
 * header to its address, client, contact, contribution, rider, title and underwriting reason data,
 * then hands the first row to SetUpdatedValuesInReport. GetTaskDataExtractQuery runs nothing: it
 * assembles SQL over tickets, their departments, categories, latest update and partner hierarchy,
 * and appends optional filters for the caller to execute.
 */
using System;
using System.Data;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using System.Text;
using FenleRex.DordaTia.Utils;
using System.Linq;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        #region Get Address And Name

        /// <summary>
        /// Returns the report rows for one document header. The query is assumed to match at least
        /// one row, because Rows[0] throws IndexOutOfRangeException on an empty result.
        /// </summary>
        public static DataTable GetAddressAndName(DocumentHeaderModelILAS doc)
        {
            // The document returned by GetDocFromCache replaces the argument. Every later read of
            // ClientCode, PayerCode, IsPayerSame and the where condition uses that returned
            // document.
            doc = ReportDataModelForWebForm.GetDocFromCache(doc: doc);
            // The client is the default addressee, with entry type "CL". When the payer differs
            // from the client, the code and the entry type switch to the payer and "PY" together.
            // These two values then filter the address, owner, personal-info and contact joins.
            string entryType = "CL";
            string clientCode = doc.ClientCode;
            if (!doc.IsPayerSame)
            {
                clientCode = doc.PayerCode;
                entryType = "PY";
            }
            // Single quotes are doubled so the code can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil. A null code stays null and concatenates into the query as an
            // empty string.
            string clientCodeSql = clientCode?.Replace("'", "''");
            StringBuilder sb = new StringBuilder("");
            sb.Append(" SELECT");
            sb.Append(" a.document_no,");
            sb.Append(" a.ILLUSTRATION_REF_NO,");
            sb.Append(" To_Char(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') COMM_DATE,");
            sb.Append(" a.UNDWT_DECISION Decision,");
            sb.Append(" a.master_ref_no membership_number,");
            sb.Append(" a.client_code,");
            sb.Append(" a.CNIC_NO,");
            sb.Append(" a.AGE1_OLD,");
            sb.Append(" a.GENDER1_OLD,");
            sb.Append(" a.PAYMENT_MODE_OLD,");
            sb.Append(" a.PAYMENT_TERM_OLD,");
            sb.Append(" a.POLICY_TERM_OLD,");
            sb.Append(" a.SUM_COVERED_OLD,");
            sb.Append(" a.TOPUP_AMOUNT,");
            // The ad hoc top-up is NVL'd to 0 when the document has no such allocation row.
            // regular_cont is an aggregate over every joined y row, which is why the statement
            // ends in a GROUP BY.
            sb.Append(" " + DBSyntax.NVL + "(x.amount,0) AS topup_cont,");
            sb.Append(" sum(y.amount) AS regular_cont,");
            sb.Append(" c.description AS plan_name,");
            sb.Append(" b.CURRENT_ADDRESS Current_Address_Tag,");
            sb.Append(" b.address_description AS address_1,");
            sb.Append(" b.CURRENT_ADDRESS_DESC,");
            sb.Append(" b.CURRENT_CITY,");
            sb.Append(" " + DBSyntax.NVL + "(clnt.client_desc,'') AS member_name,");
            // Owner_name comes from clnt, which follows the chosen entry type and code, so it is
            // the payer's name when the payer differs. Participant_Name comes from clnt1, which
            // always uses the "CL" entry. A missing middle name leaves two adjacent spaces between
            // the first and last names.
            sb.Append(" " + DBSyntax.NVL + "(clnt.first_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.middle_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.last_name,'') as Owner_name,");
            sb.Append(" " + DBSyntax.NVL + "(clnt1.client_desc,'') AS ParticipantName,	");
            sb.Append(" " + DBSyntax.NVL + "(clnt1.first_name, '') || ' ' || " + DBSyntax.NVL + "(clnt1.middle_name, '') || ' ' || " + DBSyntax.NVL + "(clnt1.last_name,'') AS Participant_Name,	");
            sb.Append(" e.HOME_PHONE phone,");
            sb.Append(" e.mobile_phone mobile,");
            sb.Append(" e.mobile_phone contactno,");
            sb.Append(" nob3.DESCRIPTION datacolumn2,");
            sb.Append(" CTY.CITY_NAME,");
            // b.CURRENT_ADDRESS picks the city lookup. 'N' takes the city joined on the
            // CURRENT_COUNTRY/STATE/CITY columns (alias city). Any other value, including null,
            // takes the city joined on COUNTRY_CODE/STATE_CODE/CITY_CODE (alias CTY).
            sb.Append(" Case when b.CURRENT_ADDRESS = 'N' then city.CITY_NAME else CTY.CITY_NAME end City,");
            sb.Append(" CNTRY.COUNTRY_DESC Country_Name,");
            sb.Append(" ");
            sb.Append("  " + DBSyntax.NVL + "(R.CONTRIBUTION_MODAL,0) as RiderCont,");
            sb.Append("  a.BASIC_CONTRIBUTION_MODAL AS basicCont,");
            sb.Append(" ");
            // Annualises the modal contribution by payment mode: a monthly 1,000 gives 12,000,
            // quarterly is multiplied by 4 and half-yearly by 2. Any other mode is taken as it
            // stands. This CASE is repeated word for word in the GROUP BY, so both copies must
            // change together.
            sb.Append(" CASE a.PAYMENT_MODE  ");
            sb.Append(" WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12  ");
            sb.Append(" WHEN 'Q' THEN 	a.TOTAL_CONTRIBUTION_MODAL * 4  ");
            sb.Append(" WHEN 'H' THEN 	a.TOTAL_CONTRIBUTION_MODAL * 2  ");
            sb.Append(" ELSE a.TOTAL_CONTRIBUTION_MODAL END AS ToTalCont,");
            sb.Append(" ");
            sb.Append(" a.DOC_REFERENCE_NO RefNo,");
            sb.Append(" initcap(" + DBSyntax.NVL + "(nob.description, '')) PAYMENTMODE,");
            sb.Append(" ");
            sb.Append("  a.AGE1 CurrentAge, ");
            sb.Append("  a.POLICY_TERM PolicyTerm, ");
            sb.Append("  a.PAYMENT_TERM PaymentTerm, ");
            sb.Append("  a.SUM_COVERED_MODAL SumCovered,");
            sb.Append("  rset.REASON_DESC ReasonDesc,");
            sb.Append("  a.SUM_COVERED_INDEX * 100  SUMCOVEREDINDEX,");
            sb.Append("  a.CONTRIBUTION_INDEX * 100 CONTRIBUTIONINDEX,");
            sb.Append("  to_char(a.DOB1,'" + DateFormats.DD_MON_YYYY_DASH + "') DOB,");
            sb.Append("  c.DESCRIPTION  SUBPRODUCTNAME,");
            sb.Append("  to_char(a.ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') ISSUEDATE,");
            sb.Append("  NAME1 NAME,");
            // The maturity date is the commencement date plus the policy term in months, e.g. a
            // 10-year term adds 120 months to COMM_DATE.
            sb.Append("  TO_CHAR(ADD_MONTHS(COMM_DATE,POLICY_TERM *12), '" + DateFormats.DD_MON_YYYY_DASH + "' ) AS MMD,");
            // Unlike ToTalCont, AnnualCon always multiplies by 12 whatever the payment mode. A
            // quarterly 3,000 therefore gives 36,000 here but 12,000 in ToTalCont.
            sb.Append("  a.TOTAL_CONTRIBUTION_MODAL *12 AnnualCon,");
            sb.Append(" ");
            sb.Append("  to_char(a.ALTERATION_DATE,'dd-mm-yyyy') AS ALTER_DATE,");
            sb.Append(" ");
            sb.Append("  to_char(pers_info.DOB,'dd-mm-yyyy') AS DATE_OF_BRITH");
            sb.Append(" FROM");
            sb.Append(" il_doc_header_t a");
            sb.Append(" INNER JOIN glas_sub_product_setup_t c ON (a.org_id = c.org_id AND a.main_product_code = c.main_product_code AND a.sub_product_code = c.sub_product_code)");
            sb.Append(" ");
            // The literal "where" is removed from the GetRelationWhere text so its key-matching
            // predicates can act as an ON clause. The x join picks the ad hoc allocation, and the
            // y join below picks the regular one.
            sb.Append(" LEFT OUTER JOIN IL_DOC_ALLOCATIONHD_T x ON (" + DocHeaderUtilityILAS.GetRelationWhere("x", "a").Replace("where", "") + " AND x.ALLOCATION_TYPE = '" + DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION + "')");
            sb.Append(" LEFT OUTER JOIN IL_DOC_ALLOCATIONHD_T  y ON (" + DocHeaderUtilityILAS.GetRelationWhere("y", "a").Replace("where", "") + " AND y.ALLOCATION_TYPE = '" + DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION + "')");
            sb.Append(" LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T gbstm ON   c.ORG_ID = gbstm.ORG_ID AND c.MAIN_PRODUCT_CODE = gbstm.MAIN_PRODUCT_CODE AND c.SUB_PRODUCT_CODE = gbstm.SUB_PRODUCT_CODE and gbstm.MAPPING_TYPE='B'                        ");
            // Only the correspondence address of the chosen addressee matches. Its entry type and
            // client code both come from the client-or-payer choice made at the top.
            sb.Append(" LEFT OUTER JOIN il_doc_address_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = '" + entryType + "' AND b.CLIENT_CODE = '" + clientCodeSql + "')");
            // Riders skip the product's own benefit code from the gbstm mapping (MAPPING_TYPE
            // 'B'), so RiderCont covers only the other benefits.
            sb.Append(" LEFT OUTER JOIN TK_ILL_DOC_RIDERS r ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + " AND r.benefit_code <> gbstm.BENEFIT_CODE )");
            sb.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.ENTRY_TYPE = '" + entryType + "' AND clnt.CLIENT_CODE = '" + clientCodeSql + "')");
            // clnt1 is fixed to entry type "CL" with no client code condition, which gives the
            // participant whoever pays.
            sb.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt1 ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt1", "a") + " AND clnt1.ENTRY_TYPE = 'CL')");
            sb.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON (" + DocHeaderUtilityILAS.GetRelationWhere("pers_info", "a") + " AND pers_info.CLIENT_CODE = '" + clientCodeSql + "')");
            sb.Append(" LEFT OUTER JOIN il_doc_contact_t e ON (" + DocHeaderUtilityILAS.GetRelationWhere("e", "a") + " AND e.CLIENT_CODE = '" + clientCodeSql + "')");
            sb.Append(" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
            sb.Append(" LEFT OUTER JOIN COUNTRY_city_t city ON (city.COUNTRY_CODE = B.CURRENT_COUNTRY AND city.STATE_CODE = B.CURRENT_STATE AND city.CITY_CODE = B.CURRENT_CITY)");
            sb.Append(" LEFT OUTER JOIN COUNTRY CNTRY ON (CNTRY.COUNTRY_CODE = CTY.COUNTRY_CODE)");
            sb.Append(" ");
            sb.Append(" LEFT OUTER JOIN (");
            sb.Append(" 	SELECT");
            sb.Append(" 		p.APPLICATION_ID,");
            sb.Append(" 		p.ORG_ID,");
            sb.Append(" 		ABBREVIATION,");
            sb.Append(" 		DESCRIPTION");
            sb.Append(" 	FROM");
            sb.Append(" 		GEN_PARAM_SETUPHD_T p,");
            sb.Append(" 		GEN_PARAM_SETUP_DTL_T f");
            sb.Append(" 	WHERE");
            sb.Append(" 		p.ORG_ID = f.ORG_ID");
            sb.Append(" 		AND p.APPLICATION_ID = f.APPLICATION_ID");
            sb.Append(" 		AND p.SETUP_ID = f.SETUP_ID");
            // nob3 turns the title abbreviation stored on pers_info into its description from the
            // 'CLIENT TITLE' parameter set, scoped to the organisation and the global parameter
            // application id. nob below does the same for the payment mode through 'PAYMENT MODE'.
            sb.Append(" 		AND p.SETUP_NAME = 'CLIENT TITLE' ) nob3 ON");
            sb.Append(" 	(nob3.ORG_ID = a.org_id");
            sb.Append(" 		AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "'");
            sb.Append(" 		AND nob3.ABBREVIATION = pers_info.title)");
            sb.Append(" 	 LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
            sb.Append(" 	 where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
            sb.Append(" 	 and e.SETUP_NAME='PAYMENT MODE' ) nob ON (nob.ORG_ID = a.org_id AND nob.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob.ABBREVIATION = a.payment_mode)");
            // The underwriting reasons are joined per document. ReasonDesc is part of the GROUP
            // BY, so each distinct reason description produces a separate result row.
            sb.Append(" LEFT OUTER JOIN TK_ILL_DOC_UNDWT_REASONS res ON");
            sb.Append(" (" + DocHeaderUtilityILAS.GetRelationWhere("a", "res") + ")");
            sb.Append(" LEFT OUTER JOIN IL_DECISION_REASON_SETUP_T rset ON ( ");
            sb.Append(" res.ORG_ID=rset.ORG_ID");
            sb.Append(" AND res.REASON_CODE =rset.REASON_CODE");
            sb.Append(" )");
            // The document's where condition limits the query to its own header. Every
            // non-aggregate expression in the select list must also appear in this GROUP BY, so a
            // column added above must be added here as well.
            sb.Append(" " + doc.GetWhereCondWithAlias("A") + " GROUP BY a.document_no, a.ILLUSTRATION_REF_NO, a.COMM_DATE, a.UNDWT_DECISION, a.master_ref_no, a.client_code, a.CNIC_NO, a.AGE1_OLD, a.GENDER1_OLD, a.PAYMENT_MODE_OLD, a.PAYMENT_TERM_OLD, a.POLICY_TERM_OLD, a.SUM_COVERED_OLD, a.TOPUP_AMOUNT, x.amount, c.description, b.CURRENT_ADDRESS, b.address_description, b.CURRENT_ADDRESS_DESC,clnt.client_desc, clnt.FIRST_NAME, clnt.MIDDLE_NAME, clnt.LAST_NAME, clnt1.FIRST_NAME, clnt1.MIDDLE_NAME, clnt1.LAST_NAME, clnt1.client_desc, e.HOME_PHONE, e.mobile_phone, nob3.DESCRIPTION, b.CURRENT_CITY, city.CITY_NAME, CTY.CITY_NAME, CNTRY.COUNTRY_DESC, R.CONTRIBUTION_MODAL, a.BASIC_CONTRIBUTION_MODAL, CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4  WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END, a.DOC_REFERENCE_NO, nob.description, a.AGE1, a.POLICY_TERM, a.PAYMENT_TERM, a.SUM_COVERED_MODAL, rset.REASON_DESC, a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX, a.DOB1, c.DESCRIPTION, a.ISSUE_DATE, NAME1, a.TOTAL_CONTRIBUTION_MODAL, a.ALTERATION_DATE, pers_info.DOB ");
            var dt = DB.ExecuteQuery(query: sb.ToString());
            // Only the first row is passed on, together with the document and the addressee
            // choice. The whole table is still returned.
            SetUpdatedValuesInReport(dt.Rows[0], doc, entryType, clientCode);

            return dt;
        }
        #endregion

        #region === Task Extract (Biometrics) ===
        /// <summary>
        /// Builds the SQL for the task extract without running it. It selects tickets created
        /// between the from date and the to date (or the current date), one distinct row per ticket
        /// and latest update. Policy, department, assignee, creator, partner, group and region can
        /// each narrow the result.
        /// </summary>
        public string GetTaskDataExtractQuery(ReportParamDataModel model)
        {
            // Every value that is spliced into a literal has its single quotes doubled first.
            string DepartmentCode = model.DepartmentCode?.Replace("'", "''");
            string DepartmentName = model.DepartmentName;
            string PolicyNumber = model.policies?.Replace("'", "''");
            string assignedTo = model.ASSIGNED_TO?.Replace("'", "''");
            string assignedBy = model.ASSIGNED_BY?.Replace("'", "''");
            string regionCode = model.REGION?.Replace("'", "''");
            string fromDate = model.DateFrom?.Replace("'", "''");
            string toDate = model.ToDate?.Replace("'", "''");
            string partnerCode = model.PARTNER?.Replace("'", "''");
            string groupCode = model.GROUP?.Replace("'", "''");
            // Sets the upper bound of the creation-date range. When a to date is given, it is
            // parsed with DD_MM_YYYY. Otherwise the expression from DBSyntax.GetSysdateSyntax is
            // used, so an open-ended range runs up to the current date.
            string sysDate = !string.IsNullOrEmpty(toDate) ? "TO_DATE('" + toDate + "' ,'" + DateFormats.DD_MM_YYYY + "')" : DBSyntax.GetSysdateSyntax();

            // TAT_END_DATE adds the sub-type's turnaround days to the creation time. If the result
            // falls on day number 7 from To_Char(...,'D'), two more days are added, and on day 1
            // one more, so a TAT of 3 landing on day 7 becomes 5. A null TAT gives the creation
            // time itself. HTU matches only the highest TICKET_UPDATE_ID for the ticket and
            // document. trunc drops the time so the whole final day is included.
            string sb = $@" SELECT
	                                        DISTINCT 
                                                T.TICKET_REF_NO AS TASK_ID,
	                                            T.TICKET_DETAIL AS TASK_DESCRIPTION,
                                                HTU.TKT_UPDATE_SUMMARY AS LAST_UPDATE_SUMMARY,
	                                            T.DOCUMENT_NO AS POLICY_NUMBER,
	                                            --TST.TICKET_SUB_TYPE_ID,
	                                            to_char(T.Creation_Date, 'DD-MM-YYYY HH24:MI:SS') AS CREATED_DATE_TIME,
                                                CASE 
	                                                WHEN To_Char(T.CREATION_DATE + NVL(TST.TURN_AROUND_TIME,0), 'D') = 7 THEN to_char(T.CREATION_DATE +NVL(TST.TURN_AROUND_TIME + 2, 0), 'DD-MM-YYYY HH24:MI:SS')
	                                                WHEN To_Char(T.CREATION_DATE + NVL(TST.TURN_AROUND_TIME,0), 'D') = 1 THEN to_char(T.CREATION_DATE +NVL(TST.TURN_AROUND_TIME + 1, 0), 'DD-MM-YYYY HH24:MI:SS')
                                                    ELSE to_char(T.CREATION_DATE +NVL(TST.TURN_AROUND_TIME, 0), 'DD-MM-YYYY HH24:MI:SS') END AS TAT_END_DATE,
	                                            to_char(T.CLOSED_AT, 'DD-MM-YYYY HH24:MI:SS') AS END_DATE_TIME,
	                                            CASE
		                                            WHEN T.Ticket_Status = 'C' THEN 'Closed'
		                                            WHEN T.Ticket_Status = 'O' THEN 'On Hold'
		                                            WHEN T.Ticket_Status = 'I' THEN 'In Process'
		                                            ELSE 'Initiated'
	                                            END AS Task_Status,
	                                            --TRD.DEPT_ID,
	                                            TRI.ISM_CODE|| ' - '|| TRI.ISM_DESC AS ISM,
	                                            TRD.Dept_Name AS Department_Name,
	                                            TT.TICKET_TYPE_TITLE AS CATEGORY,
	                                            TST.TICKET_SUB_TITLE AS SUB_CATEGORY,
	                                            --TST.Turn_Around_Time AS TAT,
	                                            --HTU.Ticket_Update_ID,
	                                            to_char(T.Creation_Date, 'DD-MM-YYYY HH24:MI:SS') AS START_DATE_TIME,
	                                            to_char(HTU.Creation_Date, 'DD-MM-YYYY HH24:MI:SS') AS UPDATED_DATE_TIME,
	                                            CASE
                                                    WHEN TST.operation_mode = 'S' THEN T.RESPONSIBLE_PERSON
                                                    ELSE(TRD.DEPT_NAME) END AS ASSIGNED_TO,
	                                            T.CREATED_BY AS ASSIGNED_BY,
                                                a.partner_id,
                                                a.partner_name,
                                                b.PARTNER_GROUP_ID,
                                                b.GROUP_NAME,
                                                c.PARTNER_REGION_ID,
                                                c.PARTNER_REGION_NAME

                                                FROM
	                                            TICKET_T T

                                                LEFT JOIN
                                                TKT_RESPONSIBLE_DEPT_T TRD ON
	                                            (T.ORG_ID = TRD.ORG_ID
		                                        AND T.RESPONSIBLE_DEPT = TRD.DEPT_ID)
    
                                                LEFT JOIN TKT_RESP_DEPT_ISM_T TRI ON
                                                (TRI.ORG_ID = T.ORG_ID
                                                AND TRI.DEPT_ID = T.ISM_DEPARTMENT
                                                AND TRI.ISM_CODE = T.ISM)

                                                LEFT JOIN
                                                TICKET_TYPE_T TT ON
	                                            (T.ORG_ID = TT.ORG_ID
		                                        AND T.TICKET_TYPE = TT.TICKET_TYPE_ID)

                                                LEFT JOIN
                                                TICKET_SUB_TYPE_T TST ON
	                                            (T.ORG_ID = TST.ORG_ID
		                                       -- AND T.RESPONSIBLE_DEPT = TST.DEPT_ID
                                                AND T.TICKET_TYPE = TST.TICKET_TYPE_ID
                                                and T.TICKET_SUB_TYPE = TST.TICKET_SUB_TYPE_ID)

                                                LEFT JOIN
                                                HCM_TICKET_UPDATE_T HTU ON
	                                            (T.ORG_ID = HTU.ORG_ID
                                        		AND T.TICKET_ID = HTU.TICKET_ID
                                                and t.document_no = HTU.document_no
                                                AND HTU.TICKET_UPDATE_ID = (SELECT NVL(max(TICKET_UPDATE_ID), 0) from HCM_TICKET_UPDATE_T where ORG_ID = T.ORG_ID AND TICKET_ID = T.TICKET_ID AND DOCUMENT_NO = T.DOCUMENT_NO))
                                
                                                LEFT JOIN IL_DOC_HEADER_T IDH ON
		                                        (IDH.ORG_ID = T.ORG_ID
                                                AND IDH.APPLICATION_ID = T.APPLICATION_ID
                                                AND IDH.PARTNER_ID = T.PARTNER_ID
			                                    AND IDH.PARTNER_BRANCH_ID = T.PARTNER_BRANCH_ID
			                                    AND IDH.DOC_REFERENCE_NO = T.DOCUMENT_NO)

                                                LEFT JOIN AM_PARTNER_T a ON
                                                (a.ORG_ID = T.ORG_ID
                                                AND a.PARTNER_ID = T.PARTNER_ID)

                                                LEFT JOIN AM_PARTNER_GROUP_T b ON
                                                (b.ORG_ID = a.ORG_ID
                                                AND b.PARTNER_ID = a.PARTNER_ID)

                                                LEFT JOIN AM_PARTNER_REGION_T c ON
                                                (c.ORG_ID = b.ORG_ID
                                                AND c.PARTNER_ID = b.PARTNER_ID
                                                AND c.PARTNER_GROUP_ID = b.PARTNER_GROUP_ID)
	                                           
                                            WHERE

                                                 trunc(T.Creation_Date) BETWEEN TO_DATE('" + fromDate + "' ,'" + DateFormats.DD_MM_YYYY + "') AND " + sysDate;

            // An empty or "0" policy number applies no policy filter. Any other value must match
            // the header's DOC_REFERENCE_KEY through the IDH join.
            if (!string.IsNullOrEmpty(PolicyNumber))
            {
                if (PolicyNumber != "0")
                {
                    sb += "and IDH.DOC_REFERENCE_KEY = '" + PolicyNumber + "' ";
                }
            }

            // A department code of "0" stands for all departments and skips this filter. Other
            // values are compared with T.ISM_DEPARTMENT.
            if (DepartmentCode != "0") sb += "and T.ISM_DEPARTMENT ='" + DepartmentCode + "' ";
            // The assignee filter repeats the ASSIGNED_TO CASE from the select list, because a
            // select alias cannot be referenced in WHERE. A change to one copy must be made in the
            // other.
            if (!string.IsNullOrEmpty(assignedTo)) sb += "and " + ("CASE WHEN TST.operation_mode = 'S' THEN T.RESPONSIBLE_PERSON ELSE(TRD.DEPT_NAME) END") + " = '" + assignedTo + "' ";
            if (!string.IsNullOrEmpty(assignedBy)) sb += "and T.CREATED_BY = '" + assignedBy + "'";
            if (!string.IsNullOrEmpty(partnerCode)) sb += "and a.partner_id = '" + partnerCode + "'";
            if (!string.IsNullOrEmpty(groupCode)) sb += "and b.PARTNER_GROUP_ID = '" + groupCode + "'";
            if (!string.IsNullOrEmpty(regionCode)) sb += "and c.PARTNER_REGION_ID = '" + regionCode + "'";
            return sb;
        }
        #endregion	
    }
}
