/*
 * Builds the data for a PSS policy schedule report that renders from an RDLC template with
 * Microsoft ReportViewer WebForms. PrepareModel resolves the policy document from the posted form
 * and loads its header row, which also supplies the payer code and the linked illustration. It
 * then runs a series of Oracle queries, one per report dataset, and keeps the resulting data
 * sources in a fixed order. Most queries keep only the latest posted endorsement of the document.
 * It finishes by filling the inherited ReportModel with the template path, the data sources, a
 * single "Bid" parameter and a PDF-only flag.
 */
using Microsoft.Reporting.WebForms;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using static FenleRex.WelneLix.CalvoVio.ProjectGlobalValues;
using static FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.NewBusinessDocumentStatus;

namespace FenleRex.WelneLix.Reports.PSS
{
    /// <summary>
    /// Report model for one RDLC template; all its work happens in PrepareModel, and its only
    /// output is the inherited ReportModel property.
    /// </summary>
    public class ReportForWebFormChildPSS : ReportDataModelForWebForm
    {
        /// <summary>
        /// Form must carry enough keys for DocHeaderUtilityILAS.GetDocObjForReport to identify a
        /// document, and RDLCPath is passed through unchanged as the template path. The method
        /// throws when the header row or the fund list is missing. Each dataset name passed to
        /// ReportHelper.GetDataSet is the name the template binds to, so renaming one breaks that
        /// report region.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            // Receives one data source per query below, in the order they run.
            List<ReportDataSource> source = new List<ReportDataSource>();
            LogHelper.WriteToLog("*******PSS Report******",false);
            
            LogHelper.WriteToLog(Form.ToString(),false);
            
            // This DocNo is logged before any ReferenceKey replacement, so the log shows the
            // form-derived document even when a reference key is supplied.
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjForReport(Form);
            LogHelper.WriteToLog(doc.DocNo,false);
            // A ReferenceKey in the form takes priority and replaces the document resolved from
            // the other form fields.
            if (Form["ReferenceKey"] != null)
            {
                doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Form["ReferenceKey"]);
            }
            // Stored on the document before GetDocQuery and the later where-parameter properties
            // read it.
            doc.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(doc,null).BENEFIT_CODE;
            

            // Scales the offer spread by 100, so a returned 0.05 becomes 5. This is the only value
            // sent to the template as a report parameter ("Bid").
            double OfferSpread = new DocAllocationService().GetOfferSpread(doc) * 100;
            // Kept as an int local because the rate, surrender, allocation and bonus queries
            // splice it into their SQL text.
            int BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(doc,null).BENEFIT_CODE;


            IllustrationHeaderDataModel iLLustration = IllustrationHeaderUtility.GetDocObj(Form["IllustrationRefNo"]);
            // Doubling each single quote lets these two form values sit inside quoted SQL literals
            // in the exclusion query further down. For example, O'B becomes O''B. A missing key
            // becomes an empty string.
            string EX_CODE = (Form["Ex_Code"] ?? string.Empty).Replace("'", "''");
            string SUB_PRODUCT_ID = (Form["SUB_PRODUCT_ID"] ?? string.Empty).Replace("'", "''");
            // Any non-empty TYPE switches the report to PDF-only rendering at the end.
            string TYPE = Form["TYPE"] ?? string.Empty;

            StringBuilder docSqlQuery = DocHeaderUtilityILAS.GetDocQuery(doc);

            // Only the first returned row is used. FillHeader must run before GetPayerCode and
            // GetIllustration, because both read the filled header.
            DataTable docResultTbl = DB.ExecuteQuery(docSqlQuery.ToString(),doc.GetWhereParams);
            string PrimaryClientType = "CL";
            string PayerType = "PY";
            if (docResultTbl.Rows.Count > 0)
            {
                DataRow row = docResultTbl.Rows[0];
                doc = DocHeaderUtilityILAS.FillHeader(row, doc);
                
                 doc.PayerCode = DocHeaderUtilityILAS.GetPayerCode(doc,null);
                iLLustration = doc.GetIllustration();
                // When no payer is recorded, the policyholder is treated as the payer: the payer
                // join then looks for the client code again, with entry type CL instead of PY.
                if (string.IsNullOrEmpty(doc.PayerCode)) {
                    PayerType = "CL";
                    doc.PayerCode = doc.ClientCode;
                }
            }
            else
            {
                // Stops before any dataset is built, so the caller gets no partial report.
                throw new Exception("Document Not Found");
            }


