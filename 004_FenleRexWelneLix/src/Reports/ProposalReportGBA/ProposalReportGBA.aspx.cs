/*
 * Gathers every section of a takaful proposal form from the database and renders it through an
 * RDLC report viewer. Page_Load calls PrepareReport on the first request. PrepareReport resolves
 * the document header from the posted request, then runs one query per report section and wraps
 * each DataTable as a named ReportDataSource in the order it was run. Three kinds of state are
 * shared between sections: the filled header model, the client code and entry type chosen from the
 * payer flag, and two date fields that the participant query fills and the nominee query reads.
 * Some queries inline values escaped by ToSqlLiteral; others append a filter built from the
 * header's where-parameters and pass those same parameters to ExecuteQuery. Any exception is
 * logged and written to the response in place of the report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using System.Data;
using FenleRex.WelneLix.Services.RiskManagement;
using System.Text.RegularExpressions;
using System.Text;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;


namespace FenleRex.WelneLix.Reports.ProposalReportGBA
{
    public partial class ProposalReportGBA : System.Web.UI.Page
    {
        QuestionnaireService Service = new QuestionnaireService();
        /// <summary>
        /// Creation date of the linked illustration, as DD-MM-YYYY text from the participant query.
        /// It stays null when that query returns no row, and the nominee section uses it as the
        /// fallback reference date for guardian ages.
        /// </summary>
        string illustration_Create_Date;
        /// <summary>
        /// Proposal entry date, falling back to the proposal date, as text from the participant
        /// query. The nominee query reads it, so the participant section must run before the
        /// nominee section.
        /// </summary>
        string proposal_entry_date;

        protected void Page_Load(object sender, EventArgs e)
        {

            // Only a non-postback request builds the report data; postbacks do not re-run the
            // queries here.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }

        }

        /// <summary>
        /// Runs one query per report section in a fixed order and adds each result to rds right
        /// after it runs. It then hands the sources, with two image parameters, to ReportHelper.
        /// The header lookup must come first because every later query filters on its values. A
        /// ReportDataSource name must match a dataset name in the RDLC file, so the names passed to
        /// GetDataSet tie each section to the layout.
        /// </summary>
        public void PrepareReport()
        {
            // Every failure below ends in the catch block, including the missing-header exception,
            // so the page shows an error instead of a partial report.
            try
            {
                // Report data sources in the order the sections are queried; each entry is added
                // right after its query.
                List<ReportDataSource> rds = new List<ReportDataSource>();

                // The header model is first resolved from the request. A posted ReferenceKey then
                // replaces it entirely, so the key wins over any other request values.
                DocumentHeaderModelILAS objDocumentHeaderModel = DocHeaderUtilityILAS.GetDocObjForReport(this.Request);
                if (this.Request.Form["ReferenceKey"] != null)
                    objDocumentHeaderModel = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(this.Request.Form["ReferenceKey"]);
                // Stays null until the header row is found. The two fund sections read its
                // where-parameters, and they only run after it is set, because a missing header
                // throws first.
                IllustrationHeaderDataModel objIllustrationHeaderDataModel = null;
                StringBuilder sbDocQuery = DocHeaderUtilityILAS.GetDocQuery(objDocumentHeaderModel);
                // The header query is bound with the model's where-parameters, and only its first
                // row is used below.
                DataTable dtDocHeader = DB.ExecuteQuery(sbDocQuery.ToString(), objDocumentHeaderModel.GetWhereParams);

                DataTable dtParticipantDetails, dtOwnerInfo, dtResidentialInfo, dtAddress1, dtAddress2, dtProductQuestions, dtReferee, dtAMLQuestions, dtMedicalHistory, dtTakafulPlans, dtFundQuestions, dtOccupation, dtSelectedFunds, dtNominee, dtTakafulBenefits, dtPaymentMethod, dtInsuranceTakaful, dtFamilyHistory, dtBeneficiaryN, dtFam, dtFin, dtEXIS, dtPrior, dtIden, dtClientDetails, dtOrg;

                #region Takaful Illustration Header
                if (dtDocHeader.Rows.Count > 0)
                {
                    DataRow drsa = dtDocHeader.Rows[0];
                    // FillHeader copies the row into the model. PayerCode is derived from the
                    // filled model, and only then is the illustration model taken from it. Later
                    // sections read PayerCode and IsPayerSame, so this order matters.
                    objDocumentHeaderModel = DocHeaderUtilityILAS.FillHeader(drsa, objDocumentHeaderModel, null);
                    objDocumentHeaderModel.PayerCode = DocHeaderUtilityILAS.GetPayerCode(objDocumentHeaderModel, null);
                    objIllustrationHeaderDataModel = objDocumentHeaderModel.GetIllustration();
                }
                else
                {
                    // Caught below, where it is logged and written to the response.
                    throw new Exception("Document Not Found");
                }
                #endregion

                // Entry type and client code for the address, contact, occupation, family-history
                // and client-detail queries. By default they are the insured client with 'CL';
                // they switch to the payer with 'PY' when the payer is a different person.
                string Type = "CL";
                string ClientCode = objDocumentHeaderModel.ClientCode;
                // A non-empty TYPE form value later switches rendering to PDF only. A missing
                // value becomes an empty string, so that later check never sees null.
                string Language_chk = Request.Form["TYPE"] ?? string.Empty;
                // Kept as raw text here; it is parsed to a number only in the sales-tools section.
                string Partner_ID_dtl = Request.Form["PARTNER_ID"];

                // ClientCode and Type switch together, so queries that filter on both stay
                // consistent with each other.
                if (!objDocumentHeaderModel.IsPayerSame)
                {
                    ClientCode = objDocumentHeaderModel.PayerCode;
                    Type = "PY";
                }


                // Participant details: one row per header matching master reference, issue count
                // and document type, widened by the left joins below. More rows appear when a
                // joined table holds several matches, such as more than one correspondence
                // address.
                StringBuilder sbParticipantDetails = new StringBuilder();
                sbParticipantDetails.Append(@" SELECT nob6.description title,a.ILLUSTRATION_REF_NO,a.BANK_REF_NO AS Proposal_Ref_No,");
                // For Application_No, quotations (document type Q) show the master reference.
                // Otherwise the base document number is cut before its first dash, so '1234-2'
                // prints as '1234', and a number without a dash is shown whole.
                sbParticipantDetails.Append(@" CASE WHEN A.DOCUMENT_TYPE = 'Q' THEN a.Master_ref_No WHEN INSTR(a.BASE_DOC_NO, '-') > 0 THEN SUBSTR(a.BASE_DOC_NO, 1, INSTR(a.BASE_DOC_NO,'-')-1) ELSE a.BASE_DOC_NO END AS Application_No,");
                // Policy_No is the document reference for document type P and the converted policy
                // number for any other type. Height and weight are assembled as text, so 5 and 8
                // print as '5 ft, 8 Inches'. BusinessAddress is filled only when the joined
                // address has type 5.
                sbParticipantDetails.Append(@" CASE WHEN A.DOCUMENT_TYPE = 'P' THEN A.DOC_REFERENCE_NO ELSE A.CONVERTED_POLICY_NO END AS Policy_No, a.Issue_Count,a.CURRENCY_CODE, c.spouse_name spousename, c.height || ' ft, ' || c.height_INCHES || ' Inches' AS Height, c.bmi,
                                c.WEIGHT || ' ' || c.WEIGHT_SCALE AS Weight, CASE WHEN ad.ADDRESS_TYPE = 5 THEN ad.address_description ELSE '' END AS BusinessAddress, ");
                // Only one correspondence address is joined per row, and BusinessAddress and
                // ResidentialAddress both come from it, so at most one of them is non-empty on a
                // row. SingleLife shows '-' when the payer-same tag is null.
                sbParticipantDetails.Append(@" CASE WHEN ad.ADDRESS_TYPE = 2 THEN ad.address_description ELSE '' END AS ResidentialAddress, nvl(A.PAYER_SAME_TAG,'-') AS SingleLife, ");
                // MobileNo prefers the home phone and falls back to the mobile phone only when the
                // home phone is null. ResidentialNo always shows the home phone.
                sbParticipantDetails.Append(@" pro.ANNUAL_SALARY,C.AGE,amt.PARTNER_ID,amt.PARTNER_NAME,APBT.PARTNER_BRANCH_NAME AS BranchName, apbt.branch_manual_code AS BranchCode,
                                E.OCCUPATION_DESC AS Occupation,F.DESCRIPTION AS OccupationDes,G.ACCOUNT_NO AS AccountNo,G.ACCOUNT_TITLE As AccountTitle,GB.BANK_NAME As BankName, G.BRANCH_CODE as BranchCode,
                                nob5.description TitleofBusiness, cont.email,CASE WHEN cont.Home_phone is NULL THEN cont.mobile_phone ELSE cont.Home_phone END AS MobileNo, cont.Home_phone ResidentialNo,");
                sbParticipantDetails.Append(@"pro.DESIGNATION Designation,pro.EMPLOYER_DETAIL EmpName,pro.DAILY_DUTIES ExactDailyDuties,");
                // PROPOSAL_ENTRY_DATE falls back to PROPOSAL_DATE when the entry date is null and
                // is cut to the day before formatting. NAME joins three name parts with single
                // spaces, and Oracle treats a null part as empty, so a missing middle name leaves
                // two spaces.
                sbParticipantDetails.Append(@" con.country_desc addCountry, ci.city_name addCity, CO.COUNTRY_DESC AS NATIONALITY, c.PLACE_OF_BIRTH,A.BASE_DOC_NO, a.DOC_REFERENCE_NO, (a.NAME1 ||' '|| a.MIDDLE_NAME1 ||' '|| a.LAST_NAME1) AS NAME, A.CLIENT_CODE, A.PAYER_SAME_TAG,TO_CHAR(Trunc(nvl(A.PROPOSAL_ENTRY_DATE,a.PROPOSAL_DATE)),'" + DateFormats.DD_MON_YYYY_DASH + "') AS PROPOSAL_ENTRY_DATE, ");
                sbParticipantDetails.Append(@"C.FATHER_NAME, C.MOTHER_NAME,TO_CHAR(a.DOB1,'" + DateFormats.DD_MON_YYYY_DASH + "') AS DOB, ");
                // Any GENDER1 other than 'M', including null, prints 'Female'. NextDueDate adds
                // one payment period to the truncated proposal date: 12 months for mode A, 6 for
                // H, 3 for Q, and 1 for every other mode, including null.
                sbParticipantDetails.Append(@" CASE WHEN a.GENDER1 = 'M' THEN 'Male' ELSE 'Female' END AS GENDER,CASE WHEN a.PAYMENT_MODE = 'A' THEN TO_CHAR(ADD_MONTHS(trunc(a.PROPOSAL_DATE), 12), 'Mon-DD-YYYY') WHEN a.PAYMENT_MODE = 'H' THEN TO_CHAR(ADD_MONTHS(trunc(a.PROPOSAL_DATE), 6), 'Mon-DD-YYYY') WHEN a.PAYMENT_MODE = 'Q' THEN TO_CHAR(ADD_MONTHS(trunc(a.PROPOSAL_DATE), 3), 'Mon-DD-YYYY') ELSE TO_CHAR(ADD_MONTHS(trunc(a.PROPOSAL_DATE), 1), 'Mon-DD-YYYY') END AS NextDueDate, ");
                sbParticipantDetails.Append(@"cont.COMMUNICATION_CHANNEL COMMCHANNEL,");
                // MATURITY_DATE is the commencement date plus POLICY_TERM years, minus one day; a
                // 10-year term adds 120 months and then steps back a day. It is formatted
                // DD-MM-YYYY, unlike the other dates in this select.
                sbParticipantDetails.Append(@" nob3.DESCRIPTION AS RELIGION, nob4.DESCRIPTION AS MARITAL_STATUS_DESC, nvl(TO_CHAR(c.CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "'),'') CNIC_ISSUE_DATE, TO_CHAR(c.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_EXPIRY_DATE,TO_CHAR(ADD_MONTHS(a.COMM_DATE,a.POLICY_TERM *12) -1,'DD-MM-YYYY') MATURITY_DATE, ");

                sbParticipantDetails.Append(@"c.CNIC_NO, ");
                // Read back right after the query and reused in the nominee section as the
                // guardian-age fallback date.
                sbParticipantDetails.Append(@"TO_CHAR(B.CREATION_DATE, 'DD-MM-YYYY') as Illustration_create_date");

                sbParticipantDetails.Append(" FROM IL_DOC_HEADER_T A");
                // The illustration is matched by rebuilding its composite key from eight columns
                // joined with commas and comparing that string with BASE_DOC_NO_KEY. The order and
                // separators in this concatenation must match how that key is stored.
                sbParticipantDetails.Append(" LEFT JOIN TK_ILLUSTRATIONHD_POS B ON (a.BASE_DOC_NO_KEY = B.org_id || ',' || B.branch_id || ',' || B.main_product_code || ',' || B.sub_product_code || ',' || B.document_year || ',' || B.issue_count || ',' || B.application_id || ',' || B.document_no)");
                // GetRelationWhere supplies the shared document-key join between the two aliases,
                // and the CLIENT_CODE test narrows it to the header client's own record.
                sbParticipantDetails.Append(" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND A.CLIENT_CODE=C.CLIENT_CODE)");
                sbParticipantDetails.Append(" LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T pro ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "pro") + " AND A.CLIENT_CODE = pro.CLIENT_CODE)");
                sbParticipantDetails.Append(" LEFT JOIN IL_DOC_CLIENT_BANK_T G ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "G") + " AND A.CLIENT_CODE = G.CLIENT_CODE)");
                sbParticipantDetails.Append(" LEFT JOIN GL_BANK_SETUP_T GB ON G.ORG_ID =GB.ORG_ID AND G.BANK_CODE=GB.BANK_CODE");
                // The occupation description comes from the professional record's occupation code.
                // Its group description is then reached through that occupation's CODE.
                sbParticipantDetails.Append(" LEFT OUTER JOIN  GLAS_OCCUPATION_SETUP_T E ON (e.org_id = a.org_id AND E.OCCUPATION_CODE=pro.OCCUPATION)");
                sbParticipantDetails.Append(" LEFT OUTER JOIN OCCUPTION_GROUP_T F ON A.ORG_ID=F.ORG_ID AND E.CODE=F.CODE");

                // Partner name, branch name and branch code come from the header's partner and
                // partner branch.
                sbParticipantDetails.Append(" LEFT OUTER JOIN AM_PARTNER_T amt ON (a.ORG_ID = amt.ORG_ID AND a.PARTNER_ID = amt.PARTNER_ID)");//organization mapping
                sbParticipantDetails.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T APBT ON (a.ORG_ID = APBT.ORG_ID AND a.partner_id = APBT.partner_id AND a.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID)");//organization mapping
                // Each nobN subquery follows the same lookup pattern. It joins header and detail
                // setup rows for one SETUP_NAME, keeps those under the global parameter
                // application id and the header's org, and matches the abbreviation stored on the
                // client row to yield a readable DESCRIPTION.
                sbParticipantDetails.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELIGION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = C.RELIGION_CODE)");
                sbParticipantDetails.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='MARITAL STATUS' ) nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob4.ABBREVIATION = C.MARITAL_STATUS)");
                sbParticipantDetails.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='NATURE OF BUSINESS' ) nob5 ON (nob5.ORG_ID = a.org_id AND nob5.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob5.ABBREVIATION = pro.NATURE_OF_BUSINESS)");
                sbParticipantDetails.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='CLIENT TITLE' ) nob6 ON (nob6.ORG_ID = a.org_id AND nob6.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob6.ABBREVIATION = c.title)");
                // Only addresses flagged for correspondence are joined here.
                sbParticipantDetails.Append(" LEFT OUTER JOIN IL_DOC_ADDRESS_T ad ON(" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + " AND Ad.CLIENT_CODE = a.CLIENT_CODE AND ad.CORRESPONDENCE_TAG = 'Y' ) ");
                // Contact details are joined on ClientCode rather than the header's client code.
                // When the payer differs, the email and phones shown are therefore the payer's.
                sbParticipantDetails.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "cont") + " AND cont.CLIENT_CODE = '" + ToSqlLiteral(ClientCode) + "')");
                sbParticipantDetails.Append(" LEFT JOIN COUNTRY CO ON C.NATIONALITY_CODE=CO.COUNTRY_CODE ");
                sbParticipantDetails.Append(" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)");
                sbParticipantDetails.Append(" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code)");
                // The three filters are inlined as literals; ToSqlLiteral doubles any single quote
                // in each value before it is placed between the quotes.
                sbParticipantDetails.Append(" WHERE A.MASTER_REF_NO='" + ToSqlLiteral(objDocumentHeaderModel.MasterRefNo) + "' AND A.ISSUE_COUNT = '" + ToSqlLiteral(objDocumentHeaderModel.IssueCount) + "' AND A.DOCUMENT_TYPE = '" + ToSqlLiteral(objDocumentHeaderModel.DocType) + "'");

                dtParticipantDetails = DB.ExecuteQuery(sbParticipantDetails.ToString());

                // With no row, both date fields stay null, and the nominee query then receives
                // empty strings for them through ToSqlLiteral.
                if (dtParticipantDetails.Rows.Count > 0)
                {
                    // Only the first row's dates are kept, even when the joins produced several
                    // rows.
                    illustration_Create_Date = dtParticipantDetails.Rows[0]["Illustration_create_date"].ToString();
                    proposal_entry_date = dtParticipantDetails.Rows[0]["PROPOSAL_ENTRY_DATE"].ToString();
                }

                rds.Add(ReportHelper.GetDataSet(dtParticipantDetails, "ParticipantDetails"));


                // Address-type codes for the address sections: 5 filters Address2 and 2 filters
                // ResidentialInfo. The owner-info query repeats these two values as literals
                // instead of using these variables.
                int ADDRESS_TYPE = 5;
                int PERMANANT_AERESS = 2;

                #region Ownerinfo 
                // Owner information for the client chosen above. Each header row joins that
                // client's type-5 address as ad and type-2 address as ad1, and every address and
                // location column prefers ad1 through NVL, falling back to ad. A row survives only
                // if one of the two addresses has entry type 'PY'. The inner join on personal info
                // drops headers with no record for that client.
                StringBuilder sbOwnerInfo = new StringBuilder
                    ("  SELECT DISTINCT ad.ENTRY_TYPE " +
                    "  ," + DBSyntax.NVL + "(A.PAYER_SAME_TAG,'Y') PAYER_SAME_TAG " +
                    "  , " + DBSyntax.NVL + "(ad1.address_description, ad.address_description) Address " +
                    "  , " + DBSyntax.NVL + "(con.country_desc,'') Country " +
                    "  , " + DBSyntax.NVL + "(ci.city_name,'') City " +
                    "  , (c.FIRST_NAME ||' '|| c.MIDDLE_NAME ||' '|| c.LAST_NAME) AS NAME " +
                    "  , nob.DESCRIPTION as Title " +
                    "  , TO_CHAR(C.CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_ISSUE_DATE " +
                    "  , TO_CHAR(C.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_EXPIRY_DATE " +
                    "  , C.CNIC_NO, nob3.description Relation " +

                    "  FROM IL_DOC_HEADER_T A  " +
                    "  LEFT OUTER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") +
                    " AND ad.address_type = 5 AND ad.CLIENT_CODE = '" + ToSqlLiteral(ClientCode) + "')  " +
                    "  LEFT OUTER JOIN IL_DOC_ADDRESS_T ad1 ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad1") +
                    " AND ad1.address_type = 2 AND ad1.CLIENT_CODE = '" + ToSqlLiteral(ClientCode) + "')  " +
                    "  INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") +
                    " AND c.CLIENT_CODE = '" + ToSqlLiteral(ClientCode) + "') " +
                    "  LEFT JOIN COUNTRY CO ON (C.NATIONALITY_CODE=CO.COUNTRY_CODE)  " +
                    "  LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = nvl(ad1.country_code , ad.country_code )" +
                    " AND ci.STATE_CODE = nvl(ad1.state_code , ad.state_code )" +
                    " AND ci.CITY_CODE = nvl(ad1.city_code , ad.city_code ))  " +
                    "  LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = nvl(ad1.country_code , ad.country_code )) " +
                    "  LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p,"
                    + " GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID"
                    + " and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' )"
                    + " nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '"
                    + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = c.relation_code) " +

                    "  LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p,"
                    + " GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID"
                    + " and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='CLIENT TITLE' )"
                    + " nob ON (nob.ORG_ID = a.org_id AND nob.APPLICATION_ID = '"
                    + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob.ABBREVIATION = c.title) " +

                    "  WHERE A.MASTER_REF_NO='" +
                    ToSqlLiteral(objDocumentHeaderModel.MasterRefNo) + "' AND A.ISSUE_COUNT = '" +
                    ToSqlLiteral(objDocumentHeaderModel.IssueCount) +
                    "' AND (ad.ENTRY_TYPE = 'PY' OR ad1.ENTRY_TYPE = 'PY') ");

                // Headers here are filtered by master reference and issue count only, so several
                // document types can each give a row before DISTINCT collapses identical ones.
                dtOwnerInfo = DB.ExecuteQuery(sbOwnerInfo.ToString());
                rds.Add(ReportHelper.GetDataSet(dtOwnerInfo, "OwnerInfo"));
                #endregion

                #region ResidentialInfo

                // Residential info lists the insured client's ('CL') type-2 addresses together
                // with that client's person record. The address text is ADDRESS_DESCRIPTION only
                // when CURRENT_ADDRESS is 'Y'; for any other value, including null, it is
                // CURRENT_ADDRESS_DESC.
                StringBuilder sbResidentialInfo = new StringBuilder
                    (" SELECT DISTINCT ad.ENTRY_TYPE, ad.CORRESPONDENCE_TAG " +
                    " ," + DBSyntax.NVL + "(A.PAYER_SAME_TAG,'Y') PAYER_SAME_TAG " +
                    " ,CASE WHEN ad.CURRENT_ADDRESS = 'Y' THEN ad.address_description ELSE ad.CURRENT_ADDRESS_DESC END Address " +
                    " , " + DBSyntax.NVL + "(con.country_desc,'') Country " +
                    " , " + DBSyntax.NVL + "(ci.city_name,'') City " +
                    " , (c.FIRST_NAME ||' '|| c.MIDDLE_NAME ||' '|| c.LAST_NAME) AS NAME " +
                    " , TO_CHAR(C.CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_ISSUE_DATE " +
                    " ,TO_CHAR(C.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_EXPIRY_DATE " +
                    " ,C.CNIC_NO,p.STATE_NAME, nob3.description Relation " +

                    //ADDRESS TYPE 2 PERMANANET
                    //ADDRESS TYPE 5 CORRESP

                    " FROM IL_DOC_HEADER_T A  " +
                    " INNER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") +
                    " and ad.CLIENT_CODE = a.CLIENT_CODE)  " +
                    " INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C  ON ("
                    + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.CLIENT_CODE = ad.CLIENT_CODE) " +
                    " LEFT JOIN COUNTRY CO ON (C.NATIONALITY_CODE=CO.COUNTRY_CODE)  " +
                    " LEFT OUTER JOIN COUNTRY_STATE_T p on ad.STATE_CODE=p.STATE_CODE " +
                    " LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code" +
                    " AND ci.STATE_CODE = ad.state_code" +
                    " AND ci.CITY_CODE = ad.city_code)  " +
                    " LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code)" +
                    " LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p"
                    + ", GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID"
                    + " and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' )"
                    + " nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '"
                    + ProjectGlobalValues.GlobalParameterAppId.ToString()
                    + "' AND nob3.ABBREVIATION = c.relation_code) " +

                    " WHERE A.MASTER_REF_NO='" + ToSqlLiteral(objDocumentHeaderModel.MasterRefNo) + "'" +
                    " AND A.ISSUE_COUNT = '" + ToSqlLiteral(objDocumentHeaderModel.IssueCount) + "'" +
                    " AND ad.ENTRY_TYPE = 'CL'" +
                    " AND ad.ADDRESS_TYPE =" + PERMANANT_AERESS.ToString() + " ");
                dtResidentialInfo = DB.ExecuteQuery(sbResidentialInfo.ToString());
                rds.Add(ReportHelper.GetDataSet(dtResidentialInfo, "ResidentialInfo"));

                #endregion

                #region Address1
                // Address1 is the correspondence address of the client chosen above, under entry
                // type Type, along with that client's mobile and email. The current-address test
                // is the reverse of ResidentialInfo: only 'N' takes CURRENT_ADDRESS_DESC, and 'Y'
                // or null takes ADDRESS_DESCRIPTION. The contact join lists every document-key
                // column explicitly and matches on the address's client.
                StringBuilder sbAddress1 = new StringBuilder
                        (" SELECT DISTINCT CASE WHEN ad.current_address = 'N' THEN ad.current_address_desc ELSE ad.address_description END AS Address_Desc, "
                        + "ad.current_address Current_Address_Tag, "
                        + "ad.ADDRESS_TYPE addresstype "
                        + " , " + DBSyntax.NVL + "(con.country_desc, '') Country, "
                        + " " + DBSyntax.NVL + "(ci.city_name, '') City "
                        + " , cont.mobile_phone MobileNo,cont.email,p.STATE_NAME "
                        + " FROM IL_DOC_HEADER_T A  "
                        + " INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C  ON (" +
                        DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " and c.CLIENT_CODE='" +
                        ToSqlLiteral(ClientCode) + "') "
                        + " INNER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") +
                        " AND ad.CLIENT_CODE = c.CLIENT_CODE)  "
                        + " LEFT JOIN COUNTRY CO ON (C.NATIONALITY_CODE=CO.COUNTRY_CODE)  "
                        + " LEFT OUTER JOIN COUNTRY_STATE_T p on ad.STATE_CODE =p.STATE_CODE"
                        + " LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)  "
                        + " LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code) "
                        + " LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = c.relation_code)  "
                        + " LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (cont.ORG_ID=a.ORG_ID AND cont.BRANCH_ID=a.BRANCH_ID AND cont.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE AND cont.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE AND cont.TAKAFUL_TYPE=a.TAKAFUL_TYPE AND cont.DOCUMENT_TYPE=a.DOCUMENT_TYPE AND cont.DOCUMENT_NO=a.DOCUMENT_NO AND cont.RECORD_TYPE=a.RECORD_TYPE AND cont.DOCUMENT_YEAR=a.DOCUMENT_YEAR AND cont.ISSUE_COUNT=a.ISSUE_COUNT AND cont.ENDORSEMENT_NO=a.ENDORSEMENT_NO AND cont.APPLICATION_ID=a.APPLICATION_ID AND cont.CLIENT_CODE = ad.CLIENT_CODE)"
                        + " WHERE A.MASTER_REF_NO='" + ToSqlLiteral(objDocumentHeaderModel.MasterRefNo) + "'"
                        + " AND A.ISSUE_COUNT = '" + ToSqlLiteral(objDocumentHeaderModel.IssueCount) + "'"
                        + " AND ad.ENTRY_TYPE = '" + Type + "'"
                        + " AND ad.CORRESPONDENCE_TAG ='Y' ");
                dtAddress1 = DB.ExecuteQuery(sbAddress1.ToString());
                rds.Add(ReportHelper.GetDataSet(dtAddress1, "Address1"));

                #endregion

                #region Address2

                // Address2 lists the insured client's ('CL') addresses of type ADDRESS_TYPE (5).
                // The number is placed inside quotes, so it reaches the database as the literal
                // '5'. Country here comes from the address's own country code through the CO
                // alias.
                StringBuilder sbAddress2 = new StringBuilder
                    (" SELECT DISTINCT ad.address_description Address,p.STATE_NAME, ad.ADDRESS_TYPE addresstype "
                    + " , " + DBSyntax.NVL + "(co.country_desc,'') Country "
                    + " , " + DBSyntax.NVL + "(ci.city_name,'') City "
                    + " FROM IL_DOC_HEADER_T A  "
                    + " INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C  ON ("
                    + DocHeaderUtilityILAS.GetRelationWhere("a", "c") +
                    " and c.CLIENT_CODE = a.CLIENT_CODE) "
                    + " INNER JOIN IL_DOC_ADDRESS_T ad ON ("
                    + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") +
                    " AND ad.CLIENT_CODE = c.CLIENT_CODE )  "
                    + " LEFT JOIN COUNTRY CO ON (ad.country_code = CO.COUNTRY_CODE) "
                    + "LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code"
                    + " AND ci.STATE_CODE = ad.state_code"
                    + " AND ci.CITY_CODE = ad.city_code)  "
                    + " LEFT OUTER JOIN COUNTRY_STATE_T p on ad.STATE_CODE=p.STATE_CODE"
                    + " LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p"
                    + ", GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID"
                    + " and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' ) "
                    + "nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '"
                    + ProjectGlobalValues.GlobalParameterAppId.ToString() +
                    "' AND nob3.ABBREVIATION = c.relation_code) "
                    + " WHERE A.MASTER_REF_NO='" + ToSqlLiteral(objDocumentHeaderModel.MasterRefNo) + "' "
                    + "AND A.ISSUE_COUNT = '" + ToSqlLiteral(objDocumentHeaderModel.IssueCount) + "'"
                    + " AND ad.ENTRY_TYPE = 'CL'"
                    + " AND ad.address_type = '" + ADDRESS_TYPE + "' ");
                dtAddress2 = DB.ExecuteQuery(sbAddress2.ToString());
                rds.Add(ReportHelper.GetDataSet(dtAddress2, "Address2"));

                #endregion

                #region Product Questions

                // Need-analysis questions for the document's product, excluding the AML/CFT
                // factor. The inner query sorts by factor display order and then question display
                // order. RowNum in the outer query is assigned after that sort, so SerialNo counts
                // 1, 2, 3 in printed order. An answer of 300 prints 'Yes', 301 prints 'No', and
                // any other value or no answer prints '-'.
                StringBuilder DocumentQuery = new StringBuilder(
                " SELECT RowNum AS SerialNo,question_id,questiondesc, otherlangdesc,ans,REMARKS FROM " +
                " (SELECT q.question_id,q.question_desc questiondesc,q.other_language_desc otherlangdesc," +
                " CASE WHEN ans.ANSWER = 300 THEN 'Yes' WHEN ans.ANSWER = 301 THEN 'No' ELSE '-' END AS ans,ans.REMARKS,a.display_order,q.RISK_PROFILE_FACTOR_ID FROM GLAS_SUB_PROD_QUESTIONS_T a");
                // The header is joined by org and product codes only; the full document filter
                // comes from the WHERE text appended below.
                DocumentQuery.Append(@" LEFT OUTER JOIN IL_DOC_HEADER_T h ON(h.org_id = a.org_id AND h.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND h.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
                DocumentQuery.Append(@" INNER JOIN PF_RISK_PROF_QUESTION_SETUP_T q ON(q.org_id = a.org_id AND q.question_id = a.question_id)");
                DocumentQuery.Append(@" LEFT JOIN PF_RISK_PROFILE_FACTOR_T RPF ON(q.org_id = RPF.ORG_ID AND q.RISK_PROFILE_FACTOR_ID = RPF.FACTOR_ID)");
                DocumentQuery.Append(@" LEFT OUTER JOIN CHECKLIST_ANSWERS_T ans ON (ans.ORG_ID = a.ORG_ID AND ans.QUESTION_ID = a.QUESTION_ID AND ");
                // Answers are found through a checklist key rebuilt from twelve header columns, in
                // a fixed order and separated by commas, with '-MEMBER' appended. Changing the
                // order or separator here stops every answer from matching.
                DocumentQuery.Append(@" ans.CHECKLIST_KEY = h.ORG_ID  || ',' || h.BRANCH_ID  || ',' || h.MAIN_PRODUCT_CODE || ',' || h.TAKAFUL_TYPE || ',' || h.DOCUMENT_TYPE || ',' || h.DOCUMENT_NO || ',' || h.RECORD_TYPE || ',' ||");
                DocumentQuery.Append(@" h.DOCUMENT_YEAR || ',' || h.ISSUE_COUNT || ',' || h.ENDORSEMENT_NO || ',' || h.APPLICATION_ID || ',' || h.SUB_PRODUCT_CODE || '-MEMBER')");
                // The filter text built for alias h is appended as the WHERE clause, and the same
                // parameter collection goes to ExecuteQuery with it.
                DocumentQuery.Append(" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "h") + " ");
                DocumentQuery.Append(@" AND a.main_product_code = '" + ToSqlLiteral(objDocumentHeaderModel.MainProductCode.ToString()) + "' AND a.sub_product_code = '" + ToSqlLiteral(objDocumentHeaderModel.SubProductCode.ToString()) + "'");
                // RPF is left-joined but tested in this condition. A question without a factor row
                // compares against null and drops out, both here and in the AML query.
                DocumentQuery.Append(@" and Q.QUESTION_TYPE = 'NEED_ANALYSIS' and RPF.FACTOR_DESC != 'AML/CFT' ORDER BY RPF.display_order, a.display_order)	 ");

                dtProductQuestions = DB.ExecuteQuery(DocumentQuery.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtProductQuestions, "ProductQuestions"));

                #endregion

                #region Referee 
                StringBuilder sbReferee = new StringBuilder
                    (" SELECT b.EMP_NAME AS Referee_Name FROM IL_DOC_HEADER_T a ");
                // The referee name is found by matching the header's BANK_REPRESENTATIVE_NAME
                // against the partner referee EMP_ID.
                sbReferee.Append(@" LEFT OUTER JOIN AM_PARTNER_REFREE_T b ON a.ORG_ID = b.ORG_ID AND a.PARTNER_ID = b.PARTNER_ID AND a.BANK_REPRESENTATIVE_NAME = b.EMP_ID ");
                sbReferee.Append(" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a") + " ");
                dtReferee = DB.ExecuteQuery(sbReferee.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtReferee, "Referee"));
                #endregion

                #region AML Questions
                // Same shape as the product-questions query, but the factor test is reversed to
                // keep only the AML/CFT factor; SerialNo starts again at 1 for this list.
                StringBuilder DocumentQueryaml = new StringBuilder(
                " SELECT RowNum AS SerialNo,question_id,questiondesc,otherlangdesc,ans,REMARKS FROM");
                DocumentQueryaml.Append(" (SELECT q.question_id,q.question_desc questiondesc,q.other_language_desc otherlangdesc,");
                DocumentQueryaml.Append(" CASE WHEN ans.ANSWER = 300 THEN 'Yes' WHEN ans.ANSWER = 301 THEN 'No' ELSE '-' END AS ans,ans.REMARKS,a.display_order,q.RISK_PROFILE_FACTOR_ID FROM GLAS_SUB_PROD_QUESTIONS_T a");
                DocumentQueryaml.Append(@" LEFT OUTER JOIN IL_DOC_HEADER_T h ON(h.org_id = a.org_id AND h.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND h.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
                DocumentQueryaml.Append(@" INNER JOIN PF_RISK_PROF_QUESTION_SETUP_T q ON(q.org_id = a.org_id AND q.question_id = a.question_id)");
                DocumentQueryaml.Append(@" LEFT JOIN PF_RISK_PROFILE_FACTOR_T RPF ON(q.org_id = RPF.ORG_ID AND q.RISK_PROFILE_FACTOR_ID = RPF.FACTOR_ID)");
                DocumentQueryaml.Append(@" LEFT OUTER JOIN CHECKLIST_ANSWERS_T ans ON(ans.ORG_ID = a.ORG_ID AND ans.QUESTION_ID = a.QUESTION_ID AND ");
                DocumentQueryaml.Append(@" ans.CHECKLIST_KEY = h.ORG_ID || ',' || h.BRANCH_ID || ',' || h.MAIN_PRODUCT_CODE || ',' || h.TAKAFUL_TYPE || ',' || h.DOCUMENT_TYPE || ',' || h.DOCUMENT_NO || ',' || h.RECORD_TYPE || ',' ||");
                DocumentQueryaml.Append(@" h.DOCUMENT_YEAR || ',' || h.ISSUE_COUNT || ',' || h.ENDORSEMENT_NO || ',' || h.APPLICATION_ID || ',' || h.SUB_PRODUCT_CODE || '-MEMBER')");
                DocumentQueryaml.Append(" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "h") + " ");
                DocumentQueryaml.Append(@" AND a.main_product_code = '" + ToSqlLiteral(objDocumentHeaderModel.MainProductCode.ToString()) + "' AND a.sub_product_code = '" + ToSqlLiteral(objDocumentHeaderModel.SubProductCode.ToString()) + "'");
                DocumentQueryaml.Append(@" and Q.QUESTION_TYPE = 'NEED_ANALYSIS' and RPF.FACTOR_DESC = 'AML/CFT' ORDER BY RPF.display_order, a.display_order)	");

                dtAMLQuestions = DB.ExecuteQuery(DocumentQueryaml.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtAMLQuestions, "AMLQuestions"));
                #endregion

                #region Medical History
                StringBuilder DocumentQuerymh = new StringBuilder(
                " select 'abc' test from dual	");
                dtMedicalHistory = DB.ExecuteQuery(DocumentQuerymh.ToString());
                rds.Add(ReportHelper.GetDataSet(dtMedicalHistory, "MedicalHistory"));
                #endregion

                #region Takaful Plans / Takaful Riders Information
                // Plan and rider rows, one per rider joined to the header and ordered by the
                // benefit mapping's display order. PLAN shows the sub-product description for
                // mapping type 'B', or '-' when that is missing, and the benefit description for
                // any other type.
                StringBuilder sbTakafulPlans = new StringBuilder
                    (" SELECT CASE WHEN GSP.MAPPING_TYPE = 'B' THEN " + DBSyntax.NVL + "(sp.description, '-') ELSE C.BENEFIT_DESC END AS PLAN,");
                // FACE_VALUE: calculation type 2 shows the monthly amount, type 3 shows '0',
                // benefit code 3 shows a percentage of the modal sum covered, and anything else
                // shows the rider sum assured. For example, SA_PERCENT 25 with 1000000 gives '25%
                // of 1,000,000.00'. The calculation type is tested first, so benefit 3 with type 2
                // or 3 follows the type.
                sbTakafulPlans.Append(" CASE WHEN NVL(C.CALCULATION_TYPE_IL, 0) = 2 THEN NVL(TO_CHAR(R.MONTHLY_AMOUNT, 'FM999,999,999,999.00'), '0') WHEN NVL(C.CALCULATION_TYPE_IL, 0) = 3 THEN '0'");
                sbTakafulPlans.Append(" WHEN C.BENEFIT_CODE = 3 THEN TO_CHAR(NVL(R.SA_PERCENT, 0)) || '% of ' || NVL(TO_CHAR(A.SUM_COVERED_MODAL, 'FM999,999,999,999.00'), '0') ELSE TO_CHAR(NVL(R.SUM_ASSURED, 0), 'FM999,999,999,999.00') END AS FACE_VALUE,");
                sbTakafulPlans.Append(" GSP.MAPPING_TYPE,a.SUM_COVERED,NVL(a.POLICY_FEE,0) as Policy_Fee,a.ANF_OPTION as Anf_option,TO_CHAR(a.TOTAL_CONTRIBUTION_MODAL,'FM999,999,999,999') AS TotalContribution,c.BENEFIT_DESC Riders,a.BASIC_CONTRIBUTION_MODAL as CONTRIBUTION,");
                sbTakafulPlans.Append(" " + DBSyntax.NVL + "(r.RIDER_TERM, 0) PlanTerm," + DBSyntax.NVL + "(r.PAYMENT_TERM, 0) ContributionTerm,");
                // AnnualContribution adds the loading to the rider's modal contribution, with a
                // missing part counted as 0; 1200 plus 150 gives 1350.
                sbTakafulPlans.Append(" " + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL, 0) + " + DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) AnnualContribution,");
                sbTakafulPlans.Append(" " + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL, 0)  BASIC_CONTRIBUTION,r.contribution_modal MonthlyCont,");
                sbTakafulPlans.Append(" " + DBSyntax.NVL + "(a.COVER_MULTIPLE, 0) CoverMultiple,");
                // Both index rates are multiplied by 100 for display, so 0.05 becomes 5, and a
                // null rate becomes 0.
                sbTakafulPlans.Append(" " + DBSyntax.NVL + "(a.SUM_COVERED_INDEX * 100,0) AS IndexationSumCovered, ");
                sbTakafulPlans.Append(" " + DBSyntax.NVL + "(a.CONTRIBUTION_INDEX * 100,0) AS IndexationAnnualCont,");
                // Payment-mode codes A, H, Q and M become words, and any other code shows '-'.
                sbTakafulPlans.Append(" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'Annually' WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly'");
                sbTakafulPlans.Append(" WHEN a.PAYMENT_MODE = 'Q' THEN 'Quarterly' WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly' ELSE '-' END AS ModeOfPayment FROM IL_DOC_HEADER_T a");
                sbTakafulPlans.Append(" LEFT JOIN TK_ILLUSTRATIONHD_POS ILP ON (a.BASE_DOC_NO_KEY = ILP.org_id || ',' || ILP.branch_id || ',' || ILP.main_product_code || ',' || ILP.sub_product_code || ',' || ILP.document_year || ',' || ILP.issue_count || ',' || ILP.application_id || ',' || ILP.document_no) ");
                sbTakafulPlans.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON(sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
                // Riders are joined to the header by the shared document key. A header with no
                // riders still gives one row, with null rider columns.
                sbTakafulPlans.Append(" LEFT OUTER JOIN TK_ILL_DOC_RIDERS r  ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + ")");
                sbTakafulPlans.Append(" LEFT JOIN GLAS_SUB_PROD_BENEFIT_MAP_T GSP ON(r.ORG_ID = GSP.ORG_ID AND r.MAIN_PRODUCT_CODE = GSP.MAIN_PRODUCT_CODE AND r.SUB_PRODUCT_CODE = GSP.SUB_PRODUCT_CODE AND r.BENEFIT_CODE = GSP.BENEFIT_CODE)");
                sbTakafulPlans.Append(" LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c ON(c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID)");
                sbTakafulPlans.Append(" left outer JOIN IL_DOC_STATUS_SETUP_T  b ON (b.ORG_ID = a.ORG_ID AND b.STATUS_CODE  = a.undwt_status)");
                sbTakafulPlans.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
                sbTakafulPlans.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='MAIN PRODUCT'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' ");
                sbTakafulPlans.Append(" and e.Org_id='" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' AND nob3.ABBREVIATION = to_char(a.MAIN_PRODUCT_CODE))");
                sbTakafulPlans.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
                sbTakafulPlans.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='PAYMENT MODE'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' ");
                sbTakafulPlans.Append(" and e.Org_id='" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "') nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' AND nob4.ABBREVIATION = a.payment_mode)");
                // The document filter for alias a closes the query, and the same where-parameters
                // are bound at execution.
                sbTakafulPlans.Append(" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a") + " ");
                sbTakafulPlans.Append("  ORDER BY GSP.DISPLAY_ORDER ");
                dtTakafulPlans = DB.ExecuteQuery(sbTakafulPlans.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtTakafulPlans, "TakafulPlans"));
                #endregion

                #region Fund Questions

                // Fund distribution: every fund set up for the sub-product, joined to the
                // illustration's fund rows. The illustration filter is moved into the join
                // condition by replacing 'where' with 'and' in the generated text. String.Replace
                // is case-sensitive and replaces every occurrence.
                StringBuilder DocumentQueryfund = new StringBuilder(
                " SELECT f.FUND_DESC FundDesc,a.FUND_SHARE FundDistribution,f.OTHER_LANG_DESC FROM GLAS_SUB_PRODUCT_FUND_T b ");
                DocumentQueryfund.Append(" LEFT OUTER JOIN TK_ILL_POS_FUNDS a ON (    b.org_id = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ");
                DocumentQueryfund.Append(" and a.fund_code=b.fund_code  " + DB.GetWhereFromParamWithAlias(objIllustrationHeaderDataModel.GetWhereParams, "a").Replace("where", "and") + ") ");
                DocumentQueryfund.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON(f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE) ");
                // Funds with a null or zero share are dropped. This also drops funds the
                // illustration has no row for, so only funds with an actual allocation appear.
                DocumentQueryfund.Append(" where " + DBSyntax.NVL + "(a.FUND_SHARE,0) <> 0 and b.ORG_ID = '" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "' AND b.SUB_PRODUCT_CODE = '" + ToSqlLiteral(objDocumentHeaderModel.SubProductCode.ToString()) + "' AND b.MAIN_PRODUCT_CODE = '" + ToSqlLiteral(objDocumentHeaderModel.MainProductCode.ToString()) + "' ");
                // Bound with the illustration model's where-parameters rather than the document's,
                // because the filter inside the join was built from that model.
                dtFundQuestions = DB.ExecuteQuery(DocumentQueryfund.ToString(), objIllustrationHeaderDataModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtFundQuestions, "Funds"));
                #endregion

                #region OCCUPATION

                // Occupation of the client chosen above, reached from the header through the
                // client record and the professional record to the occupation setup.
                StringBuilder OccupationQuery = new StringBuilder(
                " SELECT A.OCCUPATION, B.OCCUPATION_DESC, A.ANNUAL_SALARY, A.LENGTH_OF_SERVICE FROM IL_DOC_HEADER_T AA");
                OccupationQuery.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T IDCT ON AA.ORG_ID = idct.ORG_ID AND AA.BRANCH_ID = idct.BRANCH_ID AND AA.MAIN_PRODUCT_CODE = idct.MAIN_PRODUCT_CODE AND AA.SUB_PRODUCT_CODE = idct.SUB_PRODUCT_CODE AND AA.TAKAFUL_TYPE = idct.TAKAFUL_TYPE AND AA.DOCUMENT_TYPE = idct.DOCUMENT_TYPE AND AA.RECORD_TYPE = idct.RECORD_TYPE AND AA.DOCUMENT_YEAR = idct.DOCUMENT_YEAR AND AA.ISSUE_COUNT = idct.ISSUE_COUNT AND AA.ENDORSEMENT_NO = idct.ENDORSEMENT_NO AND AA.APPLICATION_ID = idct.APPLICATION_ID AND AA.DOCUMENT_NO = idct.DOCUMENT_NO AND AA.CLIENT_CODE = idct.CLIENT_CODE");
                OccupationQuery.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_PROF_INFO_T A ON (A.ORG_ID = idct.ORG_ID AND A.BRANCH_ID = idct.BRANCH_ID AND A.MAIN_PRODUCT_CODE = idct.MAIN_PRODUCT_CODE AND A.SUB_PRODUCT_CODE = idct.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE = idct.TAKAFUL_TYPE AND A.DOCUMENT_TYPE = idct.DOCUMENT_TYPE AND A.RECORD_TYPE = idct.RECORD_TYPE AND A.DOCUMENT_YEAR = idct.DOCUMENT_YEAR AND A.ISSUE_COUNT = idct.ISSUE_COUNT AND A.ENDORSEMENT_NO = idct.ENDORSEMENT_NO AND A.APPLICATION_ID = idct.APPLICATION_ID AND A.DOCUMENT_NO = idct.DOCUMENT_NO AND A.CLIENT_CODE = idct.CLIENT_CODE)");
                OccupationQuery.Append(" LEFT OUTER JOIN GLAS_OCCUPATION_SETUP_T B ON (A.ORG_ID = B.ORG_ID AND A.OCCUPATION = B.OCCUPATION_CODE)");
                OccupationQuery.Append(" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "AA") + " ");
                // Testing IDCT in WHERE drops headers with no client row for ClientCode, so for
                // this client the left joins act as inner joins.
                OccupationQuery.Append(" AND IDCT.CLIENT_CODE = '" + ToSqlLiteral(ClientCode) + "' ");

                dtOccupation = DB.ExecuteQuery(OccupationQuery.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtOccupation, "Occupation"));
                #endregion

                #region Funds

                // All of the illustration's fund rows ordered by fund code. Unlike the Funds
                // section, zero shares are included.
                StringBuilder DocumentQuerysf = new StringBuilder(
                " SELECT a.fund_share FundShare ,f.fund_code FundCode");
                DocumentQuerysf.Append(" FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) ");
                DocumentQuerysf.Append(" " + DB.GetWhereFromParamWithAlias(objIllustrationHeaderDataModel.GetWhereParams, "a") + " ORDER BY f.fund_code");

                dtSelectedFunds = DB.ExecuteQuery(DocumentQuerysf.ToString(), objIllustrationHeaderDataModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtSelectedFunds, "SelectedFunds"));

                #endregion

                #region Nominee 
                // Nominee rows, one per beneficiary joined to the header. Guardian columns are
                // filled only when IS_GUARDIAN is 'Y' and are null otherwise.
                StringBuilder sbBeneficiary = new StringBuilder
                    (" SELECT b.IS_GUARDIAN, b.age Age,b.BENEFICIARY_NAME,b.CNIC_NO AS CNICNo,TO_CHAR(b.cnic_issue_date,'" + DateFormats.DD_MON_YYYY_DASH + "') CNICID,nob3.DESCRIPTION Relation,");
                // In Oracle an empty string is null, so PERCENTAGE <> '' is never true and '%' is
                // always appended: 50 becomes '50%', and a null percentage becomes '%'.
                sbBeneficiary.Append(" b.PERCENTAGE || CASE WHEN b.PERCENTAGE  <> '' THEN '' ELSE '%' END AS SharePerc,b.mobile_no MobileNo,b.BENEFICIARY_EMAIL,");
                sbBeneficiary.Append(" TO_CHAR(trunc(b.DOB),'dd-mm-yyyy') as DOB, ");
                sbBeneficiary.Append(" CASE WHEN b.IS_GUARDIAN = 'Y' THEN b.GUARDIAN_NAME ELSE NULL END AS GUARDIAN_NAME,");
                // Guardian_Age is the number of whole years between the guardian's birth date and
                // a reference date. The reference is the proposal entry date, or the illustration
                // creation date when that is null. For example, 437 months gives FLOOR(437 / 12) =
                // 36. Both dates are pasted in as text and parsed as DD-MM-YYYY.
                sbBeneficiary.Append(" CASE WHEN b.IS_GUARDIAN = 'Y' THEN FLOOR(MONTHS_BETWEEN(TRUNC(NVL(TO_DATE('" + ToSqlLiteral(proposal_entry_date) + "', 'DD-MM-YYYY'), ");
                sbBeneficiary.Append(" TO_DATE('" + ToSqlLiteral(illustration_Create_Date) + "', 'DD-MM-YYYY'))), b.GUARDIAN_DOB) / 12) ELSE NULL END AS Guardian_Age, ");

                sbBeneficiary.Append(" CASE WHEN b.IS_GUARDIAN = 'Y' THEN b.GUARDIAN_CNIC_NO ELSE NULL END AS GUARDIAN_CNIC_NO, ");
                sbBeneficiary.Append(" CASE WHEN b.IS_GUARDIAN = 'Y' THEN nob4.description ELSE NULL END AS Guardian_Relation FROM IL_DOC_HEADER_T a");
                sbBeneficiary.Append(" LEFT OUTER JOIN IL_DOC_BENEFICIARY_T b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + ") ");
                sbBeneficiary.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
                sbBeneficiary.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                sbBeneficiary.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "') ");
                // Relation descriptions match on org and abbreviation; the application and org
                // filters sit inside the subquery. nob4 below does the same for the guardian's
                // relation code.
                sbBeneficiary.Append(" nob3 ON (nob3.ORG_ID = b.org_id  AND nob3.ABBREVIATION = b.RELATION_CODE)");
                sbBeneficiary.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
                sbBeneficiary.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                sbBeneficiary.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "') ");
                sbBeneficiary.Append(" nob4 ON (nob4.ORG_ID = b.org_id  AND nob4.ABBREVIATION = b.GUARDIAN_RELATION_CODE)");
                // Only the document filter ends this query, and the same where-parameters are
                // bound when it runs.
                sbBeneficiary.Append(" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a") + "");

                dtNominee = DB.ExecuteQuery(sbBeneficiary.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtNominee, "Nominee"));


                #endregion

                #region Takaful Benefits
                // Distinct benefit description, contribution and term from the riders. The inner
                // joins return no rows when the header has no riders or a rider has no benefit
                // setup.
                StringBuilder sbTakafulBenefits = new StringBuilder
                    (" SELECT distinct c.BENEFIT_DESC BEN_TYPE,r.CONTRIBUTION BASIC_CONTRIBUTION,r.RIDER_TERM FROM IL_DOC_HEADER_T a ");
                sbTakafulBenefits.Append(" INNER JOIN TK_ILL_DOC_RIDERS r  ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + ")");
                sbTakafulBenefits.Append(" INNER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID)");
                sbTakafulBenefits.Append(" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a"));

                dtTakafulBenefits = DB.ExecuteQuery(sbTakafulBenefits.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtTakafulBenefits, "TakafulBenefits"));
                #endregion

                #region Payment Method Information 

                // Payment instruments from receipts. A receipt header appears once for each of its
                // detail lines that carries this master reference. The instrument type is
                // described through the 'INSTRUMENT TYPE' lookup, and the bank name comes from the
                // drawn-on bank.
                StringBuilder DocumentQuerypm = new StringBuilder(
                " SELECT nob3.description PaymentMethod, ");
                DocumentQuerypm.Append(" a.INSTRUMENT_NUMBER ChequeNo,b.BANK_NAME BANKNAME,DRAWN_ON BranchNoName,to_char(a.KNOCKOFF_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') PR_DATE ,INSTRUMENT_AMOUNT INST_AMOUNT");
                DocumentQuerypm.Append(" FROM IL_PR_HEADER_T a ");
                // A receipt's detail lines are matched on org, branch, receipt number, year and
                // month.
                DocumentQuerypm.Append(" inner join IL_PR_DETAIL_T pd on (a.org_id=pd.org_id and a.BRANCH_ID= pd.BRANCH_ID" +
                    " and  a.RECEIPT_NO = pd.RECEIPT_NO and a.PR_YEAR=pd.PR_YEAR and a.PR_MONTH=pd.PR_MONTH) ");
                DocumentQuerypm.Append(" LEFT JOIN GL_BANK_SETUP_T b ON (b.ORG_ID = a.ORG_ID AND b.BANK_CODE = a.DRAWN_ON_BANK)");
                DocumentQuerypm.Append(" LEFT JOIN GL_BANK_BRANCH_SETUP_T br ON (br.ORG_ID = a.ORG_ID AND br.BANK_CODE = a.BANK_CODE and br.BRANCH_CODE=  a.BRANCH_CODE)");
                DocumentQuerypm.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'INSTRUMENT TYPE' AND e.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId.ToString() + "' ");
                DocumentQuerypm.Append(" AND e.Org_id = '" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId.ToString() + "' AND nob3.ABBREVIATION = a.INSTRUMENT_TYPE)");
                // Only the master reference is filtered, so receipts for every issue count and
                // document type of that reference are included.
                DocumentQuerypm.Append(" WHERE pd.master_ref_no ='" + ToSqlLiteral(objDocumentHeaderModel.MasterRefNo) + "'");

                dtPaymentMethod = DB.ExecuteQuery(DocumentQuerypm.ToString());
                rds.Add(ReportHelper.GetDataSet(dtPaymentMethod, "PaymentMethod"));
                #endregion

                #region Insurance/Takaful Replacement Information 
                StringBuilder DocumentQueryrp = new StringBuilder(
                " select 'abc' test from dual	");
                dtInsuranceTakaful = DB.ExecuteQuery(DocumentQueryrp.ToString());
                rds.Add(ReportHelper.GetDataSet(dtInsuranceTakaful, "InsuranceTakaful"));
                #endregion

                #region Family History
                // Family members of the client chosen above who are marked as dependents.
                // DEPENDENT shows Yes or No. Health codes E, V, G and P map to Excellent, Very
                // Good, Good and Poor, and any other code shows '-'.
                StringBuilder DocumentQueryFH = new StringBuilder
                    ("   SELECT CASE WHEN B.DEPENDENT_TAG = 'Y' THEN 'Yes' ELSE 'No' END AS DEPENDENT, C.NO_OF_DEPENDENTS,B.PERSON_NAME Name,B.AGE,CASE WHEN B.STATE_OF_HEALTH='E' THEN 'Excellent' WHEN B.STATE_OF_HEALTH='P' THEN 'Poor' WHEN B.STATE_OF_HEALTH='G' THEN 'Good' WHEN B.STATE_OF_HEALTH='V' THEN 'Very Good' ELSE '-' END AS STATE_OF_HEALTH,e.occupation_desc Occupation,nob4.DESCRIPTION AS RELATIONShip,b.INDIVIDUAL_INCOME MONTHLY_INCOME,");
                DocumentQueryFH.Append(" INDIVIDUAL_INCOME FROM IL_DOC_HEADER_T A ");
                DocumentQueryFH.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T IDCT ON A.ORG_ID = idct.ORG_ID AND A.BRANCH_ID = idct.BRANCH_ID AND A.MAIN_PRODUCT_CODE = idct.MAIN_PRODUCT_CODE AND A.SUB_PRODUCT_CODE = idct.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE = idct.TAKAFUL_TYPE AND A.DOCUMENT_TYPE = idct.DOCUMENT_TYPE AND A.RECORD_TYPE = idct.RECORD_TYPE AND A.DOCUMENT_YEAR = idct.DOCUMENT_YEAR AND A.ISSUE_COUNT = idct.ISSUE_COUNT AND A.ENDORSEMENT_NO = idct.ENDORSEMENT_NO AND A.APPLICATION_ID = idct.APPLICATION_ID AND A.DOCUMENT_NO = idct.DOCUMENT_NO AND idct.CLIENT_CODE = '" + ToSqlLiteral(ClientCode) + "' ");
                // Family rows are tied to the client record's document key and filtered to
                // ClientCode again.
                DocumentQueryFH.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_FAM_HIST_T B ON (" + DocHeaderUtilityILAS.GetRelationWhere("IDCT", "B") + " AND B.CLIENT_CODE = '" + ToSqlLiteral(ClientCode) + "') ");
                DocumentQueryFH.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T C ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.CLIENT_CODE = '" + ToSqlLiteral(ClientCode) + "')");
                // The occupation code is converted to text before it is compared with the family
                // row's occupation value.
                DocumentQueryFH.Append(" LEFT OUTER JOIN GLAS_OCCUPATION_SETUP_T E ON (e.org_id = a.org_id AND to_char(e.occupation_code) = b.occupation)");
                DocumentQueryFH.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                DocumentQueryFH.Append(" AND e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "')  nob4 ON (nob4.ORG_ID = a.org_id  AND nob4.ABBREVIATION = b.RELATION_CODE)");
                // Testing DEPENDENT_TAG in WHERE removes non-dependents, and also removes headers
                // that have no family row at all.
                DocumentQueryFH.Append(" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a") + " AND B.DEPENDENT_TAG = 'Y' ");

                dtFamilyHistory = DB.ExecuteQuery(DocumentQueryFH.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtFamilyHistory, "FamilyHistory"));
                #endregion

                #region Beneficiary Nominee Information 

                StringBuilder DocumentQuerytbn;

                // Beneficiaries of the latest posted endorsement. The CTE takes the highest
                // ENDORSEMENT_NO among headers that match the document filter without its
                // endorsement part, counting only rows whose POSTING_TAG is 'Y', with null treated
                // as 'N'. With endorsements 0, 1 and 2 where only 2 is unposted, End_No is 1.
                DocumentQuerytbn = new StringBuilder
                    (" WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b " +
                     DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");

                DocumentQuerytbn.Append(" GROUP BY b.org_id, b.record_type) SELECT a.CONVERTED_POLICY_NO,a.DOC_REFERENCE_NO,a.DOCUMENT_NO,");
                DocumentQuerytbn.Append(" nob4.DESCRIPTION GUARDIAN_RELATION_CODE,");
                DocumentQuerytbn.Append(" case when b.IS_GUARDIAN = 'Y' then b.GUARDIAN_CNIC_NO else null end as GUARDIAN_CNIC_NO,");
                DocumentQuerytbn.Append(" b.PERCENTAGE,b.AGE,b.BENEFICIARY_NAME,case when b.IS_GUARDIAN = 'Y' then nob3.DESCRIPTION else null end as GUARDIAN_RELATION,b.CNIC_NO AS CNIC_NO_,");
                DocumentQuerytbn.Append(" case when b.IS_GUARDIAN = 'Y' then b.GUARDIAN_NAME else null end as GUARDIAN_NAME");
                DocumentQuerytbn.Append(" FROM IL_DOC_HEADER_T a");
                // Only the header at End_No is kept, matched on the same org and record type as
                // the CTE group.
                DocumentQuerytbn.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) " +
                    "LEFT OUTER JOIN IL_DOC_BENEFICIARY_T b ON");
                // Beneficiaries are joined on eleven document-key columns listed here, up to and
                // including ENDORSEMENT_NO.
                DocumentQuerytbn.Append(" a.ORG_ID =b.ORG_ID AND a.BRANCH_ID =b.BRANCH_ID AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND ");
                DocumentQuerytbn.Append(" a.TAKAFUL_TYPE =b.TAKAFUL_TYPE AND a.DOCUMENT_TYPE =b.DOCUMENT_TYPE AND a.DOCUMENT_NO =b.DOCUMENT_NO AND a.RECORD_TYPE =b.RECORD_TYPE AND ");
                DocumentQuerytbn.Append(" a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  AND a.ISSUE_COUNT =b.ISSUE_COUNT AND a.ENDORSEMENT_NO =b.ENDORSEMENT_NO ");
                DocumentQuerytbn.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                DocumentQuerytbn.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "') ");
                DocumentQuerytbn.Append(" nob3 ON (nob3.ORG_ID = b.org_id  AND nob3.ABBREVIATION = b.GUARDIAN_RELATION_CODE)");
                DocumentQuerytbn.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                DocumentQuerytbn.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "') ");
                DocumentQuerytbn.Append(" nob4 ON (nob4.ORG_ID = b.org_id  AND nob4.ABBREVIATION = b.RELATION_CODE)");
                // The outer filter repeats the endorsement-free filter and the posting test. The
                // endorsement-free parameter set is therefore the one that must be bound, and it
                // is used in both places.
                DocumentQuerytbn.Append(@" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");

                dtBeneficiaryN = DB.ExecuteQuery(DocumentQuerytbn.ToString(), objDocumentHeaderModel.GetWhereParamsWihoutEndorsement);

                // Registered under the short dataset name 'B'.
                rds.Add(ReportHelper.GetDataSet(dtBeneficiaryN, "B"));
                #endregion

                #region Occupation and income details of Individual and Family
                // Occupation and income for the payer code. Before grouping, each income source of
                // the professional record is a separate row. LISTAGG then joins their
                // descriptions, sorted, into one comma-separated SOURCE per group, such as
                // 'Business,Salary'. An employment type of 1 shows '-' instead of the looked-up
                // type.
                StringBuilder occ = new StringBuilder(
                " SELECT E.OCCUPATION_DESC,D.DESIGNATION,D.LENGTH_OF_SERVICE AS LENGTH_OF_SERVICE,D.RETIREMENT_AGE AS RETIREMENT_AGE,LISTAGG(nob3.description,',') WITHIN GROUP (ORDER BY nob3.description) AS SOURCE, ");
                occ.Append(" D.ANNUAL_SALARY AS ANNUAL_SALARY,D.EMPLOYER_DETAIL AS BUSINESS,CASE WHEN d.TYPE_OF_EMPLOYMENT = 1 THEN '-' ELSE emp_type.EMPLOYMENT_TYPE END AS BUSSINESS_TYPE FROM IL_DOC_HEADER_T A  ");
                occ.Append(" LEFT JOIN IL_DOC_CLIENT_FAM_HIST_T B ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND b.client_code = '" + ToSqlLiteral(objDocumentHeaderModel.PayerCode) + "')  ");
                occ.Append(" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C ON  (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.client_code = '" + ToSqlLiteral(objDocumentHeaderModel.PayerCode) + "')  ");
                occ.Append(" LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T D ON  ( " + DocHeaderUtilityILAS.GetRelationWhere("a", "d") + " AND d.client_code = '" + ToSqlLiteral(objDocumentHeaderModel.PayerCode) + "')  ");
                occ.Append(" LEFT JOIN GLAS_OCCUPATION_SETUP_T E ON  (E.org_id=D.org_id AND E.OCCUPATION_CODE=D.occupation )  ");
                occ.Append(" LEFT OUTER JOIN EMPLOYMENT_TYPE_T EMP_TYPE ON(EMP_TYPE.ORG_ID = d.org_id AND EMP_TYPE.EMPLOYMENT_CLASS_ID = D.EMPLOYMENT_CLASS AND EMP_TYPE.EMPLOYMENT_TYPE_ID = D.TYPE_OF_EMPLOYMENT)  ");
                occ.Append(" LEFT OUTER JOIN IL_PROF_INCOME_SOURCE_T p ON( " + DocHeaderUtilityILAS.GetRelationWhere("d", "p") + " AND d.CLIENT_CODE = p.CLIENT_CODE AND d.INFO_ID = p.INFO_ID)  ");
                occ.Append(" LEFT OUTER JOIN ( SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f  ");
                occ.Append(" WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'SOURCE OF INCOME' ) nob3 ON(nob3.ORG_ID = a.org_id  ");
                occ.Append(" AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = p.income_source_id)  ");

                // GROUP BY lists every non-aggregated column, including the same CASE expression,
                // so it matches the select list exactly.
                occ.Append(DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a") + " GROUP BY E.OCCUPATION_DESC,D.DESIGNATION,D.LENGTH_OF_SERVICE,D.RETIREMENT_AGE,D.ANNUAL_SALARY ,D.EMPLOYER_DETAIL, CASE WHEN d.TYPE_OF_EMPLOYMENT = 1 THEN '-' ELSE emp_type.EMPLOYMENT_TYPE  END ");
                dtFam = DB.ExecuteQuery(occ.ToString(), objDocumentHeaderModel.GetWhereParams);
                // Rows are edited in place before the table is wrapped, so the report receives the
                // cleaned text.
                if (dtFam.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtFam.Rows)
                    {
                        // EMPLOYER_DETAIL may hold HTML. Each value is decoded once; then every
                        // tag and any remaining '&amp;amp; ' sequence is replaced by a space and
                        // the ends are trimmed, so '<p>Trader</p>' becomes 'Trader'.
                        string p = dr["BUSINESS"].ToString();
                        p = HttpUtility.HtmlDecode(p);
                        dr["BUSINESS"] = Regex.Replace(p, @"<[^>]+>|&amp;amp; ", " ").Trim();
                    }
                }
                rds.Add(ReportHelper.GetDataSet(dtFam, "Fam"));
                #endregion

                #region Finamcial

                // Total of the current-year values of this document's financial type 'A' rows,
                // each trimmed, with nulls counted as 0. As an aggregate without GROUP BY it
                // always returns one row, with a null total when nothing matches.
                StringBuilder DocumentQueryFin = new StringBuilder
                    (" SELECT sum(" + DBSyntax.NVL + "(trim(b.CURRENT_YEAR_VALUE),0)) as CURRENT_YEAR_VALUE");
                DocumentQueryFin.Append(@" FROM IL_DOC_HEADER_T a, IL_NA_FINANCIAL_T b, FINANCIAL_SETUP_T c");
                DocumentQueryFin.Append(@" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a") + 
                    "  and " + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " ");
                DocumentQueryFin.Append(@" AND FINANCIAL_TYPE='A' AND B.ORG_ID = C.ORG_id AND b.FINANCIAL_ID  = c.FINANCIAL_ID ");

                dtFin = DB.ExecuteQuery(DocumentQueryFin.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtFin, "FIN"));
                #endregion

                #region Risk Profile Information

                // Finds this document's '-SU_ANALYSIS' checklist key, built from the same twelve
                // header columns as the member key. Only its first row is used.
                string SQLTEMP = @"SELECT DISTINCT ans.CHECKLIST_KEY FROM IL_DOC_HEADER_T h 
                INNER JOIN CHECKLIST_ANSWERS_T ans ON (ans.ORG_ID = h.ORG_ID AND ans.CHECKLIST_KEY = h.ORG_ID||','|| h.BRANCH_ID||','|| h.MAIN_PRODUCT_CODE
		        ||','|| h.TAKAFUL_TYPE ||','|| h.DOCUMENT_TYPE||','|| h.DOCUMENT_NO ||','|| h.RECORD_TYPE ||','||
		        h.DOCUMENT_YEAR||','|| h.ISSUE_COUNT ||','|| h.ENDORSEMENT_NO ||','|| h.APPLICATION_ID||','|| h.SUB_PRODUCT_CODE||'-SU_ANALYSIS')	 
                " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "h");

                DataTable dtTEMP = DB.ExecuteQuery(SQLTEMP, objDocumentHeaderModel.GetWhereParams);

                // Active SUITE_ANALYSIS questions of active factors 10 and 11, with the chosen
                // answer. The obtained score is the group's summed VALUE_SCORE weighted 40% for
                // 'Qualitative Criteria' and 60% for 'Quantitative Criteria', so a sum of 50 gives
                // 20 or 30. Other factors get null, and maximum scores are split by factor the
                // same way.
                string sqlRiskProf = @"SELECT DISTINCT
                RPQ.QUESTION_ID ,
                RPQ.QUESTION_DESC,
                RPQ.RISK_PROFILE_FACTOR_ID,
                RPF.FACTOR_DESC,
				CASE WHEN RPF.FACTOR_DESC = 'Qualitative Criteria' THEN RPQ.MAXIMUM_SCORE ELSE NULL END AS Maximum_Score_Qualitative,
	            CASE WHEN RPF.FACTOR_DESC = 'Quantitative Criteria' THEN RPQ.MAXIMUM_SCORE ELSE NULL END AS Maximum_Score_Quantitative,
				RPQ.VALUESET_ID,
				VALUESET_DESC,
				RPQ.ACTIVE,
				RPQ.QUESTION_TYPE,
				RPQ.REMARKS_ON,
				RPF.DISPLAY_ORDER DISPLAY_ORDER_FACTOR,
				RPQ.DISPLAY_ORDER,
                ans.ANSWER ans,d.VALUE_DESC Answers_desc,
                CASE WHEN RPF.FACTOR_DESC = 'Qualitative Criteria' THEN (SUM(d.VALUE_SCORE) * 40/100) ELSE NULL END AS Obtained_Score_Qualitative,
	            CASE WHEN RPF.FACTOR_DESC = 'Quantitative Criteria' THEN (SUM(d.VALUE_SCORE) * 60/100) ELSE NULL END AS Obtained_Score_Quantitative,
                ans.REMARKS";
                // Answers are joined on the key found above. When no key was found, an empty
                // string is inlined, which Oracle treats as null and which matches no answer. The
                // header table is comma-joined and filtered only by the document filter, and the
                // grouping collapses any repeated rows.
                sqlRiskProf = sqlRiskProf + " FROM PF_RISK_PROF_QUESTION_SETUP_T RPQ " +
                "  left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID) " +
                " LEFT OUTER JOIN CHECKLIST_ANSWERS_T ans ON (ans.QUESTION_ID = RPQ.QUESTION_ID AND ans.CHECKLIST_KEY = '" + ToSqlLiteral(dtTEMP.Rows.Count > 0 ? dtTEMP.Rows[0]["CHECKLIST_KEY"] : "") + "') " +
                " LEFT OUTER JOIN PF_VALUESET_VALUES_T d ON ans.ANSWER  = TO_CHAR(d.VALUE_ID)," +
                " PF_RISK_PROFILE_FACTOR_T RPF,IL_DOC_HEADER_T h " +
                "  " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "h") + " " +
                "\t        " +
                " AND RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID and RPQ.ACTIVE='Y' and RPF.active='Y' and RPQ.QUESTION_TYPE='SUITE_ANALYSIS' AND RISK_PROFILE_FACTOR_ID IN ('10','11')";
                // When a key exists, requiring ans.CHECKLIST_KEY in WHERE keeps only answered
                // questions. Without a key, every question is listed with null answers.
                if (dtTEMP.Rows.Count > 0)
                {
                    sqlRiskProf = sqlRiskProf +
                    @" AND ans.CHECKLIST_KEY = h.ORG_ID||','|| h.BRANCH_ID||','|| h.MAIN_PRODUCT_CODE || ','
                 || h.TAKAFUL_TYPE || ',' || h.DOCUMENT_TYPE || ',' || h.DOCUMENT_NO || ',' || h.RECORD_TYPE || ',' ||
                h.DOCUMENT_YEAR || ',' || h.ISSUE_COUNT || ',' || h.ENDORSEMENT_NO || ',' || h.APPLICATION_ID || ',' || h.SUB_PRODUCT_CODE || '-SU_ANALYSIS' ";
                }
                // Grouping on every non-summed column lets SUM collect the value scores per
                // question and answer.
                sqlRiskProf = sqlRiskProf + @" GROUP BY RPQ.QUESTION_ID ,RPQ.QUESTION_DESC,RPQ.RISK_PROFILE_FACTOR_ID,RPF.FACTOR_DESC,RPQ.MAXIMUM_SCORE,RPQ.VALUESET_ID,VALUESET_DESC,RPQ.ACTIVE,RPQ.QUESTION_TYPE,RPQ.REMARKS_ON,RPF.DISPLAY_ORDER,RPQ.DISPLAY_ORDER,ans.ANSWER,d.VALUE_DESC,ans.REMARKS ";
                sqlRiskProf = sqlRiskProf + " order by QUESTION_ID ASC ";
                // The document's where-parameters are bound for the h filter inside the text.
                DataTable dtRiskProf = DB.ExecuteQuery(sqlRiskProf, objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtRiskProf, "RiskProfile"));

                #endregion

                #region Financial figures ( Libilites Total)
                // Same shape as the 'A' total, for financial type 'L', returned as SAV; it also
                // always yields exactly one row.
                StringBuilder FINLIB = new StringBuilder(
              " SELECT sum(" + DBSyntax.NVL + "(trim(b.CURRENT_YEAR_VALUE),0)) AS SAV ");
                FINLIB.Append(" FROM IL_DOC_HEADER_T a, IL_NA_FINANCIAL_T b, FINANCIAL_SETUP_T c ");
                FINLIB.Append(" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a") + 
                    "  and " + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " ");
                FINLIB.Append(" AND FINANCIAL_TYPE='L' AND B.ORG_ID = C.ORG_id AND b.FINANCIAL_ID  = c.FINANCIAL_ID  ");

                DataTable dtLIB = DB.ExecuteQuery(FINLIB.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtLIB, "LIB"));

                #endregion

                #region Recommendation Checklist
                // Recommendation row from the need analysis. Each lookup is joined by org and
                // application only, and the matching abbreviation is chosen in WHERE. If any of
                // the three codes has no lookup entry, the whole row is dropped.
                StringBuilder REC = new StringBuilder
                    (" SELECT NOB3.DESCRIPTION LIFE_STAGE_RECOM,NOB4.DESCRIPTION APPETITE_FOR_RISK_RECOM,NOB5.DESCRIPTION Protection_NEED_RECOM,POLICY_RECOMMENDATION,");
                REC.Append(" YEAR_COMMITMENT,RISK_ELEMENTS,MEMBERSHIP_RECOM,SAVING_NEED FROM IL_DOC_HEADER_T a ");
                REC.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
                REC.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='LIFE STAGE'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' ");
                REC.Append(" and e.Org_id='" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() +
                    "' )");
                REC.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
                REC.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='APPETITE FOR RISK'" +
                    "  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "'  ");
                REC.Append(" and e.Org_id='" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) +
                    "') nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' )");
                REC.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID ");
                REC.Append(" and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                REC.Append(" and e.SETUP_NAME='PROTECTION NEED'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' and e.Org_id='" +
                    ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "') nob5 ON " +
                    "(nob5.ORG_ID = a.org_id AND nob5.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' ), IL_NEED_ANALYSIS_HD_T b ");
                REC.Append(" " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a") + "  ");
                // The need-analysis header is comma-joined and tied to the document through
                // GetRelationWhere.
                REC.Append(" and " + DocHeaderUtilityILAS.GetRelationWhere("a", "b") +
                    " AND nob3.ABBREVIATION = B.LIFE_STAGE_RECOM ");
                REC.Append(" AND nob5.ABBREVIATION = B.Protection_NEED_RECOM AND nob4.ABBREVIATION = B.APPETITE_FOR_RISK_RECOM ");

                DataTable dtRecom = DB.ExecuteQuery(REC.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtRecom, "Recom"));
                #endregion

                #region Medical and Insurance Information
                // Existing insurance records with their purpose description. The inner joins drop
                // records whose purpose has no 'NEED ANALYSIS PURPOSE' entry.
                StringBuilder exi = new StringBuilder(
                " SELECT b.COMPANY Company,b.POLICY_OR_PROPOSAL_NO PMD,b.SUM_ASSURED Sum_Covered,");
                exi.Append(@"  b.CONDITION_OF_ACCEPTANCE ,to_char(b.ISSUE_DATE, 'DD-MM-YYYY') as ISSUE_DATE,b.CONTRIBUTION PREMIUM,d.DESCRIPTION  Purpose FROM il_doc_header_t a");
                exi.Append(" INNER JOIN INSURANCE_HISTORY_DETAIL_T b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + ")");
                exi.Append(" INNER JOIN  GEN_PARAM_SETUPHD_T h ON (h.ORG_ID=b.ORG_ID AND h.APPLICATION_ID=b.APPLICATION_ID)");
                exi.Append(" INNER JOIN GEN_PARAM_SETUP_DTL_T d ON( h.ORG_ID =d.ORG_ID AND h.APPLICATION_ID =d.APPLICATION_ID AND h.SETUP_ID =d.SETUP_ID");
                exi.Append(" AND h.SETUP_NAME ='NEED ANALYSIS PURPOSE' AND D.ABBREVIATION=B.NEED_ANALYSIS_PURPOSE) " + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a"));

                dtEXIS = DB.ExecuteQuery(exi.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtEXIS, "EXIS"));
                #endregion

                #region FINANCIAL PRIORITY
                // Every financial priority is listed. The document filter has 'where' removed and
                // becomes the header join condition, so priorities with no value for this document
                // still appear, with a null VALUE that Oracle sorts last.
                StringBuilder FINPRIOD = new StringBuilder(
                " SELECT c.DESCRIPTION,b.VALUE,C.OTHER_LANGUAGE_DESC FROM FINANCIAL_PRIORITY_T c ");
                FINPRIOD.Append(" LEFT OUTER JOIN IL_DOC_HEADER_T a ON (" + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a").Replace("where", "") + ") ");
                FINPRIOD.Append(" LEFT OUTER JOIN IL_NA_FINANCIAL_PRIORITY_T b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND b.PRIORITY_ID = c.PRIORITY_ID)ORDER BY B.VALUE");

                dtPrior = DB.ExecuteQuery(FINPRIOD.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtPrior, "Prior"));
                #endregion

                #region FINANCIAL INSURANCE
                // Every insurance need is listed in the same way, sorted by description.
                // INSURANCE_OPTION Y and N print Yes and No, anything else prints '-', and
                // OTHER_LANG_DESC is exposed as DataColumn5.
                StringBuilder FININD = new StringBuilder(
                " SELECT c.DESCRIPTION,CASE WHEN b.INSURANCE_OPTION = 'Y' THEN 'Yes'  WHEN b.INSURANCE_OPTION = 'N' THEN 'No' ELSE '-' END AS INSURANCE_OPTION," +
                " b.INSURANCE_VALUE,c.OTHER_LANG_DESC DataColumn5 FROM INSURANCE_NEEDS_T c ");
                FININD.Append(" LEFT OUTER JOIN IL_DOC_HEADER_T a ON (" + DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "a").Replace("where", "") + ") ");
                FININD.Append(" LEFT OUTER JOIN IL_NA_INSURANCE_NEED_T b ON(" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND b.INSURANCE_NEED_ID = c.INSURANCE_NEED_ID) ORDER BY c.DESCRIPTION ASC ");

                dtIden = DB.ExecuteQuery(FININD.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtIden, "Iden"));
                #endregion

                #region RISKY BORDER & ADDRESS
                // Risky-border flags for each client record, with the client code of an address
                // whose entry type is Type. The document filter is built for alias A, the address
                // table, so client rows appear only where such an address exists.
                StringBuilder sbClientDetails = new StringBuilder
                    (" SELECT IDC.RISKY_BORDERS, IDC.RISKY_BORDERS_ADDRESS, A.CLIENT_CODE FROM IL_DOC_CLIENT_T IDC ");
                sbClientDetails.Append(" LEFT JOIN IL_DOC_ADDRESS_T A ON (" + DocHeaderUtilityILAS.GetRelationWhere("A", "IDC") + " AND A.CLIENT_CODE = IDC.CLIENT_CODE AND A.ENTRY_TYPE = '" + Type + "') ");
                sbClientDetails.Append(" "+DB.GetWhereFromParamWithAlias(objDocumentHeaderModel.GetWhereParams, "A"));

                dtClientDetails = DB.ExecuteQuery(sbClientDetails.ToString(), objDocumentHeaderModel.GetWhereParams);
                rds.Add(ReportHelper.GetDataSet(dtClientDetails, "ClientDetails"));
                #endregion

                #region Organization Header Logo & Wordings from setup						
                // Organization logo, names and contact details for the header's org.
                StringBuilder sbOrg = new StringBuilder
                                   (" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                sbOrg.Append(" FROM TK_ORGANIZATION_SETUP_T org ");
                sbOrg.Append(" WHERE org.org_id = '" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "'");

                dtOrg = DB.ExecuteQuery(sbOrg.ToString());
                rds.Add(ReportHelper.GetDataSet(dtOrg, "ORG_DATASET"));
                // ImageData is not among the selected columns; it is read from dtOrg only after
                // this call. With no organization row, that read throws, and the catch reports the
                // error.
                ReportsService.SetImagePath(dtOrg);
                #endregion

                #region Sales Tools
                // TryParse leaves partnerId at 0 when PARTNER_ID is missing or not a number, so
                // the query then looks for partner 0. The value is a long, so it is appended
                // without quotes.
                long partnerId;
                long.TryParse(Partner_ID_dtl, out partnerId);
                StringBuilder sbSalesTools = new StringBuilder
               (" SELECT apt.LOGO_ATTACHMENT FROM AM_PARTNER_T apt WHERE apt.ORG_ID ='" + ToSqlLiteral(objDocumentHeaderModel.OrgId.ToString()) + "' AND APT.PARTNER_ID =" + partnerId.ToString());

                DataTable da1 = DB.ExecuteQuery(sbSalesTools.ToString());
                rds.Add(ReportHelper.GetDataSet(da1, "Partner_logo"));
                // As with the org logo, ImageDataP is read from da1 only after this call.
                ReportsService.SetImagePartnerPath(da1);
                #endregion

                #region Prepare Report

                RdlcReportModel r = new RdlcReportModel();

                // Resolved relative to this page's folder.
                r.ReportPath = Server.MapPath(@"../ProposalReportGBA/ProposalReportGBA.rdlc");

                List<ReportParameter> p1 = new List<ReportParameter>();

                p1.Add(new ReportParameter("ImagePath", dtOrg.Rows[0]["ImageData"].ToString()));
                // When there is no partner row, the partner image path is empty instead of
                // throwing.
                p1.Add(new ReportParameter("PartnerImagePath", da1.Rows.Count > 0 ? da1.Rows[0]["ImageDataP"].ToString() : ""));

                r.DataSources = rds;
                r.ReportParameters = p1.ToArray();
                // Any posted TYPE value, whatever its content, selects PDF-only rendering.
                r.RenderPDFOnly = !string.IsNullOrEmpty(Language_chk);
                ReportHelper.PrepareReport(r, this.ReportViewer1, Response);
                #endregion
            }
            catch (Exception ex)
            {
                // The error is logged first, then written to the response in place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }

        /// <summary>
        /// Turns any value into text for use inside a quoted SQL literal: null becomes an empty
        /// string, and each single quote is doubled, so a'b becomes a''b. The caller supplies the
        /// surrounding quotes.
        /// </summary>
        private static string ToSqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
