/*
 * Builds a commission report once per page visit, on the first request and not on postbacks. It
 * reads the organisation, policy filter and date range from posted form fields and assembles one
 * SQL string. That query pivots commission rates per policy and joins policy, agent, installment,
 * client and setup tables. GetDataTable runs it, and the rows are then merged in memory to one row
 * per policy. The result is bound as "CommissionDS" to the ReportViewer declared in the designer
 * partial, which renders CommissionReport.rdlc.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using ReportParameter = Microsoft.Reporting.WebForms.ReportParameter;

namespace FenleRex.WelneLix.Reports.Commission
{
    public partial class CommissionReport : Page
    {
        /// <summary>
        /// Runs the SQL through DB.ExecuteQuery and calls AcceptChanges, so every returned row is
        /// in the Unchanged state before the table is handed back.
        /// </summary>
        public DataTable GetDataTable(string query)
        {
            DataTable dtb = DB.ExecuteQuery(query);
            dtb.AcceptChanges();
            return dtb;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; null is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
          
            // The report is built only on the initial GET; postbacks keep the viewer's existing
            // state and skip the query entirely.
            if (!Page.IsPostBack) {
                //Declare variables
                string OrgId = Request.Form["OrgId"];
                // Only "New" or "Renew" narrow the query by issue count; any other value,
                // including a missing field, leaves both kinds of business in.
                string Policy = Request.Form["Policy"];
                string Agent = Request.Form["Agent"];
                // DateFrom and DateTo are placed as quoted text against trunc(a.GDH_COMM_DATE), so
                // their text must be in a form the database accepts for that comparison.
                string DateFrom = Request.Form["DateFrom"];
                string DateTo = Request.Form["DateTo"];
                

                // The CommmissionTab CTE pivots rate rows of type 'C' and 'O' into PRIMARY and
                // OVERRIDING columns per policy, with NVL turning absent types into 0. The inner
                // join to it drops policies with no commission rows. The WHERE also requires a
                // primary contact person and installments whose POSTING_TAG is 'Y'.
                string _cmd = @"
                                WITH CommmissionTab (Master_ref_No,org_id,PRIMARY_COMMISION,OVERIDING_COMMISION ) as ( 
                                select MASTER_REF_nO, orG_ID,  " + DBSyntax.NVL + "(pRIMARY,0) pRIMARY, " + DBSyntax.NVL + @"(Overriding ,0) Overriding
                                    FROM ( SELECT a.MASTER_REF_nO,a.org_id,COMMISSION_RATE, COMMISION_TYPE    FROM TK_DOC_HEADER_T a     
                                          LEFT outer join GLAS_DOC_AGENT_T gda on gda.org_id = a.org_id and gda.PRODUCT_CODE = a.PRODUCT_CODE and a.BRANCH_ID  = gda.BRANCH_ID and gda.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE 
                                        and gda.TAKAFUL_TYPE = a.TAKAFUL_TYPE and gda.DOCUMENT_TYPE = a.DOCUMENT_TYPE and gda.DOCUMENT_NO = a.DOCUMENT_NO and gda.RECORD_TYPE = a.RECORD_TYPE and gda.DOCUMENT_YEAR= a.DOCUMENT_YEAR AND  gdA.ENDORSEMENT_NO = 0
                                        and gda.ISSUE_COUNT = a.ISSUE_COUNT and gda.ENDORSEMENT_NO = a.ENDORSEMENT_NO and gda.APPLICATION_ID = a.APPLICATION_ID
   
                                )
                                   PIVOT
                                 (
                                    SUM(COMMISSION_RATE)
        
                                    FOR COMMISION_TYPE IN ( 
                                        'C' Primary,
                                        'O' Overriding
                                        )
                                )
   
   
                            )




select distinct  ROW_NUMBER() OVER (ORDER BY A.GDH_COMM_DATE, a.MASTER_REF_NO) SrNo , MAX(GPS.DESCRIPTION) LOB,  nod4.DESCRIPTION PAYMENT_MODE, 
                                case when  MAX(a.ISSUE_COUNT) =1 then 'New Business' else 'Renewal' end BUSINESS_TYPE,
                                MAX(BUS_UNIT_DESC), MAX(cs.CLIENT_DESC) ContactPerson, AGENT_ID AGENT_CODE, AGENT_NAME , 
                                " + DBSyntax.NVL + @"(SUM(instl.RECEIVED_AMOUNT),0) RECEIVED_CONTRIBUTION, 
                                nob3.Description RiskCategorization, to_char(GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') END_DATE," +
                                " to_CHAR(GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') START_DATE, to_char(GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') FirstStartDate,
				                0 PREVIOUS_BALANCE, 
                                sum(instl.GROSS_CONTRIBUTION)     BILLED_CONTRIBUTION, 
                                ct.CONTACT_NAME , a.MASTER_REF_NO POLICY , cs.CLIENT_DESC PARTICIPANT_NAME ,
                                OVERIDING_COMMISION OVERIDING_COMMISION, PRIMARY_COMMISION PRIMARY_COMMISION
                FROM TK_DOC_HEADER_T a 
	            INNER JOIN AM_AGENT_T agt ON (agt.ORG_ID = a.ORG_ID AND agt.AGENT_ID = a.PRODUCER_CODE) 
                Inner join CommmissionTab gda on a.org_id = gda.org_id  and a.Master_ref_no = gda.Master_ref_No
                Left outer join  GLAS_SUB_PRODUCT_SETUP_T gps on gps.org_id = a.org_id and gps.MAIN_PRODUCT_CODE= a.PRODUCT_CODE  and gps.SUB_PRODUCT_CODE =a.SUB_PRODUCT_CODE
                left outer join  GLAS_DOC_INSTALLMENTS_T instl on instl.ORG_ID = a.ORG_ID AND instl.BRANCH_ID= a.BRANCH_ID and instl.PRODUCT_CODE = a.PRODUCT_CODE and instl.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE 
                and instl.TAKAFUL_TYPE= a.TAKAFUL_TYPE and instl.DOCUMENT_TYPE = a.DOCUMENT_TYPE and instl.DOCUMENT_NO = a.DOCUMENT_NO and instl.RECORD_TYPE= a.RECORD_TYPE and instl.DOCUMENT_YEAR= a.DOCUMENT_YEAR 
                and instl.ISSUE_COUNT= a.ISSUE_COUNT and instl.ENDORSEMENT_NO= a.ENDORSEMENT_NO and instl.APPLICATION_ID = a.APPLICATION_ID
                LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)  
             
            	LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM
				GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f
				where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID AND f.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"'
				and e.SETUP_NAME='OCCUPATIONAL CLASS' ) nob3 ON (nob3.ORG_ID = a.org_id  AND nob3.ABBREVIATION = a.OCCUPATIONAL_CLASS)   

            	LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM
				GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f
				where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID AND f.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"'
				and e.SETUP_NAME='PAYMENT MODE' ) nod4 ON (nod4.ORG_ID = a.org_id  AND nod4.ABBREVIATION = a.PAYMENT_MODE)   
                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T cs on A.PPS_PARTY_CODE = cs.CLIENT_CODE and a.org_id = cs.org_id
                LEFT OUTER JOIN  GLAS_CLIENT_BUS_UNIT_T BU on  BU.ORG_ID=A.ORG_ID and BU.CLIENT_CODE =cs.CLIENT_CODE 
                lEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T CT on  CT.ORG_ID=cs.ORG_ID and CT.CLIENT_CODE =cs.CLIENT_CODE and ct.BUS_UNIT_CODE = Bu.BUS_UNIT_CODE and ct.CONTACT_TYPE = 'P' and ct.CATEGORY = 'P'  
                LEFT OUTER JOIN  ENTITY_ADDRESS_T EA on  EA.ORG_ID=ct.ORG_ID and EA.ENTITY_CODE =BU.BUS_UNIT_CODE and ENTITY_TYPE='CLTBR' 
                LEFT OUTER JOIN  GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID  AND t.application_id = a.application_id and t.ALTERATION_TYPE=a.ALTERATION_TYPE)   
                LEFT OUTER JOIN COUNTRY_CITY_T CCT on EA.COUNTRY_CODE = cct.COUNTRY_CODE AND EA.STATE_CODE = CCT.STATE_CODE AND EA.CITY_CODE = CCT.CITY_CODE
                where a.org_id='" + EscapeSqlLiteral(OrgId) + @"' and a.document_type='P'  and ct.CONTACT_TYPE = 'P' and ct.CATEGORY = 'P'      and a.record_type ='O' and " + DBSyntax.NVL + @"(instl.POSTING_TAG,'N') = 'Y'
                AND  trunc(a.GDH_COMM_DATE) between '" + EscapeSqlLiteral(DateFrom) + @"' AND '" + EscapeSqlLiteral(DateTo) + @"'";
                // These filters are appended before the GROUP BY text, so they must stay ahead of
                // it. ISSUE_COUNT 1 is the same test the SELECT uses to label 'New Business'.
                if (Policy == "New")
                {
                    _cmd += " And a.ISSUE_COUNT =1";
                } else if (Policy == "Renew") {
                    _cmd += " And a.ISSUE_COUNT >1";
                }
                 
              // Every non-aggregated SELECT column has to appear in this list; adding a plain
              // column to the SELECT needs a matching entry here.
              _cmd += @" GROUP BY   AGENT_NAME ,AGENT_ID,                 GDH_EXPIRY_DATE , GDH_COMM_DATE,nod4.description,";
                _cmd += @" ct.CONTACT_NAME, a.MASTER_REF_NO,  cs.CLIENT_DESC, nob3.description ,  a.GDH_COMM_DATE, A.GDH_EXPIRY_DATE, OVERIDING_COMMISION, PRIMARY_COMMISION ";
                _cmd += " ORDER BY A.MASTER_REF_NO";
                DataTable dt = GetDataTable(_cmd);
               // Names the raw table; the rows are still at contact and installment level, so one
               // policy can appear several times.
               dt.TableName = "Participant";
                // The data source starts out pointing at the raw table and keeps it when nothing
                // is found. Its name must match the dataset name inside the .rdlc.
                ReportDataSource RDS = new ReportDataSource();
                ReportViewer1.LocalReport.DataSources.Clear();
                RDS.Name = "CommissionDS";
                RDS.Value = dt;
                // CopyToDataTable throws on an empty sequence, so the merge runs only when the
                // query returned rows.
                if (dt.Rows.Count > 0) {
                    // Groups by POLICY to fold the repeated rows into one. Money is summed for
                    // BILLED_CONTRIBUTION, and the other fields take the group maximum; for
                    // example two rows billing 100 and 50 give 150.
                    DataTable dataSource = dt.AsEnumerable()
    .GroupBy(r => r.Field<string>("POLICY"))
    .Select(g =>
    {
        // NewRow uses dt's schema but does not add the row to dt; CopyToDataTable later copies
        // these detached rows into a fresh table. Columns not set here, such as CONTACT_NAME or
        // PREVIOUS_BALANCE, stay DBNull.
        var row = dt.NewRow();

        row["POLICY"] = g.Key;
        // SrNo keeps the largest ROW_NUMBER within the policy, so numbering can have gaps after
        // merging.
        row["SrNo"] = g.Max(r => r.Field<decimal?>("SrNo"));
        row["BILLED_CONTRIBUTION"] = g.Sum(r => r.Field<decimal?>("BILLED_CONTRIBUTION"));
        row["AGENT_CODE"] = g.Max(r => r.Field<decimal?>("AGENT_CODE"));
        row["PARTICIPANT_NAME"] = g.Max(r => r.Field<string>("PARTICIPANT_NAME"));
        row["PAYMENT_MODE"] = g.Max(r => r.Field<string>("PAYMENT_MODE"));
        row["LOB"] = g.Max(r => r.Field<string>("LOB"));
        row["BUSINESS_TYPE"] = g.Max(r => r.Field<string>("BUSINESS_TYPE"));
        row["BUSINESS_TYPE"] = g.Max(r => r.Field<string>("BUSINESS_TYPE"));
        // Missing received amounts count as 0, and the group takes the largest value rather than a
        // total; rows of 200 and 200 give 200.
        row["RECEIVED_CONTRIBUTION"] = g.Max(r => r.Field<decimal?>("RECEIVED_CONTRIBUTION") ?? 0m);
        row["PRIMARY_COMMISION"] = g.Max(r => r.Field<decimal?>("PRIMARY_COMMISION"));
        row["OVERIDING_COMMISION"] = g.Max(r => r.Field<decimal?>("OVERIDING_COMMISION"));
        // The names are upper-cased before lookup, both when reading the grouped rows and when
        // writing the new row.
        row["ContactPerson".ToUpper()] = g.Max(r => r.Field<string>("ContactPerson".ToUpper()));
        row["AGENT_CODE".ToUpper()] = g.Max(r => r.Field<decimal?>("AGENT_CODE".ToUpper()));
        row["AGENT_NAME".ToUpper()] = g.Max(r => r.Field<string>("AGENT_NAME".ToUpper()));
        // Dates arrive as formatted text, so Max compares them as strings, not as dates.
        row["START_DATE".ToUpper()] = g.Max(r => r.Field<string>("START_DATE".ToUpper()));
        row["END_DATE".ToUpper()] = g.Max(r => r.Field<string>("END_DATE".ToUpper()));

        row["RiskCategorization".ToUpper()] = g.Max(r => r.Field<string>("RiskCategorization".ToUpper()));
        return row;
    })
    .CopyToDataTable();



                    // Swaps in the merged one-row-per-policy table; the name is set again with the
                    // same value.
                    RDS.Value = dataSource;
                    RDS.Name = "CommissionDS";
                }
                
                ReportViewer1.Visible = true;
                // Refresh is called before the report path and data source are assigned; the
                // binding below is what the viewer renders.
                this.ReportViewer1.LocalReport.Refresh();

                // Resolves the .rdlc file relative to this page's folder on the server.
                ReportViewer1.LocalReport.ReportPath =  Server.MapPath("CommissionReport.rdlc");

                // The source list was cleared earlier, so this is the report's only data source.
                ReportViewer1.LocalReport.DataSources.Add(RDS);

                    // DisplayName sets the report's title in the viewer and the default name for
                    // exported files.
                    ReportViewer1.LocalReport.DisplayName = "Commission";
            }
        }
    }
}
