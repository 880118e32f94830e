/*
 * Builds the SQL for the sales commission and bank revenue reports, and turns raw report tables
 * into spreadsheet-ready ones. The two query builders only assemble text from the parameter model,
 * appending optional where fragments in a fixed order. GetTaskCountReport and GetBillDetailReport
 * run a query and load the selected report's column mapping through GetExcelColumns. Both then
 * pass the data and the mapping to GetExcelData, which renames, reorders and reformats every
 * value. The mapping rows in REPORTS_EXCEL_FORMATHD_T/DTL_T are what tie query column names to the
 * headings users see.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Selects commission cycle lines for record type 'O' and document type 'P' in one
        /// organisation, with agent, bank, channel, status, installment and region details. Rows
        /// are sorted by reference number, then cycle level.
        /// </summary>
        public string GetSalesCommissionQuery(ReportParamDataModel model)
        {
            string OrgId = model.OrgId;
            string Partner = model.Partner;
            string PartnerName = model.PartnerName;
            string DateFrom = model.DateFrom;
            string ToDate = model.ToDate;
            string BatchNo = model.BatchNo;

            string strWhere = " WHERE a.ORG_ID = '" + EscapeSqlLiteral(OrgId) + "' AND a.record_type = 'O' AND DH.DOCUMENT_TYPE = 'P' ";
            string strWhere2 = " ";
            string strWhere3 = " ";
            // The issue-date range applies only when both ends are given. The lowercased strings
            // are inserted as quoted literals, so comparing them with the truncated date relies on
            // the database's implicit text-to-date conversion.
            if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(ToDate))
            {
                strWhere2 = " and trunc(DH.ISSUE_DATE) BETWEEN '" + EscapeSqlLiteral(DateFrom.ToLower()) + "' AND '" + EscapeSqlLiteral(ToDate.ToLower()) + "' ";
            }
            // An empty, null or "0" partner means every partner.
            if (!string.IsNullOrEmpty(Partner))
            {
               if (Partner != "0")
                {
                    strWhere = strWhere + " and amt.Partner_ID = '" + EscapeSqlLiteral(Partner) + "'";
                }
            }
            // Any batch value other than "All" adds a filter on BATCH_NO.
            if (model.BatchNo != "All")
            {
                strWhere3 = strWhere3 + " AND a.BATCH_NO = '" + EscapeSqlLiteral(BatchNo) + "'";
            }

            // RECEIVED_AMOUNT is negated only for a cancelled document whose commission line is
            // negative: a received 5,000 with commission -250 reports -5,000. FifthPillarRegion
            // comes through AMT5, the partner row with IS_PARTNER 0, then its branch matching the
            // document branch's AGENCY_BRANCH_ID, then that branch's region.
            string qry1 =
                @"SELECT 
                                rownum as sr_no,
                                APRT5.PARTNER_REGION_NAME FifthPillarRegion,
                                a.CYCLE_LEVEL,
                                b.CNIC AS Agent_CNIC,
                                d.IBAN AS Agent_IBAN, 
                                a.DOC_REFERENCE_NO AS Ref_No,
                                a.INSTALLMENT_NO,
                                b.AGENT_NAME,
                                GSPST.DESCRIPTION AS Product,
                                COMMISSION_RATE Commision_Perc,
                                COMMISSION_AMOUNT,
                                b.AGENT_CODE,
                                CASE WHEN NVL(dh.cancel_tag,'N') = 'Y' AND a.COMMISSION_AMOUNT < 0 THEN a.RECEIVED_AMOUNT * -1 ELSE a.RECEIVED_AMOUNT END AS RECEIVED_AMOUNT,
                                COMM_SETTLED,
                                a.SERIAL_NO,
                                alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC,
                                amt.PARTNER_NAME AS Channel,
                                CASE WHEN c.ACTIVE = 'Y' THEN 'Active' ELSE 'Resigned' END AS Agent_status, 
                                dss.STATUS_DESC AS Status, 
                                TO_CHAR(DH.ISSUE_DATE,'DD-Mon-YYYY') AS Issuance_Date, 
                                TO_CHAR(DH.CANCEL_DATE,'DD-Mon-YYYY') AS CANCEL_DATE, 
                                TO_CHAR(idit.DUE_DATE,'DD-Mon-YYYY') AS Installment_Date,
                                CASE WHEN a.CYCLE_TYPE = 'P' then 'Primary' when a.CYCLE_TYPE ='O' then 'Overriding' else 'N/A' end as AGENCY_TYPE_DESC,
                                CASE WHEN DH.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN DH.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN DH.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN DH.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS PremiumMode
                            FROM IL_COMM_CYCLE_DETAIL a
                            INNER JOIN AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID)
                            LEFT OUTER JOIN AM_AGENT_CHANNEL_MODEL_T c ON (b.AGENT_ID = c.AGENT_ID AND b.ORG_ID = c.ORG_ID AND a.CHANNEL_ID = c.CHANNEL_ID AND a.CHANNEL_MODEL_ID = c.MODEL_ID)
                            LEFT OUTER JOIN AM_AGENT_BANK_T d ON (b.ORG_ID = d.ORG_ID AND b.AGENT_ID = d.AGENT_ID)
                            LEFT OUTER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type ON (a.ORG_ID = alloc_type.ORG_ID AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE)
                            LEFT OUTER JOIN IL_DOC_HEADER_T DH ON (DH.ORG_ID = a.ORG_ID AND DH.BRANCH_ID = a.BRANCH_ID AND DH.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND DH.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND DH.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND DH.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND DH.RECORD_TYPE = a.RECORD_TYPE AND DH.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND DH.ISSUE_COUNT = a.ISSUE_COUNT AND DH.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND DH.APPLICATION_ID = a.APPLICATION_ID AND DH.DOCUMENT_NO = a.DOCUMENT_NO AND DH.CHANNEL_ID = a.CHANNEL_ID AND DH.MODEL_ID = a.CHANNEL_MODEL_ID AND DH.PARTNER_ID = c.PARTNER_ID)
                            LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (DH.ORG_ID = dss.ORG_ID AND DH.undwt_status = dss.STATUS_CODE)
                            LEFT OUTER JOIN AM_PARTNER_T amt ON (c.ORG_ID = amt.ORG_ID AND c.partner_id = amt.partner_id)
                            LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T idit ON (a.ORG_ID = idit.ORG_ID AND a.BRANCH_ID = idit.BRANCH_ID AND a.MAIN_PRODUCT_CODE = idit.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = idit.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = idit.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = idit.DOCUMENT_TYPE AND a.RECORD_TYPE = idit.RECORD_TYPE AND a.DOCUMENT_YEAR = idit.DOCUMENT_YEAR AND a.ISSUE_COUNT = idit.ISSUE_COUNT AND a.ENDORSEMENT_NO = idit.ENDORSEMENT_NO AND a.APPLICATION_ID = idit.APPLICATION_ID AND a.DOCUMENT_NO = idit.DOCUMENT_NO AND NVL(idit.POSTING_TAG,'N') = 'Y')
                            LEFT OUTER JOIN glas_sub_product_setup_t GSPST ON (DH.org_id = GSPST.org_id AND DH.main_product_code = GSPST.main_product_code AND DH.sub_product_code = GSPST.sub_product_code)
                            LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (DH.ORG_ID = apbt.ORG_ID AND DH.partner_id = apbt.partner_id AND DH.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID)
                            LEFT OUTER JOIN AM_PARTNER_T AMT5 ON (DH.ORG_ID = amt5.ORG_ID AND AMT5.IS_PARTNER= 0)
                            LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt5 ON (amt5.ORG_ID = apbt5.ORG_ID AND amt5.partner_id = apbt5.partner_id AND APBT5.PARTNER_BRANCH_ID= APBT.AGENCY_BRANCH_ID)
                            LEFT OUTER JOIN AM_PARTNER_REGION_T APRT5 ON (apbt5.ORG_ID = APRT5.ORG_ID AND apbt5.PARTNER_ID = APRT5.PARTNER_ID AND apbt5.GROUP_ID = APRT5.PARTNER_GROUP_ID AND apbt5.REGION_ID = APRT5.PARTNER_REGION_ID)"
              + strWhere;

            // The fragments go in as base filter, date range, batch, then ORDER BY. That is why
            // each fragment after the base begins with its own AND.
            qry1 += strWhere2;

            qry1 += strWhere3;

            qry1 += " ORDER BY a.DOC_REFERENCE_NO, a.CYCLE_LEVEL ";

            return qry1;
        }
        /// <summary>
        /// Selects bank-nature commission (COMMISSION_NATURE 'B') per installment in one
        /// organisation. Documents must have POSTING_TAG 'Y', a POLICY_POSTED other than 'Y',
        /// endorsement 0, a DOC_REFERENCE_KEY and no REVISED_TAG, and a status code in the listed
        /// set.
        /// </summary>
        public string GetBankRevenueQuery(ReportParamDataModel model)
        {
            string OrgId = model.OrgId;
            string Partner = model.Partner;
            string PartnerName = model.PartnerName;
            string DateFrom = model.DateFrom;
            string ToDate = model.ToDate;

            string strWhere = " WHERE com.COMMISSION_NATURE = 'B' and dh.POSTING_TAG = 'Y' AND  dss.STATUS_CODE IN (8, 10, 14, 15, 16) and amt.ORG_ID = '" + EscapeSqlLiteral(OrgId) + "' AND NVL(DH.POLICY_POSTED, 'N') <> 'Y' and DH.ENDORSEMENT_NO=0 and DH.DOC_REFERENCE_KEY is not null and DH.REVISED_TAG is null";
            string strWhere2 = " ";
            string strWhere3 = " ";
            if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(ToDate))
            {
                // This fragment also carries ORDER BY MASTER_REF_NO, so it must be appended last.
                // Without a full date range the result has no ordering.
                strWhere2 = " and trunc(com.transaction_DATE) BETWEEN '" + EscapeSqlLiteral(DateFrom.ToLower()) + "' AND '" + EscapeSqlLiteral(ToDate.ToLower()) + "' ORDER BY MASTER_REF_NO ";
            }
            if (!string.IsNullOrEmpty(Partner))
            {
                if (Partner != "0")
                {
                    strWhere = strWhere + " and amt.Partner_ID = '" + EscapeSqlLiteral(Partner) + "'";
                }
            }

            // With ExludeLocked "Y", only documents whose SUBMIT_TAG is 'Y' or whose type is 'P'
            // remain.
            if (model.ExludeLocked == "Y")
            {
                strWhere3 = " AND (NVL(dh.SUBMIT_TAG,'N')='Y' OR dh.DOCUMENT_TYPE='P' )";
            }



            // BASIC_CONTRIBUTION_MODAL takes the commission's sign, so a gross 10,000 with
            // commission -300 shows -10,000. The address join picks entry type 'CL' when
            // PAYER_SAME_TAG is 'Y' and 'PY' otherwise, the same client-or-payer choice
            // GetAddressAndName makes in code. Installments are matched to each commission row by
            // INSTALLMENT_NO.
            string qry1 =
@"SELECT 
com.ALLOCATION_TYPE,
CASE
		WHEN com.ALLOCATION_TYPE = '" + DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION + @"' THEN 'Regular'
		WHEN com.ALLOCATION_TYPE = '" + DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION + @"' THEN 'Adhoc'
		ELSE '-'
	END AS GROUP_NAME,
TO_CHAR (IDIT.DUE_DATE ,'dd-mon-yyyy')COMM_DATE,
idit.INSTALLMENT_NO SUBMISSION,
--IDIT.DUE_DATE COMM_DATE,
	APBT.PARTNER_BRANCH_NAME Branchname,
	APGT.GROUP_NAME Groups,
	APRT.PARTNER_REGION_NAME RegionName,
	APAT.PARTNER_AREA_NAME Area,
	apbt.BRANCH_RM_NAME,
	apbt.BRANCH_MANUAL_CODE AS BRANCH_MANUAL_CODE,
	amt.PARTNER_NAME PARTNER_NAME,
	--TO_CHAR (DH.SUBMIT_DATE,'dd-mon-yyyy')SUBMISSION,
	MOD.MODEL_DESC,
	pr.DESCRIPTION,
	CHANN.CHANNEL_ID,
	CHANN.CHANNEL_NAME CHANNEL_NAME,
	DH.CANCELLATION_REMARKS,
	TO_CHAR (DH.CANCEL_DATE,
	'dd-mon-yyyy') CANCEL_DATE,
	TO_CHAR (DH.COMM_DATE,
	'dd-mon-yyyy') COMM_DATE,
	TO_CHAR (DH.ISSUE_DATE,
	'dd-mon-yyyy') ISSUE_DATE,
	DH.MASTER_REF_NO,
	DH.DOC_REFERENCE_NO,
	--DH.TOPUP_AMOUNT TOPUP_AMOUNT,
	--DH.BASIC_CONTRIBUTION_MODAL,
    --com.GROSS_CONTRIBUTION BASIC_CONTRIBUTION_MODAL,
    com.GROSS_CONTRIBUTION *
	CASE
		WHEN com.COMMISSION_AMOUNT >= 0 THEN  1 
		ELSE -1 
	END AS BASIC_CONTRIBUTION_MODAL,
	DH.PAYMENT_TERM,
	DH.POLICY_TERM,
	NVL (ow.first_name,
	'')
       || ' '
       || NVL (ow.middle_name,
	'')
       || ' '
       || NVL (ow.last_name,
	'')
          AS OwnerName,
	cty.CITY_NAME,
	idit.INSTALLMENT_NO,
	TO_CHAR (idit.DUE_DATE,
	'dd-mon-yyyy') DUE_DATE,
    TO_CHAR(TRUNC(idit.POST_DATE),'dd-mon-yyyy') POST_DATE,
	--GRP.GROUP_NAME,
	APRT.PARTNER_REGION_NAME,
	
	dss.STATUS_DESC,
	AGT.AGENT_NAME AgentName,
	agt.AGENT_CODE AgentCode,
	--com.COMMISSION_AMOUNT CommissionAmount,
	DH.INITIAL_TOPUP TOPUP_AMOUNT,
	--com.COMMISSION_RATE ProductWiseCommision,
	apbt.PARTNER_BRANCH_NAME,
    com.COMMISSION_AMOUNT AS CommissionAmount,
		com.COMMISSION_RATE ProductWiseCommision,
	---com.COMMISSION_RATE_TOPUP,
	com.COMMISSION_RATE_TOPUP MODEL_NAME,

	CASE
		WHEN DH.PAYMENT_MODE = 'A' THEN 'ANNUALLY'
		WHEN DH.PAYMENT_MODE = 'H' THEN 'HALF YEARLY'
		WHEN DH.PAYMENT_MODE = 'M' THEN 'MONTHLY'
		WHEN DH.PAYMENT_MODE = 'Q' THEN 'QUATERLY'
		ELSE '-'
	END AS PremiumMode
FROM
	il_doc_header_t dh
LEFT OUTER JOIN am_agent_t AGT
          ON
	(AGT.ORG_ID = DH.ORG_ID
		AND AGT.AGENT_ID = DH.AGENT_ID)
LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T CHANN
          ON
	(CHANN.ORG_ID = DH.ORG_ID
		AND CHANN.CHANNEL_ID = DH.CHANNEL_ID)
LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T ow
          ON
	( ow.ORG_ID = DH.ORG_ID
		AND ow.BRANCH_ID = DH.BRANCH_ID
		AND ow.MAIN_PRODUCT_CODE = DH.MAIN_PRODUCT_CODE
		AND ow.SUB_PRODUCT_CODE = DH.SUB_PRODUCT_CODE
		AND ow.TAKAFUL_TYPE = DH.TAKAFUL_TYPE
		AND ow.DOCUMENT_TYPE = DH.DOCUMENT_TYPE
		AND ow.RECORD_TYPE = DH.RECORD_TYPE
		AND ow.DOCUMENT_YEAR = DH.DOCUMENT_YEAR
		AND ow.ISSUE_COUNT = DH.ISSUE_COUNT
		AND ow.ENDORSEMENT_NO = DH.ENDORSEMENT_NO
		AND ow.APPLICATION_ID = DH.APPLICATION_ID
		AND ow.DOCUMENT_NO = DH.DOCUMENT_NO
		AND ow.client_code = DH.client_code)
LEFT OUTER JOIN il_doc_address_t b
          ON
	( DH.ORG_ID = b.ORG_ID
		AND DH.BRANCH_ID = b.BRANCH_ID
		AND DH.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE
		AND DH.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
		AND DH.TAKAFUL_TYPE = b.TAKAFUL_TYPE
		AND DH.DOCUMENT_TYPE = b.DOCUMENT_TYPE
		AND DH.RECORD_TYPE = b.RECORD_TYPE
		AND DH.DOCUMENT_YEAR = b.DOCUMENT_YEAR
		AND DH.ISSUE_COUNT = b.ISSUE_COUNT
		AND DH.ENDORSEMENT_NO = b.ENDORSEMENT_NO
		AND DH.APPLICATION_ID = b.APPLICATION_ID
		AND DH.DOCUMENT_NO = b.DOCUMENT_NO
		AND b.CORRESPONDENCE_TAG = 'Y'
		AND b.ENTRY_TYPE =
                     CASE
			NVL (DH.PAYER_SAME_TAG,
			'N')
                        WHEN 'Y' THEN 'CL'
			ELSE 'PY'
		END)
LEFT OUTER JOIN COUNTRY_city_t CTY
          ON
	( CTY.COUNTRY_CODE = B.COUNTRY_CODE
		AND CTY.STATE_CODE = B.STATE_CODE
		AND CTY.CITY_CODE = B.CITY_CODE)
		
--LEFT OUTER JOIN IL_DOC_INSTALLMENTS_T inst ON
--(dh.ORG_ID = inst.ORG_ID
--		AND dh.BRANCH_ID = inst.BRANCH_ID
--		AND dh.MAIN_PRODUCT_CODE = inst.MAIN_PRODUCT_CODE
--		AND dh.SUB_PRODUCT_CODE = inst.SUB_PRODUCT_CODE
--		AND dh.TAKAFUL_TYPE = inst.TAKAFUL_TYPE
--		AND dh.DOCUMENT_TYPE = inst.DOCUMENT_TYPE
--		AND dh.RECORD_TYPE = inst.RECORD_TYPE
--		AND dh.DOCUMENT_YEAR = inst.DOCUMENT_YEAR
--		AND dh.ISSUE_COUNT = inst.ISSUE_COUNT
--		AND dh.ENDORSEMENT_NO = inst.ENDORSEMENT_NO
--		AND dh.APPLICATION_ID = inst.APPLICATION_ID
--		AND dh.DOCUMENT_NO = inst.DOCUMENT_NO)

LEFT OUTER JOIN IL_DOC_ALLOC_DTL_COMM_T com
          ON
	( dh.ORG_ID = com.ORG_ID
		AND dh.BRANCH_ID = com.BRANCH_ID
		AND dh.MAIN_PRODUCT_CODE = com.MAIN_PRODUCT_CODE
		AND dh.SUB_PRODUCT_CODE = com.SUB_PRODUCT_CODE
		AND dh.TAKAFUL_TYPE = com.TAKAFUL_TYPE
		AND dh.DOCUMENT_TYPE = com.DOCUMENT_TYPE
		AND dh.RECORD_TYPE = com.RECORD_TYPE
		AND dh.DOCUMENT_YEAR = com.DOCUMENT_YEAR
		AND dh.ISSUE_COUNT = com.ISSUE_COUNT
		AND dh.ENDORSEMENT_NO = com.ENDORSEMENT_NO
		AND dh.APPLICATION_ID = com.APPLICATION_ID
		AND dh.DOCUMENT_NO = com.DOCUMENT_NO )
				
		LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T idit
          ON
	( com.ORG_ID = idit.ORG_ID
		AND com.BRANCH_ID = idit.BRANCH_ID
		AND com.MAIN_PRODUCT_CODE = idit.MAIN_PRODUCT_CODE
		AND com.SUB_PRODUCT_CODE = idit.SUB_PRODUCT_CODE
		AND com.TAKAFUL_TYPE = idit.TAKAFUL_TYPE
		AND com.DOCUMENT_TYPE = idit.DOCUMENT_TYPE
		AND com.RECORD_TYPE = idit.RECORD_TYPE
		AND com.DOCUMENT_YEAR = idit.DOCUMENT_YEAR
		AND com.ISSUE_COUNT = idit.ISSUE_COUNT
		AND com.ENDORSEMENT_NO = idit.ENDORSEMENT_NO
		AND com.APPLICATION_ID = idit.APPLICATION_ID
		AND com.DOCUMENT_NO = idit.DOCUMENT_NO
		AND com.INSTALLMENT_NO = idit.INSTALLMENT_NO) 


LEFT OUTER JOIN AM_CHANNEL_MODEL_T MOD
          ON
	( DH.ORG_ID = MOD.ORG_ID
		AND DH.CHANNEL_ID = MOD.CHANNEL_ID
		AND DH.MODEL_ID = MOD.MODEL_ID)
LEFT OUTER JOIN AM_PARTNER_T amt
          ON
	(DH.ORG_ID = amt.ORG_ID
		AND DH.partner_id = amt.partner_id)

LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss
          ON
	(dss.ORG_ID = DH.ORG_ID
		AND dss.STATUS_CODE = DH.undwt_status)
LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T pr ON
	(DH.org_id = pr.org_id
		AND DH.MAIN_PRODUCT_CODE = pr.MAIN_PRODUCT_CODE
		AND DH.SUB_PRODUCT_CODE = pr.SUB_PRODUCT_CODE)		
		LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON
	(DH.ORG_ID = apbt.ORG_ID
		AND DH.partner_id = apbt.partner_id
		AND DH.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID)
		
LEFT OUTER JOIN AM_PARTNER_GROUP_T APGT ON
	(apbt.ORG_ID = APGT.ORG_ID
		AND apbt.PARTNER_ID = APGT.PARTNER_ID
		AND apbt.GROUP_ID = APGT.PARTNER_GROUP_ID)
LEFT OUTER JOIN AM_PARTNER_REGION_T APRT ON
	(apbt.ORG_ID = APRT.ORG_ID
		AND apbt.PARTNER_ID = APRT.PARTNER_ID
		AND apbt.GROUP_ID = APRT.PARTNER_GROUP_ID
		AND apbt.REGION_ID = APRT.PARTNER_REGION_ID)
LEFT OUTER JOIN AM_PARTNER_AREA_T APAT ON
	(apbt.ORG_ID = APAT.ORG_ID
		AND apbt.PARTNER_ID = APAT.PARTNER_ID
		AND apbt.GROUP_ID = APAT.PARTNER_GROUP_ID
		AND apbt.REGION_ID = APAT.PARTNER_REGION_ID
		AND apbt.AREA_ID = APAT.PARTNER_AREA_ID)
 ";

 
            // The base WHERE goes first because the other two fragments start with AND. strWhere2
            // goes last because it may end in ORDER BY.
            qry1 += strWhere;

            qry1 += strWhere3;

            qry1 += strWhere2;

            return qry1;
        }
        /// <summary>
        /// Reads a report's rename map as OLD_NAME/NEW_NAME pairs. SERIAL_NO order becomes the
        /// output column order in GetExcelData, and an unknown report name gives an empty list.
        /// </summary>
        public List<ReportExcelDataModel> GetExcelColumns(string ReportName)
        {
            List<ReportExcelDataModel> Columns = new List<ReportExcelDataModel>();
            string query = "select b.OLD_NAME, b.NEW_NAME from REPORTS_EXCEL_FORMATHD_T a, REPORTS_EXCEL_FORMATDTL_T b where a.REPORT_ID = b.REPORT_ID and a.REPORT_NAME='" + EscapeSqlLiteral(ReportName) + "' ORDER BY b.SERIAL_NO ";
            var Data = DB.ExecuteQuery(query.ToString());

            foreach (DataRow item in Data.Rows)
            {
                ReportExcelDataModel itemData = new ReportExcelDataModel()
                {
                    OldName = item["OLD_NAME"].ToString(),
                    NewName = item["NEW_NAME"].ToString(),
                    ReportName = ReportName
                };
                Columns.Add(itemData);
            }
            return Columns;
        }
        /// <summary>
        /// Produces an all-string table whose columns are the mapped new names, in mapping order.
        /// Source columns that are not mapped are dropped. Each mapped old name must exist in data
        /// or the indexer throws. Two mappings with the same new name make Columns.Add throw
        /// DuplicateNameException.
        /// </summary>
        public DataTable GetExcelData(DataTable data, List<ReportExcelDataModel> ExcelColumns)
        {
            DataTable Columns = new DataTable();
            foreach (var col in ExcelColumns)
            {
                Columns.Columns.Add(col.NewName, typeof(string));
            }
            foreach (DataRow item in data.Rows)
            {
                DataRow row = Columns.NewRow();
                foreach (var col in ExcelColumns)
                {
                    row[col.NewName] = item[col.OldName].ToString();
                    // The formatting rules are keyed on the new heading, and each one reads the
                    // raw source value. When a heading matches several rules, the last match wins:
                    // "Contact Mobile" ends up with the apostrophe prefix and without the comma.
                    if (col.NewName.ToLower().Contains("nic") && !string.IsNullOrEmpty(item[col.OldName].ToString()))
                    {
                        string CNIC = item[col.OldName].ToString();
                        string ConvertCNIC = CNIC;
                        // Values of 13 or more characters are split 5-7-1, e.g. 1234512345671
                        // becomes 12345-1234567-1. Characters past the thirteenth are dropped, and
                        // shorter values pass through unchanged.
                        if (CNIC.Length >= 13)
                            ConvertCNIC = string.Format("{0}-{1}-{2}", CNIC.Substring(0, 5), CNIC.Substring(5, 7), CNIC.Substring(12, 1));
                        row[col.NewName] = ConvertCNIC;
                    }
                    if (col.NewName.ToLower().Contains("contact") && !string.IsNullOrEmpty(item[col.OldName].ToString()))
                    { row[col.NewName] = item[col.OldName].ToString() + ","; }
                    if (col.NewName.ToLower().Contains("product wise commission %") && !string.IsNullOrEmpty(item[col.OldName].ToString()))
                    { row[col.NewName] = item[col.OldName].ToString() + "%"; }
                    if (col.NewName.ToLower().Contains("product wise top up commission %") && !string.IsNullOrEmpty(item[col.OldName].ToString()))
                    { row[col.NewName] = item[col.OldName].ToString() + "%"; }
                    // The leading apostrophe marks mobile and account numbers as text for
                    // spreadsheet programs, so leading zeros and long digit strings are kept as
                    // written.
                    if (col.NewName.ToLower().Contains("mobile") && !string.IsNullOrEmpty(item[col.OldName].ToString()))
                        row[col.NewName] = "'" + item[col.OldName].ToString();
                    if (col.NewName.ToLower().Contains("account no") && !string.IsNullOrEmpty(item[col.OldName].ToString()))
                        row[col.NewName] = "'" + item[col.OldName].ToString();
                    // The listed amount headings get thousands separators when the value parses as
                    // a whole number, e.g. 1234567 becomes 1,234,567. Values with decimals such as
                    // 1234.50 fail long.TryParse and are copied unchanged.
                    if ((col.NewName == "Contribution" || col.NewName == "Annual Contribution" || col.NewName == "Collected Contribution" || col.NewName == "Face Value" || col.NewName == "Total Contribution with Loading" || col.NewName == "Topup 2") && !string.IsNullOrEmpty(item[col.OldName].ToString()))
                    {
                        string face_value = item[col.OldName].ToString();
                        long intValue;
                        if (long.TryParse(face_value, out intValue))
                        {
                            string Converted_face_value = string.Format("{0:#,##0}", intValue);
                            row[col.NewName] = Converted_face_value;
                        }
                        else
                        {
                            row[col.NewName] = item[col.OldName].ToString();
                        }
                    }
                    // For report "SR" this heading is computed rather than copied:
                    // TOTALCONTRIBUTION plus ADHOCCONTRIBUTION from the source row, with null or
                    // empty counted as 0. For example, 10000 and 2500 give 12500. Both columns
                    // must exist in the source table.
                    if (col.NewName == "Total Paid Contribution" && col.ReportName == "SR")
                    {
                        double with_yerr = 0;
                        if (item["TOTALCONTRIBUTION"] != DBNull.Value && !string.IsNullOrEmpty(item["TOTALCONTRIBUTION"].ToString()))
                            with_yerr = Convert.ToDouble(item["TOTALCONTRIBUTION"].ToString());
                        double without_tax = 0;
                        if (item["ADHOCCONTRIBUTION"] != DBNull.Value && !string.IsNullOrEmpty(item["ADHOCCONTRIBUTION"].ToString()))
                            without_tax = Convert.ToDouble(item["ADHOCCONTRIBUTION"].ToString());
                        row[col.NewName] = with_yerr + without_tax;
                    }
                }
                Columns.Rows.Add(row);
            }
            return Columns;
        }
        /// <summary>
        /// The query text and the executed result come from two separate GetTaskCountQuery calls.
        /// ExcelData is set after the initializer because GetExcelData needs both data and
        /// ExcelColumns already filled.
        /// </summary>
        public ReportQueryModel GetTaskCountReport(ReportParamDataModel model)
        {
            ReportQueryModel response = new ReportQueryModel()
            {
                query = GetTaskCountQuery(model),
                data = DB.ExecuteQuery(GetTaskCountQuery(model)),
                ExcelColumns = GetExcelColumns(model.ReportDropdownValue)
            };
            response.ExcelData = GetExcelData(response.data, response.ExcelColumns);

            return response;
        }
        /// <summary>
        /// Follows the same steps as GetTaskCountReport, using GetBillDetailQuery and the mapping
        /// named by ReportDropdownValue.
        /// </summary>
        public ReportQueryModel GetBillDetailReport(ReportParamDataModel model)
        {
            ReportQueryModel response = new ReportQueryModel()
            {
                query = GetBillDetailQuery(model),
                data = DB.ExecuteQuery(GetBillDetailQuery(model)),
                ExcelColumns = GetExcelColumns(model.ReportDropdownValue)
            };
            response.ExcelData = GetExcelData(response.data, response.ExcelColumns);
            return response;
        }
    }
}
