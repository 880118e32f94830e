/*
 * Builds the travel policy certificate shown in ReportViewer1 when the page first loads.
 * PrepareReport reads the org, policy number, application and branch ids from the query string or
 * from a posted form. It encodes a link back to this page, carrying those values, as a QR code
 * image, then runs several queries whose tables join the QR image as named data sources for
 * TravelPolicy.rdlc. CalculateAge fills in ages the queries leave blank, and SqlText and SqlNumber
 * shape each request value before it is spliced into SQL text. Any exception is logged and written
 * to the response instead of the report.
 */
using Microsoft.Reporting.WebForms;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.TravelPolicy
{
    public partial class TravelPolicySD : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request, so postbacks raised by the page do
            // not query and bind the report again.
            if (!this.Page.IsPostBack)
            {              
                PrepareReport();
            }
        }
   
        // Utility To Calculate Age From Date of Birth
        protected int CalculateAge(string DateOfBirth)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            // The text must match the dd/MM/yyyy pattern, and .Value assumes the extension
            // returned a date.
            DateTime DOB = DateOfBirth.ToDateTime("dd/MM/yyyy").Value;
            DateTime currentDate = DateTime.Now;
            TimeSpan t = currentDate.Subtract(DOB);
            int totalDays = (int)t.TotalDays;
            // Counts whole 365-day periods between birth and now, e.g. 3,660 days gives 10 and the
            // 10 leftover days are dropped.
            return totalDays / 365;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Rewrites the value as a plain invariant integer, or as the keyword NULL when it does not
        /// parse, e.g. " 42" gives 42 and "4x" gives NULL; callers splice the result unquoted into
        /// SQL.
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)
                ? number.ToString(CultureInfo.InvariantCulture)
                : "NULL";
        }

        public void PrepareReport()
        {
            try
            {
                // copying parameters
                string OrgID = "";
                string PolicyNumber = "";
                string AppId = "";
                string BranchId = "";
                string ReportLink = "";
                List<ReportDataSource> listDs = new List<ReportDataSource>();


                // Any query string key at all selects this branch; otherwise the four values come
                // from form fields with different names. A missing key makes ToString throw, and
                // the catch below handles it.
                if (Request.QueryString?.Count > 0)
                {
                    OrgID = Request.QueryString["O"].ToString();
                    PolicyNumber = Request.QueryString["PNo"].ToString();
                    AppId = Request.QueryString["A"].ToString();
                    BranchId = Request.QueryString["B"].ToString();
                }
                else
                {
                    OrgID = Request.Form["OrgId"].ToString();
                    PolicyNumber = Request.Form["PolicyNumber"].ToString();
                    AppId = Request.Form["AppId"].ToString();
                    BranchId = Request.Form["BranchId"].ToString();

                }

                // Generate Report URL 
                ReportLink = HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Path);
                // Appends the four values under the same keys the query string branch reads (PNo,
                // O, A, B), so opening the encoded link reloads this page for the same policy.
                ReportLink = ReportLink + "?PNo=" + PolicyNumber + "&O=" + OrgID + "&A=" + AppId + "&B=" + BranchId;

                ReportViewer1.LocalReport.EnableExternalImages = true;
                QRCodeGenerator qrGenerator = new QRCodeGenerator();
                // ECC level H gives the code the highest error correction, so a partly damaged
                // print can still be read; GetGraphic(5) draws each module 5 pixels wide.
                QRCodeData qrCodeData = qrGenerator.CreateQrCode(ReportLink, QRCodeGenerator.ECCLevel.H);
                QRCode qrCode = new QRCode(qrCodeData);
                Bitmap qrCodeImage = qrCode.GetGraphic(5);

                using (MemoryStream stream = new MemoryStream())
                {
                    // The bitmap is stored as BMP bytes in the Image column of a single QRCode
                    // row, which reaches the report as the ReportData data source.
                    qrCodeImage.Save(stream, ImageFormat.Bmp);
                    ReportData reportData = new ReportData();
                    var qrCodeRow = reportData.QRCode.NewQRCodeRow();
                    qrCodeRow.Image = stream.ToArray();
                    reportData.QRCode.AddQRCodeRow(qrCodeRow);
                    listDs.Add(ReportHelper.GetDataSet(reportData.QRCode, "ReportData"));

                }

                // Adding customer information
                #region Customer Information
                String q =
                             @"select 
                 initcap(" + DBSyntax.NVL + @"(tp.PLAN_NAME, '-')) PLAN_NAME,
                 d.description TRIP_TYPE,
                 tp.GEOGRAPHICAL_MAPPING,
                 r.CONTACT AGENT_PHONE,
                 p.ADDRESS INSURED_ADDRESS,
                 to_char(p.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') ISSUE_DATE,
                 b.DESCRIPTION TRAVEL_PURPOSE,
                 CASE p.PLAN_TYPE WHEN '15' THEN 'Family' WHEN '16' THEN 'Individual' ELSE '' END as PLAN_TYPE," +
                DBSyntax.NVL + "(TRIM(TO_CHAR(" + DBSyntax.NVL + "(p.CONTRIBUTION_AMOUNT,0), '999,999,999,999,999')),0) CONTRIBUTION_AMOUNT, "
                + @"to_char(p.START_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') START_DATE, 
                 p.MOBILE_NO, 
                 p.FULL_NAME as PARTICIPANT_NAME, 
                 p.EMAIL, 
                 to_char(p.DATE_OF_BIRTH,'" + DateFormats.DD_MON_YYYY_DASH + @"') DATE_OF_BIRTH, to_char(p.DATE_OF_BIRTH,'" + DateFormats.DD_MM_YYYY + @"') DATE_OF_BIRTH2, 
                 p.CREATED_BY as AGENT,R.address as AGENT_ADDRESS, p.PASSPORT_NO, c.COUNTRY_DESC DESTINATION,cc.COUNTRY_DESC DESTINATION2, p.CNIC_NO,p.NM_OF_DAYS as TENURE,
                 p.ORG_ID,p.DOCUMENT_NUMBER, p.POLICY_NUMBER,(p.AGE_AT_ENTRY||' '||case P.AGE_TYPE  whEN 'M' then 'Month' when 'Y' then 'Year' else '' End ) AS AGE
                 from TRAVLE_POLICY_T p 
                 left join TRAVEl_PLAN_T tp ON p.PLAN=tp.TP_ID and p.ORG_ID=tp.ORG_ID AND P.BRANCH_ID=TP.BRANCH_ID
                 left join country c on (c.COUNTRY_CODE=p.DESTINATION_COUNTRY)  
                 left join country cc on (cc.COUNTRY_CODE=p.DESTINATION2)  
                left join TRAVEL_PLAN_PRICE_T pp on (tp.ORG_ID=PP.ORG_ID AND TP.TP_ID=PP.TP_ID AND P.NM_OF_DAYS=PP.NM_OF_DAYS)
                 left join GEN_PARAM_SETUPHD_T a on p.ORG_ID = a.ORG_ID and a.SETUP_NAME = 'TRAVEL PURPOSE' AND  a.APPLICATION_ID =" + SqlNumber(AppId)
               + @"
                 Left join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID  and p.TRAVEL_PURPOSE = b.ABBREVIATION
                 left join GEN_PARAM_SETUPHD_T C on p.ORG_ID = C.ORG_ID and C.SETUP_NAME = 'Trip Type' AND  c.APPLICATION_ID =" + SqlNumber(AppId)
               + @"
                 Left join GEN_PARAM_SETUP_DTL_T D on c.ORG_ID = d.ORG_ID and c.APPLICATION_ID = d.APPLICATION_ID and c.SETUP_ID = d.SETUP_ID  and pp.TRIP_TYPE = D.ABBREVIATION
                left join AGENT_REGISTRATION_T r on (r.USERNAME=p.CREATED_BY)
                 WHERE p.ORG_ID='" + SqlText(OrgID) + "' and p.POLICY_NUMBER='" + SqlText(PolicyNumber) + "' and p.BRANCH_ID=" + SqlNumber(BranchId) + "";
                // Only the first returned row is adjusted below.
                DataTable TRAVELPOLICYINFO = DB.ExecuteQuery(q);
                if (TRAVELPOLICYINFO.Rows.Count > 0)
                {
                    if (TRAVELPOLICYINFO.Rows[0]["AGE"] != DBNull.Value)
                    {
                        // The query builds AGE by joining AGE_AT_ENTRY, a space and the unit word,
                        // so when both are empty the column holds a single space; only then is the
                        // age recomputed from DATE_OF_BIRTH2 as whole years.
                        if (TRAVELPOLICYINFO.Rows[0]["AGE"].ToString() == " ")
                            TRAVELPOLICYINFO.Rows[0]["AGE"] = CalculateAge(TRAVELPOLICYINFO.Rows[0]["DATE_OF_BIRTH2"].ToString());
                    }

                    // EXPIRY_DATE is added only when a row was found; an empty table goes to the
                    // report without this column.
                    TRAVELPOLICYINFO.Columns.Add("EXPIRY_DATE", typeof(string));

                    string start_date = TRAVELPOLICYINFO.Rows[0]["START_DATE"].ToString();
                    // START_DATE was formatted by the query with DateFormats.DD_MON_YYYY_DASH and
                    // is read back with dd-MMM-yyyy, so the two must agree.
                    DateTime convDT = start_date.ToDateTime("dd-MMM-yyyy").Value;

                    if (TRAVELPOLICYINFO.Rows[0]["TENURE"] != DBNull.Value)
                    {

                        // The expiry date is the start date plus TENURE days, e.g. a 7-day tenure
                        // starting on the 10th of a month gives the 17th, written back in the same
                        // dd-MMM-yyyy form.
                        DateTime expiryDate = convDT.AddDays(Convert.ToInt32(TRAVELPOLICYINFO.Rows[0]["TENURE"].ToString()));
                        TRAVELPOLICYINFO.Rows[0]["EXPIRY_DATE"] = expiryDate.ToString("dd-MMM-yyyy");

                    }

                }
                listDs.Add(ReportHelper.GetDataSet(TRAVELPOLICYINFO, "TRAVELPOLICYINFORMATION"));
                #endregion



                // Adding Family Info.
                #region Family Info
                String qFamilyInfo =
                             @"select p.NAME,to_char(p.DATE_OF_BIRTH,'" + DateFormats.DD_MM_YYYY + @"')DATE_OF_BIRTH,c.DESCRIPTION AS RELATION,e.DESCRIPTION AS  GENDER,p.PASSPORT_NUMBER
                from TRAVEL_INSURED_FAMILY_INFO_T p  left join GEN_PARAM_SETUPHD_T b on p.ORG_ID=b.ORG_ID
                left join GEN_PARAM_SETUP_DTL_T c  on p.RELATION = c.ABBREVIATION and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID
                left join GEN_PARAM_SETUPHD_T d on p.ORG_ID=d.ORG_ID and d.APPLICATION_ID=b.APPLICATION_ID and d.SETUP_NAME='Gender'
                left join GEN_PARAM_SETUP_DTL_T e  on p.GENDER = e.ABBREVIATION and d.ORG_ID=e.ORG_ID and d.APPLICATION_ID=e.APPLICATION_ID and d.SETUP_ID=e.SETUP_ID                
                WHERE p.ORG_ID=" + SqlNumber(OrgID) + " and p.POLICY_NUMBER='" + SqlText(PolicyNumber) + "' AND P.BRANCH_ID=" + SqlNumber(BranchId) + " and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and b.ORG_ID='" + SqlText(OrgID) + "'  and b.SETUP_NAME='RELATION' and c.ACTIVE='Y'";
                // Returns the policy's family members with relation and gender descriptions from
                // the setup tables. Org id goes in as a number in the p.ORG_ID filter and as
                // quoted text in the b.ORG_ID filter. The c.ACTIVE test in WHERE drops members
                // with no active relation row, even though the joins are left joins.
                DataTable FamilyInfo = DB.ExecuteQuery(qFamilyInfo);

                // adding age column
                FamilyInfo.Columns.Add("AGE", typeof(string));
                foreach (DataRow dr in FamilyInfo.Rows)
                {
                    // DATE_OF_BIRTH is formatted by the query with DateFormats.DD_MM_YYYY and read
                    // by CalculateAge as dd/MM/yyyy, so each member's age is in whole 365-day
                    // years.
                    dr["AGE"] = CalculateAge(dr["DATE_OF_BIRTH"].ToString());
                }
                listDs.Add(ReportHelper.GetDataSet(FamilyInfo, "FamilyInfo"));
                #endregion

                #region Benefit List
                String q1 =
                          @"select pb.BENEFIT_TYPE,pb.BENEFIT_LIMIT,tb.BENEFIT_DESC
                from TRAVLE_POLICY_T p  
                left join PLAN_BENEFIT_MAPPING_T pb on p.PLAN=pb.TP_ID AND p.ORG_ID=pb.ORG_ID AND P.BRANCH_ID=PB.BRANCH_ID
                LEFT JOIN TRAVEL_BENEFIT_T tb on pb.ORG_ID=tb.ORG_ID AND pb.TRAVEL_BENEFIT_ID=tb.TRAVEL_BENEFIT_ID AND P.BRANCH_ID=TB.BRANCH_ID
                WHERE p.ORG_ID='" + SqlText(OrgID) + "' and p.POLICY_NUMBER='" + SqlText(PolicyNumber) + "' and p.BRANCH_ID=" + SqlNumber(BranchId) + " ORDER BY PB.DISPLAY_ORDER ASC";
                // Returns the benefits mapped to the policy's plan in this branch, in
                // DISPLAY_ORDER.
                DataTable BenefitList = DB.ExecuteQuery(q1);

                listDs.Add(ReportHelper.GetDataSet(BenefitList, "BENEFIT"));
                #endregion

                #region Plan Pricing
                String q2 =
                           @"select pp.NM_OF_DAYS, pp.INDIVIDUAL_PRICE, pp.FAMILY_PRICE
                from TRAVLE_POLICY_T p  
                left join TRAVEL_PLAN_PRICE_T pp on p.PLAN=pp.TP_ID AND p.ORG_ID=pp.ORG_ID  AND P.BRANCH_ID=PP.BRANCH_ID
                WHERE p.ORG_ID='" + SqlText(OrgID) + "' and p.POLICY_NUMBER='" + SqlText(PolicyNumber) + "' and p.branch_id=" + SqlNumber(BranchId) + "";
                // Returns every price row for the policy's plan in the same branch, one for each
                // day count.
                DataTable TravelPlanPricing = DB.ExecuteQuery(q2);

                listDs.Add(ReportHelper.GetDataSet(TravelPlanPricing, "PLANPRICING"));
                #endregion

                #region Terms and Conditions
                // ROW_NUMBER prefixes each term with its position in TC_ID order, giving lines
                // such as "1.  " followed by the text.
                String q3 =
                           @"select ROW_NUMBER() OVER( ORDER BY TC_ID ASC) || '.  ' ||pp.TERMS_CONDITIONS AS TERMS_CONDITIONS
                from TRAVLE_POLICY_T p  
                left join PLAN_TERMS_CONDITIONS_T pp on p.PLAN=pp.TP_ID AND p.ORG_ID=pp.ORG_ID  AND P.BRANCH_ID=PP.BRANCH_ID
                WHERE p.ORG_ID='" + SqlText(OrgID) + "' and p.POLICY_NUMBER='" + SqlText(PolicyNumber) + "' and p.BRANCH_ID=" + SqlNumber(BranchId) + "";
                DataTable TravelTermsConditions = DB.ExecuteQuery(q3);

                listDs.Add(ReportHelper.GetDataSet(TravelTermsConditions, "TERMSCONDITIONS"));
                #endregion

                #region PlanName
                // Starts empty so the first plan name is written without a leading comma.
                string strEnclosedPlans = string.Empty;
                String qPlan =
                          @"select PLAN_NAME FROM TRAVEl_PLAN_T where org_id='" + SqlText(OrgID) + "' AND BRANCH_ID=" + SqlNumber(BranchId) + "";
                DataTable PlanList = DB.ExecuteQuery(qPlan);

                if (PlanList.Rows.Count > 0)
                {
                    foreach (DataRow row in PlanList.Rows)
                    {
                        if (string.IsNullOrEmpty(strEnclosedPlans))
                        {
                            strEnclosedPlans = strEnclosedPlans + "'" + row.ItemArray[0].ToString() + "'";
                        }
                        else
                        {
                            // Later names are appended after a comma, so plans A and B give
                            // 'A','B'.
                            strEnclosedPlans = strEnclosedPlans + ",'" + row.ItemArray[0].ToString() + "'";
                        }
                    }
                }
                #endregion

                #region beneficiary row                
                // Returns the policy's beneficiaries with relation text from the RELATION setup;
                // the c.ACTIVE test in WHERE drops beneficiaries whose relation has no active
                // setup row.
                String qFamilyInfo1 = @"select pb.NAME as BENEFICIARY_NAME, c.DESCRIPTION as Relation, pb.Percentage";
                qFamilyInfo1 += " from INSURED_BENEFICARY_INFO_T pb";
                qFamilyInfo1 += " left join GEN_PARAM_SETUPHD_T b on pb.ORG_ID=b.ORG_ID";
                qFamilyInfo1 += " left join GEN_PARAM_SETUP_DTL_T c  on pb.RELATION = c.ABBREVIATION ";
                qFamilyInfo1 += " and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID";
                qFamilyInfo1 = qFamilyInfo1 + " WHERE pb.ORG_ID='" + SqlText(OrgID) + "' and pb.POLICY_NUMBER='" + SqlText(PolicyNumber) + "'  AND PB.BRANCH_ID=" + SqlNumber(BranchId) + "";
                qFamilyInfo1 = qFamilyInfo1 + " and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and b.ORG_ID='" + SqlText(OrgID) + "'  and b.SETUP_NAME='RELATION' and c.ACTIVE='Y'";

                DataTable FamilyInfo1 = DB.ExecuteQuery(qFamilyInfo1);
                listDs.Add(ReportHelper.GetDataSet(FamilyInfo1, "BeneficiaryInformation"));
                #endregion


                RdlcReportModel ZealRDLC = new RdlcReportModel();
                // The report definition path is resolved relative to this page's folder.
                ZealRDLC.ReportPath = Server.MapPath("../TravelPolicy/TravelPolicy.rdlc");

                List<ReportParameter> parameters = new List<ReportParameter>();
                // The UserName parameter carries the session user name, or "Guest Request" when
                // the session has none.
                if (Session["USERNAME"] != null)
                    parameters.Add(new ReportParameter("UserName", Session["USERNAME"].ToString()));
                else parameters.Add(new ReportParameter("UserName", "Guest Request"));

                ZealRDLC.ReportParameters = parameters.ToArray();
                ZealRDLC.DataSources = listDs;
                // Hands the definition, parameters and all data sources collected above to
                // ReportHelper to render in ReportViewer1.
                ReportHelper.PrepareReport(ZealRDLC, ReportViewer1);
            }
            catch (Exception ex)
            {
                // A failure at any step is logged and then written to the response in place of the
                // report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
