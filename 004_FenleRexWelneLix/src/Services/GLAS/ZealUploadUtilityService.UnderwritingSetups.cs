/*
 * Loads the rows of an uploaded DataTable into a set of setup tables, one public method per table,
 * and every public method follows the same pattern. Each one first calls DeleteWithOrgOnly when
 * AppendRecords is false. It then reads the table's current highest code with a MAX query and
 * walks the DataTable row by row, giving each row the next code and inserting it through
 * DB.GetInsertQueryFromParam and ExecuteQuery. Every statement runs on the OracleCommand the
 * caller passes in, so all the work shares that command's connection, and none of these methods
 * commits. The later methods scope the MAX lookup to one ORG_ID through the private QueryByOrgId
 * helper.
 */
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using static System.Net.Mime.MediaTypeNames;
using FenleRex.BelvaVia.Utils;
using System.Text;
using FenleRex.WelneLix.Models.GLAS;
using System.Web.SessionState;
using System.Security.Cryptography;
using System.Net.Mail;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Inserts one IL_MEDICAL_TEST_SETUP_T row per DataTable row, reading columns 1 to 3 by
        /// position and never reading column 0. With AppendRecords true the new codes continue
        /// after the current maximum. An empty DataTable inserts nothing, but the delete still runs
        /// when AppendRecords is false.
        /// </summary>
        public void UploadMedicalTestSetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder SQL = new StringBuilder("");



            if (AppendRecords == false)
            {
                // Runs before the MAX query below, so the starting code is computed on whatever
                // remains after this call.
                DeleteWithOrgOnly("IL_MEDICAL_TEST_SETUP_T", OrgId, command);
            }


            // NVL turns the MAX of an empty table into 0, so numbering then starts at 1. This
            // query has no ORG_ID condition, so the maximum is taken over every row in the table,
            // whichever organisation it belongs to.
            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(MEDICAL_TEST_CODE),0)) FROM IL_MEDICAL_TEST_SETUP_T ");
            DataTable BenefitAmounts = DB.ExecuteQuery(sqlbuilder.ToString(), command);


            // int.Parse needs the value's text to be a whole number within Int32 range, otherwise
            // it throws before the loop starts. Example: a maximum of 12 and a 3-row DataTable
            // give codes 13, 14 and 15.
            var TestCode = int.Parse(BenefitAmounts.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)



            {
                // Incremented before use, so the first inserted code is one above the maximum read
                // above.
                TestCode++;
                // Set before the insert, so RowCounter holds the 1-based number of the row being
                // processed while its insert runs; row index 0 is held as 1.
                RowCounter = i + 1;

                // ToString on each cell means every value is bound as a string; a DBNull cell
                // becomes an empty string rather than a database null.
                var _MEDICAL_TYPE = (dt.Rows[i][1].ToString());
                var _DESCRIPTION = (dt.Rows[i][2].ToString());
                var _ACTIVE = (dt.Rows[i][3].ToString());


                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                // TestCode is the int counter, so the code is bound as a number while the fields
                // read from the sheet are strings.
                parameters.Add(new OracleParameter("MEDICAL_TEST_CODE", TestCode));
                parameters.Add(new OracleParameter("DESCRIPTION", _DESCRIPTION));
                parameters.Add(new OracleParameter("ACTIVE", _ACTIVE));
                parameters.Add(new OracleParameter("MEDICAL_TYPE", _MEDICAL_TYPE));
                // The user name and DateTime.Now are read once per row, so rows from one upload
                // can carry slightly different creation times.
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                // The insert statement is generated from the parameter array and then executed
                // with an array made from the same list, on the caller's command.
                var sql = DB.GetInsertQueryFromParam("IL_MEDICAL_TEST_SETUP_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);


            }

        }

        /// <summary>
        /// Same flow for INDUSTRY_GROUP_T: columns 1 (description) and 2 (active flag) of each row
        /// become one group, numbered on from the table-wide MAX(GROUP_CODE).
        /// </summary>
        public void UploadIndustrySetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder SQL = new StringBuilder("");



            if (AppendRecords == false)
            {
                DeleteWithOrgOnly("INDUSTRY_GROUP_T", OrgId, command);
            }


            // Without an ORG_ID condition, codes already used by any organisation are skipped. If
            // another organisation holds 40 and this one holds nothing, the first new code here is
            // 41.
            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(GROUP_CODE),0)) FROM INDUSTRY_GROUP_T ");
            DataTable BenefitAmounts = DB.ExecuteQuery(sqlbuilder.ToString(), command);


            // One counter serves the whole loop, so the codes given out by one call are
            // consecutive.
            var GroupCode = int.Parse(BenefitAmounts.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)



            {
                GroupCode++;
                RowCounter = i + 1;

                var _DESCRIPTION = (dt.Rows[i][1].ToString());
                var _ACTIVE = (dt.Rows[i][2].ToString());


                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("GROUP_CODE", GroupCode));
                parameters.Add(new OracleParameter("DESCRIPTION", _DESCRIPTION));
                parameters.Add(new OracleParameter("ACTIVE", _ACTIVE));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                var sql = DB.GetInsertQueryFromParam("INDUSTRY_GROUP_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);


            }

        }

        /// <summary>
        /// Writes FINANCIAL_SETUP_T rows from columns 1 (description) and 2 (type), with
        /// FINANCIAL_ID continuing after the table-wide maximum. Values go in as read, with no
        /// checks in this method.
        /// </summary>
        public void UploadFinancialSetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder SQL = new StringBuilder("");



            if (AppendRecords == false)
            {
                DeleteWithOrgOnly("FINANCIAL_SETUP_T", OrgId, command);
            }


            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(FINANCIAL_ID),0)) FROM FINANCIAL_SETUP_T ");
            DataTable BenefitAmounts = DB.ExecuteQuery(sqlbuilder.ToString(), command);


            var Id = int.Parse(BenefitAmounts.Rows[0][0].ToString());

            // Rows are inserted in DataTable order, so the IDs follow the order of the uploaded
            // rows.
            for (int i = 0; i < dt.Rows.Count; i++)



            {
                Id++;
                RowCounter = i + 1;

                var _DESCRIPTION = (dt.Rows[i][1].ToString());
                var _FINANCIAL_TYPE = (dt.Rows[i][2].ToString());


                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("FINANCIAL_ID", Id));
                parameters.Add(new OracleParameter("DESCRIPTION", _DESCRIPTION));
                parameters.Add(new OracleParameter("FINANCIAL_TYPE", _FINANCIAL_TYPE));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                var sql = DB.GetInsertQueryFromParam("FINANCIAL_SETUP_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);


            }

        }

        /// <summary>
        /// Reads only column 1, the description. Each row gets the next PRIORITY_ID above the
        /// table-wide maximum.
        /// </summary>
        public void UploadFinancialPrioritiesSetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder SQL = new StringBuilder("");



            if (AppendRecords == false)
            {
                DeleteWithOrgOnly("FINANCIAL_PRIORITY_T", OrgId, command);
            }


            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(PRIORITY_ID),0)) FROM FINANCIAL_PRIORITY_T ");
            DataTable BenefitAmounts = DB.ExecuteQuery(sqlbuilder.ToString(), command);


            // With an empty table NVL yields 0, so the first PRIORITY_ID given out is 1.
            var Id = int.Parse(BenefitAmounts.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {

                Id++;
                RowCounter = i + 1;

                var _DESCRIPTION = (dt.Rows[i][1].ToString());

                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("PRIORITY_ID", Id));
                parameters.Add(new OracleParameter("DESCRIPTION", _DESCRIPTION));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                var sql = DB.GetInsertQueryFromParam("FINANCIAL_PRIORITY_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);
            }

        }

        /// <summary>
        /// Reads seven positional columns, 1 to 7, per row into IL_SETTLEMENT_TYPE_SETUP_T. The
        /// uploaded sheet's column order must match these indexes, because nothing is looked up by
        /// header name. A DataTable with fewer than eight columns throws IndexOutOfRangeException
        /// on the first row.
        /// </summary>
        public void UploadSettlementTypeSetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder SQL = new StringBuilder("");



            if (AppendRecords == false)
            {
                DeleteWithOrgOnly("IL_SETTLEMENT_TYPE_SETUP_T", OrgId, command);
            }


            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(TYPE_CODE),0)) FROM IL_SETTLEMENT_TYPE_SETUP_T ");
            DataTable settlementTypeCode = DB.ExecuteQuery(sqlbuilder.ToString(), command);


            // TYPE_CODE continues from the highest value in the whole table, not just this
            // organisation's rows.
            var TypeCode = int.Parse(settlementTypeCode.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)



            {
                TypeCode++;
                RowCounter = i + 1;

                var _TYPE_DESCRIPTION = (dt.Rows[i][1].ToString());
                var _ZAKAT_ALLOWED = (dt.Rows[i][2].ToString());
                var _SURRENDER_ALLOWED = (dt.Rows[i][3].ToString());
                // NO_OF_MONTHS is bound as text like the other fields; this method does not parse
                // it to a number.
                var _NO_OF_MONTHS = (dt.Rows[i][4].ToString());
                var _CONTRIBUTION_TYPE = (dt.Rows[i][5].ToString());
                var _SURRENDER_FEE_APPLICABLE = (dt.Rows[i][6].ToString());
                var _ACTIVE = (dt.Rows[i][7].ToString());






                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("TYPE_CODE", TypeCode));
                parameters.Add(new OracleParameter("TYPE_DESCRIPTION", _TYPE_DESCRIPTION));
                parameters.Add(new OracleParameter("ZAKAT_ALLOWED", _ZAKAT_ALLOWED));
                parameters.Add(new OracleParameter("SURRENDER_ALLOWED", _SURRENDER_ALLOWED));
                parameters.Add(new OracleParameter("NO_OF_MONTHS", _NO_OF_MONTHS));
                parameters.Add(new OracleParameter("CONTRIBUTION_TYPE", _CONTRIBUTION_TYPE));
                parameters.Add(new OracleParameter("SURRENDER_FEE_APPLICABLE", _SURRENDER_FEE_APPLICABLE));
                parameters.Add(new OracleParameter("ACTIVE", _ACTIVE));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));



                var sql = DB.GetInsertQueryFromParam("IL_SETTLEMENT_TYPE_SETUP_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);


            }


        }

        /// <summary>
        /// Inserts IL_PROCESS_REASON_SETUP_T rows with a short and a long description from columns
        /// 1 and 2. REASON_CODE follows the table-wide maximum, and no ACTIVE value is bound here.
        /// </summary>
        public void UploadProcessReasonSetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder SQL = new StringBuilder("");



            if (AppendRecords == false)
            {
                DeleteWithOrgOnly("IL_PROCESS_REASON_SETUP_T", OrgId, command);
            }


            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(REASON_CODE),0)) FROM IL_PROCESS_REASON_SETUP_T ");
            DataTable settlementTypeCode = DB.ExecuteQuery(sqlbuilder.ToString(), command);


            // Same numbering rule: a table-wide maximum of 5 makes the first new REASON_CODE 6.
            var REASoncode = int.Parse(settlementTypeCode.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)



            {
                REASoncode++;
                RowCounter = i + 1;

                var _DESCRIPTION = (dt.Rows[i][1].ToString());
                var _LONG_DESCRIPTION = (dt.Rows[i][2].ToString());





                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("REASON_CODE", REASoncode));
                parameters.Add(new OracleParameter("DESCRIPTION", _DESCRIPTION));
                parameters.Add(new OracleParameter("LONG_DESCRIPTION", _LONG_DESCRIPTION));

                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));



                var sql = DB.GetInsertQueryFromParam("IL_PROCESS_REASON_SETUP_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);


            }


        }

        /// <summary>
        /// Same pattern for IL_DEDUCTION_TYPE_SETUP_T, with the description and active flag taken
        /// from columns 1 and 2.
        /// </summary>
        public void UploadDeductionTypeSetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder SQL = new StringBuilder("");



            if (AppendRecords == false)
            {
                DeleteWithOrgOnly("IL_DEDUCTION_TYPE_SETUP_T", OrgId, command);
            }


            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(DEDUCTION_TYPE_CODE),0)) FROM IL_DEDUCTION_TYPE_SETUP_T ");
            DataTable settlementTypeCode = DB.ExecuteQuery(sqlbuilder.ToString(), command);


            // DEDUCTION_TYPE_CODE is counted on from the highest code in the whole table.
            var TypeCode = int.Parse(settlementTypeCode.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)



            {
                TypeCode++;
                RowCounter = i + 1;

                var _DESCRIPTION = (dt.Rows[i][1].ToString());
                var _ACTIVE = (dt.Rows[i][2].ToString());




                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("DEDUCTION_TYPE_CODE", TypeCode));
                parameters.Add(new OracleParameter("DESCRIPTION", _DESCRIPTION));
                parameters.Add(new OracleParameter("ACTIVE", _ACTIVE));

                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));



                var sql = DB.GetInsertQueryFromParam("IL_DEDUCTION_TYPE_SETUP_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);


            }


        }

        /// <summary>
        /// Inserts NON_FINANCIAL_ACTIVITY_T rows: column 1 goes to ACTIVITY_DESCRIPTION, column 2
        /// to TAB_HTML_ID and column 3 to ACTIVE, numbered from the table-wide MAX(ACTIVITY_CODE).
        /// </summary>
        public void UploadNonFinancialActivitySetup(string OrgId, System.Data.DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder SQL = new StringBuilder("");



            if (AppendRecords == false)
            {
                DeleteWithOrgOnly("NON_FINANCIAL_ACTIVITY_T", OrgId, command);
            }


            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(ACTIVITY_CODE),0)) FROM NON_FINANCIAL_ACTIVITY_T ");
            DataTable settlementTypeCode = DB.ExecuteQuery(sqlbuilder.ToString(), command);


            // The counter starts from the table-wide maximum, or from 0 when the table is empty.
            var ActivityCode = int.Parse(settlementTypeCode.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)



            {
                ActivityCode++;
                RowCounter = i + 1;

                var _Description = (dt.Rows[i][1].ToString());
                var _TabHtmlId = (dt.Rows[i][2].ToString());
                var _ACTIVE = (dt.Rows[i][3].ToString());






                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("ACTIVITY_CODE", ActivityCode));
                parameters.Add(new OracleParameter("ACTIVITY_DESCRIPTION", _Description));
                parameters.Add(new OracleParameter("TAB_HTML_ID", _TabHtmlId));
                parameters.Add(new OracleParameter("ACTIVE", _ACTIVE));



                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));



                var sql = DB.GetInsertQueryFromParam("NON_FINANCIAL_ACTIVITY_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);


            }

        }

        /// <summary>
        /// Unlike the methods above, this one reads from column 0 and scopes the MAX lookup to the
        /// given organisation through QueryByOrgId, so each organisation gets its own SP_CODE
        /// sequence. Columns 0 to 4 supply description, phone, address, limit and active flag.
        /// </summary>
        public void UploadServiceProviderSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            if (AppendRecords == false) DeleteWithOrgOnly("GLAS_SERVICE_PROVIDER_T", OrgId, command);


            // The :ORG_ID placeholder is bound by QueryByOrgId. Example: if this organisation's
            // highest SP_CODE is 7 and another's is 20, new rows here get 8, 9 and so on.
            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(SP_CODE),0)) FROM GLAS_SERVICE_PROVIDER_T  where ORG_ID= :ORG_ID");
            DataTable BenefitAmounts = QueryByOrgId(sqlbuilder.ToString(), OrgId, command);


            var SPCode = int.Parse(BenefitAmounts.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)



            {
                SPCode++;
                RowCounter = i + 1;

                string _SPDesc = (dt.Rows[i][0].ToString());
                string _PHONE = (dt.Rows[i][1].ToString());
                string _ADDRESS = (dt.Rows[i][2].ToString());
                string _LIMIT = (dt.Rows[i][3].ToString());
                string _ACTIVE = (dt.Rows[i][4].ToString());

                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("SP_CODE", SPCode));
                parameters.Add(new OracleParameter("SP_DESC", _SPDesc));
                parameters.Add(new OracleParameter("PHONE", _PHONE));
                parameters.Add(new OracleParameter("ADDRESS", _ADDRESS));
                parameters.Add(new OracleParameter("LIMIT", _LIMIT));
                parameters.Add(new OracleParameter("ACTIVE", _ACTIVE));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                var sql = DB.GetInsertQueryFromParam("GLAS_SERVICE_PROVIDER_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);


            }

        }

        /// <summary>
        /// Adds MEDICAL_TEST_TARIFF_T rows, taking service type, test name, rate and remarks from
        /// columns 0 to 3. Every row is stamped with the same EFFECTIVE_DATE_CODE from the
        /// ExtraUploadValues JSON.
        /// </summary>
        public void UploadMedicalTestTarifSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command,string ExtraUploadValues)
        {
            // Deserialized before anything touches the database, so malformed JSON throws before
            // any delete or insert. A JSON null gives a null PostingData, which fails only when
            // the first row reads EFFECTIVE_DATE_CODE, after the delete has already run.
            PostingDataModel PostingData = JsonConvert.DeserializeObject<PostingDataModel>(ExtraUploadValues);
            if (AppendRecords == false) DeleteWithOrgOnly("MEDICAL_TEST_TARIFF_T", OrgId, command);


            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(MEDICAL_TEST_CODE),0)) FROM MEDICAL_TEST_TARIFF_T  where ORG_ID= :ORG_ID");
            DataTable BenefitAmounts = QueryByOrgId(sqlbuilder.ToString(), OrgId, command);


            // Codes here are per organisation, because the MAX lookup is filtered by ORG_ID.
            var MEDICAL_TEST_CODE = int.Parse(BenefitAmounts.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {

                MEDICAL_TEST_CODE++;
                RowCounter = i + 1;

                string MEDICAL_SERIVICE_TYPE = (dt.Rows[i][0].ToString());
                string MEDICAL_TEST_NAME = (dt.Rows[i][1].ToString());
                string TEST_RATE = (dt.Rows[i][2].ToString());
                string REMARKS = (dt.Rows[i][3].ToString());

                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("MEDICAL_TEST_CODE", MEDICAL_TEST_CODE));
                parameters.Add(new OracleParameter("EFFECTIVE_DATE_CODE", PostingData.EFFECTIVE_DATE_CODE));
                parameters.Add(new OracleParameter("MEDICAL_SERIVICE_TYPE", MEDICAL_SERIVICE_TYPE));
                parameters.Add(new OracleParameter("MEDICAL_TEST_NAME", MEDICAL_TEST_NAME));
                parameters.Add(new OracleParameter("TEST_RATE", TEST_RATE));
                parameters.Add(new OracleParameter("REMARKS", REMARKS));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                var sql = DB.GetInsertQueryFromParam("MEDICAL_TEST_TARIFF_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);


            }

        }

        /// <summary>
        /// Inserts GLAS_RELATION_SETUP_T rows from columns 0 (description) and 1 (active flag).
        /// RELATION_CODE continues from this organisation's highest existing code.
        /// </summary>
        public void UploadRelationSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            if (AppendRecords == false) DeleteWithOrgOnly("GLAS_RELATION_SETUP_T", OrgId, command);


            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(RELATION_CODE),0)) FROM GLAS_RELATION_SETUP_T  where ORG_ID= :ORG_ID");
            DataTable BenefitAmounts = QueryByOrgId(sqlbuilder.ToString(), OrgId, command);


            var RELATION_CODE = int.Parse(BenefitAmounts.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)

            {

                RELATION_CODE++;
                RowCounter = i + 1;

                string RELATION_DESC = (dt.Rows[i][0].ToString());
                string ACTIVE = (dt.Rows[i][1].ToString());
                string Gender = (dt.Rows[i][2].ToString());

                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("RELATION_CODE", RELATION_CODE));
                parameters.Add(new OracleParameter("RELATION_DESC", RELATION_DESC));
                parameters.Add(new OracleParameter("ACTIVE", ACTIVE));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                var sql = DB.GetInsertQueryFromParam("GLAS_RELATION_SETUP_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);

            }

        }

        /// <summary>
        /// Loads GLAS_DISEASE_SETUP_T rows. Column 0 is stored as DISEASE_REFERENCE, followed by
        /// the short description, the long description and the active flag from columns 1 to 3.
        /// </summary>
        public void UploadDiseaseSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            if (AppendRecords == false)
            {
                // When replacing rather than appending, DeleteWithOrgOnly runs on
                // GLAS_BENEFIT_DISEASES_T before GLAS_DISEASE_SETUP_T, both on the same command
                // and in that order.
                DeleteWithOrgOnly("GLAS_BENEFIT_DISEASES_T", OrgId, command);
                DeleteWithOrgOnly("GLAS_DISEASE_SETUP_T", OrgId, command);
            }

            // Declared outside the loop but overwritten for every row, so each insert binds only
            // the current row's values.
            string reference = "";
            string DISEASE_DESC = "";
            string DISEASE_LONG_DESC = "";
            string ACTIVE = "";
            StringBuilder sqlbuilder = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(DISEASE_CODE),0)) FROM GLAS_DISEASE_SETUP_T  where ORG_ID= :ORG_ID");
            DataTable BenefitAmounts = QueryByOrgId(sqlbuilder.ToString(), OrgId, command);


            // Scoped to this organisation through QueryByOrgId, so DISEASE_CODE restarts at 1 for
            // an organisation with no disease rows.
            var DISEASE_CODE = int.Parse(BenefitAmounts.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)

            {

                DISEASE_CODE++;
                RowCounter = i + 1;

                reference = (dt.Rows[i][0].ToString());
                DISEASE_DESC = (dt.Rows[i][1].ToString());
                DISEASE_LONG_DESC = (dt.Rows[i][2].ToString());
                ACTIVE = (dt.Rows[i][3].ToString());

                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("DISEASE_CODE", DISEASE_CODE));
                parameters.Add(new OracleParameter("DISEASE_DESC", DISEASE_DESC));
                parameters.Add(new OracleParameter("DISEASE_REFERENCE", reference));
                parameters.Add(new OracleParameter("DISEASE_LONG_DESC", DISEASE_LONG_DESC));
                parameters.Add(new OracleParameter("ACTIVE", ACTIVE));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                var sql = DB.GetInsertQueryFromParam("GLAS_DISEASE_SETUP_T", parameters.ToArray());
                ExecuteQuery(sql.ToString(), parameters.ToArray(), command);

            }

        }

        /// <summary>
        /// Runs a SELECT with a single :ORG_ID bind on the caller's shared command and returns the
        /// filled DataTable. Parameters are cleared before binding, so no earlier parameters remain
        /// on the command. They are cleared again afterwards, so the next statement starts with an
        /// empty collection.
        /// </summary>
        private DataTable QueryByOrgId(string sql, string OrgId, OracleCommand command)
        {
            command.Parameters.Clear();
            // CommandType and CommandText are overwritten because the same command also carries
            // the insert statements run before and after this query.
            command.CommandType = CommandType.Text;
            command.CommandText = sql;
            // The object cast lets ?? substitute DBNull.Value when OrgId is null. With ORG_ID as
            // the only bind, OracleCommand's default binding by position still lines up with the
            // single placeholder.
            command.Parameters.Add(new OracleParameter("ORG_ID", (object)OrgId ?? DBNull.Value));
            DataTable result = new DataTable();
            using (OracleDataAdapter adapter = new OracleDataAdapter(command))
            {
                // Fill opens and closes the connection only when it is not already open, so a
                // connection the caller opened stays open afterwards.
                adapter.Fill(result);
            }
            command.Parameters.Clear();
            return result;
        }
    }
}
