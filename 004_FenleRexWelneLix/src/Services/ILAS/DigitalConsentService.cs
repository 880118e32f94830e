/*
 * Runs a digital consent flow by email. SentConsentMail fills the 'Digital Consent Mail' template
 * with the client name and a consent form link carrying a new random auth code, sends it over
 * SMTP, and only after a successful send records a pending header in IL_CONSENT_HEADER_T under
 * that code. SentConsentOtp mails two four-digit codes from the 'Consent OTP Mail' template and
 * then stores them against a given auth code in IL_CONSENT_OTP. SaveConsentResponse files
 * checklist answers as detail rows under the header found by auth code. New ids come from MAX+1
 * per org.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using System.Net;
using System.Net.Mail;
using System.Web;
using System.Web.Http;
using System.Web.UI.WebControls;
using System.Security.Cryptography;

namespace FenleRex.WelneLix.Services.ILAS
{
    public static class DigitalConsentService
    {
        public static void SaveConsentHeader(DigitalConsentModel ConsentModel)
        {
            // A single timestamp is read once and stored as CREATION_DATE.
            DateTime CreatedDate = System.DateTime.Now;
            string UrlTimer = "30";
            // The next header id is the org's highest plus one, so an org with no headers starts
            // at 1.
            StringBuilder selectQuery = new StringBuilder("SELECT NVL(MAX(HEADER_REC_ID),0)+1 FROM IL_CONSENT_HEADER_T WHERE ORG_ID=").Append(ConsentModel.OrgId);
            DataTable dtHeaderId = DB.ExecuteQuery(selectQuery.ToString());
            // The parameter names double as column names. The same array builds the insert
            // statement and supplies its values, and the header starts with URL_STATUS 'P'.
            List<OracleParameter> para = new List<OracleParameter>
            {
                new OracleParameter("ORG_ID",ConsentModel.OrgId),
                new OracleParameter("HEADER_REC_ID",dtHeaderId.Rows[0][0].ToString()),
                new OracleParameter("PROPOSAL_MASTER_REF_NO",ConsentModel.ProposalMasterRefNo),
                new OracleParameter("URL_AUTH_CODE",ConsentModel.UrlAuthCode),
                new OracleParameter("URL_STATUS","P"),
                new OracleParameter("URL_TIMER",UrlTimer),
                new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                new OracleParameter("CREATION_DATE",CreatedDate)
            };
            var insertQuery = DB.GetInsertQueryFromParam("IL_CONSENT_HEADER_T", para.ToArray());
            DB.ExecuteDML(insertQuery.ToString(), para.ToArray());
        }

        public static void SentConsentMail(string ClientName, string MasterRefNo, string ToEmail, int OrgId, OracleCommand command)
        {
            // The template is found by a fixed name. If it is missing, nothing is sent or saved
            // and the method returns quietly.
            StringBuilder strQuery = new StringBuilder("SELECT TEMPLATE_SUBJECT,TEMPLATE_BODY FROM EMAIL_TEMPLATES_T WHERE TEMPLATE_NAME='Digital Consent Mail'");
            DataTable dtEmailTemplate = DB.ExecuteQuery(strQuery.ToString());
            if (dtEmailTemplate.Rows.Count > 0)
            {
                DataRow drEmailTemplate = dtEmailTemplate.Rows[0];
                string xTemplateSubject = string.Empty;
                string xTemplateBody = string.Empty;
                // A DBNull subject or body turns into an empty string through ToString.
                xTemplateSubject = drEmailTemplate[0].ToString() != "" ? drEmailTemplate[0].ToString() : string.Empty;
                xTemplateBody = drEmailTemplate[1].ToString() != "" ? drEmailTemplate[1].ToString() : string.Empty;

                //Generate a unique auth code for the consent URL
                string UrlCode = Guid.NewGuid().ToString("N");

                //Instantiate an object of MailMessage
                MailMessage message = new MailMessage();

                //Get Email Address,Password and Other credentials
                ZealEmailTypesEnum tmsUwLinkEmailTypesK = ZealEmailTypesEnum.tms_uw_link_email;
                // The sender address, password and SMTP server all come from the tms_uw_link_email
                // credential set.
                var emailCredentials = ZealMessageUtility.GetEmailCredentials(tmsUwLinkEmailTypesK);
                string fromEmail = emailCredentials.Email;
                string smtpPassword = emailCredentials.Password;

                //Add SMTP properties
                message.To.Add(ToEmail.Trim());
                message.From = new MailAddress(fromEmail);
                // The stored template holds its placeholders HTML-encoded, so the encoded text is
                // what gets replaced; here it becomes the proposal's master reference number.
                message.Subject = xTemplateSubject.Replace("&lt;doc_ref&gt;", MasterRefNo);

                //Replace Body with respective variables
                string SerAppUrl = "https://qa-portal.example/ILAS/ILDigitalConsultForm.aspx";
                xTemplateBody = xTemplateBody.Replace("&lt;owner_name&gt;", ClientName);
                // The link is the consent form address with the new auth code added as its
                // AuthCode query value.
                xTemplateBody = xTemplateBody.Replace("&lt;url_ref&gt;", GenerateAuthUrl(SerAppUrl, UrlCode));
                message.Body = xTemplateBody;
                message.IsBodyHtml = true;

                //Add the SMTP server address and credential to send the email
                SmtpClient smtp = new SmtpClient(emailCredentials.SMTPServer);
                smtp.Port = emailCredentials.SMTPPort;
                smtp.UseDefaultCredentials = true;
                // This is set after UseDefaultCredentials, so this explicit account replaces the
                // default credentials chosen on the line before.
                smtp.Credentials = new NetworkCredential(fromEmail, smtpPassword);
                smtp.EnableSsl = true;
                try
                {
                    // The header is saved only after a successful send. A failed send saves
                    // nothing. If the insert fails, the mail has already gone out and the error is
                    // still rethrown.
                    smtp.Send(message);
                    var ConsentModel = new DigitalConsentModel();
                    ConsentModel.UrlAuthCode = UrlCode;
                    ConsentModel.ProposalMasterRefNo = MasterRefNo;
                    ConsentModel.OrgId = OrgId;
                    SaveConsentHeader(ConsentModel);
                }
                catch (Exception e)
                {
                    LogHelper.WriteError(e);
                    // The error is logged and then rethrown with its original stack trace.
                    throw;
                }
                finally
                {
                    // The message and the client are disposed whether the send succeeded or
                    // failed.
                    message.Dispose();
                    smtp.Dispose();
                }
            }
        }
        /// <summary>
        /// Keeps any query values already in BaseUrl and sets or replaces AuthCode. A base with no
        /// query gives the form address followed by ?AuthCode= and the code.
        /// </summary>
        private static string GenerateAuthUrl(string BaseUrl, string AuthCode)
        {
            string strUrlCode = "AuthCode";
            var uriBuilder = new UriBuilder(BaseUrl);
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query[strUrlCode] = AuthCode;
            uriBuilder.Query = query.ToString();
            string strFurl = uriBuilder.ToString();
            return strFurl;
        }
        /// <summary>
        /// All items share the header found by the first item's auth code. If no header has that
        /// code, reading Rows[0] throws before anything is inserted.
        /// </summary>
        private static void SaveConsentResponse(DigitalConsentModel[] DtDigitalConsent, OracleCommand command)
        {
            // An empty array writes nothing.
            if (DtDigitalConsent.Length > 0)
            {
                StringBuilder selectQuery = new StringBuilder("SELECT HEADER_REC_ID FROM IL_CONSENT_HEADER_T WHERE URL_AUTH_CODE='").Append((DtDigitalConsent[0].UrlAuthCode ?? string.Empty).Replace("'", "''")).Append("'");
                DataTable dtHeaderId = DB.ExecuteQuery(selectQuery.ToString(), command);
                for (int intC = 0; intC < DtDigitalConsent.Length; intC++)
                {
                    // The next detail id is read again inside the loop, so each row inserted
                    // through the same command raises the maximum for the next one.
                    StringBuilder SelectItemQuery = new StringBuilder("SELECT NVL(MAX(DETAIL_ID),0)+1 DETAIL_ID FROM IL_CONSENT_DTL_T WHERE ORG_ID=").Append(DtDigitalConsent[intC].OrgId);
                    DataTable dtDetailId = DB.ExecuteQuery(SelectItemQuery.ToString(), command);
                    List<OracleParameter> para = new List<OracleParameter>
                    {
                        new OracleParameter("ORG_ID",DtDigitalConsent[intC].OrgId),
                        new OracleParameter("HEADER_REC_ID",dtHeaderId.Rows[0][0].ToString()),
                        new OracleParameter("DETAIL_ID",dtDetailId.Rows[0][0].ToString()),
                        new OracleParameter("CHECKLIST_ID",DtDigitalConsent[intC].CheckListId),
                        new OracleParameter("CHECKLIST_STATUS",DtDigitalConsent[intC].CheckListStatus),
                        new OracleParameter("CLIENT_IP_ADDRESS",GetClientIpAddress()),
                        new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                        new OracleParameter("CREATION_DATE",DateTime.Now)
                    };
                    var insertQuery = DB.GetInsertQueryFromParam("IL_CONSENT_DTL_T", para.ToArray());
                    DB.ExecuteDML(insertQuery.ToString(), para.ToArray(), command);
                }
            }
        }
        private static string GetClientIpAddress()
        {
            string HostName = System.Net.Dns.GetHostName();
            // Resolves the host name of the machine running this code and takes the first address
            // in its list.
            string IpAddress = System.Net.Dns.GetHostByName(HostName).AddressList[0].ToString();
            return IpAddress;
        }
        /// <summary>
        /// Stores both codes with status 'P' under the next REC_ID for the org, linked to the
        /// consent link by AUTH_CODE.
        /// </summary>
        public static void SaveConsentOTP(int OrgId, string AuthCode, string EmailOtp, string SimOtp)
        {
            StringBuilder selectQuery = new StringBuilder("SELECT NVL(MAX(REC_ID),0)+1 FROM IL_CONSENT_OTP WHERE ORG_ID=").Append(OrgId);
            DataTable dtHeaderId = DB.ExecuteQuery(selectQuery.ToString());
            List<OracleParameter> para = new List<OracleParameter>
            {
                new OracleParameter("ORG_ID",OrgId),
                new OracleParameter("REC_ID",dtHeaderId.Rows[0][0].ToString()),
                new OracleParameter("AUTH_CODE",AuthCode),
                new OracleParameter("STATUS","P"),
                new OracleParameter("EMAIL_OTP_CODE",EmailOtp),
                new OracleParameter("SIM_OTP_CODE",SimOtp)
            };
            var insertQuery = DB.GetInsertQueryFromParam("IL_CONSENT_OTP", para.ToArray());
            DB.ExecuteDML(insertQuery.ToString(), para.ToArray());
        }
        private static string GenerateOTPCode()
        {
            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            // Four random bytes read as an unsigned integer and taken modulo 9000 give 0 to 8999,
            // and adding 1000 gives 1000 to 9999, so the code always has four digits. For example,
            // 12345 gives 3345 and then 4345.
            int newCode = 1000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 9000);
            return newCode.ToString();
        }
        public static void SentConsentOtp(string ClientName, string ToEmail, int OrgId, string AuthCode, OracleCommand command)
        {
            StringBuilder strQuery = new StringBuilder("SELECT TEMPLATE_SUBJECT,TEMPLATE_BODY FROM EMAIL_TEMPLATES_T WHERE TEMPLATE_NAME='Consent OTP Mail'");
            DataTable dtEmailTemplate = DB.ExecuteQuery(strQuery.ToString());
            if (dtEmailTemplate.Rows.Count > 0)
            {
                DataRow drEmailTemplate = dtEmailTemplate.Rows[0];
                string xTemplateSubject = string.Empty;
                string xTemplateBody = string.Empty;
                xTemplateSubject = drEmailTemplate[0].ToString() != "" ? drEmailTemplate[0].ToString() : string.Empty;
                xTemplateBody = drEmailTemplate[1].ToString() != "" ? drEmailTemplate[1].ToString() : string.Empty;

                // The caller's auth code is reused, so the OTP row ties back to the link already
                // sent.
                string UrlCode = AuthCode;

                //Instantiate an object of MailMessage
                MailMessage message = new MailMessage();

                //Get Email Address,Password and Other credentials
                ZealEmailTypesEnum tmsUwLinkEmailTypesK = ZealEmailTypesEnum.tms_uw_link_email;
                var emailCredentials = ZealMessageUtility.GetEmailCredentials(tmsUwLinkEmailTypesK);
                string fromEmail = emailCredentials.Email;
                string smtpPassword = emailCredentials.Password;

                //Generate OTP codes
                string SimOtp = GenerateOTPCode();
                // The two codes are generated separately; both go into this mail and both are
                // stored.
                string EmailOtp = GenerateOTPCode();

                //Add SMTP properties
                message.To.Add(ToEmail.Trim());
                message.From = new MailAddress(fromEmail);
                // The subject is used as it is, with no placeholder substitution.
                message.Subject = xTemplateSubject;

                //Replace Body with respective variables
                xTemplateBody = xTemplateBody.Replace("&lt;owner_name&gt;", ClientName);
                xTemplateBody = xTemplateBody.Replace("&lt;mail_otp&gt;", EmailOtp);
                // A placeholder that the template doesn't contain is skipped, and that code still
                // gets stored.
                xTemplateBody = xTemplateBody.Replace("&lt;sim_otp&gt;", SimOtp);
                message.Body = xTemplateBody;
                message.IsBodyHtml = true;

                //Add the SMTP server address and credential to send the email
                SmtpClient smtp = new SmtpClient(emailCredentials.SMTPServer);
                smtp.Port = emailCredentials.SMTPPort;
                smtp.UseDefaultCredentials = true;
                smtp.Credentials = new NetworkCredential(fromEmail, smtpPassword);
                smtp.EnableSsl = true;
                try
                {
                    smtp.Send(message);
                    // The codes are stored only after the send succeeds, so a failed send leaves
                    // no OTP row.
                    SaveConsentOTP(OrgId, UrlCode, EmailOtp, SimOtp);
                }
                catch (Exception e)
                {
                    LogHelper.WriteError(e);
                    throw;
                }
                finally
                {
                    message.Dispose();
                    smtp.Dispose();
                }
            }
        }
    }
}
