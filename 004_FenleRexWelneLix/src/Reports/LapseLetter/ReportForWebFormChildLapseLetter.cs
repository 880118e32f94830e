/*
 * Builds the data for a lapse letter RDLC report from posted form values. IsDocumentNo picks one
 * of two modes: a date range over status history, or a single document chosen by reference number.
 * PrepareModel runs five SQL queries in order (member header, status date, due contribution,
 * earliest due date, organisation) and registers each result as a named report data source.
 * Between the first and second queries it revisits every header row and swaps in the address from
 * the last financial alteration when there is one. In document mode, the doc object built for the
 * header query also supplies the WHERE text and parameters for the later queries, so the section
 * order matters.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.LapseLetter
{
    /// <summary>
    /// Lapse letter report model; PrepareModel does the work and leaves its result in the inherited
    /// ReportModel.
    /// </summary>
    public class ReportForWebFormChildLapseLetter : ReportDataModelForWebForm
    {
        /// <summary>
        /// Reads FromDate, ToDate, IsDocumentNo, OrgId, an optional Reference No and an optional
        /// TYPE from Form. The non-optional keys must be present, because calling ToString on a
        /// missing entry throws NullReferenceException. RDLCPath becomes the report path unchanged.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            // Filled in section order: WL, LapseLetter, DueInstallment, DueDate, OrgDataSet.
            List<ReportDataSource> reportDataSource = new List<ReportDataSource>();
            // Stays null in date-range mode; only the document-number branch assigns it, and the
            // later document-mode branches read it.
            DocumentHeaderModelILAS docObj = null;

            #region Data Source

            // Single quotes are doubled because the dates are spliced into SQL literals; the text
            // must match DateFormats.DD_MM_YYYY or TO_DATE fails on the server.
            string fromdate = Form["FromDate"].ToString().Replace("'", "''");
            // Each raw input goes to the error log through LogHelper.WriteError, so every run
            // records its dates and mode there.
            LogHelper.WriteError("DateFrom " + fromdate);
            string todate = Form["ToDate"].ToString().Replace("'", "''");
            LogHelper.WriteError("ToDate " + todate);
            // Compared as exact text: only "false" selects date-range mode, and "False", "true" or
            // any other value takes the document-number branches.
            string isDocumentno = Form["IsDocumentNo"].ToString();
            LogHelper.WriteError("IsDocumentNo " + isDocumentno);
            // Stays empty when the form has no "Reference No" key (the key contains a space); when
            // present, its quotes are doubled as for the dates.
            string referenceNo = "";
            if (Form["Reference No"] != null)
                referenceNo = Form["Reference No"].ToString().Replace("'", "''");

            // The client row joined is the client ('CL') when PAYER_SAME_TAG is null or 'Y', and
            // the payer ('PY') otherwise; only the correspondence address is taken. CITY comes
            // from the CURRENT_* columns when CURRENT_ADDRESS is 'N' and from the main city codes
            // otherwise, while the country always follows the main codes. DataColumn2 is the title
            // description from the CLIENT TITLE setup under the global parameter application id.
            // The WHERE clause is appended below according to the mode.
            StringBuilder qryHeaderSelect = new StringBuilder(@"SELECT 
                            HEAD.master_ref_no AS Membership_number,
                            idcts.client_desc AS Member_Name,
                            ad.address_description AS Address_1,
                            nob3.DESCRIPTION DataColumn2,
                            Case when ad.CURRENT_ADDRESS = 'N' then city.CITY_NAME else CTY.CITY_NAME end CITY,
                            CNTRY.COUNTRY_DESC Country_Name,
                            cont.mobile_phone Mobile,
                            cont.HOME_PHONE Phone,
                            HEAD.DOC_REFERENCE_KEY
                            FROM
                                IL_DOC_HEADER_T HEAD
                            INNER JOIN IL_DOC_CLIENT_T IDCTs ON
                                (HEAD.ORG_ID = idcts.ORG_ID
                                    AND HEAD.BRANCH_ID = idcts.BRANCH_ID
                                    AND HEAD.MAIN_PRODUCT_CODE = idcts.MAIN_PRODUCT_CODE
                                    AND HEAD.SUB_PRODUCT_CODE = idcts.SUB_PRODUCT_CODE
                                    AND HEAD.TAKAFUL_TYPE = idcts.TAKAFUL_TYPE
                                    AND HEAD.DOCUMENT_TYPE = idcts.DOCUMENT_TYPE
                                    AND HEAD.RECORD_TYPE = idcts.RECORD_TYPE
                                    AND HEAD.DOCUMENT_YEAR = idcts.DOCUMENT_YEAR
                                    AND HEAD.ISSUE_COUNT = idcts.ISSUE_COUNT
                                    AND HEAD.ENDORSEMENT_NO = idcts.ENDORSEMENT_NO
                                    AND HEAD.APPLICATION_ID = idcts.APPLICATION_ID
                                    AND HEAD.DOCUMENT_NO = idcts.DOCUMENT_NO
                                    AND idcts.ENTRY_TYPE = CASE WHEN nvl(HEAD.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END )
                            LEFT OUTER JOIN IL_DOC_ADDRESS_T ad ON
                            (HEAD.ORG_ID = ad.ORG_ID
                                AND HEAD.BRANCH_ID = ad.BRANCH_ID
                                AND HEAD.MAIN_PRODUCT_CODE = ad.MAIN_PRODUCT_CODE
                                AND HEAD.SUB_PRODUCT_CODE = ad.SUB_PRODUCT_CODE
                                AND HEAD.TAKAFUL_TYPE = ad.TAKAFUL_TYPE
                                AND HEAD.DOCUMENT_TYPE = ad.DOCUMENT_TYPE
                                AND HEAD.RECORD_TYPE = ad.RECORD_TYPE
                                AND HEAD.DOCUMENT_YEAR = ad.DOCUMENT_YEAR
                                AND HEAD.ISSUE_COUNT = ad.ISSUE_COUNT
                                AND HEAD.ENDORSEMENT_NO = ad.ENDORSEMENT_NO
                                AND HEAD.APPLICATION_ID = ad.APPLICATION_ID
                                AND HEAD.DOCUMENT_NO = ad.DOCUMENT_NO
                                AND HEAD.CLIENT_CODE = ad.CLIENT_CODE
                                AND ad.CORRESPONDENCE_TAG = 'Y'
                                AND ad.ENTRY_TYPE = CASE WHEN nvl(HEAD.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END )	
                            LEFT OUTER JOIN COUNTRY_city_t CTY ON 
                            (CTY.COUNTRY_CODE = ad.COUNTRY_CODE 
                                AND CTY.STATE_CODE = ad.STATE_CODE 
                                AND CTY.CITY_CODE = ad.CITY_CODE)
                            LEFT OUTER JOIN COUNTRY_city_t city ON 
                            (city.COUNTRY_CODE = ad.CURRENT_COUNTRY 
                                AND city.STATE_CODE = ad.CURRENT_STATE 
                                AND city.CITY_CODE = ad.CURRENT_CITY)
                            LEFT OUTER JOIN COUNTRY CNTRY ON 
                                (CNTRY.COUNTRY_CODE = CTY.COUNTRY_CODE)
                            LEFT OUTER JOIN il_doc_contact_t cont ON
                            (HEAD.ORG_ID = cont.ORG_ID
                                AND HEAD.BRANCH_ID = cont.BRANCH_ID
                                AND HEAD.MAIN_PRODUCT_CODE = cont.MAIN_PRODUCT_CODE
                                AND HEAD.SUB_PRODUCT_CODE = cont.SUB_PRODUCT_CODE
                                AND HEAD.TAKAFUL_TYPE = cont.TAKAFUL_TYPE
                                AND HEAD.DOCUMENT_TYPE = cont.DOCUMENT_TYPE
                                AND HEAD.RECORD_TYPE = cont.RECORD_TYPE
                                AND HEAD.DOCUMENT_YEAR = cont.DOCUMENT_YEAR
                                AND HEAD.ISSUE_COUNT = cont.ISSUE_COUNT
                                AND HEAD.ENDORSEMENT_NO = cont.ENDORSEMENT_NO
                                AND HEAD.APPLICATION_ID = cont.APPLICATION_ID
                                AND HEAD.DOCUMENT_NO = cont.DOCUMENT_NO
                                AND cont.ENTRY_TYPE = idcts.ENTRY_TYPE AND idcts.CLIENT_CODE = cont.CLIENT_CODE )
                            LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T c ON
                             (HEAD.ORG_ID = c.ORG_ID
                                AND HEAD.BRANCH_ID = c.BRANCH_ID
                                AND HEAD.MAIN_PRODUCT_CODE = c.MAIN_PRODUCT_CODE
                                AND HEAD.SUB_PRODUCT_CODE = c.SUB_PRODUCT_CODE
                                AND HEAD.TAKAFUL_TYPE = c.TAKAFUL_TYPE
                                AND HEAD.DOCUMENT_TYPE = c.DOCUMENT_TYPE
                                AND HEAD.RECORD_TYPE = c.RECORD_TYPE
                                AND HEAD.DOCUMENT_YEAR = c.DOCUMENT_YEAR
                                AND HEAD.ISSUE_COUNT = c.ISSUE_COUNT
                                AND HEAD.ENDORSEMENT_NO = c.ENDORSEMENT_NO
                                AND HEAD.APPLICATION_ID = c.APPLICATION_ID
                                AND HEAD.DOCUMENT_NO = c.DOCUMENT_NO
                                AND HEAD.CLIENT_CODE = c.CLIENT_CODE )
                            LEFT OUTER JOIN (
                                    SELECT
                                        p.APPLICATION_ID,
                                        p.ORG_ID,
                                        ABBREVIATION,
                                        DESCRIPTION
                                    FROM
                                        GEN_PARAM_SETUPHD_T p,
                                        GEN_PARAM_SETUP_DTL_T f
                                    WHERE
                                        p.ORG_ID = f.ORG_ID
                                        AND p.APPLICATION_ID = f.APPLICATION_ID
                                        AND p.SETUP_ID = f.SETUP_ID
                                        AND p.SETUP_NAME = 'CLIENT TITLE' ) nob3 ON
                                    (nob3.ORG_ID = HEAD.org_id
                                        AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + @"'
                                        AND nob3.ABBREVIATION = c.title) ");
            // Date-range mode joins status history, so a header yields one row per history row in
            // range. The truncated STATUS_DATE must fall between the two dates inclusive, so a
            // status late on ToDate still counts. The fixed literal filters here recur in the
            // status, installment and due date range queries.
            if (isDocumentno == "false")
            {
                qryHeaderSelect.Append(" LEFT OUTER JOIN IL_DOC_HISTORY_T IDH ON (IDH.ORG_ID = HEAD.ORG_ID AND IDH.BRANCH_ID = HEAD.BRANCH_ID AND IDH.MAIN_PRODUCT_CODE = HEAD.MAIN_PRODUCT_CODE" +
                    "	AND IDH.SUB_PRODUCT_CODE = HEAD.SUB_PRODUCT_CODE AND IDH.TAKAFUL_TYPE = HEAD.TAKAFUL_TYPE AND IDH.DOCUMENT_TYPE = HEAD.DOCUMENT_TYPE AND IDH.DOCUMENT_NO = HEAD.DOCUMENT_NO" +
                    " AND IDH.RECORD_TYPE = HEAD.RECORD_TYPE AND IDH.DOCUMENT_YEAR = HEAD.DOCUMENT_YEAR AND IDH.ISSUE_COUNT = HEAD.ISSUE_COUNT AND IDH.ENDORSEMENT_NO = HEAD.ENDORSEMENT_NO AND IDH.APPLICATION_ID = HEAD.APPLICATION_ID)");
                qryHeaderSelect.Append(" WHERE HEAD.ORG_ID = 5 AND HEAD.DOCUMENT_TYPE = 'P' AND HEAD.ENDORSEMENT_NO = 0 AND HEAD.APPLICATION_ID = 13 AND HEAD.UNDWT_STATUS = 20 ");
                qryHeaderSelect.Append(" AND TRUNC(IDH.STATUS_DATE) BETWEEN TO_DATE('" + fromdate + "', '" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + todate + "', '" + DateFormats.DD_MM_YYYY + "') ");
            }
            else
            {
                // Document mode builds the doc object from the form and passes it through
                // LapseLetter.GetDocObj. The result supplies the HEAD condition here and the WHERE
                // text and parameters of the later document-mode queries.
                docObj = DocHeaderUtilityILAS.GetDocObjForReport(Form);
                LapseLetter docWl = new LapseLetter();
                docObj = docWl.GetDocObj(docObj);

                // Narrows the document's key condition to the one reference number.
                qryHeaderSelect.Append(" " + docObj.GetWhereCondWithAlias("HEAD") + " AND HEAD.DOC_REFERENCE_NO = '" + referenceNo + "'");
            }
            DataTable tblLapseLetterHeader = DB.ExecuteQuery(qryHeaderSelect.ToString());

            foreach (DataRow dtRow in tblLapseLetterHeader.Rows)
            {
                // Rebuilds a header-only doc object from the row's DOC_REFERENCE_KEY, so the payer
                // choice and last alteration are read per row.
                DocumentHeaderModelILAS docObjHeaderOnly = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(dtRow["DOC_REFERENCE_KEY"].ToString());
                docObjHeaderOnly = DocHeaderUtilityILAS.GetDocObjHeaderOnly(docObjHeaderOnly.ReferenceKey, docObjHeaderOnly.RecordType, docObjHeaderOnly.DocType, null, false, true, false);
                // Mirrors the SQL CASE on PAYER_SAME_TAG: client code with CL, or payer code with
                // PY when the payer differs, so the address lookup reads the same party the header
                // joined.
                string entryType = "CL";
                string partyCode = docObjHeaderOnly.ClientCode;

                if (!docObjHeaderOnly.IsPayerSame)
                {
                    partyCode = docObjHeaderOnly.PayerCode;
                    entryType = "PY";
                }

                // When this is 0 or less, the address from the header query is kept.
                int endorsementNo = DocHeaderUtilityILAS.GetLastFinancialAlterationNo(docObjHeaderOnly, null, null);

                if (endorsementNo > 0)
                {
                    // Reads the correspondence address recorded at that alteration: the document
                    // keys match except issue count and endorsement, and ENDORSEMENT_NO is pinned
                    // to the alteration number. For example, last alteration 3 gives
                    // ENDORSEMENT_NO='3'.
                    string endorsementAddress = "select b.CURRENT_ADDRESS Current_Address_Tag," +
                        "		b.address_description AS address_1," +
                        "		b.CURRENT_ADDRESS_DESC," +
                    "          b.CURRENT_CITY " +
                        "           FROM" +
                        "           il_doc_header_t a" +
                        "           INNER JOIN il_doc_address_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") +
                        "           AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = '" + entryType + "' AND b.CLIENT_CODE = '" + partyCode + "') " +
                        "            " + docObjHeaderOnly.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("A") + " and a.ENDORSEMENT_NO='" + endorsementNo.ToString() + "' ";
                    DataTable tblEndorsementAddress = DB.ExecuteQuery(endorsementAddress.ToString());
                    // With no row at that endorsement the header address stays; with several rows
                    // only the first is used.
                    if (tblEndorsementAddress.Rows.Count > 0)
                    {
                        DataRow dr = tblEndorsementAddress.Rows[0];
                        // Editing values while iterating Rows is allowed because no rows are added
                        // or removed. "address_1" finds the Address_1 column because DataTable
                        // column lookup ignores case when names are unique.
                        dtRow["address_1"] = dr["address_1"];
                    }
                }

            }

            // Registered after the loop so the report gets the replaced addresses.
            reportDataSource.Add(ReportHelper.GetDataSet(tblLapseLetterHeader, "WL"));

            #endregion Data Source

            #region DataSource-LapseLetter
            DataTable dtTblLapseLetter = new DataTable();

            StringBuilder dueQuery2 = new StringBuilder(" SELECT to_char(A.STATUS_DATE,'dd-mm-yyyy') as Status_Date");
            dueQuery2.Append(" FROM IL_DOC_HISTORY_T A LEFT OUTER JOIN IL_DOC_HEADER_T b ON ");
            dueQuery2.Append(" A.ORG_ID = b.ORG_ID	AND A.BRANCH_ID = b.BRANCH_ID AND A.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE	AND A.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE	AND A.TAKAFUL_TYPE = b.TAKAFUL_TYPE AND A.DOCUMENT_TYPE = b.DOCUMENT_TYPE AND A.DOCUMENT_NO = b.DOCUMENT_NO AND A.RECORD_TYPE = b.RECORD_TYPE AND A.DOCUMENT_YEAR = b.DOCUMENT_YEAR AND A.ISSUE_COUNT = b.ISSUE_COUNT AND A.ENDORSEMENT_NO = b.ENDORSEMENT_NO AND A.APPLICATION_ID = b.APPLICATION_ID ");
            if (isDocumentno == "false")
            {
                // Range mode returns every history row in range across all matching documents,
                // unordered.
                dueQuery2.Append(" WHERE A.ORG_ID = 5 AND A.DOCUMENT_TYPE = 'P' AND A.ENDORSEMENT_NO = 0 AND A.APPLICATION_ID = 13 AND b.UNDWT_STATUS = 20 ");
                dueQuery2.Append(" AND TRUNC(A.STATUS_DATE) BETWEEN TO_DATE('" + fromdate + "', '" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + todate + "', '" + DateFormats.DD_MM_YYYY + "') ");
                dtTblLapseLetter = DB.ExecuteQuery(dueQuery2.ToString());
            }
            else
            {
                // Document mode narrows by the doc parameters on alias A and the reference number,
                // then keeps only the row with the highest SERIAL_NO.
                dueQuery2.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "A") + " AND b.DOC_REFERENCE_NO = '" + referenceNo + "' ");
                dueQuery2.Append(" ORDER BY SERIAL_NO DESC FETCH NEXT 1 ROWS ONLY");
                dtTblLapseLetter = DB.ExecuteQuery(dueQuery2.ToString(), docObj.GetWhereParams);
            }
            reportDataSource.Add(ReportHelper.GetDataSet(dtTblLapseLetter, "LapseLetter"));

            #endregion DataSource-LapseLetter
            #region DataSource-Installment
            DataTable dtInstallment = new DataTable();
            // Sums the modal contribution of matching installments; with no rows SUM yields a
            // single null row, not an empty table. Range mode gives one row per document, keyed
            // by DOC_REFERENCE_KEY as in "WL".
            StringBuilder dueQuery = new StringBuilder("SELECT TO_NUMBER(sum(instp.TOTAL_CONTRIBUTION_MODAL)) AS DueContribution" + (isDocumentno == "false" ? ", b.DOC_REFERENCE_KEY" : ""));
            dueQuery.Append(" FROM IL_DOC_INSTALLMENTS_ALLOC_T instp LEFT OUTER JOIN IL_DOC_HEADER_T b ON");
            dueQuery.Append(" instp.ORG_ID = b.ORG_ID AND instp.BRANCH_ID = b.BRANCH_ID AND instp.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND instp.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND instp.TAKAFUL_TYPE = b.TAKAFUL_TYPE AND instp.DOCUMENT_TYPE = b.DOCUMENT_TYPE AND instp.DOCUMENT_NO = b.DOCUMENT_NO AND instp.RECORD_TYPE = b.RECORD_TYPE AND instp.DOCUMENT_YEAR = b.DOCUMENT_YEAR AND instp.ISSUE_COUNT = b.ISSUE_COUNT AND instp.ENDORSEMENT_NO = b.ENDORSEMENT_NO AND instp.APPLICATION_ID = b.APPLICATION_ID ");
            if (isDocumentno == "false")
            {
                dueQuery.Append(" WHERE instp.ORG_ID = 5 AND instp.DOCUMENT_TYPE = 'P' AND instp.ENDORSEMENT_NO = 0 AND instp.APPLICATION_ID = 13 AND b.UNDWT_STATUS = 20 ");
                // EXISTS instead of a join keeps each installment counted once: with two history
                // rows in range and one 500 installment, a join would sum 1000 while EXISTS gives
                // 500. Range mode sums every installment, posted, waived or not yet due. Because
                // of the GROUP BY, a document with none gets no row at all.
                dueQuery.Append(" AND EXISTS (SELECT 1 FROM IL_DOC_HISTORY_T A WHERE A.ORG_ID = b.ORG_ID AND A.BRANCH_ID = b.BRANCH_ID AND A.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND A.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE = b.TAKAFUL_TYPE AND A.DOCUMENT_TYPE = b.DOCUMENT_TYPE AND A.DOCUMENT_NO = b.DOCUMENT_NO AND A.RECORD_TYPE = b.RECORD_TYPE AND A.DOCUMENT_YEAR = b.DOCUMENT_YEAR AND A.ISSUE_COUNT = b.ISSUE_COUNT AND A.ENDORSEMENT_NO = b.ENDORSEMENT_NO AND A.APPLICATION_ID = b.APPLICATION_ID ");
                dueQuery.Append(" AND TRUNC(A.STATUS_DATE) BETWEEN TO_DATE('" + fromdate + "', '" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + todate + "', '" + DateFormats.DD_MM_YYYY + "')) GROUP BY b.DOC_REFERENCE_KEY ");
                dtInstallment = DB.ExecuteQuery(dueQuery.ToString());
            }
            else
            {
                // Document mode sums only installments that are unposted and unwaived (null tags
                // count as 'N') and due by today, compared by whole days. For example, 1000 due
                // last month plus 1000 due next month gives 1000.
                dueQuery.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "instp") + " AND NVL(instp.POSTING_TAG,'N')<>'Y' AND NVL(instp.WAIVED_TAG,'N')<>'Y' AND trunc(instp.DUE_DATE) <= trunc(SYSDATE) AND b.DOC_REFERENCE_NO = '" + referenceNo + "' ");
                dtInstallment = DB.ExecuteQuery(dueQuery.ToString(), docObj.GetWhereParams);
            }
            reportDataSource.Add(ReportHelper.GetDataSet(dtInstallment, "DueInstallment"));
            #endregion DataSource-Installment
            #region DataSource DueDate
            DataTable dtDueDate = new DataTable();
            // Earliest installment due date, returned as dd-mm-yyyy text; in range mode one row per
            // document, keyed by DOC_REFERENCE_KEY.
            StringBuilder dueDateQuery = new StringBuilder("SELECT TO_CHAR(min(i.DUE_DATE),'dd-mm-yyyy') DUE_DATE" + (isDocumentno == "false" ? ", b.DOC_REFERENCE_KEY" : ""));
            dueDateQuery.Append(" FROM IL_DOC_INSTALLMENTS_ALLOC_T i LEFT OUTER JOIN IL_DOC_HEADER_T b ON ");
            dueDateQuery.Append(" i.ORG_ID = b.ORG_ID AND i.BRANCH_ID = b.BRANCH_ID AND i.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND i.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND i.TAKAFUL_TYPE = b.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = b.DOCUMENT_TYPE AND i.DOCUMENT_NO = b.DOCUMENT_NO AND i.RECORD_TYPE = b.RECORD_TYPE AND i.DOCUMENT_YEAR = b.DOCUMENT_YEAR AND i.ISSUE_COUNT = b.ISSUE_COUNT AND i.ENDORSEMENT_NO = b.ENDORSEMENT_NO AND i.APPLICATION_ID = b.APPLICATION_ID ");
            dueDateQuery.Append(" LEFT OUTER JOIN IL_DOC_HISTORY_T A ON A.ORG_ID = b.ORG_ID AND A.BRANCH_ID = b.BRANCH_ID AND A.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND A.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE = b.TAKAFUL_TYPE AND A.DOCUMENT_TYPE = b.DOCUMENT_TYPE AND A.DOCUMENT_NO = b.DOCUMENT_NO AND A.RECORD_TYPE = b.RECORD_TYPE AND A.DOCUMENT_YEAR = b.DOCUMENT_YEAR AND A.ISSUE_COUNT = b.ISSUE_COUNT AND A.ENDORSEMENT_NO = b.ENDORSEMENT_NO AND A.APPLICATION_ID = b.APPLICATION_ID ");
            if (isDocumentno == "false")
            {
                // The WHERE on A.STATUS_DATE drops installments whose left join found no history
                // row, so range mode needs a status in range. MIN is unaffected when several
                // history rows repeat an installment.
                dueDateQuery.Append(" WHERE i.ORG_ID = 5 AND i.DOCUMENT_TYPE = 'P' AND i.ENDORSEMENT_NO = 0 AND i.APPLICATION_ID = 13 AND b.UNDWT_STATUS = 20 ");
                dueDateQuery.Append(" AND TRUNC(A.STATUS_DATE) BETWEEN TO_DATE('" + fromdate + "', '" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + todate + "', '" + DateFormats.DD_MM_YYYY + "') GROUP BY b.DOC_REFERENCE_KEY ");
                dtDueDate = DB.ExecuteQuery(dueDateQuery.ToString());
            }
            else
            {
                // Document mode takes the earliest unposted installment, whether waived or not yet
                // due, unlike the contribution sum above.
                dueDateQuery.Append(" " + DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "i") + " AND NVL(i.POSTING_TAG,'N')<>'Y' AND b.DOC_REFERENCE_NO = '" + referenceNo + "' ");
                dtDueDate = DB.ExecuteQuery(dueDateQuery.ToString(), docObj.GetWhereParams);
            }
            reportDataSource.Add(ReportHelper.GetDataSet(dtDueDate, "DueDate"));
            #endregion DataSource DueDate
            #region DataSource-Organization

            int orgId;
            // A missing OrgId key throws; a non-numeric value leaves orgId at 0, and the query
            // runs with org_id = 0.
            int.TryParse(Form["OrgId"].ToString(), out orgId);
            StringBuilder orgQuery = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            orgQuery.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + orgId);
            DataTable dtorgTbl = DB.ExecuteQuery(orgQuery.ToString());
            reportDataSource.Add(ReportHelper.GetDataSet(dtorgTbl, "OrgDataSet"));
            // Must run before the ImagePath parameter reads ImageData, a column the SELECT does
            // not return.
            ReportsService.SetImagePath(dtorgTbl);
            #endregion DataSource-Organization


            // Any non-empty TYPE value turns on PDF-only rendering; a missing or empty value
            // leaves it off.
            string showRenderButton = Form["TYPE"] ?? string.Empty;

            #region ReportParameters
            ReportModel = new RdlcReportModel();
            List<ReportParameter> reportParameters = new List<ReportParameter>();
            // Rows[0] throws when no organisation row matched.
            reportParameters.Add(new ReportParameter("ImagePath", dtorgTbl.Rows[0]["ImageData"].ToString()));
            ReportModel.ReportPath = RDLCPath;
            ReportModel.DataSources = reportDataSource;
            ReportModel.ReportParameters = reportParameters.ToArray();
            ReportModel.RenderPDFOnly = string.IsNullOrEmpty(showRenderButton) ? false : true;

            #endregion ReportParameters

        }
    }
}
