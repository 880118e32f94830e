/*
 * Sends one birthday greeting email per organization per day and records each day's attempt in
 * BIRTHDAY_EMAIL_LOG_T, so a repeat run on the same day reuses the logged row instead of building
 * a new one. SentBirthdayEmail runs inside a transaction and passes its OracleCommand to
 * CheckBirthdayEmailLog. That method returns today's log row, or first builds one from
 * GetBirthdaySetupConfig and GetMaxId and inserts it. The send step reads the row by column
 * position and builds an HTML message: today's celebrants go in To, other alerted employees in
 * Bcc, with an inline template image. A status of 'F' marks a row still to send; 'T' marks one
 * already sent or one with nobody to greet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.HCM;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.HCM
{
    public class BirthdayEmailService
    {
        /// <summary>
        /// Reads the active template for the organization and, through three scalar subqueries, the
        /// semicolon-joined emails and names of employees whose birth month and day equal today's,
        /// plus the emails of all other alerted employees for Bcc. Only the first result row is
        /// read. If there is no template row, no birthday today, or any exception (which is only
        /// logged), the returned model may be partly or wholly unset.
        /// </summary>
        private static BirthdayEmailHdModel GetBirthdaySetupConfig(int OrgId, OracleCommand command)
        {
            BirthdayEmailHdModel model = new BirthdayEmailHdModel();
            try
            {
                OracleParameter[] pms = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId) };
                StringBuilder sbQry = new StringBuilder("SELECT " +
                                                        "(SELECT LISTAGG(OFFICIALEMAIL,';') AS TO_EMAIL " +
                                                        "FROM Employee WHERE ORG_ID=:ORG_ID AND " +
                                                        "TO_CHAR(BIRTHDATE, 'MMDD')=TO_CHAR(sysdate,'MMDD') " +
                                                        "AND BIRTHDAY_ALERT ='Y' AND EMPLOYEESTATUS <>6066 AND OFFICIALEMAIL IS NOT NULL) TO_EMAIL,");

                // When MIDDLENAME is null the pieces still join, leaving a double space, e.g. "Ann
                // Lee".
                sbQry.Append("(SELECT LISTAGG(FIRSTNAME || ' ' || COALESCE(MIDDLENAME, '') || ' ' || LASTNAME,';') AS TO_EMAIL " +
                            "FROM Employee WHERE ORG_ID=:ORG_ID AND " +
                            "TO_CHAR(BIRTHDATE, 'MMDD')=TO_CHAR(sysdate,'MMDD') " +
                            "AND BIRTHDAY_ALERT ='Y' AND EMPLOYEESTATUS <>6066 AND OFFICIALEMAIL IS NOT NULL) TO_EMAIL_NAME,");

                sbQry.Append("(SELECT LISTAGG(OFFICIALEMAIL,';')  FROM Employee WHERE ORG_ID=:ORG_ID AND TO_CHAR(BIRTHDATE, 'MMDD') <> " +
                             "TO_CHAR(sysdate,'MMDD') AND BIRTHDAY_ALERT ='Y' AND EMPLOYEESTATUS <> 6066 AND OFFICIALEMAIL IS NOT NULL) AS BCC_EMAIL,");

                sbQry.Append("EMAIL_ID,EMAIL_DESCRIPTION,EMAIL_SUBJECT,EMAIL_BODY,SIGNATURE,SIGNATURE2 FROM HR_DOB_EMAIL_TEMPLATE_HD_T WHERE ORG_ID=:ORG_ID AND ACTIVE='Y'");

                DataTable dt = DB.ExecuteQuery(sbQry.ToString(), pms, command);
                if (dt.Rows.Count > 0)
                {
                    // Columns are read by position, so these indexes must follow the SELECT order:
                    // 0 to-list, 1 names, 2 Bcc, 3 EMAIL_ID, 5 subject, 6 body, 7 and 8
                    // signatures; index 4, the description, is not read.
                    string to_email = dt.Rows[0][0].ToString();
                    string reciever_name = dt.Rows[0][1].ToString();
                    string to_bcc = dt.Rows[0][2].ToString();
                    string email_id = dt.Rows[0][3].ToString();
                    string signature = dt.Rows[0][7].ToString();
                    string signature_2 = dt.Rows[0][8].ToString();
                    string email_subject = dt.Rows[0][5].ToString();
                    string email_body = dt.Rows[0][6].ToString();
                    // With no birthday today, none of the template fields are copied, so the
                    // caller sees null subject, body and signatures as well as a null TO_EMAIL.
                    if (!string.IsNullOrEmpty(to_email))
                    {
                        model.TO_EMAIL = to_email;
                        model.TO_BCC = to_bcc;
                        model.EMAIL_ID = email_id;
                        model.EMAIL_BODY = email_body;
                        model.SIGNATURE = signature;
                        model.EMAIL_SUBJECT = email_subject;
                        model.RECIEVER_NAME = reciever_name;
                        model.SIGNATURE_LINE2 = signature_2;
                        OracleParameter[] imgPms = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMAIL_ID", email_id) };
                        StringBuilder sqlQry = new StringBuilder("SELECT IMAGE_DESCRIPTION, IMAGE_UPLOAD_PATH FROM ");
                        sqlQry.Append(" (SELECT IMAGE_DESCRIPTION, IMAGE_UPLOAD_PATH FROM HR_DOB_EMAIL_TEMPLATE_DTL_T ");
                        // Random ordering cut to ROWNUM <= 1 picks one image at random, so Detail
                        // holds at most one entry and reruns may pick a different image; the
                        // caller stores the chosen one in the log.
                        sqlQry.Append(" WHERE ORG_ID = :ORG_ID AND EMAIL_ID = :EMAIL_ID ORDER BY DBMS_RANDOM.VALUE) WHERE ROWNUM <= 1");
                        DataTable img = DB.ExecuteQuery(sqlQry.ToString(), imgPms, command);
                        foreach (DataRow row in img.Rows)
                        {
                            BirthdayEmailDetailModel dtlmodel = new BirthdayEmailDetailModel();
                            dtlmodel.IMAGE_DESCRIPTION = row["IMAGE_DESCRIPTION"].ToString();
                            dtlmodel.IMAGE_PATH = row["IMAGE_UPLOAD_PATH"].ToString();
                            model.Detail.Add(dtlmodel);
                        }
                    }
                    else
                    {
                        LogHelper.WriteError("Process break as not detect any birthday today:Code block GetBirthdaySetupConfig");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
            }
            return model;
        }

        private static int GetMaxId(int OrgId, OracleCommand command)
        {
            // The next id is the organization's highest REC_ID plus one, starting at 1 when the
            // table has no rows for it: ids 1 to 7 give 8.
            DataTable dt = DB.ExecuteQuery("SELECT NVL(MAX(REC_ID),0)+1 AS REC_ID FROM BIRTHDAY_EMAIL_LOG_T WHERE ORG_ID=" + OrgId.ToString(), command);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString().ToInt32();
            else
                return 1;
        }

        /// <summary>
        /// Returns today's log rows for the organization. When there are none, it first inserts one
        /// and returns just that row, so both paths yield the same column layout.
        /// </summary>
        private static DataTable CheckBirthdayEmailLog(int OrgId, OracleCommand command)
        {
            StringBuilder sbQry = new StringBuilder("SELECT ");
            sbQry.Append(" ORG_ID,REC_ID,STATUS,EMAIL_SUBJECT,EMAIL_BODY,EMAIL_SIGNATURE,TO_EMAIL,BCC_EMAIL,IMAGE_NAME,SIGNATURE2");
            sbQry.Append(" ,EMAIL_TO_NAME ");
            sbQry.Append(" FROM BIRTHDAY_EMAIL_LOG_T ");
            sbQry.Append(" WHERE ORG_ID = " + OrgId.ToString() + " ");
            // Comparing the formatted day, month and year limits the match to rows logged on the
            // current calendar day.
            sbQry.Append(" AND to_char(EMAIL_DATE,'" + DateFormats.DD_MM_YYYY + "') = to_char(sysdate,'" + DateFormats.DD_MM_YYYY + "')");
            DataTable dt = DB.ExecuteQuery(sbQry.ToString(), command);
            if (dt.Rows.Count == 0)
            {
                BirthdayEmailHdModel model = GetBirthdaySetupConfig(OrgId, command);
                // The placeholder texts contain "NOT", and the sender checks for that substring to
                // tell a missing list from a real one.
                string BccEMail = "BCC NOT FOUND";
                if (!string.IsNullOrEmpty(model.TO_BCC))
                    BccEMail = model.TO_BCC;
                string ToEMail = "TO EMAIL NOT FOUND";
                // With no birthdays the row is logged as 'T', so the day counts as handled and the
                // sender skips it; only a day with recipients gets 'F'.
                string status = "T";
                string name = null;
                string image = null;
                if (!string.IsNullOrEmpty(model.TO_EMAIL))
                {
                    ToEMail = model.TO_EMAIL;
                    status = "F";
                    name = model.RECIEVER_NAME;
                    if (model.Detail.Count > 0)
                    {
                        image = model.Detail[0].IMAGE_PATH;
                    }
                }
                int Id = GetMaxId(OrgId, command);
                List<OracleParameter> pms = new List<OracleParameter>();
                pms.Add(new OracleParameter("ORG_ID", OrgId));
                pms.Add(new OracleParameter("REC_ID", Id));
                // EMAIL_DATE comes from the database clock, the same clock the sysdate comparison
                // above uses, so the new row matches on later runs that day.
                pms.Add(new OracleParameter("EMAIL_DATE", DBSyntax.GetSysdateObject(command)));
                pms.Add(new OracleParameter("STATUS", status));
                pms.Add(new OracleParameter("EMAIL_SUBJECT", model.EMAIL_SUBJECT));
                pms.Add(new OracleParameter("EMAIL_BODY", model.EMAIL_BODY));
                pms.Add(new OracleParameter("TO_EMAIL", ToEMail));
                pms.Add(new OracleParameter("BCC_EMAIL", BccEMail));
                pms.Add(new OracleParameter("EMAIL_SIGNATURE", model.SIGNATURE));
                pms.Add(new OracleParameter("EMAIL_TO_NAME", name));
                pms.Add(new OracleParameter("SIGNATURE2", model.SIGNATURE_LINE2));
                pms.Add(new OracleParameter("IMAGE_NAME", image));
                pms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                pms.Add(new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject(command)));

                DB.InsertRecord("BIRTHDAY_EMAIL_LOG_T", pms.ToArray(), command);
                // Appending the REC_ID filter to the same query narrows the result to the row just
                // inserted.
                sbQry.Append(" AND REC_ID = " + Id.ToString());
                dt = DB.ExecuteQuery(sbQry.ToString(), command);
                return dt;
            }
            else
            {
                return dt;
            }
            
        }

        public static void SentBirthdayEmail(int OrgId)
        {
            TransactionHandler trans = new TransactionHandler();
            // All database work here, including the log insert and the status update, goes through
            // the one command handed to this delegate.
            TransactionHandler.TransactionBody trBody = delegate (OracleCommand command) 
            {
                DataTable dt = CheckBirthdayEmailLog(OrgId, command);
                DataTable orgInfo = GetOrgLogo(OrgId, command);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    // Positions follow CheckBirthdayEmailLog's column list: 1 REC_ID, 2 STATUS, 3
                    // subject, 4 body, 5 signature, 6 To, 7 Bcc, 8 image, 9 second signature, 10
                    // names.
                    string id = row[1].ToString() != "" ? row[1].ToString() : string.Empty;
                    string subject = row[3].ToString() != "" ? row[3].ToString() : string.Empty;
                    string body = row[4].ToString() != "" ? row[4].ToString() : string.Empty;
                    string signature = row[5].ToString() != "" ? row[5].ToString() : string.Empty;
                    string signature_2 = row[9].ToString() != "" ? row[9].ToString() : string.Empty;
                    string to_email = row[6].ToString() != "" ? row[6].ToString() : string.Empty;
                    string bcc = row[7].ToString() != "" ? row[7].ToString() : string.Empty;
                    string img = row[8].ToString() != "" ? row[8].ToString() : string.Empty;
                    string status = row[2].ToString() != "" ? row[2].ToString() : string.Empty;
                    string name = row[10].ToString() != "" ? row[10].ToString() : string.Empty;
                    // Takes the first organization row's LOGO_IMAGE, which is later used as a file
                    // path; an empty organization table would throw here.
                    string logo = orgInfo.Rows[0][0].ToString();
                    // Only a pending row with real recipients is sent. If sending throws, the row
                    // stays 'F' and a later run that day retries with the same logged content.
                    if (status == "F" && !to_email.Contains("NOT"))
                    {
                        MailMessage message = new MailMessage();
                        string[] bccEmails = bcc.Split(';');
                        EmailCredentials creds = ZealMessageUtility.GetEmailCredentials(ZealEmailTypesEnum.HREmail);
                        string fromEmailAddress = creds.Email;
                        string fromEmailPassword = creds.Password;
                        // Empty entries are skipped and the rest trimmed, so a trailing ';' does
                        // not add a blank address.
                        string[] emails = to_email.Split(';');
                        foreach (string email in emails)
                        {
                            if (!string.IsNullOrEmpty(email))
                            {
                                message.To.Add(email.Trim());
                            }
                        }
                        message.From = new MailAddress(fromEmailAddress);
                        message.Subject = subject;
                        // Both branches add each Bcc entry from the split exactly as stored.
                        if (!bcc.Contains("NOT"))
                        {
                            if (bccEmails.Length == 1)
                            {
                                string bccEmail = bccEmails[0];
                                message.Bcc.Add(bccEmail);
                            }
                            else
                            {
                                foreach (string bccEmail in bccEmails)
                                {
                                    message.Bcc.Add(bccEmail);
                                }
                            }
                        }
                        // Turns the joined names into a comma list, e.g. "Ann  Lee;Bob Roe"
                        // becomes "Ann  Lee,Bob Roe" in the greeting.
                        string names = name.Replace(";", ",");
                        string NonEditabletText = "<p style=\"margin-top: 30px;\">" + signature + "<br>" + signature_2 + "</p>";
                        // The img tag points at content id "image1", which resolves only when the
                        // template image below is linked; with no image the tag stays in the body.
                        string messageBody = "<html><body><p>Dear " + names + "</p><p>" + body + "</p>" + "<img src=\"cid:image1\" width=\"400\">" + NonEditabletText + "</body></html>";
                        message.Body = messageBody;
                        message.IsBodyHtml = true;
                        if (!string.IsNullOrEmpty(img))
                        {
                            string clientAttachmentPath = CacheManager.GetReserveWord("CLIENT_ATTACHMENT_PATH");
                            // Example: with root R and image a.jpg the file read is
                            // R/EmailDetailAttachments/5/1/a.jpg, and it is always loaded as JPEG.
                            string imgPath = Path.Combine(clientAttachmentPath, "EmailDetailAttachments", "5", "1", img);
                            LinkedResource inlineLogo = new LinkedResource(imgPath, "image/jpeg");
                            inlineLogo.ContentId = "image1";
                            // The linked image travels with this HTML view, which repeats the same
                            // body, so a client showing the view can resolve cid:image1.
                            AlternateView logoImagae = AlternateView.CreateAlternateViewFromString(messageBody, null, "text/html");
                            logoImagae.LinkedResources.Add(inlineLogo);
                            message.AlternateViews.Add(logoImagae);
                        }
                        // The logo is linked into the full message view, and nothing in it
                        // references the "logoImage" content id.
                        if (!string.IsNullOrEmpty(logo))
                        {
                            LinkedResource ZealLogo = new LinkedResource(logo, "image/jpeg");
                            ZealLogo.ContentId = "logoImage";
                            // Reuses the image view when one exists, so both resources share one
                            // view; otherwise a new HTML view is created for the logo.
                            AlternateView logoImage = message.AlternateViews.Count > 0 ? message.AlternateViews[0] : AlternateView.CreateAlternateViewFromString(messageBody, null, "text/html");
                            logoImage.LinkedResources.Add(ZealLogo);
                            if (message.AlternateViews.Count == 0)
                                message.AlternateViews.Add(logoImage);
                        }
                        SmtpClient client = new SmtpClient(creds.SMTPServer);
                        client.Port = creds.SMTPPort;
                        client.UseDefaultCredentials = true;
                        // The explicit network credentials set here are the ones the SMTP client
                        // sends.
                        client.Credentials = new System.Net.NetworkCredential(fromEmailAddress, fromEmailPassword);
                        client.EnableSsl = true;
                        try
                        {
                            client.Send(message);
                            // The status turns 'T' only after Send returns, so a failed send
                            // leaves the row pending.
                            StringBuilder cmd = new StringBuilder("UPDATE BIRTHDAY_EMAIL_LOG_T SET STATUS ='T' WHERE ORG_ID=" + OrgId.ToString() + " AND REC_ID=" + id);
                            DB.ExecuteDML(cmd.ToString(), command);
                        }
                        finally
                        {
                            // Runs whether or not Send succeeds; disposing the message also
                            // releases the files opened by its linked resources.
                            message.Dispose();
                            client.Dispose();
                        }
                    }
                }
            };
            trans.ExecuteTransaction(trBody);
        }

        /// <summary>
        /// Returns the organization's setup fields; SentBirthdayEmail reads only column 0,
        /// LOGO_IMAGE.
        /// </summary>
        public static DataTable GetOrgLogo(int OrgId,OracleCommand command)
        {
            StringBuilder stringBuilder = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            stringBuilder.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + OrgId.ToString());
            DataTable dt = DB.ExecuteQuery(stringBuilder.ToString());
            return dt;
        }
    }
}
