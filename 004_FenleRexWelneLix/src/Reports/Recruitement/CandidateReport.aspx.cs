/*
 * Builds a candidate report page. On first load it reads organization, candidate and application
 * ids from the posted form and runs three Oracle queries: personal details, qualifications and
 * experience. Each result table is wrapped as a labelled report data source, and the list goes
 * with the RDLC layout path to ReportHelper, which renders it into ReportViewer1. Any exception in
 * that sequence is logged and written to the response instead of producing the report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Models.Reports;
using System.Text;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Reports.Recruitement
{
    public partial class CandidateReport : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The login check runs on every request, including postbacks, before any candidate
            // data is read.
            FenleRex.BelvaVia.Utils.UserGlobals.CheckForValidLogin(Session, Request, Response);
            // The report is built only when the request is not a postback. Even so, the ids are
            // read from Request.Form, so this first load is expected to arrive carrying a form
            // submission with those fields.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
           
            try
            {
                string strOrgId = "";
                string strCandidateId = "";
                string strAppId="";
                List<ReportDataSource> rptDataSources = new List<ReportDataSource>();

                // If a field is absent, Request.Form returns null and ToString throws. The catch
                // block below then logs the error and reports it.
                strOrgId= Request.Form["ORG_ID"].ToString();                
                strCandidateId= Request.Form["CANDIDATE_ID"].ToString();                
                strAppId =Request.Form["APP_ID"].ToString();

                
                // Oracle treats a NULL operand of || as empty, so a missing middle name gives
                // "First  Last" with two spaces rather than a NULL FULL_NAME.
                StringBuilder strSql = new StringBuilder(" SELECT J.IS_BSR, A.FIRSTNAME||' '||A.MIDDLE_NAME||' ' ||A.LAST_NAME AS FULL_NAME,A.REF_WORK_NAME,A.REF_WORK_TITLE,A.REF_WORK_EMAIL,A.REF_WORK_NUMBER ,A.PERSNL_CELL,A.FIRSTNAME,A.MIDDLE_NAME,A.LAST_NAME,A.CNIC,TO_CHAR(A.CNI_EXPIRY_DATE,'DD-MON-YYYY')CNIC_EXPIRY_DATE,TO_CHAR(A.DOB,'DD-MON-YYYY')DOB,");
                strSql.Append(" A.PERSNL_EMAIL AS EMAIL,A.FATHER_NAME,G.DESCRIPTION AS BLOOD_GROUP,E.DESCRIPTION AS RELIGION ,C.DESCRIPTION AS MARITAL_STATUS,A.CURRENT_ADDRESS ");
                              strSql.Append(" ,A.REF_WORK_NAME,A.REF_WORK_TITLE,A.REF_WORK_EMAIL,A.REF_WORK_NUMBER,A.ACCOUNT_TITLE,A.ACCOUNT_NUMBER,A.IBAN,A.BANK_NAME,A.BRANCH_NAME,A.BRANCH_CODE,A.DISABILITY_REASON");
                // Each Y/N flag is turned into display text. For example, 'Y' becomes Yes and 'N'
                // becomes No, while NULL or any other value becomes an empty string.
                strSql.Append(" ,CASE A.SERVICE_BOND WHEN 'N' THEN 'No' WHEN 'Y' THEN 'Yes' ELSE '' END AS SERVICE_BOND,");
                strSql.Append(" CASE A.DISABILITY WHEN 'N' THEN 'No' WHEN 'Y' THEN 'Yes' ELSE '' END AS DISABILITY,");
                strSql.Append(" CASE A.CRIMINAL_CONVICTION WHEN 'N' THEN 'No' WHEN 'Y' THEN 'Yes' ELSE '' END AS CRIMINAL_CONVICTION");
                strSql.Append(" ,CASE A.DISMISSED WHEN 'N' THEN 'No' WHEN 'Y' THEN 'Yes' ELSE '' END AS DISMISSED");
                strSql.Append(" FROM CANDIDATE A");
                // Because these are inner joins, a candidate with no screening header, or whose
                // applied-for opening has no matching row, returns no personal-details row.
                // Several screening headers return several rows.
                strSql.Append("  INNER JOIN APPLICANT_SCREENING_HEADER_T S ON(A.ORG_ID=S.ORG_ID AND A.APP_CANDIDATE_ID=S.CANDIDATE_ID)  INNER JOIN REC_JOB_OPENING_T J ON (A.ORG_ID=J.ORG_ID AND S.APPLIED_FOR=J.JOB_OPENING_ID)");
                // The lookup descriptions for marital status, religion and blood group use left
                // joins, so an unmatched code leaves that column NULL but keeps the row. The setup
                // application id is concatenated into the SQL text, while the org and candidate
                // ids are bound.
                strSql.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T B ON (A.ORG_ID=B.ORG_ID AND b.APPLICATION_ID=" + ProjectGlobalValues.GlobalParameterAppId + " AND B.SETUP_NAME='MARITAL STATUS')");
                strSql.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T C ON (B.ORG_ID=C.ORG_ID AND B.APPLICATION_ID=C.APPLICATION_ID AND B.SETUP_ID=C.SETUP_ID AND C.ABBREVIATION=A.MARITAL_STATUS)");
                strSql.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T D ON (A.ORG_ID=D.ORG_ID AND D.APPLICATION_ID=" + ProjectGlobalValues.GlobalParameterAppId + " AND D.SETUP_NAME='RELIGION')");
                strSql.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T E ON (D.ORG_ID=E.ORG_ID AND D.APPLICATION_ID=E.APPLICATION_ID AND D.SETUP_ID=E.SETUP_ID AND E.ABBREVIATION=to_char(A.RELIGION))");
                strSql.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T F ON (A.ORG_ID=F.ORG_ID AND F.APPLICATION_ID=" + ProjectGlobalValues.GlobalParameterAppId + " AND F.SETUP_NAME='BLOOD GROUP')");
                strSql.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T G ON (F.ORG_ID=G.ORG_ID AND F.APPLICATION_ID=G.APPLICATION_ID AND F.SETUP_ID=G.SETUP_ID AND G.ABBREVIATION=to_char(A.BLOOD)) ");
                strSql.Append(" WHERE A.ORG_ID=:ORG_ID AND A.CANDIDATE_ID=:CANDIDATE_ID");

                // Convert.ToInt32 throws FormatException for a non-numeric id, and that exception
                // reaches the catch block.
                List<OracleParameter> parameters = new List<OracleParameter>
                        {
                            new OracleParameter("OrgId", OracleDbType.Int32) { Value = Convert.ToInt32(strOrgId) },
                            new OracleParameter("CANDIDATE_ID", OracleDbType.Int32) { Value = Convert.ToInt32(strCandidateId) }
                        };

                DataTable dt_PrsnlDetails = DB.ExecuteQuery(strSql.ToString(), parameters.ToArray());

                rptDataSources.Add(ReportHelper.GetDataSet(dt_PrsnlDetails,"CandidateInfo"));


                // When DEGREE holds 'O', the free-text OTHER_DEGREE is shown instead of the lookup
                // description. INSTITUTE follows the same rule with OTHER_INSTITUTE.
                strSql = new StringBuilder(" SELECT case a.degree when  'O' then A.OTHER_DEGREE ELSE c.DESCRIPTION end AS DEGREE,A.MAJORSUBJECTS,");

                strSql.Append(" case a.INSTITUTE when  'O' then A.OTHER_INSTITUTE ELSE E.DESCRIPTION end AS INSTITUTE,");

                // The dates are formatted inside the query using the shared DateFormats pattern,
                // so the report receives them as text rather than as dates.
                strSql.Append(" to_char(a.STARTDATE,'"+DateFormats.DD_MON_YYYY_DASH+"') as STARTDATE,to_char(a.COMPLETIONDATE,'" + DateFormats.DD_MON_YYYY_DASH + "') as COMPLETIONDATE");
                strSql.Append(" FROM REC_CANDIDATE_QUALIFICATION_T a");
                strSql.Append(" left join GEN_PARAM_SETUPHD_T b on a.ORG_ID=b.ORG_ID and b.APPLICATION_ID=:APP_ID and b.SETUP_NAME='Degree' ");
                strSql.Append(" left join GEN_PARAM_SETUP_DTL_T c ON to_char(a.DEGREE) = c.ABBREVIATION  and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ");
                strSql.Append(" left join GEN_PARAM_SETUPHD_T D on a.ORG_ID=D.ORG_ID and D.APPLICATION_ID=:APP_ID and D.SETUP_NAME='Institute' ");
                strSql.Append(" left join GEN_PARAM_SETUP_DTL_T E ON to_char(a.INSTITUTE) = E.ABBREVIATION  and D.ORG_ID=E.ORG_ID and D.APPLICATION_ID=E.APPLICATION_ID");
                strSql.Append(" and D.SETUP_ID=E.SETUP_ID WHERE a.ORG_ID=:ORG_ID and CANDIDATE_ID=:CANDIDATE_ID ");

                // APP_ID is supplied twice, once for each :APP_ID occurrence in the SQL. The array
                // therefore follows the placeholder order: APP_ID, APP_ID, ORG_ID, CANDIDATE_ID.
                // Unlike the first query, these values are passed as strings.
                OracleParameter[] param_Qual = { new OracleParameter("APP_ID", strAppId),
                               new OracleParameter("APP_ID", strAppId),                                
                                new OracleParameter("ORG_ID",strOrgId),
                                new OracleParameter("CANDIDATE_ID",strCandidateId)                                 
                            };

                DataTable dt_Qual = DB.ExecuteQuery(strSql.ToString(), param_Qual);

                rptDataSources.Add(ReportHelper.GetDataSet(dt_Qual, "CandidateQualification"));


                // The query returns the two formatted date columns first, followed by every raw
                // column of the experience table through A.*.
                strSql = new StringBuilder(" SELECT TO_CHAR(EXP_START_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')EXP_START_DATE,TO_CHAR(EXP_END_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')AS EXP_END_DATE,A.*");
                strSql.Append(" FROM REC_CANDIDATE_EXPERIENCE_T A WHERE ORG_ID=:ORG_ID AND CANDIDATE_ID=:CANDIDATE_ID");

                OracleParameter[] param_Exp = { 
                                new OracleParameter("ORG_ID",strOrgId),
                                new OracleParameter("CANDIDATE_ID",strCandidateId)                                 
                            };


                DataTable dt_Exp = DB.ExecuteQuery(strSql.ToString(), param_Exp);

                rptDataSources.Add(ReportHelper.GetDataSet(dt_Exp, "CandidateExperience"));


                // The report path is resolved relative to the current page, so moving this page or
                // the .rdlc file changes where the layout is looked up.
                RdlcReportModel rdlcReportModel = new RdlcReportModel();

                rdlcReportModel.ReportPath = Server.MapPath("../Recruitement/CandidateReport.rdlc");
                // The data source list contains, in order, CandidateInfo, CandidateQualification
                // and CandidateExperience.
                rdlcReportModel.DataSources = rptDataSources;
                rdlcReportModel.RenderPDFOnly = false;

                ReportHelper.PrepareReport(rdlcReportModel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is logged before the response is written, so it is recorded even if
                // writing to the response fails.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(this.Response, ex);
            }
        }
    }
}
