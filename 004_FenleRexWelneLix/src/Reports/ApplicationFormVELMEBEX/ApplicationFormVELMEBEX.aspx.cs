/*
 * Builds one application form report for a single document: it resolves the document header, runs
 * a long series of Oracle queries about that document and binds each result table, under its own
 * dataset name, to an RDLC report. Page_Load calls PrepareReport on the first request only.
 * PrepareReport first fills the header, then derives a client code and entry type that many later
 * queries share, and stores two date strings that the nominee query reads further down, so the
 * order of the queries matters. Every dataset collects in one list that goes, with two image
 * paths, to ReportHelper; any exception is logged and written to the response instead.
 */
using Microsoft.Reporting.WebForms;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.RiskManagement;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.ApplicationFormVELMEBEX
{
    public partial class ApplicationFormVELMEBEX : System.Web.UI.Page
    {
        private QuestionnaireService Service = new QuestionnaireService();
        /// <summary>
        /// Text of the Illustration_create_date column (DD-MM-YYYY) from the first participant row;
        /// the nominee query embeds it as the fallback reference date for guardian age, so it has
        /// to be set before that query is built, and it stays null when the participant query
        /// returns no row.
        /// </summary>
        private string illustration_Create_Date;
        /// <summary>
        /// Text of the PROPOSAL_ENTRY_DATE column from the first participant row; the nominee query
        /// prefers it over the illustration creation date when it computes guardian age, and like
        /// the field above it is only assigned when a participant row exists.
        /// </summary>
        private string proposal_entry_date;

        /// <summary>
        /// Entry point of the page; all report work is delegated to PrepareReport.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // On a postback nothing is queried or rebound, so the viewer keeps what the first
            // request gave it.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        

        /// <summary>
        /// Runs every query in one fixed sequence inside a single try block, so a failure in any
        /// one query stops the whole report and sends control to the catch handler; no dataset list
        /// is handed to the report in that case.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> lstDataSets = new List<ReportDataSource>();
                // The header is first read from the request as a whole; it is replaced below when
                // a ReferenceKey is posted, and everything after that works only on the resulting
                // object.
                DocumentHeaderModelILAS Header = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                // A posted ReferenceKey takes precedence, so the same page can be opened either
                // from request values or from a reference key.
                if (Request.Form["ReferenceKey"] != null)
                    Header = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Request.Form["ReferenceKey"]);

                IllustrationHeaderDataModel IllustrationHD = null;

                // The header lookup is the one query here built by DocHeaderUtilityILAS and run
                // with the header's bound where parameters; only its first row is used.
                StringBuilder Query = DocHeaderUtilityILAS.GetDocQuery(Header);
                DataTable Result = DB.ExecuteQuery(Query.ToString(), Header.GetWhereParams);
                if (Result.Rows.Count > 0)
                {
                    DataRow RowToFill = Result.Rows[0];
                    // The header is filled from the row first; the payer code and the illustration
                    // header are then taken from that filled object, so these three calls keep
                    // this order.
                    Header = DocHeaderUtilityILAS.FillHeader(RowToFill, Header, null);
                    Header.PayerCode = DocHeaderUtilityILAS.GetPayerCode(Header, null);
                    // IllustrationHD is only assigned here; both fund queries further down use its
                    // where parameters.
                    IllustrationHD = Header.GetIllustration();
                }
                else
                {
                    // An unknown document ends the method here; the message reaches the response
                    // through the catch block at the bottom.
                    throw new Exception("Document Not Found");
                }

                // -----------------Participant Details----------------//

                string type = "CL";
                string ClientCode = Header.ClientCode;
                // TYPE is read only to decide whether the report renders as PDF only; a missing
                // field becomes empty text, which keeps the viewer mode.
                string action = Request.Form["TYPE"] ?? string.Empty;
                // Kept as raw text here; it is parsed to a number just before the partner logo
                // query.
                string PartnerId = Request.Form["PARTNER_ID"];

                // ClientCode and type start as the insured client with entry type CL; when the
                // payer is a different person they switch to the payer code and PY. Both values
                // then drive the contact join, owner, correspondence address, occupation, family
                // history and client detail queries, while other joins keep using the header's own
                // CLIENT_CODE column.
                if (!Header.IsPayerSame)
                {
                    ClientCode = Header.PayerCode;
                    type = "PY";

                }

                // Participant details: one wide row about the insured client and the document. A
                // smoker tag of Y shows Smoker and any other value, null included, shows
                // Non-Smoker; likewise gender M shows Male and every other value shows Female.
                StringBuilder SQL = new StringBuilder(" SELECT CASE WHEN A.SMOKER_TAG = 'Y' THEN 'Smoker' ELSE 'Non-Smoker' END AS smok, nob6.description title,C.PASSPORT_NO,nvl(to_char(c.PASSPORT_EXPIRY_DATE, 'dd-Mon-yyyy'), '') PASSPORT_EXPIRY_DATE,a.ILLUSTRATION_REF_NO,a.BANK_REF_NO AS Proposal_Ref_No, a.Master_ref_No as Application_No,a.CONVERTED_POLICY_NO AS Policy_No, a.Issue_Count,a.CURRENCY_CODE, c.spouse_name spousename, c.height || ' ft, ' || c.height_INCHES || ' Inches' AS Height, c.bmi, c.WEIGHT || ' ' || c.WEIGHT_SCALE AS Weight, CASE WHEN ad.ADDRESS_TYPE = 5 THEN ad.address_description ELSE '' END AS BusinessAddress, ");
                // The address join below keeps correspondence addresses only, so BusinessAddress
                // is filled only when that address has type 5 and ResidentialAddress only when it
                // has type 2; the other column stays empty.
                SQL.Append(" CASE WHEN ad.ADDRESS_TYPE = 2 THEN ad.address_description ELSE '' END AS ResidentialAddress, nvl(A.PAYER_SAME_TAG,'-') AS SingleLife, ");
                // MobileNo shows the home phone whenever one is stored and falls back to the
                // mobile phone only when Home_phone is null.
                SQL.Append(" pro.ANNUAL_SALARY,C.AGE,amt.PARTNER_NAME,APBT.PARTNER_BRANCH_NAME AS BranchName, apbt.branch_manual_code AS BranchCode, E.OCCUPATION_DESC AS Occupation,F.DESCRIPTION AS OccupationDes,G.ACCOUNT_NO AS AccountNo,G.ACCOUNT_TITLE As AccountTitle,GB.BANK_NAME As BankName, G.BRANCH_CODE as BranchCode, nob5.description TitleofBusiness, cont.email,CASE WHEN cont.Home_phone is NULL THEN cont.mobile_phone ELSE cont.Home_phone END AS MobileNo, cont.Home_phone ResidentialNo,pro.DESIGNATION Designation,pro.EMPLOYER_DETAIL EmpName,pro.DAILY_DUTIES ExactDailyDuties,");
                SQL.Append(" con.country_desc addCountry, ci.city_name addCity, CO.COUNTRY_DESC AS NATIONALITY, c.PLACE_OF_BIRTH,A.BASE_DOC_NO, B.DOC_REFERENCE_NO, (a.NAME1 ||' '|| a.MIDDLE_NAME1) AS NAME,a.LAST_NAME1, A.CLIENT_CODE, A.PAYER_SAME_TAG,TO_CHAR(Trunc(A.PROPOSAL_ENTRY_DATE), '" + DateFormats.DD_MON_YYYY_DASH + "') AS PROPOSAL_ENTRY_DATE,C.FATHER_NAME, C.MOTHER_NAME,TO_CHAR(C.DOB,'" + DateFormats.DD_MON_YYYY_DASH + "') AS DOB, ");
                // NextDueDate adds 12, 6 or 3 months to the truncated proposal date for payment
                // modes A, H and Q, and one month for every other mode; a quarterly proposal
                // therefore shows a date three months later, formatted Mon-DD-YYYY rather than the
                // pattern the other date columns use.
                SQL.Append(" CASE WHEN B.GENDER1 = 'M' THEN 'Male' ELSE 'Female' END AS GENDER,CASE WHEN a.PAYMENT_MODE = 'A' THEN TO_CHAR(ADD_MONTHS(trunc(a.PROPOSAL_DATE), 12), 'Mon-DD-YYYY') WHEN a.PAYMENT_MODE = 'H' THEN TO_CHAR(ADD_MONTHS(trunc(a.PROPOSAL_DATE), 6), 'Mon-DD-YYYY') WHEN a.PAYMENT_MODE = 'Q' THEN TO_CHAR(ADD_MONTHS(trunc(a.PROPOSAL_DATE), 3), 'Mon-DD-YYYY') ELSE TO_CHAR(ADD_MONTHS(trunc(a.PROPOSAL_DATE), 1), 'Mon-DD-YYYY') END AS NextDueDate, cont.COMMUNICATION_CHANNEL COMMCHANNEL,");
                // MATURITY_DATE adds POLICY_TERM years as months and subtracts one day: a term of
                // 10 gives 120 months after COMM_DATE, less one day, so maturity falls on the day
                // before that anniversary.
                SQL.Append(" nob3.DESCRIPTION AS RELIGION, nob4.DESCRIPTION AS MARITAL_STATUS_DESC, TO_CHAR(c.CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_ISSUE_DATE, TO_CHAR(c.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_EXPIRY_DATE,nvl(to_char(a.COMM_DATE, 'dd-Mon-yyyy'), '') as COMM_DATE,TO_CHAR(ADD_MONTHS(a.COMM_DATE,a.POLICY_TERM *12) -1,'DD-Mon-YYYY') MATURITY_DATE,c.CNIC_NO,");
                // Illustration_create_date is formatted DD-MM-YYYY because the nominee query
                // parses it back with TO_DATE in that same pattern.
                SQL.Append(" TO_CHAR(B.CREATION_DATE, 'DD-MM-YYYY') as Illustration_create_date,TO_CHAR(B.PROPOSAL_ENTRY_DATE, 'DD-MM-YYYY') as PROPOSAL_ENTRY_DATE ");
                SQL.Append(" FROM IL_DOC_HEADER_T A");
                // The illustration header is matched by rebuilding its composite key as
                // comma-separated text of eight fields (org, branch, main product, sub product,
                // year, issue count, application, document number) and comparing it with
                // BASE_DOC_NO_KEY, so the field order here has to match how that key was stored.
                SQL.Append(" LEFT JOIN TK_ILLUSTRATIONHD_POS B ON (a.BASE_DOC_NO_KEY = B.org_id || ',' || B.branch_id || ',' || B.main_product_code || ',' || B.sub_product_code || ',' || B.document_year || ',' || B.issue_count || ',' || B.application_id || ',' || B.document_no)");
                // Personal, professional and bank rows are tied to the header through the relation
                // condition from DocHeaderUtilityILAS plus the header's own client code.
                SQL.Append(" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND A.CLIENT_CODE=C.CLIENT_CODE)");
                SQL.Append(" LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T pro ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "pro") + " AND A.CLIENT_CODE = pro.CLIENT_CODE)");
                SQL.Append(" LEFT JOIN IL_DOC_CLIENT_BANK_T G ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "G") + " AND A.CLIENT_CODE = G.CLIENT_CODE)");
                SQL.Append(" LEFT JOIN GL_BANK_SETUP_T GB ON G.ORG_ID =GB.ORG_ID AND G.BANK_CODE=GB.BANK_CODE");
                // Occupation text comes in two steps: the professional row's occupation code finds
                // the occupation setup row, and that row's CODE finds its group description.
                SQL.Append(" LEFT OUTER JOIN  GLAS_OCCUPATION_SETUP_T E ON (e.org_id = a.org_id AND E.OCCUPATION_CODE=pro.OCCUPATION)");
                SQL.Append(" LEFT OUTER JOIN OCCUPTION_GROUP_T F ON A.ORG_ID=F.ORG_ID AND E.CODE=F.CODE");
                SQL.Append(" LEFT OUTER JOIN AM_PARTNER_T amt ON (a.ORG_ID = amt.ORG_ID AND a.PARTNER_ID = amt.PARTNER_ID)");
                SQL.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T APBT ON (a.ORG_ID = APBT.ORG_ID AND a.partner_id = APBT.partner_id AND a.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID)");
                // Each nobN subquery pairs the generic parameter header with its detail rows for
                // one SETUP_NAME; the outer join then matches the code stored on the document
                // against ABBREVIATION to get DESCRIPTION. A code without a match leaves the
                // description null instead of dropping the participant row.
                SQL.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELIGION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = C.RELIGION_CODE)");
                SQL.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='MARITAL STATUS' ) nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob4.ABBREVIATION = C.MARITAL_STATUS)");
                SQL.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='NATURE OF BUSINESS' ) nob5 ON (nob5.ORG_ID = a.org_id AND nob5.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob5.ABBREVIATION = pro.NATURE_OF_BUSINESS)");
                SQL.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='CLIENT TITLE' ) nob6 ON (nob6.ORG_ID = a.org_id AND nob6.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob6.ABBREVIATION = c.title)");
                // Only correspondence addresses of the insured client are joined; several matching
                // address or contact rows give several participant rows, and all of them are bound
                // to the dataset.
                SQL.Append(" LEFT OUTER JOIN IL_DOC_ADDRESS_T ad ON(" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + " AND Ad.CLIENT_CODE = a.CLIENT_CODE AND ad.CORRESPONDENCE_TAG = 'Y' ) ");
                // The contact join uses ClientCode, so when the payer differs the email and phone
                // numbers shown belong to the payer while the personal details stay the insured
                // client's.
                SQL.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "cont") + " AND cont.CLIENT_CODE = '" + ClientCode + "')");
                SQL.Append(" LEFT JOIN COUNTRY CO ON C.NATIONALITY_CODE=CO.COUNTRY_CODE ");
                SQL.Append(" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)");
                SQL.Append(" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code)");
                // Unlike the header lookup this query takes no parameter list; the resolved
                // header's master reference, issue count and document type select the document.
                SQL.Append(" WHERE A.MASTER_REF_NO='" + Header.MasterRefNo + "' AND A.ISSUE_COUNT = '" + Header.IssueCount + "' AND A.DOCUMENT_TYPE = '" + Header.DocType + "'");

                DataTable dt = DB.ExecuteQuery(SQL.ToString());
                if (dt.Rows.Count > 0)
                {
                    // Only the first row's date texts are kept; they are stored in fields because
                    // the nominee query reads them much later in this method.
                    illustration_Create_Date = dt.Rows[0]["Illustration_create_date"].ToString();
                    proposal_entry_date = dt.Rows[0]["PROPOSAL_ENTRY_DATE"].ToString();
                                        
                }

                // The second argument is the name the table is registered under; each block below
                // adds exactly one dataset to the same list.
                lstDataSets.Add(ReportHelper.GetDataSet(dt, "ParticipantDetails"));

                // Address type codes as the participant query labels them: type 5 yields its
                // BusinessAddress column and type 2 its ResidentialAddress column.
                int Value = 5;
                int ResidentialAddtag = 2;




                // -------------------- OWNER ---------------------//

                StringBuilder SQL1 = new StringBuilder(@"  SELECT DISTINCT ad.ENTRY_TYPE ");
                // Owner details: a null PAYER_SAME_TAG is reported as Y.
                SQL1.Append(@"  ," + DBSyntax.NVL + "(A.PAYER_SAME_TAG,'Y') PAYER_SAME_TAG ");
                // The type 2 address (ad1) is preferred and the type 5 address (ad) is the
                // fallback; city and country below apply the same NVL preference to each code
                // column, so they follow the residential address whenever its codes are set.
                SQL1.Append(@"  , " + DBSyntax.NVL + "(ad1.address_description, ad.address_description) Address ");
                SQL1.Append(@"  , " + DBSyntax.NVL + "(con.country_desc,'') Country ");
                SQL1.Append(@"  , " + DBSyntax.NVL + "(ci.city_name,'') City ");
                SQL1.Append(@"  , (c.FIRST_NAME ||' '|| c.MIDDLE_NAME ||' '|| c.LAST_NAME) AS NAME ");
                SQL1.Append(@"  , nob.DESCRIPTION as Title ");
                SQL1.Append(@"  , TO_CHAR(C.CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_ISSUE_DATE ");
                SQL1.Append(@"  , TO_CHAR(C.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_EXPIRY_DATE ");
                SQL1.Append(@"  , C.CNIC_NO, nob3.description Relation ");
                SQL1.Append(@"  FROM IL_DOC_HEADER_T A  ");
                SQL1.Append(@"  LEFT OUTER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + " AND ad.address_type = " + Value + " AND ad.CLIENT_CODE = '" + ClientCode + "')  ");
                SQL1.Append(@"  LEFT OUTER JOIN IL_DOC_ADDRESS_T ad1 ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad1") + " AND ad1.address_type = " + ResidentialAddtag + " AND ad1.CLIENT_CODE = '" + ClientCode + "')  ");
                // This inner join means the owner dataset is empty when ClientCode has no personal
                // info row for the document.
                SQL1.Append(@"  INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.CLIENT_CODE = '" + ClientCode + "') ");
                SQL1.Append(@"  LEFT JOIN COUNTRY CO ON (C.NATIONALITY_CODE=CO.COUNTRY_CODE)  ");
                SQL1.Append(@"  LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = nvl(ad1.country_code , ad.country_code ) AND ci.STATE_CODE = nvl(ad1.state_code , ad.state_code ) AND ci.CITY_CODE = nvl(ad1.city_code , ad.city_code ))  ");
                SQL1.Append(@"  LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = nvl(ad1.country_code , ad.country_code )) ");
                SQL1.Append(@"  LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = c.relation_code) ");
                SQL1.Append(@"  LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='CLIENT TITLE' ) nob ON (nob.ORG_ID = a.org_id AND nob.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob.ABBREVIATION = c.title) ");
                // At least one of the two joined addresses must be a PY entry, so when ClientCode
                // only has CL address rows the owner dataset has no rows; DISTINCT folds the
                // duplicate rows the two address joins can produce.
                SQL1.Append(@"  WHERE A.MASTER_REF_NO='" + Header.MasterRefNo + "' AND A.ISSUE_COUNT = '" + Header.IssueCount + "' AND (ad.ENTRY_TYPE = 'PY' OR ad1.ENTRY_TYPE = 'PY') ");

                DataTable dt1 = DB.ExecuteQuery(SQL1.ToString());
                lstDataSets.Add(ReportHelper.GetDataSet(dt1, "OwnerInfo"));

                // -------- RESIDENTIAL INFO ----------- //

                StringBuilder SQL2 = new StringBuilder(@" SELECT DISTINCT ad.ENTRY_TYPE, ad.CORRESPONDENCE_TAG ");
                SQL2.Append(@" ," + DBSyntax.NVL + "(A.PAYER_SAME_TAG,'Y') PAYER_SAME_TAG ");
                // The address shows address_description only when CURRENT_ADDRESS is Y and the
                // separate current-address text otherwise, a null tag included; the correspondence
                // query below tests for N instead, so there a null tag gives address_description.
                SQL2.Append(@" ,CASE WHEN ad.CURRENT_ADDRESS = 'Y' THEN ad.address_description ELSE ad.CURRENT_ADDRESS_DESC END Address ");
                SQL2.Append(@" , " + DBSyntax.NVL + "(con.country_desc,'') Country ");
                SQL2.Append(@" , " + DBSyntax.NVL + "(ci.city_name,'') City ");
                SQL2.Append(@" , (c.FIRST_NAME ||' '|| c.MIDDLE_NAME ||' '|| c.LAST_NAME) AS NAME ");
                SQL2.Append(@" , TO_CHAR(C.CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_ISSUE_DATE ");
                SQL2.Append(@" ,TO_CHAR(C.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_EXPIRY_DATE ");
                SQL2.Append(@" ,C.CNIC_NO,p.STATE_NAME, nob3.description Relation ");
                SQL2.Append(@" FROM IL_DOC_HEADER_T A  ");
                // Joined on the header's CLIENT_CODE and filtered to CL entries of type 2, so this
                // dataset always shows the insured client's residential address, even when the
                // payer differs.
                SQL2.Append(@" INNER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + " and ad.CLIENT_CODE = a.CLIENT_CODE)  ");
                SQL2.Append(@" INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C  ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.CLIENT_CODE = ad.CLIENT_CODE) ");
                SQL2.Append(@" LEFT JOIN COUNTRY CO ON (C.NATIONALITY_CODE=CO.COUNTRY_CODE)  ");
                SQL2.Append(@" LEFT OUTER JOIN COUNTRY_STATE_T p on ad.STATE_CODE=p.STATE_CODE ");
                SQL2.Append(@" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)  ");
                SQL2.Append(@" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code) ");
                SQL2.Append(@" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = c.relation_code) ");
                SQL2.Append(@" WHERE A.MASTER_REF_NO='" + Header.MasterRefNo + "' AND A.ISSUE_COUNT = '" + Header.IssueCount + "' AND ad.ENTRY_TYPE = 'CL' AND ad.ADDRESS_TYPE =" + ResidentialAddtag + " ");

                DataTable dt2 = DB.ExecuteQuery(SQL2.ToString());

                lstDataSets.Add(ReportHelper.GetDataSet(dt2, "ResidentialInfo"));


                // ------------ RESIDENTIAL ADDRESS 1 ---------------

                StringBuilder SQL3 = new StringBuilder(@" SELECT DISTINCT CASE WHEN ad.current_address = 'N' THEN ad.current_address_desc ELSE ad.address_description END AS Address_Desc, ad.current_address Current_Address_Tag, ad.ADDRESS_TYPE addresstype ");
                SQL3.Append(@" , " + DBSyntax.NVL + "(con.country_desc, '') Country, ");
                SQL3.Append(@" " + DBSyntax.NVL + "(ci.city_name, '') City ");
                SQL3.Append(@" , cont.mobile_phone MobileNo,cont.email,p.STATE_NAME ");
                SQL3.Append(@" FROM IL_DOC_HEADER_T A  ");
                SQL3.Append(@" INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C  ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " and c.CLIENT_CODE='" + ClientCode + "') ");
                SQL3.Append(@" INNER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + " AND ad.CLIENT_CODE = c.CLIENT_CODE)  ");
                SQL3.Append(@" LEFT JOIN COUNTRY CO ON (C.NATIONALITY_CODE=CO.COUNTRY_CODE)  ");
                SQL3.Append(@" LEFT OUTER JOIN COUNTRY_STATE_T p on ad.STATE_CODE =p.STATE_CODE");
                SQL3.Append(@" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)  ");
                SQL3.Append(@" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code) ");
                SQL3.Append(@" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = c.relation_code)  ");
                // The contact join is written out field by field and matches on ad.CLIENT_CODE, so
                // the phone and email belong to the same client as the address in the same row.
                SQL3.Append(@" LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (cont.ORG_ID=a.ORG_ID AND cont.BRANCH_ID=a.BRANCH_ID AND cont.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE AND cont.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE AND cont.TAKAFUL_TYPE=a.TAKAFUL_TYPE AND cont.DOCUMENT_TYPE=a.DOCUMENT_TYPE AND cont.DOCUMENT_NO=a.DOCUMENT_NO AND cont.RECORD_TYPE=a.RECORD_TYPE AND cont.DOCUMENT_YEAR=a.DOCUMENT_YEAR AND cont.ISSUE_COUNT=a.ISSUE_COUNT AND cont.ENDORSEMENT_NO=a.ENDORSEMENT_NO AND cont.APPLICATION_ID=a.APPLICATION_ID AND cont.CLIENT_CODE = ad.CLIENT_CODE)");
                SQL3.Append(@" WHERE A.MASTER_REF_NO='" + Header.MasterRefNo + "' AND A.ISSUE_COUNT = '" + Header.IssueCount + "' AND ad.ENTRY_TYPE = '" + type + "' AND ad.CORRESPONDENCE_TAG ='Y' ");

                DataTable dt3 = DB.ExecuteQuery(SQL3.ToString());

                lstDataSets.Add(ReportHelper.GetDataSet(dt3, "Address1"));

                // ------------ RESIDENTIAL ADDRESS 2 ---------------

                StringBuilder SQL4 = new StringBuilder(@" SELECT DISTINCT ad.address_description Address,p.STATE_NAME, ad.ADDRESS_TYPE addresstype ");
                SQL4.Append(@" , " + DBSyntax.NVL + "(co.country_desc,'') Country ");
                SQL4.Append(@" , " + DBSyntax.NVL + "(ci.city_name,'') City ");
                SQL4.Append(@" FROM IL_DOC_HEADER_T A  ");
                SQL4.Append(@" INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C  ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " and c.CLIENT_CODE = a.CLIENT_CODE) ");
                SQL4.Append(@" INNER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + " AND ad.CLIENT_CODE = c.CLIENT_CODE )  ");
                SQL4.Append(@" LEFT JOIN COUNTRY CO ON (ad.country_code = CO.COUNTRY_CODE) LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)  ");
                SQL4.Append(@" LEFT OUTER JOIN COUNTRY_STATE_T p on ad.STATE_CODE=p.STATE_CODE");
                SQL4.Append(@" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = c.relation_code) ");
                SQL4.Append(@" WHERE A.MASTER_REF_NO='" + Header.MasterRefNo + "' AND A.ISSUE_COUNT = '" + Header.IssueCount + "' AND ad.ENTRY_TYPE = 'CL' AND ad.address_type = '" + Value + "' ");

                DataTable dt4 = DB.ExecuteQuery(SQL4.ToString());

                lstDataSets.Add(ReportHelper.GetDataSet(dt4, "Address2"));


                // -------------------    PRODUCT QUESTION ----------------//

                StringBuilder SQL5 = new StringBuilder(@" SELECT RowNum AS SerialNo,question_id,questiondesc, otherlangdesc,ans,REMARKS FROM ");
                SQL5.Append(@" (SELECT q.question_id,q.question_desc questiondesc,q.other_language_desc otherlangdesc,");
                // The stored answer code is compared with the enum values; any other code, or no
                // answer row at all, shows a dash.
                SQL5.Append(@" CASE WHEN ans.ANSWER = " + (int)AnswerEnums.Yes + " THEN 'Yes' WHEN ans.ANSWER = " + (int)AnswerEnums.No + " THEN 'No' ELSE '-' END AS ans,ans.REMARKS,ans.ANSWER,a.display_order,q.RISK_PROFILE_FACTOR_ID FROM GLAS_SUB_PROD_QUESTIONS_T a");
                SQL5.Append(@" LEFT OUTER JOIN IL_DOC_HEADER_T h ON(h.org_id = a.org_id AND h.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND h.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
                SQL5.Append(@" INNER JOIN PF_RISK_PROF_QUESTION_SETUP_T q ON(q.org_id = a.org_id AND q.question_id = a.question_id)");
                SQL5.Append(@" LEFT JOIN PF_RISK_PROFILE_FACTOR_T RPF ON(q.org_id = RPF.ORG_ID AND q.RISK_PROFILE_FACTOR_ID = RPF.FACTOR_ID)");
                SQL5.Append(@" LEFT OUTER JOIN CHECKLIST_ANSWERS_T ans ON (ans.ORG_ID = a.ORG_ID AND ans.QUESTION_ID = a.QUESTION_ID AND ");
                // Answers are found through a checklist key: the header's key fields joined with
                // commas in this exact order and suffixed with -MEMBER, so the text must equal the
                // key under which the answers were saved.
                SQL5.Append(@" ans.CHECKLIST_KEY = h.ORG_ID || ',' || h.BRANCH_ID || ',' || h.MAIN_PRODUCT_CODE || ',' || h.TAKAFUL_TYPE || ',' || h.DOCUMENT_TYPE || ',' || h.DOCUMENT_NO || ',' || h.RECORD_TYPE || ',' ||");
                SQL5.Append(@" h.DOCUMENT_YEAR || ',' || h.ISSUE_COUNT || ',' || h.ENDORSEMENT_NO || ',' || h.APPLICATION_ID || ',' || h.SUB_PRODUCT_CODE || '-MEMBER')");
                SQL5.Append(@" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "h") + " ");
                SQL5.Append(@" AND a.main_product_code = '" + Header.MainProductCode.ToString() + "' AND a.sub_product_code = '" + Header.SubProductCode.ToString() + "'");
                // Product questions leave out the AML/CFT factor and the AML dataset below keeps
                // only it; a question whose factor row is missing has a null FACTOR_DESC, fails
                // both tests and appears in neither dataset.
                SQL5.Append(@" and Q.QUESTION_TYPE = 'NEED_ANALYSIS' and RPF.FACTOR_DESC != 'AML/CFT' ORDER BY RPF.display_order, a.display_order)	 ");

                DataTable dtProdQues = DB.ExecuteQuery(SQL5.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dtProdQues, "ProductQuestions"));


                // Referee name: BANK_REPRESENTATIVE_NAME on the header holds the employee id that
                // is matched against EMP_ID for the same partner.
                StringBuilder SQL6 = new StringBuilder(@" SELECT b.EMP_NAME AS Referee_Name FROM IL_DOC_HEADER_T a ");
                SQL6.Append(@" LEFT OUTER JOIN AM_PARTNER_REFREE_T b ON a.ORG_ID = b.ORG_ID AND a.PARTNER_ID = b.PARTNER_ID AND a.BANK_REPRESENTATIVE_NAME = b.EMP_ID ");
                SQL6.Append(@" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a") + " ");

                // Because of the outer join the header row is still returned with a null
                // Referee_Name when no referee matches.
                DataTable dtPartnerRef = DB.ExecuteQuery(SQL6.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dtPartnerRef, "Referee"));

                // AMLCFT Questionnaire dataset

                StringBuilder SQL7 = new StringBuilder(@" SELECT RowNum AS SerialNo,question_id,questiondesc,otherlangdesc,ans,REMARKS FROM");
                SQL7.Append(@" (SELECT q.question_id,q.question_desc questiondesc,q.other_language_desc otherlangdesc,");
                SQL7.Append(@"  CASE WHEN ans.ANSWER = " + (int)AnswerEnums.Yes + " THEN 'Yes' WHEN ans.ANSWER = " + (int)AnswerEnums.No + " THEN 'No' ELSE '-' END AS ans,");
                SQL7.Append(@"  ans.REMARKS,a.display_order,q.RISK_PROFILE_FACTOR_ID FROM GLAS_SUB_PROD_QUESTIONS_T a");
                SQL7.Append(@"  LEFT OUTER JOIN IL_DOC_HEADER_T h ON(h.org_id = a.org_id AND h.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND h.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
                SQL7.Append(@"  INNER JOIN PF_RISK_PROF_QUESTION_SETUP_T q ON(q.org_id = a.org_id AND q.question_id = a.question_id)");
                SQL7.Append(@"  LEFT JOIN PF_RISK_PROFILE_FACTOR_T RPF ON(q.org_id = RPF.ORG_ID AND q.RISK_PROFILE_FACTOR_ID = RPF.FACTOR_ID)");
                SQL7.Append(@"  LEFT OUTER JOIN CHECKLIST_ANSWERS_T ans ON(ans.ORG_ID = a.ORG_ID AND ans.QUESTION_ID = a.QUESTION_ID AND ");
                SQL7.Append(@"  ans.CHECKLIST_KEY = h.ORG_ID || ',' || h.BRANCH_ID || ',' || h.MAIN_PRODUCT_CODE || ',' || h.TAKAFUL_TYPE || ',' || h.DOCUMENT_TYPE || ',' || h.DOCUMENT_NO || ',' || h.RECORD_TYPE || ',' ||");
                SQL7.Append(@"  h.DOCUMENT_YEAR || ',' || h.ISSUE_COUNT || ',' || h.ENDORSEMENT_NO || ',' || h.APPLICATION_ID || ',' || h.SUB_PRODUCT_CODE || '-MEMBER')");
                SQL7.Append(@"  " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "h") + " ");
                SQL7.Append(@"  AND a.main_product_code = '" + Header.MainProductCode.ToString() + "' AND a.sub_product_code = '" + Header.SubProductCode.ToString() + "'");
                SQL7.Append(@"  and Q.QUESTION_TYPE = 'NEED_ANALYSIS' and RPF.FACTOR_DESC = 'AML/CFT' ORDER BY RPF.display_order, a.display_order)	");
                DataTable dtAMLquestions = DB.ExecuteQuery(SQL7.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dtAMLquestions, "AMLQuestions"));

                // -----------MEDICAL HISTORY-------------//

                StringBuilder SQL8 = new StringBuilder(" select 'abc' test from dual	");
                DataTable dt8 = DB.ExecuteQuery(SQL8.ToString());
                lstDataSets.Add(ReportHelper.GetDataSet(dt8, "MedicalHistory"));

                //-------------TAKAFUL PLAN --------------//

                StringBuilder SQL9 = new StringBuilder(@" SELECT GSP.BUILT_IN, CASE WHEN GSP.MAPPING_TYPE = 'B' THEN " + DBSyntax.NVL + "(sp.description, '-') ELSE C.BENEFIT_DESC END AS PLAN,");
                // FV depends on the benefit's calculation type: per-thousand benefits show the
                // rider's monthly amount, percentage benefits show 0 and all others the sum
                // assured; a null type counts as 0 through NVL.
                SQL9.Append(@" CASE WHEN NVL(C.CALCULATION_TYPE_IL, 0) = " + (int)MappingCalculationType.PER_THOUSAND + " THEN TO_CHAR(NVL(R.MONTHLY_AMOUNT, 0)) WHEN NVL(C.CALCULATION_TYPE_IL, 0) = " + (int)MappingCalculationType.PERCENTAGE + " THEN '0'");
                // FACE_VALUE uses a fill-mode number mask, so a sum of 1234567.5 prints as
                // 1,234,567.50 without leading blanks.
                SQL9.Append(@" ELSE TO_CHAR(NVL(R.SUM_ASSURED, 0)) END AS FV, TO_CHAR(r.SUM_ASSURED, 'FM999,999,999,990.00') as FACE_VALUE,");
                SQL9.Append(@" GSP.MAPPING_TYPE,a.SUM_COVERED,NVL(a.POLICY_FEE,0) as Policy_Fee,a.ANF_OPTION as Anf_option,TO_CHAR(a.TOTAL_CONTRIBUTION_MODAL,'FM999,999,999,990.00') AS TotalContribution,c.BENEFIT_DESC Riders,ILP.BASIC_CONTRIBUTION_MODAL as CONTRIBUTION,");
                // Annualises the modal contribution: monthly times 12, quarterly times 4,
                // half-yearly times 2, and mode A or any other code unchanged, so a monthly 1,000
                // becomes 12,000.
                SQL9.Append(@" CASE WHEN a.PAYMENT_MODE = 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN a.PAYMENT_MODE = 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN a.PAYMENT_MODE = 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS TOTAL_CONTRIBUTION_ANNUAL, ");
                SQL9.Append(@" " + DBSyntax.NVL + "(r.RIDER_TERM, 0) PlanTerm," + DBSyntax.NVL + "(r.PAYMENT_TERM, 0) ContributionTerm,");
                SQL9.Append(@" " + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL, 0) + " + DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) AnnualContribution,");
                SQL9.Append(@" " + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL, 0)  BASIC_CONTRIBUTION,r.contribution_modal MonthlyCont,");
                SQL9.Append(@" " + DBSyntax.NVL + "(ilp.COVER_MULTIPLE, 0) CoverMultiple,");
                // Indexation rates are stored as fractions and shown as percentages: 0.05 becomes
                // 5, and a missing rate becomes 0.
                SQL9.Append(@" " + DBSyntax.NVL + "(ilp.SUM_COVERED_INDEX * 100,0) AS IndexationSumCovered, ");
                SQL9.Append(@" " + DBSyntax.NVL + "(ilp.CONTRIBUTION_INDEX * 100,0) AS IndexationAnnualCont,");
                SQL9.Append(@" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'Annually' WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly'");
                SQL9.Append(@" WHEN a.PAYMENT_MODE = 'Q' THEN 'Quarterly' WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly' ELSE '-' END AS ModeOfPayment FROM IL_DOC_HEADER_T a");
                SQL9.Append(@" LEFT JOIN TK_ILLUSTRATIONHD_POS ILP ON (a.BASE_DOC_NO_KEY = ILP.org_id || ',' || ILP.branch_id || ',' || ILP.main_product_code || ',' || ILP.sub_product_code || ',' || ILP.document_year || ',' || ILP.issue_count || ',' || ILP.application_id || ',' || ILP.document_no) ");
                SQL9.Append(@" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON(sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
                // One row per rider of the document, so the plan-level columns repeat on every
                // rider row; the rows are ordered by the benefit map's display order.
                SQL9.Append(@" LEFT OUTER JOIN TK_ILL_DOC_RIDERS r  ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + ")");
                SQL9.Append(@" LEFT JOIN GLAS_SUB_PROD_BENEFIT_MAP_T GSP ON(r.ORG_ID = GSP.ORG_ID AND r.MAIN_PRODUCT_CODE = GSP.MAIN_PRODUCT_CODE AND r.SUB_PRODUCT_CODE = GSP.SUB_PRODUCT_CODE AND r.BENEFIT_CODE = GSP.BENEFIT_CODE)");
                SQL9.Append(@" LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c ON(c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID)");
                SQL9.Append(@" left outer JOIN IL_DOC_STATUS_SETUP_T  b ON (b.ORG_ID = a.ORG_ID AND b.STATUS_CODE  = a.undwt_status)");
                SQL9.Append(@" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
                SQL9.Append(@" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='MAIN PRODUCT'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' ");
                SQL9.Append(@" and e.Org_id='" + Header.OrgId.ToString() + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' AND nob3.ABBREVIATION = to_char(a.MAIN_PRODUCT_CODE))");
                SQL9.Append(@" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
                SQL9.Append(@" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='PAYMENT MODE'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' ");
                SQL9.Append(@" and e.Org_id='" + Header.OrgId.ToString() + "') nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' AND nob4.ABBREVIATION = a.payment_mode)");
                SQL9.Append(@"  " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a") + "  ORDER BY GSP.DISPLAY_ORDER ");



                DataTable dt9 = DB.ExecuteQuery(SQL9.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dt9, "TakafulPlans"));

                // Fund distribution starts from every fund configured for the sub product and
                // attaches the illustration's share of each.
                StringBuilder SQL10 = new StringBuilder(@" SELECT f.FUND_DESC FundDesc,a.FUND_SHARE FundDistribution,f.OTHER_LANG_DESC FROM GLAS_SUB_PRODUCT_FUND_T b ");
                SQL10.Append(@" LEFT OUTER JOIN TK_ILL_POS_FUNDS a ON (    b.org_id = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ");
                // Replace turns the lowercase where in the helper's output into and, so the
                // illustration filter becomes extra conditions inside the ON clause instead of a
                // second WHERE; only lowercase occurrences are changed.
                SQL10.Append(@" and a.fund_code=b.fund_code  " + DB.GetWhereFromParamWithAlias(IllustrationHD.GetWhereParams, "a").Replace("where", "and") + ") ");
                SQL10.Append(@" LEFT OUTER JOIN FUND_SETUP_T f ON(f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE) ");
                // Requiring a non-zero NVL share in the outer WHERE drops configured funds with no
                // allocation on the illustration, so only funds actually chosen are listed.
                SQL10.Append(@" where " + DBSyntax.NVL + "(a.FUND_SHARE,0) <> 0 and b.ORG_ID = '" + Header.OrgId.ToString() + "' AND b.SUB_PRODUCT_CODE = '" + Header.SubProductCode.ToString() + "' AND b.MAIN_PRODUCT_CODE = '" + Header.MainProductCode.ToString() + "' ");

                // Uses the illustration header's parameters, since the appended condition filters
                // the illustration fund rows rather than the document header.
                DataTable dt10 = DB.ExecuteQuery(SQL10.ToString(), IllustrationHD.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dt10, "Funds"));

                // Occupation, salary and service length of the client selected by ClientCode,
                // reached through that client's row on the document.
                StringBuilder SQL11 = new StringBuilder(@" SELECT IDCT.RESIDENCEY, A.OCCUPATION, B.OCCUPATION_DESC, A.ANNUAL_SALARY, A.LENGTH_OF_SERVICE FROM IL_DOC_HEADER_T AA");
                SQL11.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_T IDCT ON AA.ORG_ID = idct.ORG_ID AND AA.BRANCH_ID = idct.BRANCH_ID AND AA.MAIN_PRODUCT_CODE = idct.MAIN_PRODUCT_CODE AND AA.SUB_PRODUCT_CODE = idct.SUB_PRODUCT_CODE AND AA.TAKAFUL_TYPE = idct.TAKAFUL_TYPE AND AA.DOCUMENT_TYPE = idct.DOCUMENT_TYPE AND AA.RECORD_TYPE = idct.RECORD_TYPE AND AA.DOCUMENT_YEAR = idct.DOCUMENT_YEAR AND AA.ISSUE_COUNT = idct.ISSUE_COUNT AND AA.ENDORSEMENT_NO = idct.ENDORSEMENT_NO AND AA.APPLICATION_ID = idct.APPLICATION_ID AND AA.DOCUMENT_NO = idct.DOCUMENT_NO AND AA.CLIENT_CODE = idct.CLIENT_CODE");
                SQL11.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_PROF_INFO_T A ON (A.ORG_ID = idct.ORG_ID AND A.BRANCH_ID = idct.BRANCH_ID AND A.MAIN_PRODUCT_CODE = idct.MAIN_PRODUCT_CODE AND A.SUB_PRODUCT_CODE = idct.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE = idct.TAKAFUL_TYPE AND A.DOCUMENT_TYPE = idct.DOCUMENT_TYPE AND A.RECORD_TYPE = idct.RECORD_TYPE AND A.DOCUMENT_YEAR = idct.DOCUMENT_YEAR AND A.ISSUE_COUNT = idct.ISSUE_COUNT AND A.ENDORSEMENT_NO = idct.ENDORSEMENT_NO AND A.APPLICATION_ID = idct.APPLICATION_ID AND A.DOCUMENT_NO = idct.DOCUMENT_NO AND A.CLIENT_CODE = idct.CLIENT_CODE)");
                SQL11.Append(@" LEFT OUTER JOIN GLAS_OCCUPATION_SETUP_T B ON (A.ORG_ID = B.ORG_ID AND A.OCCUPATION = B.OCCUPATION_CODE)");
                SQL11.Append(@" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "AA") + " ");
                SQL11.Append(@" AND IDCT.CLIENT_CODE = '" + ClientCode + "' ");

                DataTable dt11 = DB.ExecuteQuery(SQL11.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dt11, "Occupation"));

                // Unlike the Funds dataset this lists every fund row of the illustration, zero
                // shares included, ordered by fund code.
                StringBuilder SQL12 = new StringBuilder(@" SELECT a.fund_share FundShare ,f.fund_code FundCode");
                SQL12.Append(@" FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) ");
                SQL12.Append(@" " + DB.GetWhereFromParamWithAlias(IllustrationHD.GetWhereParams, "a") + " ORDER BY f.fund_code");

                DataTable dt12 = DB.ExecuteQuery(SQL12.ToString(), IllustrationHD.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dt12, "SelectedFunds"));

                // ------------NOMINEE---------------------//

                StringBuilder SQL13 = new StringBuilder(@" SELECT b.IS_GUARDIAN, b.age Age,b.BENEFICIARY_NAME,b.CNIC_NO AS CNICNo,TO_CHAR(b.cnic_issue_date,'" + DateFormats.DD_MON_YYYY_DASH + "') CNICID,nob3.DESCRIPTION Relation,");
                SQL13.Append(@" b.PERCENTAGE || CASE WHEN b.PERCENTAGE  <> '' THEN '' ELSE '%' END AS SharePerc,b.mobile_no MobileNo,b.BENEFICIARY_EMAIL,");
                // Guardian columns are null unless IS_GUARDIAN is Y. Guardian_Age takes the
                // proposal entry date, or the illustration creation date when that is null, counts
                // whole months to the guardian's birth date and floors the years: 485 months gives
                // 40.41 and so 40.
                SQL13.Append(@" TO_CHAR(trunc(b.DOB),'dd-Mon-yyyy') as DOB, CASE WHEN b.IS_GUARDIAN = 'Y' THEN b.GUARDIAN_NAME ELSE NULL END AS GUARDIAN_NAME,CASE WHEN b.IS_GUARDIAN = 'Y' THEN FLOOR(MONTHS_BETWEEN(TRUNC(NVL(TO_DATE('" + proposal_entry_date + "', 'DD-MM-YYYY'),TO_DATE('" + illustration_Create_Date + "', 'DD-MM-YYYY'))), b.GUARDIAN_DOB) / 12) ELSE NULL END AS Guardian_Age, CASE WHEN b.IS_GUARDIAN = 'Y' THEN b.GUARDIAN_CNIC_NO ELSE NULL END AS GUARDIAN_CNIC_NO, CASE WHEN b.IS_GUARDIAN = 'Y' THEN nob4.description ELSE NULL END AS Guardian_Relation FROM IL_DOC_HEADER_T a");
                SQL13.Append(@" LEFT OUTER JOIN IL_DOC_BENEFICIARY_T b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + ") ");
                SQL13.Append(@" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
                SQL13.Append(@" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                SQL13.Append(@" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + Header.OrgId.ToString() + "') ");
                // Relation text is matched on organisation and abbreviation; the application id is
                // already restricted inside the subquery.
                SQL13.Append(@" nob3 ON (nob3.ORG_ID = b.org_id  AND nob3.ABBREVIATION = b.RELATION_CODE)");
                SQL13.Append(@" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
                SQL13.Append(@" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                SQL13.Append(@" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + Header.OrgId.ToString() + "') ");
                SQL13.Append(@" nob4 ON (nob4.ORG_ID = b.org_id  AND nob4.ABBREVIATION = b.GUARDIAN_RELATION_CODE)");
                SQL13.Append(@" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a"));


                DataTable dt13 = DB.ExecuteQuery(SQL13.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dt13, "Nominee"));

                // ------------ BENIFITS K ---------------------//

                StringBuilder SQL14 = new StringBuilder(@" SELECT distinct c.BENEFIT_DESC BEN_TYPE,r.CONTRIBUTION BASIC_CONTRIBUTION,r.RIDER_TERM FROM IL_DOC_HEADER_T a ");
                SQL14.Append(@" INNER JOIN TK_ILL_DOC_RIDERS r  ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + ")");
                SQL14.Append(@" INNER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID)");
                SQL14.Append(@" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a"));

                DataTable dt15 = DB.ExecuteQuery(SQL14.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dt15, "TakafulBenefits"));

                // ------- PAYMENT METHOD ---- K ------//

                StringBuilder SQL16 = new StringBuilder(@" SELECT nob3.description PaymentMethod, ");
                SQL16.Append(@" a.INSTRUMENT_NUMBER ChequeNo,b.BANK_NAME BANKNAME,DRAWN_ON BranchNoName,to_char(a.KNOCKOFF_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') PR_DATE ,INSTRUMENT_AMOUNT INST_AMOUNT");
                SQL16.Append(@" FROM IL_PR_HEADER_T a ");
                SQL16.Append(@" inner join IL_PR_DETAIL_T pd on (a.org_id=pd.org_id and a.BRANCH_ID= pd.BRANCH_ID and  a.RECEIPT_NO = pd.RECEIPT_NO and a.PR_YEAR=pd.PR_YEAR and a.PR_MONTH=pd.PR_MONTH) ");
                SQL16.Append(@" LEFT JOIN GL_BANK_SETUP_T b ON (b.ORG_ID = a.ORG_ID AND b.BANK_CODE = a.DRAWN_ON_BANK)");
                SQL16.Append(@" LEFT JOIN GL_BANK_BRANCH_SETUP_T br ON (br.ORG_ID = a.ORG_ID AND br.BANK_CODE = a.BANK_CODE and br.BRANCH_CODE=  a.BRANCH_CODE)");
                SQL16.Append(@" LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'INSTRUMENT TYPE' AND e.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId.ToString() + "' ");
                SQL16.Append(@" AND e.Org_id = '" + Header.OrgId.ToString() + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId.ToString() + "' AND nob3.ABBREVIATION = a.INSTRUMENT_TYPE)");
                // Receipts are selected by master reference only, so payments recorded under any
                // issue count of that reference appear.
                SQL16.Append(@" WHERE pd.master_ref_no ='" + Header.MasterRefNo + "'");

                DataTable dt16 = DB.ExecuteQuery(SQL16.ToString());
                lstDataSets.Add(ReportHelper.GetDataSet(dt16, "PaymentMethod"));

                StringBuilder SQL17 = new StringBuilder(" select 'abc' test from dual	");
                DataTable dt17 = DB.ExecuteQuery(SQL17.ToString());
                lstDataSets.Add(ReportHelper.GetDataSet(dt17, "InsuranceTakaful"));

                

                // -------------- FAMILY HISTORY K-------------//

                StringBuilder SQL19 = new StringBuilder(@" SELECT CASE WHEN B.DEPENDENT_TAG = 'Y' THEN 'Yes' ELSE 'No' END AS DEPENDENT, C.NO_OF_DEPENDENTS,B.PERSON_NAME Name,B.AGE,CASE WHEN B.STATE_OF_HEALTH='E' THEN 'Excellent' WHEN B.STATE_OF_HEALTH='P' THEN 'Poor' WHEN B.STATE_OF_HEALTH='G' THEN 'Good' WHEN B.STATE_OF_HEALTH='V' THEN 'Very Good' ELSE '-' END AS STATE_OF_HEALTH,e.occupation_desc Occupation,nob4.DESCRIPTION AS RELATIONShip,b.INDIVIDUAL_INCOME MONTHLY_INCOME,");
                SQL19.Append(@" INDIVIDUAL_INCOME FROM IL_DOC_HEADER_T A ");
                SQL19.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_T IDCT ON A.ORG_ID = idct.ORG_ID AND A.BRANCH_ID = idct.BRANCH_ID AND A.MAIN_PRODUCT_CODE = idct.MAIN_PRODUCT_CODE AND A.SUB_PRODUCT_CODE = idct.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE = idct.TAKAFUL_TYPE AND A.DOCUMENT_TYPE = idct.DOCUMENT_TYPE AND A.RECORD_TYPE = idct.RECORD_TYPE AND A.DOCUMENT_YEAR = idct.DOCUMENT_YEAR AND A.ISSUE_COUNT = idct.ISSUE_COUNT AND A.ENDORSEMENT_NO = idct.ENDORSEMENT_NO AND A.APPLICATION_ID = idct.APPLICATION_ID AND A.DOCUMENT_NO = idct.DOCUMENT_NO AND idct.CLIENT_CODE = '" + ClientCode + "' ");
                // Family rows are reached through the client row of ClientCode, so they describe
                // the payer's family when the payer differs.
                SQL19.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_FAM_HIST_T B ON (" + DocHeaderUtilityILAS.GetRelationWhere("IDCT", "B") + " AND B.CLIENT_CODE = '" + ClientCode + "') ");
                SQL19.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T C ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.CLIENT_CODE = '" + ClientCode + "')");
                SQL19.Append(@" LEFT OUTER JOIN GLAS_OCCUPATION_SETUP_T E ON (e.org_id = a.org_id AND to_char(e.occupation_code) = b.occupation)");
                SQL19.Append(@" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                SQL19.Append(@" AND e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + Header.OrgId.ToString() + "')  nob4 ON (nob4.ORG_ID = a.org_id  AND nob4.ABBREVIATION = b.RELATION_CODE)");
                // Filtering on DEPENDENT_TAG Y in the WHERE means only dependents are listed, so
                // the DEPENDENT column always reads Yes and a client without dependents gives an
                // empty dataset.
                SQL19.Append(@" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a") + " AND B.DEPENDENT_TAG = 'Y' ");

                DataTable dt19 = DB.ExecuteQuery(SQL19.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dt19, "FamilyHistory"));



                // ---------------- BENIFICIARY K -------------//

                StringBuilder SQL20 = new StringBuilder("WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b " + DB.GetWhereFromParamWithAlias(Header.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y'");
                SQL20.Append(@" GROUP BY b.org_id, b.record_type) SELECT a.CONVERTED_POLICY_NO,a.DOC_REFERENCE_NO,a.DOCUMENT_NO,nob4.DESCRIPTION GUARDIAN_RELATION_CODE,case when b.IS_GUARDIAN = 'Y' then b.GUARDIAN_CNIC_NO else null end as GUARDIAN_CNIC_NO,b.PERCENTAGE,b.AGE,b.BENEFICIARY_NAME,case when b.IS_GUARDIAN = 'Y' then nob3.DESCRIPTION else null end as GUARDIAN_RELATION,b.CNIC_NO AS CNIC_NO_,case when b.IS_GUARDIAN = 'Y' then b.GUARDIAN_NAME else null end as GUARDIAN_NAME FROM IL_DOC_HEADER_T a");
                // Joining on End_No limits the beneficiaries to those stored on that latest posted
                // endorsement.
                SQL20.Append(@" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN IL_DOC_BENEFICIARY_T b ON");
                SQL20.Append(@" a.ORG_ID =b.ORG_ID AND a.BRANCH_ID =b.BRANCH_ID AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE =b.TAKAFUL_TYPE AND a.DOCUMENT_TYPE =b.DOCUMENT_TYPE ");
                SQL20.Append(@" AND a.DOCUMENT_NO =b.DOCUMENT_NO AND a.RECORD_TYPE =b.RECORD_TYPE AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  AND a.ISSUE_COUNT =b.ISSUE_COUNT AND a.ENDORSEMENT_NO =b.ENDORSEMENT_NO ");
                SQL20.Append(@" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                SQL20.Append(@" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + Header.OrgId.ToString() + "')  nob3 ON (nob3.ORG_ID = b.org_id  AND nob3.ABBREVIATION = b.GUARDIAN_RELATION_CODE)");
                SQL20.Append(@" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
                SQL20.Append(@" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + Header.OrgId.ToString() + "')  nob4 ON (nob4.ORG_ID = b.org_id  AND nob4.ABBREVIATION = b.RELATION_CODE)");
                // The outer filters repeat the endorsement-free parameters and the posting test,
                // so the rows come only from the posted header chosen by the CTE.
                SQL20.Append(@" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");

                // Bound with the endorsement-free parameter list, since both the CTE and the outer
                // where clause are built from it.
                DataTable dt20 = DB.ExecuteQuery(SQL20.ToString(), Header.GetWhereParamsWihoutEndorsement);
                lstDataSets.Add(ReportHelper.GetDataSet(dt20, "B"));


                //Fam Datasource K Start

                StringBuilder SQL21 = new StringBuilder(@" SELECT E.OCCUPATION_DESC,D.DESIGNATION,D.LENGTH_OF_SERVICE AS LENGTH_OF_SERVICE,D.RETIREMENT_AGE AS RETIREMENT_AGE,LISTAGG(nob3.description,',') WITHIN GROUP (ORDER BY nob3.description) AS SOURCE, ");
                // Employment type 1 is shown as a dash and any other type as its looked-up text;
                // the GROUP BY below repeats this same CASE expression, because Oracle requires
                // every non-aggregated select expression to appear there.
                SQL21.Append(@" D.ANNUAL_SALARY AS ANNUAL_SALARY,D.EMPLOYER_DETAIL AS BUSINESS,CASE WHEN d.TYPE_OF_EMPLOYMENT = 1 THEN '-' ELSE emp_type.EMPLOYMENT_TYPE END AS BUSSINESS_TYPE FROM IL_DOC_HEADER_T A  ");
                // These joins use Header.PayerCode directly rather than ClientCode.
                SQL21.Append(@" LEFT JOIN IL_DOC_CLIENT_FAM_HIST_T B ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND b.client_code = '" + Header.PayerCode + "')  ");
                SQL21.Append(@" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C ON  (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.client_code = '" + Header.PayerCode + "')  ");
                SQL21.Append(@" LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T D ON  ( " + DocHeaderUtilityILAS.GetRelationWhere("a", "d") + " AND d.client_code = '" + Header.PayerCode + "')  ");
                SQL21.Append(@" LEFT JOIN GLAS_OCCUPATION_SETUP_T E ON  (E.org_id=D.org_id AND E.OCCUPATION_CODE=D.occupation )  ");
                SQL21.Append(@" LEFT OUTER JOIN EMPLOYMENT_TYPE_T EMP_TYPE ON(EMP_TYPE.ORG_ID = d.org_id AND EMP_TYPE.EMPLOYMENT_CLASS_ID = D.EMPLOYMENT_CLASS AND EMP_TYPE.EMPLOYMENT_TYPE_ID = D.TYPE_OF_EMPLOYMENT)  ");
                SQL21.Append(@" LEFT OUTER JOIN IL_PROF_INCOME_SOURCE_T p ON( " + DocHeaderUtilityILAS.GetRelationWhere("d", "p") + " AND d.CLIENT_CODE = p.CLIENT_CODE AND d.INFO_ID = p.INFO_ID)  ");
                SQL21.Append(@" LEFT OUTER JOIN ( SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f  ");
                SQL21.Append(@" WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'SOURCE OF INCOME' ) nob3 ON(nob3.ORG_ID = a.org_id  ");
                SQL21.Append(@" AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = p.income_source_id)  ");
                SQL21.Append(@"" + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a") + " GROUP BY E.OCCUPATION_DESC,D.DESIGNATION,D.LENGTH_OF_SERVICE,D.RETIREMENT_AGE,D.ANNUAL_SALARY ,D.EMPLOYER_DETAIL, CASE WHEN d.TYPE_OF_EMPLOYMENT = 1 THEN '-' ELSE emp_type.EMPLOYMENT_TYPE  END ");
                DataTable dt21 = DB.ExecuteQuery(SQL21.ToString(), Header.GetWhereParams);

                if (dt21.Rows.Count > 0)
                {
                    foreach (DataRow DR in dt21.Rows)
                    {
                        // The business text may hold HTML: it is decoded first and tags are then
                        // replaced by spaces and trimmed, so &lt;b&gt;Trader&lt;/b&gt; becomes
                        // <b>Trader</b> and then Trader; leftover literal &amp;amp; sequences
                        // followed by a space are replaced as well.
                        string decode = DR["BUSINESS"].ToString();

                        decode = System.Web.HttpUtility.HtmlDecode(decode);
                        DR["BUSINESS"] = System.Text.RegularExpressions.Regex.Replace(decode, @"<[^>]+>|&amp;amp; ", " ").Trim();
                    }

                }
                lstDataSets.Add(ReportHelper.GetDataSet(dt21, "Fam"));




                //Fam End


                // --------STATEMENT OF AFFAIR ------------//

                StringBuilder SQL22 = new StringBuilder(" SELECT sum(" + DBSyntax.NVL + "(trim(b.CURRENT_YEAR_VALUE),0)) as CURRENT_YEAR_VALUE");
                SQL22.Append(@" FROM IL_DOC_HEADER_T a, IL_NA_FINANCIAL_T b, FINANCIAL_SETUP_T c");
                SQL22.Append(@" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a") + "  and " + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " ");
                SQL22.Append(@" AND FINANCIAL_TYPE='A' AND B.ORG_ID = C.ORG_id AND b.FINANCIAL_ID  = c.FINANCIAL_ID ");

                DataTable dt22 = DB.ExecuteQuery(SQL22.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dt22, "FIN"));


                // ------------------RISK PROFILE  ----------------//
                String Check_List_key = " SELECT DISTINCT ans.CHECKLIST_KEY FROM IL_DOC_HEADER_T h " +
                @"                INNER JOIN CHECKLIST_ANSWERS_T ans ON (ans.ORG_ID = h.ORG_ID AND ans.CHECKLIST_KEY = h.ORG_ID||','|| h.BRANCH_ID||','|| h.MAIN_PRODUCT_CODE
		        ||','|| h.TAKAFUL_TYPE ||','|| h.DOCUMENT_TYPE||','|| h.DOCUMENT_NO ||','|| h.RECORD_TYPE ||','||
		        h.DOCUMENT_YEAR||','|| h.ISSUE_COUNT ||','|| h.ENDORSEMENT_NO ||','|| h.APPLICATION_ID||','|| h.SUB_PRODUCT_CODE||'-SU_ANALYSIS')	 
                " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "h");

                DataTable UWcheck = DB.ExecuteQuery(Check_List_key, Header.GetWhereParams);


                // Risk profile scores: the maximum score is shown only in the column of its own
                // factor, and the obtained score is the summed value scores weighted 40 percent
                // for Qualitative Criteria and 60 percent for Quantitative Criteria, so a sum of
                // 25 gives 10 and 15 respectively.
                String SQL23 = @"SELECT DISTINCT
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
                ans.ANSWER ans,
                d.VALUE_DESC Answers_desc,
                CASE WHEN RPF.FACTOR_DESC = 'Qualitative Criteria' THEN (SUM(d.VALUE_SCORE) * 40/100) ELSE NULL END AS Obtained_Score_Qualitative,
	            CASE WHEN RPF.FACTOR_DESC = 'Quantitative Criteria' THEN (SUM(d.VALUE_SCORE) * 60/100) ELSE NULL END AS Obtained_Score_Quantitative,
                ans.REMARKS";
                // Only active SUITE_ANALYSIS questions of active factors 10 and 11 are listed;
                // answers are joined by the bound CHECKLIST_KEY, and each answer's value
                // description and score come from the value set values.
                SQL23 = SQL23 + " FROM PF_RISK_PROF_QUESTION_SETUP_T RPQ " +
                @"                left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID)
                LEFT OUTER JOIN CHECKLIST_ANSWERS_T ans ON (ans.QUESTION_ID = RPQ.QUESTION_ID AND ans.CHECKLIST_KEY = :CHECKLIST_KEY)
                LEFT OUTER JOIN PF_VALUESET_VALUES_T d ON ans.ANSWER  = TO_CHAR(d.VALUE_ID),
                PF_RISK_PROFILE_FACTOR_T RPF,IL_DOC_HEADER_T h " +
                @" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "h") + @"                 
		        " + @"
                AND RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID and RPQ.ACTIVE='Y' and RPF.active='Y' 
                and RPQ.QUESTION_TYPE='SUITE_ANALYSIS' AND RISK_PROFILE_FACTOR_ID IN ('10','11')";
                // When an answer set exists, this condition is added to the WHERE, which turns the
                // outer answer join into a filter so unanswered questions drop out; without an
                // answer set it is skipped and every question is still listed with empty answers.
                if (UWcheck.Rows.Count > 0)
                {
                    SQL23 = SQL23 + " AND ans.CHECKLIST_KEY = h.ORG_ID||','|| h.BRANCH_ID||','|| h.MAIN_PRODUCT_CODE || ','\r\n                 || h.TAKAFUL_TYPE || ',' || h.DOCUMENT_TYPE || ',' || h.DOCUMENT_NO || ',' || h.RECORD_TYPE || ',' ||\r\n                h.DOCUMENT_YEAR || ',' || h.ISSUE_COUNT || ',' || h.ENDORSEMENT_NO || ',' || h.APPLICATION_ID || ',' || h.SUB_PRODUCT_CODE || '-SU_ANALYSIS' ";
                }
                // The GROUP BY exists for SUM(d.VALUE_SCORE); because it also groups by the answer
                // and its value description, each sum normally covers the values of one answer.
                SQL23 = SQL23 + " GROUP BY RPQ.QUESTION_ID ,RPQ.QUESTION_DESC,RPQ.RISK_PROFILE_FACTOR_ID,RPF.FACTOR_DESC,RPQ.MAXIMUM_SCORE,RPQ.VALUESET_ID,VALUESET_DESC,RPQ.ACTIVE,RPQ.QUESTION_TYPE,RPQ.REMARKS_ON,RPF.DISPLAY_ORDER,RPQ.DISPLAY_ORDER,ans.ANSWER,d.VALUE_DESC,ans.REMARKS ";
                SQL23 = SQL23 + " order by QUESTION_ID ASC ";


                // The checklist key is taken from the first row found, or empty text when none
                // exists; it is placed before the header parameters because :CHECKLIST_KEY comes
                // before them in the SQL text, which matters if the command binds by position.
                List<OracleParameter> riskProfileParams = new List<OracleParameter> { new OracleParameter("CHECKLIST_KEY", UWcheck.Rows.Count > 0 ? UWcheck.Rows[0]["CHECKLIST_KEY"] : "") };
                riskProfileParams.AddRange(Header.GetWhereParams);
                DataTable dtRiskProfile1 = DB.ExecuteQuery(SQL23, riskProfileParams.ToArray());
                lstDataSets.Add(ReportHelper.GetDataSet(dtRiskProfile1, "RiskProfile"));

                // ------- LIABILITY ------- // 

                StringBuilder SQL24 = new StringBuilder(" SELECT sum(" + DBSyntax.NVL + "(trim(b.CURRENT_YEAR_VALUE),0)) AS SAV ");
                SQL24.Append(@" FROM IL_DOC_HEADER_T a, IL_NA_FINANCIAL_T b, FINANCIAL_SETUP_T c ");
                SQL24.Append(@" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a") + "  and " + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " ");
                SQL24.Append(@" AND FINANCIAL_TYPE='L' AND B.ORG_ID = C.ORG_id AND b.FINANCIAL_ID  = c.FINANCIAL_ID  ");



                DataTable dt24 = DB.ExecuteQuery(SQL24.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dt24, "LIB"));

                // Recommendations: the three lookups are only tied to the need analysis row by
                // conditions in the WHERE, so a row appears only when all three recommendation
                // codes have a matching description.
                StringBuilder SQL25 = new StringBuilder(" SELECT NOB3.DESCRIPTION LIFE_STAGE_RECOM,NOB4.DESCRIPTION APPETITE_FOR_RISK_RECOM,NOB5.DESCRIPTION Protection_NEED_RECOM,POLICY_RECOMMENDATION,");
                SQL25.Append(@" YEAR_COMMITMENT,RISK_ELEMENTS,MEMBERSHIP_RECOM,SAVING_NEED FROM IL_DOC_HEADER_T a ");
                SQL25.Append(@" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
                SQL25.Append(@" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='LIFE STAGE'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' ");
                SQL25.Append(@" and e.Org_id='" + Header.OrgId.ToString() + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' )");
                SQL25.Append(@" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
                SQL25.Append(@" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='APPETITE FOR RISK'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "'  ");
                SQL25.Append(@" and e.Org_id='" + Header.OrgId.ToString() + "') nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' )");
                SQL25.Append(@" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID ");
                SQL25.Append(@" and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                SQL25.Append(@" and e.SETUP_NAME='PROTECTION NEED'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' and e.Org_id='" + Header.OrgId.ToString() + "') nob5 ON ");
                SQL25.Append(@"(nob5.ORG_ID = a.org_id AND nob5.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' ), IL_NEED_ANALYSIS_HD_T b ");
                SQL25.Append(@" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a") + "  ");
                SQL25.Append(@" and " + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND nob3.ABBREVIATION = B.LIFE_STAGE_RECOM ");
                SQL25.Append(@" AND nob5.ABBREVIATION = B.Protection_NEED_RECOM AND nob4.ABBREVIATION = B.APPETITE_FOR_RISK_RECOM ");

                DataTable dtRecom = DB.ExecuteQuery(SQL25.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dtRecom, "Recom"));

                // Existing insurance: both parameter joins are inner joins, so a history record
                // whose purpose has no matching setup description is left out.
                StringBuilder SQL26 = new StringBuilder(" SELECT b.COMPANY Company,b.POLICY_OR_PROPOSAL_NO PMD,b.SUM_ASSURED Sum_Covered,");
                SQL26.Append(@"  b.CONDITION_OF_ACCEPTANCE ,to_char(b.ISSUE_DATE, 'DD-MM-YYYY') as ISSUE_DATE,b.CONTRIBUTION PREMIUM,d.DESCRIPTION  Purpose FROM il_doc_header_t a");
                SQL26.Append(@"  INNER JOIN INSURANCE_HISTORY_DETAIL_T b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + ")");
                SQL26.Append(@"  INNER JOIN  GEN_PARAM_SETUPHD_T h ON (h.ORG_ID=b.ORG_ID AND h.APPLICATION_ID=b.APPLICATION_ID)");
                SQL26.Append(@"  INNER JOIN GEN_PARAM_SETUP_DTL_T d ON( h.ORG_ID =d.ORG_ID AND h.APPLICATION_ID =d.APPLICATION_ID AND h.SETUP_ID =d.SETUP_ID ");
                SQL26.Append(@"  AND h.SETUP_NAME ='NEED ANALYSIS PURPOSE' AND D.ABBREVIATION=B.NEED_ANALYSIS_PURPOSE) " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a"));
                DataTable dtExistingIns = DB.ExecuteQuery(SQL26.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dtExistingIns, "EXIS"));

                // Every financial priority from the setup table is listed, with the document's
                // value where one exists; priorities without a value have a null VALUE, which
                // Oracle sorts last in ascending order.
                StringBuilder SQL27 = new StringBuilder(" SELECT c.DESCRIPTION,b.VALUE,C.OTHER_LANGUAGE_DESC FROM FINANCIAL_PRIORITY_T c ");
                // Replace removes the keyword from the helper's where clause so its conditions act
                // as the ON clause that ties the header to this document.
                SQL27.Append(@" LEFT OUTER JOIN IL_DOC_HEADER_T a ON (" + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a").Replace("where", "") + ") ");
                SQL27.Append(@" LEFT OUTER JOIN IL_NA_FINANCIAL_PRIORITY_T b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND b.PRIORITY_ID = c.PRIORITY_ID)ORDER BY B.VALUE");
                DataTable dtPriorFin1 = DB.ExecuteQuery(SQL27.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dtPriorFin1, "Prior"));


                // Every insurance need from the setup table is listed; an option of Y or N shows
                // Yes or No and anything else, including no answer row, shows a dash.
                StringBuilder SQL28 = new StringBuilder(" SELECT c.DESCRIPTION,CASE WHEN b.INSURANCE_OPTION = 'Y' THEN 'Yes'  WHEN b.INSURANCE_OPTION = 'N' THEN 'No' ELSE '-' END AS INSURANCE_OPTION,");
                SQL28.Append(@" b.INSURANCE_VALUE,c.OTHER_LANG_DESC DataColumn5 FROM INSURANCE_NEEDS_T c ");
                SQL28.Append(@" LEFT OUTER JOIN IL_DOC_HEADER_T a ON (" + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "a").Replace("where", "") + ") ");
                SQL28.Append(@" LEFT OUTER JOIN IL_NA_INSURANCE_NEED_T b ON(" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND b.INSURANCE_NEED_ID = c.INSURANCE_NEED_ID) ORDER BY c.DESCRIPTION ASC ");
                DataTable dtIden1 = DB.ExecuteQuery(SQL28.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dtIden1, "Iden"));

                // Risky border details from the client rows of the document, joined to that
                // client's addresses of the current entry type.
                StringBuilder SQL29 = new StringBuilder(" SELECT IDC.RISKY_BORDERS, IDC.RISKY_BORDERS_ADDRESS, A.CLIENT_CODE FROM IL_DOC_CLIENT_T IDC ");
                SQL29.Append(@" LEFT JOIN IL_DOC_ADDRESS_T A ON (" + DocHeaderUtilityILAS.GetRelationWhere("A", "IDC") + " AND A.CLIENT_CODE = IDC.CLIENT_CODE AND A.ENTRY_TYPE = '" + type + "') ");
                SQL29.Append(@" " + DB.GetWhereFromParamWithAlias(Header.GetWhereParams, "A"));

                DataTable dtRiskBorders = DB.ExecuteQuery(SQL29.ToString(), Header.GetWhereParams);
                lstDataSets.Add(ReportHelper.GetDataSet(dtRiskBorders, "ClientDetails"));

                // ------- ORGANIZATION DETAILS ------ //

                StringBuilder SQL30 = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                SQL30.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + Header.OrgId.ToString());


                DataTable dtOrg = DB.ExecuteQuery(SQL30.ToString());
                lstDataSets.Add(ReportHelper.GetDataSet(dtOrg, "ORG_DATASET"));

                // Runs after the query because the ImageData column read when the parameters are
                // built is not selected by the query itself and is expected from this call.
                ReportsService.SetImagePath(dtOrg);

                // Partner Logo Image
                long partnerIdValue;
                // TryParse leaves partnerIdValue at 0 when PARTNER_ID is missing or not a number,
                // so the lookup then searches for partner id 0.
                long.TryParse(PartnerId, out partnerIdValue);
                StringBuilder SQLPartner = new StringBuilder(" SELECT apt.LOGO_ATTACHMENT FROM AM_PARTNER_T apt WHERE apt.ORG_ID =" + Header.OrgId.ToString()+ "AND APT.PARTNER_ID ="+partnerIdValue);
                DataTable dtPartner = DB.ExecuteQuery(SQLPartner.ToString());
                lstDataSets.Add(ReportHelper.GetDataSet(dtPartner, "Partner_logo"));

                // As with the organisation table, this call precedes the read of the ImageDataP
                // column, which the partner query does not select.
                ReportsService.SetImagePartnerPath(dtPartner);


                RdlcReportModel ZaldeTroData = new RdlcReportModel();
                // The report definition path is resolved relative to the page through MapPath.
                ZaldeTroData.ReportPath = Server.MapPath("../ApplicationFormVELMEBEX/ApplicationFormVELMEBEX.rdlc");
                List<ReportParameter> param = new List<ReportParameter>();
                // Reading Rows[0] assumes the organisation query returned a row; an empty table
                // throws here and the catch block reports it.
                param.Add(new ReportParameter("ImagePath", dtOrg.Rows[0]["ImageData"].ToString()));
                // The partner image path is guarded by a row count, so a missing partner just
                // passes an empty path.
                param.Add(new ReportParameter("PartnerImagePath", dtPartner.Rows.Count > 0 ? dtPartner.Rows[0]["ImageDataP"].ToString() : ""));
                ZaldeTroData.DataSources = lstDataSets;
                ZaldeTroData.ReportParameters = param.ToArray();
                // Any non-empty TYPE value switches the report to PDF-only rendering.
                ZaldeTroData.RenderPDFOnly = !string.IsNullOrEmpty(action);


                // ReportHelper receives the whole model together with the page's viewer and
                // response, and does the binding and output.
                ReportHelper.PrepareReport(ZaldeTroData, ReportViewer1, Response);

            }
            catch (Exception ex)
            {
                // Errors are logged first and then written to the response, so the user sees the
                // failure in place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
