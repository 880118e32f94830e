/*
 * Assembles the datasets and parameters for an illustration report rendered through the WebForms
 * report viewer. The illustration header comes from the request's IllustrationRefNo, or, when
 * PMDNo and FromSimulator are both sent, from the illustration linked to that document. That
 * header (Doc) supplies the WHERE clauses for most of the queries below. Each query result is
 * wrapped as a named ReportDataSource. Allocation figures come from DocAllocationService and
 * travel as scalar report parameters. The creation and proposal-entry dates read from the
 * basic-detail query must be captured before the rate and month-wise inflation steps, which use
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Reports.Illustration
{
    /// <summary>
    /// Inherits the ReportModel property that PrepareModel fills in as its last step.
    /// </summary>
    public class ReportForWebFormChildillustrationRevised : ReportDataModelForWebForm
    {
        /// <summary>
        /// Form carries the request values (TYPE, IllustrationRefNo, PMDNo, FromSimulator).
        /// RDLCPath is passed straight through as the report definition path.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            string ILLCreationDate = "";
            string ILLProposalEntryDate = "";

            IllustrationService ss = new IllustrationService();
            DocAllocationService AllocationService = new DocAllocationService();
            List<ReportDataSource> ds = new List<ReportDataSource>();
            // Only tested for emptiness at the end: any non-empty TYPE switches the report to
            // PDF-only rendering.
            string Type = Form["TYPE"] ?? string.Empty;

            string IllustrationRefNo = Form["IllustrationRefNo"];
            // Every query built with GetWhereCondWithAlias or GetWhereCondWihoutIssueCount filters
            // on this header, so a reassignment of Doc below changes what all later queries
            // return.
            IllustrationHeaderDataModel Doc = IllustrationHeaderUtility.GetDocObj(IllustrationRefNo);

            // A minimal header holding only organization and product codes, which is all the
            // basic-benefit lookup below is given.
            DocumentHeaderModelILAS IllDoc = new DocumentHeaderModelILAS()
            {
                OrgId = Doc.OrgId,
                SubProductCode = Doc.SubProductCode,
                MainProductCode = Doc.MainProductCode
            };
            // Computed from the header loaded first. The FromSimulator branch below can replace
            // Doc but does not refresh this value, and the extra-mortality query filters loadings
            // by it.
            IllDoc.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(IllDoc).BENEFIT_CODE;

            // Defaults to the header's own reference key and is replaced when a converted copy of
            // this illustration exists. The extra-mortality query matches document headers against
            // this key.
            string RefKey = Doc.ReferenceKey;
            // Builds the composite key as eight columns joined by commas in a fixed order: org,
            // branch, main product, sub product, year, issue count, application id, document
            // number. The order must match the key format stored on the document headers it is
            // later compared with.
            StringBuilder illSql = new StringBuilder(" SELECT ILL.ORG_ID|| ','|| ILL.BRANCH_ID|| ','|| ILL.MAIN_PRODUCT_CODE|| ','|| ILL.SUB_PRODUCT_CODE|| ','|| ILL.DOCUMENT_YEAR|| ','|| ILL.ISSUE_COUNT|| ','|| ILL.APPLICATION_ID|| ','|| ILL.DOCUMENT_NO refkey ");
            // Drops the issue count from the match and keeps only rows already converted to a
            // document, so any issue of the same illustration that was converted can supply the
            // key.
            illSql.Append(" FROM TK_ILLUSTRATIONHD_POS ill " + Doc.GetWhereCondWihoutIssueCount + " and converted_doc_no is not null  ");

            DataTable dt = DB.ExecuteQuery(illSql.ToString());
            // With several converted rows, the first row returned wins. With none, RefKey keeps
            // the header's reference key.
            if (dt.Rows.Count > 0)
                RefKey = dt.Rows[0]["refkey"].ToString();

            DocumentHeaderModelILAS DocIll = null;
            // Stays 0 when no PMDNo is sent, so the extra-mortality query then matches only
            // loadings stored with endorsement number 0.
            int EndorsementNoTocompare = 0;

            // Present when the report is requested from a document rather than directly from an
            // illustration.
            if (Form["PMDNo"] != null)
            {
                DocIll = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Form["PMDNo"]);
                // First resolves the reference key to get record and document type, then reloads
                // the header with those values and UpdatedValuesOnly set.
                DocIll = DocHeaderUtilityILAS.GetDocObj(DocIll.ReferenceKey, DocIll.RecordType, UpdatedValuesOnly: true, DocType: DocIll.DocType);

                // From the simulator the current record is read instead. Its linked illustration
                // key and number then replace RefKey, IllustrationRefNo and Doc, so every later
                // query follows that illustration.
                if (Form["FromSimulator"] != null)
                {
                    DocIll = DocHeaderUtilityILAS.GetDocObj(DocIll.ReferenceKey, DocIll.RecordType, UpdatedValuesOnly: true, DocType: DocIll.DocType,FromCurrentRecord:true);
                    RefKey = DocIll.IllustrationRefNoKey;
                    IllustrationRefNo = DocIll.IllustrationRefNo;
                    Doc = IllustrationHeaderUtility.GetDocObj(RefKey);
                }

                // An alteration compares against its own endorsement number. Any other document
                // uses the number returned for its last alteration.
                if (DocIll.IsAlteration)
                    EndorsementNoTocompare = Convert.ToInt32(DocIll.EndorsementNo);
                else
                    EndorsementNoTocompare = AlterationServiceILAS.GetLastAlterationDocNo(DocIll);

            }

            string SubProductCode = Doc.SubProductCode.ToString() ?? "";
            string IssueCount = Doc.IssueCount;
            string DocNo = Doc.DocNo;
            string Year = Doc.DocYear;
            string MainProductCode = Doc.MainProductCode.ToString() ?? "";
            string PolicyTerm = Doc.PolicyTerm.ToString() ?? "";
            string ApplicationId = Doc.ApplicationId;


            StringBuilder logosql = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            // The organization id is concatenated into the SQL as a number, without quotes.
            logosql.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + Doc.OrgId.ToString());
            DataTable dt1 = DB.ExecuteQuery(logosql.ToString());
            ds.Add(ReportHelper.GetDataSet(dt1, "ORG_DATASET"));
            // The ImagePath parameter at the end reads an ImageData column that this SELECT does
            // not return, so this call must stay ahead of that read. If the organization has no
            // setup row, that later Rows[0] access throws.
            ReportsService.SetImagePath(dt1);
            
            
            //GET ILLUSTRATION BASIC DETAIL
            StringBuilder HeadSql = new StringBuilder("SELECT IDHT.Master_ref_No AS Application_No, TO_CHAR(a.creation_DATE+ sbpro.validity_days,'" + DateFormats.DD_MON_YYYY_DASH + "') AS ExpiryDate," + DBSyntax.NVL + "(a.TaxStatus,'-') TaxStatus," + DBSyntax.NVL + "(INITCAP(a.NAME1), '') ParticipantName, " + DBSyntax.NVL + "(INITCAP(a.MIDDLE_NAME1), '') MiddleName, " + DBSyntax.NVL + "(INITCAP(a.LAST_NAME1), '') LastName, ");
            HeadSql.Append(" " + DBSyntax.NVL + "(a.AGE1, 0) Age, " + DBSyntax.NVL + "(a.CNIC_NO, 0) CNIC_NO, " + DBSyntax.NVL + "(a.GENDER1, 0) Gender, " + DBSyntax.NVL + "(to_char(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '') COMM_DATE, " + DBSyntax.NVL + "(to_char(a.DOB1, '" + DateFormats.DD_MON_YYYY_DASH + "'), '') DOB, ");
            HeadSql.Append(" " + DBSyntax.NVL + "(a.DOC_REFERENCE_NO, '-') ReferenceNo, " + DBSyntax.NVL + "(a.POLICY_TERM, 0) MembershipTerm, " + DBSyntax.NVL + "(a.PAYMENT_TERM, 0) ContTerm, " + DBSyntax.NVL + "(INITCAP(nob3.description) , '-') ModeofPayment, ");
            HeadSql.Append("  org.org_desc, 'PKR' Currency, b.AGENT_NAME || ' - ' || a.AGENT_ID  AgentNamecode, INITCAP(nob4.description) || ' ' || a.NAME1 || ' ' || a.MIDDLE_NAME1 || ' ' || a.LAST_NAME1 clientName, TO_CHAR(a.CREATION_DATE, 'DD-MM-YYYY') as Illustration_create_date, TO_CHAR(a.PROPOSAL_ENTRY_DATE, 'DD-MM-YYYY') as Illustration_ProposalEntry_Date ");
            // The converted document is joined only as record type 'O' of document type 'Q'.
            // Application_No stays null while the illustration is unconverted.
            HeadSql.Append(" FROM TK_ILLUSTRATIONHD_POS a LEFT JOIN IL_DOC_HEADER_T IDHT ON (idht.DOC_REFERENCE_NO = a.converted_doc_no AND idht.document_type = 'Q' AND idht.record_type = 'O') LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
            HeadSql.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
            HeadSql.Append(" and e.SETUP_NAME='PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = a.payment_mode) left outer join TK_ORGANIZATION_SETUP_T org on (org.org_id = a.org_id)");
            HeadSql.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and   ");
            HeadSql.Append(" e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID AND e.SETUP_NAME='Title' ) nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob4.ABBREVIATION = a.TITLE) ");
            // An inner join, so an illustration whose agent has no AM_AGENT_T row yields no
            // basic-detail row at all.
            HeadSql.Append(" INNER JOIN AM_AGENT_T b ON (a.ORG_ID=b.ORG_ID and a.AGENT_ID=b.AGENT_ID)  ");
            HeadSql.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sbpro on(SBPRO.org_id = a.ORG_ID AND SBPRO.Main_product_code = a.Main_product_code AND SBPRO.sub_product_code = a.SUB_PRODUCT_CODE)  ");
            HeadSql.Append(" " + Doc.GetWhereCondWithAlias("a"));
               DataTable dt2 = DB.ExecuteQuery(HeadSql.ToString());
            
            // When no row comes back, both dates stay empty strings. The rate queries and
            // month-wise service calls below then receive empty dates.
            if (dt2.Rows.Count > 0)
            {
                // Both dates are formatted DD-MM-YYYY, the same mask the rate queries use to parse
                // them back.
                ILLCreationDate = dt2.Rows[0]["Illustration_create_date"].ToString();
                ILLProposalEntryDate = dt2.Rows[0]["Illustration_ProposalEntry_Date"].ToString();
            }
                

            
            ds.Add(ReportHelper.GetDataSet(dt2, "Illustration_BasicDetails"));
            //GET ILLUSTRATION BASIC DETAIL


            //GET COVERAGE DETAIL
            StringBuilder basicSql = new StringBuilder("SELECT " + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(Sum(a.BASIC_CONTRIBUTION_MODAL)), '999,999,999,999,999')),0) TotalContribution,ALLOCATION_NOTES ALLOCATIONNOTES, " + DBSyntax.NVL + "(sp.description, '-') Plan, " + DBSyntax.NVL + "(sp.other_lang_desc, '-') Urdu_Plan_Desc, " + DBSyntax.NVL + "(a.COVER_MULTIPLE, 0) CoverMultiple, " + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(a.SUM_COVERED), '999,999,999,999,999')),0) SumCovered, ");
            // Indexation rates are stored as fractions and shown as percentages: 0.05 becomes 5.
            // The annual contribution is only rounded to 6 places, not formatted.
            basicSql.Append(" " + DBSyntax.NVL + "(a.CONTRIBUTION_INDEX, 0) * 100 ContIndexation, " + DBSyntax.NVL + "(a.SUM_COVERED_INDEX, 0) * 100 SumCoveredIndexation, " + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(a.BASIC_CONTRIBUTION_MODAL), '999,999,999,999,999')), 0) Contribution, " + DBSyntax.NVL + "(round(a.BASIC_CONTRIBUTION, 6), 0) AnnualContribution, " + DBSyntax.NVL + "(a.POLICY_TERM, 0) MembershipTerm, " + DBSyntax.NVL + "(a.PAYMENT_TERM, 0) ContTerm, " + DBSyntax.NVL + "(INITCAP(nob3.description), '-') ModeofPayment ");
            basicSql.Append(" FROM TK_ILLUSTRATIONHD_POS a LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE) ");
            basicSql.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = a.payment_mode)");
            basicSql.Append(" " + Doc.GetWhereCondWithAlias("a"));
            // Every non-aggregated column is grouped, so the sum covers only header rows that
            // agree on all of them. Normally this is one row per illustration.
            basicSql.Append(" GROUP BY a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX, ALLOCATION_NOTES, sp.description, sp.other_lang_desc, a.COVER_MULTIPLE, a.SUM_COVERED, a.BASIC_CONTRIBUTION, a.POLICY_TERM, a.PAYMENT_TERM, nob3.description, a.BASIC_CONTRIBUTION_MODAL");
               DataTable dt3 = DB.ExecuteQuery(basicSql.ToString());
            ds.Add(ReportHelper.GetDataSet(dt3, "Illustration_CoverageDetails"));
            //GET COVERAGE DETAIL


            //GET EXTRA MORTALITY

            StringBuilder exmortSql = new StringBuilder("SELECT LISTAGG(RATING_CLASS_DESC,', ' ) WITHIN GROUP (ORDER BY ORDER_BY_ON) RATING_CLASS_DESC  FROM (");
            // Ranks loading types RT, CTRY, OC, then everything else as 1 to 4, and LISTAGG joins
            // them in that order. RT rows show the rating class description. Other rows show a
            // short code plus the loading value, so a rating class "A" and a CTRY loading of 2
            // give "A, RE 2%o". DISTINCT removes duplicate texts within a rank.
            exmortSql.Append(" select distinct CASE LOADING_TYPE WHEN 'RT' THEN 1 WHEN 'CTRY' THEN 2 WHEN 'OC' THEN 3 ELSE 4 END ORDER_BY_ON, CASE LOADING_TYPE WHEN  'RT' THEN RATING_CLASS_DESC ELSE    CASE LOADING_TYPE WHEN 'CTRY' THEN 'RE' WHEN 'OC' THEN 'OE' ELSE 'FE' END || ' '|| loading.LOADING_VALUE || '%o' END RATING_CLASS_DESC ");
            exmortSql.Append(" FROM il_doc_header_t dh INNER JOIN TK_ILL_DOC_LOADING loading ON (loading.ORG_ID = dh.ORG_ID AND loading.BRANCH_ID = dh.BRANCH_ID AND loading.MAIN_PRODUCT_CODE = dh.MAIN_PRODUCT_CODE AND loading.SUB_PRODUCT_CODE = dh.SUB_PRODUCT_CODE AND loading.TAKAFUL_TYPE = dh.TAKAFUL_TYPE ");
            // The endorsement number is fixed from the PMDNo branch above rather than taken from
            // the header row, so only loadings stored under that number are listed.
            exmortSql.Append(" AND loading.DOCUMENT_TYPE = dh.DOCUMENT_TYPE AND loading.DOCUMENT_NO = dh.DOCUMENT_NO AND loading.RECORD_TYPE = dh.RECORD_TYPE AND loading.DOCUMENT_YEAR = dh.DOCUMENT_YEAR AND loading.ISSUE_COUNT = dh.ISSUE_COUNT AND loading.ENDORSEMENT_NO = " + EndorsementNoTocompare + " AND loading.APPLICATION_ID = dh.APPLICATION_ID) ");
            exmortSql.Append(" left outer JOIN IL_RATING_CLASS_SETUP_T rt ON (rt.org_id = loading.org_id AND rt.RATING_CLASS_CODE = loading.LOADING_CODE)   ");
            // Headers with an endorsement match on their illustration reference key, while
            // unendorsed ones match on their base document key. Both are compared with RefKey.
            // Only loadings on the basic benefit code are included.
            exmortSql.Append(" WHERE case when dh.endorsement_no>0 then dh.ILLUSTRATION_REF_NO_KEY else dh.BASE_DOC_NO_KEY end ='" + RefKey + "' and loading.benefit_code = '" + IllDoc.BasicBenefitCode.ToString() + "' ) ");
               DataTable dt4 = DB.ExecuteQuery(exmortSql.ToString());
            ds.Add(ReportHelper.GetDataSet(dt4, "ExtraMolarity"));

            
            //GET EXTRA MORTALITY

            
            //GET UNDERWRITING REQUIREMENTS
            StringBuilder undwtSql = new StringBuilder(" SELECT  " + DBSyntax.NVL + "(listagg(uw.short_desc,',' )  WITHIN GROUP (ORDER BY short_desc),'-') medreq FROM IL_POS_MED_DTL_T pos inner join GLAS_UNDWT_REQ_SETUP_T uw on (uw.org_id=pos.org_id and uw.REQ_CODE= pos.uw_code and uw.REQ_TYPE_CODE = pos.REQ_TYPE_CODE and uw.application_id=pos.application_id) ");
            undwtSql.Append(" " + Doc.GetWhereCondWithAlias("pos"));
               DataTable dt5 = DB.ExecuteQuery(undwtSql.ToString());
            ds.Add(ReportHelper.GetDataSet(dt5, "MedReq"));
            //GET UNDERWRITING REQUIREMENTS


            //GET NOMINAL RATE
            StringBuilder GetBenefitCodeILLSQL = new StringBuilder(" SELECT BENEFIT_CODE FROM GLAS_SUB_PROD_BENEFIT_MAP_T WHERE ORG_ID='" + Doc.OrgId.ToString() + "' AND MAIN_PRODUCT_CODE = '" + MainProductCode + "' ");
            GetBenefitCodeILLSQL.Append(" AND SUB_PRODUCT_CODE ='" + SubProductCode + "' and MAPPING_TYPE='B'");
            DataTable dt6 = DB.ExecuteQuery(GetBenefitCodeILLSQL.ToString());

            // The rate date is the proposal entry date, falling back to the creation date when the
            // former is empty, since Oracle treats the empty string as null. Rates valid on that
            // date are sorted ascending, numbered by ROWNUM in the outer select, and pivoted into
            // three columns. Rates 8, 10 and 12 give Rate1 8, Rate2 10 and Rate3 12. A fourth rate
            // is dropped, and fewer than three leave nulls. An open end date is treated as the
            // rate date itself.
            StringBuilder GetNominalRateSQL = new StringBuilder("select * from (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID='" + Doc.OrgId.ToString() + "'  AND  TRUNC (NVL (TO_DATE('" + ILLProposalEntryDate + "','DD-MM-YYYY'), TO_DATE('" + ILLCreationDate + "','DD-MM-YYYY'))) between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,TRUNC (NVL (TO_DATE('" + ILLProposalEntryDate + "','DD-MM-YYYY'), TO_DATE('" + ILLCreationDate + "','DD-MM-YYYY'))))   ORDER BY RATE)a) Pivot( sum(RATE) for RATE_ID in (1 Rate1,2 Rate2,3 Rate3))");
               DataTable dt7 = DB.ExecuteQuery(GetNominalRateSQL.ToString());
            ds.Add(ReportHelper.GetDataSet(dt7, "GrowthRates"));
            //GET NOMINAL RATE


            //GET INFLATION RATE
            string GetInflationRateSQL = "select * from (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_INFLATION_RATE_SETUP_T WHERE ORG_ID='" + Doc.OrgId.ToString() + "'  AND  TO_DATE('" + ILLCreationDate + "','DD-MM-YYYY') between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)   ORDER BY RATE)a) Pivot( sum(RATE) for RATE_ID in (1 Rate1,2 Rate2,3 Rate3))";
            DataTable dt8 = DB.ExecuteQuery(GetInflationRateSQL);
            ds.Add(ReportHelper.GetDataSet(dt8, "InflationRates"));
            //GET INFLATION RATE

            //GET TOP UP
            DataTable Illustration_TopUp = ss.GetIllustrationTopUpData(Doc);
            ds.Add(ReportHelper.GetDataSet(Illustration_TopUp, "Illustration_TopUp"));
            //GET TOP UP

            //GET RIDERS
            DataTable Illustration_Riders = ss.GetSavedRidersWithDesc(Doc);
            ds.Add(ReportHelper.GetDataSet(Illustration_Riders, "Illustration_Riders"));
            //GET RIDERS
           
            
            
            //GET ILLUSTRATION DETAIL
            DataTable Illustration_IllustrationDetails = ss.GetIllustrationDetailMonthWise(Doc);
            ds.Add(ReportHelper.GetDataSet(Illustration_IllustrationDetails, "Illustration_IllustrationDetails"));
            //GET ILLUSTRATION DETAIL
            
            
            //GET INFLATION DATA
            DataTable Illustration_InflationData = ss.GetIllustrationInflationDataMonthWise(Doc, ILLCreationDate);
            ds.Add(ReportHelper.GetDataSet(Illustration_InflationData, "Illustration_InflationData"));
            //GET INFLATION DATA
            
            //GET TOPUP DATA
            DataTable Illustration_InflationTopUpData = ss.GetIllustrationTopUpDataMonthWise(Doc, ILLCreationDate);
            ds.Add(ReportHelper.GetDataSet(Illustration_InflationTopUpData, "Illustration_InflationTopUpData"));
            //GET TOPUP DATA
            
            
            //GET VFunds
            DataTable Illustration_Funds = ss.GetIllustrationSelectedFunds(Doc);
            ds.Add(ReportHelper.GetDataSet(Illustration_Funds, "IllustrationFunds"));
            //GET VFUNDS


            //GET SAVED FAP
            DataTable Illustration_TopUpFunds = ss.GetSavedFAP(Doc);
            ds.Add(ReportHelper.GetDataSet(Illustration_TopUpFunds, "Illustration_SelectedTopUp"));
            //GET SAVED FAP


            StringBuilder Allocsql = new StringBuilder("SELECT * FROM (SELECT POLICY_TERM,Rate,b.ALLOCATION_NOTES Notes FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b where a.POLICY_TERM IN (1,2,3,4,5) AND a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_ALLOCATION_PERCENTAGE + " AND a.BENEFIT_CODE =" + Doc.BasicBenefitCode.ToString());
            Allocsql.Append(" AND a.SUB_PRODUCT_CODE ='" + Doc.SubProductCode.ToString() + "' AND a.MAIN_PRODUCT_CODE ='" + Doc.MainProductCode.ToString() + "' AND a.org_id='" + Doc.OrgId.ToString() + "' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ORDER BY a.POLICY_TERM ) Pivot( sum(RATE) for POLICY_TERM in (1 Rate1,2 Rate2,3 Rate3,4 Rate4,5 Rate5))");
               DataTable dtAlloc = DB.ExecuteQuery(Allocsql.ToString());
            ds.Add(ReportHelper.GetDataSet(dtAlloc, "AllocationDetails"));

            // Unlike the allocation query, this returns one row per year for the bonus rate type,
            // with no limit on years.
            StringBuilder bonusSql = new StringBuilder("SELECT POLICY_TERM as YEAR,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
            bonusSql.Append(" WHERE a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_BONUS_ALLOCATION + " AND a.BENEFIT_CODE =" + Doc.BasicBenefitCode.ToString() + " AND a.SUB_PRODUCT_CODE ='" + Doc.SubProductCode.ToString() + "' ");
            bonusSql.Append(" AND a.MAIN_PRODUCT_CODE ='" + Doc.MainProductCode.ToString() + "' AND a.org_id='" + Doc.OrgId.ToString() + "' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE ");
            bonusSql.Append(" AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
               DataTable dtbonus = DB.ExecuteQuery(bonusSql.ToString());
            ds.Add(ReportHelper.GetDataSet(dtbonus, "Bonus"));

            // Turns the three charge rate types into one row: type 21 as AdminCharges, 22 as IMC
            // and 20 as IAC. If a type has several rows, the pivot sums their rates.
            StringBuilder chargesSql = new StringBuilder(" SELECT * FROM (SELECT RATE_TYPE_ID,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T WHERE ORG_ID ='" + Doc.OrgId.ToString() + "' AND SUB_PRODUCT_CODE ='" + Doc.SubProductCode.ToString() + "' AND MAIN_PRODUCT_CODE ='" + Doc.MainProductCode.ToString() + "' AND BENEFIT_CODE =" + Doc.BasicBenefitCode.ToString() + " AND RATE_TYPE_ID IN (20,21,22)) Pivot( sum(RATE) for RATE_TYPE_ID in (21 AdminCharges,22 IMC, 20 IAC))");
               DataTable dtcharges = DB.ExecuteQuery(chargesSql.ToString());
            ds.Add(ReportHelper.GetDataSet(dtcharges, "Charges"));



            // Lists every active fund configured for the product, not only those chosen on the
            // illustration. Risk codes H, M and L map to text, and anything else shows '-'.
            StringBuilder fundsql = new StringBuilder("SELECT nob3.description, c.FUND_DESC,CASE WHEN c.RISK_PROFILE ='H' THEN 'High' WHEN c.RISK_PROFILE ='M' THEN 'Medium' WHEN c.RISK_PROFILE ='L' THEN 'Low'  ELSE '-' END AS RiskProfile,");
            fundsql.Append(" FUND_TYPE,TO_CHAR(c.LAUNCH_DATE,'"+ DateFormats.DD_MON_YYYY_DASH + "') LDate FROM GLAS_SUB_PRODUCT_FUND_T a ");
            fundsql.Append(" INNER JOIN FUND_SETUP_T c ON (c.ORG_ID = a.ORG_ID AND c.FUND_CODE = a.FUND_CODE)");
            fundsql.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
            fundsql.Append(" and e.SETUP_NAME='FUND TYPE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = 13 AND nob3.ABBREVIATION = c.FUND_TYPE)");
            fundsql.Append(" WHERE a.ORG_ID = '" + Doc.OrgId.ToString() + "' AND c.active = 'Y' AND a.MAIN_PRODUCT_CODE = '" + Doc.MainProductCode.ToString() + "' AND a.SUB_PRODUCT_CODE = '" + Doc.SubProductCode.ToString() + "'");
            DataTable dtfund = DB.ExecuteQuery(fundsql.ToString());
            ds.Add(ReportHelper.GetDataSet(dtfund, "Funds"));

            // If the mapping query returns several rows, the last non-null BENEFIT_CODE wins. With
            // none, the code stays 0.
            int benefitcode = 0;
            foreach (DataRow dr in dt6.Rows)
            {
                if (dr["BENEFIT_CODE"] != DBNull.Value)
                    benefitcode = Convert.ToInt32(dr["BENEFIT_CODE"]);
            }
            
            // Product codes and ids are converted with Convert.ToInt32, so a non-numeric value
            // throws here.
            DocumentHeaderModelILAS docIlas = new DocumentHeaderModelILAS() { OrgId = Convert.ToInt32(Doc.OrgId), MainProductCode = Convert.ToInt32(MainProductCode), BranchId = Convert.ToInt32(Doc.BranchId), ApplicationId = ApplicationId, DocNo = DocNo, IssueCount = IssueCount, SubProductCode = Convert.ToInt32(SubProductCode), BenefitCode = benefitcode };
            int MembershipTerm = 0;
            // Takes the term from the last basic-detail row with a non-null value. It stays 0 when
            // that query returned nothing.
            foreach (DataRow dr in dt2.Rows)
            {
                if (dr["MembershipTerm"] != DBNull.Value)
                    MembershipTerm = Convert.ToInt32(dr["MembershipTerm"]);
            }
            // The basic benefit is looked up again, now with branch, document and the mapped
            // benefit code filled in, and paired with the membership term as PolicyYear for the
            // allocation calls.
            var BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(docIlas).BENEFIT_CODE;

            AllocationProcessDataModel allocationProcessData = new AllocationProcessDataModel { BasicBenefitCode = BasicBenefitCode, PolicyYear = MembershipTerm };

            // All three dates default to the illustration entry date.
            docIlas.IssueDate = Doc.IllustrationEntryDate;
            docIlas.CreationDate = Doc.IllustrationEntryDate;
            docIlas.CommDate = Doc.IllustrationEntryDate;
            // When the entry date is null or empty, all three fall back to the header's creation
            // date together, so they never mix sources.
            if(string.IsNullOrEmpty(Doc.IllustrationEntryDate))
            {
                docIlas.IssueDate = Doc.CreationDate;
                docIlas.CreationDate = Doc.CreationDate;
                docIlas.CommDate = Doc.CreationDate;
            }
        
            // Tharawat, the allocation percentage, is passed to the report as a parameter without
            // further scaling.
            double Tharawat = AllocationService.GetAllocationPercentage(docIlas, allocationProcessData);
            // The offer spread is scaled to a percentage, so 0.05 becomes 5.
            double Bid = AllocationService.GetOfferSpread(docIlas) * 100;

            // Stored back into allocationProcessData because GetAdminCharges receives that same
            // object. Computing the charges before this assignment would call it without the
            // indexation set.
            double AdminIndexation = AllocationService.GetAdminIndexation(docIlas, allocationProcessData);
            allocationProcessData.AdminIndexation = AdminIndexation;

            double AdminCharges = AllocationService.GetAdminCharges(docIlas, allocationProcessData);

            //GET VFUNDS
            StringBuilder fsql1 = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
            fsql1.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory ");
            fsql1.Append(" FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
            fsql1.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
            fsql1.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
            // The selected-fund rows carry no ORDER BY, so which fund becomes slot 1 follows the
            // database's row order. Each slot yields at most one row, and funds past the fifth are
            // not shown.
            fsql1.Append("  " + Doc.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 1");
               DataTable tb1 = DB.ExecuteQuery(fsql1.ToString());
            ds.Add(ReportHelper.GetDataSet(tb1, "Illustration_Fund1"));


            StringBuilder fsql2 = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
            fsql2.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
            fsql2.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
            fsql2.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
            fsql2.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
            fsql2.Append("  " + Doc.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 2");
               DataTable tb2 = DB.ExecuteQuery(fsql2.ToString());
            ds.Add(ReportHelper.GetDataSet(tb2, "Illustration_Fund2"));


            StringBuilder fsql3 = new StringBuilder(" SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
            fsql3.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
            fsql3.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
            fsql3.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
            fsql3.Append("  " + Doc.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 3");
               DataTable tb3 = DB.ExecuteQuery(fsql3.ToString());
            ds.Add(ReportHelper.GetDataSet(tb3, "Illustration_Fund3"));


            StringBuilder fsql4 = new StringBuilder(" SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
            fsql4.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
            fsql4.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
            fsql4.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
            fsql4.Append("  " + Doc.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 4");
               DataTable tb4 = DB.ExecuteQuery(fsql4.ToString());
            ds.Add(ReportHelper.GetDataSet(tb4, "Illustration_Fund4"));

            // The last slot. Together the five give the report separate datasets
            // Illustration_Fund1 to Illustration_Fund5.
            StringBuilder fsql5 = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
            fsql5.Append(" f.FUND_DESC FundName, " + DBSyntax.NVL + "(to_char(f.LAUNCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) ");
            fsql5.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
            fsql5.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId + "' AND nob3.ABBREVIATION = f.FUND_TYPE) " + Doc.GetWhereCondWithAlias("a") + " ) WHERE SerialNo = 5");
            DataTable tb5 = DB.ExecuteQuery(fsql5.ToString());
            ds.Add(ReportHelper.GetDataSet(tb5, "Illustration_Fund5"));

            //GET VFUNDS

            ReportModel = new RdlcReportModel();
            ReportModel.ReportPath = RDLCPath;
            List<Microsoft.Reporting.WebForms.ReportParameter> parameters = new List<Microsoft.Reporting.WebForms.ReportParameter>();
            // Reads the first organization row, so this needs the ImageData column filled in by
            // SetImagePath and at least one row in dt1.
            parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("ImagePath", dt1.Rows[0]["ImageData"].ToString()));
            parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("UserName", UserGlobals.GetUserName()));
            // The doubles are passed as strings through ToString, so their decimal format follows
            // the current culture.
            parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("Tharawat", Tharawat.ToString()));
            parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("Bid", Bid.ToString()));
            parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("AdminCharges", AdminCharges.ToString()));
            parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("AdminIndexation", AdminIndexation.ToString()));
            ReportModel.DataSources = ds;
            ReportModel.ReportParameters = parameters.ToArray();
            // Any non-empty TYPE value asks for PDF-only rendering. A missing or empty TYPE leaves
            // the normal viewer output.
            ReportModel.RenderPDFOnly = !string.IsNullOrEmpty(Type);
        }
    }
}
