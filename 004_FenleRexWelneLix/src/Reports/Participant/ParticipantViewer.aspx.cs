/*
 * Builds the participant list report: on first load, ParticipantViewer reads an organisation id
 * and a date range posted from a form and runs two queries. The first returns policy header,
 * contact, address and contribution rows. The second returns insured-item counts per scheme and
 * endorsement. The first result is collapsed in memory to one row per SchemeId, and each row takes
 * its NoOFLives value from the first matching count row. The table is then bound as DataSet1 to
 * the local ParticipantList.rdlc report.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using System.Data;

using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.Participant
{
    public class ParticipantParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }

    public class ParticipantViewer : System.Web.UI.Page
    {
        /// <summary>
        /// Control fields whose names match the control IDs in the page markup, so ASP.NET wires
        /// them to the rendered form, script manager and report viewer.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        /// <summary>
        /// Runs the SQL through DB.ExecuteQuery, then calls AcceptChanges so every returned row is
        /// marked Unchanged before the page reshapes it.
        /// </summary>
        public DataTable GetDataTable(string query)
        {
            DataTable dataTable = DB.ExecuteQuery(query);
            dataTable.AcceptChanges();
            return dataTable;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request; on postbacks the viewer keeps the
            // state it already has.
            if (!Page.IsPostBack)
            {
                string orgId = Request.Form["OrgId"]; // get the value of the parameter from the post data
                string policyNo = Request.Form["Policy"];
                string agentCode = Request.Form["Agent"];

                string dtFrom = Request.Form["DateFrom"];
                string dtTo = Request.Form["DateTo"];

                // TryParse leaves orgIdNumber at 0 when OrgId is missing or is not a whole number,
                // so both queries then filter on org_id=0. Only the parsed number, never the raw
                // text, goes into the SQL.
                long orgIdNumber;
                long.TryParse(orgId, out orgIdNumber);
                // Null dates become empty strings and each single quote is doubled, because these
                // values are placed inside quoted SQL literals in the date filter below.
                string safeDtFrom = (dtFrom ?? string.Empty).Replace("'", "''");
                string safeDtTo = (dtTo ?? string.Empty).Replace("'", "''");

                // Contact, address and phone columns go through MAX because they are not in the
                // GROUP BY. Policy_status is 'Active' while the database's current date is before
                // GDH_EXPIRY_DATE and 'Lapsed' otherwise. SrNo is always the constant 0.
                string sql = @"select distinct 0 SrNo, a.endorsement_no,  case when " + DBSyntax.GetSysdateSyntax() + @" < GDH_EXPIRY_DATE then 'Active' else 'Lapsed' end Policy_status,a.alteration_type,  nod4.description ,  MAX(EA.ADDRESS1) || ' ' || MAX(EA.ADDRESS2) Address, MAX(CCT.city_nAME) CITY, MAX(CONTACT_NAME) ContactPerson, AGENT_ID AgentCode, AGENT_NAME AgentName, 
                MAX(ct.EMAIL) EmailAddress,MAX( MOBILE_NO) CellNumber, MAX(LANDLINE_NO) TelNumber, nob3.Description RiskCategorization, MAX(EA.ZIP_CODE) PostalCode, MAX(FAX1) FaxNumber,  to_char(GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') PolEndDate, to_CHAR(GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') PolStartDate, to_char(GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') FirstStartDate,
				 
              to_number(" + DBSyntax.NVL + @"(instl.GROSS_CONTRIBUTION, 0)) GrossContribution, 
      ct.CONTACT_NAME , a.MASTER_REF_NO SchemeId , cs.CLIENT_DESC ParticipantName 
                FROM TK_DOC_HEADER_T a 
	            INNER JOIN AM_AGENT_T agt ON (agt.ORG_ID = a.ORG_ID AND agt.AGENT_ID = a.PRODUCER_CODE)
                left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and
            	a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type
            	and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
                left outer join  GLAS_DOC_INSTALLMENTS_T instl on instl.ORG_ID = a.ORG_ID AND instl.BRANCH_ID= a.BRANCH_ID and instl.PRODUCT_CODE = a.PRODUCT_CODE and instl.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE 
                and instl.TAKAFUL_TYPE= a.TAKAFUL_TYPE and instl.DOCUMENT_TYPE = a.DOCUMENT_TYPE and instl.DOCUMENT_NO = a.DOCUMENT_NO and instl.RECORD_TYPE= a.RECORD_TYPE and instl.DOCUMENT_YEAR= a.DOCUMENT_YEAR 
                and instl.ISSUE_COUNT= a.ISSUE_COUNT and instl.ENDORSEMENT_NO= a.ENDORSEMENT_NO and instl.APPLICATION_ID = a.APPLICATION_ID
                LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)  
             
            	LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM
				GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f
				where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID AND f.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + @"'
				and e.SETUP_NAME='OCCUPATIONAL CLASS' ) nob3 ON (nob3.ORG_ID = a.org_id  AND nob3.ABBREVIATION = a.OCCUPATIONAL_CLASS)   

            	LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM
				GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f
				where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID AND f.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + @"'
				and e.SETUP_NAME='PAYMENT MODE' ) nod4 ON (nod4.ORG_ID = a.org_id  AND nod4.ABBREVIATION = a.PAYMENT_MODE)   
                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T cs on A.PPS_PARTY_CODE = cs.CLIENT_CODE and a.org_id = cs.org_id
                LEFT OUTER JOIN  GLAS_CLIENT_BUS_UNIT_T BU on  BU.ORG_ID=A.ORG_ID and BU.CLIENT_CODE =cs.CLIENT_CODE 
                lEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T CT on  CT.ORG_ID=cs.ORG_ID and CT.CLIENT_CODE =cs.CLIENT_CODE and ct.BUS_UNIT_CODE = Bu.BUS_UNIT_CODE and ct.CONTACT_TYPE = 'P' and ct.CATEGORY = 'P'  
                LEFT OUTER JOIN  ENTITY_ADDRESS_T EA on  EA.ORG_ID=ct.ORG_ID and EA.ENTITY_CODE =BU.BUS_UNIT_CODE and ENTITY_TYPE='CLTBR' 
                LEFT OUTER JOIN  GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID  AND t.application_id = a.application_id and t.ALTERATION_TYPE=a.ALTERATION_TYPE)

                LEFT OUTER JOIN COUNTRY_CITY_T CCT on EA.COUNTRY_CODE = cct.COUNTRY_CODE AND EA.STATE_CODE = CCT.STATE_CODE AND EA.CITY_CODE = CCT.CITY_CODE";

                // Repeating the contact type and category tests in the WHERE clause drops header
                // rows that have no matching contact person, even though CT is left-joined.
                sql = sql + @"  where a.org_id=" + orgIdNumber + @" and a.document_type='P'    and ct.CONTACT_TYPE = 'P' and ct.CATEGORY = 'P'  and a.record_type ='O' and a.application_id =11";

                // BETWEEN includes both ends of the range. Requiring a non-null POST_DATE also
                // drops headers that have no installment row.
                sql += @" AND trunc(a.GDH_COMM_DATE) between '" + safeDtFrom + "' AND '" + safeDtTo + @"' and instl.POST_DATE is not null   ";

                // The explicit IS NULL test is needed because a null ALTERATION_TYPE makes the !=
                // comparison unknown, which would otherwise filter those rows out.
                sql += @"and (a.ALTERATION_TYPE !='ALT_NF' or a.ALTERATION_TYPE is null) GROUP BY  I.Item_Status, i.item_no,  AGENT_NAME ,AGENT_ID, a.alteration_type,             GDH_EXPIRY_DATE , GDH_COMM_DATE,nod4.description,";

                // Grouping by item status and item number can return several rows per scheme. The
                // C# grouping below merges them. The ORDER BY fixes the order in which schemes
                // first appear.
                sql += @" ct.CONTACT_NAME, a.MASTER_REF_NO,  cs.CLIENT_DESC, I.ITEM_STATUS, nob3.description , a.endorsement_no, a.GDH_COMM_DATE, A.GDH_EXPIRY_DATE  , instl.GROSS_CONTRIBUTION          ORDER BY a.MASTER_REF_NO";


                DataTable dt = GetDataTable(sql);
                // The table name is only a label here; the report binding below uses the data
                // source name instead.
                dt.TableName = "Participant";

                ReportDataSource ds = new ReportDataSource();
                ReportViewer1.LocalReport.DataSources.Clear();
                // The name must match the dataset name declared in the report definition, or the
                // report cannot find its data.
                ds.Name = "DataSet1";




                // The CTE counts insured items per scheme, endorsement and record type for record
                // types 'P' and 'O'. Its column list renames the count to Item_No, and the outer
                // select renames it back to NoOFLives. Each scheme's rows are ordered by
                // endorsement number descending, then record type descending, and row_number
                // places every scheme's top row before any second row.
                string getLives = @"with  lIVEScte ( master_ref_no, Item_No, ENDORSEMENT_no, record_type)as (

select  e.master_ref_no, count (a.Item_No) NoOFLives,e.ENDORSEMENT_no, e.record_type
                        from GLAS_DOC_INSURED_ITEMS_T a ,TK_DOC_HEADER_T e
where a.org_id = " + orgIdNumber + @" and a.document_type = 'P'    and a.record_type='P' and a.application_id = 11 and a.ORG_ID = e.ORG_ID 
and a.BRANCH_ID = e.BRANCH_ID   and a.PRODUCT_CODE = e.PRODUCT_CODE   and a.SUB_PRODUCT_CODE = e.SUB_PRODUCT_CODE
and a.TAKAFUL_TYPE = e.TAKAFUL_TYPE   and a.DOCUMENT_TYPE = e.DOCUMENT_TYPE   and a.DOCUMENT_NO = e.DOCUMENT_NO   and a.RECORD_TYPE = e.RECORD_TYPE
and a.DOCUMENT_YEAR = e.DOCUMENT_YEAR  AND a.ENDORSEMENT_NO = e.ENDORSEMENT_NO    AND a.ISSUE_COUNT = e.ISSUE_COUNT
                AND a.APPLICATION_ID = e.APPLICATION_ID  group by  e.master_ref_no , e.ENDORSEMENT_no ,e.record_type
union 
select  e.master_ref_no, count (a.Item_No) NoOFLives,e.ENDORSEMENT_no, e.record_type
                        from GLAS_DOC_INSURED_ITEMS_T a ,TK_DOC_HEADER_T e
where a.org_id = " + orgIdNumber + @" and a.document_type = 'P'    and a.record_type='O' and a.application_id = 11 and a.ORG_ID = e.ORG_ID 
and a.BRANCH_ID = e.BRANCH_ID   and a.PRODUCT_CODE = e.PRODUCT_CODE   and a.SUB_PRODUCT_CODE = e.SUB_PRODUCT_CODE
and a.TAKAFUL_TYPE = e.TAKAFUL_TYPE   and a.DOCUMENT_TYPE = e.DOCUMENT_TYPE   and a.DOCUMENT_NO = e.DOCUMENT_NO   and a.RECORD_TYPE = e.RECORD_TYPE
and a.DOCUMENT_YEAR = e.DOCUMENT_YEAR  AND a.ENDORSEMENT_NO = e.ENDORSEMENT_NO    AND a.ISSUE_COUNT = e.ISSUE_COUNT
                AND a.APPLICATION_ID = e.APPLICATION_ID  group by  e.master_ref_no , e.ENDORSEMENT_no,e.record_type 



)

select master_ref_no, Item_No NoOFLives, ENDORSEMENT_no FROM lIVEScte
order by row_number() over (partition by master_ref_no order by ENDORSEMENT_no desc, record_type desc)  ";

                DataTable dtLives = GetDataTable(getLives);


                // CopyToDataTable throws on an empty sequence, so grouping runs only when the
                // query returned rows.
                if (dt.Rows.Count > 0)
                {

                    
                    // LINQ GroupBy keeps first-seen order, so schemes stay in MASTER_REF_NO order.
                    // The new rows come from dt.NewRow, so the copied table has all of dt's
                    // columns, and the ones not assigned below stay null.
                    DataTable dt_noOflives = dt
          .AsEnumerable()
          .GroupBy(r => r.Field<string>("SchemeId"))
          .Select(g =>

          {
              // Copy a DataRow instance with default structure - note that
              // it's a clone rather than a pure copy, so the new table will
              // contain the columns from the old one but will expect new
              // values to be supplied for them.
              var row = dt.NewRow();
              row["SchemeId"] = g.Key;
              row["SrNo"] = g.Max(r => r.Field<decimal?>("SrNo"));               
              // Sum skips nulls and gives 0 for an all-null group. For example, 120.50, null and
              // 80 give 200.50. The string and number columns below use Max instead, which returns
              // the largest non-null value, or null if there is none.
              row["GrossContribution"] = g.Sum(r => r.Field<decimal?>("GrossContribution"));
              row["ParticipantName"] = g.Max(r => r.Field<string>("ParticipantName"));
              
              row["Policy_status"] = g.Max(r => r.Field<string>("Policy_status"));
              
              row["PostalCode"] = g.Max(r => r.Field<string>("PostalCode"));
              row["City"] = g.Max(r => r.Field<string>("City"));
              // The upper-cased names match the column names the query returns. Lookups written in
              // mixed case, such as "SchemeId", still resolve because DataTable falls back to a
              // case-insensitive name match.
              row["Address".ToUpper()] = g.Max(r => r.Field<string>("Address".ToUpper()));
              row["ContactPerson".ToUpper()] = g.Max(r => r.Field<string>("ContactPerson".ToUpper()));
              row["AgentCode".ToUpper()] = g.Max(r => r.Field<decimal?>("AgentCode".ToUpper()));
              row["AgentName".ToUpper()] = g.Max(r => r.Field<string>("AgentName".ToUpper()));
              row["EmailAddress".ToUpper()] = g.Max(r => r.Field<string>("EmailAddress".ToUpper()));
              row["EmailAddress".ToUpper()] = g.Max(r => r.Field<string>("EmailAddress".ToUpper()));
              row["CellNumber".ToUpper()] = g.Max(r => r.Field<string>("CellNumber".ToUpper()));
              row["FaxNumber".ToUpper()] = g.Max(r => r.Field<string>("FaxNumber".ToUpper()));
              row["TelNumber".ToUpper()] = g.Max(r => r.Field<string>("TelNumber".ToUpper()));
              row["PolEndDate".ToUpper()] = g.Max(r => r.Field<string>("PolEndDate".ToUpper()));
              row["PolStartDate".ToUpper()] = g.Max(r => r.Field<string>("PolStartDate".ToUpper()));
              row["FirstStartDate".ToUpper()] = g.Max(r => r.Field<string>("FirstStartDate".ToUpper()));

              row["RiskCategorization".ToUpper()] = g.Max(r => r.Field<string>("RiskCategorization".ToUpper()));



              return row;
          })
          .CopyToDataTable<DataRow>();

                    // Grouping leaves each SchemeId exactly once, as the primary key requires. The
                    // added NoOFLives column is a string column and starts null in every row.
                    dt_noOflives.PrimaryKey = new DataColumn[] { dt_noOflives.Columns["SchemeId".ToUpper()] };
                    dt_noOflives.Columns.Add("NoOFLives");
                    dt_noOflives.AcceptChanges();


                    
                    // Count tracks the position of dr, so Rows[Count] below is the row being
                    // visited.
                    int Count = 0;
                    foreach (DataRow dr in dt_noOflives.Rows)
                    {
                        // Select with only a filter returns matches in the count table's row
                        // order, so matchingRow[0] is the scheme's first row in the lives query.
                        // For example, a scheme with endorsement 0 (record 'O') and endorsement 2
                        // (record 'P') gets the endorsement 2 count.
                        DataRow[] matchingRow = dtLives.Select("MASTER_REF_NO='" + dr["SchemeId"].ToString() + "'");

                        if (matchingRow.Length > 0)
                        {
                            // Schemes with no matching count row keep a null NoOFLives.
                            dt_noOflives.Rows[Count]["NoOFLives".ToUpper()] = matchingRow[0]["NoOFLives".ToUpper()].ToString();
                        }

                        Count++;

                    }

                    dt_noOflives.AcceptChanges();

                    ds.Value = dt_noOflives;
                }
                else
                {
                    // The empty result gets the same NoOFLives column as the grouped table, so the
                    // report receives one shape either way.
                    dt.Columns.Add("NoOFLives");
                    ds.Value = dt;
                }

                ReportViewer1.Visible = true;
                ReportViewer1.LocalReport.Refresh();
                // MapPath resolves the report file relative to this page's folder.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("ParticipantList.rdlc");          // report file

                ReportViewer1.LocalReport.DataSources.Add(ds);


                ReportViewer1.LocalReport.DisplayName = "ParticipantList";
            }
        }
    }
}
