/*
 * Builds a premium register report from filter values posted in the request form and binds it to
 * the page's report viewer. Oracle-style SQL is assembled from those values, and each value is
 * quoted by SqlText. The query pivots each policy's installments into one contribution column and
 * one wakala column per month of posting. A second pivot, run unless the agent is ALL, is
 * regrouped in memory into one row per channel. Both tables go to the local report as DataSet1 and
 * DataSet2. Because every helper call clears the viewer's data sources, the sources are added only
 * after the last call.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Web.Security;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.PremiumRegister
{
    public partial class BillRegisterViewer : System.Web.UI.Page
    {
        /// <summary>
        /// Runs the query, names the resulting table, and wraps it in a report data source under
        /// DataSetName, which must match a dataset name in the report definition. AcceptChanges
        /// marks all loaded rows as unchanged.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            var dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            dt.AcceptChanges();

            ReportDataSource DataSrc = new ReportDataSource();
            // This clears the viewer's collection, not the returned source. Every call empties it,
            // so the sources are added to the viewer only after the final call in Page_Load.
            ReportViewer1.LocalReport.DataSources.Clear();
            DataSrc.Name = DataSetName;
            DataSrc.Value = dt;
            return DataSrc;
        }

        /// <summary>
        /// Does the same as GetDataSet but leaves the table unnamed and does not touch the viewer.
        /// </summary>
        public DataTable GetDataTable(string query)
        {
            var dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query);
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// Makes a SQL string literal by wrapping the value in single quotes and doubling any quote
        /// inside it; for example, O'Neil becomes 'O''Neil', and null becomes ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Builds the report only when the page is not posting back to itself, so the viewer's
            // own postbacks do not rerun the queries.
            if (!Page.IsPostBack)
            {
                // Every field must be present in the posted form, because a missing key yields
                // null and ToString on null throws.
                string OrgId = Request.Form["OrgId"].ToString();
                string DateFrom = Request.Form["DateFrom"].ToString();
                string DateTo = Request.Form["DateTo"].ToString();
                string PolicyNo = Request.Form["Policy"].ToString();
                string Participant = Request.Form["Participant"].ToString();
                string Agent = Request.Form["Agent"].ToString();
                string ReportType = Request.Form["ReportType"].ToString();

                // The outer select turns null pivot cells into 0. A month with no posted
                // installment for a row then shows 0 instead of null.
                string query = "select PAYMENT_MODE_DESC, POLICYNO, CHANNEL AGENTNAME, GDH_COMM_DATE, GDH_ISSUE_DATE, PARTICIPANTNAME ,CHANNEL,   GDH_COMM_DATE, GDH_EXPIRY_DATE,  " +
                   DBSyntax.NVL + "(January, 0) January, " + DBSyntax.NVL + "(January_wf,0) January_wf,  " + DBSyntax.NVL + "( FEBRUARY, 0) FEBRUARY," + DBSyntax.NVL + "( FEBRUARY_wf,0) FEBRUARY_wf,  " + DBSyntax.NVL + "(March,0) March, " + DBSyntax.NVL + "(March_wf,0) March_WF ," +
                    DBSyntax.NVL + "(April,0) April, " + DBSyntax.NVL + "(April_WF,0) April_WF, " + DBSyntax.NVL + "(MAY,0) MAY, " + DBSyntax.NVL + "(MAY_WF,0) MAY_WF, " + DBSyntax.NVL + "(JUNE, 0) JUNE, " + DBSyntax.NVL + "(JUNE_WF, 0) JUNE_WF,  " +
                    DBSyntax.NVL + "(JULY, 0) JULY, " + DBSyntax.NVL + "(JULY_WF, 0) JULY_WF, " + DBSyntax.NVL + "(AUGUST, 0) AUGUST, " + DBSyntax.NVL + "(AUGUST_WF,0)  AUGUST_WF, " + DBSyntax.NVL + "(AUGUST, 0) AUGUST, " + DBSyntax.NVL + "(AUGUST_WF, 0) AUGUST_WF, " +
                   DBSyntax.NVL + "(SEPTEMBER ,0) SEPTEMBER, " + DBSyntax.NVL + "(SEPTEMBER_WF,  0) SEPTEMBER_WF,";

                query += " " + DBSyntax.NVL + "(OCTOBER,0) OCTOBER, " + DBSyntax.NVL + "(OCTOBER_WF,0) OCTOBER_WF, " + DBSyntax.NVL + "(NOVEMBER,0) NOVEMBER, " + DBSyntax.NVL + "(NOVEMBER_WF,0) NOVEMBER_WF, " + DBSyntax.NVL + "(DECEMBER,0) DECEMBER, " + DBSyntax.NVL + "(DECEMBER_WF,0) DECEMBER_WF from (";

                // ISSUE_MONTH is the month number (1 to 12) of each installment's posting date,
                // and it is the key the pivot spreads on. GDH_COMM_DATE here is the formatted due
                // date.
                query += " select  b.DESCRIPTION PAYMENT_MODE_DESC, GDH_DOC_REFERENCE_NO POLICYNO,AGENT_NAME CHANNEL,CLIENT_DESC PARTICIPANTNAME,   instl.GROSS_CONTRIBUTION, instl.WAKALA_AMOUNT, GDH_GROSS_PREMIUM, PPS_PARTY_CODE,to_char( DUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_EXPIRY_DATE,to_char( instl.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')  PSTDATE, GDH_ISSUE_DATE,   EXTRACT( MONTH from instl.POST_DATE) ISSUE_MONTH";

                // These are inner joins, so a document drops out when its client, installment,
                // agent or payment-mode setup has no match for the same org.
                query += " from TK_DOC_HEADER_T tk  Inner join GLAS_CLIENT_SETUP_T cs on tk.PPS_PARTY_CODE = cs.CLIENT_CODE and tk.org_id = cs.org_id";

                query += " INNER JOIN GLAS_DOC_INSTALLMENTS_T instl on instl.ORG_ID = tk.ORG_ID AND instl.BRANCH_ID= tk.BRANCH_ID and instl.PRODUCT_CODE = tk.PRODUCT_CODE and instl.SUB_PRODUCT_CODE = tk.SUB_PRODUCT_CODE and instl.TAKAFUL_TYPE= tk.TAKAFUL_TYPE and instl.DOCUMENT_TYPE = tk.DOCUMENT_TYPE and instl.DOCUMENT_NO = tk.DOCUMENT_NO and instl.RECORD_TYPE= tk.RECORD_TYPE and instl.DOCUMENT_YEAR= tk.DOCUMENT_YEAR and instl.ISSUE_COUNT= tk.ISSUE_COUNT and instl.ENDORSEMENT_NO= tk.ENDORSEMENT_NO and instl.APPLICATION_ID = tk.APPLICATION_ID ";

                query += " Inner join AM_AGENT_T  AMT on tk.PRODUCER_CODE = AMT.AGENT_ID and tk.org_id = AMT.org_id";

                // The payment-mode label comes from the parameter header named PAYMENT MODE. Its
                // detail row is found by ABBREVIATION matching the document's PAYMENT_MODE.
                query += " inner join GEN_PARAM_SETUPHD_T a on a.ORG_ID = tk.Org_Id  and a.SETUP_NAME='PAYMENT MODE'  ";

                query += " inner join GEN_PARAM_SETUP_DTL_T b on b.ORG_ID = a.ORg_ID and a.APPLICATION_ID = b.APPLICATION_ID and b.ABBREVIATION = tk.PAYMENT_MODE  and a.SETUP_ID = b.SETUP_ID";

                // Only posted documents of type P in the requested org count; a null POSTING_TAG
                // is treated as N.
                query += "  where " + DBSyntax.NVL + "(tk.POSTING_TAG,'N')='Y' AND tk.org_id = " + SqlText(OrgId) + " and tk.Document_Type='P'";

                // The date range is applied only when both bounds are given; one bound alone means
                // no date filter. BETWEEN includes both ends.
                if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
                {
                    query += " AND instl.POST_DATE between " + SqlText(DateFrom) + " AND " + SqlText(DateTo);
                }

                // An empty agent, ALL or AGS leaves the agent filter off.
                if (!string.IsNullOrEmpty(Agent) && Agent != "ALL" && Agent != "AGS")
                {
                    query += " AND AMT.AGENT_ID = " + SqlText(Agent) + " AND AMT.ORG_ID =" + SqlText(OrgId);
                }

                if (!string.IsNullOrEmpty(Participant))
                {
                    query += " AND cs.CLIENT_CODE = " + SqlText(Participant);
                }
                if (!string.IsNullOrEmpty(PolicyNo))
                {
                    query += " AND tk.GDH_DOC_REFERENCE_NO = " + SqlText(PolicyNo);
                }

                // The pivot groups implicitly by every other column of the inner select. It gives
                // one row per distinct combination of policy, channel, participant, dates and
                // amounts.
                query += " )   pivot( ";

                // The unaliased sum yields columns named after the month aliases, such as January.
                // The sum aliased WF yields January_WF and so on. For example, an installment
                // posted in March with contribution 100 and wakala 20 adds 100 to March and 20 to
                // March_WF.
                query += "   sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0)) , sum(WAKALA_AMOUNT)  as WF  ";

                query += "  FOR (ISSUE_MONTH) IN (    1 AS January,     2 AS February,     3 AS March,     4 AS April,     5 AS May,     6 AS June,     7 AS July,     8 AS August,     9 AS September,    10 AS October,    11 AS November,    12 AS December)) ";



                // DataSet1 carries the policy-level detail.
                var PremiumXS = GetDataSet(query, "DataSet1", "PremiumXS");
                var ChannelXS1 = GetDataSet(query, "DataSet2", "ChannelXS");
                // The channel source is filled in either branch and always ends up named DataSet2.
                ReportDataSource channel = new ReportDataSource();


                /// Channel Worksheet

                if (Agent != "ALL")
                {
                    // The channel query repeats the detail filters but has no payment-mode join.
                    // It therefore also keeps documents whose payment mode has no setup row.
                    query = "select CHANNEL, CHANNEL, " + DBSyntax.NVL + "(January, 0) January, " + DBSyntax.NVL + "(January_wf,0) January_wf,  " + DBSyntax.NVL + "( FEBRUARY, 0) FEBRUARY," + DBSyntax.NVL + "( FEBRUARY_wf,0) FEBRUARY_wf,  " + DBSyntax.NVL + "(March,0) March, " + DBSyntax.NVL + "(March_wf,0) March_WF ," +
                    DBSyntax.NVL + "(April,0) April, " + DBSyntax.NVL + "(April_WF,0) April_WF, " + DBSyntax.NVL + "(MAY,0) MAY, " + DBSyntax.NVL + "(MAY_WF,0) MAY_WF, " + DBSyntax.NVL + "(JUNE, 0) JUNE, " + DBSyntax.NVL + "(JUNE_WF, 0) JUNE_WF,  " +
                     DBSyntax.NVL + "(JULY, 0) JULY, " + DBSyntax.NVL + "(JULY_WF, 0) JULY_WF, " + DBSyntax.NVL + "(AUGUST, 0) AUGUST, " + DBSyntax.NVL + "(AUGUST_WF,0)  AUGUST_WF, " + DBSyntax.NVL + "(AUGUST, 0) AUGUST, " + DBSyntax.NVL + "(AUGUST_WF, 0) AUGUST_WF, " +
                    DBSyntax.NVL + "(SEPTEMBER ,0) SEPTEMBER, " + DBSyntax.NVL + "(SEPTEMBER_WF,  0) SEPTEMBER_WF,";

                    query += " " + DBSyntax.NVL + "(OCTOBER,0) OCTOBER, " + DBSyntax.NVL + "(OCTOBER_WF,0) OCTOBER_WF, " + DBSyntax.NVL + "(NOVEMBER,0) NOVEMBER, " + DBSyntax.NVL + "(NOVEMBER_WF,0) NOVEMBER_WF, " + DBSyntax.NVL + "(DECEMBER,0) DECEMBER, " + DBSyntax.NVL + "(DECEMBER_WF,0) DECEMBER_WF from (";

                    query += " select GDH_DOC_REFERENCE_NO POLICYNO,AGENT_NAME CHANNEL,CLIENT_DESC PARTICIPANTNAME, instl.GROSS_CONTRIBUTION, instl.WAKALA_AMOUNT,    PPS_PARTY_CODE,to_char( DUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_EXPIRY_DATE,to_char( instl.POST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') PSTDATE,to_char( GDH_ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') GDH_ISSUE_DATE,    EXTRACT( MONTH from instl.POST_DATE) ISSUE_MONTH";

                    query += " from TK_DOC_HEADER_T tk  Inner join GLAS_CLIENT_SETUP_T cs on tk.PPS_PARTY_CODE = cs.CLIENT_CODE and tk.org_id = cs.org_id";

                    query += " INNER JOIN GLAS_DOC_INSTALLMENTS_T instl on instl.ORG_ID = tk.ORG_ID AND instl.BRANCH_ID= tk.BRANCH_ID and instl.PRODUCT_CODE = tk.PRODUCT_CODE and instl.SUB_PRODUCT_CODE = tk.SUB_PRODUCT_CODE and instl.TAKAFUL_TYPE= tk.TAKAFUL_TYPE and instl.DOCUMENT_TYPE = tk.DOCUMENT_TYPE and instl.DOCUMENT_NO = tk.DOCUMENT_NO and instl.RECORD_TYPE= tk.RECORD_TYPE and instl.DOCUMENT_YEAR= tk.DOCUMENT_YEAR and instl.ISSUE_COUNT= tk.ISSUE_COUNT and instl.ENDORSEMENT_NO= tk.ENDORSEMENT_NO and instl.APPLICATION_ID = tk.APPLICATION_ID ";

                    query += " Inner join AM_AGENT_T  AMT on tk.PRODUCER_CODE = AMT.AGENT_ID and tk.org_id = amt.org_id";

                    query += "  where " + DBSyntax.NVL + "(tk.POSTING_TAG,'N') ='Y' AND tk.org_id = " + SqlText(OrgId) + " and tk.Document_Type='P' ";

                    if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
                    {
                        query += " AND instl.POST_DATE between " + SqlText(DateFrom) + " AND " + SqlText(DateTo);
                    }

                    if (!string.IsNullOrEmpty(Agent) && Agent != "ALL" && Agent != "AGS")
                    {
                        query += " AND AMT.AGENT_ID = " + SqlText(Agent);
                    }

                    if (!string.IsNullOrEmpty(Participant))
                    {
                        query += " AND cs.CLIENT_CODE = " + SqlText(Participant);
                    }
                    if (!string.IsNullOrEmpty(PolicyNo))
                    {
                        query += " AND tk.GDH_DOC_REFERENCE_NO = " + SqlText(PolicyNo);
                    }

                    query += " )   pivot( ";

                    query += "   sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0)) , sum(WAKALA_AMOUNT)  as WF  ";

                    query += "  FOR (ISSUE_MONTH) IN (    1 AS January,     2 AS February,     3 AS March,     4 AS April,     5 AS May,     6 AS June,     7 AS July,     8 AS August,     9 AS September,    10 AS October,    11 AS November,    12 AS December)) ";

                    // GetDataTable leaves the viewer untouched; the Clear that follows empties the
                    // viewer's collection again before the final adds.
                    var dt = GetDataTable(query);
                    dt.TableName = "Channel";
                    ReportViewer1.LocalReport.DataSources.Clear();
                    channel.Name = "DataSet2";


                    // With no rows, channel carries the empty pivoted table when it is added to
                    // the report.
                    channel.Value = dt;
                    // The guard matters because CopyToDataTable throws on an empty sequence; with
                    // rows there is at least one group.
                    if (dt.Rows.Count > 0)
                    {

                        // Collapses the pivoted rows to one per CHANNEL by summing each month
                        // column. For example, two rows for one channel with JANUARY 100 and 50
                        // become a single row with JANUARY 150.
                        var channelT = dt.AsEnumerable()
    .GroupBy(r => r.Field<string>("CHANNEL"))
    .Select(g =>
    {
        // NewRow gives a detached row with dt's schema. Columns not assigned below stay DBNull,
        // and CopyToDataTable copies the rows into a new table with that schema.
        var row = dt.NewRow();

        row["CHANNEL"] = g.Key;
        // Field<decimal?> requires the column to hold decimal values. Sum skips nulls and returns
        // 0 when every value is null.
        row["JANUARY"] = g.Sum(r => r.Field<decimal?>("JANUARY"));
        row["JANUARY_WF"] = g.Sum(r => r.Field<decimal?>("JANUARY_WF"));
        row["FEBRUARY"] = g.Sum(r => r.Field<decimal?>("FEBRUARY"));
        row["FEBRUARY_WF"] = g.Sum(r => r.Field<decimal?>("FEBRUARY_WF"));
        row["MARCH"] = g.Sum(r => r.Field<decimal?>("MARCH"));
        row["MARCH_WF"] = g.Sum(r => r.Field<decimal?>("MARCH_WF"));
        row["APRIL"] = g.Sum(r => r.Field<decimal?>("APRIL"));
        row["APRIL_WF"] = g.Sum(r => r.Field<decimal?>("APRIL_WF"));
        row["MAY"] = g.Sum(r => r.Field<decimal?>("MAY"));
        row["MAY_WF"] = g.Sum(r => r.Field<decimal?>("MAY_WF"));
        row["JUNE"] = g.Sum(r => r.Field<decimal?>("JUNE"));
        row["JUNE_WF"] = g.Sum(r => r.Field<decimal?>("JUNE_WF"));
        row["JULY"] = g.Sum(r => r.Field<decimal?>("JULY"));
        row["JULY_WF"] = g.Sum(r => r.Field<decimal?>("JULY_WF"));
        row["AUGUST"] = g.Sum(r => r.Field<decimal?>("AUGUST"));
        row["AUGUST_WF"] = g.Sum(r => r.Field<decimal?>("AUGUST_WF"));
        row["SEPTEMBER"] = g.Sum(r => r.Field<decimal?>("SEPTEMBER"));
        row["SEPTEMBER_WF"] = g.Sum(r => r.Field<decimal?>("SEPTEMBER_WF"));
        row["OCTOBER"] = g.Sum(r => r.Field<decimal?>("OCTOBER"));
        row["OCTOBER_WF"] = g.Sum(r => r.Field<decimal?>("OCTOBER_WF"));
        row["NOVEMBER"] = g.Sum(r => r.Field<decimal?>("NOVEMBER"));
        row["NOVEMBER_WF"] = g.Sum(r => r.Field<decimal?>("NOVEMBER_WF"));
        row["DECEMBER"] = g.Sum(r => r.Field<decimal?>("DECEMBER"));
        row["DECEMBER_WF"] = g.Sum(r => r.Field<decimal?>("DECEMBER_WF"));
        return row;
    })
    .CopyToDataTable();


                        channel.Value = channelT;
                    }




                }
                else
                {
                    // With agent ALL, the channel dataset is an empty table with no columns.
                    DataTable dt = new DataTable();
                    dt.TableName = "Channel";
                    ReportViewer1.LocalReport.DataSources.Clear();
                    channel.Name = "DataSet2";
                    channel.Value = dt;
                }

                // ReportPeriod joins the two dates with a hyphen, so "A" and "B" give "A-B", and
                // empty dates give "-".
                var ReportParams = new ReportParameter[2];
                ReportParams[0] = new ReportParameter("ReportPeriod", DateFrom + "-" + DateTo);
                ReportParams[1] = new ReportParameter("ReportType", ReportType);

                ReportViewer1.Visible = true;
                ReportViewer1.LocalReport.Refresh();
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("PremiumRegisterClub.rdlc");
                // At this point the viewer's collection holds nothing, so these two are the only
                // sources the report receives.
                ReportViewer1.LocalReport.DataSources.Add(PremiumXS);
                ReportViewer1.LocalReport.DataSources.Add(channel);
                ReportViewer1.LocalReport.SetParameters(ReportParams);
                ReportViewer1.LocalReport.DisplayName = "GroupBillRegister";
            }


        }
    }
}
