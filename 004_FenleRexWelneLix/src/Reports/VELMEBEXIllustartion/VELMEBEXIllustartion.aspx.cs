/*
 * Builds the data for an RDLC illustration report and hands it to the report viewer, or returns it
 * to a caller. PrepareReport reads the posted illustration reference, loads the illustration
 * header and runs a long series of queries and service calls. Each result table is added under a
 * fixed dataset name that the .rdlc file binds to, and a few computed allocation figures become
 * report parameters. The basic-details query must run first because it fills the date fields and
 * the term that later rate queries and SetPolicyYear depend on. GetIllustration repeats most of
 * this for a reference key passed in a CommonParamsDataModel and returns the model without
 * rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.Reports;
using System.Data;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.Controllers.ILAS;

namespace FenleRex.WelneLix.Reports.VELMEBEXIllustartion
{
    public partial class VELMEBEXIllustartion : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the last non-null BENEFIT_CODE seen by SetBenefitCode and stays 0 when no mapping
        /// row exists. It is page-instance state, so it must be set before DocHeaderModelILAS is
        /// built.
        /// </summary>
        int BenefitCode = 0;
        /// <summary>
        /// Holds the policy term that SetPolicyYear copies from the MembershipTerm column of the
        /// basic-details table, which becomes AllocationProcessDataModel.PolicyYear. It stays 0
        /// when that query returns no rows.
        /// </summary>
        int PolicyYear = 0;
        /// <summary>
        /// Holds the illustration creation date as text in DD-MM-YYYY, taken from the first
        /// basic-details row. It is spliced into later SQL as TO_DATE('...','DD-MM-YYYY'), so the
        /// format here must match the TO_CHAR mask in that query.
        /// </summary>
        string illustration_Create_Date = "";
        /// <summary>
        /// Holds the proposal entry date in the same DD-MM-YYYY text form. Rate queries prefer it
        /// and fall back to the creation date through NVL. In PrepareReport it also picks the date
        /// passed to the inflation services.
        /// </summary>
        string proposal_entry_date = "";
        /// <summary>
        /// Service instance that supplies the top-up, rider, year-wise or month-wise detail,
        /// inflation, selected-fund and FAP tables for both report builders.
        /// </summary>
        IllustrationService Service = new IllustrationService();
        /// <summary>
        /// Computes the allocation percentage, offer spread, admin indexation and admin charges
        /// that become report parameters.
        /// </summary>
        DocAllocationService DocAllocationService = new DocAllocationService();
        protected void Page_Load(object sender, EventArgs e)
        {

            // The report is built only on the first request. Postbacks raised by the viewer itself
            // reuse the report that was already prepared instead of running every query again.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Copies BENEFIT_CODE from the mapping rows into the BenefitCode field. Every non-null row
        /// overwrites the previous one, so the last row wins: rows 101, null, 205 leave 205. An
        /// empty table leaves the field unchanged.
        /// </summary>
        public void SetBenefitCode(DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
            {
                // DBNull rows are skipped, so a null code never overwrites an earlier value. A
                // non-numeric value makes Convert.ToInt32 throw, which the caller's catch block
                // reports.
                if (dr["BENEFIT_CODE"] != DBNull.Value) BenefitCode = Convert.ToInt32(dr["BENEFIT_CODE"]);
            }
        }


        /// <summary>
        /// Reads MembershipTerm from the basic-details table into PolicyYear using the same
        /// last-row-wins rule. That column comes from NVL(a.POLICY_TERM, 0), so a missing term
        /// becomes 0 rather than DBNull.
        /// </summary>
        public void SetPolicyYear(DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["MembershipTerm"] != DBNull.Value) PolicyYear = Convert.ToInt32(dr["MembershipTerm"]);
            }
        }

        #region prepare report

        /// <summary>
        /// Runs the whole report pipeline for a posted illustration. It resolves the header,
        /// optionally switching to a linked illustration, then runs each query in turn and adds
        /// each table under a dataset name the .rdlc expects. It derives the allocation parameters
        /// and renders through ReportHelper. Any exception in any step stops the rest and is logged
        /// and written to the response, so no partial report is produced.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> lstDataSources = new List<ReportDataSource>();
                // The coalesce makes type empty rather than null when TYPE is absent. Only a
                // non-empty value switches rendering to PDF-only at the end.
                string type = Request.Form["TYPE"] ?? string.Empty;
                string illustrationRefNo = Request.Form["IllustrationRefNo"];
                // Every later query is scoped by this header object through GetWhereCondWithAlias,
                // GetWhereParams or its product and organization codes. It may be replaced below
                // when the request comes from the simulator.
                IllustrationHeaderDataModel IlObj = IllustrationHeaderUtility.GetDocObj(illustrationRefNo);
                // ProductInfo.ILLUSTRATION_DETAILS_BASES later chooses between yearly and
                // month-wise inflation data.
                ProductSetupDataModel ProductInfo = ProductSetupService.GetProductInfo(IlObj);

                DocumentHeaderModelILAS DocReferencesForBenefitCode = new DocumentHeaderModelILAS();
                DocReferencesForBenefitCode.OrgId = IlObj.OrgId;
                DocReferencesForBenefitCode.SubProductCode = IlObj.SubProductCode;
                DocReferencesForBenefitCode.MainProductCode = IlObj.MainProductCode;
                // The basic benefit code is looked up from organization and product codes alone.
                // It is used only to restrict the loading query to loadings on that benefit.
                DocReferencesForBenefitCode.BasicBenefitCode = (DocHeaderUtilityILAS.GetBasicBenefitCode(DocReferencesForBenefitCode)).BENEFIT_CODE;
                string referenceKey = IlObj.ReferenceKey;

                DocumentHeaderModelILAS objForPMD = null;
                DocumentHeaderModelILAS objAlteration = null;
                // altNo is the endorsement number matched by the loading query. It stays 0 unless
                // a PMDNo is posted.
                int altNo = 0;
                // A posted PMDNo means the report is requested from a document rather than
                // directly from an illustration. The document header is resolved from that
                // reference key and then reloaded by its reference key, record type and document
                // type.
                if (Request.Form["PMDNo"] != null)
                {
                    objForPMD = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Request.Form["PMDNo"]);
                    // The first lookup only supplies the key fields. This reload fetches the full
                    // header that the alteration checks below read.
                    objForPMD = DocHeaderUtilityILAS.GetDocObj(objForPMD.ReferenceKey, objForPMD.RecordType, objForPMD.DocType);
                    if (Request.Form["FromSimulator"] != null)
                    {
                        objForPMD = DocHeaderUtilityILAS.GetDocObj(objForPMD.ReferenceKey, objForPMD.RecordType, objForPMD.DocType, null, false, true, false, true);
                        // From the simulator the target becomes the illustration linked to the
                        // document. Both referenceKey and IlObj are replaced, so every later query
                        // describes that illustration instead of the posted reference number.
                        referenceKey = objForPMD.IllustrationRefNoKey;
                        illustrationRefNo = objForPMD.IllustrationRefNo;
                        IlObj = IllustrationHeaderUtility.GetDocObj(referenceKey);
                    }
                    // For an alteration document its own endorsement number is used. Otherwise the
                    // last alteration number recorded for the document is used. Either value then
                    // selects the loading rows.
                    if (objForPMD.IsAlteration) altNo = Convert.ToInt32(objForPMD.EndorsementNo);
                    else altNo = AlterationServiceILAS.GetLastAlterationDocNo(objForPMD);
                }
                string subProductCode = IlObj.SubProductCode.ToString() ?? "";
                string issueCount = IlObj.IssueCount;
                string docNo = IlObj.DocNo;
                string docYear = IlObj.DocYear;
                    string mainProductCode = IlObj.MainProductCode.ToString() ?? "";
                    string round_off_name = IlObj.PolicyTerm.ToString() ?? "";
                    string applicationId = IlObj.ApplicationId;

                // Fetches the organization's logo, names, contact details and phone for the report
                // header, keyed on the illustration's organization ID.
                StringBuilder LogoImageSQL = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                LogoImageSQL.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + IlObj.OrgId.ToString());

                DataTable dt_OrgLogo = DB.ExecuteQuery(LogoImageSQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(dt_OrgLogo, "ORG_DATASET"));
                // SetImagePath runs on the same table after it is wrapped as ORG_DATASET. The
                // ImagePath parameter later reads an ImageData column from its first row that the
                // query itself never selects.
                ReportsService.SetImagePath(dt_OrgLogo);

                StringBuilder BasicDetailsSQL = new StringBuilder(@"SELECT  ");
                BasicDetailsSQL.Append(" TO_CHAR(a.TOTAL_CONTRIBUTION_MODAL,'FM999,999,999,990.00') AS TOTAL_CONTRIBUTION_MODAL, ");
                // Annualizes the modal contribution by payment mode. A modal amount of 1,000 gives
                // 12,000 for 'M', 4,000 for 'Q' and 2,000 for 'H'. Any other mode is used as is,
                // so an annual payer keeps 1,000.
                BasicDetailsSQL.Append(" CASE WHEN a.PAYMENT_MODE = 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 " +
                    "WHEN a.PAYMENT_MODE = 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 " +
                    "WHEN a.PAYMENT_MODE = 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 " +
                    "ELSE a.TOTAL_CONTRIBUTION_MODAL END AS TOTAL_CONTRIBUTION_ANNUAL");
                BasicDetailsSQL.Append(" ,TO_CHAR(a.BASIC_CONTRIBUTION_MODAL,'FM999,999,999,990.00') as BASIC_CONTRIBUTION_MODAL ");
                BasicDetailsSQL.Append(" ,TO_CHAR(a.SUM_COVERED_MODAL,'FM999,999,999,990.00') as SUM_COVERED_MODAL ");
                // The 'FM999,999,999,990.00' masks above drop padding and always show two
                // decimals: 1234.5 becomes "1,234.50" and 0.5 becomes "0.50". Here a null
                // illustration-details basis is treated as 'M' and shown as MONTHLY; anything else
                // shows ANNUALLY.
                BasicDetailsSQL.Append(" ,c.PASSPORT_NO, " + DBSyntax.NVL + "(to_char(c.PASSPORT_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '') as PASSPORT_EXPIRY_DATE, nob6.description as title, CASE WHEN NVL(SBPRO.ILLUSTRATION_DETAILS_BASES,'M')= 'M' THEN 'MONTHLY' ELSE 'ANNUALLY' END AS ILLUSTRATION_DETAILS_BASES ");
                BasicDetailsSQL.Append(",sbpro.DESCRIPTION AS PLAN, IDHT.Master_ref_No AS Application_No, TO_CHAR(a.creation_DATE+ sbpro.validity_days,'" + DateFormats.DD_MON_YYYY_DASH + "') AS ExpiryDate,"
                    + DBSyntax.NVL + "(a.TaxStatus,'-') TaxStatus,"
                    + DBSyntax.NVL + "(INITCAP(a.NAME1), '') ParticipantName, "
                    + DBSyntax.NVL + "(INITCAP(a.MIDDLE_NAME1), '') MiddleName, "
                    + DBSyntax.NVL + "(INITCAP(a.LAST_NAME1), '') LastName, ");
                BasicDetailsSQL.Append(" " + DBSyntax.NVL + "(a.AGE1, 0) Age, "
                    + DBSyntax.NVL + "(a.CNIC_NO, 0) CNIC_NO, TO_CHAR(c.CNIC_EXPIRY_DATE, 'dd-Mon-yyyy') CNIC_EXPIRY_DATE, "
                    + DBSyntax.NVL + "(a.GENDER1, 0) Gender, "
                    + DBSyntax.NVL + "(to_char(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '') COMM_DATE, "
                    + DBSyntax.NVL + "(to_char(a.DOB1, '" + DateFormats.DD_MON_YYYY_DASH + "'), '') DOB,c.PLACE_OF_BIRTH,CO.COUNTRY_DESC AS NATIONALITY,ad.address_description,dc.RESIDENCEY, ");
                BasicDetailsSQL.Append(" " + DBSyntax.NVL + "(a.DOC_REFERENCE_NO, '-') ReferenceNo, " + DBSyntax.NVL + "(a.POLICY_TERM, 0) MembershipTerm, " + DBSyntax.NVL + "(a.PAYMENT_TERM, 0) ContTerm, " + DBSyntax.NVL + "(INITCAP(nob3.description) , '-') ModeofPayment,a.MOBILE_NO MobileNo,cont.email,G.ACCOUNT_NO AS AccountNo,GB.BANK_NAME AS BankName, ");
                // Currency is the literal 'PKR'. The two DD-MM-YYYY dates feed the date fields,
                // and Maturity_Date is the commencement date moved forward by the term in months
                // minus one day. For example, a 10-year term starting on the 15th of a month
                // matures on the 14th of that month ten years later.
                BasicDetailsSQL.Append(" " +
                    " org.org_desc," +
                    " 'PKR' Currency," +
                    " b.AGENT_NAME || ' - ' || a.AGENT_ID  AgentNamecode," +
                    " INITCAP(nob4.description) || ' ' || a.NAME1 || ' ' || a.MIDDLE_NAME1 || ' ' || a.LAST_NAME1 clientName," +
                    " TO_CHAR(a.CREATION_DATE, 'DD-MM-YYYY') as Illustration_create_date," +
                    "TO_CHAR(a.PROPOSAL_ENTRY_DATE, 'DD-MM-YYYY') as PROPOSAL_ENTRY_DATE," +
                    "CASE WHEN a.SMOKER_TAG = 'Y' THEN 'Smoker' ELSE 'Non-Smoker' END AS smok,"
                    + "TO_CHAR(ADD_MONTHS(a.comm_date, a.POLICY_TERM * 12) - 1, 'DD-MON-YYYY') AS Maturity_Date ");
                // The header join keeps only the quotation record (document_type 'Q', record_type
                // 'O') whose reference number equals the illustration's converted document number.
                // An illustration that was never converted still returns a row, but the client,
                // address, contact and bank columns come back null.
                BasicDetailsSQL.Append(" FROM TK_ILLUSTRATIONHD_POS a LEFT JOIN IL_DOC_HEADER_T IDHT ON (idht.DOC_REFERENCE_NO = a.converted_doc_no AND idht.document_type = 'Q' AND idht.record_type = 'O') LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                BasicDetailsSQL.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                BasicDetailsSQL.Append(" and e.SETUP_NAME='PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = a.payment_mode) left outer join TK_ORGANIZATION_SETUP_T org on (org.org_id = a.org_id) ");
                // GetRelationWhere builds the key-matching condition between the two aliases. The
                // extra CLIENT_CODE match ties each client table to the header's client.
                BasicDetailsSQL.Append(" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C ON ( " + DocHeaderUtilityILAS.GetRelationWhere("IDHT", "C") + " AND IDHT.CLIENT_CODE = C.CLIENT_CODE) ");
                BasicDetailsSQL.Append(" LEFT JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("idht", "ad") + " AND IDHT.CLIENT_CODE = ad.CLIENT_CODE) ");
                BasicDetailsSQL.Append(" LEFT JOIN COUNTRY CO ON C.NATIONALITY_CODE=CO.COUNTRY_CODE  ");
                BasicDetailsSQL.Append(" LEFT JOIN IL_DOC_CLIENT_T dc ON  (IDHT.ORG_ID = dc.ORG_ID AND IDHT.BRANCH_ID = dc.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = dc.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = dc.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = dc.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = dc.DOCUMENT_TYPE AND IDHT.RECORD_TYPE = dc.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = dc.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = dc.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = dc.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = dc.APPLICATION_ID AND IDHT.DOCUMENT_NO = dc.DOCUMENT_NO AND IDHT.CLIENT_CODE = dc.CLIENT_CODE)  ");
                BasicDetailsSQL.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (" + DocHeaderUtilityILAS.GetRelationWhere("idht", "cont") + " AND cont.CLIENT_CODE = idht.CLIENT_CODE) ");
                BasicDetailsSQL.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_BANK_T G ON (" + DocHeaderUtilityILAS.GetRelationWhere("idht", "G") + " AND G.CLIENT_CODE = idht.CLIENT_CODE) ");
                BasicDetailsSQL.Append(" LEFT OUTER JOIN GL_BANK_SETUP_T GB ON (G.ORG_ID = GB.ORG_ID AND G.BANK_CODE = GB.BANK_CODE) ");
                BasicDetailsSQL.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and   ");
                BasicDetailsSQL.Append(" e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID AND e.SETUP_NAME='Title' ) nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob4.ABBREVIATION = a.TITLE) ");
                BasicDetailsSQL.Append(" LEFT OUTER JOIN ( SELECT p.APPLICATION_ID, p.ORG_ID, ABBREVIATION, DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f WHERE p.ORG_ID = f.ORG_ID AND p.APPLICATION_ID = f.APPLICATION_ID AND p.SETUP_ID = f.SETUP_ID AND p.SETUP_NAME = 'CLIENT TITLE' ) nob6 ON (nob6.ORG_ID = a.org_id AND nob6.APPLICATION_ID = '12' AND nob6.ABBREVIATION = c.title) ");
                // This is the only inner join. An illustration whose agent is missing from
                // AM_AGENT_T returns no row, which leaves the date fields empty and PolicyYear at
                // 0 for every step that follows.
                BasicDetailsSQL.Append(" INNER JOIN AM_AGENT_T b ON (a.ORG_ID=b.ORG_ID and a.AGENT_ID=b.AGENT_ID)  ");
                BasicDetailsSQL.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sbpro on(SBPRO.org_id = a.ORG_ID AND sbpro.APPLICATION_ID = a.application_id AND SBPRO.Main_product_code = a.Main_product_code AND SBPRO.sub_product_code = a.SUB_PRODUCT_CODE)  ");
                // Appends the WHERE clause that limits alias a to this illustration's key. Without
                // it the query would read every illustration.
                BasicDetailsSQL.Append(" " + IlObj.GetWhereCondWithAlias("a"));
                DataTable dt = DB.ExecuteQuery(BasicDetailsSQL.ToString());
                // Only the first row supplies the dates. With no rows both fields keep their
                // current values, and the rate queries then receive whatever text those fields
                // hold.
                if (dt.Rows.Count > 0)
                {
                    illustration_Create_Date = dt.Rows[0]["Illustration_create_date"].ToString();
                    proposal_entry_date = dt.Rows[0]["PROPOSAL_ENTRY_DATE"].ToString();
                }
                lstDataSources.Add(ReportHelper.GetDataSet(dt, "Illustration_BasicDetails"));



                // Produces one row holding the text 'True' or 'False'. It is 'True' when the
                // organization has any nominal rate setup and the proposal date, or the creation
                // date when that is null, falls on or after the fixed cutoff in the query. The
                // .rdlc reads it as the rate_change dataset.
                var RatesSQL = new StringBuilder(@"SELECT CASE WHEN EXISTS (SELECT 1 FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID = '" + IlObj.OrgId + "' AND TRUNC(NVL(TO_DATE('" + proposal_entry_date + "', 'DD-MM-YYYY'),TO_DATE('" + illustration_Create_Date + "', 'DD-MM-YYYY'))) >= TO_DATE('01-02-2024', 'DD-MM-YYYY') ) THEN 'True' ELSE 'False' END AS RESULT FROM DUAL");
                DataTable dr = DB.ExecuteQuery(RatesSQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(dr, "rate_change"));


                // Coverage query: each money column is formatted with '999,999,999,999,999' and
                // trimmed, so 12345.6 becomes "12,346" with no decimals. NVL returns 0 when the
                // column is null.
                StringBuilder CoverageDetailsSQL = new StringBuilder(@"SELECT " + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(Sum(a.BASIC_CONTRIBUTION_MODAL)), '999,999,999,999,999')),0) TotalContribution,ALLOCATION_NOTES ALLOCATIONNOTES, " +
                    DBSyntax.NVL + "(sp.description, '-') Plan, " + DBSyntax.NVL + "(sp.other_lang_desc, '-') Urdu_Plan_Desc, " +
                    DBSyntax.NVL + "(a.COVER_MULTIPLE, 0) CoverMultiple, " + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(a.SUM_COVERED), '999,999,999,999,999')),0) SumCovered, ");
                // The index columns are stored as fractions and multiplied by 100 for display, so
                // 0.05 shows as 5. The annual contribution is rounded to six decimals.
                CoverageDetailsSQL.Append(" " + DBSyntax.NVL + "(a.CONTRIBUTION_INDEX, 0) * 100 ContIndexation, " + DBSyntax.NVL + "(a.SUM_COVERED_INDEX, 0) * 100 SumCoveredIndexation, " +
                    DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(a.BASIC_CONTRIBUTION_MODAL), '999,999,999,999,999')), 0) Contribution, " + DBSyntax.NVL + "(round(a.BASIC_CONTRIBUTION, 6), 0) AnnualContribution, " +
                    DBSyntax.NVL + "(a.POLICY_TERM, 0) MembershipTerm, " + DBSyntax.NVL + "(a.PAYMENT_TERM, 0) ContTerm, " + DBSyntax.NVL + "(INITCAP(nob3.description), '-') ModeofPayment ");

                CoverageDetailsSQL.Append(" FROM TK_ILLUSTRATIONHD_POS a LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE) ");
                CoverageDetailsSQL.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = a.payment_mode)");
                CoverageDetailsSQL.Append(" " + IlObj.GetWhereCondWithAlias("a"));
                // The GROUP BY lists every selected column apart from the sum, so
                // TotalContribution adds the modal contribution within each distinct combination.
                // A normal illustration yields one row.
                CoverageDetailsSQL.Append(" GROUP BY a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX, ALLOCATION_NOTES, sp.description, sp.other_lang_desc, a.COVER_MULTIPLE, a.SUM_COVERED, a.BASIC_CONTRIBUTION, a.POLICY_TERM, a.PAYMENT_TERM, nob3.description, a.BASIC_CONTRIBUTION_MODAL");

                DataTable dt_CoverageDetails = DB.ExecuteQuery(CoverageDetailsSQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(dt_CoverageDetails, "Illustration_CoverageDetails"));

                // Loading summary: distinct loading descriptions are joined with ", " in the order
                // set by ORDER_BY_ON. LISTAGG over no rows gives a single row with a null
                // description.
                StringBuilder extraMolaritySQL = new StringBuilder(@"SELECT LISTAGG(RATING_CLASS_DESC,', ' ) WITHIN GROUP (ORDER BY ORDER_BY_ON) RATING_CLASS_DESC  FROM (");
                // RT loadings sort first and show the rating class description. CTRY, OC and other
                // loading types sort 2, 3 and 4 and show the prefix RE, OE or FE, a space, the
                // loading value and '%o'. A rating class "A" plus a CTRY loading of 2 therefore
                // gives "A, RE 2%o".
                extraMolaritySQL.Append(" select distinct CASE LOADING_TYPE WHEN 'RT' THEN 1 WHEN 'CTRY' THEN 2 WHEN 'OC' THEN 3 ELSE 4 END ORDER_BY_ON, CASE LOADING_TYPE WHEN  'RT' THEN RATING_CLASS_DESC ELSE    CASE LOADING_TYPE WHEN 'CTRY' THEN 'RE' WHEN 'OC' THEN 'OE' ELSE 'FE' END || ' '|| loading.LOADING_VALUE || '%o' END RATING_CLASS_DESC ");
                extraMolaritySQL.Append(" FROM il_doc_header_t dh INNER JOIN TK_ILL_DOC_LOADING loading ON (loading.ORG_ID = dh.ORG_ID AND loading.BRANCH_ID = dh.BRANCH_ID AND loading.MAIN_PRODUCT_CODE = dh.MAIN_PRODUCT_CODE AND loading.SUB_PRODUCT_CODE = dh.SUB_PRODUCT_CODE AND loading.TAKAFUL_TYPE = dh.TAKAFUL_TYPE ");
                // The endorsement number is fixed to altNo instead of taken from the header. With
                // no PMDNo posted this is 0. GetIllustration matches dh.ENDORSEMENT_NO instead.
                extraMolaritySQL.Append(" AND loading.DOCUMENT_TYPE = dh.DOCUMENT_TYPE AND loading.DOCUMENT_NO = dh.DOCUMENT_NO AND loading.RECORD_TYPE = dh.RECORD_TYPE AND loading.DOCUMENT_YEAR = dh.DOCUMENT_YEAR AND loading.ISSUE_COUNT = dh.ISSUE_COUNT AND loading.ENDORSEMENT_NO = " + altNo + " AND loading.APPLICATION_ID = dh.APPLICATION_ID) ");
                extraMolaritySQL.Append(" left outer JOIN IL_RATING_CLASS_SETUP_T rt ON (rt.org_id = loading.org_id AND rt.RATING_CLASS_CODE = loading.LOADING_CODE)   ");
                // For headers with an endorsement number above 0 the reference key is compared
                // with ILLUSTRATION_REF_NO_KEY; otherwise it is compared with BASE_DOC_NO_KEY.
                // Only loadings on the basic benefit resolved earlier are counted.
                extraMolaritySQL.Append(" WHERE case when dh.endorsement_no>0 then dh.ILLUSTRATION_REF_NO_KEY else dh.BASE_DOC_NO_KEY end ='" + referenceKey + "' and loading.benefit_code = '" + DocReferencesForBenefitCode.BasicBenefitCode.ToString() + "'" + " ) ");

                DataTable extraMolarityResult = DB.ExecuteQuery(extraMolaritySQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(extraMolarityResult, "ExtraMolarity"));

                // Joins the illustration's medical requirement rows to their setup, lists the
                // short descriptions comma-separated in alphabetical order, and shows '-' when
                // there are none.
                StringBuilder medReqSQL = new StringBuilder(@" SELECT  " + DBSyntax.NVL + "(listagg(uw.short_desc,',' )  WITHIN GROUP (ORDER BY short_desc),'-') medreq FROM IL_POS_MED_DTL_T pos inner join GLAS_UNDWT_REQ_SETUP_T uw on (uw.org_id=pos.org_id and uw.REQ_CODE= pos.uw_code and uw.REQ_TYPE_CODE = pos.REQ_TYPE_CODE and uw.application_id=pos.application_id) ");
                medReqSQL.Append(" " + IlObj.GetWhereCondWithAlias("pos"));

                DataTable medReq = DB.ExecuteQuery(medReqSQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(medReq, "MedReq"));

                // Reads the benefit codes mapped with MAPPING_TYPE 'B' for this product. The
                // result is not bound to the report; it only feeds SetBenefitCode further down.
                StringBuilder benefitCodeSQL = new StringBuilder(@" SELECT BENEFIT_CODE FROM GLAS_SUB_PROD_BENEFIT_MAP_T WHERE ORG_ID='" + IlObj.OrgId.ToString() + "' AND MAIN_PRODUCT_CODE = '" + mainProductCode + "' ");
                benefitCodeSQL.Append(" AND SUB_PRODUCT_CODE ='" + subProductCode + "' and MAPPING_TYPE='B'");

                DataTable benefitCodeResult = DB.ExecuteQuery(benefitCodeSQL.ToString());


                // Picks the organization's nominal rates active on the proposal date, or the
                // creation date when that is null. It sorts them ascending, numbers them with
                // ROWNUM and pivots the first three into Rate1, Rate2 and Rate3. Active rates 8,
                // 10 and 12 give Rate1=8, Rate2=10, Rate3=12; a fourth rate gets no column, and
                // fewer rates leave the extra columns null.
                StringBuilder GrowthRatesSQL = new StringBuilder(@"select * from (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID= '" + IlObj.OrgId.ToString() +
                    "'  AND  TRUNC(NVL(TO_DATE('" + proposal_entry_date + "', 'DD-MM-YYYY'),TO_DATE('" + illustration_Create_Date + "', 'DD-MM-YYYY'))) " +
                    "between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)   ORDER BY RATE)a) Pivot( sum(RATE) for RATE_ID in (1 Rate1,2 Rate2,3 Rate3))");

                DataTable dt_GrowthRates = DB.ExecuteQuery(GrowthRatesSQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(dt_GrowthRates, "GrowthRates"));

                // Builds the same three-column pivot as the growth rates, but from the inflation
                // rate setup.
                StringBuilder InflationRatesSQL = new StringBuilder("select * from (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_INFLATION_RATE_SETUP_T WHERE ORG_ID='" + IlObj.OrgId.ToString() +
                    "'  AND  TRUNC(NVL(TO_DATE('" + proposal_entry_date + "', 'DD-MM-YYYY'),TO_DATE('" + illustration_Create_Date +
                    "', 'DD-MM-YYYY'))) between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)   ORDER BY RATE)a) Pivot( sum(RATE) for RATE_ID in (1 Rate1,2 Rate2,3 Rate3))");

                DataTable dt_InflationRates = DB.ExecuteQuery(InflationRatesSQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(dt_InflationRates, "InflationRates"));

                string Mode = GetDetailBasesMode(DocReferencesForBenefitCode);
                DataTable TopupData = Service.GetIllustrationTopUpDataYearly(IlObj);
                lstDataSources.Add(ReportHelper.GetDataSet(TopupData, "Illustration_TopUp"));
                DataTable RiderData = Service.GetSavedRidersWithDesc(IlObj);
                lstDataSources.Add(ReportHelper.GetDataSet(RiderData, "Illustration_Riders"));
                DataTable IllustrationData = Service.GetIllustrationDetailYearWise(IlObj);
                lstDataSources.Add(ReportHelper.GetDataSet(IllustrationData, "Illustration_IllustrationDetails"));

                // The inflation services receive the proposal entry date when there is one, and
                // otherwise the illustration creation date.
                string value = proposal_entry_date;
                if (String.IsNullOrEmpty(proposal_entry_date))
                    value = illustration_Create_Date;

                DataTable DtInflationData = new DataTable();
                // The product's detail-basis flag selects the data source. 'Y' requests the yearly
                // inflation table; any other value, including null, uses the month-wise table.
                if (ProductInfo.ILLUSTRATION_DETAILS_BASES == "Y")
                {
                    DtInflationData = Service.GetIllustrationInflationData(IlObj, value); }

                else
                {
                    DtInflationData = Service.GetIllustrationInflationDataMonthWise(IlObj, value);
                }
                lstDataSources.Add(ReportHelper.GetDataSet(DtInflationData, "Illustration_InflationData"));
                // Top-up data is fetched again with the chosen date and bound separately as the
                // inflation top-up dataset.
                DataTable DtInflationTopupData = Service.GetIllustrationTopUpDataYearly(IlObj, value);
                lstDataSources.Add(ReportHelper.GetDataSet(DtInflationTopupData, "Illustration_InflationTopUpData"));

                DataTable IFunds = Service.GetIllustrationSelectedFunds(IlObj);
                lstDataSources.Add(ReportHelper.GetDataSet(IFunds, "IllustrationFunds"));

                DataTable SelectedTopUp = Service.GetSavedFAP(IlObj);
                lstDataSources.Add(ReportHelper.GetDataSet(SelectedTopUp, "Illustration_SelectedTopUp"));

                // Pivots the allocation-percentage rates for policy years 1 to 5 into Rate1 to
                // Rate5. The product's allocation notes are the only other column, so the result
                // is one row per distinct notes value. Years 1 and 2 at 60 and 80 give Rate1=60
                // and Rate2=80, with the remaining columns null when no setup row exists for those
                // years.
                string allocationDetails = "SELECT * FROM (SELECT POLICY_TERM,Rate,b.ALLOCATION_NOTES Notes FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b where a.POLICY_TERM IN (1,2,3,4,5) AND a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_ALLOCATION_PERCENTAGE.ToString() + " AND a.BENEFIT_CODE =" + IlObj.BasicBenefitCode.ToString() + " AND a.SUB_PRODUCT_CODE ='" + IlObj.SubProductCode.ToString() + "' AND a.MAIN_PRODUCT_CODE ='" + IlObj.MainProductCode.ToString() + "' AND a.org_id='" + IlObj.OrgId.ToString() + "' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ORDER BY a.POLICY_TERM ) Pivot( sum(RATE) for POLICY_TERM in (1 Rate1,2 Rate2,3 Rate3,4 Rate4,5 Rate5))";
                DataTable allocationResult = DB.ExecuteQuery(allocationDetails);
                lstDataSources.Add(ReportHelper.GetDataSet(allocationResult, "AllocationDetails"));

                // Bonus-allocation rates are left unpivoted, giving one YEAR/RATE row per
                // configured policy term for the product's basic benefit.
                StringBuilder bonusSQL = new StringBuilder(@"SELECT POLICY_TERM as YEAR,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
                bonusSQL.Append(" WHERE a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_BONUS_ALLOCATION.ToString() + " AND a.BENEFIT_CODE =" + IlObj.BasicBenefitCode.ToString() + " AND a.SUB_PRODUCT_CODE ='" + IlObj.SubProductCode.ToString() + "' ");
                bonusSQL.Append(" AND a.MAIN_PRODUCT_CODE ='" + IlObj.MainProductCode.ToString() + "' AND a.org_id='" + IlObj.OrgId.ToString() + "' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE ");
                bonusSQL.Append(" AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
                DataTable dt_Bonus = DB.ExecuteQuery(bonusSQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(dt_Bonus, "Bonus"));


                // Collapses the three charge rate types into a single row. The pivot labels type
                // 21 AdminCharges, 22 IMC and 20 IAC, summing any duplicate rows per type.
                StringBuilder charges = new StringBuilder(@" SELECT * FROM (SELECT RATE_TYPE_ID,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T WHERE ORG_ID ='" +
                    IlObj.OrgId.ToString() + "' AND SUB_PRODUCT_CODE ='" + IlObj.SubProductCode.ToString() + "' " +
                    "AND MAIN_PRODUCT_CODE ='" + IlObj.MainProductCode.ToString() + "' AND BENEFIT_CODE =" + IlObj.BasicBenefitCode.ToString() + "" +
                    " AND RATE_TYPE_ID IN (20,21,22)) Pivot( sum(RATE) for RATE_TYPE_ID in (21 AdminCharges,22 IMC, 20 IAC))");
                DataTable Charges = DB.ExecuteQuery(charges.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(Charges, "Charges"));

                // Lists every active fund configured for the product. H, M and L risk profiles
                // become High, Medium and Low and anything else shows '-'. The fund type
                // description comes from the FUND TYPE parameter setup.
                StringBuilder fundDetails = new StringBuilder(@"SELECT nob3.description, c.FUND_DESC,CASE WHEN c.RISK_PROFILE ='H' THEN 'High' WHEN c.RISK_PROFILE ='M' THEN 'Medium' WHEN c.RISK_PROFILE ='L' THEN 'Low'  ELSE '-' END AS RiskProfile,");
                fundDetails.Append(" FUND_TYPE,TO_CHAR(c.LAUNCH_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') LDate FROM GLAS_SUB_PRODUCT_FUND_T a  INNER JOIN FUND_SETUP_T c ON (c.ORG_ID = a.ORG_ID AND c.FUND_CODE = a.FUND_CODE)");
                fundDetails.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundDetails.Append(" and e.SETUP_NAME='FUND TYPE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = 13 AND nob3.ABBREVIATION = c.FUND_TYPE)");
                fundDetails.Append(" WHERE a.ORG_ID = '" + IlObj.OrgId.ToString() + "' AND c.active = 'Y' AND a.MAIN_PRODUCT_CODE = '" + IlObj.MainProductCode.ToString() + "' AND a.SUB_PRODUCT_CODE = '" + IlObj.SubProductCode.ToString() + "'");
                DataTable dt_FundDetails = DB.ExecuteQuery(fundDetails.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(dt_FundDetails, "Funds"));

                // Lists the funds chosen on this illustration with their launch dates.
                StringBuilder fundDetailsNew = new StringBuilder(@"SELECT f.FUND_DESC AS Fund_Desc, TO_CHAR(TRUNC(f.LAUNCH_DATE),'DD-MON-YYYY') Fund_Date ");
                fundDetailsNew.Append(" FROM TK_ILL_POS_FUNDS a ");
                fundDetailsNew.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) ");
                // This query is parameterized. The WHERE text and the values passed to
                // ExecuteQuery both come from IlObj.GetWhereParams, so both must use the same
                // parameter set.
                fundDetailsNew.Append(" " + DB.GetWhereFromParamWithAlias(IlObj.GetWhereParams, "a") + " ");
                DataTable dt_FundDetailsNew = DB.ExecuteQuery(fundDetailsNew.ToString(), IlObj.GetWhereParams);
                lstDataSources.Add(ReportHelper.GetDataSet(dt_FundDetailsNew, "FundsNew"));

                // SetBenefitCode must run before the header model below is built, because that
                // model copies the BenefitCode field.
                SetBenefitCode(benefitCodeResult);
                // Convert.ToInt32 on the organization, branch and product codes throws for
                // non-numeric values, which sends control to the catch block.
                DocumentHeaderModelILAS DocHeaderModelILAS = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(IlObj.OrgId),
                    MainProductCode = Convert.ToInt32(mainProductCode),
                    BranchId = Convert.ToInt32(IlObj.BranchId),
                    ApplicationId = applicationId,
                    DocNo = docNo,
                    IssueCount = issueCount,
                    SubProductCode = Convert.ToInt32(subProductCode),
                    BenefitCode = BenefitCode
                };

                // Reads the term from the basic-details table into PolicyYear before allocationObj
                // is built.
                SetPolicyYear(dt);
                // This basic benefit code comes from a header model that also carries branch,
                // document and benefit fields, unlike the product-only lookup near the top.
                int basicBenefitCode = (DocHeaderUtilityILAS.GetBasicBenefitCode(DocHeaderModelILAS)).BENEFIT_CODE;
                // The dates passed to the allocation services prefer the illustration entry date.
                // When it is null or empty all three fall back to the header's creation date.
                DocHeaderModelILAS.IssueDate = IlObj.IllustrationEntryDate;
                DocHeaderModelILAS.CreationDate = IlObj.IllustrationEntryDate;
                DocHeaderModelILAS.CommDate = IlObj.IllustrationEntryDate;
                if (String.IsNullOrEmpty(IlObj.IllustrationEntryDate))
                {
                    DocHeaderModelILAS.IssueDate = IlObj.CreationDate;
                    DocHeaderModelILAS.CreationDate = IlObj.CreationDate;
                    DocHeaderModelILAS.CommDate = IlObj.CreationDate;
                }
                // The allocation percentage, admin indexation and admin charges lookups all
                // receive this model.
                AllocationProcessDataModel allocationObj = new AllocationProcessDataModel()
                {
                    BasicBenefitCode = basicBenefitCode,
                    PolicyYear = PolicyYear
                };
                // IssueDate is assigned again with the same fallback just before the allocation
                // calls, so those calls see the entry date or, when that is empty, the creation
                // date.
                DocHeaderModelILAS.IssueDate = IlObj.IllustrationEntryDate;
                if (String.IsNullOrEmpty(IlObj.IllustrationEntryDate))
                    DocHeaderModelILAS.IssueDate = IlObj.CreationDate;
                double Tharawat = DocAllocationService.GetAllocationPercentage(DocHeaderModelILAS, allocationObj);
                // The offer spread is scaled by 100 for display, so 0.05 is passed to the report
                // as 5.
                double Bid = DocAllocationService.GetOfferSpread(DocHeaderModelILAS) * 100.0;
                double AdminIndexation = DocAllocationService.GetAdminIndexation(DocHeaderModelILAS, allocationObj);
                // The indexation result is stored on allocationObj before GetAdminCharges receives
                // that object, so the charges call has the indexation value available.
                allocationObj.AdminIndexation = AdminIndexation;
                double AdminCharges = DocAllocationService.GetAdminCharges(DocHeaderModelILAS, allocationObj);
                // The five fund-slot queries number the illustration's chosen funds with ROWNUM
                // inside a subquery and filter on SerialNo outside it. A direct ROWNUM = 2 filter
                // never matches in Oracle, which is why the subquery is needed. Each slot table
                // therefore holds at most one fund.
                StringBuilder fundD = new StringBuilder(@"SELECT * from ( ");
                fundD.Append(@" SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                fundD.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory ");
                fundD.Append(@" FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundD.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundD.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundD.Append("  " + IlObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 1");

                DataTable fund1 = DB.ExecuteQuery(fundD.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(fund1, "Illustration_Fund1"));
                StringBuilder fundD2 = new StringBuilder(@" SELECT * from ( ");
                fundD2.Append(@" SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, " +
                    " f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundD2.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundD2.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundD2.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundD2.Append("  " + IlObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 2");
                DataTable fund2 = DB.ExecuteQuery(fundD2.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(fund2, "Illustration_Fund2"));
                StringBuilder fundD3 = new StringBuilder(@"SELECT * from ( ");
                fundD3.Append(@" SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, " +
                    " f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundD3.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundD3.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundD3.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundD3.Append("  " + IlObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 3");
                DataTable fund3 = DB.ExecuteQuery(fundD3.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(fund3, "Illustration_Fund3"));
                StringBuilder fundD4 = new StringBuilder(@" SELECT * from ( ");
                fundD4.Append(@" SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, " +
                    " f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundD4.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundD4.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundD4.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundD4.Append("  " + IlObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 4");
                DataTable fund4 = DB.ExecuteQuery(fundD4.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(fund4, "Illustration_Fund4"));
                StringBuilder fundD5 = new StringBuilder(@" SELECT * from ( ");
                fundD5.Append(@" SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, " +
                    " f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) ");
                fundD5.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundD5.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) " + IlObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 5");
                DataTable fund5 = DB.ExecuteQuery(fundD5.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(fund5, "Illustration_Fund5"));
                // With three chosen funds, slots 1 to 3 each hold one row and slots 4 and 5 are
                // empty tables that the .rdlc still receives.
                List<ReportParameter> lstReportParameters = new List<ReportParameter>();

                // If the organization query returned no row, Rows[0] throws here and the catch
                // block reports the error instead of rendering.
                lstReportParameters.Add(new ReportParameter("ImagePath", dt_OrgLogo.Rows[0]["ImageData"].ToString()));
                lstReportParameters.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                lstReportParameters.Add(new ReportParameter("Tharawat", Tharawat.ToString()));
                lstReportParameters.Add(new ReportParameter("Bid", Bid.ToString()));
                lstReportParameters.Add(new ReportParameter("AdminCharges", AdminCharges.ToString()));
                lstReportParameters.Add(new ReportParameter("AdminIndexation", AdminIndexation.ToString()));

                RdlcReportModel dataModel = new RdlcReportModel();
                dataModel.ReportPath = Server.MapPath("../VELMEBEXIllustartion/VELMEBEXIllustartion.rdlc");
                dataModel.DataSources = lstDataSources;
                dataModel.ReportParameters = lstReportParameters.ToArray();
                // Rendering becomes PDF-only whenever a TYPE value was posted, whatever that value
                // is.
                dataModel.RenderPDFOnly = type != "" ? true : false;
                // ReportHelper receives the model, the page's ReportViewer1 control and the
                // response to render into.
                ReportHelper.PrepareReport(dataModel, ReportViewer1, Response);
            }
            catch (Exception ex)
            {
                // Every failure in the pipeline, whether a missing header, a conversion error or a
                // query error, is logged and then written to the response, and the method returns
                // normally.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }


        /// <summary>
        /// Builds almost the same report model for the reference key in DataModel and returns it
        /// instead of rendering. It leaves out the organization dataset, the ImagePath parameter,
        /// the rate_change flag and the inflation-rate pivot. It uses month-wise detail data and
        /// filters growth rates on the creation date alone. On an exception the error is written to
        /// the response and the model is returned with whatever fields were already set.
        /// </summary>
        public RdlcReportModel GetIllustration(CommonParamsDataModel DataModel)
        {
            RdlcReportModel model = new RdlcReportModel();
            try
            {

                List<ReportDataSource> lstDataSources = new List<ReportDataSource>();
                // The header is resolved from the caller's reference key rather than from posted
                // form fields. The PMDNo branch below still reads Request.Form.
                IllustrationHeaderDataModel IlObj = IllustrationHeaderUtility.GetDocObj(DataModel.ReferenceKey);

                DocumentHeaderModelILAS DocReferencesForBenefitCode = new DocumentHeaderModelILAS();
                DocReferencesForBenefitCode.OrgId = IlObj.OrgId;
                DocReferencesForBenefitCode.SubProductCode = IlObj.SubProductCode;
                DocReferencesForBenefitCode.MainProductCode = IlObj.MainProductCode;
                DocReferencesForBenefitCode.BasicBenefitCode = (DocHeaderUtilityILAS.GetBasicBenefitCode(DocReferencesForBenefitCode)).BENEFIT_CODE;
                string illustrationRefNo = IlObj.RefNo;
                string referenceKey = IlObj.ReferenceKey;

                DocumentHeaderModelILAS objForPMD = null;
                DocumentHeaderModelILAS objAlteration = null;
                int altNo = 0;
                // This is the same document lookup as in PrepareReport. It switches to the linked
                // illustration when the simulator flag is posted and sets altNo.
                if (Request.Form["PMDNo"] != null)
                {
                    objForPMD = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Request.Form["PMDNo"]);
                    objForPMD = DocHeaderUtilityILAS.GetDocObj(objForPMD.ReferenceKey, objForPMD.RecordType, objForPMD.DocType);
                    if (Request.Form["FromSimulator"] != null)
                    {
                        objForPMD = DocHeaderUtilityILAS.GetDocObj(objForPMD.ReferenceKey, objForPMD.RecordType, objForPMD.DocType, null, false, true, false, true);
                        referenceKey = objForPMD.IllustrationRefNoKey;
                        // Here both the key and the reference number come from
                        // IllustrationRefNoKey, and that key is what reloads IlObj.
                        illustrationRefNo = objForPMD.IllustrationRefNoKey;
                        IlObj = IllustrationHeaderUtility.GetDocObj(illustrationRefNo);
                    }
                    if (objForPMD.IsAlteration) altNo = Convert.ToInt32(objForPMD.EndorsementNo);
                    else altNo = AlterationServiceILAS.GetLastAlterationDocNo(objForPMD);
                }
                string subProductCode = IlObj.SubProductCode.ToString() ?? "";
                string issueCount = IlObj.IssueCount;
                string docNo = IlObj.DocNo;
                string docYear = IlObj.DocYear;
                string mainProductCode = IlObj.MainProductCode.ToString() ?? "";
                string round_off_name = IlObj.PolicyTerm.ToString() ?? "";
                string applicationId = IlObj.ApplicationId;

                // This narrower basic-details query has no client, address, bank, rate-change or
                // proposal-date columns. Only the creation date is taken from it.
                StringBuilder BasicDetailsSQL = new StringBuilder(@"SELECT IDHT.Master_ref_No AS Application_No, TO_CHAR(a.creation_DATE+ sbpro.validity_days,'" + DateFormats.DD_MON_YYYY_DASH + "') AS ExpiryDate,"
                    + "TO_CHAR(ADD_MONTHS(a.comm_date, a.POLICY_TERM * 12) - 1, 'DD-MON-YYYY') AS Maturity_Date," + DBSyntax.NVL + "(a.TaxStatus,'-') TaxStatus,"
                    + DBSyntax.NVL + "(INITCAP(a.NAME1), '') ParticipantName, "
                    + DBSyntax.NVL + "(INITCAP(a.MIDDLE_NAME1), '') MiddleName, "
                    + DBSyntax.NVL + "(INITCAP(a.LAST_NAME1), '') LastName, ");
                BasicDetailsSQL.Append(" " + DBSyntax.NVL + "(a.AGE1, 0) Age, "
                    + DBSyntax.NVL + "(a.CNIC_NO, 0) CNIC_NO, "
                    + DBSyntax.NVL + "(a.GENDER1, 0) Gender, "
                    + DBSyntax.NVL + "(to_char(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '') COMM_DATE, "
                    + DBSyntax.NVL + "(to_char(a.DOB1, '" + DateFormats.DD_MON_YYYY_DASH + "'), '') DOB, ");
                BasicDetailsSQL.Append(" " + DBSyntax.NVL + "(a.DOC_REFERENCE_NO, '-') ReferenceNo, " + DBSyntax.NVL + "(a.POLICY_TERM, 0) MembershipTerm, " + DBSyntax.NVL + "(a.PAYMENT_TERM, 0) ContTerm, " + DBSyntax.NVL + "(INITCAP(nob3.description) , '-') ModeofPayment, ");
                BasicDetailsSQL.Append(" " +
                    " org.org_desc," +
                    " 'PKR' Currency," +
                    " b.AGENT_NAME || ' - ' || a.AGENT_ID  AgentNamecode," +
                    " INITCAP(nob4.description) || ' ' || a.NAME1 || ' ' || a.MIDDLE_NAME1 || ' ' || a.LAST_NAME1 clientName," +
                    " TO_CHAR(a.CREATION_DATE, 'DD-MM-YYYY') as Illustration_create_date ");
                BasicDetailsSQL.Append(" FROM TK_ILLUSTRATIONHD_POS a LEFT JOIN IL_DOC_HEADER_T IDHT ON (idht.DOC_REFERENCE_NO = a.converted_doc_no AND idht.document_type = 'Q' AND idht.record_type = 'O') LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                BasicDetailsSQL.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                BasicDetailsSQL.Append(" and e.SETUP_NAME='PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = a.payment_mode) left outer join TK_ORGANIZATION_SETUP_T org on (org.org_id = a.org_id)");
                BasicDetailsSQL.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and   ");
                BasicDetailsSQL.Append(" e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID AND e.SETUP_NAME='Title' ) nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob4.ABBREVIATION = a.TITLE) ");
                BasicDetailsSQL.Append(" INNER JOIN AM_AGENT_T b ON (a.ORG_ID=b.ORG_ID and a.AGENT_ID=b.AGENT_ID)  ");
                BasicDetailsSQL.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sbpro on(SBPRO.org_id = a.ORG_ID AND SBPRO.Main_product_code = a.Main_product_code AND SBPRO.sub_product_code = a.SUB_PRODUCT_CODE)  ");
                BasicDetailsSQL.Append(" " + IlObj.GetWhereCondWithAlias("a"));
                DataTable dt = DB.ExecuteQuery(BasicDetailsSQL.ToString());
                // Only illustration_Create_Date is set here. The proposal entry date field is not
                // read in this method.
                if (dt.Rows.Count > 0)
                {
                    illustration_Create_Date = dt.Rows[0]["Illustration_create_date"].ToString();
                }
                lstDataSources.Add(ReportHelper.GetDataSet(dt, "Illustration_BasicDetails"));

                StringBuilder CoverageDetailsSQL = new StringBuilder(@"SELECT " + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(Sum(a.BASIC_CONTRIBUTION_MODAL)), '999,999,999,999,999')),0) TotalContribution,ALLOCATION_NOTES ALLOCATIONNOTES, " +
                    DBSyntax.NVL + "(sp.description, '-') Plan, " + DBSyntax.NVL + "(sp.other_lang_desc, '-') Urdu_Plan_Desc, " +
                    DBSyntax.NVL + "(a.COVER_MULTIPLE, 0) CoverMultiple, " + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(a.SUM_COVERED), '999,999,999,999,999')),0) SumCovered, ");
                CoverageDetailsSQL.Append(" " + DBSyntax.NVL + "(a.CONTRIBUTION_INDEX, 0) * 100 ContIndexation, " + DBSyntax.NVL + "(a.SUM_COVERED_INDEX, 0) * 100 SumCoveredIndexation, " +
                    DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(a.BASIC_CONTRIBUTION_MODAL), '999,999,999,999,999')), 0) Contribution, " + DBSyntax.NVL + "(round(a.BASIC_CONTRIBUTION, 6), 0) AnnualContribution, " +
                    DBSyntax.NVL + "(a.POLICY_TERM, 0) MembershipTerm, " + DBSyntax.NVL + "(a.PAYMENT_TERM, 0) ContTerm, " + DBSyntax.NVL + "(INITCAP(nob3.description), '-') ModeofPayment ");

                CoverageDetailsSQL.Append(" FROM TK_ILLUSTRATIONHD_POS a LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE) ");
                CoverageDetailsSQL.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = a.payment_mode)");
                CoverageDetailsSQL.Append(" " + IlObj.GetWhereCondWithAlias("a"));
                CoverageDetailsSQL.Append(" GROUP BY a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX, ALLOCATION_NOTES, sp.description, sp.other_lang_desc, a.COVER_MULTIPLE, a.SUM_COVERED, a.BASIC_CONTRIBUTION, a.POLICY_TERM, a.PAYMENT_TERM, nob3.description, a.BASIC_CONTRIBUTION_MODAL");

                DataTable dt_CoverageDetails = DB.ExecuteQuery(CoverageDetailsSQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(dt_CoverageDetails, "Illustration_CoverageDetails"));

                StringBuilder extraMolaritySQL = new StringBuilder(@"SELECT LISTAGG(RATING_CLASS_DESC,', ' ) WITHIN GROUP (ORDER BY ORDER_BY_ON) RATING_CLASS_DESC  FROM (");
                extraMolaritySQL.Append(" select distinct CASE LOADING_TYPE WHEN 'RT' THEN 1 WHEN 'CTRY' THEN 2 WHEN 'OC' THEN 3 ELSE 4 END ORDER_BY_ON, CASE LOADING_TYPE WHEN  'RT' THEN RATING_CLASS_DESC ELSE    CASE LOADING_TYPE WHEN 'CTRY' THEN 'RE' WHEN 'OC' THEN 'OE' ELSE 'FE' END || ' '|| loading.LOADING_VALUE || '%o' END RATING_CLASS_DESC ");
                extraMolaritySQL.Append(" FROM il_doc_header_t dh INNER JOIN TK_ILL_DOC_LOADING loading ON (loading.ORG_ID = dh.ORG_ID AND loading.BRANCH_ID = dh.BRANCH_ID AND loading.MAIN_PRODUCT_CODE = dh.MAIN_PRODUCT_CODE AND loading.SUB_PRODUCT_CODE = dh.SUB_PRODUCT_CODE AND loading.TAKAFUL_TYPE = dh.TAKAFUL_TYPE ");
                // Unlike PrepareReport, loadings are matched to the header's own endorsement
                // number, so altNo does not affect this query.
                extraMolaritySQL.Append(" AND loading.DOCUMENT_TYPE = dh.DOCUMENT_TYPE AND loading.DOCUMENT_NO = dh.DOCUMENT_NO AND loading.RECORD_TYPE = dh.RECORD_TYPE AND loading.DOCUMENT_YEAR = dh.DOCUMENT_YEAR AND loading.ISSUE_COUNT = dh.ISSUE_COUNT AND loading.ENDORSEMENT_NO = dh.ENDORSEMENT_NO AND loading.APPLICATION_ID = dh.APPLICATION_ID) ");
                extraMolaritySQL.Append(" left outer JOIN IL_RATING_CLASS_SETUP_T rt ON (rt.org_id = loading.org_id AND rt.RATING_CLASS_CODE = loading.LOADING_CODE)   ");
                extraMolaritySQL.Append(" WHERE case when dh.endorsement_no>0 then dh.ILLUSTRATION_REF_NO_KEY else dh.BASE_DOC_NO_KEY end ='" + referenceKey + "' and loading.benefit_code = '" + DocReferencesForBenefitCode.BasicBenefitCode.ToString() + "'" + " ) ");
                DataTable extraMolarityResult = DB.ExecuteQuery(extraMolaritySQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(extraMolarityResult, "ExtraMolarity"));

                StringBuilder medReqSQL = new StringBuilder(@" SELECT  " + DBSyntax.NVL + "(listagg(uw.short_desc,',' )  WITHIN GROUP (ORDER BY short_desc),'-') medreq FROM IL_POS_MED_DTL_T pos inner join GLAS_UNDWT_REQ_SETUP_T uw on (uw.org_id=pos.org_id and uw.REQ_CODE= pos.uw_code and uw.REQ_TYPE_CODE = pos.REQ_TYPE_CODE and uw.application_id=pos.application_id) ");

                medReqSQL.Append(" " + IlObj.GetWhereCondWithAlias("pos"));

                DataTable medReq = DB.ExecuteQuery(medReqSQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(medReq, "MedReq"));

                StringBuilder benefitCodeSQL = new StringBuilder(@" SELECT BENEFIT_CODE FROM GLAS_SUB_PROD_BENEFIT_MAP_T WHERE ORG_ID='" + IlObj.OrgId.ToString() + "' AND MAIN_PRODUCT_CODE = '" + mainProductCode + "' ");
                benefitCodeSQL.Append(" AND SUB_PRODUCT_CODE ='" + subProductCode + "' and MAPPING_TYPE='B'");

                DataTable benefitCodeResult = DB.ExecuteQuery(benefitCodeSQL.ToString());





                // Selects growth rates active on the creation date and pivots up to three of them
                // into Rate1 to Rate3. With no rows in basic details the date text stays unset,
                // and TO_DATE then receives it as is.
                StringBuilder GrowthRatesSQL = new StringBuilder(@"select * from (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID='" + IlObj.OrgId.ToString() + "'  AND  TO_DATE('" + illustration_Create_Date + "','DD-MM-YYYY') between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)   ORDER BY RATE)a) Pivot( sum(RATE) for RATE_ID in (1 Rate1,2 Rate2,3 Rate3))");

                DataTable dt_GrowthRates = DB.ExecuteQuery(GrowthRatesSQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(dt_GrowthRates, "GrowthRates"));

                // This method uses the plain top-up table and month-wise detail, inflation and
                // inflation top-up tables. No yearly or month-wise choice is made from the product
                // setting.
                DataTable TopupData = Service.GetIllustrationTopUpData(IlObj);
                lstDataSources.Add(ReportHelper.GetDataSet(TopupData, "Illustration_TopUp"));
                DataTable RiderData = Service.GetSavedRidersWithDesc(IlObj);
                lstDataSources.Add(ReportHelper.GetDataSet(RiderData, "Illustration_Riders"));
                DataTable IllustrationData = Service.GetIllustrationDetailMonthWise(IlObj, false);
                lstDataSources.Add(ReportHelper.GetDataSet(IllustrationData, "Illustration_IllustrationDetails"));
                DataTable DtInflationData = Service.GetIllustrationInflationDataMonthWise(IlObj);
                lstDataSources.Add(ReportHelper.GetDataSet(DtInflationData, "Illustration_InflationData"));
                DataTable DtInflationTopupData = Service.GetIllustrationTopUpDataMonthWise(IlObj);
                lstDataSources.Add(ReportHelper.GetDataSet(DtInflationTopupData, "Illustration_InflationTopUpData"));

                DataTable IFunds = Service.GetIllustrationSelectedFunds(IlObj);
                lstDataSources.Add(ReportHelper.GetDataSet(IFunds, "IllustrationFunds"));

                DataTable SelectedTopUp = Service.GetSavedFAP(IlObj);
                lstDataSources.Add(ReportHelper.GetDataSet(SelectedTopUp, "Illustration_SelectedTopUp"));

                string allocationDetails = "SELECT * FROM (SELECT POLICY_TERM,Rate,b.ALLOCATION_NOTES Notes FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b where a.POLICY_TERM IN (1,2,3,4,5) AND a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_ALLOCATION_PERCENTAGE.ToString() + " AND a.BENEFIT_CODE =" + IlObj.BasicBenefitCode.ToString() + " AND a.SUB_PRODUCT_CODE ='" + IlObj.SubProductCode.ToString() + "' AND a.MAIN_PRODUCT_CODE ='" + IlObj.MainProductCode.ToString() + "' AND a.org_id='" + IlObj.OrgId.ToString() + "' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ORDER BY a.POLICY_TERM ) Pivot( sum(RATE) for POLICY_TERM in (1 Rate1,2 Rate2,3 Rate3,4 Rate4,5 Rate5))";
                DataTable allocationResult = DB.ExecuteQuery(allocationDetails);
                lstDataSources.Add(ReportHelper.GetDataSet(allocationResult, "AllocationDetails"));

                StringBuilder bonusSQL = new StringBuilder(@"SELECT POLICY_TERM as YEAR,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
                bonusSQL.Append(" WHERE a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_BONUS_ALLOCATION.ToString() + " AND a.BENEFIT_CODE =" + IlObj.BasicBenefitCode.ToString() + " AND a.SUB_PRODUCT_CODE ='" + IlObj.SubProductCode.ToString() + "' ");
                bonusSQL.Append(" AND a.MAIN_PRODUCT_CODE ='" + IlObj.MainProductCode.ToString() + "' AND a.org_id='" + IlObj.OrgId.ToString() + "' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE ");
                bonusSQL.Append(" AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
                DataTable dt_Bonus = DB.ExecuteQuery(bonusSQL.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(dt_Bonus, "Bonus"));


                StringBuilder charges = new StringBuilder(@" SELECT * FROM (SELECT RATE_TYPE_ID,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T WHERE ORG_ID ='" +
                    IlObj.OrgId.ToString() + "' AND SUB_PRODUCT_CODE ='" + IlObj.SubProductCode.ToString() + "' " +
                    "AND MAIN_PRODUCT_CODE ='" + IlObj.MainProductCode.ToString() + "' AND BENEFIT_CODE =" + IlObj.BasicBenefitCode.ToString() + "" +
                    " AND RATE_TYPE_ID IN (20,21,22)) Pivot( sum(RATE) for RATE_TYPE_ID in (21 AdminCharges,22 IMC, 20 IAC))");
                DataTable Charges = DB.ExecuteQuery(charges.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(Charges, "Charges"));

                StringBuilder fundDetails = new StringBuilder(@"SELECT nob3.description, c.FUND_DESC,CASE WHEN c.RISK_PROFILE ='H' THEN 'High' WHEN c.RISK_PROFILE ='M' THEN 'Medium' WHEN c.RISK_PROFILE ='L' THEN 'Low'  ELSE '-' END AS RiskProfile,");
                fundDetails.Append(" FUND_TYPE,TO_CHAR(c.LAUNCH_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') LDate FROM GLAS_SUB_PRODUCT_FUND_T a  INNER JOIN FUND_SETUP_T c ON (c.ORG_ID = a.ORG_ID AND c.FUND_CODE = a.FUND_CODE)");
                fundDetails.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundDetails.Append(" and e.SETUP_NAME='FUND TYPE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = 13 AND nob3.ABBREVIATION = c.FUND_TYPE)");
                fundDetails.Append(" WHERE a.ORG_ID = '" + IlObj.OrgId.ToString() + "' AND c.active = 'Y' AND a.MAIN_PRODUCT_CODE = '" + IlObj.MainProductCode.ToString() + "' AND a.SUB_PRODUCT_CODE = '" + IlObj.SubProductCode.ToString() + "'");
                DataTable dt_FundDetails = DB.ExecuteQuery(fundDetails.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(dt_FundDetails, "Funds"));

                // As in PrepareReport, BenefitCode must be set from the mapping rows before the
                // header model copies it.
                SetBenefitCode(benefitCodeResult);
                DocumentHeaderModelILAS DocHeaderModelILAS = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(IlObj.OrgId),
                    MainProductCode = Convert.ToInt32(mainProductCode),
                    BranchId = Convert.ToInt32(IlObj.BranchId),
                    ApplicationId = applicationId,
                    DocNo = docNo,
                    IssueCount = issueCount,
                    SubProductCode = Convert.ToInt32(subProductCode),
                    BenefitCode = BenefitCode
                };

                // PolicyYear comes from the MembershipTerm column of this method's own
                // basic-details table.
                SetPolicyYear(dt);

                int basicBenefitCode = (DocHeaderUtilityILAS.GetBasicBenefitCode(DocHeaderModelILAS)).BENEFIT_CODE;
                DocHeaderModelILAS.IssueDate = IlObj.IllustrationEntryDate;
                DocHeaderModelILAS.CreationDate = IlObj.IllustrationEntryDate;
                DocHeaderModelILAS.CommDate = IlObj.IllustrationEntryDate;
                if (String.IsNullOrEmpty(IlObj.IllustrationEntryDate))
                {
                    DocHeaderModelILAS.IssueDate = IlObj.CreationDate;
                    DocHeaderModelILAS.CreationDate = IlObj.CreationDate;
                    DocHeaderModelILAS.CommDate = IlObj.CreationDate;
                }
                AllocationProcessDataModel allocationObj = new AllocationProcessDataModel()
                {
                    BasicBenefitCode = basicBenefitCode,
                    PolicyYear = PolicyYear
                };
                // The allocation figures are derived exactly as in PrepareReport, with
                // AdminIndexation stored on allocationObj before GetAdminCharges.
                double Tharawat = DocAllocationService.GetAllocationPercentage(DocHeaderModelILAS, allocationObj);
                double Bid = DocAllocationService.GetOfferSpread(DocHeaderModelILAS) * 100.0;
                double AdminIndexation = DocAllocationService.GetAdminIndexation(DocHeaderModelILAS, allocationObj);
                allocationObj.AdminIndexation = AdminIndexation;
                double AdminCharges = DocAllocationService.GetAdminCharges(DocHeaderModelILAS, allocationObj);
                // The same five ROWNUM slot queries split the chosen funds into Illustration_Fund1
                // to Illustration_Fund5.
                StringBuilder fundD = new StringBuilder(@"SELECT * from ( ");
                fundD.Append(@" SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                fundD.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory ");
                fundD.Append(@" FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundD.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundD.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundD.Append("  " + IlObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 1");
                DataTable fund1 = DB.ExecuteQuery(fundD.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(fund1, "Illustration_Fund1"));
                StringBuilder fundD2 = new StringBuilder(@"SELECT * from ( ");
                fundD2.Append(@" SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, " +
                    " f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundD2.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundD2.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundD2.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundD2.Append("  " + IlObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 2");
                DataTable fund2 = DB.ExecuteQuery(fundD2.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(fund2, "Illustration_Fund2"));
                StringBuilder fundD3 = new StringBuilder(@"SELECT * from ( ");
                fundD3.Append(@" SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, " +
                    " f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundD3.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundD3.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundD3.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundD3.Append("  " + IlObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 3");
                DataTable fund3 = DB.ExecuteQuery(fundD3.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(fund3, "Illustration_Fund3"));
                StringBuilder fundD4 = new StringBuilder(@" SELECT * from ( ");
                fundD4.Append(@" SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, " +
                    " f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundD4.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundD4.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundD4.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundD4.Append("  " + IlObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 4");
                DataTable fund4 = DB.ExecuteQuery(fundD4.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(fund4, "Illustration_Fund4"));
                StringBuilder fundD5 = new StringBuilder(@"SELECT * from ( ");
                fundD5.Append(@" SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, " +
                    " f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) ");
                fundD5.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundD5.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) " + IlObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 5");
                DataTable fund5 = DB.ExecuteQuery(fundD5.ToString());
                lstDataSources.Add(ReportHelper.GetDataSet(fund5, "Illustration_Fund5"));
                // There is no ImagePath parameter here. It is the only one PrepareReport sends
                // that this method omits.
                List<ReportParameter> lstReportParameters = new List<ReportParameter>();
                lstReportParameters.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                lstReportParameters.Add(new ReportParameter("Tharawat", Tharawat.ToString()));
                lstReportParameters.Add(new ReportParameter("Bid", Bid.ToString()));
                lstReportParameters.Add(new ReportParameter("AdminCharges", AdminCharges.ToString()));
                lstReportParameters.Add(new ReportParameter("AdminIndexation", AdminIndexation.ToString()));
                // The path is resolved against the current request with Server.MapPath, so this
                // method needs an active HTTP context.
                model.ReportPath = Server.MapPath("../VELMEBEXIllustartion/VELMEBEXIllustartion.rdlc");
                model.DataSources = lstDataSources;
                model.ReportParameters = lstReportParameters.ToArray();

            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
            // The caller receives the model even after an exception. In that case ReportPath,
            // DataSources or ReportParameters may still be unset.
            return model;
        }


        #endregion

        /// <summary>
        /// Returns the product's ILLUSTRATION_DETAILS_BASES value with null treated as 'M'. It
        /// returns an empty string when no product setup row matches the organization and product
        /// codes.
        /// </summary>
        public string GetDetailBasesMode(DocumentHeaderModelILAS DocObj)
        {
            // The codes are inserted unquoted and compared as numbers.
            StringBuilder LSQL = new StringBuilder(@"SELECT NVL(ILLUSTRATION_DETAILS_BASES,'M')  FROM GLAS_SUB_PRODUCT_SETUP_T WHERE ORG_ID = " + DocObj.OrgId + " AND MAIN_PRODUCT_CODE = " + DocObj.MainProductCode + " AND SUB_PRODUCT_CODE = " + DocObj.SubProductCode);
            DataTable Ltable = DB.ExecuteQuery(LSQL.ToString());
            // Only the first column of the first row is read. If several setup rows match, the
            // others are ignored.
            if (Ltable.Rows.Count > 0)
            {
                return Ltable.Rows[0][0].ToString();
            }
            return string.Empty;
        }
    }
}
