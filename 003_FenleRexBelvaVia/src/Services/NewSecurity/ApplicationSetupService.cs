/*
 * Keeps the application-wide settings as one row of SM_APPLICATION_SETUP_T. These cover file
 * upload limits and paths, SMTP details, password rules, URLs and display options. GetData reads
 * the table, and each path getter calls it again and takes a column from the first row. Save
 * replaces the stored settings whole: inside one TransactionHandler delegate it deletes every row,
 * then inserts a single row built from the record with SERIAL_NO 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.BelvaVia.Utils;
using System.Net.Mail;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.BelvaVia.Services.NewSecurity
{
    public class ApplicationSetupService
    {
        public DataTable GetData()
        {
            string query;
            query = "select * from SM_APPLICATION_SETUP_T";
            return DB.ExecuteQuery(query);
        }

        public string GetAdminUploadPath()
        {
            DataTable dt = GetData();
            // Rows[0] needs the table to hold a row, so Save must have run at least once; on an
            // empty table the row indexer throws instead of returning a path.
            return dt.Rows[0]["ADMIN_UPLOAD_PATH"].ToString();
        }

        public string GetUserUploadPath()
        {
            DataTable dt = GetData();
            // Each getter issues its own query, so reading both paths costs two round trips.
            return dt.Rows[0]["USER_UPLOAD_PATH"].ToString();
        }

        public void SendTestEmail(ApplicationSetup record)
        {
            
           
        }

        public void Save(ApplicationSetup record)
        {

            TransactionHandler transactionHandler_class = new TransactionHandler();
            // The delete and the insert both use the command handed to this delegate, tying them
            // to the transaction that ExecuteTransaction runs.
            TransactionHandler.TransactionBody T1 = delegate (OracleCommand command)
            {
                // Clearing the table first keeps it at a single row no matter how many times Save
                // runs, and means no column is carried over from the previous settings; every
                // value comes from the record.
                string query = "delete from SM_APPLICATION_SETUP_T";
                DB.ExecuteDML(query, command);

                List<OracleParameter> OracleParameterList = new List<OracleParameter>();
                // SERIAL_NO is always 1 because only one row is ever kept.
                OracleParameterList.Add(new OracleParameter("SERIAL_NO", 1));
                OracleParameterList.Add(new OracleParameter("FILE_EXTENSIONS_ALLOWED",record.FILE_EXTENSIONS_ALLOWED));
                OracleParameterList.Add(new OracleParameter("FILE_SIZE_LIMIT",record.FILE_SIZE_LIMIT));
                OracleParameterList.Add(new OracleParameter("TEXT_INPUT_MAXLENGTH",record.TEXT_INPUT_MAXLENGTH));
                OracleParameterList.Add(new OracleParameter("COMPANY_LOGO",record.COMPANY_LOGO));
                OracleParameterList.Add(new OracleParameter("ADMIN_OPEN_FORM",record.ADMIN_OPEN_FORM));
                OracleParameterList.Add(new OracleParameter("ADMIN_UPLOAD_PATH",record.ADMIN_UPLOAD_PATH));
                OracleParameterList.Add(new OracleParameter("USER_UPLOAD_PATH",record.USER_UPLOAD_PATH));
                OracleParameterList.Add(new OracleParameter("EMPLOYEE_FORM_TYPE_ID",record.EMPLOYEE_FORM_TYPE_ID));
                OracleParameterList.Add(new OracleParameter("SMTP_SERVER",record.SMTP_SERVER));
                OracleParameterList.Add(new OracleParameter("SMTP_EMAIL",record.SMTP_EMAIL));
                OracleParameterList.Add(new OracleParameter("SMTP_PASSWORD",record.SMTP_PASSWORD));
                OracleParameterList.Add(new OracleParameter("SMTP_PORT",record.SMTP_PORT));
                OracleParameterList.Add(new OracleParameter("EMAIL_SECURE",record.EMAIL_SECURE));
                OracleParameterList.Add(new OracleParameter("COMPANY_NAME", record.COMPANY_NAME));
                OracleParameterList.Add(new OracleParameter("PASSWORD_EXPIRY_DAYS", record.PASSWORD_EXPIRY_DAYS));
                OracleParameterList.Add(new OracleParameter("PASSWORD_MIN_LENGTH", record.PASSWORD_MIN_LENGTH));
                OracleParameterList.Add(new OracleParameter("MAX_LOGIN_ATTEMPTS", record.MAX_LOGIN_ATTEMPTS));
                OracleParameterList.Add(new OracleParameter("PASS_INCL_ALPH_UC", record.PASS_INCL_ALPH_UC));
                OracleParameterList.Add(new OracleParameter("PASS_INCL_ALPH_LC", record.PASS_INCL_ALPH_LC));
                OracleParameterList.Add(new OracleParameter("PASS_INCL_NUM", record.PASS_INCL_NUM));
                OracleParameterList.Add(new OracleParameter("PASS_INCL_SC", record.PASS_INCL_SC));
                OracleParameterList.Add(new OracleParameter("PASS_SC_LIST", record.PASS_SC_LIST));
                OracleParameterList.Add(new OracleParameter("PASS_EXPIRY_DAYS_WARNING", record.PASS_EXPIRY_DAYS_WARNING));
                OracleParameterList.Add(new OracleParameter("USER_ACTIVATION_URL", record.USER_ACTIVATION_URL));
                OracleParameterList.Add(new OracleParameter("PASSWORD_RESET_URL", record.PASSWORD_RESET_URL));
                OracleParameterList.Add(new OracleParameter("NEW_USER_VIDEO_LINK", record.NEW_USER_VIDEO_LINK));
                OracleParameterList.Add(new OracleParameter("SEND_EMAIL_ON_SUBMIT", record.SEND_EMAIL_ON_SUBMIT));
                OracleParameterList.Add(new OracleParameter("SEND_EMAIL_ON_RETURN", record.SEND_EMAIL_ON_RETURN));
                OracleParameterList.Add(new OracleParameter("LOGIN_VIDEO_BACKGROUND", record.LOGIN_VIDEO_BACKGROUND));
                OracleParameterList.Add(new OracleParameter("DEFAULT_THEME", record.DEFAULT_THEME));
                // The row is recreated on every save, so CREATED_BY and CREATION_DATE record the
                // latest save, and no LAST_UPDATED columns are written.
                OracleParameterList.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                OracleParameterList.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("SM_APPLICATION_SETUP_T", OracleParameterList.ToArray(), command);
            };
            // Nothing is deleted or inserted until this call runs the delegate.
            transactionHandler_class.ExecuteTransaction(T1);




        }
    }
}
