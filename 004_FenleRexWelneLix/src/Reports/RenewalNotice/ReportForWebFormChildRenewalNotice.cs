/*
 * Builds the renewal notice report. One query lists the open (unposted and unwaived) installments
 * of base documents at endorsement 0. It selects them either by a renewal-intimation date window
 * plus channel, sub-product and partner filters, or by document reference and installment number.
 * For each row whose document has a later financial alteration, follow-up queries at that
 * endorsement overwrite the row's address line, contact number and payment mode. The rows and the
 * organisation's logo table become the RenewalNoticeSec and OrgDataSet datasets, and the logo path
 * is passed as the ImagePath parameter. Everything is stored in ReportModel, with PDF-only output
 * when a TYPE field is posted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections.Specialized;
using System.Collections.Generic;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Reports.RenewalNotice
{
    public class ReportForWebFormChildRenewalNotice : FenleRex.WelneLix.Models.Reports.ReportDataModelForWebForm
    {
        /// <summary>
        /// OrgId, FromDate, ToDate and IsDocumentNo are read with ToString and there is no catch
        /// here, so if any of them is missing the exception leaves this method. RDLCPath is stored
        /// exactly as given.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            List<ReportDataSource> ReportDataSources = new List<ReportDataSource>();

            // TYPE is optional. When it is absent, pdfParams is empty and the report renders
            // normally at the end; any non-empty value switches on PDF-only rendering.
            string pdfParams = Form["TYPE"] ?? string.Empty;

            string orgId = Form["OrgId"].ToString();
            string fromDate = Form["FromDate"].ToString();
            string toDate = Form["ToDate"].ToString();
            string IsDocumentNo = Form["IsDocumentNo"].ToString();
            string Channel = "";
            string SubProduct = "";
            string Partner = "";
            string DocReferenceNo = "";
            string InstallationNo = "";

            // An optional filter that is not posted stays an empty string. Only the exact value
            // "0" skips its condition below, so an empty value still adds a condition that
            // compares against ''.
            if (Form["Channel"] != null)
                Channel = Form["Channel"].ToString();

            if (Form["SubProduct"] != null)
                SubProduct = Form["SubProduct"].ToString();

            if (Form["Partner"] != null)
                Partner = Form["Partner"].ToString();

            if (Form["DocReferenceNo"] != null)
                DocReferenceNo = Form["DocReferenceNo"].ToString();

            if (Form["InstallmentNo"] != null)
                InstallationNo = Form["InstallmentNo"].ToString();

            // Each result row is one installment from ALLOC joined to its document header HEAD.
            // Pieces are appended with spaces at their edges so that keywords do not run together.
            StringBuilder SBRenewalNotice = new StringBuilder("SELECT");
            SBRenewalNotice.Append(" HEAD.DOC_REFERENCE_KEY,");
            SBRenewalNotice.Append(" ALLOC.INSTALLMENT_NO,");
            SBRenewalNotice.Append(" amt.IS_PARTNER,");
            // Both dates leave the database as DD_MM_YYYY text, and the installment due date is
            // reported under the name Expiry_Date.
            SBRenewalNotice.Append(" to_char(HEAD.COMM_DATE, '" + DateFormats.DD_MM_YYYY + "') comm_date,");
            SBRenewalNotice.Append(" to_char(ALLOC.DUE_DATE, '" + DateFormats.DD_MM_YYYY + "') Expiry_Date,");
            SBRenewalNotice.Append(" HEAD.master_ref_no AS membership_no,");
            SBRenewalNotice.Append(" idcts.client_desc AS member_name,");
            SBRenewalNotice.Append(" ad.address_description AS address_1,");
            SBRenewalNotice.Append(" nob3.DESCRIPTION datacolumn2,");
            // When CURRENT_ADDRESS is 'N', the city comes from the join on the CURRENT_COUNTRY,
            // CURRENT_STATE and CURRENT_CITY columns (alias city). Any other value, including
            // null, uses the correspondence address join CTY.
            SBRenewalNotice.Append(" Case when ad.CURRENT_ADDRESS = 'N' then city.CITY_NAME else CTY.CITY_NAME end City,");
            SBRenewalNotice.Append(" cont.mobile_phone contactno,");
            // CONTRIBUTION_INDEX is scaled to a percentage, so 0.05 gives 5. A missing
            // illustration row or a null index gives 0.
            SBRenewalNotice.Append(" NVL(x.CONTRIBUTION_INDEX * 100,0)  AS cont_indexation_rate,");
            SBRenewalNotice.Append(" NVL(HEAD.ADVANCE_AMOUNT,0) AS Amount_Already_Paid,                       ");
            SBRenewalNotice.Append(" ALLOC.TOTAL_CONTRIBUTION_MODAL curr_cont,");
            SBRenewalNotice.Append(" ALLOC.RIDER_CONTRIBUTION_MODAL,");
            // Counts the same document's earlier installments that are still neither posted nor
            // waived. For example, if ALLOC is installment 4 and installments 2 and 3 are still
            // open, DUE_CONTRIBUTION_COUNT is 2.
            SBRenewalNotice.Append(" (SELECT COUNT(*)");
            SBRenewalNotice.Append("  FROM IL_DOC_INSTALLMENTS_ALLOC_T ABC");
            SBRenewalNotice.Append("  WHERE  " + DocHeaderUtilityILAS.GetRelationWhere("HEAD", "ABC") + "");
            SBRenewalNotice.Append(" 	AND NVL (ABC.POSTING_TAG, 'N') = 'N' ");
            SBRenewalNotice.Append(" 	AND NVL (ABC.WAIVED_TAG, 'N') = 'N' ");
            SBRenewalNotice.Append(" 	AND ABC.INSTALLMENT_NO < ALLOC.INSTALLMENT_NO) DUE_CONTRIBUTION_COUNT,");
            // Adds up the modal contribution of those same earlier open installments. SUM over no
            // rows is null, which NVL turns into 0. In the example above, with 100 due on each,
            // UNPAIDINSTALLMENT is 200.
            SBRenewalNotice.Append(" NVL((");
            SBRenewalNotice.Append(" SELECT ");
            SBRenewalNotice.Append(" 	sum(instp.TOTAL_CONTRIBUTION_MODAL) ");
            SBRenewalNotice.Append(" FROM ");
            SBRenewalNotice.Append(" 	IL_DOC_INSTALLMENTS_ALLOC_T instp ");
            SBRenewalNotice.Append(" WHERE ");
            SBRenewalNotice.Append(" 	" + DocHeaderUtilityILAS.GetRelationWhere("HEAD", "instp") + "");
            SBRenewalNotice.Append(" 	AND NVL (instp.POSTING_TAG,'N') = 'N' ");
            SBRenewalNotice.Append(" 	AND NVL (instp.WAIVED_TAG,'N') = 'N' ");
            SBRenewalNotice.Append(" 	AND instp.INSTALLMENT_NO < ALLOC.INSTALLMENT_NO ),0) UNPAIDINSTALLMENT,");
            // Payment mode codes M, H, A and Q become labels, and any other code shows '-'. The
            // per-row payment mode query further down repeats this mapping, so the two must be
            // kept in step.
            SBRenewalNotice.Append(" CASE");
            SBRenewalNotice.Append(" 	WHEN PMODE.PAYMENT_MODE = 'M' THEN 'Monthly'");
            SBRenewalNotice.Append(" 	WHEN PMODE.PAYMENT_MODE = 'H' THEN 'Half Yearly'");
            SBRenewalNotice.Append(" 	WHEN PMODE.PAYMENT_MODE = 'A' THEN 'Annually'");
            SBRenewalNotice.Append(" 	WHEN PMODE.PAYMENT_MODE = 'Q' THEN 'Quarterly'");
            SBRenewalNotice.Append(" 	ELSE '-'");
            SBRenewalNotice.Append(" END PAYMENTMODE");

            SBRenewalNotice.Append(" FROM");
            SBRenewalNotice.Append(" IL_DOC_HEADER_T HEAD");

            // The illustration row is matched by rebuilding its comma-separated key from eight
            // columns and comparing the result with HEAD.ILLUSTRATION_REF_NO_KEY. The column order
            // here therefore has to match the order in which that key is stored.
            SBRenewalNotice.Append(" LEFT OUTER JOIN TK_ILLUSTRATIONHD_POS x ON ( HEAD.ILLUSTRATION_REF_NO_KEY = x.ORG_ID||','|| x.BRANCH_ID||','|| x.MAIN_PRODUCT_CODE||','|| x.SUB_PRODUCT_CODE ||','|| x.DOCUMENT_YEAR||','|| x.ISSUE_COUNT ||','|| x.APPLICATION_ID ||','|| x.DOCUMENT_NO)");
            // GetRelationWhere supplies the condition that ties ALLOC to HEAD. As an inner join,
            // it drops any header that has no installment rows.
            SBRenewalNotice.Append(" INNER JOIN IL_DOC_INSTALLMENTS_ALLOC_T ALLOC ON (" + DocHeaderUtilityILAS.GetRelationWhere("HEAD", "ALLOC") + ")");

            // The party read is the client (CL) when PAYER_SAME_TAG is Y or null, and the payer
            // (PY) otherwise. Because this is an inner join, a document without that client row
            // produces no notice at all.
            SBRenewalNotice.Append(" INNER JOIN IL_DOC_CLIENT_T IDCTs ON (" + DocHeaderUtilityILAS.GetRelationWhere("HEAD", "IDCTS") + " AND idcts.ENTRY_TYPE = CASE WHEN nvl(HEAD.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END )");

            // Only the correspondence address of that same party is joined. Since the join is
            // outer, a missing address leaves address_1 and City null.
            SBRenewalNotice.Append(" LEFT OUTER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("HEAD", "ad") + " AND ad.CORRESPONDENCE_TAG = 'Y' AND ad.ENTRY_TYPE = CASE WHEN nvl(HEAD.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END )	");
            SBRenewalNotice.Append(" LEFT OUTER JOIN COUNTRY_city_t CTY ON  (CTY.COUNTRY_CODE = ad.COUNTRY_CODE AND CTY.STATE_CODE = ad.STATE_CODE AND CTY.CITY_CODE = ad.CITY_CODE)");
            SBRenewalNotice.Append(" LEFT OUTER JOIN COUNTRY_city_t city ON  (city.COUNTRY_CODE = ad.CURRENT_COUNTRY  AND city.STATE_CODE = ad.CURRENT_STATE  AND city.CITY_CODE = ad.CURRENT_CITY)");

            // The contact and personal-info rows are matched on the client code of the party
            // chosen above.
            SBRenewalNotice.Append(" LEFT OUTER JOIN il_doc_contact_t cont ON (" + DocHeaderUtilityILAS.GetRelationWhere("HEAD", "cont") + " AND cont.ENTRY_TYPE = idcts.ENTRY_TYPE AND idcts.CLIENT_CODE = cont.CLIENT_CODE )");
            SBRenewalNotice.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T c ON (" + DocHeaderUtilityILAS.GetRelationWhere("HEAD", "c") + " AND idcts.CLIENT_CODE = c.CLIENT_CODE )");

            SBRenewalNotice.Append(" LEFT OUTER JOIN AM_PARTNER_T amt ON (HEAD.ORG_ID = amt.ORG_ID AND HEAD.partner_id = amt.partner_id) ");
            // nob3 holds the CLIENT TITLE setup entries for the global parameter application id.
            // It turns the title abbreviation from the personal-info row into its description,
            // which is output as datacolumn2.
            SBRenewalNotice.Append(" LEFT OUTER JOIN (");
            SBRenewalNotice.Append(" 				SELECT");
            SBRenewalNotice.Append(" 					p.APPLICATION_ID,");
            SBRenewalNotice.Append(" 					p.ORG_ID,");
            SBRenewalNotice.Append(" 					ABBREVIATION,");
            SBRenewalNotice.Append(" 					DESCRIPTION");
            SBRenewalNotice.Append(" 				FROM");
            SBRenewalNotice.Append(" 					GEN_PARAM_SETUPHD_T p,");
            SBRenewalNotice.Append(" 					GEN_PARAM_SETUP_DTL_T f");
            SBRenewalNotice.Append(" 				WHERE");
            SBRenewalNotice.Append(" 					p.ORG_ID = f.ORG_ID");
            SBRenewalNotice.Append(" 					AND p.APPLICATION_ID = f.APPLICATION_ID");
            SBRenewalNotice.Append(" 					AND p.SETUP_ID = f.SETUP_ID");
            SBRenewalNotice.Append(" 					AND p.SETUP_NAME = 'CLIENT TITLE' ) nob3 ON");
            SBRenewalNotice.Append(" 				(nob3.ORG_ID = HEAD.org_id");
            SBRenewalNotice.Append(" 					AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "'");
            SBRenewalNotice.Append(" 					AND nob3.ABBREVIATION = c.title)");

            // This is an inner join, so a header whose sub-product has no load row for its payment
            // mode yields no rows. PMODE also supplies DAYS_RENEW_INTIMATION_BEFORE for the date
            // window.
            SBRenewalNotice.Append(" INNER JOIN GLAS_SUB_PROD_P_MODE_LOAD_T PMODE ON");
            SBRenewalNotice.Append(" 	(HEAD.ORG_ID = PMODE.ORG_ID");
            SBRenewalNotice.Append(" 		AND HEAD.SUB_PRODUCT_CODE = PMODE.SUB_PRODUCT_CODE");
            SBRenewalNotice.Append(" 		AND HEAD.PAYMENT_MODE = PMODE.PAYMENT_MODE)");

            SBRenewalNotice.Append(" WHERE");
            // Only open installments of the base document (endorsement 0) that have a reference
            // key are listed. The key is needed later to rebuild each header object.
            SBRenewalNotice.Append(" NVL(ALLOC.POSTING_TAG,'N') = 'N'");
            SBRenewalNotice.Append(" AND NVL(ALLOC.WAIVED_TAG,'N') = 'N'");
            SBRenewalNotice.Append(" AND HEAD.ENDORSEMENT_NO = 0");

            SBRenewalNotice.Append(" AND HEAD.DOC_REFERENCE_KEY is not null ");

            // IsDocumentNo is compared with the exact string "false". Any other value, such as
            // "true" or "False", takes the document-reference branch instead.
            if (IsDocumentNo == "false")
            {
                if (Channel != "0")
                {
                    SBRenewalNotice.Append("AND HEAD.CHANNEL_ID = '" + SqlLiteral(Channel) + "' ");
                }

                if (SubProduct != "0")
                {
                    SBRenewalNotice.Append("AND HEAD.SUB_PRODUCT_CODE = '" + SqlLiteral(SubProduct) + "' ");
                }

                if (Partner != "0")
                {
                    SBRenewalNotice.Append("AND HEAD.PARTNER_ID = '" + SqlLiteral(Partner) + "' ");
                }

                // The window is applied to the due date minus the intimation days, with the time
                // part truncated. For example, a due date of 31-03 with 30 days gives 01-03, and
                // the row is listed when FromDate to ToDate (both ends included) covers 01-03.
                // FromDate and ToDate must be DD_MM_YYYY text.
                SBRenewalNotice.Append(" AND TRUNC(ALLOC.DUE_DATE - PMODE.DAYS_RENEW_INTIMATION_BEFORE) BETWEEN to_date('" + SqlLiteral(fromDate) + "', '" + DateFormats.DD_MM_YYYY + "') AND to_date('" + SqlLiteral(toDate) + "', '" + DateFormats.DD_MM_YYYY + "') ");

            }
            else
            {
                // This branch applies no date window. When both values are "0", only the fixed
                // conditions above limit the result.
                if (DocReferenceNo != "0")
                {
                    SBRenewalNotice.Append("AND HEAD.DOC_REFERENCE_NO = '" + SqlLiteral(DocReferenceNo) + "' ");
                }

                if (InstallationNo != "0")
                { SBRenewalNotice.Append(" AND ALLOC.INSTALLMENT_NO = '" + SqlLiteral(InstallationNo) + "' "); }

            }

            DataTable DT_RenewalNoticeDetails = DB.ExecuteQuery(SBRenewalNotice.ToString());
            foreach (DataRow DR in DT_RenewalNoticeDetails.Rows)
            {
                // Rebuilds the header object from the row's reference key and passes it through
                // the base class's document cache. The payer choice below uses its IsPayerSame,
                // ClientCode and PayerCode.
                DocumentHeaderModelILAS HeaderObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(DR["DOC_REFERENCE_KEY"].ToString());
                HeaderObj = GetDocFromCache(HeaderObj);
                // Repeats the CL/PY choice made in the main query, so the follow-up queries read
                // rows for the same party.
                String payer_client = "CL";
                String payer_code = HeaderObj.ClientCode;
                if (!HeaderObj.IsPayerSame)
                {
                    payer_code = HeaderObj.PayerCode;
                    payer_client = "PY";
                }

                // A positive result means a later financial alteration exists. With 0 or less, the
                // row keeps the endorsement 0 values exactly as queried.
                int lastEndNo = DocHeaderUtilityILAS.GetLastFinancialAlterationNo(HeaderObj, null, null);
                if (lastEndNo > 0)
                {
                    // Only address_1 is copied from this result, so City keeps the value computed
                    // in the main query.
                    StringBuilder address_query = new StringBuilder("select b.CURRENT_ADDRESS Current_Address_Tag, ");
                    address_query.Append(" b.address_description AS address_1,");
                    address_query.Append(" b.CURRENT_ADDRESS_DESC,");
                    address_query.Append(" b.CURRENT_CITY ");
                    address_query.Append(" FROM");
                    address_query.Append(" il_doc_header_t a");
                    address_query.Append(" INNER JOIN il_doc_address_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = '" + payer_client + "' AND b.CLIENT_CODE = '" + SqlLiteral(payer_code) + "') ");
                    address_query.Append(" " + HeaderObj.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("A") + " and a.ENDORSEMENT_NO='" + lastEndNo + "' ");


                    DataTable address_Dt = DB.ExecuteQuery(address_query.ToString());
                    // Only the first returned row is used; with no address at that endorsement no row
                    // comes back and address_1 keeps its value.
                    if (address_Dt.Rows.Count > 0)
                    {
                        DataRow Dr = address_Dt.Rows[0];
                        DR["address_1"] = Dr["address_1"];

                    }

                    StringBuilder contact_query = new StringBuilder("select b.mobile_phone contactno ");
                    contact_query.Append(" FROM ");
                    contact_query.Append(" il_doc_header_t a");
                    // The posting condition sits in the ON clause of an outer join, so a header at
                    // lastEndNo still returns one row. When that header is not posted or no
                    // contact matches, contactno is null, and that null replaces the number read
                    // earlier.
                    contact_query.Append(" LEFT OUTER JOIN il_doc_contact_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND " + DBSyntax.NVL + "(a.POSTING_TAG, 'N') = 'Y' AND b.ENTRY_TYPE = '" + payer_client + "' AND b.CLIENT_CODE = '" + SqlLiteral(payer_code) + "')");
                    contact_query.Append(" " + HeaderObj.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("A") + " and a.ENDORSEMENT_NO='" + lastEndNo + "' ");

                    DataTable contactDt = DB.ExecuteQuery(contact_query.ToString());
                    if (contactDt.Rows.Count > 0)
                    {
                        DataRow Dr = contactDt.Rows[0];
                        DR["contactno"] = Dr["contactno"];
                    }


                    // The CTE finds the highest posted endorsement number for this document,
                    // grouped by org and record type, using the header's parameter set without
                    // endorsement. The outer query then reads the payment mode at that endorsement
                    // and maps it to the same labels as the main query.
                    StringBuilder paymentModeSB = new StringBuilder(" WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b " + DB.GetWhereFromParamWithAlias(HeaderObj.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y' GROUP BY b.org_id, b.record_type)");
                    paymentModeSB.Append(" SELECT CASE WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly' WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly' WHEN a.PAYMENT_MODE = 'A' THEN 'Annually' WHEN a.PAYMENT_MODE = 'Q' THEN 'Quarterly' ELSE '-' END PAYMENTMODE ");
                    paymentModeSB.Append(" FROM ");
                    paymentModeSB.Append(" il_doc_header_t a");
                    paymentModeSB.Append(" INNER JOIN Endorsement_TABLE ET ON(ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
                    paymentModeSB.Append(HeaderObj.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("A") + " and a.ENDORSEMENT_NO = ET.End_No ");


                    // Unlike the other queries here, this one runs with the header's parameters
                    // bound rather than spliced into the text.
                    DataTable payment_mode_Dt = DB.ExecuteQuery(paymentModeSB.ToString(), HeaderObj.GetWhereParamsWihoutEndorsement);
                    if (payment_mode_Dt.Rows.Count > 0)
                    {
                        DataRow Dr = payment_mode_Dt.Rows[0];
                        DR["PAYMENTMODE"] = Dr["PAYMENTMODE"];
                    }
                }
            }

            // The table becomes the RenewalNoticeSec dataset with any per-row overrides already
            // written into it.
            ReportDataSources.Add(ReportHelper.GetDataSet(DT_RenewalNoticeDetails, "RenewalNoticeSec"));


            // orgId is converted with ToInt32, and the organisation's logo table is read through
            // the base class's cache.
            DataTable DT_OrgDetUsingOrgId = GetLogoFromCache(orgId.ToInt32());
            ReportDataSources.Add(ReportHelper.GetDataSet(DT_OrgDetUsingOrgId, "OrgDataSet"));

            // SetImagePath is called on the table before ImageData is read from its first row. If
            // the table is empty, Rows[0] throws.
            FenleRex.WelneLix.Services.Reports.ReportsService.SetImagePath(DT_OrgDetUsingOrgId);


            List<ReportParameter> ReportParameters = new List<ReportParameter>();
            ReportParameters.Add(new ReportParameter("ImagePath", DT_OrgDetUsingOrgId.Rows[0]["ImageData"].ToString()));

            // Each call creates a new model and assigns it to ReportModel, so nothing from an
            // earlier call carries over.
            this.ReportModel = new RdlcReportModel();
            this.ReportModel.ReportPath = RDLCPath;
            this.ReportModel.DataSources = ReportDataSources;
            this.ReportModel.ReportParameters = ReportParameters.ToArray();

            ReportModel.RenderPDFOnly = !string.IsNullOrEmpty(pdfParams);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted literal. A null value
        /// stays null, which concatenation treats as empty.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
