/*
 * Lists covered members with their contributions and benefits for an organisation, optionally
 * narrowed to one business unit. OrgId and BranchCode arrive in a posted form and are quoted into
 * an Oracle SELECT built with old-style (+) outer joins. The result is bound to ReportViewer1 as
 * DataSet1 with a Branch parameter. GetDataSet runs the query through DB.ExecuteQuery and clears
 * the viewer's sources, so Page_Load calls it before adding the new one.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using NameTable = System.Xml.NameTable;
using ReportDataSource = Microsoft.Reporting.WebForms.ReportDataSource;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
namespace FenleRex.WelneLix.Reports.ListOfCMContribution
{
    public partial class ListOfCmViewer : System.Web.UI.Page
    {
        /// <summary>
        /// DataSetName must match the RDLC dataset, here DataSet1. DataTableName only labels the
        /// DataTable.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dt = DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            dt.AcceptChanges();
            ReportDataSource rds = new ReportDataSource();
            ReportViewer1.LocalReport.DataSources.Clear();

            rds.Name = DataSetName;
            rds.Value = dt;
            return rds;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The query runs only on the first request, not on postbacks.
            if (!this.Page.IsPostBack)
            {
                // Both fields must be present in the posted form. Request.Form yields null for a
                // missing key, and ToString then throws.
                var orgId = Request.Form["OrgId"].ToString();
                var branch = Request.Form["BranchCode"].ToString();


                #region query

                // Gender maps 'M' to Male and every other value, null included, to Female. The
                // birth date is returned as text in the DateFormats.DD_MON_YYYY_DASH format.
                string getproposaldetails = " select GDH_DOC_REFERENCE_NO MASTER_REF_NO," +
                " Case a.GENDER when 'M' then 'Male' else 'Female' end GENDERDESC, " +
" CNIC, CNIC_NO, ITEM_NO, FIRST_NAME, PERSONAL_ID, to_char( DATE_OF_BIRTH, '" +
                 DateFormats.DD_MON_YYYY_DASH + "') DATE_OF_BIRTH, AGE, d.CATEGORY_DESC , g.RELATION_DESC, ";

                // NVL turns a missing sum insured or FCL into 0. Basic and gross contribution come
                // from the item row a. The second GROSS_CONTRIBUTION and LOADING_PERCENT come from
                // the benefit row i.
                getproposaldetails = getproposaldetails +
             "  a.BASIC_CONTRIBUTION, a.GROSS_CONTRIBUTION, " + DBSyntax.NVL + "(a.SUM_INSURED,0) SUM_INSURED, " + DBSyntax.NVL +
"(a.FCL,0) FCL,  i.GROSS_CONTRIBUTION, i.LOADING_PERCENT , j.BENEFIT_DESC  ";
                // The tables are listed with commas, and every join condition lives in the WHERE
                // clause below.
                getproposaldetails += " from GLAS_DOC_INSURED_ITEMS_T a, GLAS_CLIENT_DESIGNATION_T b, GLAS_CLIENT_BUS_UNIT_T c, GLAS_CLIENT_CATEGORY_T d, " +
"  TK_DOC_HEADER_T e, GHAS_DOC_PLANS_T f, GLAS_RELATION_SETUP_T g ,  GLAS_DOC_BENEFIT_T i, GLAS_BENEFIT_SETUP_T j";

                // a meets e and i on the same twelve document-key columns. i carries no item key,
                // so each insured item repeats once per benefit row of its document. Columns
                // marked (+) are outer joins, so a missing designation, business unit, plan or
                // relation does not drop the row. Category d and benefit setup j are inner joins,
                // so an item without a matching category, or a benefit without setup, drops out.
                getproposaldetails += " WHERE  " +
                                      " a.ORG_ID = e.ORG_ID  " +
                                      " and a.BRANCH_ID = e.BRANCH_ID  " +
                                      " and a.PRODUCT_CODE = e.PRODUCT_CODE  " +
                                      " and a.SUB_PRODUCT_CODE = e.SUB_PRODUCT_CODE  " +
                                      " and a.TAKAFUL_TYPE =e.TAKAFUL_TYPE  " +
                                      " and a.DOCUMENT_TYPE = e.DOCUMENT_TYPE  " +
                                      " and a.DOCUMENT_NO = e.DOCUMENT_NO  " +
                                      " and a.RECORD_TYPE = e.RECORD_TYPE  " +
                                      " and a.DOCUMENT_YEAR = e.DOCUMENT_YEAR " +
                                      " AND a.ENDORSEMENT_NO = e.ENDORSEMENT_NO\t " +
                                      " AND a.ISSUE_COUNT = e.ISSUE_COUNT  " +
                                      " AND a.APPLICATION_ID = e.APPLICATION_ID and " +

                                      " a.ORG_ID = i.ORG_ID  " +
                                      " and a.BRANCH_ID = i.BRANCH_ID  " +
                                      " and a.PRODUCT_CODE = i.PRODUCT_CODE  " +
                                      " and a.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE  " +
                                      " and a.TAKAFUL_TYPE =i.TAKAFUL_TYPE  " +
                                      " and a.DOCUMENT_TYPE = i.DOCUMENT_TYPE  " +
                                      " and a.DOCUMENT_NO = i.DOCUMENT_NO  " +
                                      " and a.RECORD_TYPE = i.RECORD_TYPE  " +
                                      " and a.DOCUMENT_YEAR = i.DOCUMENT_YEAR " +
                                      " AND a.ENDORSEMENT_NO = i.ENDORSEMENT_NO\t " +
                                      " AND a.ISSUE_COUNT = i.ISSUE_COUNT  " +
                                      " AND a.APPLICATION_ID = i.APPLICATION_ID and " +


                                      " b.DESIGNATION_CODE (+) = a.DESIGNATION_CODE  and   b.org_id (+) = a.org_id and b.CLIENT_CODE (+)= e.PPS_PARTY_CODE" +
                                      " and e.PPS_PARTY_CODE = d.CLIENT_CODE and e.Org_id = d.org_id and a.CATEGORY_CODE = d.CATEGORY_CODE " +
                                      " AND f.PLAN_CODE (+)= a.PLAN_CODE AND f.ORG_ID (+)=a.ORG_ID " +
                                      " AND g.RELATION_CODE (+)= a.RELATION_CODE AND G.ORG_ID (+)=a.ORG_ID " +
                                      " AND  c.org_id (+)= a.org_id  and  c.BUS_UNIT_CODE (+) = a.ITEM_BRANCH_ID AND c.CLIENT_CODE (+) = e.PPS_PARTY_CODE " +
                                      " and i.Org_id = j.Org_id  and i.BENEFIT_CODE = j.BENEFIT_CODE ";
                // Quotes are doubled inline, so a value such as a'b stays one literal.
                getproposaldetails += " and a.ORG_ID = '" + orgId.Replace("'", "''") + "'";
                // The value 'All' or an empty value lists every unit. Any other value is matched
                // against the business unit description, not a code. Because that test is on the
                // outer-joined c, items with no unit drop out once a branch is chosen.
                if (branch != "All" && branch != "")
                {
                    getproposaldetails = getproposaldetails + " and c.BUS_UNIT_DESC ='" + branch.Replace("'", "''") + "'";
                }
                // Oracle accepts the select-list alias MASTER_REF_NO here.
                getproposaldetails += " ORDER BY MASTER_REF_NO  ";

                ReportDataSource proposaldtQtyFullReport = GetDataSet(getproposaldetails, "DataSet1", "PremiumXS");
                ReportParameter[] param = new ReportParameter[1];
                // The report receives the raw posted branch, so a full listing shows 'All'.
                param[0] = new ReportParameter("Branch", branch);

                #endregion


                this.ReportViewer1.Visible = true;

                ReportViewer1.LocalReport.Refresh();
                // The path is resolved relative to this page's folder.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("ListofCMContribution.rdlc");
                ReportViewer1.LocalReport.DataSources.Add(proposaldtQtyFullReport);
                ReportViewer1.LocalReport.SetParameters(param);
                // DisplayName is the name the viewer shows for the report, such as the default
                // file name on export.
                ReportViewer1.LocalReport.DisplayName = "ListofCMContribution";
            }
        }
    }
}
