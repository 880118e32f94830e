/*
 * Builds the premium register report as a DataSet by composing Oracle-style SQL text, running it
 * through DB.ExecuteQuery and reshaping the results in memory. Each query joins policy headers,
 * clients, posted installments and agents. It then uses PIVOT on the posting month, so every
 * result row carries twelve gross contribution columns, twelve _WF columns and a summed special
 * discount. When the agent code is "ALS", the single query result is regrouped in LINQ twice, once
 * by policy number and once by channel. Otherwise a per-installment detail table is returned, plus
 * a per-channel total table unless the code is "ALL". Model filters are appended the same way to
 * every query, each value passing through EscapeSql first.
 */
#region Namespaces
using System;
using System.Linq;
using System.Web;
using System.Data;

using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Models.AgencyManagement;

using FenleRex.DordaTia.Utils;
using System.Text;
using Newtonsoft.Json;
using System.Web.Caching;

#endregion

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {

        /// <summary>
        /// Returns a new DataSet whose tables depend on model.Agent: "ChannelALS" and
        /// "ChannelAgentALS" for "ALS", otherwise "BillRegisterReportAllDetailData" and, unless the
        /// code is "ALL", "AgentDataNotAll". Nothing is cached or shared between calls, and each
        /// call runs one or two queries.
        /// </summary>
        public DataSet GetPremiumRegisterReport(ReportParamDataModel model)
        {
            // Holds the tables and is returned in every case. In the ALS branch, an empty query
            // result leaves its tables without columns.
            DataSet ds = new DataSet();
            // Doubles each single quote so a value stays inside the quoted literal it is spliced
            // into: AB'C becomes AB''C. Null stays null, and string concatenation then adds
            // nothing between the quotes.
            string EscapeSql(string value) => value == null ? null : value.Replace("'", "''");
            // Exact, case-sensitive comparison: only the code "ALS" takes this branch, while
            // "als", a padded value or null falls to the else branch.
            if (model.Agent == "ALS")
            {
                // Outer select over the pivoted subquery. POLICYNO is MASTER_REF_NO, a dash and
                // ISSUE_COUNT (P100 with issue count 2 gives P100-2), and it is the key of the
                // first LINQ grouping. Dates are turned to text here with
                // DateFormats.DD_MON_YYYY_DASH, which is why the LINQ code reads them with
                // Field<string>. SPDISCOUNT adds the twelve monthly _SP columns, each wrapped in
                // NVL so a month without installments counts as zero instead of making the whole
                // sum null.
                var sbSelectALS = new StringBuilder(@"select endorsement_no, MASTER_REF_NO, ISSUE_COUNT, TO_CHAR( POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') POST_DATE, MASTER_REF_NO || '-' || ISSUE_COUNT POLICYNO, PAYMENT_MODE_DESC,   AGENT_NAME AGENTNAME, AGENT_NAME CHANNEL, PARTICIPANTNAME,  to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') GDH_EXPIRY_DATE, to_char( GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') GDH_COMM_DATE,
                    " + DBSyntax.NVL + @"(January_SP,0) + " + DBSyntax.NVL + @"(FEBRUARY_SP,0) + " + DBSyntax.NVL + @"(March_SP,0)  + " + DBSyntax.NVL + @"(APRIL_SP,0) + " + DBSyntax.NVL + @"(MAY_SP, 0) + " + DBSyntax.NVL + @"(JUNE_SP,0) + " + DBSyntax.NVL + @"( JULY_SP,0) + " + DBSyntax.NVL + @"(AUGUST_SP,0) + " + DBSyntax.NVL + @"( SEPTEMBER_SP , 0) + " + DBSyntax.NVL + @"(OCTOBER_SP,0) + " + DBSyntax.NVL + @"(NOVEMBER_SP,0) + " + DBSyntax.NVL + @"(DECEMBER_SP,0)  SPDISCOUNT , 
              
                    " + DBSyntax.NVL + @"(January, 0) January, " + DBSyntax.NVL + @"(January_wf,0) January_wf,  " + DBSyntax.NVL + @"( FEBRUARY, 0) FEBRUARY," + DBSyntax.NVL + @"( FEBRUARY_wf,0) FEBRUARY_wf, " + DBSyntax.NVL + @"(March,0) March, " + DBSyntax.NVL + @"(March_wf,0) March_WF ," + DBSyntax.NVL + @"(April,0) April, " + DBSyntax.NVL + @"(April_WF,0) April_WF, " + DBSyntax.NVL + @"(MAY,0) MAY, " + DBSyntax.NVL + @"(MAY_WF,0) MAY_WF, " + DBSyntax.NVL + @"(JUNE, 0) JUNE, " + DBSyntax.NVL + @"(JUNE_WF, 0) JUNE_WF,  " + DBSyntax.NVL + @"(JULY, 0) JULY, " + DBSyntax.NVL + @"(JULY_WF, 0) JULY_WF, " + DBSyntax.NVL + @"(AUGUST, 0) AUGUST, " + DBSyntax.NVL + @"(AUGUST_WF,0)  AUGUST_WF, " + DBSyntax.NVL + @"(AUGUST, 0) AUGUST, " + DBSyntax.NVL + @"(AUGUST_WF, 0) AUGUST_WF, " + DBSyntax.NVL + @"(SEPTEMBER ,0) SEPTEMBER, " + DBSyntax.NVL + @"(SEPTEMBER_WF,  0) SEPTEMBER_WF,
                   " + DBSyntax.NVL + @"(OCTOBER,0) OCTOBER, " + DBSyntax.NVL + @"(OCTOBER_WF,0) OCTOBER_WF, " + DBSyntax.NVL + @"(NOVEMBER,0) NOVEMBER, " + DBSyntax.NVL + @"(NOVEMBER_WF,0) NOVEMBER_WF, " + DBSyntax.NVL + @"(DECEMBER,0) DECEMBER, " + DBSyntax.NVL + @"(DECEMBER_WF,0) DECEMBER_WF,
                    " + DBSyntax.NVL + @"(January_SP, 0) + " + DBSyntax.NVL + @"(FEBRUARY_SP, 0) + " + DBSyntax.NVL + @"(March_SP, 0) + " + DBSyntax.NVL + @"(APRIL_SP, 0) + " + DBSyntax.NVL + @"(MAY_SP, 0) + " + DBSyntax.NVL + @"(JUNE_SP, 0) + " + DBSyntax.NVL + @"(JULY_SP, 0) + " + DBSyntax.NVL + @"(AUGUST_SP, 0) + " + DBSyntax.NVL + @"(SEPTEMBER_SP, 0) + " + DBSyntax.NVL + @"(OCTOBER_SP, 0) + " + DBSyntax.NVL + @"(NOVEMBER_SP, 0) + " + DBSyntax.NVL + @"(DECEMBER_SP, 0)  SPDISCOUNT
                      from(
                                                        select instl.POST_DATE , TK.GDH_EXPIRY_DATE, TK.GDH_COMM_DATE,  tk.ORG_ID,tk.BRANCH_ID,  tk.PRODUCT_CODE, tk.SUB_PRODUCT_CODE,tk.TAKAFUL_TYPE, tk.DOCUMENT_TYPE, tk.DOCUMENT_NO,  tk.RECORD_TYPE, tk.DOCUMENT_YEAR, tk.ISSUE_COUNT,tk.ENDORSEMENT_NO,  tk.APPLICATION_ID,  tk.MASTER_REF_NO, b.DESCRIPTION PAYMENT_MODE_DESC, amt.AGENT_NAME ,cs.CLIENT_DESC PARTICIPANTNAME,   
                                                tk.PPS_PARTY_CODE, EXTRACT( MONTH from instl.POST_DATE) ISSUE_MONTH ,   " + DBSyntax.NVL + "(instl.GROSS_CONTRIBUTION,0) GROSS_CONTRIBUTION , " + DBSyntax.NVL + "(instl.WAKALA_AMOUNT,0) WAKALA_AMOUNT , " + DBSyntax.NVL + "(instl.SPECIAL_DISCOUNT,0) SPDT " +

                                               @" from TK_DOC_HEADER_T tk " +
                                                "Inner join GLAS_CLIENT_SETUP_T cs on tk.PPS_PARTY_CODE = cs.CLIENT_CODE and tk.org_id = cs.org_id " +
                                                @"INNER JOIN GLAS_DOC_INSTALLMENTS_T instl on instl.ORG_ID = tk.ORG_ID AND instl.BRANCH_ID= tk.BRANCH_ID and instl.PRODUCT_CODE = tk.PRODUCT_CODE and instl.SUB_PRODUCT_CODE = tk.SUB_PRODUCT_CODE and instl.TAKAFUL_TYPE= tk.TAKAFUL_TYPE and instl.DOCUMENT_TYPE = tk.DOCUMENT_TYPE and instl.DOCUMENT_NO = tk.DOCUMENT_NO and instl.RECORD_TYPE= tk.RECORD_TYPE and instl.DOCUMENT_YEAR= tk.DOCUMENT_YEAR and instl.ISSUE_COUNT= tk.ISSUE_COUNT and instl.ENDORSEMENT_NO= tk.ENDORSEMENT_NO and instl.APPLICATION_ID = tk.APPLICATION_ID  " +
                                                "Inner join AM_AGENT_T  AMT on tk.PRODUCER_CODE = AMT.AGENT_ID and tk.org_id = AMT.org_id " +
                                                "left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = tk.Org_Id and a.SETUP_NAME='PAYMENT MODE' and a.APPLICATION_ID=12 " +
                                                "left outer join GEN_PARAM_SETUP_DTL_T b on b.ORG_ID = a.ORg_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID  and b.ABBREVIATION = tk.PAYMENT_MODE ");

                // Base filter shared by all three queries: it keeps only installments whose
                // POSTING_TAG is 'Y', reading a null tag as 'N' so it is excluded. It also limits
                // rows to the model's organisation and to fixed document and record type codes.
                sbSelectALS.Append(@"  where " + DBSyntax.NVL + @"(instl.POSTING_TAG,'N')='Y' AND tk.org_id = '" + EscapeSql(Convert.ToString(model.OrgId)) + @"' and tk.Document_Type='P' and tk.record_type ='O' ");
                // The date range is applied only when both ends are given; with just one end, no
                // date filter is added at all. The strings are compared with the POST_DATE column
                // through the database's own conversion, so they must be in a form the session
                // accepts.
                if (!(string.IsNullOrEmpty(model.DateFrom)) && !(string.IsNullOrEmpty(model.ToDate)))
                {
                    sbSelectALS.Append(@" AND instl.POST_DATE between '" + EscapeSql(model.DateFrom) + @"' AND '" + EscapeSql(model.ToDate) + @"'");
                }

                // Optional filter on the participant's client code; an empty value leaves all
                // participants in.
                if (!string.IsNullOrEmpty(model.Participant))
                {
                    sbSelectALS.Append(@" AND cs.CLIENT_CODE = '" + EscapeSql(model.Participant) + @"'");
                }

                // Optional filter on the policy reference. It matches GDH_DOC_REFERENCE_NO, not
                // the MASTER_REF_NO used to build POLICYNO.
                if (!string.IsNullOrEmpty(model.policies))
                {
                    sbSelectALS.Append(@" AND tk.GDH_DOC_REFERENCE_NO = '" + EscapeSql(model.policies) + @"'");
                }

                // Unlike the optional filters above, the application filter is always added.
                sbSelectALS.Append(@" AND tk.APPLICATION_ID = '" + EscapeSql(Convert.ToString(model.AppId)) + @"'");
                // Closes the subquery and opens PIVOT. Every subquery column that is neither
                // aggregated nor the pivot key becomes an implicit grouping column, so rows split
                // wherever any of them differ, including the raw POST_DATE.
                sbSelectALS.Append(@" )   pivot( ");
                // Three aggregates per month. The unaliased gross sum yields columns named after
                // the month alone, WF yields the _WF columns and SP the _SP columns: MARCH,
                // MARCH_WF and MARCH_SP.
                sbSelectALS.Append(@"   sum(" + DBSyntax.NVL + @"(GROSS_CONTRIBUTION,0)) , sum(WAKALA_AMOUNT)  as WF, SUM(" + DBSyntax.NVL + @"(SPDT,0))  SP ");

                // ISSUE_MONTH is the month number of POST_DATE, so an installment posted on any
                // day of March, in any year, feeds the March columns. Months without rows come out
                // null, which the outer NVL calls turn into zero.
                sbSelectALS.Append(@"  FOR (ISSUE_MONTH) IN (    1 AS January,     2 AS February,     3 AS March,     4 AS April,     5 AS May,     6 AS June,     7 AS July,     8 AS August,     9 AS September,    10 AS October,    11 AS November,    12 AS December)) TAb  ORDER by TAB.MASTER_REF_NO, TAB.ENDORSEMENT_NO");

                DataTable dt = new DataTable();
                // The DataTable created just above is replaced here. dt is the only query result
                // in this branch and the source of both groupings below, but it is not itself
                // added to ds.
                dt = DB.ExecuteQuery(sbSelectALS.ToString());
                dt.TableName = "Channel";
                DataTable dtALS = new DataTable();
                // CopyToDataTable throws on an empty sequence, so grouping is only attempted when
                // the query returned rows. Otherwise dtALS stays an empty table without columns.
                if (dt.Rows.Count > 0)
                {
                    // Collapses the pivot rows into one row per POLICYNO. CopyToDataTable takes
                    // its columns from the rows it receives, which carry dt's schema because each
                    // one comes from dt.NewRow().
                    dtALS = (from r in dt.AsEnumerable()
                             group r by r.Field<string>("POLICYNO") into g
                             select CreateAccumulatedRow(dt, g)).CopyToDataTable();
                    //Inner functions
                    DataRow CreateAccumulatedRow(DataTable source, IGrouping<string, DataRow> g)
                    {
                        // NewRow gives a detached row with dt's schema. It is never added to dt,
                        // so dt keeps only the query rows and can be grouped again below; columns
                        // not assigned here keep NewRow's defaults.
                        var accRow = source.NewRow();
                        // The key is the composed policy number, so rows for different
                        // endorsements of the same issue merge into one row.
                        accRow["POLICYNO"] = g.Key;
                        // Takes the posting date text of the first row in query order, which
                        // follows the ORDER BY on MASTER_REF_NO and ENDORSEMENT_NO.
                        accRow["POST_DATE"] = g.Select(r => r.Field<string>("POST_DATE")).FirstOrDefault();
                        // Max reduces each descriptive column to one value per policy; when all
                        // rows of the policy share a value, that value is kept.
                        accRow["MASTER_REF_NO"] = g.Max(r => r.Field<string>("MASTER_REF_NO"));
                        // Read as a nullable decimal. Max skips nulls and returns null only when
                        // every row's value is null.
                        accRow["ISSUE_COUNT"] = g.Max(r => r.Field<decimal?>("ISSUE_COUNT"));
                        accRow["PAYMENT_MODE_DESC"] = g.Max(r => r.Field<string>("PAYMENT_MODE_DESC"));
                        accRow["AGENTNAME"] = g.Max(r => r.Field<string>("AGENTNAME"));
                        accRow["PARTICIPANTNAME"] = g.Max(r => r.Field<string>("PARTICIPANTNAME"));
                        accRow["CHANNEL"] = g.Max(r => r.Field<string>("CHANNEL"));
                        accRow["GDH_EXPIRY_DATE"] = g.Max(r => r.Field<string>("GDH_EXPIRY_DATE"));
                        accRow["GDH_COMM_DATE"] = g.Max(r => r.Field<string>("GDH_COMM_DATE"));
                        // Monthly amounts are added across the policy's rows. Sum over nullable
                        // decimals skips nulls and yields 0 for a group of all nulls; two rows
                        // with JANUARY 100 and 250 give 350.
                        accRow["JANUARY"] = g.Sum(r => r.Field<decimal?>("JANUARY"));
                        accRow["JANUARY_WF"] = g.Sum(r => r.Field<decimal?>("JANUARY_WF"));
                        accRow["FEBRUARY"] = g.Sum(r => r.Field<decimal?>("FEBRUARY"));
                        accRow["FEBRUARY_WF"] = g.Sum(r => r.Field<decimal?>("FEBRUARY_WF"));
                        accRow["MARCH"] = g.Sum(r => r.Field<decimal?>("MARCH"));
                        accRow["MARCH_WF"] = g.Sum(r => r.Field<decimal?>("MARCH_WF"));
                        accRow["APRIL"] = g.Sum(r => r.Field<decimal?>("APRIL"));
                        accRow["APRIL_WF"] = g.Sum(r => r.Field<decimal?>("APRIL_WF"));
                        accRow["MAY"] = g.Sum(r => r.Field<decimal?>("MAY"));
                        accRow["MAY_WF"] = g.Sum(r => r.Field<decimal?>("MAY_WF"));
                        accRow["JUNE"] = g.Sum(r => r.Field<decimal?>("JUNE"));
                        accRow["JUNE_WF"] = g.Sum(r => r.Field<decimal?>("JUNE_WF"));
                        accRow["JULY"] = g.Sum(r => r.Field<decimal?>("JULY"));
                        accRow["JULY_WF"] = g.Sum(r => r.Field<decimal?>("JULY_WF"));
                        accRow["AUGUST"] = g.Sum(r => r.Field<decimal?>("AUGUST"));
                        accRow["AUGUST_WF"] = g.Sum(r => r.Field<decimal?>("AUGUST_WF"));
                        accRow["SEPTEMBER"] = g.Sum(r => r.Field<decimal?>("SEPTEMBER"));
                        accRow["SEPTEMBER_WF"] = g.Sum(r => r.Field<decimal?>("SEPTEMBER_WF"));
                        accRow["OCTOBER"] = g.Sum(r => r.Field<decimal?>("OCTOBER"));
                        accRow["OCTOBER_WF"] = g.Sum(r => r.Field<decimal?>("OCTOBER_WF"));
                        accRow["NOVEMBER"] = g.Sum(r => r.Field<decimal?>("NOVEMBER"));
                        accRow["NOVEMBER_WF"] = g.Sum(r => r.Field<decimal?>("NOVEMBER_WF"));
                        accRow["DECEMBER"] = g.Sum(r => r.Field<decimal?>("DECEMBER"));
                        accRow["DECEMBER_WF"] = g.Sum(r => r.Field<decimal?>("DECEMBER_WF"));
                        accRow["SPDISCOUNT1"] = g.Sum(r => r.Field<decimal?>("SPDISCOUNT1"));
                        return accRow;
                    }
                }

                dt.TableName = "Channel";
                DataTable dagi = new DataTable();
                if (dt.Rows.Count > 0)
                {
                    // Second regrouping of the same dt rows, now one row per CHANNEL, which the
                    // outer select fills from AGENT_NAME, giving per-agent monthly totals.
                    dagi = (from r in dt.AsEnumerable()
                            group r by r.Field<string>("CHANNEL") into g
                            select CreateAccumulatedRow(dt, g)).CopyToDataTable();
                    //Inner functions
                    DataRow CreateAccumulatedRow(DataTable source, IGrouping<string, DataRow> g)
                    {
                        // A separate local function with the same name as the one above. Each
                        // lives in its own if block, so each query calls the one in its scope.
                        // This version keys on CHANNEL and never sets POLICYNO, so that column
                        // keeps its default.
                        var accRow = source.NewRow();
                        accRow["CHANNEL"] = g.Key;
                        accRow["POST_DATE"] = g.Select(r => r.Field<string>("POST_DATE")).FirstOrDefault();
                        accRow["MASTER_REF_NO"] = g.Max(r => r.Field<string>("MASTER_REF_NO"));
                        accRow["ISSUE_COUNT"] = g.Max(r => r.Field<decimal?>("ISSUE_COUNT"));
                        accRow["PAYMENT_MODE_DESC"] = g.Max(r => r.Field<string>("PAYMENT_MODE_DESC"));
                        accRow["AGENTNAME"] = g.Max(r => r.Field<string>("AGENTNAME"));
                        accRow["PARTICIPANTNAME"] = g.Max(r => r.Field<string>("PARTICIPANTNAME"));
                        accRow["GDH_EXPIRY_DATE"] = g.Max(r => r.Field<string>("GDH_EXPIRY_DATE"));
                        accRow["GDH_COMM_DATE"] = g.Max(r => r.Field<string>("GDH_COMM_DATE"));
                        accRow["JANUARY"] = g.Sum(r => r.Field<decimal?>("JANUARY"));
                        accRow["JANUARY_WF"] = g.Sum(r => r.Field<decimal?>("JANUARY_WF"));
                        accRow["FEBRUARY"] = g.Sum(r => r.Field<decimal?>("FEBRUARY"));
                        accRow["FEBRUARY_WF"] = g.Sum(r => r.Field<decimal?>("FEBRUARY_WF"));
                        accRow["MARCH"] = g.Sum(r => r.Field<decimal?>("MARCH"));
                        accRow["MARCH_WF"] = g.Sum(r => r.Field<decimal?>("MARCH_WF"));
                        accRow["APRIL"] = g.Sum(r => r.Field<decimal?>("APRIL"));
                        accRow["APRIL_WF"] = g.Sum(r => r.Field<decimal?>("APRIL_WF"));
                        accRow["MAY"] = g.Sum(r => r.Field<decimal?>("MAY"));
                        accRow["MAY_WF"] = g.Sum(r => r.Field<decimal?>("MAY_WF"));
                        accRow["JUNE"] = g.Sum(r => r.Field<decimal?>("JUNE"));
                        accRow["JUNE_WF"] = g.Sum(r => r.Field<decimal?>("JUNE_WF"));
                        accRow["JULY"] = g.Sum(r => r.Field<decimal?>("JULY"));
                        accRow["JULY_WF"] = g.Sum(r => r.Field<decimal?>("JULY_WF"));
                        accRow["AUGUST"] = g.Sum(r => r.Field<decimal?>("AUGUST"));
                        accRow["AUGUST_WF"] = g.Sum(r => r.Field<decimal?>("AUGUST_WF"));
                        accRow["SEPTEMBER"] = g.Sum(r => r.Field<decimal?>("SEPTEMBER"));
                        accRow["SEPTEMBER_WF"] = g.Sum(r => r.Field<decimal?>("SEPTEMBER_WF"));
                        accRow["OCTOBER"] = g.Sum(r => r.Field<decimal?>("OCTOBER"));
                        accRow["OCTOBER_WF"] = g.Sum(r => r.Field<decimal?>("OCTOBER_WF"));
                        accRow["NOVEMBER"] = g.Sum(r => r.Field<decimal?>("NOVEMBER"));
                        accRow["NOVEMBER_WF"] = g.Sum(r => r.Field<decimal?>("NOVEMBER_WF"));
                        accRow["DECEMBER"] = g.Sum(r => r.Field<decimal?>("DECEMBER"));
                        accRow["DECEMBER_WF"] = g.Sum(r => r.Field<decimal?>("DECEMBER_WF"));
                        accRow["SPDISCOUNT1"] = g.Sum(r => r.Field<decimal?>("SPDISCOUNT1"));
                        return accRow;
                    }
                }

                dt.TableName = "Channel";
                // Distinct names are set before adding, because a DataSet does not accept two
                // tables with the same name, and both grouped tables would otherwise carry the
                // name copied from dt.
                dtALS.TableName = "ChannelALS";
                dagi.TableName = "ChannelAgentALS";
                // The order of adding fixes the table indexes: the per-policy table is first and
                // the per-channel table second.
                ds.Tables.Add(dtALS);
                ds.Tables.Add(dagi);
            }
            else
            {
                // Detail query for every agent code other than "ALS". Both POLIND and endornum
                // expose ENDORSEMENT_NO, and CHANNEL is also returned as AGENTNAME.
                var sbSelectAgents = new StringBuilder(@" SELECT MASTER_REF_NO, ISSUE_COUNT, SRNO,   PAYMENT_MODE_DESC,  ENDORSEMENT_NO POLIND,  POST_DATE,ENDORSEMENT_NO endornum, POLICYNO, CHANNEL AGENTNAME,  GDH_COMM_DATE, GDH_EXPIRY_DATE, PARTICIPANTNAME ,CHANNEL,   GDH_COMM_DATE,  GDH_EXPIRY_DATE,  " + DBSyntax.NVL + @"(January, 0) January, " + DBSyntax.NVL + @"(January_wf,0) January_wf,  " + DBSyntax.NVL + @"( FEBRUARY, 0) FEBRUARY," + DBSyntax.NVL + @"( FEBRUARY_wf,0) FEBRUARY_wf,  " + DBSyntax.NVL + @"(March,0) March, " + DBSyntax.NVL + @"(March_wf,0) March_WF ," + DBSyntax.NVL + @"(April,0) April, " + DBSyntax.NVL + @"(April_WF,0) April_WF, " + DBSyntax.NVL + @"(MAY,0) MAY, " + DBSyntax.NVL + @"(MAY_WF,0) MAY_WF, " + DBSyntax.NVL + @"(JUNE, 0) JUNE, " + DBSyntax.NVL + @"(JUNE_WF, 0) JUNE_WF,  " + DBSyntax.NVL + @"(JULY, 0) JULY, " + DBSyntax.NVL + @"(JULY_WF, 0) JULY_WF, " + DBSyntax.NVL + @"(AUGUST, 0) AUGUST, " + DBSyntax.NVL + @"(AUGUST_WF,0)  AUGUST_WF, " + DBSyntax.NVL + @"(AUGUST, 0) AUGUST, " + DBSyntax.NVL + @"(AUGUST_WF, 0) AUGUST_WF, " + DBSyntax.NVL + @"(SEPTEMBER ,0) SEPTEMBER, " + DBSyntax.NVL + @"(SEPTEMBER_WF,  0) SEPTEMBER_WF, ");

                sbSelectAgents.Append(@"  " + DBSyntax.NVL + @"(OCTOBER,0) OCTOBER, " + DBSyntax.NVL + @"(OCTOBER_WF,0) OCTOBER_WF, " + DBSyntax.NVL + @"(NOVEMBER,0) NOVEMBER, " + DBSyntax.NVL + @"(NOVEMBER_WF,0) NOVEMBER_WF, " + DBSyntax.NVL + @"(DECEMBER,0) DECEMBER, " + DBSyntax.NVL + @"(DECEMBER_WF,0) DECEMBER_WF, ");

                sbSelectAgents.Append(@"   " + DBSyntax.NVL + @"(January_SP,0) + " + DBSyntax.NVL + @"(FEBRUARY_SP,0) + " + DBSyntax.NVL + @"(March_SP,0)  + " + DBSyntax.NVL + @"(APRIL_SP,0) + " + DBSyntax.NVL + @"(MAY_SP, 0) + " + DBSyntax.NVL + @"(JUNE_SP,0) + " + DBSyntax.NVL + @"( JULY_SP,0) + " + DBSyntax.NVL + @"(AUGUST_SP,0) + " + DBSyntax.NVL + @"( SEPTEMBER_SP , 0) + " + DBSyntax.NVL + @"(OCTOBER_SP,0) + " + DBSyntax.NVL + @"(NOVEMBER_SP,0) + " + DBSyntax.NVL + @"(DECEMBER_SP,0)  SPDISCOUNT  ");

                sbSelectAgents.Append(@" from (");
                // Unlike the ALS subquery, this one formats dates to text before pivoting and
                // carries SERIAL_NO as SRNO. The pivot therefore keeps installments with different
                // serials on separate rows. POLICYNO here is MASTER_REF_NO alone, without the
                // issue count.
                sbSelectAgents.Append(@" select tk.ISSUE_COUNT , tk.MASTER_REF_NO , INSTL.SERIAL_NO  SRNO,   instl.GROSS_CONTRIBUTION, instl.WAKALA_AMOUNT, tk.ENDORSEMENT_NO,  b.DESCRIPTION PAYMENT_MODE_DESC, MASTER_REF_NO POLICYNO,AGENT_NAME CHANNEL, " + DBSyntax.NVL + @"(instl.SPECIAL_DISCOUNT,0) SPDT , CLIENT_DESC PARTICIPANTNAME,    GDH_GROSS_PREMIUM, PPS_PARTY_CODE,to_char( GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') GDH_COMM_DATE,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') GDH_EXPIRY_DATE,to_char( instl.POST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') POST_DATE, to_char( instl.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"')  PSTDATE, GDH_ISSUE_DATE,   EXTRACT( MONTH from instl.POST_DATE) ISSUE_MONTH");

                sbSelectAgents.Append(@" from TK_DOC_HEADER_T tk  Inner join GLAS_CLIENT_SETUP_T cs on tk.PPS_PARTY_CODE = cs.CLIENT_CODE and tk.org_id = cs.org_id");

                // Installments join on every key column of the document header, so each attaches
                // only to the header with the same keys, including issue count and endorsement
                // number.
                sbSelectAgents.Append(@" INNER JOIN GLAS_DOC_INSTALLMENTS_T instl on instl.ORG_ID = tk.ORG_ID AND instl.BRANCH_ID= tk.BRANCH_ID and instl.PRODUCT_CODE = tk.PRODUCT_CODE and instl.SUB_PRODUCT_CODE = tk.SUB_PRODUCT_CODE and instl.TAKAFUL_TYPE= tk.TAKAFUL_TYPE and instl.DOCUMENT_TYPE = tk.DOCUMENT_TYPE and instl.DOCUMENT_NO = tk.DOCUMENT_NO and instl.RECORD_TYPE= tk.RECORD_TYPE and instl.DOCUMENT_YEAR= tk.DOCUMENT_YEAR and instl.ISSUE_COUNT= tk.ISSUE_COUNT and instl.ENDORSEMENT_NO= tk.ENDORSEMENT_NO and instl.APPLICATION_ID = tk.APPLICATION_ID ");

                sbSelectAgents.Append(@" Inner join AM_AGENT_T  AMT on tk.PRODUCER_CODE = AMT.AGENT_ID and tk.org_id = AMT.org_id");

                // Both payment mode joins are inner here, so a policy whose PAYMENT_MODE has no
                // matching setup row is left out of the detail table. The ALS query keeps such
                // rows with a null description.
                sbSelectAgents.Append(@" inner join GEN_PARAM_SETUPHD_T a on a.ORG_ID = tk.Org_Id  and a.SETUP_NAME='PAYMENT MODE' and a.APPLICATION_ID=12 ");

                sbSelectAgents.Append(@" inner join GEN_PARAM_SETUP_DTL_T b on b.ORG_ID = a.ORg_ID and a.APPLICATION_ID = b.APPLICATION_ID and b.ABBREVIATION = tk.PAYMENT_MODE  and a.SETUP_ID = b.SETUP_ID");

                // Same base filter as the ALS query.
                sbSelectAgents.Append(@"  where " + DBSyntax.NVL + @"(instl.POSTING_TAG,'N')='Y' AND tk.org_id = '" + EscapeSql(Convert.ToString(model.OrgId)) + @"' and tk.Document_Type='P' and tk.RECORD_TYPE = 'O'");

                // Both ends are required, as in the ALS query.
                if (!(string.IsNullOrEmpty(model.DateFrom)) && !(string.IsNullOrEmpty(model.ToDate)))
                {
                    sbSelectAgents.Append(@" AND instl.POST_DATE between '" + EscapeSql(model.DateFrom) + @"' AND '" + EscapeSql(model.ToDate) + @"'");
                }

                // The agent filter is skipped for an empty code and for "ALL" and "AGS", so those
                // return rows for every agent. Any other code is matched against AGENT_ID: a code
                // A1 adds AND AMT.AGENT_ID = 'A1'.
                if (!string.IsNullOrEmpty(model.Agent) && model.Agent != "ALL" && model.Agent != "AGS")
                {
                    sbSelectAgents.Append(@" AND AMT.AGENT_ID = '" + EscapeSql(model.Agent) + @"' AND AMT.ORG_ID ='" + EscapeSql(Convert.ToString(model.OrgId)) + @"'");
                }

                if (!string.IsNullOrEmpty(model.Participant))
                {
                    sbSelectAgents.Append(@" AND cs.CLIENT_CODE = '" + EscapeSql(model.Participant) + @"'");
                }

                if (!string.IsNullOrEmpty(model.policies))
                {
                    sbSelectAgents.Append(@" AND tk.GDH_DOC_REFERENCE_NO = '" + EscapeSql(model.policies) + @"'");
                }

                sbSelectAgents.Append(@" AND tk.APPLICATION_ID = '" + EscapeSql(Convert.ToString(model.AppId)) + @"'");
                // This ordering sits inside the subquery; the row order of the result comes from
                // the outer ORDER BY added last.
                sbSelectAgents.Append(@" order by  to_number(GROSS_CONTRIBUTION)");

                // Same pivot as the ALS query, except SPDT is summed without NVL, because it is
                // already NVL-wrapped in the subquery.
                sbSelectAgents.Append(@" )   pivot( ");
                sbSelectAgents.Append(@"   sum(" + DBSyntax.NVL + @"(GROSS_CONTRIBUTION,0)) ,sum(WAKALA_AMOUNT)  as WF,   SUM(SPDT) as SP ");

                sbSelectAgents.Append(@"  FOR (ISSUE_MONTH) IN (    1 AS January,     2 AS February,     3 AS March,     4 AS April,     5 AS May,     6 AS June,    7 AS July,     8 AS August,     9 AS September,    10 AS October,    11 AS November,    12 AS December)) ");
                // Final order: by policy number, then endorsement, then installment serial.
                sbSelectAgents.Append(@"  order by POLICYNO, endornum, SRNO ");

                // The raw pivot result is added as is, without LINQ regrouping, and it is always
                // the first table in this branch.
                DataTable dtas = DB.ExecuteQuery(sbSelectAgents.ToString());
                dtas.TableName = "BillRegisterReportAllDetailData";

                ds.Tables.Add(dtas);

                // A null or empty Agent also passes this test, so the per-channel table is built
                // for it too; only "ALL" skips it.
                if (model.Agent != "ALL")
                {
                    // Summary query that totals per agent. PARTICIPANTNAME and POLICYNO are
                    // constant empty text here, so only CHANNEL and the amounts carry data into
                    // the grouping below.
                    var sbSelectAgentsAll = new StringBuilder(@"select   '' PARTICIPANTNAME , '' POLICYNO, CHANNEL, CHANNEL, " + DBSyntax.NVL + @"(January, 0) January, " + DBSyntax.NVL + @"(January_wf,0) January_wf,  " + DBSyntax.NVL + @"( FEBRUARY, 0) FEBRUARY," + DBSyntax.NVL + @"( FEBRUARY_wf,0) FEBRUARY_wf,  " + DBSyntax.NVL + @"(March,0) March, " + DBSyntax.NVL + @"(March_wf,0) March_WF ," + DBSyntax.NVL + @"(April,0) April, " + DBSyntax.NVL + @"(April_WF,0) April_WF, " + DBSyntax.NVL + @"(MAY,0) MAY, " + DBSyntax.NVL + @"(MAY_WF,0) MAY_WF, " + DBSyntax.NVL + @"(JUNE, 0) JUNE, " + DBSyntax.NVL + @"(JUNE_WF, 0) JUNE_WF,  " + DBSyntax.NVL + @"(JULY, 0) JULY, " + DBSyntax.NVL + @"(JULY_WF, 0) JULY_WF, " + DBSyntax.NVL + @"(AUGUST, 0) AUGUST, " + DBSyntax.NVL + @"(AUGUST_WF,0)  AUGUST_WF, " + DBSyntax.NVL + @"(AUGUST, 0) AUGUST, " + DBSyntax.NVL + @"(AUGUST_WF, 0) AUGUST_WF, " + DBSyntax.NVL + @"(SEPTEMBER ,0) SEPTEMBER, " + DBSyntax.NVL + @"(SEPTEMBER_WF,  0) SEPTEMBER_WF,");

                    sbSelectAgentsAll.Append(@" " + DBSyntax.NVL + @"(OCTOBER,0) OCTOBER, " + DBSyntax.NVL + @"(OCTOBER_WF,0) OCTOBER_WF, " + DBSyntax.NVL + @"(NOVEMBER,0) NOVEMBER, " + DBSyntax.NVL + @"(NOVEMBER_WF,0) NOVEMBER_WF, " + DBSyntax.NVL + @"(DECEMBER,0) DECEMBER, " + DBSyntax.NVL + @"(DECEMBER_WF,0) DECEMBER_WF, ");

                    sbSelectAgentsAll.Append(@"   " + DBSyntax.NVL + @"(January_SP, 0) + " + DBSyntax.NVL + @"(FEBRUARY_SP, 0) + " + DBSyntax.NVL + @"(March_SP, 0) + " + DBSyntax.NVL + @"(APRIL_SP, 0) + " + DBSyntax.NVL + @"(MAY_SP, 0) + " + DBSyntax.NVL + @"(JUNE_SP, 0) + " + DBSyntax.NVL + @"(JULY_SP, 0) + " + DBSyntax.NVL + @"(AUGUST_SP, 0) + " + DBSyntax.NVL + @"(SEPTEMBER_SP, 0) + " + DBSyntax.NVL + @"(OCTOBER_SP, 0) + " + DBSyntax.NVL + @"(NOVEMBER_SP, 0) + " + DBSyntax.NVL + @"(DECEMBER_SP, 0)  SPDISCOUNT  ");

                    sbSelectAgentsAll.Append(@" from (");
                    // In this subquery POLICYNO comes from GDH_DOC_REFERENCE_NO and GDH_COMM_DATE
                    // from DUE_DATE. Neither is returned by the outer select; they only widen the
                    // pivot's implicit grouping.
                    sbSelectAgentsAll.Append(@" select " + DBSyntax.NVL + @"(instl.SPECIAL_DISCOUNT,0) SPDT , GDH_DOC_REFERENCE_NO POLICYNO,AGENT_NAME CHANNEL,CLIENT_DESC PARTICIPANTNAME, instl.GROSS_CONTRIBUTION, instl.WAKALA_AMOUNT,    PPS_PARTY_CODE,to_char( DUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') GDH_COMM_DATE,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') GDH_EXPIRY_DATE,to_char( instl.POST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') PSTDATE,to_char( GDH_ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') GDH_ISSUE_DATE,    EXTRACT( MONTH from instl.POST_DATE) ISSUE_MONTH");

                    sbSelectAgentsAll.Append(@" from TK_DOC_HEADER_T tk  Inner join GLAS_CLIENT_SETUP_T cs on tk.PPS_PARTY_CODE = cs.CLIENT_CODE and tk.org_id = cs.org_id");

                    sbSelectAgentsAll.Append(@" INNER JOIN GLAS_DOC_INSTALLMENTS_T instl on instl.ORG_ID = tk.ORG_ID AND instl.BRANCH_ID= tk.BRANCH_ID and instl.PRODUCT_CODE = tk.PRODUCT_CODE and instl.SUB_PRODUCT_CODE = tk.SUB_PRODUCT_CODE and instl.TAKAFUL_TYPE= tk.TAKAFUL_TYPE and instl.DOCUMENT_TYPE = tk.DOCUMENT_TYPE and instl.DOCUMENT_NO = tk.DOCUMENT_NO and instl.RECORD_TYPE= tk.RECORD_TYPE and instl.DOCUMENT_YEAR= tk.DOCUMENT_YEAR and instl.ISSUE_COUNT= tk.ISSUE_COUNT and instl.ENDORSEMENT_NO= tk.ENDORSEMENT_NO and instl.APPLICATION_ID = tk.APPLICATION_ID ");
                    // This query has no payment mode joins, so rows are not dropped for lacking a
                    // payment mode setup, unlike the detail query.
                    sbSelectAgentsAll.Append(@" Inner join AM_AGENT_T  AMT on tk.PRODUCER_CODE = AMT.AGENT_ID and tk.org_id = amt.org_id");

                    // Same base filter as the other two queries.
                    sbSelectAgentsAll.Append(@"  where " + DBSyntax.NVL + @"(instl.POSTING_TAG,'N') ='Y' AND tk.org_id = '" + EscapeSql(Convert.ToString(model.OrgId)) + @"' and tk.Document_Type='P' and tk.RECORD_TYPE = 'O' ");


                    if (!(string.IsNullOrEmpty(model.DateFrom)) && !(string.IsNullOrEmpty(model.ToDate)))
                    {
                        sbSelectAgentsAll.Append(@" AND instl.POST_DATE between '" + EscapeSql(model.DateFrom) + @"' AND '" + EscapeSql(model.ToDate) + @"'");
                    }

                    // Same agent rule as the detail query. The ORG_ID check is not repeated,
                    // because the base filter already restricts tk.org_id and the agent join
                    // matches on org_id.
                    if (!string.IsNullOrEmpty(model.Agent) && model.Agent != "ALL" && model.Agent != "AGS")
                    {
                        sbSelectAgentsAll.Append(@" AND AMT.AGENT_ID = '" + EscapeSql(model.Agent) + @"'");
                    }

                    if (!string.IsNullOrEmpty(model.Participant))
                    {
                        sbSelectAgentsAll.Append(@" AND cs.CLIENT_CODE = '" + EscapeSql(model.Participant) + @"'");
                    }

                    if (!string.IsNullOrEmpty(model.policies))
                    {
                        sbSelectAgentsAll.Append(@" AND tk.GDH_DOC_REFERENCE_NO = '" + EscapeSql(model.policies) + @"'");
                    }
                    sbSelectAgentsAll.Append(@" AND tk.APPLICATION_ID = '" + EscapeSql(Convert.ToString(model.AppId)) + @"'");
                    sbSelectAgentsAll.Append(@" )   pivot( ");
                    sbSelectAgentsAll.Append(@"   sum(" + DBSyntax.NVL + @"(GROSS_CONTRIBUTION,0)) , sum(WAKALA_AMOUNT)  as WF, SUM(SPDT) SP  ");

                    // Pivots by posting month like the other queries, with no ORDER BY, since the
                    // rows are regrouped in memory.
                    sbSelectAgentsAll.Append(@"  FOR (ISSUE_MONTH) IN (    1 AS January,     2 AS February,     3 AS March,     4 AS April,     5 AS May,     6 AS June,     7 AS July,     8 AS August,     9 AS September,    10 AS October,    11 AS November,    12 AS December)) ");

                    // Rows are split by every non-aggregated subquery column, so one agent can
                    // span many rows; the grouping below folds them into one row per CHANNEL.
                    DataTable dtnotAllAgent = DB.ExecuteQuery(sbSelectAgentsAll.ToString());
                    dtnotAllAgent.TableName = "Channel";
                    DataTable dtaggr = new DataTable();
                    // Guards CopyToDataTable, which throws on an empty sequence. With no rows,
                    // dtaggr stays an empty table without columns but is still named and added.
                    if (dtnotAllAgent.Rows.Count > 0)
                    {
                        dtaggr = (from r in dtnotAllAgent.AsEnumerable()
                                  group r by r.Field<string>("CHANNEL") into g
                                  select CreateAccumulatedRow(dtnotAllAgent, g)).CopyToDataTable();
                        //Inner functions
                        DataRow CreateAccumulatedRow(DataTable dt, IGrouping<string, DataRow> g)
                        {
                            // This third local function exists only in this block. It fills
                            // CHANNEL, the monthly amounts and SPDISCOUNT only, so PARTICIPANTNAME
                            // and POLICYNO keep NewRow's defaults.
                            var accRow = dt.NewRow();
                            accRow["CHANNEL"] = g.Key;
                            // Per-agent total for the month: rows of one agent with JANUARY 100, 0
                            // and 40 give 140.
                            accRow["JANUARY"] = g.Sum(r => r.Field<decimal?>("JANUARY"));
                            accRow["JANUARY_WF"] = g.Sum(r => r.Field<decimal?>("JANUARY_WF"));
                            accRow["FEBRUARY"] = g.Sum(r => r.Field<decimal?>("FEBRUARY"));
                            accRow["FEBRUARY_WF"] = g.Sum(r => r.Field<decimal?>("FEBRUARY_WF"));
                            accRow["MARCH"] = g.Sum(r => r.Field<decimal?>("MARCH"));
                            accRow["MARCH_WF"] = g.Sum(r => r.Field<decimal?>("MARCH_WF"));
                            accRow["APRIL"] = g.Sum(r => r.Field<decimal?>("APRIL"));
                            accRow["APRIL_WF"] = g.Sum(r => r.Field<decimal?>("APRIL_WF"));
                            accRow["MAY"] = g.Sum(r => r.Field<decimal?>("MAY"));
                            accRow["MAY_WF"] = g.Sum(r => r.Field<decimal?>("MAY_WF"));
                            accRow["JUNE"] = g.Sum(r => r.Field<decimal?>("JUNE"));
                            accRow["JUNE_WF"] = g.Sum(r => r.Field<decimal?>("JUNE_WF"));
                            accRow["JULY"] = g.Sum(r => r.Field<decimal?>("JULY"));
                            accRow["JULY_WF"] = g.Sum(r => r.Field<decimal?>("JULY_WF"));
                            accRow["AUGUST"] = g.Sum(r => r.Field<decimal?>("AUGUST"));
                            accRow["AUGUST_WF"] = g.Sum(r => r.Field<decimal?>("AUGUST_WF"));
                            accRow["SEPTEMBER"] = g.Sum(r => r.Field<decimal?>("SEPTEMBER"));
                            accRow["SEPTEMBER_WF"] = g.Sum(r => r.Field<decimal?>("SEPTEMBER_WF"));
                            accRow["OCTOBER"] = g.Sum(r => r.Field<decimal?>("OCTOBER"));
                            accRow["OCTOBER_WF"] = g.Sum(r => r.Field<decimal?>("OCTOBER_WF"));
                            accRow["NOVEMBER"] = g.Sum(r => r.Field<decimal?>("NOVEMBER"));
                            accRow["NOVEMBER_WF"] = g.Sum(r => r.Field<decimal?>("NOVEMBER_WF"));
                            accRow["DECEMBER"] = g.Sum(r => r.Field<decimal?>("DECEMBER"));
                            accRow["DECEMBER_WF"] = g.Sum(r => r.Field<decimal?>("DECEMBER_WF"));
                            // SPDISCOUNT, already the twelve-month sum for each pivot row, is
                            // summed again across the agent's rows.
                            accRow["SPDISCOUNT"] = g.Sum(r => r.Field<decimal?>("SPDISCOUNT"));
                            return accRow;
                        }
                    }
                    // Given its own name so it does not clash with the detail table; the name is
                    // set even when the table is empty.
                    dtaggr.TableName = "AgentDataNotAll";

                    // Added after the detail table, so it is the second table in the DataSet.
                    ds.Tables.Add(dtaggr);
                }
            }

            // Every path yields two tables except agent "ALL", which gets only the detail table.
            return ds;
        }

    }
}
