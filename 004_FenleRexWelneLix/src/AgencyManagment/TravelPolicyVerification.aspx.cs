/*
 * Looks up travel policies by a policy number and a passport number posted from the page, and
 * renders the matches as an HTML table with a print button on each row. SearchPolicies reads both
 * values from the raw form post, builds a SQL query joining each policy to its plan type, plan and
 * destination countries, and runs it inside a body handed to TransactionHandler. The finished
 * table is written straight into tablediv's InnerHtml; when either value is missing, an alert is
 * written there instead. Each row carries a hidden form that posts the policy's keys to a travel
 * policy report page in a new window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;
using System.Text;


namespace FenleRex.WelneLix.AgencyManagment
{
    public class TravelPolicyVerification : System.Web.UI.Page
    {
       protected HtmlInputText POLICY_NUMBER;
        protected HtmlInputText PASSPORT_NUMBER;
        /// <summary>
        /// Container whose InnerHtml receives either the results table or the alert; each search
        /// replaces its whole content.
        /// </summary>
        protected HtmlGenericControl tablediv;
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Both posted values must be non-empty before any query runs; otherwise the else branch
        /// fills tablediv with an alert and no database call is made.
        /// </summary>
        protected void SearchPolicies(object sender, System.EventArgs e)
        {
            // Values are read from Request.Form by field name, so these names must match the names
            // of the posted inputs exactly.
            string policyNo = Page.Request.Form["POLICY_NUMBER"];
            string passportNumber = Page.Request.Form["PASSPORT_NUMBER"];
            if (!string.IsNullOrEmpty(policyNo) && !string.IsNullOrEmpty(passportNumber))
            {
                TransactionHandler transactionHandler = new TransactionHandler();
                // The query and the HTML rendering both happen inside this body, which is passed
                // to ExecuteTransaction below rather than run directly here.
                TransactionHandler.TransactionBody body = (command) =>
                {

                    // Left outer joins keep a policy row even when its plan type, plan or
                    // destination countries have no match; those columns then come back null and
                    // render as empty cells.
                    string qry = @"SELECT P.ORG_ID,P.BRANCH_ID,P.POLICY_NUMBER,P.CNIC_NO,P.PASSPORT_NO,P.FULL_NAME,P.MOBILE_NO,P.EMAIL,P.ADDRESS,P.CREATED_BY,
                    P.NM_OF_DAYS,b.DESCRIPTION AS PLAN_TYPE,plan.PLAN_NAME,C.COUNTRY_DESC AS DESTINATION_1,C2.COUNTRY_DESC AS DESTINATION_2
                    FROM TRAVLE_POLICY_T P   left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = p.org_id   AND a.APPLICATION_ID=12 and
                    a.SETUP_NAME='TRAVEL PLAN TYPE' left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID 
                    AND a.APPLICATION_ID = b.APPLICATION_ID and b.ABBREVIATION = p.PLAN_TYPE
                    LEFT OUTER JOIN TRAVEL_PLAN_T plan ON plan.ORG_ID = p.ORG_ID AND p.PLAN = plan.TP_ID AND P.BRANCH_ID=PLAN.BRANCH_ID
                    LEFT JOIN COUNTRY C ON P.DESTINATION_COUNTRY=C.COUNTRY_CODE LEFT OUTER JOIN COUNTRY C2 ON P.DESTINATION2=C2.COUNTRY_CODE WHERE 1=1";
                    // Policy number is a substring match with single quotes doubled: input AB'1
                    // becomes AB''1, giving P.POLICY_NUMBER like '%AB''1%', so several policies
                    // can match.
                    if (!string.IsNullOrEmpty(policyNo)) qry = qry + " AND P.POLICY_NUMBER like '%" + policyNo.Replace("'", "''") + "%'";
                    // Passport number must match exactly, with single quotes doubled the same way.
                    if (!string.IsNullOrEmpty(passportNumber)) qry = qry + " AND P.Passport_no='" + passportNumber.Replace("'", "''") + "'";


                    var dt = DB.ExecuteQuery(qry);

                    // Each key must equal a column name or alias from the query, because it is
                    // used to index the DataRow; each value becomes the header text. Thirteen
                    // entries give thirteen data columns.
                    Dictionary<string, string> HeaderName = new Dictionary<string, string> { { "POLICY_NUMBER", "Policy Number" },{"CNIC_NO","CNIC No" }
                    ,{ "PASSPORT_NO","Passport No" },{"FULL_NAME","Full Name" },{"MOBILE_NO","Mobile No" } ,{"EMAIL","Email" },{"ADDRESS","Address" }
                    ,{"CREATED_BY","Created By" },{ "NM_OF_DAYS","Number Of Days" },{"PLAN_TYPE","Plan Type" },{"PLAN_NAME","Plan Name" },{"DESTINATION_1","Destination 1" }
                    ,{"DESTINATION_2","Destination 2" } };

                    StringBuilder table = new StringBuilder();
                    table.Append("<table class='table table-bordered table-hover zeal-table' >");
                    table.Append("<tr >");
                    // Header cells and data cells both walk the dictionary by the same index j,
                    // which keeps each header above its column; one extra Print header follows for
                    // the button column.
                    for (int j = 0; j < HeaderName.Count; j++)
                    {
                        table.Append("<th>").Append(HeaderName.ElementAt(j).Value).Append("</th>");
                    }
                    table.Append("<th>").Append("Print").Append("</th>");
                    table.Append("</tr >");
                    // When no policy matches, the table holds only the header row.
                    foreach (DataRow row in dt.Rows)
                    {
                        table.Append("<tr>");
                        for (int j = 0; j < HeaderName.Count;
                                 j++)
                        {

                            // Every cell is HTML-encoded, and Convert.ToString turns a null column
                            // into an empty string, so outer-join misses show as blank cells.
                            table.Append("<td>").Append(HttpUtility.HtmlEncode(Convert.ToString(row[HeaderName.ElementAt(j).Key]))).Append("</td>");

                        }
                       table.Append("<td '>");

                        // The encoded policy number serves both as the hidden form's id suffix and
                        // as its PolicyNumber value, tying the button below to its own row's form.
                        string policyNumberAttr = HttpUtility.HtmlEncode(Convert.ToString(row["POLICY_NUMBER"]));
                        // The form is hidden and posts to the report page in a new tab; the button
                        // sits outside it and reaches it through its form attribute.
                        table.Append("<form style='display:none;' id='TheForm_").Append(policyNumberAttr).Append("' method='post' action='../Reports/TravelPolicy/TravelPolicy.aspx' target='_blank'>");
                        table.Append("<input type='hidden' name='ResulSet' id='ResultSet' value='something' />");
                        table.Append("<input type='hidden' name='OrgName' id='OrgName' value='something' />");
                        // OrgId, BranchId and PolicyNumber identify the policy for the report
                        // page; AppId is fixed at 12, the same value the query uses to filter the
                        // setup header.
                        table.Append("<input type='hidden' name='OrgId' id='OrgId' value='").Append(HttpUtility.HtmlEncode(Convert.ToString(row["ORG_ID"]))).Append("' />");
                        table.Append("<input type='hidden' name='BranchId' id='BranchId' value='").Append(HttpUtility.HtmlEncode(Convert.ToString(row["BRANCH_ID"]))).Append("' />");
                        table.Append("<input type='hidden' name='PolicyNumber' id='PolicyNumber' value='").Append(policyNumberAttr).Append("' />'");
                        table.Append("<input type='hidden' name='AppId' id='AppId' value='12'/>");
                        table.Append("</form >'");
                        table.Append("<button class='btn btn-success' type='submit' form='TheForm_").Append(policyNumberAttr).Append("' value='submit' title='Print policy'>Print&nbsp;&nbsp;&nbsp;<i class='fas fa-print'></i>");
                        table.Append("</td>");

                        table.Append("</tr>");
                    }
                    // Assigning InnerHtml replaces whatever an earlier search or alert left in the
                    // container.
                    tablediv.InnerHtml = table.ToString();
                };

                transactionHandler.ExecuteTransaction(body);
            }
            else
            {
                string alert = "<div class=\"alert alert-danger alert-dismissible\">";
                alert += "<button type = \"button\" class=\"close\" data-dismiss=\"alert\" aria-hidden=\"true\">×</button>";
                alert += "<h5><i class=\"icon fas fa-ban\"></i> Alert!</h5>";
                alert += "Please Enter Policy Number and Passport Number";
                alert += "</div>";

                // Visible is forced on so the alert shows even if the container was hidden; the
                // success path leaves Visible as it is.
                tablediv.Visible = true;
                tablediv.InnerHtml = alert;
            }
        }
        
    }
}
