/*
 * Builds an RDLC contribution report for one master reference from posted form values, run only on
 * the first load of the page. getdata runs a header query and a grand-total query, then passes
 * both to the ReportViewer with the user name and date range as parameters. It then hooks
 * GetEndorsementData to the viewer's subreport event. For each branch and quarter the report asks
 * about, the handler runs three more queries: endorsement rows, commencement rows and a branch
 * running total. The DataSources list is shared: getdata fills it for the main report, and the
 * handler appends its tables, forwards the whole list to the subreport and then starts a new list.
 * Filter values are re-read from Request.Form on every call and placed into SQL text after their
 * single quotes are doubled.
 */
using Microsoft.Reporting.WebForms;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.ListofCMContributionWise
{
    public partial class ListofCMContributionWise : System.Web.UI.Page
    {

        #region [Fields]
        /// <summary>
        /// Shared between getdata and the subreport handler. The handler forwards every entry
        /// present when it runs, then replaces the list with an empty one.
        /// </summary>
        List<ReportDataSource> DataSources = new List<ReportDataSource>();
        /// <summary>
        /// Carries the data sources and parameter array into ReportHelper.PrepareReport.
        /// </summary>
        RdlcReportModel Reportmodel = new RdlcReportModel();
        #endregion


        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built, and the subreport handler attached, only on the first request
            // and not on postbacks.
            if (!IsPostBack)
            {
                getdata();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil. A null value is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void getdata()
        {


            try
            {
                // Each field is read with ToString before escaping, so a missing form field throws
                // NullReferenceException here rather than reaching EscapeSql as null.
                string issuedcount = EscapeSql(Request.Form["IC"].ToString());
                string orgid = EscapeSql(Request.Form["OrgId"].ToString());
                string dateFrom = EscapeSql(Request.Form["DateFrom"].ToString());
                string dateTo = EscapeSql(Request.Form["DateTo"].ToString());
                string masterrefno = EscapeSql(Request.Form["MasterRef"].ToString());
                string Appid = EscapeSql(Request.Form["AppId"].ToString());
                string Branch = EscapeSql(Request.Form["Branch"].ToString());
                string BranchName = Request.Form["BranchName"].ToString();
                string EndorsementNo = EscapeSql(Request.Form["EndorsementNo"].ToString());
                string ItemNo = EscapeSql(Request.Form["ItemNo"].ToString());


                // Header query that gives one distinct row per branch and quarter date. The
                // quarter date is the installment post date when it is later than the due date on
                // an endorsement (number above 0), and the due date otherwise. For example, due
                // 01-Jan and posted 15-Jan gives 15-Jan for endorsement 2 but 01-Jan for
                // endorsement 0. BranchNameNew joins the branch description and that date into one
                // key. The subreport query repeats this CASE to match rows, so both must stay
                // identical.
                string sql1 = "select DISTINCT  " + DBSyntax.NVL + "(bu.bus_unit_desc, '-') || CASE WHEN ii.DUE_DATE < ii.POST_DATE AND a.ENDORSEMENT_NO > 0 THEN to_char(ii.POST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ELSE to_char(ii.due_date, '" + DateFormats.DD_MON_YYYY_DASH + "')  END " +
                    " BranchNameNew, CASE WHEN ii.DUE_DATE < ii.POST_DATE AND a.ENDORSEMENT_NO > 0 THEN to_char(ii.POST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ELSE to_char(ii.due_date, '" + DateFormats.DD_MON_YYYY_DASH + "')  END " +
                    "QuarterStartDate, a.MASTER_REF_NO BillNo, " + DBSyntax.NVL + "(b.CLIENT_DESC, '-')  ParticipantName, " +
                    DBSyntax.NVL + "(to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') || ' to ' || " +
                    DBSyntax.NVL + "(to_char(a.gdh_expiry_date, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') SchemePeriodFrom, " +

                    "a.ENDORSEMENT_NO, " +
                    DBSyntax.NVL + "(bu.bus_unit_desc, '-') BranchName, " +
                    DBSyntax.NVL + "(bu.BUS_UNIT_CODE, 0) BranchID, '-' BillFrom, 'All' BenefitDesc ";
                sql1 += "FROM TK_DOC_HEADER_T a LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE) ";

                // Insured items are outer-joined on the full document key. They are used only by
                // the optional item-number filter below.
                sql1 += "left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and ";
                sql1 += "a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ";
                sql1 += "and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id) ";
                // Branch-level installments supply the due date, post date and posting tag for
                // each header.
                sql1 += "LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T ii ON (ii.ORG_ID = a.ORG_ID AND ii.BRANCH_ID = a.BRANCH_ID AND ii.product_code = a.product_code AND ii.sub_product_code = a.sub_product_code ";
                sql1 += "AND ii.takaful_type = a.takaful_type AND ii.document_type = a.document_type AND ii.record_type = a.record_type AND ii.document_no = a.document_no AND ii.document_year = a.document_year AND ii.issue_count = a.issue_count AND ii.endorsement_no = a.endorsement_no AND ii.application_id = a.application_id) ";
                // The branch description is taken from the business unit that matches the
                // installment's item branch. Rows whose trimmed description is null become 'N' and
                // are dropped by the last WHERE condition.
                sql1 += "LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND ii.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE) ";
                // Limits rows to one organisation, master ref, issue count and application, with
                // document type 'P' and record type 'O'. Both the header and the installment must
                // be posted, and the installment post date must fall between DateFrom and DateTo,
                // parsed with DateFormats.DD_MM_YYYY.
                sql1 += "WHERE a.ORG_ID='" + orgid + "'" +
                     " AND a.MASTER_REF_NO ='" + masterrefno + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + issuedcount + "' " +
                     "AND ii.POSTING_TAG ='Y' AND ii.POST_DATE BETWEEN TO_DATE('" + dateFrom + "','" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + dateTo + "', '" + DateFormats.DD_MM_YYYY + "') AND a.record_type= 'O' AND a.APPLICATION_ID ='" + Appid + "' and " + DBSyntax.NVL + "(a.posting_tag,'N') = 'Y' AND " + DBSyntax.NVL + "(trim(bu.bus_unit_desc),'N')<>'N'";

                // A Branch value of "0" or empty means all branches, so no business-unit filter is
                // added.
                if (Branch != "0" && Branch != "")
                {
                    sql1 = sql1 + "and bu.BUS_UNIT_CODE='" + Branch + "'";
                }
                if (ItemNo != "0" && ItemNo != "")
                {
                    sql1 = sql1 + " and i.item_No='" + ItemNo + "'";
                }

                // Only "0" and "All" skip the endorsement filter. Unlike Branch and ItemNo, an
                // empty value still adds a condition.
                if (EndorsementNo != "0" && EndorsementNo != "All")
                {
                    sql1 = sql1 + " and a.Endorsement_No='" + EndorsementNo + "'";
                }
                // Sorts by the first column, BranchNameNew, so rows group by branch and then by
                // date text.
                sql1 += " ORDER BY 1";

                DataTable dtHeaderList = DB.ExecuteQuery(sql1);
                // The name "HeaderDetails" must match the dataset name in the RDLC file.
                DataSources.Add(ReportHelper.GetDataSet(dtHeaderList, "HeaderDetails"));


                // Grand total: the sum of gross contribution after discount over the policy's
                // posted branch installments. NVL turns an empty result into 0. Unlike the header
                // query there is no DateFrom/DateTo condition, and the inner join to benefit setup
                // drops headers that have no matching benefit rows.
                string grandTotal = "SELECT " + DBSyntax.NVL + "(sum(t.gross_cont_after_disc), 0) Total FROM TK_DOC_HEADER_T a ";
                grandTotal += "LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T t ON (t.ORG_ID = a.ORG_ID AND t.BRANCH_ID = a.BRANCH_ID AND t.product_code = a.product_code AND t.sub_product_code = a.sub_product_code ";
                grandTotal += "AND t.takaful_type = a.takaful_type AND t.document_type = a.document_type AND t.record_type = a.record_type AND t.document_no = a.document_no AND t.document_year = a.document_year ";
                grandTotal += "AND t.issue_count = a.issue_count AND t.endorsement_no = a.endorsement_no AND t.application_id = a.application_id) ";
                grandTotal += "LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND t.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE) ";
                grandTotal += "LEFT OUTER JOIN GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID ";
                grandTotal += "AND a.BRANCH_ID = ben.BRANCH_ID AND a.product_code = ben.product_code AND a.sub_product_code = ben.sub_product_code AND a.takaful_type = ben.takaful_type AND a.endorsement_no = ben.endorsement_no AND a.application_id = ben.application_id)";
                grandTotal += "AND a.document_type = ben.document_type AND a.record_type = ben.record_type AND a.document_no = ben.document_no AND a.document_year = ben.document_year AND a.issue_count = ben.issue_count ";
                grandTotal += "INNER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = ben.ORg_id AND c.BENEFIT_CODE = ben.benefit_code AND c.APPLICATION_ID = a.APPLICATION_ID) ";
                grandTotal += "WHERE a.ORG_ID='" + orgid + "'" +
                     " AND a.MASTER_REF_NO ='" + masterrefno + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + issuedcount + "' " +
                     "AND a.APPLICATION_ID ='" + Appid + "' AND a.record_type= 'O' AND " + DBSyntax.NVL + "(t.posting_tag, 'N') = 'Y'";
                // Same branch rule as the header query: "0" or empty means no filter.
                if (Branch != "0" && Branch != "")
                {
                    grandTotal = grandTotal + "and bu.BUS_UNIT_CODE='" + Branch + "'";
                }
                if (ItemNo != "0" && ItemNo != "")
                {
                    // This query does not join insured items, so the item filter is an EXISTS test
                    // on the header's document key rather than a join condition.
                    grandTotal = grandTotal + " and exists (select 1 from GLAS_DOC_INSURED_ITEMS_T i where a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and " +
                        "a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type " +
                        "and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id and i.item_No='" + ItemNo + "')";
                }
                // Same endorsement rule as the header query: only "0" and "All" skip the filter.
                if (EndorsementNo != "0" && EndorsementNo != "All")
                {
                    grandTotal = grandTotal + " and a.Endorsement_No='" + EndorsementNo + "'";
                }

                DataTable dtTotal = DB.ExecuteQuery(grandTotal);
                DataSources.Add(ReportHelper.GetDataSet(dtTotal, "GrandTotal"));


                

                // The path is resolved relative to this page, so the RDLC must sit in the same
                // report folder.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../ListofCMContributionWise/ListofCMContributionWise.rdlc");

                List<ReportParameter> reportParameters = new List<ReportParameter>();
                // Session["USERNAME"] must be set; ToString on a missing value throws before the
                // report is prepared.
                reportParameters.Add(new ReportParameter("UserName", Session["USERNAME"].ToString()));
                // The dates are passed as the escaped form text, exactly as the user entered them.
                reportParameters.Add(new ReportParameter("FromDate", dateFrom));
                reportParameters.Add(new ReportParameter("ToDate", dateTo));

                Reportmodel.DataSources = DataSources;
                Reportmodel.ReportParameters = reportParameters.ToArray();
                ReportHelper.PrepareReport(Reportmodel, ReportViewer1);


                // ReportViewer raises SubreportProcessing for each subreport instance while the
                // report renders, so the handler runs once per branch and quarter row.
                ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GetEndorsementData);
            }
            catch (Exception)
            {
                // Rethrows the original exception with its stack trace intact, so the page's
                // normal error handling sees it.
                throw;
            }
        }

        /// <summary>
        /// The subreport must define the BranchName and QuarterStartDate parameters; only the first
        /// value of each is used.
        /// </summary>
        private void GetEndorsementData(object sender, SubreportProcessingEventArgs e)
        {
            string BranchName = e.Parameters["BranchName"].Values[0];
            string QuarterStartDate = e.Parameters["QuarterStartDate"].Values[0];

            
            // Calls the two-string overload, which returns a DataSet whose tables are named for
            // the lookups below.
            DataSet Data1 = GetEndorsementData(BranchName, QuarterStartDate);
            DataTable dataTablebranch1 = Data1.Tables["GLBEndorsementWise"];
            // Each dataset name must match a dataset in the subreport definition.
            DataSources.Add(ReportHelper.GetDataSet(dataTablebranch1, "GLBEndorsementWise"));

            DataTable dataTablebranch2 = Data1.Tables["GLBCommencementWise"];
            DataSources.Add(ReportHelper.GetDataSet(dataTablebranch2, "GLBCommencementWise"));

            DataTable dataTablebranch3 = Data1.Tables["BranchGrandTotal"];
            DataSources.Add(ReportHelper.GetDataSet(dataTablebranch3, "BranchGrandTotal"));
            // Copies every entry in the list into the event. This includes anything left over from
            // earlier calls that was not cleared.
            foreach (var src in DataSources)
            {
                e.DataSources.Add(src);
            }
            // Starts a fresh list so the next subreport instance receives only its own three
            // tables and not those already added.
            DataSources = new List<ReportDataSource>{ };
        }

        /// <summary>
        /// Runs three queries for one branch description and one quarter date. Because it runs
        /// during report processing, it re-reads the filters from the current request's form.
        /// </summary>
        private DataSet GetEndorsementData(string BranchName, string QuarterStartDate)
        {
            DataSet ds = new DataSet();
            // The subreport parameter values are escaped too, because they are also inlined into
            // the SQL.
            BranchName = EscapeSql(BranchName);
            QuarterStartDate = EscapeSql(QuarterStartDate);
            //Cover the current Endorsement in this section 
            string issuedcount = EscapeSql(Request.Form["IC"].ToString());
            string orgid = EscapeSql(Request.Form["OrgId"].ToString());
            string masterrefno = EscapeSql(Request.Form["MasterRef"].ToString());
            string Appid = EscapeSql(Request.Form["AppId"].ToString());
            string Branch = EscapeSql(Request.Form["Branch"].ToString());
            string ItemNo = EscapeSql(Request.Form["ItemNo"].ToString());
            string dateTo = EscapeSql(Request.Form["DateTo"].ToString());
            string dateFrom = EscapeSql(Request.Form["DateFrom"].ToString());
            string EndorsementNo = EscapeSql(Request.Form["EndorsementNo"].ToString());




            // Endorsement query: one distinct row per member and benefit. TakafulSumApprove is 0
            // for ALT_NF and the approved underwriting sum for ALT_UNDWT. Otherwise it is the
            // smaller of sum insured and FCL: 500000 against 300000 gives 300000. If FCL is null
            // and sum insured is positive, the result is the null FCL.
            string sql1 = "select DISTINCT c.benefit_desc BENEFITS,initcap(alt.DESCRIPTION) ALTERATION_TYPE, i.endorsement_no, initcap(i.FIRST_NAME) MemberName, i.item_no CertificateNo, ";
            sql1 = sql1 + "to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + "') DOB, i.age Age, to_char(a.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') PolicyEndDate, i.RELATION_CODE Relation, a.MASTER_REF_NO BillNo, ";
            sql1 = sql1 + "to_char(ii.due_date, '" + DateFormats.DD_MON_YYYY_DASH + "') QuarterStartDate, to_char(ii.period_end_date, '" + DateFormats.DD_MON_YYYY_DASH + "') QuarterEndDate, to_char(i.EFFECTIVE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') EffectiveDate, " +
                "CASE WHEN a.alteration_type = 'ALT_NF' THEN 0 WHEN a.alteration_type = 'ALT_UNDWT' THEN i.approved_uw_sa WHEN " + DBSyntax.NVL + "(i.SUM_INSURED,0) > " + DBSyntax.NVL + "(i.FCL,0) THEN i.FCL ELSE i.SUM_INSURED END AS TakafulSumApprove, ";
            // For ALT_NF both Contribution and TakafulSumRequested become 0. ALT_UNDWT requests
            // the approved underwriting sum, and every other type requests the sum insured, or 0
            // when it is null.
            sql1 = sql1 + "i.PERSONAL_ID EmpID, CASE WHEN a.alteration_type = 'ALT_NF' THEN 0 ELSE  ii.gross_cont_after_disc  END AS Contribution, CASE WHEN a.alteration_type = 'ALT_UNDWT' THEN i.approved_uw_sa WHEN a.alteration_type = 'ALT_NF' THEN 0  ELSE " + DBSyntax.NVL + "(i.SUM_INSURED, 0) END AS  TakafulSumRequested, ";
            sql1 = sql1 + DBSyntax.NVL + "(to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') || ' to ' || " +
                DBSyntax.NVL + "(to_char(a.gdh_expiry_date, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') SchemePeriodFrom, ";

            sql1 = sql1 + DBSyntax.NVL + "(bu.bus_unit_desc, '-') BranchName, " + DBSyntax.NVL + "(i.CNIC_NO , 0) CNIC_NO, '-' BillFrom, 'All' BenefitDesc ";
            // The inner join drops headers that have no insured items. The installments here are
            // per-item rows keyed on ITEM_NO, not the branch installments used in getdata.
            sql1 += "FROM TK_DOC_HEADER_T a inner join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and ";
            sql1 += "a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ";
            sql1 += "and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id) ";
            sql1 += "LEFT OUTER JOIN GLAS_DOC_ITEM_INSTALLMENTS_T ii ON (ii.ORG_ID = a.ORG_ID AND ii.BRANCH_ID = a.BRANCH_ID AND ii.product_code = a.product_code AND ii.sub_product_code = a.sub_product_code ";
            sql1 += "AND ii.takaful_type = a.takaful_type AND ii.document_type = a.document_type AND ii.record_type = a.record_type AND ii.document_no = a.document_no AND ii.document_year = a.document_year AND ii.issue_count = a.issue_count AND ii.endorsement_no = a.endorsement_no AND ii.application_id = a.application_id AND ii.ITEM_NO = i.ITEM_NO) ";
            sql1 += "LEFT OUTER JOIN GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID ";
            sql1 += "AND a.BRANCH_ID = ben.BRANCH_ID AND a.product_code = ben.product_code AND a.sub_product_code = ben.sub_product_code AND a.takaful_type = ben.takaful_type AND a.document_type = ben.document_type AND a.record_type = ben.record_type AND a.document_no = ben.document_no ";
            sql1 += "AND a.document_year = ben.document_year AND a.issue_count = ben.issue_count AND a.endorsement_no = ben.endorsement_no AND a.application_id = ben.application_id) ";
            sql1 += "LEFT OUTER JOIN GLAS_ALTERATION_TYPE_SETUP_T alt ON (alt.ORG_ID = a.ORG_ID  AND alt.application_id = a.application_id AND alt.ALTERATION_TYPE = a.ALTERATION_TYPE) ";
            // The inner join to benefit setup after the outer benefit join keeps only rows that
            // have a matching benefit definition.
            sql1 += "LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE) " +
                "INNER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = ben.ORg_id AND c.BENEFIT_CODE = ben.benefit_code AND c.APPLICATION_ID = a.APPLICATION_ID)";

            // The quarter date must equal the passed text under the same CASE as the header query,
            // and the branch must match by description. For ALT_NF and ALT_UNDWT only items with
            // status 'U' pass. For other types the status is compared with itself, so any status
            // passes.
            sql1 += "WHERE a.ORG_ID='" + orgid + "'" +
                 " AND a.MASTER_REF_NO ='" + masterrefno + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + issuedcount + "' " +
                 "AND a.APPLICATION_ID ='" + Appid + "' AND CASE WHEN ii.DUE_DATE < ii.POST_DATE AND a.ENDORSEMENT_NO > 0 THEN to_char(ii.POST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ELSE to_char(ii.due_date, '" + DateFormats.DD_MON_YYYY_DASH + "')  END = '" + QuarterStartDate
                 + "' and bu.BUS_UNIT_DESC= '" + BranchName + "' AND a.record_type= 'O' " +
                 "AND ii.POSTING_TAG = 'Y' AND ii.POST_DATE BETWEEN TO_DATE('" + dateFrom + "','" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + dateTo + "', '" + DateFormats.DD_MM_YYYY + "') AND " + DBSyntax.NVL + "(i.item_status,'N') = CASE WHEN a.alteration_type IN ('ALT_NF','ALT_UNDWT') THEN 'U' ELSE " + DBSyntax.NVL + "(i.item_status,'N') end  and " + DBSyntax.NVL + "(a.posting_tag,'N') = 'Y'";

            if (ItemNo != "0" && ItemNo != "")
            {
                sql1 = sql1 + " and i.item_No='" + ItemNo + "'";
            }

            // When no single endorsement is chosen, only endorsements above 0 are listed here, and
            // endorsement 0 rows go to the commencement query.
            if (EndorsementNo != "0" && EndorsementNo != "All")
            {
                sql1 = sql1 + " and a.Endorsement_No='" + EndorsementNo + "'";
            }
            else
            {
                sql1 += " and a.Endorsement_No > 0";
            }

            sql1 += " order by i.item_No, BENEFITS";

          

            DataTable dt = DB.ExecuteQuery(sql1);
            // The handler looks up the table by this name.
            dt.TableName = "GLBEndorsementWise";

            // Branch running total: the sum of posted branch installments whose quarter date is on
            // or before QuarterStartDate, plus the highest endorsement number. For example, three
            // quarters of 100 each, asked for the second quarter, give 200. Parsing with
            // DD_MON_YYYY_DASH mirrors the to_char in the header query, so the passed text
            // converts back to a date. There is no DateFrom/DateTo filter here.
            string sql3 = "SELECT MAX(a.ENDORSEMENT_NO) MaxEndNo, bu.BUS_UNIT_DESC BranchName, " + DBSyntax.NVL + "(sum(" + DBSyntax.NVL + "(i.gross_cont_after_disc,0)), 0) Total FROM TK_DOC_HEADER_T a ";
            sql3 += "LEFT OUTER JOIN GLAS_DOC_ITEM_BRANCH_INSTMT_T i ON (i.ORG_ID = a.ORG_ID AND i.BRANCH_ID = a.BRANCH_ID AND i.product_code = a.product_code AND i.sub_product_code = a.sub_product_code ";
            sql3 += "AND i.takaful_type = a.takaful_type AND i.document_type = a.document_type AND i.record_type = a.record_type AND i.document_no = a.document_no ";
            sql3 += "AND i.document_year = a.document_year AND i.issue_count = a.issue_count AND i.endorsement_no = a.endorsement_no AND i.application_id = a.application_id) ";
            sql3 += "LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE) ";
            sql3 += "LEFT OUTER JOIN GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID ";
            sql3 += "AND a.BRANCH_ID = ben.BRANCH_ID AND a.product_code = ben.product_code AND a.sub_product_code = ben.sub_product_code AND a.takaful_type = ben.takaful_type AND a.endorsement_no = ben.endorsement_no AND a.application_id = ben.application_id)";
            sql3 += "AND a.document_type = ben.document_type AND a.record_type = ben.record_type AND a.document_no = ben.document_no AND a.document_year = ben.document_year AND a.issue_count = ben.issue_count ";
            sql3 += "INNER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = ben.ORg_id AND c.BENEFIT_CODE = ben.benefit_code AND c.APPLICATION_ID = a.APPLICATION_ID) ";
            sql3 += "WHERE a.ORG_ID='" + orgid + "'" +
                 " AND a.MASTER_REF_NO ='" + masterrefno + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + issuedcount + "' " +
                 "AND a.APPLICATION_ID ='" + Appid + "' AND TRUNC(CASE WHEN i.DUE_DATE < i.POST_DATE AND a.ENDORSEMENT_NO > 0 THEN i.POST_DATE ELSE i.due_date END) <= TO_DATE('" + QuarterStartDate
                 + "', '" + DateFormats.DD_MON_YYYY_DASH + "') and bu.BUS_UNIT_DESC= '" + BranchName + "' AND a.record_type= 'O' AND " + DBSyntax.NVL + "(i.posting_tag, 'N') = 'Y'";

            // Here i is the alias for the branch installment table, not insured items.
            if (ItemNo != "0" && ItemNo != "")
            {
                sql3 = sql3 + " and i.item_No='" + ItemNo + "'";
            }
            // There is no else branch, so without a chosen endorsement the total covers
            // endorsement 0 and all later ones.
            if (EndorsementNo != "0" && EndorsementNo != "All")
            {
                sql3 = sql3 + " and a.Endorsement_No='" + EndorsementNo + "'";
            }
            // Grouping by description gives one row, because the WHERE already fixes a single
            // branch name.
            sql3 += " GROUP BY bu.BUS_UNIT_DESC";

            DataTable dtTotal = DB.ExecuteQuery(sql3);
            // The handler looks up the table by this name.
            dtTotal.TableName = "BranchGrandTotal";

            //Cover the current Commencement in this section
            string sql2 = "select DISTINCT c.benefit_desc BENEFITS,i.endorsement_no, initcap(i.FIRST_NAME) MemberName, i.item_no CertificateNo, to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + "') DOB, i.age Age, ";
            // Commencement query: member and benefit rows with no alteration-type cases.
            // TakafulSumRequested is the sum insured or 0, and TakafulSumApprove uses the same
            // sum-insured/FCL minimum as above.
            sql2 = sql2 + "to_char(a.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') PolicyEndDate, i.RELATION_CODE Relation, a.MASTER_REF_NO BillNo, " + DBSyntax.NVL + "(i.SUM_INSURED, 0) TakafulSumRequested, ";
            sql2 = sql2 + "to_char(ii.due_date, '" + DateFormats.DD_MON_YYYY_DASH + "') QuarterStartDate, to_char(ii.period_end_date, '" + DateFormats.DD_MON_YYYY_DASH + "') QuarterEndDate, to_char(i.EFFECTIVE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') EffectiveDate, CASE WHEN " + DBSyntax.NVL + "(i.SUM_INSURED,0) > " + DBSyntax.NVL + "(i.FCL,0) THEN i.FCL ELSE i.SUM_INSURED END AS TakafulSumApprove, ";
            sql2 = sql2 + "i.PERSONAL_ID EmpID, ii.gross_cont_after_disc Contribution, " + DBSyntax.NVL + "(b.CLIENT_DESC, '-') ParticipantName, " + DBSyntax.NVL + "(to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') || ' to ' || " +
                DBSyntax.NVL + "(to_char(a.gdh_expiry_date, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') SchemePeriodFrom, ";
            sql2 = sql2 + DBSyntax.NVL + "(bu.bus_unit_desc, '-') BranchName, " + DBSyntax.NVL + "(bu.BUS_UNIT_CODE, 0) BranchID, " + DBSyntax.NVL + "(i.CNIC_NO , 0) CNIC_NO, '-' BillFrom, 'All' BenefitDesc ";
            sql2 += "FROM TK_DOC_HEADER_T a LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID " +
                 "AND a.PPS_PARTY_CODE = b.CLIENT_CODE) left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and ";

            sql2 += "a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ";
            sql2 += "and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id) ";
            // Per-item installments are joined on ITEM_NO as well, giving one installment per
            // member.
            sql2 += "LEFT OUTER JOIN GLAS_DOC_ITEM_INSTALLMENTS_T ii ON (ii.ORG_ID = a.ORG_ID AND ii.BRANCH_ID = a.BRANCH_ID AND ii.product_code = a.product_code AND ii.sub_product_code = a.sub_product_code ";
            sql2 += "AND ii.takaful_type = a.takaful_type AND ii.document_type = a.document_type AND ii.record_type = a.record_type AND ii.document_no = a.document_no AND ii.document_year = a.document_year AND ii.issue_count = a.issue_count AND ii.endorsement_no = a.endorsement_no AND ii.application_id = a.application_id AND ii.ITEM_NO = i.ITEM_NO) ";
            sql2 += "LEFT OUTER JOIN GLAS_DOC_BENEFIT_T Ben ON (a.ORG_ID = ben.ORG_ID ";
            sql2 += "AND a.BRANCH_ID = ben.BRANCH_ID AND a.product_code = ben.product_code AND a.sub_product_code = ben.sub_product_code AND a.takaful_type = ben.takaful_type AND a.document_type = ben.document_type AND a.record_type = ben.record_type AND a.document_no = ben.document_no ";
            sql2 += "AND a.document_year = ben.document_year AND a.issue_count = ben.issue_count AND a.endorsement_no = ben.endorsement_no AND a.application_id = ben.application_id) ";
            sql2 += "LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE) " +

                " INNER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = ben.ORg_id AND c.BENEFIT_CODE = ben.benefit_code AND c.APPLICATION_ID = a.APPLICATION_ID), GLAS_DOC_INSURED_BENEFIT_UW_T t ";

            // Unlike the endorsement query, the quarter is matched on the due date alone, without
            // the post-date case. Items with status 'D' are excluded.
            sql2 += "WHERE a.ORG_ID='" + orgid + "' and to_char(ii.due_date, '" + DateFormats.DD_MON_YYYY_DASH + "') = '" + QuarterStartDate + "' AND a.MASTER_REF_NO ='" + masterrefno + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '" + issuedcount + "' AND t.decision_code != 'Postpone' " +
                "AND ii.POSTING_TAG = 'Y' AND ii.POST_DATE BETWEEN TO_DATE('" + dateFrom + "','" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + dateTo + "', '" + DateFormats.DD_MM_YYYY + "') AND a.record_type= 'O' AND " + DBSyntax.NVL + "(i.item_status,'N') != 'D' AND a.APPLICATION_ID ='" + Appid + "' " +
                "and bu.BUS_UNIT_DESC= '" + BranchName +
                "' and " +
                DBSyntax.NVL + "(a.posting_tag,'N') = 'Y'";

            // This query also applies the form's Branch code, on top of the branch description
            // that came from the subreport.
            if (Branch != "0" && Branch != "")
            {
                sql2 = sql2 + "and bu.BUS_UNIT_CODE='" + Branch + "'";
            }
            // An ItemNo of "0" or empty means no item filter.
            if (ItemNo != "0" && ItemNo != "")
            {
                sql2 = sql2 + " and i.item_No='" + ItemNo + "'";
            }

            // When no single endorsement is chosen, only endorsement 0 is listed, which
            // complements the above-0 rule of the endorsement query.
            if (EndorsementNo != "0" && EndorsementNo != "All")
            {
                sql2 = sql2 + " and a.Endorsement_No='" + EndorsementNo + "'";
            }
            else
            {
                sql2 += " and a.Endorsement_No=0";
            }


            // Sorts members by item number and then by benefit description.
            sql2 += " order by i.item_no, BENEFITS";

            DataTable dt1 = DB.ExecuteQuery(sql2);
            // The handler looks up the table by this name.
            dt1.TableName = "GLBCommencementWise";

            // The handler finds each table by name, so the order in which they are added does not
            // matter.
            ds.Tables.Add(dt);
            ds.Tables.Add(dt1);
            ds.Tables.Add(dtTotal);
            return ds;

        }



    }


}
