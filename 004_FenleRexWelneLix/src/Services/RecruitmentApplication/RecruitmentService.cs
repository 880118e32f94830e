/*
 * Handles recruitment lookups and interview notifications. GetApplicationStatus lists applications
 * with job title, candidate name, a generated application ID and a status description.
 * SendEmailToCandidate works inside one transaction: it loads the interview and candidate, fills a
 * placeholder map through GetPlaceHolders, loads the interview email template through
 * CommonService, substitutes the values, collects the interviewers' official addresses and sends a
 * single HTML email. The interview queries bind :ORG_ID and :INTERVIEW_ID as Oracle parameters,
 * while GetApplicationStatus splices the org value into the SQL after doubling single quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using System.Data;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using System.Web;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.RecruitmentApplication
{
    public class RecruitmentService
    {
        public DataTable GetApplicationStatus(RecruitmentModel model)
        {
            // JOB_APP_ID joins fixed text around JOB_NAME and SERIAL_NO. Null name parts become
            // empty text under Oracle's || operator, so a missing middle name leaves two spaces.
            string selectQuery = "SELECT d.POSTING_TITLE as JobName,f.firstname || ' ' || f.middle_name|| ' ' || f.last_name as CandidateName,f.firstname || ' ' || f.middle_name|| ' ' || f.last_name|| ' for '|| d.POSTING_TITLE as ApplicationName,a.*, 'JO-100' || a.JOB_NAME || '-APP-20' || A.SERIAL_NO as JOB_APP_ID,c.DESCRIPTION AS APPLICATION_STATUS_DESC FROM REC_APPLICATION a ";
            selectQuery += "left join REC_JOB_OPENING_T d on a.JOB_NAME=d.JOB_OPENING_ID ";
            selectQuery += "left join CANDIDATE f on a.CAND_NAME=f.CANDIDATE_ID ";
            // The header is joined on org alone; the WHERE clause below narrows it to the global
            // app ID and the 'REC APPLICATION TYPE' setup, which also drops applications with no
            // matching header.
            selectQuery += "left join GEN_PARAM_SETUPHD_T b on a.ORG_ID=b.ORG_ID ";
            selectQuery += "left join GEN_PARAM_SETUP_DTL_T c ON a.APPLICATION_STATUS = c.ABBREVIATION ";
            selectQuery += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
            selectQuery += "WHERE a.ORG_ID='" + Convert.ToString(model.ORG_ID)?.Replace("'", "''") + "' and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and b.SETUP_NAME='REC APPLICATION TYPE' ";
            return DB.ExecuteQuery(selectQuery);

        }

        public void SendEmailToCandidate(RecInterviewModel model)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                // Maps INTERVIEW_TYPE 'O' to "Online", 'P' to "Physical" and anything else to an
                // empty string. The interview date comes back as DD/MM/YYYY text.
                StringBuilder stringBuilder = new StringBuilder("SELECT A.*,CASE A.INTERVIEW_TYPE WHEN 'O' THEN 'Online' when 'P' THEN 'Physical' else '' end as INTERVIEW_CONDUCT_TYPE,TO_CHAR(A.INTRVIEW_DATE,'DD/MM/YYYY') AS INTERVIEW_DATE,C.FIRSTNAME||' '||C.MIDDLE_NAME||' '||C.LAST_NAME AS CANDIDATE_FULL_NAME ,C.PERSNL_EMAIL AS EMAIL FROM REC_INTERVIEW_T A");
                stringBuilder.Append(" INNER JOIN CANDIDATE C ON (A.ORG_ID=C.ORG_ID AND A.CANDIDATE_NAME=C.CANDIDATE_ID) where A.ORG_ID=:ORG_ID AND A.INTERVIEW_ID=:INTERVIEW_ID");

                // This same array is reused for the interviewer query, which has the same two
                // placeholders.
                OracleParameter[] param = new OracleParameter[]{
                    new OracleParameter("ORG_ID",model.OrgId),
                    new OracleParameter("ORG_ID",model.INTERVIEW_ID),

                    };
                // Every value starts as an empty string, so a missing interview row or a null
                // column leaves that placeholder blank in the email.
                String candidate_name = "", interview_date ="", interview_conduct_type = "",interview_location = "", time_from = "", time_to = "", schedule_comments = "", email = "", interview_link="",interview_name="",interview_refernece_no="";
                DataTable dtCongfiguration = DB.ExecuteQuery(stringBuilder.ToString(), param, command);

                // Only the first row is read. Each column is copied only when it is not DBNull.
                if (dtCongfiguration.Rows.Count > 0)
                {
                    if (dtCongfiguration.Rows[0]["CANDIDATE_FULL_NAME"] != DBNull.Value) candidate_name = dtCongfiguration.Rows[0]["CANDIDATE_FULL_NAME"].ToString();
                    if (dtCongfiguration.Rows[0]["INTERVIEW_NAME"] != DBNull.Value) interview_name = dtCongfiguration.Rows[0]["INTERVIEW_NAME"].ToString();
                    if (dtCongfiguration.Rows[0]["TIME_FROM"] != DBNull.Value) time_from = dtCongfiguration.Rows[0]["TIME_FROM"].ToString();
                    if (dtCongfiguration.Rows[0]["TIME_TO"] != DBNull.Value) time_to = dtCongfiguration.Rows[0]["TIME_TO"].ToString();
                    if (dtCongfiguration.Rows[0]["INTERVIEW_REFERENCE_NO"] != DBNull.Value) interview_refernece_no = dtCongfiguration.Rows[0]["INTERVIEW_REFERENCE_NO"].ToString();
                    if (dtCongfiguration.Rows[0]["EMAIL"] != DBNull.Value) email = dtCongfiguration.Rows[0]["EMAIL"].ToString();
                    if (dtCongfiguration.Rows[0]["INTERVIEW_LINK"] != DBNull.Value) interview_link = dtCongfiguration.Rows[0]["INTERVIEW_LINK"].ToString();
                    if (dtCongfiguration.Rows[0]["INTERVIEW_DATE"] != DBNull.Value) interview_date = dtCongfiguration.Rows[0]["INTERVIEW_DATE"].ToString();
                    if (dtCongfiguration.Rows[0]["SCHEDULE_COMMENTS"] != DBNull.Value) schedule_comments = dtCongfiguration.Rows[0]["SCHEDULE_COMMENTS"].ToString();
                    if (dtCongfiguration.Rows[0]["INTERVIEW_CONDUCT_TYPE"] != DBNull.Value) interview_conduct_type = dtCongfiguration.Rows[0]["INTERVIEW_CONDUCT_TYPE"].ToString();
                    if (dtCongfiguration.Rows[0]["LOCATION"] != DBNull.Value) interview_location = dtCongfiguration.Rows[0]["LOCATION"].ToString();
                }
                

                // An online link, when present, replaces the physical location in
                // <interview_location>.
                if (interview_link != "")
                    interview_location = interview_link;

                string subject = string.Empty, body = string.Empty;

                Dictionary<string, string> placeHoldersMapping = GetPlaceHolders(candidate_name,interview_name,interview_refernece_no,interview_location,interview_date,time_from,time_to,schedule_comments,interview_conduct_type);
                CommonService CS = new CommonService();
                // When no template row is found, subject and body stay empty strings.
                DataTable dt = CS.GetEmailTemplate(ProjectGlobalValues.CANDIDATE_INTERVIEW_EMAIL_TEMPLATE_ID,command);
                if (dt.Rows.Count > 0)
                {
                    subject = dt.Rows[0]["TEMPLATE_SUBJECT"].ToString();
                    // The template body is wrapped in a div that sets the font size and family for
                    // the HTML message.
                    body = "<div style=\"font-size: 13px; font-family:Arial,Helvetica,sans-serif\">";
                    body += dt.Rows[0]["TEMPLATE_BODY"].ToString();

                    // string.Replace is ordinal and case-sensitive, so a template must contain
                    // each tag exactly, for example <time_from>, and every occurrence is replaced
                    // in both subject and body.
                    foreach (var item in placeHoldersMapping)
                    {
                        body = body.Replace(item.Key, item.Value);
                        subject = subject.Replace(item.Key, item.Value);
                    }

                    // Newlines become <br /> only after substitution, so line breaks inside
                    // substituted values also show as breaks.
                    body = body.Replace("\n", "<br />");
                    body += "</div>";
                }

                List<string> sendToList = new List<string>();

                // Collects the official email of every interviewer assigned to the interview.
                stringBuilder = new StringBuilder("SELECT E.OFFICIALEMAIL FROM REC_INTERVIEWER_T A INNER JOIN EMPLOYEE E ON (A.ORG_ID=E.ORG_ID AND A.INTERVIEWER=E.EMPLOYEEID) WHERE A.ORG_ID=:ORG_ID AND A.INTERVIEW_ID=:INTERVIEW_ID");

                dtCongfiguration = DB.ExecuteQuery(stringBuilder.ToString(), param, command);
                // Null addresses are skipped. The rest are joined with ';' in the second argument
                // of SendEmail, so two interviewers produce "first;second".
                foreach (DataRow row in dtCongfiguration.Rows)
                {
                    if (row["OFFICIALEMAIL"] != DBNull.Value) sendToList.Add(row["OFFICIALEMAIL"].ToString());
                }

                //Send email to candidate
                ZealMessageUtility.SendEmail(email, string.Join(";", sendToList), subject, body, ZealEmailTypesEnum.HTML, command);


            };
            transaction.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// Maps each angle-bracket tag to its value for SendEmailToCandidate to substitute.
        /// Dictionary.Add would throw on a repeated key, so every tag must stay distinct.
        /// </summary>
        public Dictionary<string, string> GetPlaceHolders(string candidate_name, string interview_name, string interview_refernece_no, string interview_location, string interview_date, string time_from, string time_to, string schedule_comments, string interview_type)
        {
            Dictionary<string, string> placeHoldersMapping = new Dictionary<string, string>();
            placeHoldersMapping.Add("<candidate_name>", candidate_name);
            placeHoldersMapping.Add("<interview_refernece_no>", interview_refernece_no);
            placeHoldersMapping.Add("<interview_location>", interview_location);
            placeHoldersMapping.Add("<interview_date>", interview_date);
            placeHoldersMapping.Add("<time_from>", time_from);
            placeHoldersMapping.Add("<time_to>", time_to);
            placeHoldersMapping.Add("<schedule_comments>", schedule_comments);
            placeHoldersMapping.Add("<interview_type>", interview_type);


            return placeHoldersMapping;
        }
    }
}
