/*
 * Builds the Illustration1 report, either rendered straight into ReportViewer1 on the first page
 * load or returned as a report model for another caller. Both builders first resolve an
 * illustration header, optionally redirected through a posted PMD document, and then run a fixed
 * series of queries. Each query result is wrapped as a named ReportDataSource in one list. Several
 * later queries depend on state set by earlier ones: the creation and proposal dates read from the
 * basic details row, and the BenefitCode and PolicyYear fields filled by SetBenefitCode and
 * SetPolicyYear. Allocation figures from DocAllocationService become report parameters rather than
 * datasets. The report file, the dataset list and the parameters are then handed to ReportHelper.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Reports.Illustration1
{
    public partial class Illustration1 : System.Web.UI.Page
    {
        /// <summary>
        /// Shared by both builders for the service-side tables: yearly and monthly illustration
        /// details, top-ups, inflation data, riders, selected funds and saved FAP rows. One
        /// instance is created per page object.
        /// </summary>
        IllustrationService Service = new IllustrationService();
        /// <summary>
        /// Supplies allocation percentage, offer spread, admin indexation and admin charges, which
        /// reach the report as parameters, not as datasets.
        /// </summary>
        DocAllocationService DocAllocationService = new DocAllocationService();
        /// <summary>
        /// Both start at 0 and keep that value when the table given to SetBenefitCode or
        /// SetPolicyYear has no usable row. Inside both builders a local StringBuilder named
        /// BenefitCode hides this field, so the header initializers must read it as
        /// this.BenefitCode.
        /// </summary>
        private int BenefitCode = 0, PolicyYear = 0;

        /// <summary>
        /// Text dates in DD-MM-YYYY form, copied from the first basic details row. Later rate
        /// queries interpolate them into TO_DATE calls with that same mask, so those queries must
        /// be built after the basic details query has run. They stay null when that query returns
        /// no row.
        /// </summary>
        private string illustration_Create_Date, proposal_entry_date;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first GET builds the report. Postbacks raised by the page, such as viewer
            // paging or export, reuse what the viewer already holds and do not run the queries
            // again.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Walks every row and overwrites the field for each non-null BENEFIT_CODE, so the last
        /// such row wins. For example, rows 101, null and 205 leave 205. An empty table leaves the
        /// previous value. A non-numeric value makes Convert.ToInt32 throw into the caller's catch
        /// block.
        /// </summary>
        public void SetBenefitCode(DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
                if (dr["BENEFIT_CODE"] != DBNull.Value)
                    BenefitCode = Convert.ToInt32(dr["BENEFIT_CODE"]);
        }

        /// <summary>
        /// Same last-row-wins rule as SetBenefitCode, applied to the MembershipTerm column. The
        /// basic details query already turns a null term into 0 with NVL, so every returned row
        /// sets the field, possibly to 0.
        /// </summary>
        public void SetPolicyYear(DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
                if (dr["MembershipTerm"] != DBNull.Value)
                    PolicyYear = Convert.ToInt32(dr["MembershipTerm"]);
        }

        /// <summary>
        /// Builds each dataset in turn, appending it to Reports under the name the report binds to.
        /// It then computes the allocation parameters and hands everything to
        /// ReportHelper.PrepareReport with ReportViewer1 and the response. Any exception at any
        /// step abandons the whole report and is logged and written to the response.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                // Report datasets are matched to these ReportDataSource entries by name, so each
                // name string below must stay aligned with Illustration1.rdlc.
                List<ReportDataSource> Reports = new List<ReportDataSource>();

                // An absent TYPE field becomes empty and keeps interactive viewer rendering. Any
                // non-empty value switches to PDF-only output at the end.
                string Type = Request.Form["TYPE"] ?? string.Empty;
                // Key of the illustration whose header scopes almost every query below, unless the
                // simulator branch replaces it.
                string illustrationRefId = Request.Form["IllustrationRefNo"];

                // Carries OrgId, product codes, BasicBenefitCode and the WHERE helpers that all
                // the following SQL relies on.
                IllustrationHeaderDataModel DocObj = IllustrationHeaderUtility.GetDocObj(illustrationRefId);
                // Product setup for the header loaded from the posted reference. Its
                // ILLUSTRATION_DETAILS_BASES later chooses between yearly and monthly inflation
                // data.
                ProductSetupDataModel Product = ProductSetupService.GetProductInfo(DocObj);

                // Carries only the organisation and product codes, which is enough to resolve the
                // basic benefit code. That code then restricts the loading rows in the
                // ExtraMolarity query.
                DocumentHeaderModelILAS IlDocObj = new DocumentHeaderModelILAS() { OrgId = DocObj.OrgId, SubProductCode = DocObj.SubProductCode, MainProductCode = DocObj.MainProductCode };
                IlDocObj.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(IlDocObj).BENEFIT_CODE;

                // Matched in the ExtraMolarity query against the illustration key of endorsed
                // headers, or the base document key of unendorsed ones.
                string masterRefNo = DocObj.ReferenceKey;

                DocumentHeaderModelILAS PmdDoc = null;
                DocumentHeaderModelILAS pmdDocObj = null;
                // Stays 0 unless PMDNo is posted. It is written literally as the loading
                // ENDORSEMENT_NO, so without PMDNo only endorsement-0 loadings are listed.
                int AlterationDocNo = 0;

                // Redirects the report through a document posted as PMDNo. Without that field the
                // posted illustration is used as is.
                if (Request.Form["PMDNo"] != null)
                {
                    // The first lookup turns the posted key into a header. The second reloads by
                    // that header's ReferenceKey, RecordType and DocType to get the base entry. If
                    // the first lookup yields null, the property access on the next line throws
                    // and the catch block reports it.
                    PmdDoc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Request.Form["PMDNo"]);
                    // Load Base Entry
                    PmdDoc = DocHeaderUtilityILAS.GetDocObj(PmdDoc.ReferenceKey, PmdDoc.RecordType, PmdDoc.DocType);

                    // From the simulator, the document is reloaded with extra flags. Then
                    // masterRefNo, illustrationRefId and DocObj all switch to the illustration
                    // linked by IllustrationRefNoKey, so every later header-scoped query reads
                    // that illustration instead of the posted IllustrationRefNo.
                    if (Request.Form["FromSimulator"] != null)
                    {
                        // The positional boolean flags are passed exactly as this overload
                        // expects. Their meaning lives in DocHeaderUtilityILAS, so keep their
                        // order unchanged.
                        PmdDoc = DocHeaderUtilityILAS.GetDocObj(PmdDoc.ReferenceKey, PmdDoc.RecordType, PmdDoc.DocType, null, false, true, false, true);
                        masterRefNo = PmdDoc.IllustrationRefNoKey;
                        illustrationRefId = PmdDoc.IllustrationRefNo;
                        DocObj = IllustrationHeaderUtility.GetDocObj(masterRefNo);
                    }


                    // An alteration document supplies its own endorsement number. Any other
                    // document uses the last alteration number recorded for it. A non-numeric
                    // EndorsementNo makes Convert.ToInt32 throw into the catch block.
                    if (PmdDoc.IsAlteration)
                        AlterationDocNo = Convert.ToInt32(PmdDoc.EndorsementNo);
                    else
                        AlterationDocNo = AlterationServiceILAS.GetLastAlterationDocNo(PmdDoc);
                }

                // Codes are taken as strings so they can be spliced into SQL text. They are
                // converted back with Convert.ToInt32 when HdObj is built, where a non-numeric
                // value would throw.
                string SubProductCode = DocObj.SubProductCode.ToString() ?? "";
                string IssueCount = DocObj.IssueCount;
                string DocNo = DocObj.DocNo;
                string DocYear = DocObj.DocYear;
                string MainProdCode = DocObj.MainProductCode.ToString() ?? "";
                string POLICY_TERM = DocObj.PolicyTerm.ToString() ?? "";
                string AppId = DocObj.ApplicationId;


                // Logo, names, address and contact columns of the header's organisation. This one
                // row feeds ORG_DATASET and the ImagePath parameter.
                StringBuilder OrgReportBuilder = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                OrgReportBuilder.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + DocObj.OrgId);

                DataTable OrgDs = DB.ExecuteQuery(OrgReportBuilder.ToString());
                Reports.Add(ReportHelper.GetDataSet(OrgDs, "ORG_DATASET"));
                // The ImageData column read for the ImagePath parameter is not among the selected
                // columns. SetImagePath is the only call that touches OrgDs before that read, so
                // it must stay ahead of the parameter list.
                ReportsService.SetImagePath(OrgDs);

                // One header row per illustration. A null or 'M' details basis prints MONTHLY,
                // anything else ANNUALLY. ExpiryDate is the creation date plus the product's
                // validity days, so 30 validity days gives a date 30 days after creation. Because
                // sbpro is left-joined, a missing product row leaves ExpiryDate null.
                StringBuilder BasicIllustrationDetails = new StringBuilder("SELECT CASE WHEN NVL(SBPRO.ILLUSTRATION_DETAILS_BASES,'M')= 'M' THEN 'MONTHLY' ELSE 'ANNUALLY' END AS ILLUSTRATION_DETAILS_BASES ,sbpro.DESCRIPTION AS PLAN, IDHT.Master_ref_No AS Application_No, TO_CHAR(a.creation_DATE+ sbpro.validity_days,'" + DateFormats.DD_MON_YYYY_DASH + "') AS ExpiryDate," + DBSyntax.NVL + "(a.TaxStatus,'-') TaxStatus," + DBSyntax.NVL
                    + "(INITCAP(a.NAME1), '') ParticipantName, "
                    + DBSyntax.NVL + "(INITCAP(a.MIDDLE_NAME1), '') MiddleName, "
                    + DBSyntax.NVL + "(INITCAP(a.LAST_NAME1), '') LastName, ");
                // Missing age, CNIC and gender fall back to 0. Missing commencement and birth
                // dates fall back to empty text, formatted with the shared day-month-year mask.
                BasicIllustrationDetails.Append(" " + DBSyntax.NVL + "(a.AGE1, 0) Age, "
                    + DBSyntax.NVL + "(a.CNIC_NO, 0) CNIC_NO, "
                    + DBSyntax.NVL + "(a.GENDER1, 0) Gender, "
                    + DBSyntax.NVL + "(to_char(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '') COMM_DATE, " + DBSyntax.NVL + "(to_char(a.DOB1, '" + DateFormats.DD_MON_YYYY_DASH + "'), '') DOB, ");
                // The MembershipTerm alias is read later by SetPolicyYear. Renaming it would leave
                // PolicyYear at 0 and change the allocation percentage lookup.
                BasicIllustrationDetails.Append(" " + DBSyntax.NVL + "(a.DOC_REFERENCE_NO, '-') ReferenceNo, "
                    + DBSyntax.NVL + "(a.POLICY_TERM, 0) MembershipTerm, "//Membership Term
                    + DBSyntax.NVL + "(a.PAYMENT_TERM, 0) ContTerm, "
                    + DBSyntax.NVL + "(INITCAP(nob3.description) , '-') ModeofPayment, ");
                // clientName joins the title description and the three name parts with single
                // spaces. The two trailing dates use DD-MM-YYYY because the rate queries parse
                // them back with exactly that mask.
                BasicIllustrationDetails.Append("  org.org_desc, 'PKR' Currency, "
                    + "b.AGENT_NAME || ' - ' || a.AGENT_ID  AgentNamecode, "
                    + "INITCAP(nob4.description) || ' ' || a.NAME1 || ' ' || a.MIDDLE_NAME1 || ' ' || a.LAST_NAME1 clientName, " + "TO_CHAR(a.CREATION_DATE, 'DD-MM-YYYY') as Illustration_create_date,TO_CHAR(a.PROPOSAL_ENTRY_DATE, 'DD-MM-YYYY') as PROPOSAL_ENTRY_DATE ");
                // Application_No comes from IL_DOC_HEADER_T only when the illustration was
                // converted into a document of type 'Q' with record type 'O'; otherwise it is
                // null. nob3 turns the payment mode abbreviation into its description from the
                // general parameter setup named PAYMENT MODE.
                BasicIllustrationDetails.Append(" FROM TK_ILLUSTRATIONHD_POS a LEFT JOIN IL_DOC_HEADER_T IDHT ON (idht.DOC_REFERENCE_NO = a.converted_doc_no AND idht.document_type = 'Q' AND idht.record_type = 'O') "
                    + "LEFT OUTER JOIN "
                    + "(SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM "
                    + " GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID "
                    + " and e.SETUP_NAME='" + "PAYMENT MODE" + "' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = a.payment_mode) "
                    + "left outer join TK_ORGANIZATION_SETUP_T org on (org.org_id = a.org_id)");

                // nob4 resolves the title abbreviation the same way, from the setup named Title,
                // for use in clientName.
                BasicIllustrationDetails.Append(" LEFT OUTER JOIN "
                    + "(SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and "
                    + "e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID AND e.SETUP_NAME='Title' ) nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob4.ABBREVIATION = a.TITLE) ");
                // This is an inner join. An illustration whose agent has no AM_AGENT_T row returns
                // no rows at all, which leaves both date fields null and PolicyYear at 0.
                BasicIllustrationDetails.Append(" INNER JOIN AM_AGENT_T b ON (a.ORG_ID=b.ORG_ID and a.AGENT_ID=b.AGENT_ID)  ");
                // Here the product join also matches on application id, unlike the same join in
                // GetIllustration.
                BasicIllustrationDetails.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sbpro on(SBPRO.org_id = a.ORG_ID AND sbpro.APPLICATION_ID = a.application_id " + "AND SBPRO.Main_product_code = a.Main_product_code AND SBPRO.sub_product_code = a.SUB_PRODUCT_CODE)  ");
                // The header's key condition on alias a. The coverage, MedReq and per-fund queries
                // use the same helper with their own alias.
                BasicIllustrationDetails.Append(" " + DocObj.GetWhereCondWithAlias("a"));

                DataTable dtBasicIllustrationDetails = DB.ExecuteQuery(BasicIllustrationDetails.ToString());
                // Only the first row is read, and only its two date columns. They drive the
                // date-dependent rate queries and ApplicationDate.
                if (dtBasicIllustrationDetails.Rows.Count > 0)
                {
                    illustration_Create_Date = dtBasicIllustrationDetails.Rows[0]["Illustration_create_date"].ToString();
                    proposal_entry_date = dtBasicIllustrationDetails.Rows[0]["PROPOSAL_ENTRY_DATE"].ToString();
                }
                Reports.Add(ReportHelper.GetDataSet(dtBasicIllustrationDetails, "Illustration_BasicDetails"));

                //Rate Change
                StringBuilder RateChangeDetails = new StringBuilder($"SELECT CASE WHEN EXISTS (SELECT 1 FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID = '{DocObj.OrgId}' " +
                    $"AND TRUNC(NVL(TO_DATE('{proposal_entry_date}', 'DD-MM-YYYY'),TO_DATE('{illustration_Create_Date}', 'DD-MM-YYYY'))) >= TO_DATE('01-02-2024', 'DD-MM-YYYY') ) THEN 'True' ELSE 'False' END AS RESULT FROM DUAL");
                // A single-row dataset whose RESULT is the text 'True' or 'False', not a boolean.
                // It is 'True' when any nominal rate row exists for the organisation and the
                // application date (proposal entry date, else creation date) is on or after the
                // fixed cutoff in the query.
                DataTable dtRateChange = DB.ExecuteQuery(RateChangeDetails.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtRateChange, "rate_change"));


                //For Coverage Details
                StringBuilder CoverageDetails = new StringBuilder("SELECT " + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(Sum(a.BASIC_CONTRIBUTION_MODAL)), '999,999,999,999,999')),0) TotalContribution,ALLOCATION_NOTES ALLOCATIONNOTES, "
                   + DBSyntax.NVL + "(sp.description, '-') Plan, " + DBSyntax.NVL
                   + "(sp.other_lang_desc, '-') Urdu_Plan_Desc, " + DBSyntax.NVL
                   + "(a.COVER_MULTIPLE, 0) CoverMultiple, " + DBSyntax.NVL
                   + "(TRIM(TO_CHAR(to_number(a.SUM_COVERED), '999,999,999,999,999')),0) SumCovered, ");
                // Index rates are stored as fractions and shown multiplied by 100, so 0.05 becomes
                // 5. Amounts are formatted with thousands separators, and TRIM drops the leading
                // sign space TO_CHAR adds: 1234567 prints as 1,234,567.
                CoverageDetails.Append(" " + DBSyntax.NVL + "(a.CONTRIBUTION_INDEX, 0) * 100 ContIndexation, " + DBSyntax.NVL + "(a.SUM_COVERED_INDEX, 0) * 100 SumCoveredIndexation, "
                   + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(a.BASIC_CONTRIBUTION_MODAL), '999,999,999,999,999')), 0) Contribution, " + DBSyntax.NVL
                   + "(round(a.BASIC_CONTRIBUTION, 6), 0) AnnualContribution, " + DBSyntax.NVL
                   + "(a.POLICY_TERM, 0) MembershipTerm, "
                   + DBSyntax.NVL + "(a.PAYMENT_TERM, 0) ContTerm, " + DBSyntax.NVL
                   + "(INITCAP(nob3.description), '-') ModeofPayment ");
                // Product description, its other-language description and the payment mode
                // description are all left-joined. Missing setup rows therefore fall back to '-'
                // instead of dropping the coverage row.
                CoverageDetails.Append(" FROM TK_ILLUSTRATIONHD_POS a "
                        + " LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE) "
                        + " LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f "
                        + " WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'PAYMENT MODE' ) nob3 ON "
                        + " (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = a.payment_mode)");
                CoverageDetails.Append(" " + DocObj.GetWhereCondWithAlias("a"));
                // Every non-aggregated column is grouped. TotalContribution therefore sums the
                // modal contribution only across rows that agree on all of them, and yields one
                // row per distinct combination.
                CoverageDetails.Append(" GROUP BY a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX, ALLOCATION_NOTES, sp.description, sp.other_lang_desc, a.COVER_MULTIPLE, "
                    + "a.SUM_COVERED, a.BASIC_CONTRIBUTION, a.POLICY_TERM, a.PAYMENT_TERM, nob3.description, a.BASIC_CONTRIBUTION_MODAL");

                DataTable dtCoverageDetails = DB.ExecuteQuery(CoverageDetails.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtCoverageDetails, "Illustration_CoverageDetails"));

                //Extra Molarities
                StringBuilder ExtraMolarityDetails = new StringBuilder("SELECT LISTAGG(RATING_CLASS_DESC,', ' ) WITHIN GROUP (ORDER BY ORDER_BY_ON) RATING_CLASS_DESC  FROM (");
                // Builds one distinct entry per loading, with a sort key. RT rows show their
                // rating class description. CTRY rows become 'RE', OC rows 'OE' and all others
                // 'FE', each followed by the loading value and '%o'; a CTRY value of 2 gives 'RE
                // 2%o'. The outer LISTAGG joins them with ', ', RT first.
                ExtraMolarityDetails.Append(" select distinct CASE LOADING_TYPE WHEN 'RT' THEN 1 WHEN 'CTRY' THEN 2 WHEN 'OC' THEN 3 ELSE 4 END ORDER_BY_ON, CASE LOADING_TYPE WHEN " +
                    " 'RT' THEN RATING_CLASS_DESC ELSE " +
                    "   CASE LOADING_TYPE WHEN 'CTRY' THEN 'RE' WHEN 'OC' THEN 'OE' ELSE 'FE' END || ' '|| loading.LOADING_VALUE || '%o' END RATING_CLASS_DESC ");
                // Loadings are tied to a document header through its full key: organisation,
                // branch, products, takaful type, document type and number, record type, year and
                // issue count.
                ExtraMolarityDetails.Append(" FROM il_doc_header_t dh INNER JOIN TK_ILL_DOC_LOADING loading ON (loading.ORG_ID = dh.ORG_ID " +
                    "AND loading.BRANCH_ID = dh.BRANCH_ID AND loading.MAIN_PRODUCT_CODE = dh.MAIN_PRODUCT_CODE AND loading.SUB_PRODUCT_CODE = dh.SUB_PRODUCT_CODE AND loading.TAKAFUL_TYPE = dh.TAKAFUL_TYPE ");
                // The endorsement number is fixed to AlterationDocNo here instead of following the
                // header, so all matching headers contribute loadings of that one endorsement.
                ExtraMolarityDetails.Append(" AND loading.DOCUMENT_TYPE = dh.DOCUMENT_TYPE AND loading.DOCUMENT_NO = dh.DOCUMENT_NO AND loading.RECORD_TYPE = dh.RECORD_TYPE AND " +
                    "loading.DOCUMENT_YEAR = dh.DOCUMENT_YEAR AND loading.ISSUE_COUNT = dh.ISSUE_COUNT AND loading.ENDORSEMENT_NO = " + AlterationDocNo + " AND loading.APPLICATION_ID = dh.APPLICATION_ID) ");
                // Supplies the description used only for RT loadings. The left join keeps other
                // loading types that have no rating class row.
                ExtraMolarityDetails.Append(" left outer JOIN IL_RATING_CLASS_SETUP_T rt ON (rt.org_id = loading.org_id AND rt.RATING_CLASS_CODE = loading.LOADING_CODE)   ");
                // Endorsed headers are matched through their illustration key and unendorsed ones
                // through their base document key, both against masterRefNo. Only loadings of the
                // basic benefit code resolved from IlDocObj are kept.
                ExtraMolarityDetails.Append(" WHERE case when dh.endorsement_no>0 then dh.ILLUSTRATION_REF_NO_KEY else dh.BASE_DOC_NO_KEY end ='" + masterRefNo + "' and loading.benefit_code = '" + IlDocObj.BasicBenefitCode + "' ) ");
                DataTable dtExtraMolarityDetails = DB.ExecuteQuery(ExtraMolarityDetails.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtExtraMolarityDetails, "ExtraMolarity"));

                //Social Life Questionnaries
                StringBuilder dr_socialLife = new StringBuilder(" SELECT  " + DBSyntax.NVL + "(listagg(uw.short_desc,',' )" +
                    " WITHIN GROUP (ORDER BY short_desc),'-') medreq FROM IL_POS_MED_DTL_T pos inner join GLAS_UNDWT_REQ_SETUP_T uw  " +
                    "on (uw.org_id=pos.org_id and uw.REQ_CODE= pos.uw_code and uw.REQ_TYPE_CODE = pos.REQ_TYPE_CODE and uw.application_id=pos.application_id) ");
                // Lists the underwriting requirement short descriptions recorded for this
                // illustration, comma-joined alphabetically. LISTAGG over no rows gives null,
                // which NVL turns into '-', so MedReq always has one row.
                dr_socialLife.Append(" " + DocObj.GetWhereCondWithAlias("pos"));
                DataTable dtSocialLife = DB.ExecuteQuery(dr_socialLife.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtSocialLife, "MedReq"));

                //Growth rates
                StringBuilder BenefitCode = new StringBuilder(" SELECT BENEFIT_CODE FROM GLAS_SUB_PROD_BENEFIT_MAP_T WHERE ORG_ID='" + DocObj.OrgId + $"' AND MAIN_PRODUCT_CODE = '{MainProdCode}' ");
                BenefitCode.Append(" AND SUB_PRODUCT_CODE ='" + SubProductCode + "' and MAPPING_TYPE='B'");
                DataTable dtBenefitCode = DB.ExecuteQuery(BenefitCode.ToString());

                // Rates valid on the application date are sorted ascending, numbered by ROWNUM and
                // pivoted into Rate1 to Rate3. Rates 8, 10 and 12 give Rate1=8, Rate2=10 and
                // Rate3=12. A fourth rate is dropped because its number is not listed, and fewer
                // rates leave the trailing columns null. An open end date counts as valid up to
                // the current time.
                StringBuilder Rates = new StringBuilder("select * from (select rownum RATE_ID, a.RATE from (SELECT RATE " +
                    " FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID= '" + DocObj.OrgId + "'  AND  " +
                    $"TRUNC(NVL(TO_DATE('{proposal_entry_date}', 'DD-MM-YYYY'),TO_DATE('{illustration_Create_Date}', 'DD-MM-YYYY'))) between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate) " +
                    " ORDER BY RATE)a) Pivot( sum(RATE) for RATE_ID in (1 Rate1,2 Rate2,3 Rate3))");
                DataTable dtRates = DB.ExecuteQuery(Rates.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtRates, "GrowthRates"));

                // Inflation Rates
                string InflationRatesQuery = "select * from (select rownum RATE_ID, a.RATE from (SELECT RATE " +
                    " FROM TK_INFLATION_RATE_SETUP_T WHERE ORG_ID='" + DocObj.OrgId + "'  AND  " +
                    $"TRUNC(NVL(TO_DATE('{proposal_entry_date}', 'DD-MM-YYYY'),TO_DATE('{illustration_Create_Date}', 'DD-MM-YYYY'))) between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate) ORDER BY RATE)a) Pivot( sum(RATE) for RATE_ID in (1 Rate1,2 Rate2,3 Rate3))";
                DataTable dtInflationRates = DB.ExecuteQuery(InflationRatesQuery);
                Reports.Add(ReportHelper.GetDataSet(dtInflationRates, "InflationRates"));

                // Reads the product's details basis: 'M' when the column is null, or empty when no
                // product row exists.
                string year_month = GetDetailBasesMode(IlDocObj);

                //For All TopUpsData
                DataTable dt_TopUp = Service.GetIllustrationTopUpDataYearly(DocObj);
                // Yearly top-up rows for the illustration, taken from the service overload that
                // has no date argument.
                Reports.Add(ReportHelper.GetDataSet(dt_TopUp, "Illustration_TopUp"));

                //Get Add on Riders Data
                DataTable dtAddOn = Service.GetSavedRidersWithDesc(DocObj);
                Reports.Add(ReportHelper.GetDataSet(dtAddOn, "Illustration_Riders"));

                // Year-wise illustration rows. GetIllustration uses the month-wise variant for the
                // same dataset name.
                DataTable dt_IllstrationDetails = Service.GetIllustrationDetailYearWise(DocObj);
                Reports.Add(ReportHelper.GetDataSet(dt_IllstrationDetails, "Illustration_IllustrationDetails"));

                // Mirrors the SQL NVL: use the proposal entry date, else the creation date. This
                // keeps the service-built inflation tables on the same date as the rate datasets.
                string ApplicationDate = proposal_entry_date;
                if (string.IsNullOrEmpty(proposal_entry_date))
                    ApplicationDate = illustration_Create_Date;

                DataTable dt_InflationData = new DataTable();
                // Only an exact "Y" selects yearly inflation rows. Any other value, null included,
                // selects the month-wise rows.
                if (Product.ILLUSTRATION_DETAILS_BASES == "Y")
                    dt_InflationData = Service.GetIllustrationInflationData(DocObj, ApplicationDate);
                else
                    dt_InflationData = Service.GetIllustrationInflationDataMonthWise(DocObj, ApplicationDate);

                Reports.Add(ReportHelper.GetDataSet(dt_InflationData, "Illustration_InflationData"));

                // The date-taking overload of the yearly top-up query, bound to the inflation
                // top-up dataset rather than the plain top-up one.
                DataTable dt_InflationTopUpData = Service.GetIllustrationTopUpDataYearly(DocObj, ApplicationDate);
                Reports.Add(ReportHelper.GetDataSet(dt_InflationTopUpData, "Illustration_InflationTopUpData"));

                DataTable dtFunds = Service.GetIllustrationSelectedFunds(DocObj);
                Reports.Add(ReportHelper.GetDataSet(dtFunds, "IllustrationFunds"));

                //For Selected Top Ups
                DataTable dt_SelectedTopUp = Service.GetSavedFAP(DocObj);
                // Saved FAP rows for the illustration, exposed under the selected top-up dataset
                // name.
                Reports.Add(ReportHelper.GetDataSet(dt_SelectedTopUp, "Illustration_SelectedTopUp"));

                
                // Allocation rates for policy terms 1 to 5 are pivoted into Rate1 to Rate5,
                // summing any duplicates per term. For example, term 1 at 50 and term 2 at 75 give
                // Rate1=50, Rate2=75 and null for the rest. Terms above 5 are excluded, and
                // because Notes is not pivoted, each distinct note yields its own row.
                string Allocationdetails = "SELECT * FROM (SELECT POLICY_TERM,Rate,b.ALLOCATION_NOTES Notes FROM " +
                    $"ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b where a.POLICY_TERM IN (1,2,3,4,5) AND a.RATE_TYPE_ID =" +
                    $"{ProjectGlobalValues.RATE_TYPE_ALLOCATION_PERCENTAGE} AND a.BENEFIT_CODE =" + DocObj.BasicBenefitCode + " AND a.SUB_PRODUCT_CODE ='" +
                    DocObj.SubProductCode + "' AND a.MAIN_PRODUCT_CODE ='" + DocObj.MainProductCode + $"' AND a.org_id='{DocObj.OrgId}' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE " +
                    $"AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ORDER BY a.POLICY_TERM ) Pivot( sum(RATE) for POLICY_TERM in (1 Rate1,2 Rate2,3 Rate3,4 Rate4,5 Rate5))";
                DataTable dtAllocation = DB.ExecuteQuery(Allocationdetails);
                Reports.Add(ReportHelper.GetDataSet(dtAllocation, "AllocationDetails"));

                //For bonus rates  
                StringBuilder Bonusdetails = new StringBuilder("SELECT POLICY_TERM as YEAR,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
                // Bonus allocation rates are listed per policy term as YEAR and RATE, without
                // pivoting, so the report receives one row per configured year.
                Bonusdetails.Append($" WHERE a.RATE_TYPE_ID ={ProjectGlobalValues.RATE_TYPE_BONUS_ALLOCATION} AND a.BENEFIT_CODE =" + DocObj.BasicBenefitCode + " AND a.SUB_PRODUCT_CODE ='" + DocObj.SubProductCode + "' ");
                Bonusdetails.Append(" AND a.MAIN_PRODUCT_CODE ='" + DocObj.MainProductCode + "' " + $"AND a.org_id='{DocObj.OrgId}' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE ");
                Bonusdetails.Append($"AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
                DataTable dtBonus = DB.ExecuteQuery(Bonusdetails.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtBonus, "Bonus"));

                // The three rate types are pivoted into one row with AdminCharges, IMC and IAC
                // columns, mapped as the IN list states. A type with no row leaves its column
                // null, and multiple rows of one type are summed.
                StringBuilder ChargesBonus = new StringBuilder($" SELECT * FROM (SELECT RATE_TYPE_ID,RATE FROM " +
                    $"ILAS_SUB_PROD_RATES_SETUP_T WHERE ORG_ID ='{DocObj.OrgId}' " +
                    $"AND SUB_PRODUCT_CODE ='{DocObj.SubProductCode}' " +
                    $"AND MAIN_PRODUCT_CODE ='{DocObj.MainProductCode}' " +
                    $"AND BENEFIT_CODE ={DocObj.BasicBenefitCode} " +
                    $"AND RATE_TYPE_ID IN (20,21,22)) Pivot( sum(RATE) for RATE_TYPE_ID in (21 AdminCharges,22 IMC, 20 IAC))");

                DataTable dtChargesBonus = DB.ExecuteQuery(ChargesBonus.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtChargesBonus, "Charges"));

                // Every active fund attached to the product, whatever the illustration chose. Risk
                // letters H, M and L become words and anything else becomes '-'. The fund type
                // description comes from the FUND TYPE setup under a fixed application id.
                StringBuilder Fundsdetails = new StringBuilder("SELECT nob3.description, c.FUND_DESC,CASE WHEN c.RISK_PROFILE ='H' THEN 'High' WHEN c.RISK_PROFILE ='M' THEN 'Medium' " +
                    "WHEN c.RISK_PROFILE ='L' THEN 'Low'  ELSE '-' END AS RiskProfile,");
                Fundsdetails.Append(" FUND_TYPE,TO_CHAR(c.LAUNCH_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') LDate FROM GLAS_SUB_PRODUCT_FUND_T a  " +
                    "INNER JOIN FUND_SETUP_T c ON (c.ORG_ID = a.ORG_ID AND c.FUND_CODE = a.FUND_CODE)");
                Fundsdetails.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                Fundsdetails.Append(" and e.SETUP_NAME='FUND TYPE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = 13 AND nob3.ABBREVIATION = c.FUND_TYPE)");
                Fundsdetails.Append(" WHERE a.ORG_ID = '" + DocObj.OrgId + "' AND c.active = 'Y' AND a.MAIN_PRODUCT_CODE = '" + DocObj.MainProductCode + "' AND a.SUB_PRODUCT_CODE = '" + DocObj.SubProductCode + "'");

                DataTable dtFund = DB.ExecuteQuery(Fundsdetails.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtFund, "Funds"));

                // Funds saved on this illustration with their launch dates. The WHERE text and the
                // bound values both come from DocObj.GetWhereParams, so the two calls must keep
                // using the same collection.
                StringBuilder FndsDetails = new StringBuilder("SELECT f.FUND_DESC AS Fund_Desc, TO_CHAR(TRUNC(f.LAUNCH_DATE),'DD-MON-YYYY') Fund_Date ");
                FndsDetails.Append(" FROM TK_ILL_POS_FUNDS a ");
                FndsDetails.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) ");
                FndsDetails.Append(" " + DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a") + " ");
                DataTable dt_FndsDetails = DB.ExecuteQuery(FndsDetails.ToString(), DocObj.GetWhereParams);
                Reports.Add(ReportHelper.GetDataSet(dt_FndsDetails, "FundsNew"));

                // Must run before HdObj is built, because the initializer reads this.BenefitCode.
                SetBenefitCode(dtBenefitCode);      // For Benefit Code 
                // A full ILAS header for the allocation service. The Convert.ToInt32 calls throw
                // on a non-numeric org, branch or product code, and that failure ends the report
                // through the catch block.
                DocumentHeaderModelILAS HdObj = new DocumentHeaderModelILAS() { OrgId = Convert.ToInt32(DocObj.OrgId), MainProductCode = Convert.ToInt32(MainProdCode), BranchId = Convert.ToInt32(DocObj.BranchId), ApplicationId = AppId, DocNo = DocNo, IssueCount = IssueCount, SubProductCode = Convert.ToInt32(SubProductCode), BenefitCode = this.BenefitCode };
                // All three dates follow the illustration entry date. When it is null or empty,
                // the block below switches all three to the creation date together.
                HdObj.IssueDate = DocObj.IllustrationEntryDate;
                HdObj.CreationDate = DocObj.IllustrationEntryDate;
                HdObj.CommDate = DocObj.IllustrationEntryDate;
                if (string.IsNullOrEmpty(DocObj.IllustrationEntryDate))
                {
                    HdObj.IssueDate = DocObj.CreationDate;
                    HdObj.CreationDate = DocObj.CreationDate;
                    HdObj.CommDate = DocObj.CreationDate;
                }

                // Sets PolicyYear from MembershipTerm in the basic details row. It must precede
                // the allocation model, which copies the field by value.
                SetPolicyYear(dtBasicIllustrationDetails);
                // The basic benefit code is resolved again from the fuller HdObj, and this value
                // is the one the allocation service receives.
                int BenefitCodeObj = DocHeaderUtilityILAS.GetBasicBenefitCode(HdObj).BENEFIT_CODE;
                AllocationProcessDataModel AllocationdataModel = new AllocationProcessDataModel() { BasicBenefitCode = BenefitCodeObj, PolicyYear = PolicyYear };
                // Allocation percentage for the policy year and basic benefit, passed to the
                // report as the Tharawat parameter.
                double AllocationPercentage = DocAllocationService.GetAllocationPercentage(HdObj, AllocationdataModel);
                // Scaled by 100 before use as the Bid parameter, so 0.05 becomes 5.
                double OfferSpread = DocAllocationService.GetOfferSpread(HdObj) * 100;
                double AdminIndexation = DocAllocationService.GetAdminIndexation(HdObj, AllocationdataModel);
                // GetAdminCharges receives the model after this assignment, so the indexation must
                // be computed and stored first.
                AllocationdataModel.AdminIndexation = AdminIndexation;
                double AdminCharges = DocAllocationService.GetAdminCharges(HdObj, AllocationdataModel);

                //fund 1
                StringBuilder fundsDetails = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, " +
                   "CASE WHEN f.RISK_PROFILE = 'M' " +
                   "THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                // One fund per dataset. ROWNUM numbers the illustration's fund rows inside the
                // subquery, and the outer filter keeps a single serial. The wrapper is needed
                // because filtering ROWNUM directly for any value above 1 returns nothing in
                // Oracle. There is no ORDER BY, so serials follow retrieval order.
                fundsDetails.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory ");
                fundsDetails.Append(" FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN " +
                    "FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundsDetails.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundsDetails.Append(" and e.SETUP_NAME='" + "FUND TYPE" + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                // Keeps the first numbered fund. An illustration with no funds leaves this dataset
                // empty.
                fundsDetails.Append("  " + DocObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 1");
                DataTable dt_fund1 = DB.ExecuteQuery(fundsDetails.ToString());
                Reports.Add(ReportHelper.GetDataSet(dt_fund1, "Illustration_Fund1"));

                //fund 2
                StringBuilder fundsDetails2 = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, " +
                    "CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                // Same shape as the first fund query, keeping serial 2.
                fundsDetails2.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundsDetails2.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundsDetails2.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundsDetails2.Append(" and e.SETUP_NAME='" + "FUND TYPE" + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundsDetails2.Append("  " + DocObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 2");
                DataTable dt_fund2 = DB.ExecuteQuery(fundsDetails2.ToString());
                Reports.Add(ReportHelper.GetDataSet(dt_fund2, "Illustration_Fund2"));

                //fund3
                StringBuilder fundsDetails3 = new StringBuilder(" SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, " +
                    "CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                // Same shape, keeping serial 3.
                fundsDetails3.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundsDetails3.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundsDetails3.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundsDetails3.Append(" and e.SETUP_NAME='" + "FUND TYPE" + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundsDetails3.Append("  " + DocObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 3");
                DataTable dt_fund3 = DB.ExecuteQuery(fundsDetails3.ToString());
                Reports.Add(ReportHelper.GetDataSet(dt_fund3, "Illustration_Fund3"));

                //fund4
                StringBuilder fundsDetails4 = new StringBuilder(" SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, " +
                    "CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                // Same shape, keeping serial 4.
                fundsDetails4.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundsDetails4.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundsDetails4.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundsDetails4.Append(" and e.SETUP_NAME='" + "FUND TYPE" + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundsDetails4.Append("  " + DocObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 4");
                DataTable dt_fund4 = DB.ExecuteQuery(fundsDetails4.ToString());
                Reports.Add(ReportHelper.GetDataSet(dt_fund4, "Illustration_Fund4"));

                //fund5
                StringBuilder fundsDetails5 = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, " +
                    "CASE WHEN f.RISK_PROFILE = 'M' " +
                    "THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                // Same shape, keeping serial 5. A sixth saved fund appears in none of these five
                // datasets.
                fundsDetails5.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN " +
                    "FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundsDetails5.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundsDetails5.Append(" and e.SETUP_NAME='" + "FUND TYPE" + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) " + DocObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 5");
                DataTable dt_fund5 = DB.ExecuteQuery(fundsDetails5.ToString());
                Reports.Add(ReportHelper.GetDataSet(dt_fund5, "Illustration_Fund5"));

                RdlcReportModel ReportParams = new RdlcReportModel();
                // Resolved relative to this page's folder, so moving the page or the report file
                // breaks the path.
                ReportParams.ReportPath = Server.MapPath("../Illustration1/Illustration1.rdlc");
                List<ReportParameter> parameters = new List<ReportParameter>();
                // Rows[0] requires at least one organisation row. An unknown OrgId throws here and
                // the report ends in the catch block.
                parameters.Add(new ReportParameter("ImagePath", OrgDs.Rows[0]["ImageData"].ToString()));
                parameters.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                // The double values are turned into text with the current culture's formatting
                // before the report receives them.
                parameters.Add(new ReportParameter("Tharawat", AllocationPercentage.ToString()));
                parameters.Add(new ReportParameter("Bid", OfferSpread.ToString()));
                parameters.Add(new ReportParameter("AdminCharges", AdminCharges.ToString()));
                parameters.Add(new ReportParameter("AdminIndexation", AdminIndexation.ToString()));

                ReportParams.DataSources = Reports;
                ReportParams.ReportParameters = parameters.ToArray();
                // PDF-only output whenever TYPE was posted with any non-empty value.
                ReportParams.RenderPDFOnly = !string.IsNullOrEmpty(Type);
                ReportHelper.PrepareReport(ReportParams, ReportViewer1, Response);
            }
            catch (Exception ex)
            {
                // The error is logged and then written to the response instead of being rethrown,
                // so the page request itself completes.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Assembles nearly the same datasets and parameters as PrepareReport, but returns the
        /// model instead of rendering it. The header comes from DataModel.ReferenceKey, while PMDNo
        /// and FromSimulator are still read from the posted form. There is no organisation dataset,
        /// ImagePath parameter, rate_change or InflationRates dataset. Month-wise service tables
        /// are used throughout.
        /// </summary>
        public RdlcReportModel GetIllustration(CommonParamsDataModel DataModel)
        {
            // Its properties are assigned only at the end. If any step throws, the model is
            // returned without a path, datasets or parameters from this method.
            RdlcReportModel ReportData = new RdlcReportModel();

            try
            {
                List<ReportDataSource> Reports = new List<ReportDataSource>();

                IllustrationHeaderDataModel DocObj = IllustrationHeaderUtility.GetDocObj(DataModel.ReferenceKey);
                DocumentHeaderModelILAS IlDocObj = new DocumentHeaderModelILAS() { OrgId = DocObj.OrgId, SubProductCode = DocObj.SubProductCode, MainProductCode = DocObj.MainProductCode };
                IlDocObj.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(IlDocObj).BENEFIT_CODE;
                string IllustrationRefNo = DocObj.RefNo, masterRefNo = DocObj.ReferenceKey;

                DocumentHeaderModelILAS PmdDoc = null;
                DocumentHeaderModelILAS pmdDocObj = null;
                int AlterationDocNo = 0;

                // Same PMD redirection as PrepareReport. masterRefNo and DocObj switch to the
                // linked illustration only in the simulator branch.
                if (Request.Form["PMDNo"] != null)
                {
                    PmdDoc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Request.Form["PMDNo"]);
                    // Load Base Entry
                    PmdDoc = DocHeaderUtilityILAS.GetDocObj(PmdDoc.ReferenceKey, PmdDoc.RecordType, PmdDoc.DocType);

                    if (Request.Form["FromSimulator"] != null)
                    {
                        // Unlike PrepareReport, DocObj is reloaded by IllustrationRefNoKey itself
                        // rather than by the illustration reference number.
                        PmdDoc = DocHeaderUtilityILAS.GetDocObj(PmdDoc.ReferenceKey, PmdDoc.RecordType, PmdDoc.DocType, null, false, true, false, true);
                        masterRefNo = PmdDoc.IllustrationRefNoKey;
                        IllustrationRefNo = PmdDoc.IllustrationRefNoKey;
                        DocObj = IllustrationHeaderUtility.GetDocObj(PmdDoc.IllustrationRefNoKey);
                    }


                    if (PmdDoc.IsAlteration)
                        AlterationDocNo = Convert.ToInt32(PmdDoc.EndorsementNo);
                    else
                        AlterationDocNo = AlterationServiceILAS.GetLastAlterationDocNo(PmdDoc);
                }

                string SubProductCode = DocObj.SubProductCode.ToString() ?? "";
                string IssueCount = DocObj.IssueCount;
                string DocNo = DocObj.DocNo;
                string DocYear = DocObj.DocYear;
                string MainProdCode = DocObj.MainProductCode.ToString() ?? "";
                string POLICY_TERM = DocObj.PolicyTerm.ToString() ?? "";
                string AppId = DocObj.ApplicationId;

                // A trimmed copy of PrepareReport's basic details query. It has no details-basis
                // or plan columns and no proposal entry date, so proposal_entry_date is never set
                // here.
                StringBuilder BasicIllustrationDetails = new StringBuilder("SELECT IDHT.Master_ref_No AS Application_No,TO_CHAR(a.creation_DATE+ sbpro.validity_days,'" + DateFormats.DD_MON_YYYY_DASH + "') AS ExpiryDate," + DBSyntax.NVL + "(a.TaxStatus,'-') TaxStatus," + DBSyntax.NVL
                    + "(INITCAP(a.NAME1), '') ParticipantName, "
                    + DBSyntax.NVL + "(INITCAP(a.MIDDLE_NAME1), '') MiddleName, "
                    + DBSyntax.NVL + "(INITCAP(a.LAST_NAME1), '') LastName, ");
                BasicIllustrationDetails.Append(" " + DBSyntax.NVL + "(a.AGE1, 0) Age, "
                    + DBSyntax.NVL + "(a.CNIC_NO, 0) CNIC_NO, "
                    + DBSyntax.NVL + "(a.GENDER1, 0) Gender, "
                    + DBSyntax.NVL + "(to_char(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '') COMM_DATE, " + DBSyntax.NVL + "(to_char(a.DOB1, '" + DateFormats.DD_MON_YYYY_DASH + "'), '') DOB, ");
                BasicIllustrationDetails.Append(" " + DBSyntax.NVL + "(a.DOC_REFERENCE_NO, '-') ReferenceNo, "
                    + DBSyntax.NVL + "(a.POLICY_TERM, 0) MembershipTerm, "
                    + DBSyntax.NVL + "(a.PAYMENT_TERM, 0) ContTerm, "
                    + DBSyntax.NVL + "(INITCAP(nob3.description) , '-') ModeofPayment, ");
                BasicIllustrationDetails.Append("  org.org_desc, 'PKR' Currency, "
                    + "b.AGENT_NAME || ' - ' || a.AGENT_ID  AgentNamecode, "
                    + "INITCAP(nob4.description) || ' ' || a.NAME1 || ' ' || a.MIDDLE_NAME1 || ' ' || a.LAST_NAME1 clientName, " + "TO_CHAR(a.CREATION_DATE, 'DD-MM-YYYY') as Illustration_create_date ");
                BasicIllustrationDetails.Append(" FROM TK_ILLUSTRATIONHD_POS a LEFT JOIN IL_DOC_HEADER_T IDHT ON (idht.DOC_REFERENCE_NO = a.converted_doc_no AND idht.document_type = 'Q' AND idht.record_type = 'O') "
                    + "LEFT OUTER JOIN "
                    + "(SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM "
                    + " GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID "
                    + " and e.SETUP_NAME='" + "PAYMENT MODE" + "' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = a.payment_mode) "
                    + "left outer join TK_ORGANIZATION_SETUP_T org on (org.org_id = a.org_id)");

                BasicIllustrationDetails.Append(" LEFT OUTER JOIN "
                    + "(SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and "
                    + "e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID AND e.SETUP_NAME='Title' ) nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob4.ABBREVIATION = a.TITLE) ");
                BasicIllustrationDetails.Append(" INNER JOIN AM_AGENT_T b ON (a.ORG_ID=b.ORG_ID and a.AGENT_ID=b.AGENT_ID)  ");
                // This product join does not match on application id, unlike its twin in
                // PrepareReport.
                BasicIllustrationDetails.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sbpro on(SBPRO.org_id = a.ORG_ID AND SBPRO.Main_product_code = a.Main_product_code AND SBPRO.sub_product_code = a.SUB_PRODUCT_CODE)  ");
                BasicIllustrationDetails.Append(" " + DocObj.GetWhereCondWithAlias("a"));

                DataTable dtBasicIllustrationDetails = DB.ExecuteQuery(BasicIllustrationDetails.ToString());
                // Only the creation date is captured. It is the sole date the growth rate query
                // below depends on.
                if (dtBasicIllustrationDetails.Rows.Count > 0)
                {
                    illustration_Create_Date = dtBasicIllustrationDetails.Rows[0]["Illustration_create_date"].ToString();
                }
                Reports.Add(ReportHelper.GetDataSet(dtBasicIllustrationDetails, "Illustration_BasicDetails"));

                //For Coverage Details
                StringBuilder CoverageDetails = new StringBuilder("SELECT " + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(Sum(a.BASIC_CONTRIBUTION_MODAL)), '999,999,999,999,999')),0) TotalContribution,ALLOCATION_NOTES ALLOCATIONNOTES, "
                   + DBSyntax.NVL + "(sp.description, '-') Plan, " + DBSyntax.NVL
                   + "(sp.other_lang_desc, '-') Urdu_Plan_Desc, " + DBSyntax.NVL
                   + "(a.COVER_MULTIPLE, 0) CoverMultiple, " + DBSyntax.NVL
                   + "(TRIM(TO_CHAR(to_number(a.SUM_COVERED), '999,999,999,999,999')),0) SumCovered, ");
                // Same coverage figures as PrepareReport: index rates multiplied by 100 and
                // amounts formatted with thousands separators.
                CoverageDetails.Append(" " + DBSyntax.NVL + "(a.CONTRIBUTION_INDEX, 0) * 100 ContIndexation, " + DBSyntax.NVL + "(a.SUM_COVERED_INDEX, 0) * 100 SumCoveredIndexation, "
                   + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(a.BASIC_CONTRIBUTION_MODAL), '999,999,999,999,999')), 0) Contribution, " + DBSyntax.NVL
                   + "(round(a.BASIC_CONTRIBUTION, 6), 0) AnnualContribution, " + DBSyntax.NVL
                   + "(a.POLICY_TERM, 0) MembershipTerm, "
                   + DBSyntax.NVL + "(a.PAYMENT_TERM, 0) ContTerm, " + DBSyntax.NVL
                   + "(INITCAP(nob3.description), '-') ModeofPayment ");
                CoverageDetails.Append(" FROM TK_ILLUSTRATIONHD_POS a "
                        + " LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE) "
                        + " LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f "
                        + " WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'PAYMENT MODE' ) nob3 ON "
                        + " (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = a.payment_mode)");
                CoverageDetails.Append(" " + DocObj.GetWhereCondWithAlias("a"));
                // Grouped on every non-aggregated column, so TotalContribution sums only across
                // otherwise identical rows.
                CoverageDetails.Append(" GROUP BY a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX, ALLOCATION_NOTES, sp.description, sp.other_lang_desc, a.COVER_MULTIPLE, "
                    + "a.SUM_COVERED, a.BASIC_CONTRIBUTION, a.POLICY_TERM, a.PAYMENT_TERM, nob3.description, a.BASIC_CONTRIBUTION_MODAL");

                DataTable dtCoverageDetails = DB.ExecuteQuery(CoverageDetails.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtCoverageDetails, "Illustration_CoverageDetails"));

                //Extra Molarities
                StringBuilder ExtraMolarityDetails = new StringBuilder("SELECT LISTAGG(RATING_CLASS_DESC,', ' ) WITHIN GROUP (ORDER BY ORDER_BY_ON) RATING_CLASS_DESC  FROM (");
                // Same loading text and ordering rules as PrepareReport: RT descriptions first,
                // then 'RE', 'OE' or 'FE' entries with their value and '%o'.
                ExtraMolarityDetails.Append(" select distinct CASE LOADING_TYPE WHEN 'RT' THEN 1 WHEN 'CTRY' THEN 2 WHEN 'OC' THEN 3 ELSE 4 END ORDER_BY_ON, CASE LOADING_TYPE WHEN " +
                    " 'RT' THEN RATING_CLASS_DESC ELSE " +
                    "   CASE LOADING_TYPE WHEN 'CTRY' THEN 'RE' WHEN 'OC' THEN 'OE' ELSE 'FE' END || ' '|| loading.LOADING_VALUE || '%o' END RATING_CLASS_DESC ");
                ExtraMolarityDetails.Append(" FROM il_doc_header_t dh INNER JOIN TK_ILL_DOC_LOADING loading ON (loading.ORG_ID = dh.ORG_ID " +
                    "AND loading.BRANCH_ID = dh.BRANCH_ID AND loading.MAIN_PRODUCT_CODE = dh.MAIN_PRODUCT_CODE AND loading.SUB_PRODUCT_CODE = dh.SUB_PRODUCT_CODE AND loading.TAKAFUL_TYPE = dh.TAKAFUL_TYPE ");
                // Here the loading endorsement number follows each header's own ENDORSEMENT_NO
                // instead of AlterationDocNo.
                ExtraMolarityDetails.Append(" AND loading.DOCUMENT_TYPE = dh.DOCUMENT_TYPE AND loading.DOCUMENT_NO = dh.DOCUMENT_NO AND loading.RECORD_TYPE = dh.RECORD_TYPE AND " +
                    "loading.DOCUMENT_YEAR = dh.DOCUMENT_YEAR AND loading.ISSUE_COUNT = dh.ISSUE_COUNT AND loading.ENDORSEMENT_NO = dh.ENDORSEMENT_NO AND loading.APPLICATION_ID = dh.APPLICATION_ID) ");
                ExtraMolarityDetails.Append(" left outer JOIN IL_RATING_CLASS_SETUP_T rt ON (rt.org_id = loading.org_id AND rt.RATING_CLASS_CODE = loading.LOADING_CODE)   ");
                // Headers are matched against masterRefNo by illustration key when endorsed,
                // otherwise by base document key, and only the basic benefit's loadings are kept.
                ExtraMolarityDetails.Append(" WHERE case when dh.endorsement_no>0 then dh.ILLUSTRATION_REF_NO_KEY else dh.BASE_DOC_NO_KEY end ='" + masterRefNo + "' and loading.benefit_code = '" + IlDocObj.BasicBenefitCode + "' ) ");
                DataTable dtExtraMolarityDetails = DB.ExecuteQuery(ExtraMolarityDetails.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtExtraMolarityDetails, "ExtraMolarity"));

                //Social Life Questionnaries
                StringBuilder dr_socialLife = new StringBuilder(" SELECT  " + DBSyntax.NVL + "(listagg(uw.short_desc,',' )" +
                    " WITHIN GROUP (ORDER BY short_desc),'-') medreq FROM IL_POS_MED_DTL_T pos inner join GLAS_UNDWT_REQ_SETUP_T uw  " +
                    "on (uw.org_id=pos.org_id and uw.REQ_CODE= pos.uw_code and uw.REQ_TYPE_CODE = pos.REQ_TYPE_CODE and uw.application_id=pos.application_id) ");
                // The same requirement list as PrepareReport, '-' when nothing is recorded.
                dr_socialLife.Append(" " + DocObj.GetWhereCondWithAlias("pos"));
                DataTable dtSocialLife = DB.ExecuteQuery(dr_socialLife.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtSocialLife, "MedReq"));

                //Growth rates
                StringBuilder BenefitCode = new StringBuilder(" SELECT BENEFIT_CODE FROM GLAS_SUB_PROD_BENEFIT_MAP_T WHERE ORG_ID='" + DocObj.OrgId + $"' AND MAIN_PRODUCT_CODE = '{MainProdCode}' ");
                BenefitCode.Append(" AND SUB_PRODUCT_CODE ='" + SubProductCode + "' and MAPPING_TYPE='B'");
                DataTable dtBenefitCode = DB.ExecuteQuery(BenefitCode.ToString());

                // The rate window uses the creation date alone. When no basic details row was
                // found, the field is null and the pivot row carries null rates.
                StringBuilder Rates = new StringBuilder("select * from (select rownum RATE_ID, a.RATE from (SELECT RATE " +
                    " FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID='" + DocObj.OrgId + "'  AND  " +
                    $"TO_DATE('{illustration_Create_Date}','DD-MM-YYYY') between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate) " +
                    " ORDER BY RATE)a) Pivot( sum(RATE) for RATE_ID in (1 Rate1,2 Rate2,3 Rate3))");
                DataTable dtRates = DB.ExecuteQuery(Rates.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtRates, "GrowthRates"));

                //For Top Up 
                DataTable dt_TopUp = Service.GetIllustrationTopUpData(DocObj);
                // Uses GetIllustrationTopUpData rather than the yearly variant that PrepareReport
                // uses.
                Reports.Add(ReportHelper.GetDataSet(dt_TopUp, "Illustration_TopUp"));

                //Get Add on Riders Data
                DataTable dtAddOn = Service.GetSavedRidersWithDesc(DocObj);
                Reports.Add(ReportHelper.GetDataSet(dtAddOn, "Illustration_Riders"));

                // Month-wise details with false as the second argument, under the same dataset
                // name that PrepareReport fills with yearly rows.
                DataTable dt_IllstrationDetails = Service.GetIllustrationDetailMonthWise(DocObj, false);
                Reports.Add(ReportHelper.GetDataSet(dt_IllstrationDetails, "Illustration_IllustrationDetails"));

                // Always month-wise, with no application date and no product-basis check.
                DataTable dt_InflationData = Service.GetIllustrationInflationDataMonthWise(DocObj);
                Reports.Add(ReportHelper.GetDataSet(dt_InflationData, "Illustration_InflationData"));

                // Month-wise inflation top-up rows, with no date argument.
                DataTable dt_InflationTopUpData = Service.GetIllustrationTopUpDataMonthWise(DocObj);
                Reports.Add(ReportHelper.GetDataSet(dt_InflationTopUpData, "Illustration_InflationTopUpData"));

                DataTable dtFunds = Service.GetIllustrationSelectedFunds(DocObj);
                Reports.Add(ReportHelper.GetDataSet(dtFunds, "IllustrationFunds"));

                //For Selected Top Ups
                DataTable dt_SelectedTopUp = Service.GetSavedFAP(DocObj);
                Reports.Add(ReportHelper.GetDataSet(dt_SelectedTopUp, "Illustration_SelectedTopUp"));

                // Same Rate1 to Rate5 pivot of allocation rates by policy term 1 to 5.
                string Allocationdetails = "SELECT * FROM (SELECT POLICY_TERM,Rate,b.ALLOCATION_NOTES Notes FROM " +
                    $"ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b where a.POLICY_TERM IN (1,2,3,4,5) AND a.RATE_TYPE_ID =" +
                    $"{ProjectGlobalValues.RATE_TYPE_ALLOCATION_PERCENTAGE} AND a.BENEFIT_CODE =" + DocObj.BasicBenefitCode + " AND a.SUB_PRODUCT_CODE ='" +
                    DocObj.SubProductCode + "' AND a.MAIN_PRODUCT_CODE ='" + DocObj.MainProductCode + $"' AND a.org_id='{DocObj.OrgId}' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE " +
                    $"AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ORDER BY a.POLICY_TERM ) Pivot( sum(RATE) for POLICY_TERM in (1 Rate1,2 Rate2,3 Rate3,4 Rate4,5 Rate5))";
                DataTable dtAllocation = DB.ExecuteQuery(Allocationdetails);
                Reports.Add(ReportHelper.GetDataSet(dtAllocation, "AllocationDetails"));

                //For bonus rates                
                StringBuilder Bonusdetails = new StringBuilder("SELECT POLICY_TERM as YEAR,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
                // Bonus rates per policy year, unpivoted, as in PrepareReport.
                Bonusdetails.Append($" WHERE a.RATE_TYPE_ID ={ProjectGlobalValues.RATE_TYPE_BONUS_ALLOCATION} AND a.BENEFIT_CODE =" + DocObj.BasicBenefitCode + " AND a.SUB_PRODUCT_CODE ='" + DocObj.SubProductCode + "' ");
                Bonusdetails.Append(" AND a.MAIN_PRODUCT_CODE ='" + DocObj.MainProductCode + "' " + $"AND a.org_id='{DocObj.OrgId}' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE ");
                Bonusdetails.Append($"AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
                DataTable dtBonus = DB.ExecuteQuery(Bonusdetails.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtBonus, "Bonus"));

                // Pivots the three rate types into the AdminCharges, IMC and IAC columns of one
                // row.
                StringBuilder ChargesBonus = new StringBuilder($" SELECT * FROM (SELECT RATE_TYPE_ID,RATE FROM " +
                    $"ILAS_SUB_PROD_RATES_SETUP_T WHERE ORG_ID ='{DocObj.OrgId}' " +
                    $"AND SUB_PRODUCT_CODE ='{DocObj.SubProductCode}' " +
                    $"AND MAIN_PRODUCT_CODE ='{DocObj.MainProductCode}' " +
                    $"AND BENEFIT_CODE ={DocObj.BasicBenefitCode} " +
                    $"AND RATE_TYPE_ID IN (20,21,22)) Pivot( sum(RATE) for RATE_TYPE_ID in (21 AdminCharges,22 IMC, 20 IAC))");
                DataTable dtChargesBonus = DB.ExecuteQuery(ChargesBonus.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtChargesBonus, "Charges"));

                // All active product funds with risk words and fund type descriptions, as in
                // PrepareReport.
                StringBuilder Fundsdetails = new StringBuilder("SELECT nob3.description, c.FUND_DESC,CASE WHEN c.RISK_PROFILE ='H' THEN 'High' WHEN c.RISK_PROFILE ='M' THEN 'Medium' " +
                    "WHEN c.RISK_PROFILE ='L' THEN 'Low'  ELSE '-' END AS RiskProfile,");
                Fundsdetails.Append(" FUND_TYPE,TO_CHAR(c.LAUNCH_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') LDate FROM GLAS_SUB_PRODUCT_FUND_T a  " +
                    "INNER JOIN FUND_SETUP_T c ON (c.ORG_ID = a.ORG_ID AND c.FUND_CODE = a.FUND_CODE)");
                Fundsdetails.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                Fundsdetails.Append(" and e.SETUP_NAME='" + "FUND TYPE" + "' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = 13 AND nob3.ABBREVIATION = c.FUND_TYPE)");
                Fundsdetails.Append(" WHERE a.ORG_ID = '" + DocObj.OrgId + "' AND c.active = 'Y' AND a.MAIN_PRODUCT_CODE = '" + DocObj.MainProductCode + "' AND a.SUB_PRODUCT_CODE = '" + DocObj.SubProductCode + "'");

                DataTable dtFund = DB.ExecuteQuery(Fundsdetails.ToString());
                Reports.Add(ReportHelper.GetDataSet(dtFund, "Funds"));

                // Fills the BenefitCode field that the HdObj initializer reads on the next line.
                SetBenefitCode(dtBenefitCode);      // For Benefit Code 
                DocumentHeaderModelILAS HdObj = new DocumentHeaderModelILAS() { OrgId = Convert.ToInt32(DocObj.OrgId), MainProductCode = Convert.ToInt32(MainProdCode), BranchId = Convert.ToInt32(DocObj.BranchId), ApplicationId = AppId, DocNo = DocNo, IssueCount = IssueCount, SubProductCode = Convert.ToInt32(SubProductCode), BenefitCode = this.BenefitCode };
                // PolicyYear must be set before the allocation model below copies it.
                SetPolicyYear(dtBasicIllustrationDetails);
                int BenefitCodeObj = DocHeaderUtilityILAS.GetBasicBenefitCode(HdObj).BENEFIT_CODE;

                // Entry date first, creation date when the entry date is empty. Here the dates are
                // set after the benefit code lookup but still before any allocation call.
                HdObj.IssueDate = DocObj.IllustrationEntryDate;
                HdObj.CreationDate = DocObj.IllustrationEntryDate;
                HdObj.CommDate = DocObj.IllustrationEntryDate;
                if (string.IsNullOrEmpty(DocObj.IllustrationEntryDate))
                {
                    HdObj.IssueDate = DocObj.CreationDate;
                    HdObj.CreationDate = DocObj.CreationDate;
                    HdObj.CommDate = DocObj.CreationDate;
                }

                // Same allocation sequence as PrepareReport. Admin indexation is stored on the
                // model before the admin charges call reads it.
                AllocationProcessDataModel AllocationdataModel = new AllocationProcessDataModel() { BasicBenefitCode = BenefitCodeObj, PolicyYear = PolicyYear };
                double AllocationPercentage = DocAllocationService.GetAllocationPercentage(HdObj, AllocationdataModel);
                // Multiplied by 100 for the Bid parameter, so 0.05 becomes 5.
                double OfferSpread = DocAllocationService.GetOfferSpread(HdObj) * 100;
                double AdminIndexation = DocAllocationService.GetAdminIndexation(HdObj, AllocationdataModel);
                AllocationdataModel.AdminIndexation = AdminIndexation;
                double AdminCharges = DocAllocationService.GetAdminCharges(HdObj, AllocationdataModel);

                //fund 1
                StringBuilder fundsDetails = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, " +
                    "CASE WHEN f.RISK_PROFILE = " +
                    "'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                // Fund serial 1 from the ROWNUM-numbered subquery; see the same pattern in
                // PrepareReport.
                fundsDetails.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory ");
                fundsDetails.Append(" FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN " +
                    "FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundsDetails.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundsDetails.Append(" and e.SETUP_NAME='" + "FUND TYPE" + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundsDetails.Append("  " + DocObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 1");
                DataTable dt_fund1 = DB.ExecuteQuery(fundsDetails.ToString());
                Reports.Add(ReportHelper.GetDataSet(dt_fund1, "Illustration_Fund1"));

                //fund 2
                StringBuilder fundsDetails2 = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, " +
                    "CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                // Fund serial 2.
                fundsDetails2.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundsDetails2.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundsDetails2.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundsDetails2.Append(" and e.SETUP_NAME='" + "FUND TYPE" + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundsDetails2.Append("  " + DocObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 2");
                DataTable dt_fund2 = DB.ExecuteQuery(fundsDetails2.ToString());
                Reports.Add(ReportHelper.GetDataSet(dt_fund2, "Illustration_Fund2"));

                //fund3
                StringBuilder fundsDetails3 = new StringBuilder(" SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, " +
                    "CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                // Fund serial 3.
                fundsDetails3.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundsDetails3.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundsDetails3.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundsDetails3.Append(" and e.SETUP_NAME='" + "FUND TYPE" + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundsDetails3.Append("  " + DocObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 3");
                DataTable dt_fund3 = DB.ExecuteQuery(fundsDetails3.ToString());
                Reports.Add(ReportHelper.GetDataSet(dt_fund3, "Illustration_Fund3"));

                //fund4
                StringBuilder fundsDetails4 = new StringBuilder(" SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, " +
                    "CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                // Fund serial 4.
                fundsDetails4.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
                fundsDetails4.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundsDetails4.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundsDetails4.Append(" and e.SETUP_NAME='" + "FUND TYPE" + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
                fundsDetails4.Append("  " + DocObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 4");
                DataTable dt_fund4 = DB.ExecuteQuery(fundsDetails4.ToString());
                Reports.Add(ReportHelper.GetDataSet(dt_fund4, "Illustration_Fund4"));

                //fund5
                StringBuilder fundsDetails5 = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, " +
                    "CASE WHEN f.RISK_PROFILE = 'M' " +
                    "THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
                // Fund serial 5.
                fundsDetails5.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN " +
                    "FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
                fundsDetails5.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
                fundsDetails5.Append(" and e.SETUP_NAME='" + "FUND TYPE" + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) " + DocObj.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 5");
                DataTable dt_fund5 = DB.ExecuteQuery(fundsDetails5.ToString());
                Reports.Add(ReportHelper.GetDataSet(dt_fund5, "Illustration_Fund5"));

                // No ImagePath parameter is added here, since this builder never loads the
                // organisation dataset.
                List<ReportParameter> parameters = new List<ReportParameter>();
                parameters.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                parameters.Add(new ReportParameter("Tharawat", AllocationPercentage.ToString()));
                parameters.Add(new ReportParameter("Bid", OfferSpread.ToString()));
                parameters.Add(new ReportParameter("AdminCharges", AdminCharges.ToString()));
                parameters.Add(new ReportParameter("AdminIndexation", AdminIndexation.ToString()));

                // Resolved relative to this page, as in PrepareReport.
                ReportData.ReportPath = Server.MapPath("../Illustration1/Illustration1.rdlc");
                ReportData.DataSources = Reports;
                ReportData.ReportParameters = parameters.ToArray();
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                // The error is written to the current response even though the caller also
                // receives the unfilled model.
                ReportHelper.WriteError(Response, ex);
            }

            return ReportData;
        }

        /// <summary>
        /// Reads the product's ILLUSTRATION_DETAILS_BASES, with NVL giving 'M' when the column is
        /// null. The organisation and product codes are appended as bare numbers without quotes.
        /// </summary>
        public string GetDetailBasesMode(DocumentHeaderModelILAS DocObj)
        {
            StringBuilder Stb = new StringBuilder("SELECT NVL(ILLUSTRATION_DETAILS_BASES,'M')  FROM GLAS_SUB_PRODUCT_SETUP_T " +
                "WHERE ORG_ID = ").Append(DocObj.OrgId).
                Append(" AND MAIN_PRODUCT_CODE = ").Append(DocObj.MainProductCode).
                Append(" AND SUB_PRODUCT_CODE = ").Append(DocObj.SubProductCode);
            DataTable dt = DB.ExecuteQuery(Stb.ToString());
            // No matching product row yields an empty string, which is distinct from the 'M'
            // default given for a null column.
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            return string.Empty;
        }
    }
}
