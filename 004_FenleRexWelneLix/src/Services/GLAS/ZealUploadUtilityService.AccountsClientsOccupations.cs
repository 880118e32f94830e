/*
 * Reads spreadsheet-style DataTables row by row and inserts each row into an Oracle setup table:
 * bank accounts, cheque series, chart of accounts, client employees, client profiles, occupations,
 * benefit mappings, document-reference formats, vehicle models and occupation groups. Each upload
 * method first runs a delete when AppendRecords is false, except the benefit-mapping upload, which
 * never deletes. Several methods then read the current maximum key once and hand out the next
 * numbers in memory. Every row becomes named OracleParameters that DB.GetInsertQueryFromParam
 * turns into an insert, run by ExecuteQuery on the caller's command. RowCounter is set to the
 * 1-based row number before each row's work.
 */
using HtmlAgilityPack;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Services.GLAS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Loads bank accounts into GL_BANK_ACCOUNT_T. Columns are 0 bank, 1 branch, 2 account, 3
        /// IBAN, 4 bank account code, 5 title, 6 type, 7 status and 8 COA code. No key is
        /// generated; the bank account code comes from the sheet.
        /// </summary>
        public void UploadBankAccountSetup(string OrgId, string ExtraUploadValues, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string ACCOUNT_CODE = string.Empty;
            string BRANCH_CODE = string.Empty;
            string BANK_CODE = string.Empty;
            // ExtraUploadValues of null, empty or "0" means there are no extra values. Any other
            // value must hold at least two comma-separated parts, or index [1] throws
            // IndexOutOfRangeException.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] ExtraUploadValuesArray = ExtraUploadValues.Split(',');
                ACCOUNT_CODE = ExtraUploadValuesArray[0];
                BRANCH_CODE = ExtraUploadValuesArray[1];
            }
            var sb = new StringBuilder("");
            // An empty DataTable skips the loop, so nothing is deleted or inserted.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // RowCounter holds the 1-based position of the current row, so the third row sets
                // it to 3. It is assigned before any database call for that row.
                RowCounter = i + 1;
                // The key parts come from the row's own cells, not from ExtraUploadValues. Column
                // 3 (IBAN) is read later, after the delete and the duplicate check.
                String BANK_CODE_COL = dt.Rows[i][0].ToString();
                String BRANCH_CODE_COL = dt.Rows[i][1].ToString();
                String ACCOUNT_CODE_COL = dt.Rows[i][2].ToString();
                String BANK_ACCOUNT_CODE = dt.Rows[i][4].ToString();
                // In replace mode the delete runs per row and uses that row's full key, so only
                // matching accounts are removed. Accounts not named in the sheet stay.
                if (AppendRecords == false)
                {
                    OracleParameter[] psaram1 = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("BANK_CODE", BANK_CODE_COL), new OracleParameter("BRANCH_CODE", BRANCH_CODE_COL), new OracleParameter("ACCOUNT_CODE", ACCOUNT_CODE_COL),new OracleParameter("BANK_ACCOUNT_CODE", BANK_ACCOUNT_CODE) };
                    string table = "GL_BANK_ACCOUNT_T";
                    DB.DeleteRecord(table, psaram1, command);
                }
                // Called per row after any delete of the same key and before that row's insert. A
                // matching row removed just above therefore no longer exists when the check runs.
                GLService.CheckForDuplicateBankAccountCode(BANK_ACCOUNT_CODE, command, null);
                String IBAN = dt.Rows[i][3].ToString();
                String ACCOUNT_TITLE = dt.Rows[i][5].ToString();
                String ACCOUNT_TYPE = dt.Rows[i][6].ToString();
                String ACCOUNT_STATUS = dt.Rows[i][7].ToString();
                String COA_CODE = dt.Rows[i][8].ToString();
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("BANK_CODE", BANK_CODE_COL));
                param.Add(new OracleParameter("BRANCH_CODE", BRANCH_CODE_COL));
                param.Add(new OracleParameter("ACCOUNT_CODE", ACCOUNT_CODE_COL));
                param.Add(new OracleParameter("IBAN", IBAN));
                param.Add(new OracleParameter("BANK_ACCOUNT_CODE", BANK_ACCOUNT_CODE));
                param.Add(new OracleParameter("ACCOUNT_TITLE", ACCOUNT_TITLE));
                param.Add(new OracleParameter("ACCOUNT_TYPE", ACCOUNT_TYPE));
                param.Add(new OracleParameter("ACCOUNT_STATUS", ACCOUNT_STATUS));
                param.Add(new OracleParameter("COA_CODE", COA_CODE));
                // The current user name and the local server time are stamped on every inserted
                // row.
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string table1 = "GL_BANK_ACCOUNT_T";
                // The insert text is built from the table name and the parameter list, and the
                // same array is passed to ExecuteQuery. The names and values passed to both must
                // match.
                string qry = DB.GetInsertQueryFromParam(table1, param.ToArray());
                this.ExecuteQuery(qry.ToString(), param.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads cheque series into GL_CHEQUE_SERIES_T for one bank account. The account is given
        /// by ExtraUploadValues as "bank,branch,account", and every row is stored under that
        /// account. Sheet columns are 0 effective date, 1 starting number, 2 ending number, 3
        /// current number and 4 active.
        /// </summary>
        public void UploadChequeSeriesSetup(string OrgId, string ExtraUploadValues, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string ACCOUNT_CODE = string.Empty;
            string BRANCH_CODE = string.Empty;
            string BANK_CODE = string.Empty;
            // When ExtraUploadValues is used, it needs three comma-separated parts. Fewer parts
            // make index [2] or [1] throw. When it is empty or "0", all three codes stay empty
            // strings.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] ExtraUploadValuesArray = ExtraUploadValues.Split(',');
                BANK_CODE = ExtraUploadValuesArray[0];
                BRANCH_CODE = ExtraUploadValuesArray[1];
                ACCOUNT_CODE = ExtraUploadValuesArray[2];
            }
            var sb = new StringBuilder("");
            // In replace mode a single delete, keyed on org plus the three account codes, runs
            // before the loop. This removes the account's series without touching other accounts.
            if (AppendRecords == false)
            {
                OracleParameter[] psaram1 = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("BANK_CODE", BANK_CODE), new OracleParameter("BRANCH_CODE", BRANCH_CODE), new OracleParameter("ACCOUNT_CODE", ACCOUNT_CODE) };
                string table = "GL_CHEQUE_SERIES_T";
                DB.DeleteRecord(table, psaram1, command);
            }
            // The maximum CHEQUE_SERIES_NO is taken over the whole table with no org or account
            // filter. A new series number is therefore above every stored series in the table. The
            // NVL wrapper turns an empty table into 0.
            StringBuilder qry = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CHEQUE_SERIES_NO),0)) FROM GL_CHEQUE_SERIES_T");
            System.Data.DataTable dte = DB.ExecuteQuery(qry.ToString(), command);
            // The query returns one row with one value. int.Parse throws if the maximum has a
            // fraction or falls outside the Int32 range.
            int j = int.Parse(dte.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The number goes up before use. For a stored maximum of 12 and three rows, the
                // series get 13, 14 and 15. Numbers are assigned in memory, so they are not read
                // back from the database between rows.
                j++;
                RowCounter = i + 1;
                String EFFECITVE_DATE = dt.Rows[i][0].ToString();
                String STARTING_NO = dt.Rows[i][1].ToString();
                String ENDING_NO = dt.Rows[i][2].ToString();
                String CURRENT_NO = dt.Rows[i][3].ToString();
                String ACTIVE = dt.Rows[i][4].ToString();
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("BANK_CODE", BANK_CODE));
                param.Add(new OracleParameter("BRANCH_CODE", BRANCH_CODE));
                param.Add(new OracleParameter("ACCOUNT_CODE", ACCOUNT_CODE));
                param.Add(new OracleParameter("CHEQUE_SERIES_NO", j));
                // The effective date is parsed day first, then month, then a four-digit year.
                // STARTING_NO, ENDING_NO and CURRENT_NO are passed as the raw cell text.
                param.Add(new OracleParameter("EFFECITVE_DATE", EFFECITVE_DATE.ToDateTime("dd/MM/yyyy")));
                param.Add(new OracleParameter("STARTING_NO", STARTING_NO));
                param.Add(new OracleParameter("ENDING_NO", ENDING_NO));
                param.Add(new OracleParameter("CURRENT_NO", CURRENT_NO));
                param.Add(new OracleParameter("ACTIVE", ACTIVE));
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string table1 = "GL_CHEQUE_SERIES_T";
                string qry1 = DB.GetInsertQueryFromParam(table1, param.ToArray());
                this.ExecuteQuery(qry1.ToString(), param.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads chart-of-account rows into CHART_OF_ACCOUNT_GL_T. Columns are 0 code, 1
        /// description, 2 type, 3 nature, 4 sub-nature, 5 level, 6 SL mandatory tag, 7 active and 8
        /// vertical parent. The COA code is taken straight from the sheet.
        /// </summary>
        public void UploadChartofAccountSetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {

            // In replace mode the whole table is cleared for this org through DeleteWithOrgOnly
            // before the first insert.
            if (AppendRecords == false)
            {
                DeleteWithOrgOnly("CHART_OF_ACCOUNT_GL_T", OrgId, command);
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                String COA_CODE = dt.Rows[i][0].ToString();
                String COA_DESC = dt.Rows[i][1].ToString();
                // Only COA_TYPE and SL_MANDATORY_TAG are trimmed of surrounding spaces. The other
                // cells are stored exactly as read.
                String COA_TYPE = dt.Rows[i][2].ToString().Trim();
                String COA_NATURE = dt.Rows[i][3].ToString();
                String COA_SUB_NATURE = dt.Rows[i][4].ToString();
                String COA_LEVEL = dt.Rows[i][5].ToString();
                String SL_MANDATORY_TAG = dt.Rows[i][6].ToString().Trim();
                String COA_ACTIVE = dt.Rows[i][7].ToString();
                String VERTICAL_PARENT = dt.Rows[i][8].ToString();
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("COA_CODE", COA_CODE));
                param.Add(new OracleParameter("COA_DESC", COA_DESC));
                param.Add(new OracleParameter("COA_TYPE", COA_TYPE));
                param.Add(new OracleParameter("COA_NATURE", COA_NATURE));
                param.Add(new OracleParameter("COA_SUB_NATURE", COA_SUB_NATURE));
                param.Add(new OracleParameter("COA_LEVEL", COA_LEVEL));
                param.Add(new OracleParameter("SL_MANDATORY_TAG", SL_MANDATORY_TAG));
                param.Add(new OracleParameter("COA_ACTIVE", COA_ACTIVE));
                param.Add(new OracleParameter("VERTICAL_PARENT", VERTICAL_PARENT));
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string table1 = "CHART_OF_ACCOUNT_GL_T";
                string qry = DB.GetInsertQueryFromParam(table1, param.ToArray());
                this.ExecuteQuery(qry.ToString(), param.ToArray(), command);
            }
        }

        /// <summary>
        /// Loads client employee details into GLAS_CLIENT_EMP_DTL_T, one row per sheet row. The
        /// client code comes from column 0, and EMP_DET_CODE is generated per org.
        /// </summary>
        public void UploadClientSetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {

            if (AppendRecords == false)
            {
                DeleteWithOrgOnly("GLAS_CLIENT_EMP_DTL_T", OrgId, command);
            }
            // OrgId is placed into the SQL text, so single quotes are doubled to keep the literal
            // intact. A null OrgId appends nothing and compares ORG_ID with an empty literal.
            StringBuilder qry = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(EMP_DET_CODE),0)) FROM GLAS_CLIENT_EMP_DTL_T  where ORG_ID= '").Append(OrgId?.Replace("'", "''")).Append("'");
            System.Data.DataTable dte = DB.ExecuteQuery(qry.ToString(), command);
            // In replace mode the org's rows were deleted just above, so this maximum is 0 and
            // numbering restarts at 1. In append mode, a stored maximum of 7 with two rows gives 8
            // and 9.
            int j = int.Parse(dte.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                j++;
                RowCounter = i + 1;
                String CLIENT_CODE = dt.Rows[i][0].ToString();
                String EMP_NAME = dt.Rows[i][1].ToString();
                String EMP_NUMBER = dt.Rows[i][2].ToString();
                // The date of birth is stored as the raw cell text. Only the two CNIC dates below
                // are parsed into DateTime values.
                String EMP_DOB = dt.Rows[i][3].ToString();
                String EMP_DESIGNATION = dt.Rows[i][4].ToString();
                String EMP_FATHER_NAME = dt.Rows[i][5].ToString();
                String EMP_GENDER = dt.Rows[i][6].ToString();
                String EMP_NATIONALITY = dt.Rows[i][7].ToString();
                String CNIC_NO = dt.Rows[i][8].ToString();
                String CNIC_ISSUE_DATE = dt.Rows[i][9].ToString();
                String CNIC_EXPIRY_DATE = dt.Rows[i][10].ToString();
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("CLIENT_CODE", CLIENT_CODE));
                param.Add(new OracleParameter("EMP_DET_CODE", j));
                param.Add(new OracleParameter("EMP_NAME", EMP_NAME));
                param.Add(new OracleParameter("EMP_NUMBER", EMP_NUMBER));
                param.Add(new OracleParameter("EMP_DOB", EMP_DOB));
                param.Add(new OracleParameter("EMP_DESIGNATION", EMP_DESIGNATION));
                param.Add(new OracleParameter("EMP_FATHER_NAME", EMP_FATHER_NAME));
                param.Add(new OracleParameter("EMP_GENDER", EMP_GENDER));
                param.Add(new OracleParameter("EMP_NATIONALITY", EMP_NATIONALITY));
                param.Add(new OracleParameter("CNIC_NO", CNIC_NO));
                // Both CNIC dates use the day/month/four-digit-year pattern. A cell in another
                // layout goes through ToDateTime with that same pattern.
                param.Add(new OracleParameter("CNIC_ISSUE_DATE", CNIC_ISSUE_DATE.ToDateTime("dd/MM/yyyy")));
                param.Add(new OracleParameter("CNIC_EXPIRY_DATE", CNIC_EXPIRY_DATE.ToDateTime("dd/MM/yyyy")));
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string table1 = "GLAS_CLIENT_EMP_DTL_T";
                string qry1 = DB.GetInsertQueryFromParam(table1, param.ToArray());
                this.ExecuteQuery(qry1.ToString(), param.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads client profiles into GLAS_CLIENT_SETUP_T. CLIENT_CODE is generated per org, so the
        /// sheet holds no client code. Columns are 0 description through 11 mapped user name, with
        /// column 7 holding the VAT registration date.
        /// </summary>
        public void UploadClientProfileSetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {

            if (AppendRecords == false)
            {
                DeleteWithOrgOnly("GLAS_CLIENT_SETUP_T", OrgId, command);
            }
            // The maximum is filtered by org, with the same quote doubling as the employee upload.
            // After a replace-mode delete, new client codes start at 1 for this org.
            StringBuilder qry = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CLIENT_CODE),0)) FROM GLAS_CLIENT_SETUP_T  where ORG_ID= '").Append(OrgId?.Replace("'", "''")).Append("'");
            System.Data.DataTable dte = DB.ExecuteQuery(qry.ToString(), command);
            int j = int.Parse(dte.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                j++;
                RowCounter = i + 1;
                String CLIENT_DESC = dt.Rows[i][0].ToString();
                String CLIENT_SHORT_DESC = dt.Rows[i][1].ToString();
                String GROUP_CODE = dt.Rows[i][2].ToString();
                String CLIENT_TYPE = dt.Rows[i][3].ToString();
                String NATURE_OF_BUSINESS = dt.Rows[i][4].ToString();
                String CLIENT_NATURE = dt.Rows[i][5].ToString();
                String VAT_REG_NO = dt.Rows[i][6].ToString();
                String VAT_REG_DATE = dt.Rows[i][7].ToString();
                String NAME_IN_ARABIC = dt.Rows[i][8].ToString();
                String COMMUNICATION_CHANNEL = dt.Rows[i][9].ToString();
                String ACTIVE = dt.Rows[i][10].ToString();
                String MAPPED_USERNAME = dt.Rows[i][11].ToString();
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("CLIENT_CODE", j));
                param.Add(new OracleParameter("CLIENT_DESC", CLIENT_DESC));
                param.Add(new OracleParameter("CLIENT_SHORT_DESC", CLIENT_SHORT_DESC));
                param.Add(new OracleParameter("GROUP_CODE", GROUP_CODE));
                param.Add(new OracleParameter("CLIENT_TYPE", CLIENT_TYPE));
                param.Add(new OracleParameter("NATURE_OF_BUSINESS", NATURE_OF_BUSINESS));
                param.Add(new OracleParameter("CLIENT_NATURE", CLIENT_NATURE));
                param.Add(new OracleParameter("VAT_REG_NO", VAT_REG_NO));
                param.Add(new OracleParameter("NAME_IN_ARABIC", NAME_IN_ARABIC));
                param.Add(new OracleParameter("COMMUNICATION_CHANNEL", COMMUNICATION_CHANNEL));
                param.Add(new OracleParameter("ACTIVE", ACTIVE));
                param.Add(new OracleParameter("MAPPED_USERNAME", MAPPED_USERNAME));
                // VAT_REG_DATE is read from column 7 but added near the end of the parameter list.
                // It is the only cell in this method parsed as a day-first date.
                param.Add(new OracleParameter("VAT_REG_DATE", VAT_REG_DATE.ToDateTime("dd/MM/yyyy")));
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string table1 = "GLAS_CLIENT_SETUP_T";
                string qry1 = DB.GetInsertQueryFromParam(table1, param.ToArray());
                this.ExecuteQuery(qry1.ToString(), param.ToArray(), command);
               
            }
        }

        /// <summary>
        /// Loads occupations into GLAS_OCCUPATION_SETUP_T under one CODE. The whole
        /// ExtraUploadValues string is that CODE, with no splitting. Columns are 0 description, 1
        /// class code, 2 active and 3 decision tag.
        /// </summary>
        public void UploadOccupationSetup(string OrgId, string ExtraUploadValues, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // CODE is used twice: as part of the delete key and as a stored column on every
            // inserted row.
            string CODE = ExtraUploadValues;
            if (AppendRecords == false)
            {
                OracleParameter[] psaram1 = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("CODE", CODE) };
                string table = "GLAS_OCCUPATION_SETUP_T";
                DB.DeleteRecord(table, psaram1, command);
            }
            // The maximum OCCUPATION_CODE is taken per org across all CODE values. A replace under
            // one CODE therefore continues numbering after occupations stored under other CODEs.
            // For example, other codes holding up to 20 make the first new row 21.
            StringBuilder qry = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(OCCUPATION_CODE),0)) FROM GLAS_OCCUPATION_SETUP_T  where ORG_ID= '").Append(OrgId?.Replace("'", "''")).Append("' ");
            System.Data.DataTable dte = DB.ExecuteQuery(qry.ToString(), command);
            int j = int.Parse(dte.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                j++;
                RowCounter = i + 1;
                String OCCUPATION_DESC = dt.Rows[i][0].ToString();
                String CLASS_CODE = dt.Rows[i][1].ToString();
                String ACTIVE = dt.Rows[i][2].ToString();
                String DECISION_TAG = dt.Rows[i][3].ToString();
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("OCCUPATION_CODE", j));
                param.Add(new OracleParameter("OCCUPATION_DESC", OCCUPATION_DESC));
                param.Add(new OracleParameter("CLASS_CODE", CLASS_CODE));
                param.Add(new OracleParameter("ACTIVE", ACTIVE));
                // Each inserted occupation carries the CODE that the delete above was keyed on.
                // Re-uploading the same CODE in replace mode removes these rows again.
                param.Add(new OracleParameter("CODE", CODE));
                param.Add(new OracleParameter("DECISION_TAG", DECISION_TAG));
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string table1 = "GLAS_OCCUPATION_SETUP_T";
                string qry1 = DB.GetInsertQueryFromParam(table1, param.ToArray());
                this.ExecuteQuery(qry1.ToString(), param.ToArray(), command);

            }
        }

        /// <summary>
        /// Adds benefit mappings to IL_OC_BENEFIT_MAPPING_T for one occupation and application.
        /// ExtraUploadValues is "occupation,application". Only column 0, the benefit code, is read
        /// from each row.
        /// </summary>
        public void UploadBenefitMappingOccupationSetup(string OrgId, string ExtraUploadValues, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // ExtraUploadValues must not be null and must contain a comma. A null value throws on
            // Split, and a single value throws on index [1].
            var ExtraUploadValuesArray= ExtraUploadValues.Split(',');
            string OCCUPATION_CODE = ExtraUploadValuesArray[0];
            string APPLICATION_ID = ExtraUploadValuesArray[1];
            
            // AppendRecords is not consulted here, so no delete runs and every call only adds
            // rows.
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                RowCounter = i + 1;
                String BENEFIT_CODE = dt.Rows[i][0].ToString();
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("OCCUPATION_CODE", OCCUPATION_CODE));
                param.Add(new OracleParameter("APPLICATION_ID", APPLICATION_ID));
                param.Add(new OracleParameter("BENEFIT_CODE", BENEFIT_CODE));
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string table1 = "IL_OC_BENEFIT_MAPPING_T";
                string qry1 = DB.GetInsertQueryFromParam(table1, param.ToArray());
                this.ExecuteQuery(qry1.ToString(), param.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads document-reference format lines into DOC_REF_FORMAT_DTL_T under the CODE given
        /// whole in ExtraUploadValues. Columns are 0 app id, 1 expression type, 2 expression value
        /// and 3 display order.
        /// </summary>
        public void UploadDRSetupDetail(string OrgId,string ExtraUploadValues, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // The raw ExtraUploadValues string is taken without splitting. It acts as the delete
            // key and is stored on each inserted line.
            string CODE = ExtraUploadValues;
            if (AppendRecords == false)
            {
                OracleParameter[] psaram1 = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("CODE", CODE) };
                string table = "DOC_REF_FORMAT_DTL_T";
                DB.DeleteRecord(table, psaram1, command);
            }
                // The maximum DOC_REF_ID is read across the whole table, for all orgs and codes.
                // New ids therefore continue after every stored id rather than restarting per
                // code.
                StringBuilder qry = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(DOC_REF_ID),0)) FROM DOC_REF_FORMAT_DTL_T ");
            System.Data.DataTable dte = DB.ExecuteQuery(qry.ToString(), command);
            int j = int.Parse(dte.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                j++;
                RowCounter = i + 1;
                String APP_ID = dt.Rows[i][0].ToString();
                String EXPRESSION_TYPE = dt.Rows[i][1].ToString();
                String EXPRESSION_VALUE = dt.Rows[i][2].ToString();
                String DISPLAY_ORDER = dt.Rows[i][3].ToString();
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("APP_ID", APP_ID));
                param.Add(new OracleParameter("DOC_REF_ID", j));
                param.Add(new OracleParameter("EXPRESSION_TYPE", EXPRESSION_TYPE));
                param.Add(new OracleParameter("EXPRESSION_VALUE", EXPRESSION_VALUE));
                param.Add(new OracleParameter("DISPLAY_ORDER", DISPLAY_ORDER));
                // DISPLAY_ORDER is stored as the cell text. Line order comes from that column, not
                // from the generated DOC_REF_ID.
                param.Add(new OracleParameter("CODE", CODE));
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string table1 = "DOC_REF_FORMAT_DTL_T";
                string qry1 = DB.GetInsertQueryFromParam(table1, param.ToArray());
                this.ExecuteQuery(qry1.ToString(), param.ToArray(), command);

            }
        }
        /// <summary>
        /// Loads vehicle model names into AM_VEHICLE_MODEL_T for one make. ExtraUploadValues is the
        /// make id, and column 0 is the model name.
        /// </summary>
        public void UploadVMSetup(string OrgId, string ExtraUploadValues, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string CODE = ExtraUploadValues;
            if (AppendRecords == false)
            {
                // The delete key is org plus MAKE_ID, so replacing one make leaves other makes'
                // models in place.
                OracleParameter[] psaram1 = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("MAKE_ID", CODE) };
                string table = "AM_VEHICLE_MODEL_T";
                DB.DeleteRecord(table, psaram1, command);
            }
            // MODEL_ID is numbered across the whole table, so ids stay above those of every make.
            // A stored maximum of 50 and two rows gives 51 and 52.
            StringBuilder qry = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(MODEL_ID),0)) FROM AM_VEHICLE_MODEL_T ");
            System.Data.DataTable dte = DB.ExecuteQuery(qry.ToString(), command);
            int j = int.Parse(dte.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                j++;
                RowCounter = i + 1;
                String DESCRIPTION = dt.Rows[i][0].ToString();
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("MAKE_ID", CODE));
                param.Add(new OracleParameter("MODEL_ID", j));
                param.Add(new OracleParameter("MODEL_NAME", DESCRIPTION));
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string table1 = "AM_VEHICLE_MODEL_T";
                string qry1 = DB.GetInsertQueryFromParam(table1, param.ToArray());
                this.ExecuteQuery(qry1.ToString(), param.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads occupation groups into OCCUPTION_GROUP_T. Columns are 0 code, 1 description and 2
        /// active. The group code comes from the sheet, not from a generated number.
        /// </summary>
        public void UploadOccupationGroupSetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder("");
            if (AppendRecords == false)
            {
                // In replace mode all of this org's groups are removed through DeleteWithOrgOnly
                // before inserting.
                DeleteWithOrgOnly("OCCUPTION_GROUP_T", OrgId, command);
            }
            StringBuilder qry1 = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(ORG_ID),0)) FROM OCCUPTION_GROUP_T ");
            System.Data.DataTable dte1 = DB.ExecuteQuery(qry1.ToString(), command);
            int j = int.Parse(dte1.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                j++;
                RowCounter = i + 1;
                // CODE comes from the sheet. Rows with the same code in one upload are passed
                // through as separate inserts with no check in this method.
                String CODE = dt.Rows[i][0].ToString();
                String DESCRIPTION = dt.Rows[i][1].ToString();
                String ACTIVE = dt.Rows[i][2].ToString();

                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("CODE", CODE));
                param.Add(new OracleParameter("DESCRIPTION", DESCRIPTION));
                param.Add(new OracleParameter("ACTIVE", ACTIVE));
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string table = "OCCUPTION_GROUP_T";
                string qry = DB.GetInsertQueryFromParam(table, param.ToArray());
                this.ExecuteQuery(qry.ToString(), param.ToArray(), command);

            }
        }
    }
}
