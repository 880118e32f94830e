/*
 * Builds the data sources and parameters for an RDLC need-analysis report from a posted form. It
 * resolves the document from the form, or from a reference key, reads the document's header row
 * and settles which client code the client-specific queries use. It then runs a series of SQL
 * queries and adds each result under a fixed data source name. Each query is tied to
 * IL_DOC_HEADER_T as alias a and filtered by the document's where parameters. The organization row
 * supplies the logo image parameter, and everything ends up in the inherited ReportModel property.
 * DocObj must be filled and PayerCode settled before any client-specific query is built, because
 * those queries embed PayerCode as a literal.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;
namespace FenleRex.WelneLix.Reports.NeedAnalysis
{
    /// <summary>
    /// Overrides only PrepareModel, and its one output is the ReportModel assignment at the end of
    /// that method.
    /// </summary>
    public class ReportForWebFormChildNeedAnalysis : ReportDataModelForWebForm
    {
        /// <summary>
        /// Form supplies TYPE, ReferenceKey and whatever the header utility reads, and RDLCPath
        /// passes unchanged into ReportPath. When no header row matches, the method throws before
        /// any data source is built.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            // Twelve data sources are added in order. ReportViewer matches each one to the RDLC
            // dataset that has the same name, such as "Basic" or "EXIS".
            List<ReportDataSource> DataSources = new List<ReportDataSource>();

            // The form-derived object is built first, and a ReferenceKey in the form replaces it
            // completely.
            DocumentHeaderModelILAS DocObj = DocHeaderUtilityILAS.GetDocObjForReport(Form);
            if (Form["ReferenceKey"] != null)
                DocObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Form["ReferenceKey"]);
            // The header query runs with DocObj.GetWhereParams bound. The same parameter set is
            // passed to every later query whose text embeds the WHERE fragment built from it.
            StringBuilder headersql = DocHeaderUtilityILAS.GetDocQuery(DocObj); // Data for Client
            DataTable HeaderDataTable = DB.ExecuteQuery(headersql.ToString(), DocObj.GetWhereParams);
            // TYPE is used only for RenderPDFOnly at the end, and a missing value becomes an empty
            // string.
            string REPORT_TYPE = Form["TYPE"] ?? string.Empty;

            // Only the first header row is used, even when the query returns more than one.
            if (HeaderDataTable.Rows.Count > 0)
            {
                DataRow row = HeaderDataTable.Rows[0];
                // FillHeader copies the row into DocObj, and GetPayerCode is then given that
                // filled object.
                DocObj = DocHeaderUtilityILAS.FillHeader(row, DocObj);
                DocObj.PayerCode = DocHeaderUtilityILAS.GetPayerCode(DocObj);
                DocObj.GetIllustration();
                // The client code is the fallback payer. For example, when PayerCode comes back
                // null or empty and ClientCode is C1, every client query below filters on C1.
                if (string.IsNullOrEmpty(DocObj.PayerCode))
                {
                    DocObj.PayerCode = DocObj.ClientCode;
                }
            }
            else
            {

                // When no header row is found, the method stops here, so no query below runs and
                // ReportModel is not set.
                throw new Exception("Document Not Found");
            }

            // Single quotes are doubled because the code is placed inside quoted SQL literals, so
            // O'Neil becomes O''Neil. A null payer code is turned into an empty string before
            // Replace is called.
            string PayerCodeValue = (DocObj.PayerCode ?? string.Empty).Replace("'", "''");

            // Data for Basic Details of Client
            StringBuilder ClientDataQuery = new StringBuilder(" SELECT a.Master_ref_No AS Application_No,b.FIRST_NAME  ||' '||b.MIDDLE_NAME||' '||b.LAST_NAME AS NAME,B.NO_OF_DEPENDENTS DataColumn15,");
            // Each CASE turns a one-letter code into a label, and any other value, including null,
            // shows as '-'.
            ClientDataQuery.Append(" CASE WHEN b.MARITAL_STATUS='S' THEN 'Single' WHEN b.MARITAL_STATUS='M' THEN 'Married' WHEN b.MARITAL_STATUS='D' THEN 'Divorce' ELSE '-' END AS MARTIAL_STATUS,CASE WHEN E.STATE_OF_HEALTH='E' THEN 'Excellent' WHEN E.STATE_OF_HEALTH='P' THEN 'Poor' WHEN E.STATE_OF_HEALTH='G' THEN 'Good' WHEN E.STATE_OF_HEALTH='V' THEN 'Very Good' ELSE '-' END AS STATUS_OF_HEALTH, ");
            ClientDataQuery.Append(" d.MOBILE_PHONE,d.EMAIL,TO_CHAR(b.DOB, 'dd-mm-yyyy' )AS DOB,b.SMOKING_STATUS,CASE WHEN B.GENDER='M' THEN 'Male' WHEN B.GENDER='F' THEN 'Female' ELSE '-' END AS GENDER, B.CNIC_NO AS CNIC,TO_CHAR(B.CNIC_ISSUE_DATE, 'dd-mm-yyyy' )AS ISSUEDATE , TO_CHAR(B.CNIC_EXPIRY_DATE, 'dd-mm-yyyy' )AS EXP,B.AGE,");
            ClientDataQuery.Append(" CASE WHEN E.STATE_OF_HEALTH='E' THEN 'Excellent' WHEN E.STATE_OF_HEALTH='P' THEN 'Poor' WHEN E.STATE_OF_HEALTH='G' THEN 'Good' WHEN E.STATE_OF_HEALTH='V' THEN 'Very Good' ELSE '-' END AS STATUS_OF_HEALTH,");
            ClientDataQuery.Append(" D.HOME_PHONE as ADDRESS_DESCRIPTION FROM IL_DOC_HEADER_T a ");
            // Each joined table is linked to the header through GetRelationWhere and narrowed to
            // the payer's CLIENT_CODE. Left joins keep the header row even when the client has no
            // row in that table.
            ClientDataQuery.Append(" left JOIN IL_DOC_CLIENT_PERS_INFO_T b ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b")).Append(" AND b.CLIENT_CODE='").Append(PayerCodeValue).Append("' )");

            ClientDataQuery.Append(" left JOIN IL_DOC_ADDRESS_T c ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "c")).Append(" AND c.CLIENT_CODE='").Append(PayerCodeValue).Append("' ) ");
            ClientDataQuery.Append(" left JOIN  IL_DOC_CONTACT_T D ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "d")).Append(" AND D.CLIENT_CODE='").Append(PayerCodeValue).Append("' ) ");

            ClientDataQuery.Append(" left JOIN IL_DOC_CLIENT_FAM_HIST_T E ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "e")).Append(" AND E.CLIENT_CODE='").Append(PayerCodeValue).Append("') ");
            // GetWhereFromParamWithAlias builds the WHERE clause on alias a. Its placeholders are
            // bound by the same GetWhereParams passed to ExecuteQuery on the next line.
            ClientDataQuery.Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a"));
            DataTable ClientDataTable = DB.ExecuteQuery(ClientDataQuery.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(ClientDataTable, "Basic"));

            // Data For Employee Details 

            StringBuilder ProfessionalDataQuery = new StringBuilder(" SELECT E.OCCUPATION_DESC,D.DESIGNATION,D.LENGTH_OF_SERVICE AS LENGTH_OF_SERVICE,D.RETIREMENT_AGE AS RETIREMENT_AGE,LISTAGG(nob3.description,',') WITHIN GROUP (ORDER BY nob3.description) AS SOURCE, ");
            // When TYPE_OF_EMPLOYMENT equals 1, the CASE shows '-' instead of the joined
            // employment type name.
            ProfessionalDataQuery.Append(" D.ANNUAL_SALARY AS ANNUAL_SALARY,D.EMPLOYER_DETAIL AS BUSINESS,CASE WHEN d.TYPE_OF_EMPLOYMENT = 1 THEN '-' ELSE emp_type.EMPLOYMENT_TYPE END AS BUSSINESS_TYPE FROM IL_DOC_HEADER_T A  ");
            ProfessionalDataQuery.Append(" LEFT JOIN IL_DOC_CLIENT_FAM_HIST_T B ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b")).Append(" AND b.client_code = '").Append(PayerCodeValue).Append("')  ");
            ProfessionalDataQuery.Append(" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C ON  (").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "c")).Append(" AND c.client_code = '").Append(PayerCodeValue).Append("')  ");
            ProfessionalDataQuery.Append(" LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T D ON  ( ").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "d")).Append(" AND d.client_code = '").Append(PayerCodeValue).Append("')  ");

            ProfessionalDataQuery.Append(" LEFT JOIN GLAS_OCCUPATION_SETUP_T E ON  (E.org_id=D.org_id AND E.OCCUPATION_CODE=D.occupation )  ");

            ProfessionalDataQuery.Append(" LEFT OUTER JOIN EMPLOYMENT_TYPE_T EMP_TYPE ON(EMP_TYPE.ORG_ID = d.org_id AND EMP_TYPE.EMPLOYMENT_CLASS_ID = D.EMPLOYMENT_CLASS AND EMP_TYPE.EMPLOYMENT_TYPE_ID = D.TYPE_OF_EMPLOYMENT)  ");
            // Income source rows are joined per professional-info row through both
            // GetRelationWhere and the matching CLIENT_CODE and INFO_ID.
            ProfessionalDataQuery.Append(" LEFT OUTER JOIN IL_PROF_INCOME_SOURCE_T p ON( ").Append(DocHeaderUtilityILAS.GetRelationWhere("d", "p")).Append(" AND d.CLIENT_CODE = p.CLIENT_CODE AND d.INFO_ID = p.INFO_ID)  ");
            // The nob3 subquery lists the entries of the 'SOURCE OF INCOME' setup, and the outer
            // ON narrows them to the global parameter application id and the row's income source
            // id.
            ProfessionalDataQuery.Append(" LEFT OUTER JOIN ( SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f  ");
            ProfessionalDataQuery.Append(" WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'SOURCE OF INCOME' ) nob3 ON(nob3.ORG_ID = a.org_id  ");
            ProfessionalDataQuery.Append(" AND nob3.APPLICATION_ID = '").Append(ProjectGlobalValues.GlobalParameterAppId).Append("' AND nob3.ABBREVIATION = p.income_source_id)  ");
            // LISTAGG is an aggregate, so every other selected expression, including the full
            // CASE, is repeated in GROUP BY. Each distinct professional row therefore yields one
            // line.
            ProfessionalDataQuery.Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a")).Append(" GROUP BY E.OCCUPATION_DESC,D.DESIGNATION,D.LENGTH_OF_SERVICE,D.RETIREMENT_AGE,D.ANNUAL_SALARY ,D.EMPLOYER_DETAIL, CASE WHEN d.TYPE_OF_EMPLOYMENT = 1 THEN '-' ELSE emp_type.EMPLOYMENT_TYPE  END ");

            DataTable EmpDataTable = DB.ExecuteQuery(ProfessionalDataQuery.ToString(), DocObj.GetWhereParams);
            if (EmpDataTable.Rows.Count > 0)
            {
                // The employer detail may hold HTML, so it is decoded first and then stripped for
                // the report.
                foreach (DataRow item in EmpDataTable.Rows)
                {
                    string name = item["BUSINESS"].ToString();
                    name = HttpUtility.HtmlDecode(name);
                    // HTML tags and the literal "&amp;amp; " are each replaced by a space, and
                    // then the ends are trimmed. For example, "<b>Acme</b>" becomes " Acme ",
                    // which trims to "Acme".
                    item["BUSINESS"] = Regex.Replace(name, @"<[^>]+>|&amp;amp; ", " ").Trim();

                }
            }
            DataSources.Add(ReportHelper.GetDataSet(EmpDataTable, "Fam"));

            // Data for Dependents of the Client
            StringBuilder EmployeeQuery = new StringBuilder(" SELECT C.OCCUPATION AS OCCUPATION,b.ANNUAL_SALARY,C.PERSON_NAME,C.RELATION_CODE,gen_dtl.DESCRIPTION RELATION_DESC,C.AGE,B.AVERAGE_MONTHLY_INCOME AV,");
            EmployeeQuery.Append(" CASE WHEN C.STATE_OF_HEALTH='E' THEN 'Excellent' WHEN C.STATE_OF_HEALTH='P' THEN 'Poor' WHEN C.STATE_OF_HEALTH='G' THEN 'Good' WHEN C.STATE_OF_HEALTH='V' THEN 'Very Good' ELSE '-' END AS STATE_OF_HEALTH FROM IL_DOC_HEADER_T  a ");
            EmployeeQuery.Append(" LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T b ON ( ").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b")).Append(" AND B.CLIENT_CODE='").Append(PayerCodeValue).Append("')");

            EmployeeQuery.Append(" LEFT JOIN IL_DOC_CLIENT_FAM_HIST_T C ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "c")).Append(" AND C.CLIENT_CODE='").Append(PayerCodeValue).Append("' )");
            // Relation names come from the 'RELATION' setup for the application id written into
            // the join.
            EmployeeQuery.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T gen_hd ON (b.org_id = gen_hd.org_id AND gen_hd.SETUP_NAME='RELATION' AND gen_hd.APPLICATION_ID =12)");
            // RELATION_CODE is converted with TO_CHAR so that it can be compared with the text
            // ABBREVIATION column.
            EmployeeQuery.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T gen_dtl ON (gen_hd.org_id = gen_dtl.org_id AND gen_hd.SETUP_ID = gen_dtl.SETUP_ID AND gen_hd.APPLICATION_ID = gen_dtl.APPLICATION_ID   AND gen_dtl.ABBREVIATION = TO_CHAR(C.RELATION_CODE))");
            EmployeeQuery.Append(" LEFT JOIN GLAS_OCCUPATION_SETUP_T d ON b.org_id=d.org_id AND b.occupation=d.OCCUPATION_CODE ");
            // DEPENDENT_TAG = 'Y' sits in the WHERE clause rather than in the join. As a result,
            // only family rows marked as dependents produce output, and a header with none returns
            // no rows.
            EmployeeQuery.Append(" ").Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a")).Append(" AND C.DEPENDENT_TAG = 'Y' ");
            DataTable EmployeeDataTable = DB.ExecuteQuery(EmployeeQuery.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(EmployeeDataTable, "EMP"));

            // The CASE names four saving-need codes, but the filter on the next line keeps only
            // SAVING_NEED='H'. Every returned row therefore reads 'HAJJ'.
            StringBuilder SavingNeedQuery = new StringBuilder(" SELECT CASE WHEN b.SAVING_NEED='O' THEN 'OTHERS' WHEN b.SAVING_NEED='CE' THEN 'CHILDREN EDUCATION' WHEN b.SAVING_NEED='H' THEN 'HAJJ' WHEN b.SAVING_NEED='HP' THEN 'HOUSE RENT' ");
            // The tables are joined with a comma, and the relation condition is appended after "
            // and ", following the WHERE fragment built from the parameters.
            SavingNeedQuery.Append(" ELSE '-' END AS DataColumn6 FROM IL_DOC_HEADER_T a, IL_NEED_ANALYSIS_HD_T b ").Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a")).Append(" and ").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b")).Append(" AND b.SAVING_NEED='H' ");

            DataTable SaveNeedDataTable = DB.ExecuteQuery(SavingNeedQuery.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(SaveNeedDataTable, "Sav"));

            // For Insurance Needs Summary
            StringBuilder InsuranceNeedsQuery = new StringBuilder(" SELECT c.DESCRIPTION,CASE WHEN b.INSURANCE_OPTION = 'Y' THEN 'Yes'  WHEN b.INSURANCE_OPTION = 'N' THEN 'No' ELSE '-' END AS INSURANCE_OPTION,");
            InsuranceNeedsQuery.Append(" b.INSURANCE_VALUE,c.OTHER_LANG_DESC DataColumn5 FROM INSURANCE_NEEDS_T c ");
            // Removing "where" turns the parameter filter into the ON condition of the header
            // join. Only the lowercase word is removed, and the bound parameters stay the same.
            InsuranceNeedsQuery.Append(" LEFT OUTER JOIN IL_DOC_HEADER_T a ON (").Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a").Replace("where", "")).Append(") ");
            InsuranceNeedsQuery.Append(" LEFT OUTER JOIN IL_NA_INSURANCE_NEED_T b ON(").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b")).Append(" AND b.INSURANCE_NEED_ID = c.INSURANCE_NEED_ID) ORDER BY c.DESCRIPTION ASC ");
            DataTable InsuranceNeedsDataTable = DB.ExecuteQuery(InsuranceNeedsQuery.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(InsuranceNeedsDataTable, "Iden"));

            // For Financial Priorities
            StringBuilder FinancialPrioritiesQuery = new StringBuilder(" SELECT c.DESCRIPTION,b.VALUE,C.OTHER_LANGUAGE_DESC FROM FINANCIAL_PRIORITY_T c ");
            // This uses the same ON-clause trick as the insurance needs query, so every priority
            // in FINANCIAL_PRIORITY_T appears, ordered by the document's value for it.
            FinancialPrioritiesQuery.Append(" LEFT OUTER JOIN IL_DOC_HEADER_T a ON (").Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a").Replace("where", "")).Append(") ");
            FinancialPrioritiesQuery.Append(" LEFT OUTER JOIN IL_NA_FINANCIAL_PRIORITY_T b ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b")).Append(" AND b.PRIORITY_ID = c.PRIORITY_ID)ORDER BY B.VALUE");
            DataTable FinancialPrioritiesDataTable = DB.ExecuteQuery(FinancialPrioritiesQuery.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(FinancialPrioritiesDataTable, "Prior"));

            // For Plan Recommendations
            StringBuilder OtherDetailsForPlanQuery = new StringBuilder(" SELECT NOB3.DESCRIPTION LIFE_STAGE_RECOM,NOB4.DESCRIPTION APPETITE_FOR_RISK_RECOM,NOB5.DESCRIPTION Protection_NEED_RECOM,POLICY_RECOMMENDATION,");
            OtherDetailsForPlanQuery.Append(" YEAR_COMMITMENT,RISK_ELEMENTS,MEMBERSHIP_RECOM,SAVING_NEED FROM IL_DOC_HEADER_T a ");
            OtherDetailsForPlanQuery.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
            // ILASAppId is written as a quoted literal both inside each lookup subquery and in its
            // ON condition.
            OtherDetailsForPlanQuery.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='LIFE STAGE'  and e.APPLICATION_ID ='").Append(ProjectGlobalValues.ILASAppId).Append("' ");
            OtherDetailsForPlanQuery.Append(" ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID ='").Append(ProjectGlobalValues.ILASAppId).Append("' )");
            OtherDetailsForPlanQuery.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
            OtherDetailsForPlanQuery.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='APPETITE FOR RISK'  and e.APPLICATION_ID ='").Append(ProjectGlobalValues.ILASAppId).Append("'  ");
            OtherDetailsForPlanQuery.Append(" ) nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID ='").Append(ProjectGlobalValues.ILASAppId).Append("' )");
            OtherDetailsForPlanQuery.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID ");
            OtherDetailsForPlanQuery.Append(" and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID ");
            OtherDetailsForPlanQuery.Append(" and e.SETUP_NAME='PROTECTION NEED'  and e.APPLICATION_ID ='").Append(ProjectGlobalValues.ILASAppId).Append("' ) nob5 ON ");
            // After the three outer joins, IL_NEED_ANALYSIS_HD_T is added with a comma join, and
            // the link to it is made in the WHERE clause below.
            OtherDetailsForPlanQuery.Append("(nob5.ORG_ID = a.org_id AND nob5.APPLICATION_ID ='").Append(ProjectGlobalValues.ILASAppId).Append("' ), IL_NEED_ANALYSIS_HD_T b ");
            OtherDetailsForPlanQuery.Append(" ").Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a")).Append("  ");
            // The lookups are joined only on org and application, so these ABBREVIATION conditions
            // in WHERE pick the matching description. When any one of the three recommendations
            // has no setup entry, the whole row is dropped.
            OtherDetailsForPlanQuery.Append(" and ").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b")).Append(" AND nob3.ABBREVIATION = B.LIFE_STAGE_RECOM ");
            OtherDetailsForPlanQuery.Append(" AND nob5.ABBREVIATION = B.Protection_NEED_RECOM AND nob4.ABBREVIATION = B.APPETITE_FOR_RISK_RECOM ");

            DataTable OtherDetailsForPlanDataTable = DB.ExecuteQuery(OtherDetailsForPlanQuery.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(OtherDetailsForPlanDataTable, "Recom"));



            // Totals CURRENT_YEAR_VALUE over the document's financial rows of type 'L', and
            // DBSyntax.NVL supplies the null-to-zero function. For example, values 100, null and
            // 50 sum to 150.
            StringBuilder FinListIViewAssetValue = new StringBuilder(" SELECT sum(" + DBSyntax.NVL + "(trim(b.CURRENT_YEAR_VALUE),0)) AS SAV ");
            FinListIViewAssetValue.Append(" FROM IL_DOC_HEADER_T a, IL_NA_FINANCIAL_T b, FINANCIAL_SETUP_T c ");
            FinListIViewAssetValue.Append(" ").Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a")).Append("  and ").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b")).Append(" ");
            // FINANCIAL_TYPE has no alias, so it resolves to whichever joined table has that
            // column.
            FinListIViewAssetValue.Append(" AND FINANCIAL_TYPE='L' AND B.ORG_ID = C.ORG_id AND b.FINANCIAL_ID  = c.FINANCIAL_ID  ");

            DataTable FinListIViewAssetValueDataTable = DB.ExecuteQuery(FinListIViewAssetValue.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(FinListIViewAssetValueDataTable, "LIB"));

            // Lists existing insurance policies for the document with their purpose description.
            StringBuilder FinancialHistoryQuery = new StringBuilder(" SELECT b.COMPANY Company,b.POLICY_OR_PROPOSAL_NO PMD,b.SUM_ASSURED Sum_Covered,");
            FinancialHistoryQuery.Append("  b.CONDITION_OF_ACCEPTANCE ,to_char(b.ISSUE_DATE, 'DD-MM-YYYY') as ISSUE_DATE,b.CONTRIBUTION PREMIUM,d.DESCRIPTION  Purpose FROM il_doc_header_t a");
            // These are inner joins, so a policy appears only when its NEED_ANALYSIS_PURPOSE code
            // resolves in the 'NEED ANALYSIS PURPOSE' setup for its own org and application.
            FinancialHistoryQuery.Append("  INNER JOIN INSURANCE_HISTORY_DETAIL_T b ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b")).Append(")");
            FinancialHistoryQuery.Append("  INNER JOIN  GEN_PARAM_SETUPHD_T h ON (h.ORG_ID=b.ORG_ID AND h.APPLICATION_ID=b.APPLICATION_ID)");
            FinancialHistoryQuery.Append("  INNER JOIN GEN_PARAM_SETUP_DTL_T d ON( h.ORG_ID =d.ORG_ID AND h.APPLICATION_ID =d.APPLICATION_ID AND h.SETUP_ID =d.SETUP_ID ");
            FinancialHistoryQuery.Append("  AND h.SETUP_NAME ='NEED ANALYSIS PURPOSE' AND D.ABBREVIATION=B.NEED_ANALYSIS_PURPOSE) ").Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a"));
            DataTable FinancialHistoryTable = DB.ExecuteQuery(FinancialHistoryQuery.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(FinancialHistoryTable, "EXIS"));

            // This follows the same pattern as the 'L' total, but over type 'A' rows, and the
            // result is returned as CURRENT_YEAR_VALUE.
            StringBuilder FinListIViewIncomeValue = new StringBuilder(" SELECT sum(" + DBSyntax.NVL + "(trim(b.CURRENT_YEAR_VALUE),0)) as CURRENT_YEAR_VALUE");
            FinListIViewIncomeValue.Append(" FROM IL_DOC_HEADER_T a, IL_NA_FINANCIAL_T b, FINANCIAL_SETUP_T c");
            FinListIViewIncomeValue.Append(" ").Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a")).Append("  and ").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b")).Append(" ");
            FinListIViewIncomeValue.Append(" AND FINANCIAL_TYPE='A' AND B.ORG_ID = C.ORG_id AND b.FINANCIAL_ID  = c.FINANCIAL_ID ");
            DataTable FinListIViewIncomeValueDataTable = DB.ExecuteQuery(FinListIViewIncomeValue.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(FinListIViewIncomeValueDataTable, "FIN"));
            

            // Get Supplementery Pension
            string sql = "select * from dual ";
            // Selecting from Oracle's dual table yields one row. It runs without parameters and
            // fills the "PENSION" data source.
            DataTable SupplementryPension = DB.ExecuteQuery(sql.ToString());
            DataSources.Add(ReportHelper.GetDataSet(SupplementryPension, "PENSION"));
            // Organization
            string Org = " SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER\r\n                FROM TK_ORGANIZATION_SETUP_T org INNER JOIN IL_DOC_HEADER_T a ON (a.org_id = org.org_id) " + DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a");

            DataTable OrganizationDataTable = DB.ExecuteQuery(Org, DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(OrganizationDataTable, "OrgDataSet"));
            // SetImagePath is handed the organization table before its first row is read for the
            // ImageData column on the next lines.
            ReportsService.SetImagePath(OrganizationDataTable);
            List<ReportParameter> Parameters = new List<ReportParameter>();

            // Rows[0] throws when no organization row matched, so the report model is not set in
            // that case.
            Parameters.Add(new ReportParameter("ImagePath", OrganizationDataTable.Rows[0]["ImageData"].ToString()));

            // Any non-empty TYPE turns on RenderPDFOnly. For example, TYPE=PDF gives true, while a
            // missing TYPE gives false.
            ReportModel = new RdlcReportModel()
            {
                ReportPath = RDLCPath,
                DataSources = DataSources,
                ReportParameters = Parameters.ToArray(),
                RenderPDFOnly = !string.IsNullOrEmpty(REPORT_TYPE)
            };
        }
    }
}