            // The CTE picks, for each org and record type, the highest endorsement number among
            // posted headers, where a null POSTING_TAG counts as 'N'. For example, with
            // endorsements 0, 1 and 2 where only 0 and 1 are posted, End_No is 1. Joining on
            // End_No then keeps just that endorsement.
            StringBuilder ExecuteQuery = new StringBuilder("WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b");
            ExecuteQuery.Append( " "+DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b")+ " AND "+DBSyntax.NVL+"(b.POSTING_TAG, 'N') = 'Y' GROUP BY b.org_id, b.record_type)");
            // DISTINCT is needed because the exclusion joins below can return one row per mapped
            // exclusion for the same policyholder.
            ExecuteQuery.Append( " SELECT DISTINCT a.UNDWT_OTHER_EXCULUSIONS AS OTHER_EXCULUSIONS,x.EX_DESC,a.MASTER_REF_NO as DOC_REFERENCE_NO,a.age1 age,TO_CHAR(a.issue_date, 'dd-mm-yyyy' )AS issue_date,");
            // Name parts are joined with single spaces, so a missing middle name leaves two spaces
            // between the first and last names.
            ExecuteQuery.Append( " TO_CHAR(a.COMM_DATE, 'dd-mm-yyyy' ) AS COMM_DATE,pers_info.CNIC_NO ,"+DBSyntax.NVL+"(clnt.first_name, '') || ' ' || "+DBSyntax.NVL+"(clnt.middle_name, '') || ' ' || "+DBSyntax.NVL+"(clnt.last_name,'') AS Name,");
            ExecuteQuery.Append( " TO_CHAR(pers_info.DOB, 'dd-mm-yyyy' ) AS DOB,CASE WHEN pers_info.GENDER='M' THEN 'Male' WHEN pers_info.GENDER='F' THEN 'Female' ELSE '-' END AS GENDER,");
            ExecuteQuery.Append( " g.description AS PLAN,pers_info_payer.CNIC_NO as CNIC_NO_ ," + DBSyntax.NVL + "(payr.first_name, '') || ' ' || " + DBSyntax.NVL + "(payr.middle_name, '') || ' ' || " + DBSyntax.NVL + "(payr.last_name,'') AS DataColumn4 ");
            ExecuteQuery.Append( " FROM IL_DOC_HEADER_T a INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
            // The two client joins differ only by entry type and code: CL for the policyholder,
            // and PayerType for the payer.
            ExecuteQuery.Append( " LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON ("+DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.ENTRY_TYPE = '"+PrimaryClientType+"' AND clnt.CLIENT_CODE = '"+doc.ClientCode+"')");
            ExecuteQuery.Append( " LEFT OUTER JOIN IL_DOC_CLIENT_T payr ON ("+ DocHeaderUtilityILAS.GetRelationWhere("payr", "a") + " AND payr.ENTRY_TYPE = '"+PayerType+"' AND payr.CLIENT_CODE = '"+doc.PayerCode+"')");
            // The exclusion map is matched on document type 'Q' while the header itself is
            // filtered to 'P'; every other key must match the header exactly, including
            // ENDORSEMENT_NO.
            ExecuteQuery.Append( " LEFT OUTER JOIN IL_DOC_EXCULUSION_MAP_T ex ON (ex.ORG_ID=a.ORG_ID and ex.BRANCH_ID=a.BRANCH_ID and ex.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and ex.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and ex.TAKAFUL_TYPE=a.TAKAFUL_TYPE and ex.DOCUMENT_TYPE = 'Q' and ex.RECORD_TYPE=a.RECORD_TYPE and ex.DOCUMENT_YEAR=a.DOCUMENT_YEAR and ex.ISSUE_COUNT=a.ISSUE_COUNT and ex.ENDORSEMENT_NO=a.ENDORSEMENT_NO and ex.APPLICATION_ID=a.APPLICATION_ID and ex.DOCUMENT_NO=a.DOCUMENT_NO  )");
            ExecuteQuery.Append( " LEFT OUTER JOIN TK_EXCLUSION_SETUP_T x ON (x.ORG_ID = ex.ORG_ID AND x.EX_CODE = ex.EX_CODE) LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON ("+DocHeaderUtilityILAS.GetRelationWhere("pers_info", "a") + " AND pers_info.CLIENT_CODE = '"+doc.ClientCode+"')");
            ExecuteQuery.Append( " LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info_payer ON (" + DocHeaderUtilityILAS.GetRelationWhere("pers_info_payer", "a") + " AND pers_info_payer.CLIENT_CODE = '" + doc.PayerCode + "')");
            // This inner join drops the row entirely if the sub-product has no setup record,
            // leaving PSSN empty.
            ExecuteQuery.Append( " INNER JOIN GLAS_SUB_PRODUCT_SETUP_T g ON (g.ORG_ID = a.org_id AND g.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE AND g.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE)");
            // The CTE and this outer filter are built from the same
            // GetWhereParamsWihoutEndorsement list, which is also the parameter list passed to
            // ExecuteQuery on the next line.
            ExecuteQuery.Append( " "+DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND a.DOCUMENT_TYPE = 'P' AND "+DBSyntax.NVL+"(a.POSTING_TAG,'N') = 'Y' ");
            

            DataTable NamedItems1 = DB.ExecuteQuery(ExecuteQuery.ToString(), doc.GetWhereParamsWihoutEndorsement);
            source.Add(ReportHelper.GetDataSet(NamedItems1, "PSSN"));

            // The riders query (BEN) reuses the same latest-posted-endorsement CTE.
            StringBuilder strSql = new StringBuilder("WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b "+DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b")+ " AND "+DBSyntax.NVL+"(b.POSTING_TAG,'N') = 'Y'");
            // For the benefit mapped as the basic plan ('B'), the plan description is shown in
            // place of the benefit description.
            strSql.Append( " GROUP BY b.org_id, b.record_type) SELECT "+DBSyntax.NVL+"(sp.description, '-') PLAN,CASE WHEN SPBM.MAPPING_TYPE = 'B' THEN "+DBSyntax.NVL+"(sp.description, '-') ELSE c.BENEFIT_DESC END PLAN_RIDER,");
            // FACE_VALUE depends on the benefit's calculation type: type 2 shows the monthly
            // amount, type 3 shows 0, and anything else, including null, shows the sum assured.
            strSql.Append( " CASE WHEN "+DBSyntax.NVL+"(C.CALCULATION_TYPE_IL, 0) = 2 THEN "+DBSyntax.NVL+"(r.MONTHLY_AMOUNT, 0) WHEN "+DBSyntax.NVL+"(C.CALCULATION_TYPE_IL, 0) = 3 THEN 0 ");
            strSql.Append( " ELSE "+DBSyntax.NVL+"(R.SUM_ASSURED,0) END FACE_VALUE,"+DBSyntax.NVL+"(r.CONTRIBUTION_MODAL, 0)  BASIC_CONTRIBUTION,");
            strSql.Append( " "+DBSyntax.NVL+"(r.LOADING_CONTRIBUTION_MODAL, 0) ADDITIONAL_CONTRIBUTION,"+DBSyntax.NVL+"(r.CONTRIBUTION_MODAL, 0) + "+DBSyntax.NVL+"(r.LOADING_CONTRIBUTION_MODAL, 0) GROSS_CONTRIBUTION,");
            // Rider expiry is the commencement date plus RIDER_TERM × 12 months; a 10-year term
            // adds 120 months.
            strSql.Append( " r.RIDER_TERM,TO_CHAR (a.COMM_DATE,'dd-mm-yyyy') AS COMM_DATE,TO_CHAR (ADD_MONTHS (a.comm_date,r.RIDER_TERM * 12),'dd-mm-yyyy') AS EXP,d.CONTRIBUTION_INDEX,d.SUM_COVERED_INDEX,a.POLICY_TERM,B.STATUS_DESC UNDWT_STATUS,");
            strSql.Append( " X.DECISION_DESC TERMS_OF_ACCEPTANCE,r.PAYMENT_TERM,"+DBSyntax.NVL+"(C.CALCULATION_TYPE_IL, 0) CALCULATION_TYPE,"+DBSyntax.NVL+"(r.MONTHLY_AMOUNT, 0) MONTHLY_AMOUNT,");
            strSql.Append( " CASE WHEN a.PAYMENT_MODE = 'A' THEN 'Annually' WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly' WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly' WHEN a.PAYMENT_MODE = 'Q' THEN 'Quaterly' ELSE '-' END AS PAYMENT_MODE,");
            strSql.Append( " CASE WHEN sp.PRODUCT_CATEGORY = 1 THEN 'Hajj' WHEN sp.PRODUCT_CATEGORY = 2 THEN 'Umrah' ELSE ' ' END AS ProductCategory,");
            // Correlated subquery that builds one comma-separated loading text per rider.
            // Rating-class loadings (RT) come first, then CTRY, OC and any other type. Non-RT
            // loadings print as a short prefix (RE, OE or FE), then the value, then '%o'.
            strSql.Append(" (SELECT LISTAGG (RATING_CLASS_DESC,', ') WITHIN GROUP (ORDER BY ORDER_BY_ON) RATING_CLASS_DESC FROM (SELECT DISTINCT CASE LOADING_TYPE WHEN 'RT' THEN 1 WHEN 'CTRY' THEN 2");
            strSql.Append(" WHEN 'OC' THEN 3 ELSE 4 END ORDER_BY_ON,CASE LOADING_TYPE WHEN 'RT' THEN RATING_CLASS_DESC ELSE CASE LOADING_TYPE WHEN 'CTRY' THEN 'RE' WHEN 'OC' THEN 'OE' ELSE 'FE' END || ' ' || loading.LOADING_VALUE || '%o' END RATING_CLASS_DESC");
            strSql.Append(" FROM TK_ILL_DOC_LOADING loading LEFT OUTER JOIN IL_RATING_CLASS_SETUP_T rt ON (rt.org_id = loading.org_id AND rt.RATING_CLASS_CODE = loading.LOADING_CODE) WHERE");
            strSql.Append(" ("+DocHeaderUtilityILAS.GetRelationWhere("loading", "a") + " and loading.BENEFIT_CODE = r.benefit_code ) )) LOADINGS FROM IL_DOC_HEADER_T a");
            strSql.Append( " INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN TK_ILL_DOC_RIDERS r ON ("+DocHeaderUtilityILAS.GetRelationWhere("r", "a") + ")");
            strSql.Append( " LEFT OUTER JOIN TK_ILLUSTRATIONHD_POS d ON a.ILLUSTRATION_REF_NO = d. DOC_REFERENCE_NO  LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.ORG_ID = d.ORG_ID AND sp.MAIN_PRODUCT_CODE = d.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = d.SUB_PRODUCT_CODE)");
            strSql.Append( " LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID) LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T b");
            strSql.Append( " ON (b.ORG_ID = a.ORG_ID AND b.STATUS_CODE = a.undwt_status) LEFT OUTER JOIN IL_DECISION_SETUP_T X ON (X.ORG_ID = a.ORG_ID AND X.DECISION_CODE = r.DECISION_CODE  ) LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T SPBM ON");
            strSql.Append( " (r.ORG_ID = SPBM.ORG_ID AND r.MAIN_PRODUCT_CODE = SPBM.MAIN_PRODUCT_CODE AND r.SUB_PRODUCT_CODE = SPBM.SUB_PRODUCT_CODE AND r.BENEFIT_CODE = SPBM.BENEFIT_CODE)");
            strSql.Append(" "+DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") + " AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + " (a.POSTING_TAG,'N') = 'Y' ");
            // Keeps riders whose decision is standard or sub-standard, or who have no decision yet
            // (null or 0). Rows follow the display order from the sub-product benefit map.
            strSql.Append(" AND a.ENDORSEMENT_NO = ET.End_No and ((r.DECISION_CODE in (" + ProjectGlobalValues.UNDWT_DECISION_STANDARD.ToString() + "," + ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD.ToString() + ")) or (" + DBSyntax.NVL + "(r.DECISION_CODE,0)=0)) ORDER BY SPBM.DISPLAY_ORDER");

            DataTable tblRiders = DB.ExecuteQuery(strSql.ToString(), doc.GetWhereParamsWihoutEndorsement);
            source.Add(ReportHelper.GetDataSet(tblRiders, "BEN"));

            // Beneficiaries (B) of the latest posted endorsement. The left join keeps one header
            // row even when no beneficiary exists.
            StringBuilder execuBene = new StringBuilder("WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b "+ DB .GetWhereFromParamWithAlias( doc.GetWhereParamsWihoutEndorsement, "b")+" AND "+DBSyntax.NVL+"(b.POSTING_TAG,'N') = 'Y'");
            execuBene.Append( " GROUP BY b.org_id, b.record_type) SELECT a.CONVERTED_POLICY_NO,a.DOC_REFERENCE_NO,a.DOCUMENT_NO,DESCRIPTION GUARDIAN_RELATION_CODE,b.GUARDIAN_CNIC_NO,b.PERCENTAGE,b.BENEFICIARY_NAME,b.CNIC_NO AS CNIC_NO_,b.GUARDIAN_NAME FROM IL_DOC_HEADER_T a");
            execuBene.Append( " INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN IL_DOC_BENEFICIARY_T b ON");
            execuBene.Append( " a.ORG_ID =b.ORG_ID AND a.BRANCH_ID =b.BRANCH_ID AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE =b.TAKAFUL_TYPE AND a.DOCUMENT_TYPE =b.DOCUMENT_TYPE ");
            execuBene.Append( " AND a.DOCUMENT_NO =b.DOCUMENT_NO AND a.RECORD_TYPE =b.RECORD_TYPE AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  AND a.ISSUE_COUNT =b.ISSUE_COUNT AND a.ENDORSEMENT_NO =b.ENDORSEMENT_NO ");
            // The inline view reads the RELATION parameter list for this org and application, so
            // each beneficiary's relation code is shown by its description through ABBREVIATION.
            execuBene.Append( " LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
            execuBene.Append( " and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + doc.OrgId.ToString() + "')  nob3 ON (nob3.ORG_ID = b.org_id  AND nob3.ABBREVIATION = b.RELATION_CODE)");
            execuBene.Append( " " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");
            DataTable NamedItems = DB.ExecuteQuery(execuBene.ToString(), doc.GetWhereParamsWihoutEndorsement);
            source.Add(ReportHelper.GetDataSet(NamedItems, "B"));
            // Plan summary (BENN) for the latest posted endorsement.
            StringBuilder execu = new StringBuilder("WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM "); 
            execu.Append( " IL_DOC_HEADER_T b "+DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b") + " AND "+DBSyntax.NVL+"(b.POSTING_TAG,'N') = 'Y'");
            // TOPUP_CHARGE is the top-up allocation minus 100; for example, an allocation of 95
            // gives -5, and a missing allocation gives -100.
            execu.Append( " GROUP BY b.org_id, b.record_type ) SELECT ("+DBSyntax.NVL+"(sp.topup_allocation,0) - 100) as TOPUP_CHARGE,"+DBSyntax.NVL+"(sp.description, '-') Plan,"+DBSyntax.NVL+"(a.COVER_MULTIPLE, 0)  DataColumn7,"+DBSyntax.NVL+"(a.POLICY_TERM,0) MembershipTerm,");
            execu.Append( " "+DBSyntax.NVL+"(a.PAYMENT_TERM,0) ContTerm,"+DBSyntax.NVL+"(a.SUM_COVERED, 0) SumCovered,"+DBSyntax.NVL+"(a.BASIC_CONTRIBUTION_MODAL, 0) AnnualContribution,TO_CHAR(a.COMM_DATE, 'dd-mm-yyyy' ) AS COMM_DATE,");
            // exp is the commencement date plus POLICY_TERM × 12 months, ANNIVERSARY is one year
            // after commencement, and MMD is the day before exp.
            execu.Append( " TO_CHAR(ADD_MONTHS(a.comm_date,a.POLICY_TERM *12), 'dd-mm-yyyy' ) AS exp,TO_CHAR(ADD_MONTHS(a.comm_date,12), 'dd-mm-yyyy' ) AS ANNIVERSARY,TO_CHAR(ADD_MONTHS(a.comm_date,POLICY_TERM *12) -1, 'dd-mm-yyyy' ) AS MMD");
            execu.Append( " FROM IL_DOC_HEADER_T a INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO) LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON");
            execu.Append( " (sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
            execu.Append( " " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y'");
            DataTable benefits = DB.ExecuteQuery(execu.ToString(), doc.GetWhereParamsWihoutEndorsement);
            source.Add(ReportHelper.GetDataSet(benefits, "BENN"));

            // Reads four rate types for the basic benefit and pivots them into one row with the
            // columns IAC, WAKAFEE, AdminCharges and IMC. Every row of a type is summed into its
            // column, and a type with no row yields a null column.
            StringBuilder Rates = new StringBuilder("SELECT * FROM ( SELECT RATE_TYPE_ID,RATE FROM ILAS_SUB_PROD_RATES_SETUP_T WHERE ORG_ID = '" + doc.OrgId.ToString() + "' AND SUB_PRODUCT_CODE = '" + doc.SubProductCode.ToString() + "'");
            Rates.Append(" AND MAIN_PRODUCT_CODE = '" + doc.MainProductCode.ToString() + "' AND BENEFIT_CODE = " + BasicBenefitCode.ToString() + " AND RATE_TYPE_ID IN ( " + ProjectGlobalValues.RATE_TYPE_IMC_PIF.ToString() + ",");
            Rates.Append("  "+ProjectGlobalValues.RATE_TYPE_ADMIN_INDEXATION.ToString()+","+ ProjectGlobalValues.RATE_TYPE_YEAR_WISE_ALLOTMENT_WAKALA.ToString() + "," + ProjectGlobalValues.RATE_TYPE_POLICY_FEE_ADMIN.ToString());
            Rates.Append( " )) Pivot( sum(RATE) FOR RATE_TYPE_ID IN (" + ProjectGlobalValues.RATE_TYPE_ADMIN_INDEXATION.ToString() + " IAC," + ProjectGlobalValues.RATE_TYPE_YEAR_WISE_ALLOTMENT_WAKALA.ToString() + " WAKAFEE,");
            Rates.Append(" " + ProjectGlobalValues.RATE_TYPE_POLICY_FEE_ADMIN.ToString() + " AdminCharges,"+ProjectGlobalValues.RATE_TYPE_IMC_PIF.ToString() + " IMC))");

            // Run without bind parameters, because every key is already written into the SQL text.
            DataTable Manda = DB.ExecuteQuery(Rates.ToString());
            source.Add(ReportHelper.GetDataSet(Manda, "MANDATORY"));
            // Produces a single comma-separated string of fund descriptions, each wrapped in
            // single quotes, sorted by description.
            StringBuilder FundQryy = new StringBuilder( "select listagg(''''||f.FUND_DESC||'''',',')  WITHIN GROUP (ORDER BY f.FUND_DESC)  funds_list FROM GLAS_SUB_PRODUCT_FUND_T b LEFT OUTER JOIN FUND_SETUP_T f");
            FundQryy.Append( " ON (f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE) WHERE b.ORG_ID = '" + doc.OrgId.ToString() + "' AND b.SUB_PRODUCT_CODE = '" + doc.SubProductCode.ToString() + "'");
            FundQryy.Append( " AND b.MAIN_PRODUCT_CODE = '" + doc.MainProductCode.ToString() + "'");

            DataTable tbclFundsqury = DB.ExecuteQuery(FundQryy.ToString());
            string FundQuery = "FN";
            if (tbclFundsqury.Rows.Count > 0)
            {
                FundQuery = tbclFundsqury.Rows[0][0].ToString();
            }
            else
            {
                throw new Exception("FUNDS Not Found");
            }

            // Per-fund split for the illustration (FUNDS): the sub-product's fund share, labelled
            // TOPUP_ALLOCATION, alongside the illustration's chosen share.
            StringBuilder FundQuery2 = new StringBuilder("SELECT  b.FUND_SHARE TOPUP_ALLOCATION,f.FUND_DESC FundDesc,a.FUND_SHARE FundDistribution,f.OTHER_LANG_DESC  FROM GLAS_SUB_PRODUCT_FUND_T b LEFT OUTER JOIN TK_ILL_POS_FUNDS a ");
            // The illustration's where clause is moved into the ON clause by swapping "where" for
            // "and"; Replace is case-sensitive, so only a lowercase "where" is changed.
            FundQuery2.Append( " ON (b.org_id = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE and a.fund_code=b.fund_code  " + iLLustration.GetWhereCondWithAlias("a").Replace("where","and") + ")");
            // Filtering on a non-zero FUND_SHARE drops funds that the illustration did not select,
            // even though the join is a left join.
            FundQuery2.Append( " LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE) where "+DBSyntax.NVL+"(a.FUND_SHARE,0) <> 0 and  b.ORG_ID ='" + doc.OrgId.ToString() + "' AND b.SUB_PRODUCT_CODE = '" + doc.SubProductCode.ToString() + "'");
            FundQuery2.Append( " AND b.MAIN_PRODUCT_CODE = '" + doc.MainProductCode.ToString() + "'");

            DataTable Fund = DB.ExecuteQuery(FundQuery2.ToString());
            source.Add(ReportHelper.GetDataSet(Fund, "FUNDS"));

            // Fund switch charges come from the sub-product setup; Fund_Change_Tag comes from the
            // latest posted header.
            StringBuilder FundSwitchQry = new StringBuilder(" WITH Endorsement_TABLE AS (SELECT  b.org_id, max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM  IL_DOC_HEADER_T b "+ DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b")+ " AND "+DBSyntax.NVL+"(b.POSTING_TAG,'N') = 'Y'");
            FundSwitchQry.Append( " GROUP BY b.org_id, b.record_type ) SELECT b.Fund_Switch_Charges,a.Fund_Change_Tag FROM IL_DOC_HEADER_T a ");
            FundSwitchQry.Append( " INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.End_No = a.ENDORSEMENT_NO)");
            FundSwitchQry.Append( " LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T b ON (a.org_id = b.org_id AND a.main_product_code = b.main_product_code AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE)");
            FundSwitchQry.Append( " " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "a") + " AND a.ENDORSEMENT_NO = ET.End_No AND a.DOCUMENT_TYPE = 'P' AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') = 'Y' ");
            DataTable FundSwitch = DB.ExecuteQuery(FundSwitchQry.ToString(), doc.GetWhereParamsWihoutEndorsement);
            source.Add(ReportHelper.GetDataSet(FundSwitch, "FundSwitch"));

            // Builds one text line such as "1st Year:5%, 2nd Year: 4%" from rate × 100, ordered by
            // POLICY_TERM. Every term above 3 uses the "th" suffix.
            StringBuilder Surrendercharge = new StringBuilder(" SELECT  LISTAGG(Policy_term || CASE  WHEN Policy_term = 1 THEN  'st Year:' WHEN Policy_term = 2 THEN 'nd Year: '  WHEN Policy_term = 3 THEN 'rd Year: ' ");
            Surrendercharge.Append( " ELSE 'th Year: ' END || rate * 100 || '%' ,', ') WITHIN GROUP (ORDER BY POLICY_TERM) AS Surrender  FROM  ILAS_SUB_PROD_RATES_SETUP_T  WHERE ");
            // The benefit code is compared here as a quoted string, while the other rate queries
            // compare it as a bare number.
            Surrendercharge.Append( " ORG_ID = '" + doc.OrgId.ToString() + "' AND MAIN_PRODUCT_CODE = '" + doc.MainProductCode.ToString() + "' AND SUB_PRODUCT_CODE = '" + doc.SubProductCode.ToString() + "'   AND BENEFIT_CODE = '" + BasicBenefitCode.ToString() + "'   AND RATE_TYPE_ID = 16 ");
            DataTable strSurrenderCharge = DB.ExecuteQuery(Surrendercharge.ToString());
            source.Add(ReportHelper.GetDataSet(strSurrenderCharge ,"SurrenderCharge"));

            // Riders are read from the illustration (Riders), not from the policy document, and
            // are keyed by the illustration's where parameters.
            StringBuilder strsqlRider = new StringBuilder("SELECT "+DBSyntax.NVL+"(sp.description, '-') Plan,"+DBSyntax.NVL+"(b.BENEFIT_DESC,'-') BENEFIT_CODE,"+DBSyntax.NVL+"(a.RIDER_TERM,0) RIDER_TERM,");
            strsqlRider.Append( " CASE WHEN c.PAYMENT_MODE = 'A' THEN 'Annually' WHEN c.PAYMENT_MODE  = 'H' THEN 'Half Yearly' WHEN c.PAYMENT_MODE = 'Q' THEN 'Quarterly' WHEN c.PAYMENT_MODE  = 'M' THEN 'Monthly' ELSE '-' END AS ModeOfPayment,");
            strsqlRider.Append( " X.DECISION_DESC,"+DBSyntax.NVL+"(a.PAYMENT_TERM,0) PAYMENT_TERM,"+DBSyntax.NVL+"(c.POLICY_TERM, 0) MembershipTerm,"+DBSyntax.NVL+"(c.PAYMENT_TERM, 0) ContTerm,");
            strsqlRider.Append( " "+DBSyntax.NVL+"(a.SUM_ASSURED,0)  FACE_VALUE,"+DBSyntax.NVL+"(b.CALCULATION_TYPE_IL,0) CALCULATION_TYPE,"+DBSyntax.NVL+"(a.MONTHLY_AMOUNT,0) MONTHLY_AMOUNT,");
            // SUM_COVERED and Contribution_Modal are formatted as text with thousands separators;
            // for example, 1500000 becomes '1,500,000'.
            strsqlRider.Append( " "+DBSyntax.NVL+"(TRIM (TO_CHAR (TO_NUMBER (c.SUM_COVERED), '999,999,999,999,999')),0) SUM_COVERED,"+DBSyntax.NVL+"(a.MODE_CONTRIBUTION,0) MODE_CONTRIBUTION,"+DBSyntax.NVL+"(a.MODE_LOADING_CONTRIBUTION,0) MODE_LOADING_CONTRIBUTION,");
            strsqlRider.Append( " "+DBSyntax.NVL+"(a.MODE_CONTRIBUTION,0) + "+DBSyntax.NVL+"(a.MODE_LOADING_CONTRIBUTION,0) CONTRIBUTION,"+DBSyntax.NVL+"(TRIM(TO_CHAR(to_number(c.BASIC_CONTRIBUTION_MODAL), '999,999,999,999,999')),0) Contribution_Modal,");
            strsqlRider.Append( " "+DBSyntax.NVL+"(c.BASIC_CONTRIBUTION,0) ANNUAL_CONTRIBUTION FROM TK_ILLUSTRATIONHD_POS c LEFT JOIN TK_ILL_POS_RIDERS a ON (c.ORG_ID =  a.ORG_ID  AND c.BRANCH_ID = a.BRANCH_ID AND c.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND c.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
            strsqlRider.Append( " AND c.DOCUMENT_NO = a.DOCUMENT_NO AND c.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND c.APPLICATION_ID = a.APPLICATION_ID AND c.ISSUE_COUNT = a.ISSUE_COUNT) LEFT JOIN GLAS_BENEFIT_SETUP_T b ON");
            strsqlRider.Append( " (a.ORG_ID = b.ORG_ID AND a.BENEFIT_CODE = b.BENEFIT_CODE AND a.APPLICATION_ID = b.APPLICATION_ID) LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.ORG_ID = c.ORG_ID AND sp.MAIN_PRODUCT_CODE = c.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = c.SUB_PRODUCT_CODE)");
            strsqlRider.Append( " LEFT JOIN IL_DECISION_SETUP_T X ON (X.ORG_ID = a.ORG_ID AND X.DECISION_CODE = a.DECISION_CODE)");
            // Uses the same decision filter as BEN. Because a missing rider has a null decision,
            // an illustration without riders still returns one row with null rider columns.
            strsqlRider.Append( " " + DB.GetWhereFromParamWithAlias(iLLustration.GetWhereParams, "c") + " and ((a.DECISION_CODE in (" + ProjectGlobalValues.UNDWT_DECISION_STANDARD.ToString() + "," + ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD.ToString() + ")) or (" + DBSyntax.NVL + "(a.DECISION_CODE,0)=0)) ORDER BY b.BENEFIT_DESC");
            DataTable Riders = DB.ExecuteQuery(strsqlRider.ToString(), iLLustration.GetWhereParams);
            source.Add(ReportHelper.GetDataSet(Riders, "Riders"));

            // Allocation percentages (ALLOCATIONS) for policy years 1 to 5 only, pivoted into
            // Rate1 to Rate5 with the sub-product's allocation notes. A missing year leaves its
            // column null.
            StringBuilder strSql6 = new StringBuilder("SELECT * FROM (SELECT POLICY_TERM,Rate,b.ALLOCATION_NOTES Notes FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
            strSql6.Append( " where a.POLICY_TERM IN (1,2,3,4,5) AND a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_ALLOCATION_PERCENTAGE.ToString() + " AND ");
            strSql6.Append( " a.BENEFIT_CODE =" + BasicBenefitCode.ToString() + " AND a.SUB_PRODUCT_CODE ='" + doc.SubProductCode.ToString() + "' AND a.MAIN_PRODUCT_CODE ='" + doc.MainProductCode.ToString() + "' ");
            strSql6.Append( " AND a.org_id='" + doc.OrgId.ToString() + "' AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ");
            strSql6.Append( " ORDER BY a.POLICY_TERM ) Pivot( sum(RATE) for POLICY_TERM in (1 Rate1,2 Rate2,3 Rate3,4 Rate4,5 Rate5))");
            DataTable Alloc = DB.ExecuteQuery(strSql6.ToString());
            source.Add(ReportHelper.GetDataSet(Alloc, "ALLOCATIONS"));

            // Exclusion rows (A) for the Ex_Code and SUB_PRODUCT_ID taken from the form. The
            // header is joined to the map only by org, so those two form values decide which
            // exclusion rows appear. Plan carries the header's other underwriting exclusions text
            // on every row.
            StringBuilder ExclSel2Query = new StringBuilder("WITH Endorsement_TABLE AS (SELECT b.org_id,max(b.ENDORSEMENT_NO) AS End_No,b.record_type FROM IL_DOC_HEADER_T b " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "b") + " AND " + DBSyntax.NVL + "(b.POSTING_TAG,'N') = 'Y' GROUP BY b.org_id, b.record_type) SELECT  c.UNDWT_OTHER_EXCULUSIONS Plan,b.ORG_ID,a.SUB_PRODUCT_ID,a.EX_CODE,a.DEFAULT_TAG,b.EX_DESC Face FROM il_doc_header_t c INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = c.ORG_ID AND ET.RECORD_TYPE = c.RECORD_TYPE AND ET.End_No = c.ENDORSEMENT_NO) INNER JOIN TK_SUB_PRODUCT_EXCLUSION_MAP_T a  ON (c.ORG_ID=a.org_id)");
            ExclSel2Query.Append( " INNER JOIN TK_EXCLUSION_SETUP_T b  ON (b.ORG_ID=a.org_id AND a.ex_code = b.ex_code) " + DB.GetWhereFromParamWithAlias(doc.GetWhereParamsWihoutEndorsement, "c") + " AND c.DOCUMENT_TYPE = 'P' AND a.ORG_ID = '" + doc.OrgId.ToString() + "' AND a.ex_code = '"+EX_CODE+"' AND a.org_id = '" + doc.OrgId.ToString() + "'");
            ExclSel2Query.Append( " AND a.SUB_PRODUCT_ID = '"+SUB_PRODUCT_ID+"' AND " + DBSyntax.NVL + "(c.POSTING_TAG,'N') = 'Y'  ORDER BY a.EX_CODE");
            DataTable CheckTrue = DB.ExecuteQuery(ExclSel2Query.ToString(), doc.GetWhereParamsWihoutEndorsement);
            source.Add(ReportHelper.GetDataSet(CheckTrue, "A"));

            // Bonus allocation rates (Bonus) per policy year, each with its minimum residual
            // value, for the basic benefit.
            StringBuilder strSql7 = new StringBuilder("SELECT POLICY_TERM as YEAR,RATE,MIN_RESIDUAL_VALUE FROM ILAS_SUB_PROD_RATES_SETUP_T a,GLAS_SUB_PRODUCT_SETUP_T b");
            strSql7.Append( " WHERE a.RATE_TYPE_ID =" + ProjectGlobalValues.RATE_TYPE_BONUS_ALLOCATION.ToString() + " AND a.BENEFIT_CODE =" + BasicBenefitCode.ToString() + " ");
            strSql7.Append( " AND a.SUB_PRODUCT_CODE ='" + doc.SubProductCode.ToString() + "' AND a.MAIN_PRODUCT_CODE ='" + doc.MainProductCode.ToString() + "' AND a.org_id='" + doc.OrgId.ToString() + "' ");
            strSql7.Append( " AND b.ORG_ID = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
            DataTable table4 = DB.ExecuteQuery(strSql7.ToString());
            source.Add(ReportHelper.GetDataSet(table4, "Bonus"));


            // Replaces any earlier model. The data sources keep the order in which the queries
            // above ran.
            ReportModel = new RdlcReportModel
            {
                ReportPath = RDLCPath
            };
            List<ReportParameter> parameters = new List<ReportParameter>();

            // OfferSpread.ToString() uses the current culture, so the decimal separator follows
            // the server's culture settings.
            parameters.Add(new ReportParameter("Bid", OfferSpread.ToString()));
            ReportModel.DataSources = source;
            ReportModel.ReportParameters = parameters.ToArray();
            // Any non-empty TYPE value from the form sets PDF-only rendering.
            ReportModel.RenderPDFOnly = !string.IsNullOrEmpty(TYPE);
        }
    }
}
