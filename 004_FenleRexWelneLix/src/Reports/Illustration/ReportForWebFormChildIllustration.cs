/*
 * Builds the data for an illustration report rendered through a WebForms RDLC file. PrepareModel
 * resolves the illustration header from the posted form and settles which illustration key and
 * alteration number apply. It then runs a series of SQL queries and illustration-service calls,
 * adding each result table to a list of named report data sources. It also computes allocation,
 * offer-spread and admin-charge figures from the document allocation service and passes them as
 * report parameters. Later queries depend on values set by earlier ones: the illustration key, the
 * quotation date and the alteration number.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.Reporting.WebForms;
using System.Dynamic;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Reports.Illustration
{
    /// <summary>
    /// Report data builder for the child illustration; it inherits ReportModel from
    /// ReportDataModelForWebForm and fills it in PrepareModel.
    /// </summary>
    public class ReportForWebFormChildIllustration : Models.Reports.ReportDataModelForWebForm
    {
        /// <summary>
        /// Reads IllustrationRefNo, and optionally TYPE, PMDNo and FromSimulator, from Form. It
        /// ends by setting ReportModel with RDLCPath, all data sources and the parameter array.
        /// Every dataset name passed to GetDataSet and every parameter name must match one declared
        /// in the RDLC file, or the report cannot bind it.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath) //set your parameters on the basis of collection
        {
            #region 0
            // Stays empty unless the basic-details query returns a row. It is later fed to TO_DATE
            // with 'DD-MM-YYYY' in the rate queries and passed to the inflation and top-up
            // services.
            var CurrentQuotationDate = "";
            var _Illustration = new IllustrationService();
            var DocAllocation_Service = new DocAllocationService();
            
            var ReportDataSources = new List<ReportDataSource>();
            // Any non-empty TYPE value turns on PDF-only rendering at the end; a missing key gives
            // an empty string rather than null.
            string isPdfOnly =Form["TYPE"]?? string.Empty;
            string IllustrationRefNo = Form["IllustrationRefNo"];
            // The header loaded here drives every WHERE clause below through
            // GetWhereCondWithAlias. It can be replaced in the FromSimulator branch.
            IllustrationHeaderDataModel ILLHD = IllustrationHeaderUtility.GetDocObj(IllustrationRefNo, null);
            DocumentHeaderModelILAS basicHeaderModel = new DocumentHeaderModelILAS();
            #endregion

            // Only org and product codes are copied, and that is all GetBasicBenefitCode is given
            // to look up the basic benefit code used to filter loadings.
            basicHeaderModel.OrgId = ILLHD.OrgId;
            basicHeaderModel.SubProductCode = ILLHD.SubProductCode;
            basicHeaderModel.MainProductCode = ILLHD.MainProductCode;
            basicHeaderModel.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(basicHeaderModel, null).BENEFIT_CODE;

            // The default key is the header's own ReferenceKey. The query below replaces it with a
            // comma-joined key when the illustration has been converted to a document.
            string IllustrationKey = ILLHD.ReferenceKey;
            // Concatenates the key parts with commas; for example org 1, branch 2 and so on down
            // to document number 9 gives '1,2,...,9'. This string must match the key stored on the
            // document header for the extra-mortality filter to find rows.
            StringBuilder sqlqry = new StringBuilder(" SELECT ILL.ORG_ID|| ','|| ILL.BRANCH_ID|| ','|| ILL.MAIN_PRODUCT_CODE|| ','|| ILL.SUB_PRODUCT_CODE|| ','|| ILL.DOCUMENT_YEAR|| ','|| ILL.ISSUE_COUNT|| ','|| ILL.APPLICATION_ID|| ','|| ILL.DOCUMENT_NO refkey ");
            // The issue count is left out of the WHERE clause and converted_doc_no must be set, so
            // only converted illustrations yield a row. If several match, only the first is used.
            sqlqry.Append(" FROM TK_ILLUSTRATIONHD_POS ill ").Append(ILLHD.GetWhereCondWihoutIssueCount).Append(" and converted_doc_no is not null  ");
            DataTable dtRefKey = DB.ExecuteQuery(sqlqry.ToString());
            if (dtRefKey.Rows.Count > 0)
            {
                IllustrationKey = dtRefKey.Rows[0]["refkey"].ToString();
            }

            DocumentHeaderModelILAS docHeaderModel = null;
            // Stays 0 when no PMDNo is posted, so the loading query then matches endorsement 0
            // only.
            int alterationNo = 0;
            if (Form["PMDNo"] != null)
            {
                // PMDNo is treated as a reference key. The header is then reloaded by key, record
                // type and doc type to get the full object.
                docHeaderModel = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Form["PMDNo"]);
                docHeaderModel = DocHeaderUtilityILAS.GetDocObj(docHeaderModel.ReferenceKey, docHeaderModel.RecordType, docHeaderModel.DocType, null, false, true, false, false, null);
                if (Form["FromSimulator"] != null)
                {
                    // For simulator requests the document is reloaded with the eighth flag true.
                    // The illustration key, reference number and header are then taken from that
                    // document, so all later queries follow the document's illustration and not
                    // the one named in the form.
                    docHeaderModel = DocHeaderUtilityILAS.GetDocObj(docHeaderModel.ReferenceKey, docHeaderModel.RecordType, docHeaderModel.DocType, null, false, true, false, true, null);

                    IllustrationKey = docHeaderModel.IllustrationRefNoKey;
                    IllustrationRefNo = docHeaderModel.IllustrationRefNo;
                    ILLHD = IllustrationHeaderUtility.GetDocObj(IllustrationKey, null);
                }
                // An alteration document uses its own endorsement number, which must be numeric
                // for Convert.ToInt32. Otherwise the last alteration number is looked up for the
                // document.
                if (docHeaderModel.IsAlteration)
                    alterationNo = Convert.ToInt32(docHeaderModel.EndorsementNo);
                else
                    alterationNo = AlterationServiceILAS.GetLastAlterationDocNo(docHeaderModel, null, null, false);
            }

            // These strings are read after any simulator reload, so they always describe the
            // header finally in use. MainProductCode and SubProductCode must be numeric for the
            // Convert.ToInt32 calls when the allocation model is built.
            string SubProductCode = ILLHD.SubProductCode.ToString() ?? "";
            string IssueCount = ILLHD.IssueCount;
            string DocNo = ILLHD.DocNo;
            string MainProductCode = ILLHD.MainProductCode.ToString() ?? "";
            string ApplicationId = ILLHD.ApplicationId;

            //___________________________Company Logo and Contact Details_____________________________    

            StringBuilder sb = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            // Org id is appended directly, so the organisation setup row of the illustration's org
            // is the only one read.
            sb.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = ").Append(ILLHD.OrgId);

            DataTable dtLogo = DB.ExecuteQuery(sb.ToString());

            ReportDataSources.Add(ReportHelper.GetDataSet(dtLogo, "ORG_DATASET"));
            // Called on the same table after the org query. The ImageData column read for the
            // ImagePath parameter is not in this SELECT, so it must be present on dtLogo by then.
            ReportsService.SetImagePath(dtLogo);
            //-------------------END------------------------------

            StringBuilder sqlquery = new StringBuilder("SELECT IDHT.Master_ref_No AS Application_No, TO_CHAR(a.creation_DATE+ sbpro.validity_days,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') AS ExpiryDate,").Append(DBSyntax.NVL).Append("(a.TaxStatus,'-') TaxStatus,").Append(DBSyntax.NVL).Append("(INITCAP(a.NAME1), '') ParticipantName, ").Append(DBSyntax.NVL).Append("(INITCAP(a.MIDDLE_NAME1), '') MiddleName, ").Append(DBSyntax.NVL).Append("(INITCAP(a.LAST_NAME1), '') LastName, ");
            sqlquery.Append(" ").Append(DBSyntax.NVL).Append("(a.AGE1, 0) Age, ").Append(DBSyntax.NVL).Append("(a.CNIC_NO, 0) CNIC_NO, ").Append(DBSyntax.NVL).Append("(a.GENDER1, 0) Gender, ").Append(DBSyntax.NVL).Append("(to_char(a.COMM_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("'), '') COMM_DATE, ").Append(DBSyntax.NVL).Append("(to_char(a.DOB1, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("'), '') DOB, ");
            sqlquery.Append(" ").Append(DBSyntax.NVL).Append("(a.DOC_REFERENCE_NO, '-') ReferenceNo, ").Append(DBSyntax.NVL).Append("(a.POLICY_TERM, 0) MembershipTerm, ").Append(DBSyntax.NVL).Append("(a.PAYMENT_TERM, 0) ContTerm, ").Append(DBSyntax.NVL).Append("(INITCAP(nob3.description) , '-') ModeofPayment, ");
            // Illustration_create_date is formatted as DD-MM-YYYY on purpose. It becomes
            // CurrentQuotationDate, which the nominal and inflation rate queries parse back with
            // that same mask.
            sqlquery.Append("  org.org_desc, 'PKR' Currency, b.AGENT_NAME || ' - ' || a.AGENT_ID  AgentNamecode, INITCAP(nob4.description) || ' ' || a.NAME1 || ' ' || a.MIDDLE_NAME1 || ' ' || a.LAST_NAME1 clientName, TO_CHAR(a.CREATION_DATE, 'DD-MM-YYYY') as Illustration_create_date ");
            // The application number comes from a quotation header joined on converted_doc_no
            // ('Q', 'O'), so it is null for illustrations that were never converted.
            sqlquery.Append(" FROM TK_ILLUSTRATIONHD_POS a LEFT JOIN IL_DOC_HEADER_T IDHT ON (idht.DOC_REFERENCE_NO = a.converted_doc_no AND idht.document_type = 'Q' AND idht.record_type = 'O') LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
            sqlquery.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
            sqlquery.Append(" and e.SETUP_NAME='PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '").Append(ProjectGlobalValues.GlobalParameterAppId).Append("' AND nob3.ABBREVIATION = a.payment_mode) left outer join TK_ORGANIZATION_SETUP_T org on (org.org_id = a.org_id)");
            sqlquery.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and   ");
            sqlquery.Append(" e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID AND e.SETUP_NAME='Title' ) nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID = '").Append(ProjectGlobalValues.GlobalParameterAppId).Append("' AND nob4.ABBREVIATION = a.TITLE) ");
            // An inner join: if the agent row is missing, no row comes back, the quotation date
            // stays empty and policyYear stays 0.
            sqlquery.Append(" INNER JOIN AM_AGENT_T b ON (a.ORG_ID=b.ORG_ID and a.AGENT_ID=b.AGENT_ID)  ");
            sqlquery.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sbpro on(SBPRO.org_id = a.ORG_ID AND SBPRO.Main_product_code = a.Main_product_code AND SBPRO.sub_product_code = a.SUB_PRODUCT_CODE)  ");
            // Filters table alias a to this illustration through the header's own WHERE builder,
            // which every illustration-scoped query below reuses.
            sqlquery.Append(" ").Append(ILLHD.GetWhereCondWithAlias("a")).Append("");

            DataTable dt = DB.ExecuteQuery(sqlquery.ToString());

            if(dt.Rows.Count > 0)
            {
                CurrentQuotationDate = dt.Rows[0]["Illustration_create_date"].ToString();
            }

            ////________________________Basic Illustration Details ______________________

            ReportDataSources.Add(ReportHelper.GetDataSet(dt, "Illustration_BasicDetails"));

            ////________________________Coverage Illustration Details ______________________

            StringBuilder cIllData = new StringBuilder("SELECT ").Append(DBSyntax.NVL).Append("(TRIM(TO_CHAR(to_number(Sum(a.BASIC_CONTRIBUTION_MODAL)), '999,999,999,999,999')),0) TotalContribution,ALLOCATION_NOTES ALLOCATIONNOTES, ").Append(DBSyntax.NVL).Append("(sp.description, '-') Plan, ");
            cIllData.Append(" ").Append(DBSyntax.NVL).Append("(sp.other_lang_desc, '-') Urdu_Plan_Desc, ").Append(DBSyntax.NVL).Append("(a.COVER_MULTIPLE, 0) CoverMultiple, ").Append(DBSyntax.NVL).Append("(TRIM(TO_CHAR(to_number(a.SUM_COVERED), '999,999,999,999,999')),0) SumCovered, ");
            // Indexation fractions are scaled to percentages, so 0.05 is shown as 5.
            cIllData.Append(" ").Append(DBSyntax.NVL).Append("(a.CONTRIBUTION_INDEX, 0) * 100 ContIndexation, ").Append(DBSyntax.NVL).Append("(a.SUM_COVERED_INDEX, 0) * 100 SumCoveredIndexation, ").Append(DBSyntax.NVL).Append("(TRIM(TO_CHAR(to_number(a.BASIC_CONTRIBUTION_MODAL), '999,999,999,999,999')), 0) Contribution, ");
            cIllData.Append(" ").Append(DBSyntax.NVL).Append("(round(a.BASIC_CONTRIBUTION, 6), 0) AnnualContribution, ").Append(DBSyntax.NVL).Append("(a.POLICY_TERM, 0) MembershipTerm, ").Append(DBSyntax.NVL).Append("(a.PAYMENT_TERM, 0) ContTerm, ").Append(DBSyntax.NVL).Append("(INITCAP(nob3.description), '-') ModeofPayment ");
            cIllData.Append(" FROM TK_ILLUSTRATIONHD_POS a LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE) ");
            cIllData.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '").Append(ProjectGlobalValues.GlobalParameterAppId).Append("' AND nob3.ABBREVIATION = a.payment_mode)");
            cIllData.Append(" ").Append(ILLHD.GetWhereCondWithAlias("a")).Append("");
            cIllData.Append(" GROUP BY a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX, ALLOCATION_NOTES, sp.description, sp.other_lang_desc, a.COVER_MULTIPLE, a.SUM_COVERED, a.BASIC_CONTRIBUTION, a.POLICY_TERM, a.PAYMENT_TERM, nob3.description, a.BASIC_CONTRIBUTION_MODAL");

            DataTable dt2 = DB.ExecuteQuery(cIllData.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(dt2, "Illustration_CoverageDetails"));

            // Joins every loading description into one comma-separated string in a single row.
            // Rating-class loadings ('RT') come first, then 'CTRY', then 'OC', then all others.
            StringBuilder extraMortality = new StringBuilder("SELECT LISTAGG(RATING_CLASS_DESC,', ' ) WITHIN GROUP (ORDER BY ORDER_BY_ON) RATING_CLASS_DESC  FROM (");
            // A rating-class loading shows its class description. The others show a prefix, the
            // loading value and '%o'; for example an 'OC' loading of 3 reads 'OE 3%o'. DISTINCT
            // drops repeated entries before they are joined.
            extraMortality.Append(" select distinct CASE LOADING_TYPE WHEN 'RT' THEN 1 WHEN 'CTRY' THEN 2 WHEN 'OC' THEN 3 ELSE 4 END ORDER_BY_ON, CASE LOADING_TYPE WHEN  'RT' THEN RATING_CLASS_DESC ELSE    CASE LOADING_TYPE WHEN 'CTRY' THEN 'RE' WHEN 'OC' THEN 'OE' ELSE 'FE' END || ' '|| loading.LOADING_VALUE || '%o' END RATING_CLASS_DESC ");
            extraMortality.Append(" FROM il_doc_header_t dh INNER JOIN TK_ILL_DOC_LOADING loading ON (loading.ORG_ID = dh.ORG_ID AND loading.BRANCH_ID = dh.BRANCH_ID AND loading.MAIN_PRODUCT_CODE = dh.MAIN_PRODUCT_CODE AND loading.SUB_PRODUCT_CODE = dh.SUB_PRODUCT_CODE AND loading.TAKAFUL_TYPE = dh.TAKAFUL_TYPE ");
            // Loadings are taken only for alterationNo, which is 0 unless a PMDNo document was
            // posted.
            extraMortality.Append(" AND loading.DOCUMENT_TYPE = dh.DOCUMENT_TYPE AND loading.DOCUMENT_NO = dh.DOCUMENT_NO AND loading.RECORD_TYPE = dh.RECORD_TYPE AND loading.DOCUMENT_YEAR = dh.DOCUMENT_YEAR AND loading.ISSUE_COUNT = dh.ISSUE_COUNT AND loading.ENDORSEMENT_NO = ").Append(alterationNo).Append(" AND loading.APPLICATION_ID = dh.APPLICATION_ID) ");
            extraMortality.Append(" left outer JOIN IL_RATING_CLASS_SETUP_T rt ON (rt.org_id = loading.org_id AND rt.RATING_CLASS_CODE = loading.LOADING_CODE)   ");
            // A document header with endorsement_no above 0 is matched on its illustration key,
            // otherwise on its base document key; both are compared to IllustrationKey. Only
            // loadings on the basic benefit are listed.
            extraMortality.Append(" WHERE case when dh.endorsement_no>0 then dh.ILLUSTRATION_REF_NO_KEY else dh.BASE_DOC_NO_KEY end ='").Append(IllustrationKey).Append("' and loading.benefit_code = '").Append(basicHeaderModel.BasicBenefitCode).Append("' ) ");

            DataTable dt3 = DB.ExecuteQuery(extraMortality.ToString());

            ReportDataSources.Add(ReportHelper.GetDataSet(dt3, "ExtraMolarity"));

            // An aggregate with no GROUP BY always returns exactly one row. When the illustration
            // has no medical requirements, NVL shows '-' instead of a null list.
            StringBuilder sbuMedRequest = new StringBuilder(" SELECT  ").Append(DBSyntax.NVL).Append("(listagg(uw.short_desc,',' )  WITHIN GROUP (ORDER BY short_desc),'-') medreq FROM IL_POS_MED_DTL_T pos inner join GLAS_UNDWT_REQ_SETUP_T uw on (uw.org_id=pos.org_id and uw.REQ_CODE= pos.uw_code and uw.REQ_TYPE_CODE = pos.REQ_TYPE_CODE and uw.application_id=pos.application_id) ");
            sbuMedRequest.Append(" ").Append(ILLHD.GetWhereCondWithAlias("pos")).Append("");
            DataTable dt4 = DB.ExecuteQuery(sbuMedRequest.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(dt4, "MedReq"));

            int key = 0;
            // Among the benefit codes mapped to the sub-product with type 'B', the loop keeps the
            // last non-null one. If there are none, key stays 0, and it becomes BenefitCode of the
            // allocation model.
            StringBuilder getbenefit_kode = new StringBuilder(" SELECT BENEFIT_CODE FROM GLAS_SUB_PROD_BENEFIT_MAP_T WHERE ORG_ID='").Append(ILLHD.OrgId).Append("' AND MAIN_PRODUCT_CODE = '").Append(MainProductCode).Append("' ");
            getbenefit_kode.Append(" AND SUB_PRODUCT_CODE ='").Append(SubProductCode).Append("' and MAPPING_TYPE='B'");
            DataTable dt_y = DB.ExecuteQuery(getbenefit_kode.ToString());
            foreach (DataRow dr in dt_y.Rows)
            {
                if (dr["BENEFIT_CODE"] != DBNull.Value)
                    key = Convert.ToInt32(dr["BENEFIT_CODE"]);
            }


            // Takes the rates effective on the quotation date, sorted ascending, and numbers them
            // with ROWNUM. The pivot then spreads the first three into Rate1 to Rate3, so rates 4,
            // 6 and 8 become Rate1=4, Rate2=6, Rate3=8. Any fourth rate is dropped, and with fewer
            // than three the missing columns are null. A null end date is treated as open up to
            // today.
            StringBuilder glaxNominalRates = new StringBuilder("select * from (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID='").Append(ILLHD.OrgId).Append("'  AND  TO_DATE('").Append(CurrentQuotationDate).Append("','DD-MM-YYYY') between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)   ORDER BY RATE)a) Pivot( sum(RATE) for RATE_ID in (1 Rate1,2 Rate2,3 Rate3))");

            DataTable dtGlobalNomRate = DB.ExecuteQuery(glaxNominalRates.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(dtGlobalNomRate, "GrowthRates"));
            // Same pivot as the nominal rates, applied to the inflation rate setup, giving Rate1
            // to Rate3 for the InflationRates dataset.
            StringBuilder GlobalGrowthInflationGrowth = new StringBuilder("select * from (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_INFLATION_RATE_SETUP_T WHERE ORG_ID='").Append(ILLHD.OrgId).Append("'  AND  TO_DATE('").Append(CurrentQuotationDate).Append("','DD-MM-YYYY') between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)   ORDER BY RATE)a) Pivot( sum(RATE) for RATE_ID in (1 Rate1,2 Rate2,3 Rate3))");
            DataTable dtbalInf = DB.ExecuteQuery(GlobalGrowthInflationGrowth.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(dtbalInf, "InflationRates"));

            // These service calls each return a finished table for the loaded header. The
            // month-wise inflation and top-up calls also take the quotation date read from the
            // basic-details query.
            DataTable dt29 = _Illustration.GetIllustrationTopUpData(ILLHD);
            ReportDataSources.Add(ReportHelper.GetDataSet(dt29, "Illustration_TopUp"));

            DataTable tbl27 = _Illustration.GetSavedRidersWithDesc(ILLHD);
            ReportDataSources.Add(ReportHelper.GetDataSet(tbl27, "Illustration_Riders"));

            DataTable age = _Illustration.GetIllustrationDetailMonthWise(ILLHD, false);

            ReportDataSources.Add(ReportHelper.GetDataSet(age, "Illustration_IllustrationDetails"));

            DataTable amt = _Illustration.GetIllustrationInflationDataMonthWise(ILLHD, CurrentQuotationDate);
            ReportDataSources.Add(ReportHelper.GetDataSet(amt, "Illustration_InflationData"));

            DataTable toptop = _Illustration.GetIllustrationTopUpDataMonthWise(ILLHD, CurrentQuotationDate);

            ReportDataSources.Add(ReportHelper.GetDataSet(toptop, "Illustration_InflationTopUpData"));

            DataTable dt51 = _Illustration.GetIllustrationSelectedFunds(ILLHD);
            ReportDataSources.Add(ReportHelper.GetDataSet(dt51, "IllustrationFunds"));

            DataTable dt28 = _Illustration.GetSavedFAP(ILLHD);
            ReportDataSources.Add(ReportHelper.GetDataSet(dt28, "Illustration_SelectedTopUp"));
            
            // Allocation percentages for policy terms 1 to 5 are pivoted into Rate1 to Rate5. Each
            // distinct Notes value gives its own row, and a term with no rate leaves its column
            // null.
            StringBuilder alloc = new StringBuilder("SELECT * FROM (SELECT POLICY_TERM,Rate,b.ALLOCATION_NOTES Notes FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b where a.POLICY_TERM IN (1,2,3,4,5) AND a.RATE_TYPE_ID =").Append(ProjectGlobalValues.RATE_TYPE_ALLOCATION_PERCENTAGE).Append(" AND a.BENEFIT_CODE =").Append(ILLHD.BasicBenefitCode).Append(" AND a.SUB_PRODUCT_CODE ='").Append(ILLHD.SubProductCode).Append("' AND a.MAIN_PRODUCT_CODE ='").Append(ILLHD.MainProductCode).Append("' AND a.org_id='").Append(ILLHD.OrgId).Append("' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ORDER BY a.POLICY_TERM ) Pivot( sum(RATE) for POLICY_TERM in (1 Rate1,2 Rate2,3 Rate3,4 Rate4,5 Rate5))");
            DataTable dts = DB.ExecuteQuery(alloc.ToString());

            ReportDataSources.Add(ReportHelper.GetDataSet(dts, "AllocationDetails"));

            // Unlike the allocation query, bonus rates are kept as one row per policy term, with
            // the term renamed YEAR.
            StringBuilder bonus_sp = new StringBuilder("SELECT POLICY_TERM as YEAR,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
            bonus_sp.Append(" WHERE a.RATE_TYPE_ID =").Append(ProjectGlobalValues.RATE_TYPE_BONUS_ALLOCATION).Append(" AND a.BENEFIT_CODE =").Append(ILLHD.BasicBenefitCode).Append(" AND a.SUB_PRODUCT_CODE ='").Append(ILLHD.SubProductCode).Append("' ");
            bonus_sp.Append(" AND a.MAIN_PRODUCT_CODE ='").Append(ILLHD.MainProductCode).Append("' AND a.org_id='").Append(ILLHD.OrgId).Append("' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE ");
            bonus_sp.Append(" AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
            DataTable dtbonusss = DB.ExecuteQuery(bonus_sp.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(dtbonusss, "Bonus"));

            // The three rate types are pivoted into one row with the columns AdminCharges, IMC and
            // IAC. A missing rate type leaves its column null.
            StringBuilder fca_sp = new StringBuilder(" SELECT * FROM (SELECT RATE_TYPE_ID,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T WHERE ORG_ID ='").Append(ILLHD.OrgId).Append("' AND SUB_PRODUCT_CODE ='").Append(ILLHD.SubProductCode).Append("' AND MAIN_PRODUCT_CODE ='").Append(ILLHD.MainProductCode).Append("' AND BENEFIT_CODE =").Append(ILLHD.BasicBenefitCode).Append(" AND RATE_TYPE_ID IN (20,21,22)) Pivot( sum(RATE) for RATE_TYPE_ID in (21 AdminCharges,22 IMC, 20 IAC))");
            DataTable dt32 = DB.ExecuteQuery(fca_sp.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(dt32, "Charges"));


            // Lists every active fund set up for the sub-product, whether or not it was chosen.
            // Risk profile codes H, M and L become words, and any other code becomes '-'.
            StringBuilder funstable = new StringBuilder("SELECT nob3.description, c.FUND_DESC,CASE WHEN c.RISK_PROFILE ='H' THEN 'High' WHEN c.RISK_PROFILE ='M' THEN 'Medium' WHEN c.RISK_PROFILE ='L' THEN 'Low'  ELSE '-' END AS RiskProfile,");
            funstable.Append(" FUND_TYPE,TO_CHAR(c.LAUNCH_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') LDate FROM GLAS_SUB_PRODUCT_FUND_T a  INNER JOIN FUND_SETUP_T c ON (c.ORG_ID = a.ORG_ID AND c.FUND_CODE = a.FUND_CODE)");
            funstable.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
            funstable.Append(" and e.SETUP_NAME='FUND TYPE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = 13 AND nob3.ABBREVIATION = c.FUND_TYPE)");
            funstable.Append(" WHERE a.ORG_ID = '").Append(ILLHD.OrgId).Append("' AND c.active = 'Y' AND a.MAIN_PRODUCT_CODE = '").Append(ILLHD.MainProductCode).Append("' AND a.SUB_PRODUCT_CODE = '").Append(ILLHD.SubProductCode).Append("'");


            DataTable dt_out = DB.ExecuteQuery(funstable.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(dt_out, "Funds"));

            // Builds a document model from the illustration header so the allocation service can
            // run before any policy document exists. Each Convert.ToInt32 throws on a non-numeric
            // code.
            var allocationDocModel = new DocumentHeaderModelILAS()
            {
                OrgId = Convert.ToInt32(ILLHD.OrgId),
                MainProductCode = Convert.ToInt32(MainProductCode),
                BranchId = Convert.ToInt32(ILLHD.BranchId),
                ApplicationId = ApplicationId,
                DocNo = DocNo,
                IssueCount = IssueCount,
                SubProductCode = Convert.ToInt32(SubProductCode),
                BenefitCode = key
            };
            int policyYear = 0;
            // Keeps MembershipTerm from the last basic-details row. NVL in that query makes it 0
            // rather than null, and with no row policyYear stays 0.
            foreach (DataRow row in dt.Rows)
            {
                if (row["MembershipTerm"] != DBNull.Value)
                    policyYear = Convert.ToInt32(row["MembershipTerm"]);
            }
            // Looked up again from the allocation model, which carries BenefitCode = key, and
            // stored with policyYear for the allocation calls.
            int basicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(allocationDocModel, null).BENEFIT_CODE;
            var allocationModel = new AllocationProcessDataModel() { BasicBenefitCode = basicBenefitCode, PolicyYear = policyYear };
            allocationDocModel.IssueDate = ILLHD.IllustrationEntryDate;
            allocationDocModel.CreationDate = ILLHD.IllustrationEntryDate;
            allocationDocModel.CommDate = ILLHD.IllustrationEntryDate;
            // Falls back to the header's creation date when the entry date is null or empty, so
            // the issue, creation and commencement dates stay equal.
            if (string.IsNullOrEmpty(ILLHD.IllustrationEntryDate))
            {
                allocationDocModel.IssueDate = ILLHD.CreationDate;
                allocationDocModel.CreationDate = ILLHD.CreationDate;
                allocationDocModel.CommDate = ILLHD.CreationDate;
            }
            double allocationPercentage = DocAllocation_Service.GetAllocationPercentage(allocationDocModel, allocationModel, null);
            // Scaled to a percentage for display, so a spread of 0.05 is passed as 5.
            double offerSpread = DocAllocation_Service.GetOfferSpread(allocationDocModel, null) * 100d;
            double adminIndexation = DocAllocation_Service.GetAdminIndexation(allocationDocModel, allocationModel, null);
            // Must be set before GetAdminCharges, which receives the same allocationModel.
            allocationModel.AdminIndexation = adminIndexation;
            double adminCharges = DocAllocation_Service.GetAdminCharges(allocationDocModel, allocationModel, null);

            // Numbers the illustration's chosen funds with ROWNUM, and the outer filter keeps only
            // serial 1. The next four queries repeat this for serials 2 to 5, so each
            // Illustration_FundN dataset has at most one row. There is no ORDER BY, so the order
            // in which rows come back decides which fund gets which serial.
            StringBuilder fund1 = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
            fund1.Append(" f.FUND_DESC FundName, ").Append(DBSyntax.NVL).Append("(to_char(f.LAUNCH_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("'), '-') LAUNCHDATE, nob3.description FundCategory ");
            fund1.Append(" FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
            fund1.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
            fund1.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '").Append(ProjectGlobalValues.ILASAppId).Append("' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
            fund1.Append("  ").Append(ILLHD.GetWhereCondWithAlias("a")).Append(" ) WHERE SerialNo = 1");
            DataTable dt33 = DB.ExecuteQuery(fund1.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(dt33, "Illustration_Fund1"));

            // Same as the fund 1 query with serial 2; an illustration with fewer than two funds
            // gives an empty table.
            StringBuilder fund2 = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
            fund2.Append(" f.FUND_DESC FundName, ").Append(DBSyntax.NVL).Append("(to_char(f.LAUNCH_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
            fund2.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM ");
            fund2.Append(" GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
            fund2.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '").Append(ProjectGlobalValues.ILASAppId).Append("' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
            fund2.Append("  ").Append(ILLHD.GetWhereCondWithAlias("a")).Append(" ) WHERE SerialNo = 2");
            DataTable d_fund2 = DB.ExecuteQuery(fund2.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(d_fund2, "Illustration_Fund2"));

            // Same query again, keeping only the fund numbered 3.
            StringBuilder fund3 = new StringBuilder(" SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
            fund3.Append(" f.FUND_DESC FundName, ").Append(DBSyntax.NVL).Append("(to_char(f.LAUNCH_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
            fund3.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
            fund3.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '").Append(ProjectGlobalValues.ILASAppId).Append("' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
            fund3.Append("  ").Append(ILLHD.GetWhereCondWithAlias("a")).Append(" ) WHERE SerialNo = 3");
            DataTable d_fund3 = DB.ExecuteQuery(fund3.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(d_fund3, "Illustration_Fund3"));

            // Same query again, keeping only the fund numbered 4.
            StringBuilder fund4 = new StringBuilder(" SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
            fund4.Append(" f.FUND_DESC FundName, ").Append(DBSyntax.NVL).Append("(to_char(f.LAUNCH_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a ");
            fund4.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
            fund4.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '").Append(ProjectGlobalValues.ILASAppId).Append("' AND nob3.ABBREVIATION = f.FUND_TYPE) ");
            fund4.Append("  ").Append(ILLHD.GetWhereCondWithAlias("a")).Append(" ) WHERE SerialNo = 4");
            DataTable d_fund4 = DB.ExecuteQuery(fund4.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(d_fund4, "Illustration_Fund4"));

            // Same query again, keeping only the fund numbered 5; a sixth fund or later never
            // reaches the report.
            StringBuilder fund5 = new StringBuilder("SELECT * from (SELECT ROWNUM SerialNo, a.FUND_CODE, a.FUND_SHARE, CASE WHEN f.RISK_PROFILE = 'M' THEN 'Medium' WHEN f.RISK_PROFILE = 'L' THEN 'Low' WHEN f.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS riskprofile, ");
            fund5.Append(" f.FUND_DESC FundName, ").Append(DBSyntax.NVL).Append("(to_char(f.LAUNCH_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("'), '-') LAUNCHDATE, nob3.description FundCategory FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) ");
            fund5.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
            fund5.Append(" and e.SETUP_NAME='FUND TYPE') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '").Append(ProjectGlobalValues.ILASAppId).Append("' AND nob3.ABBREVIATION = f.FUND_TYPE) ").Append(ILLHD.GetWhereCondWithAlias("a")).Append(" ) WHERE SerialNo = 5");
            DataTable d_fund5 = DB.ExecuteQuery(fund5.ToString());
            ReportDataSources.Add(ReportHelper.GetDataSet(d_fund5, "Illustration_Fund5"));


            ReportModel = new RdlcReportModel();
            ReportModel.ReportPath = RDLCPath;
            var ParamList = new List<ReportParameter>();
            // Reads the first organisation row; an org id with no setup row makes Rows[0] throw
            // here.
            ParamList.Add(new ReportParameter("ImagePath", dtLogo.Rows[0]["ImageData"].ToString()));
            ParamList.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
            // The allocation, offer-spread and admin figures are passed as text through the
            // default double ToString, so their format follows the current culture.
            ParamList.Add(new ReportParameter("Tharawat", allocationPercentage.ToString()));
            ParamList.Add(new ReportParameter("Bid", offerSpread.ToString()));
            ParamList.Add(new ReportParameter("AdminCharges", adminCharges.ToString()));
            ParamList.Add(new ReportParameter("AdminIndexation", adminIndexation.ToString()));

            ReportModel.DataSources = ReportDataSources;
            ReportModel.ReportParameters = ParamList.ToArray();
            // Set to true for any non-empty TYPE in the form, whatever its value.
            ReportModel.RenderPDFOnly = string.IsNullOrEmpty(isPdfOnly) ? false : true;
        }
    }
}
