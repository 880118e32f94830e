/*
 * Checks age-related beneficiary and guardian fields taken from lists of Oracle parameters, and
 * loads uploaded DataTable rows into Oracle tables for bulk PR records, filer CNICs and partner
 * referees. Each check method returns an empty string when the input passes and a user-facing
 * message when it fails. The upload methods run every query through the OracleCommand the caller
 * passes in. They compute new IDs as the table's max ID plus one just before each insert, and they
 * send inserts through ExecuteQuery, which turns a unique-key violation into a CustomException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// A missing DOB fails at once. After that, a CNIC is only demanded when the beneficiary is
        /// 18 or older, so a minor with no CNIC passes.
        /// </summary>
        public string CheckForCNIC(List<OracleParameter> parameters)
        {
            CommonLabelsDataModel resLabel = new CommonLabelsDataModel();
            string CNIC = parameters.FirstOrDefault(p => p.ParameterName == "BENEFICIARY_CNIC")?.Value?.ToString();
            string BeneficiaryDOB = parameters.FirstOrDefault(p => p.ParameterName == "BENEFICIARY_DOB")?.Value?.ToString();

            if (string.IsNullOrEmpty(BeneficiaryDOB))
            {
                return "DOB is missing.";
            }

            // The DOB is normalised to dd/MM/yyyy using the culture member, then parsed back with
            // that exact format to get a DateTime for GetItemAge. A value Convert.ToDateTime
            // cannot parse throws here instead of returning a message.
            BeneficiaryDOB = Convert.ToDateTime(BeneficiaryDOB, culture).ToString("dd/MM/yyyy");
            // GetItemAge's result is turned into a string and then an int before the comparison.
            // The "NA" and "A" arguments are passed as they stand.
            int BeneficiaryAge = new InsuredCalculationService().GetItemAge(BeneficiaryDOB.ToDateTime("dd/MM/yyyy").Value, DateTime.Now, "NA", "A").ToString().ToInt32();

            // The boundary is inclusive: an age of exactly 18 counts as adult and needs a CNIC.
            if (BeneficiaryAge >= 18)
            {
                if (string.IsNullOrEmpty(CNIC))
                {
                    return "Please Enter " + resLabel.CNICNo;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Beneficiaries under 18 must come with IS_GUARDIAN set. A missing DOB is reported before
        /// any guardian check is made.
        /// </summary>
        public string CheckForMinorBeneficiary(List<OracleParameter> parameters)
        {
            string BeneficiaryDOB = parameters.FirstOrDefault(p => p.ParameterName == "BENEFICIARY_DOB")?.Value?.ToString();
            string GuardianFlag = parameters.FirstOrDefault(p => p.ParameterName == "IS_GUARDIAN")?.Value?.ToString();
            if (string.IsNullOrEmpty(BeneficiaryDOB))
            {
                return "Date of Birth is required.";
            }

            BeneficiaryDOB = Convert.ToDateTime(BeneficiaryDOB, culture).ToString("dd/MM/yyyy");
            int BeneficiaryAge = new InsuredCalculationService().GetItemAge(BeneficiaryDOB.ToDateTime("dd/MM/yyyy").Value, DateTime.Now, "NA", "A").ToString().ToInt32();

            // Only the exact, case-sensitive value "Y" counts as a guardian. An empty flag, "N" or
            // "y" all fail for a minor, so age 17 with flag "y" returns the message.
            if (BeneficiaryAge < 18 && (string.IsNullOrEmpty(GuardianFlag) || GuardianFlag != "Y"))
            {
                return "Age is less than 18; a guardian is required.";
            }

            return string.Empty;
        }

        /// <summary>
        /// A missing guardian DOB passes. Only a DOB that is present and gives an age under 18
        /// fails, so this check does not make a guardian mandatory.
        /// </summary>
        public string CheckForMinorGuardian(List<OracleParameter> parameters)
        {
            string GuardianDOB = parameters.FirstOrDefault(p => p.ParameterName == "GUARDIAN_DOB")?.Value?.ToString();

            if (!(string.IsNullOrEmpty(GuardianDOB)))
            {
                GuardianDOB = Convert.ToDateTime(GuardianDOB, culture).ToString("dd/MM/yyyy");
                int guardianAge = new InsuredCalculationService().GetItemAge(GuardianDOB.ToDateTime("dd/MM/yyyy").Value, DateTime.Now, "NA", "A").ToString().ToInt32();

                if (guardianAge < 18)
                {
                    return "Guardian age is less than 18.";
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// Every row is written to IL_PR_UPLOAD_T whether or not it is valid. Missing fields are
        /// recorded in the row's ERROR_MESSAGE column rather than rejecting the row.
        /// </summary>
        public void UploadBulkPR(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command, string ExtraUploadValues)
        {
            string BULK_PR_ID = "0";
            string BRANCH_ID = string.Empty;
            string APPLICATION_ID = string.Empty;

            // A null, empty or "0" value keeps the defaults: OrgId as passed, BULK_PR_ID "0", and
            // empty branch and application IDs. Otherwise the value is read positionally as org,
            // bulk PR ID, branch and application, so "10,55,3,7" sets all four. Fewer than four
            // comma parts throws IndexOutOfRangeException.
            if (!(string.IsNullOrEmpty(ExtraUploadValues) || ExtraUploadValues == "0"))
            {
                string[] extraparams = ExtraUploadValues.Split(',');

                OrgId = extraparams[0];
                BULK_PR_ID = extraparams[1];
                BRANCH_ID = extraparams[2];
                APPLICATION_ID = extraparams[3];
            }
            if (dt.Rows.Count > 0)
            {
                // Dates in the sheet are parsed with en-US rules, so a slash-separated date is
                // read month first.
                CultureInfo culture = new CultureInfo("en-US");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The next RECORD_ID is queried inside the loop, so each row sees the row
                    // inserted just before it on the same command. On an empty table NVL turns the
                    // null max into 0, which gives 1.
                    var row_no = DB.ExecuteQuery("SELECT " + DBSyntax.NVL + "(max(RECORD_ID),0)+1 FROM IL_PR_UPLOAD_T", command);
                    int RECORD_ID = Convert.ToInt32(row_no.Rows[0][0].ToString());
                    // Cells are read by fixed column index, and the order differs from the
                    // variable order: column 8 feeds CLEAR_COMMENTS and column 10 feeds
                    // CHEQUE_TAG.
                    string POLICY_DATE = dt.Rows[i][0].ToString();
                    string POLICY_NO = dt.Rows[i][1].ToString();
                    string DRAWN_BANK = dt.Rows[i][2].ToString();
                    string DRAWN_BRANCH = dt.Rows[i][3].ToString();
                    string CHEQUE_DATE = dt.Rows[i][4].ToString();
                    string OPP_BRANCH = dt.Rows[i][5].ToString();
                    string CHQ_BANK = dt.Rows[i][6].ToString();
                    string CHEQUE_TAG = dt.Rows[i][10].ToString();
                    string REGULAR_AMOUNT = dt.Rows[i][9].ToString();
                    string TOP_UP_AMOUNT = dt.Rows[i][11].ToString();
                    string REMARKS = dt.Rows[i][12].ToString();
                    string CLEAR_TAG = dt.Rows[i][13].ToString();
                    string CLEAR_COMMENTS = dt.Rows[i][8].ToString(); ;

                    // Column 14 seeds the message, so any error text already in the sheet is kept
                    // and the checks below add to it.
                    string ERROR_MESSAGE = dt.Rows[i][14].ToString();


                    // Each empty field appends a tag named after its database column, not the
                    // variable. For example, an empty OPP_BRANCH is reported as INSTRUMENT_NUMBER
                    // and an empty CHEQUE_TAG as BANK_ACCOUNT.
                    if (string.IsNullOrEmpty(POLICY_NO))
                    {
                        ERROR_MESSAGE += " POLICY_NO IS NULL |";
                    }
                    if (string.IsNullOrEmpty(DRAWN_BANK))
                    {
                        ERROR_MESSAGE += " DRAWN_BANK IS NULL |";
                    }
                    if (string.IsNullOrEmpty(DRAWN_BRANCH))
                    {
                        ERROR_MESSAGE += " DRAWN_BRANCH IS NULL |";
                    }
                    if (string.IsNullOrEmpty(CHEQUE_DATE))
                    {
                        ERROR_MESSAGE += " INSTRUMENT_DATE IS NULL |";
                    }
                    if (string.IsNullOrEmpty(OPP_BRANCH))
                    {
                        ERROR_MESSAGE += " INSTRUMENT_NUMBER IS NULL |";
                    }
                    if (string.IsNullOrEmpty(CHQ_BANK))
                    {
                        ERROR_MESSAGE += " INSTRUMENT_TYPE IS NULL |";
                    }
                    if (string.IsNullOrEmpty(CHEQUE_TAG))
                    {
                        ERROR_MESSAGE += " BANK_ACCOUNT IS NULL |";
                    }
                    if (string.IsNullOrEmpty(REGULAR_AMOUNT))
                    {
                        ERROR_MESSAGE += " REGULAR_AMOUNT IS NULL |";
                    }
                    if (string.IsNullOrEmpty(TOP_UP_AMOUNT))
                    {
                        ERROR_MESSAGE += " TOPUP_AMOUNT IS NULL |";
                    }
                    if (string.IsNullOrEmpty(REMARKS))
                    {
                        ERROR_MESSAGE += " REMARKS IS NULL |";
                    }
                    // The two CLEAR tags are appended without the " |" separator the other tags
                    // use.
                    if (string.IsNullOrEmpty(CLEAR_TAG))
                    {
                        ERROR_MESSAGE += " CLEAR_TAG IS NULL";
                    }
                    if (string.IsNullOrEmpty(CLEAR_COMMENTS))
                    {
                        ERROR_MESSAGE += "CLEAR_COMMENTS IS NULL";
                    }

                    // These parameter names become the column names of the generated insert, so
                    // each name must match a column of IL_PR_UPLOAD_T.
                    List<OracleParameter> param = new List<OracleParameter>();
                    param.Add(new OracleParameter("ORG_ID", OrgId));
                    param.Add(new OracleParameter("BRANCH_ID", BRANCH_ID));
                    param.Add(new OracleParameter("APPLICATION_ID", APPLICATION_ID));
                    param.Add(new OracleParameter("BULK_PR_ID", BULK_PR_ID));
                    param.Add(new OracleParameter("RECORD_ID", RECORD_ID));
                    param.Add(new OracleParameter("POLICY_NO", POLICY_NO));
                    param.Add(new OracleParameter("DRAWN_BANK", DRAWN_BANK));
                    param.Add(new OracleParameter("DRAWN_BRANCH", DRAWN_BRANCH));
                    param.Add(new OracleParameter("INSTRUMENT_NUMBER", OPP_BRANCH));
                    param.Add(new OracleParameter("INSTRUMENT_TYPE", CHQ_BANK));

                    // A date parameter is only added when its cell is non-empty, so a blank date
                    // leaves that column out of the insert. A non-empty date that cannot be parsed
                    // throws and stops the upload at that row.
                    if (!string.IsNullOrEmpty(POLICY_DATE))
                    {
                        param.Add(new OracleParameter("PR_DATE", Convert.ToDateTime(POLICY_DATE, culture)));
                    }
                    if (!string.IsNullOrEmpty(CHEQUE_DATE))
                    {
                        param.Add(new OracleParameter("INSTRUMENT_DATE", Convert.ToDateTime(CHEQUE_DATE, culture)));
                    }
                    param.Add(new OracleParameter("BANK_ACCOUNT", CHEQUE_TAG));
                    param.Add(new OracleParameter("REGULAR_AMOUNT", REGULAR_AMOUNT));
                    param.Add(new OracleParameter("TOPUP_AMOUNT", TOP_UP_AMOUNT));
                    param.Add(new OracleParameter("REMARKS", REMARKS));
                    param.Add(new OracleParameter("CLEAR_TAG", CLEAR_TAG));
                    param.Add(new OracleParameter("CLEAR_COMMENTS", CLEAR_COMMENTS));
                    param.Add(new OracleParameter("ERROR_MESSAGE", ERROR_MESSAGE));
                    param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    string query = DB.GetInsertQueryFromParam("IL_PR_UPLOAD_T", param.ToArray());
                    ExecuteQuery(query.ToString(), param.ToArray(), command);
                }
            }
        }


        /// <summary>
        /// ExtraUploadValues, when given, supplies payroll_id and payroll_period_id in that order.
        /// Each row's first column is a CNIC. A CNIC already in Upload_filer_l_Payload_T throws a
        /// CustomException, which ends the loop, and rows inserted earlier in the same call stay on
        /// the command.
        /// </summary>
        public void UploadFilerList(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command, string ExtraUploadValues)
        {
            string payroll_id = string.Empty;
            string payroll_period_id = string.Empty;
            if (!(string.IsNullOrEmpty(ExtraUploadValues) || ExtraUploadValues == "0"))
            {
                string[] extraparams = ExtraUploadValues.Split(',');

                payroll_id = extraparams[0];
                payroll_period_id = extraparams[1];
            }
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string CNIC = dt.Rows[i][0].ToString();
                    // Single quotes in the CNIC are doubled so the value stays one SQL string
                    // literal inside the concatenated query.
                    DataTable checkCNIC = DB.ExecuteQuery("SELECT CNIC FROM Upload_filer_l_Payload_T WHERE CNIC='" + CNIC.Replace("'", "''") + "'", command);
                    if (checkCNIC.Rows.Count == 0)
                    {
                        // The max-plus-one ID is read only after the duplicate check passes, so a
                        // rejected CNIC uses up no ID.
                        var row_no = DB.ExecuteQuery("SELECT " + DBSyntax.NVL + "(max(Upload_filer_ID),0)+1 FROM Upload_filer_l_Payload_T", command);
                        int Upload_filer_ID = Convert.ToInt32(row_no.Rows[0][0].ToString());
                        List<OracleParameter> param = new List<OracleParameter>();
                        param.Add(new OracleParameter("ORG_ID", OrgId));
                        param.Add(new OracleParameter("Upload_filer_ID", Upload_filer_ID));
                        param.Add(new OracleParameter("payroll_id", payroll_id));
                        param.Add(new OracleParameter("payroll_period_id", payroll_period_id));
                        param.Add(new OracleParameter("CNIC", CNIC));
                        param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                        string query = DB.GetInsertQueryFromParam("Upload_filer_l_Payload_T", param.ToArray());
                        ExecuteQuery(query.ToString(), param.ToArray(), command);
                    }
                    else
                    {

                        throw new CustomException("Record with CNIC: " + CNIC + " already exists.");
                    }
                }
            }
        }
        /// <summary>
        /// The partner ID comes only from the first row's first column and is applied to every row.
        /// Column 0 of later rows is never read, and an empty table throws at row 0.
        /// </summary>
        public void UploadPartnerReferee(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command, string ExtraUploadValues)
        {
            string PRTNR_ID = dt.Rows[0][0].ToString();
            // When not appending, all existing referees for this org and partner are deleted
            // before the new rows are inserted. The result replaces the old list instead of adding
            // to it.
            if (!AppendRecords)
            {
                var param = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("PARTNER_ID", PRTNR_ID)
                };
                DB.DeleteRecord("AM_PARTNER_REFREE_T", param, command);

            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // DBNull cells convert to empty strings, so a row missing either the employee ID
                // or the name is skipped by the check below without any error.
                string EMP_ID = dt.Rows[i][1].ToString() ?? string.Empty;
                string EMP_NAME = dt.Rows[i][2].ToString() ?? string.Empty;
                if (!string.IsNullOrEmpty(EMP_ID) && !string.IsNullOrEmpty(EMP_NAME))
                {
                    List<OracleParameter> param = new List<OracleParameter>();
                    param.Add(new OracleParameter("ORG_ID", OrgId));
                    param.Add(new OracleParameter("PARTNER_ID", PRTNR_ID));
                    param.Add(new OracleParameter("EMP_ID", EMP_ID));
                    param.Add(new OracleParameter("EMP_NAME", EMP_NAME));
                    param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    string query = DB.GetInsertQueryFromParam("AM_PARTNER_REFREE_T", param.ToArray());
                    ExecuteQuery(query.ToString(), param.ToArray(), command);
                }
            }
        }

        /// <summary>
        /// Every insert in these uploads passes through here. Each failure is logged first. An
        /// Oracle ORA-00001 unique-constraint error is replaced by a CustomException with a generic
        /// duplicate message, and any other exception is rethrown with `throw;`, which keeps its
        /// original stack trace.
        /// </summary>
        public void ExecuteQuery(string query, OracleParameter[] query_params, OracleCommand command)
        {
            try
            {
                DB.ExecuteDML(query.ToString(), query_params, command);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                if (ex.Message.Contains("ORA-00001"))
                {
                    throw new CustomException("Record Already Exists");
                }
                else
                {
                    throw;
                }
            }
        }
    }
}
