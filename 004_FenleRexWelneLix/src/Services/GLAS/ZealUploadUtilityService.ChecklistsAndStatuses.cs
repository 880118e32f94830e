/*
 * Loads spreadsheet rows, already parsed into a DataTable, into Oracle setup tables for lines of
 * business, insurance needs, risk profile questions and factors, decisions, document statuses and
 * their transaction-type mapping, allocation transaction types, ICD-10 rates, document reference
 * formats and alteration types. In all but the mapping upload, a false AppendRecords first removes
 * existing rows, and most methods then read the table's current maximum key. Each DataTable row is
 * then read by column position and wrapped in named OracleParameters with the current user and
 * time. DB.GetInsertQueryFromParam turns those parameters into an insert, which ExecuteQuery runs.
 * Every step uses the caller's OracleCommand, and each loop writes the 1-based row number into the
 * shared RowCounter member before touching that row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Models;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Replaces or extends LINE_OF_BUSINESS_T from a four-column sheet: organisation,
        /// reference, name and active flag. Unlike most methods here, ORG_ID comes from each row's
        /// first column rather than from the OrgId argument, so OrgId only scopes the delete when
        /// AppendRecords is false.
        /// </summary>
        public void UploadLOBSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder sbQuery = new StringBuilder("");
            // The delete runs before any insert on the same command, so in replace mode the old
            // rows are removed before the new ones are written.
            if (!AppendRecords)
            {
                //delete all rows
                DeleteWithOrgOnly("LINE_OF_BUSINESS_T", OrgId, command);

            }

            StringBuilder sbLobIdQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(ORG_ID),0)) FROM LINE_OF_BUSINESS_T ");
            DataTable dtLobId = DB.ExecuteQuery(sbLobIdQuery.ToString(), command);
            int LobId = int.Parse(dtLobId.Rows[0][0].ToString());

            //insert rows from DATA TABLE into LINE_OF_BUSINESS_T table 
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                LobId++;
                // RowCounter is 1-based: the row at index 0 is recorded as 1, and the value stays
                // on the current row if any later step throws.
                RowCounter = i + 1;
             
                // Fetch Rows from Excel
                string OrgId1 = dt.Rows[i][0].ToString();
                // Column positions are fixed: 0 organisation, 1 reference, 2 name, 3 active; a
                // sheet with fewer than four columns makes the DataRow indexer throw.
                string LobRef = dt.Rows[i][1].ToString();
                string LobName = dt.Rows[i][2].ToString();
              
                string Active = dt.Rows[i][3].ToString();

                //List all insert params here

                List<OracleParameter> cParams = new List<OracleParameter>();

                // Values go in as the strings the sheet held, with no trimming or conversion done
                // here.
                cParams.Add(new OracleParameter("ORG_ID", OrgId1));
                cParams.Add(new OracleParameter("LOB_REF", LobRef));
                cParams.Add(new OracleParameter("LOB_NAME", LobName));
               
                cParams.Add(new OracleParameter("ACTIVE", Active));
                // Audit columns are stamped per row: the user from UserGlobals and DateTime.Now
                // read at that row, so rows in one upload can carry slightly different times.
                cParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                cParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));



                //call save function
                string Query = DB.GetInsertQueryFromParam("LINE_OF_BUSINESS_T", cParams.ToArray());
                // The one parameter list is passed both to DB.GetInsertQueryFromParam to build the
                // statement and to ExecuteQuery to run it on the shared command.
                ExecuteQuery(Query.ToString(), cParams.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads INSURANCE_NEEDS_T from a two-column sheet, description then active flag, stamping
        /// every row with the OrgId argument and a generated INSURANCE_NEED_ID.
        /// </summary>
        public void UploadINSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder sbQuery = new StringBuilder("");
            if (!AppendRecords)
            {
               // delete all rows for insurance needs
                DeleteWithOrgOnly("INSURANCE_NEEDS_T", OrgId, command);

            }

            // Reads the highest INSURANCE_NEED_ID across all organisations, after any delete, with
            // 0 as the fallback when no row exists; int.Parse throws if the result does not fit in
            // an int.
            StringBuilder sbINNIdQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(INSURANCE_NEED_ID),0)) FROM INSURANCE_NEEDS_T ");
            DataTable dtINNId = DB.ExecuteQuery(sbINNIdQuery.ToString(), command);
            int InNeedId = int.Parse(dtINNId.Rows[0][0].ToString());

            //insert rows from DATA TABLE into INSURANCE_NEEDS_T table 
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // Ids are handed out by incrementing before the insert: with an existing maximum
                // of 7, three sheet rows get 8, 9 and 10, and an empty table starts at 1. The
                // maximum is read once before the loop, so numbering relies on no other writer
                // inserting into the table during the upload.
                InNeedId++;
                RowCounter = i + 1;
                // Fetch Rows from Excel

                string Description = dt.Rows[i][0].ToString();
               

                string Active = dt.Rows[i][1].ToString();

                //List all insert params here

                List<OracleParameter> cParams = new List<OracleParameter>();

                cParams.Add(new OracleParameter("ORG_ID", OrgId));
                cParams.Add(new OracleParameter("INSURANCE_NEED_ID", InNeedId));
                cParams.Add(new OracleParameter("DESCRIPTION", Description));
                cParams.Add(new OracleParameter("ACTIVE", Active));               
                cParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                cParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));



                //call save function
                string Query = DB.GetInsertQueryFromParam("INSURANCE_NEEDS_T", cParams.ToArray());
                ExecuteQuery(Query.ToString(), cParams.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads risk profile questions from an eleven-column sheet into
        /// PF_RISK_PROF_QUESTION_SETUP_T, generating QUESTION_ID and taking the organisation from
        /// OrgId.
        /// </summary>
        public void UploadCLQSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder sbQuery = new StringBuilder("");
            if (!AppendRecords)
            {
                // delete all rows for risk profile questions
                DeleteWithOrgOnly("PF_RISK_PROF_QUESTION_SETUP_T", OrgId, command);

            }

            // Here to_number is applied inside MAX, so ids compare as numbers: stored values '9'
            // and '10' give 10, where a text comparison would give '9'. nvl turns the NULL of an
            // empty table into 0.
            StringBuilder sbQuesIdQuery = new StringBuilder("SELECT nvl(max(to_number(QUESTION_ID)),0) FROM PF_RISK_PROF_QUESTION_SETUP_T ");
            DataTable dtQuesId = DB.ExecuteQuery(sbQuesIdQuery.ToString(), command);
            int QuesId = int.Parse(dtQuesId.Rows[0][0].ToString());

            //insert rows from DATA TABLE into PF_RISK_PROF_QUESTION_SETUP_T table 
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // Each row takes the next id after the maximum, e.g. a maximum of 12 gives 13 for
                // the first row and 14 for the second.
                QuesId++;
                RowCounter = i + 1;
                // Fetch Rows from Excel
                string QuesDesc = dt.Rows[i][0].ToString();

                // Eleven columns are read by position, 0 through 10, in exactly the order of the
                // parameters below that follow the generated QUESTION_ID.
                string RiskProfileFactorId = dt.Rows[i][1].ToString();

                string MaximumScore = dt.Rows[i][2].ToString();

                string QuestionType = dt.Rows[i][3].ToString();



                string Active = dt.Rows[i][4].ToString();

                string DisplayOrder = dt.Rows[i][5].ToString();

                string SubStandardOn = dt.Rows[i][6].ToString();

                string RemarksOn = dt.Rows[i][7].ToString();

                string ValuesetId = dt.Rows[i][8].ToString();

                string ChildQueOn = dt.Rows[i][9].ToString();

                string ChildQueId =  dt.Rows[i][10].ToString();

                //List all insert params here

                List<OracleParameter> cParams = new List<OracleParameter>();

                cParams.Add(new OracleParameter("ORG_ID", OrgId));
                cParams.Add(new OracleParameter("QUESTION_ID", QuesId));
                cParams.Add(new OracleParameter("QUESTION_DESC", QuesDesc));
                
                cParams.Add(new OracleParameter("RISK_PROFILE_FACTOR_ID", RiskProfileFactorId));
                // Numeric-looking fields such as MAXIMUM_SCORE and DISPLAY_ORDER are bound as the
                // sheet's text, with no parsing here.
                cParams.Add(new OracleParameter("MAXIMUM_SCORE", MaximumScore));

                cParams.Add(new OracleParameter("QUESTION_TYPE", QuestionType));
                cParams.Add(new OracleParameter("ACTIVE", Active));
                
                
                cParams.Add(new OracleParameter("DISPLAY_ORDER", DisplayOrder));
                cParams.Add(new OracleParameter("SUB_STANDARD_ON", SubStandardOn));
                cParams.Add(new OracleParameter("REMARKS_ON", RemarksOn));
                cParams.Add(new OracleParameter("VALUESET_ID", ValuesetId));
                cParams.Add(new OracleParameter("CHILD_QUESTION_ON", ChildQueOn));
                cParams.Add(new OracleParameter("CHILD_QUESTION_ID", ChildQueId));

                // This table's audit column is CREATE_DATE, not the CREATION_DATE used by several
                // other tables in this file, so each insert keeps its own table's column names.
                cParams.Add(new OracleParameter("CREATE_DATE", DateTime.Now));



                //call save function
                string Query = DB.GetInsertQueryFromParam("PF_RISK_PROF_QUESTION_SETUP_T", cParams.ToArray());
                ExecuteQuery(Query.ToString(), cParams.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads risk profile factors into PF_RISK_PROFILE_FACTOR_T from a three-column sheet:
        /// description, active flag and display order.
        /// </summary>
        public void UploadCFSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder sbQuery = new StringBuilder("");
            if (!AppendRecords)
            {
              // delete all rows for risk profile factors
                DeleteWithOrgOnly("PF_RISK_PROFILE_FACTOR_T", OrgId, command);

            }

            // FACTOR_ID continues from the table-wide maximum; to_number wraps the result after
            // the fallback, so MAX itself is taken on the column as stored, unlike the question
            // upload above.
            StringBuilder sbFacIdQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(FACTOR_ID),0)) FROM PF_RISK_PROFILE_FACTOR_T ");
            DataTable dtFacId = DB.ExecuteQuery(sbFacIdQuery.ToString(), command);
            int FacId = int.Parse(dtFacId.Rows[0][0].ToString());

            //insert rows from DATA TABLE into PF_RISK_PROFILE_FACTOR_T table 
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // The first row gets the maximum plus one, e.g. a maximum of 4 gives 5, then 6, in
                // sheet order.
                FacId++;
                RowCounter = i + 1;
                // Fetch Rows from Excel

                string Description = dt.Rows[i][0].ToString();

                string Active = dt.Rows[i][1].ToString();
                
                string DisplayOrder =  dt.Rows[i][2].ToString();
                



                //List all insert params here

                List<OracleParameter> cParams = new List<OracleParameter>();

                cParams.Add(new OracleParameter("ORG_ID", OrgId));

                cParams.Add(new OracleParameter("FACTOR_ID", FacId));

                cParams.Add(new OracleParameter("FACTOR_DESC", Description));

                cParams.Add(new OracleParameter("ACTIVE", Active));

                cParams.Add(new OracleParameter("DISPLAY_ORDER", DisplayOrder));

                // This table uses CREATE_USER and CREATE_DATE for its audit columns.
                cParams.Add(new OracleParameter("CREATE_USER", UserGlobals.GetUserName()));

                cParams.Add(new OracleParameter("CREATE_DATE", DateTime.Now));



                //call save function
                string Query = DB.GetInsertQueryFromParam("PF_RISK_PROFILE_FACTOR_T", cParams.ToArray());
                ExecuteQuery(Query.ToString(), cParams.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads IL_DECISION_SETUP_T from five columns: description, active, benefit status, status
        /// code and manual code, generating DECISION_CODE.
        /// </summary>
        public void UploadDecisionSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder sbQuery = new StringBuilder("");
            if (!AppendRecords)
            {
                // delete all rows for decision setup
                DeleteWithOrgOnly("IL_DECISION_SETUP_T", OrgId, command);

            }

            // Same table-wide maximum lookup as the other setups, run after any delete so codes
            // continue past whatever rows remain.
            StringBuilder sbFacIdQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(DECISION_CODE),0)) FROM IL_DECISION_SETUP_T ");
            DataTable dtFacId = DB.ExecuteQuery(sbFacIdQuery.ToString(), command);
            int DecCode = int.Parse(dtFacId.Rows[0][0].ToString());

            //insert rows from DATA TABLE into IL_DECISION_SETUP_T table 
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // DECISION_CODE equals the maximum plus the 1-based row position, so the sheet
                // order fixes which decision gets which code.
                DecCode++;
                RowCounter = i + 1;
                // Fetch Rows from Excel

                string Description = dt.Rows[i][0].ToString();

                string Active = dt.Rows[i][1].ToString();

                string ben_status = dt.Rows[i][2].ToString();

                string status_code = dt.Rows[i][3].ToString();

                string man_code = dt.Rows[i][4].ToString();





                //List all insert params here

                List<OracleParameter> cParams = new List<OracleParameter>();

                cParams.Add(new OracleParameter("ORG_ID", OrgId));

                cParams.Add(new OracleParameter("DECISION_CODE", DecCode));

                cParams.Add(new OracleParameter("DECISION_DESC", Description));

                cParams.Add(new OracleParameter("ACTIVE", Active));

                cParams.Add(new OracleParameter("BENEFIT_STATUS", ben_status));

                // STATUS_CODE is copied from the sheet's fourth column as text, not generated like
                // DECISION_CODE.
                cParams.Add(new OracleParameter("STATUS_CODE", status_code));

                cParams.Add(new OracleParameter("MANUAL_CODE", man_code));

                cParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));

                cParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));



                //call save function
                string Query = DB.GetInsertQueryFromParam("IL_DECISION_SETUP_T", cParams.ToArray());
                ExecuteQuery(Query.ToString(), cParams.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads document status rows into IL_DOC_STATUS_SETUP_T from eight columns, generating
        /// STATUS_CODE from the table-wide maximum.
        /// </summary>
        public void UploadDSSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder sbQuery = new StringBuilder("");
            if (!AppendRecords)
            {
                DeleteWithOrgOnly("IL_DOC_STATUS_SETUP_T", OrgId, command);
            }

            // STATUS_CODE numbering starts after the largest code left in the table once any
            // delete has run.
            StringBuilder sbFacIdQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(STATUS_CODE),0)) FROM IL_DOC_STATUS_SETUP_T ");
            DataTable dtFacId = DB.ExecuteQuery(sbFacIdQuery.ToString(), command);
            int DecCode = int.Parse(dtFacId.Rows[0][0].ToString());

            //insert rows from DATA TABLE into IL_DOC_STATUS_SETUP_T table 
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // E.g. with codes up to 20 remaining, the first three rows get 21, 22 and 23.
                DecCode++;
                RowCounter = i + 1;
                // Fetch Rows from Excel

                string Description = dt.Rows[i][0].ToString();

                // Columns 0 to 7 are description, print description, active, monthly process tag,
                // manual code, minimum residual value, top-up tag and report path, in the order of
                // the parameters below.
                string DescriptionPrint = dt.Rows[i][1].ToString();

                string Active = dt.Rows[i][2].ToString();

                string mtp = dt.Rows[i][3].ToString();   //monthly process tag

                string mancode = dt.Rows[i][4].ToString();

                string minresid = dt.Rows[i][5].ToString();

                string turupdate = dt.Rows[i][6].ToString();

                string reportpath = dt.Rows[i][7].ToString();


                //List all insert params here

                List<OracleParameter> cParams = new List<OracleParameter>();

                cParams.Add(new OracleParameter("ORG_ID", OrgId));

                cParams.Add(new OracleParameter("STATUS_CODE", DecCode));

                cParams.Add(new OracleParameter("STATUS_DESC", Description));

                cParams.Add(new OracleParameter("STATUS_DESC_PRINT", DescriptionPrint));

                cParams.Add(new OracleParameter("ACTIVE", Active));

                cParams.Add(new OracleParameter("MONTHLY_PROCESS_TAG", mtp));

                cParams.Add(new OracleParameter("MANUAL_CODE", mancode));

                // MIN_RESIDUAL_VALUE is passed as the sheet's text, not as a number.
                cParams.Add(new OracleParameter("MIN_RESIDUAL_VALUE", minresid));

                cParams.Add(new OracleParameter("TOP_UP_TAG", turupdate));

                cParams.Add(new OracleParameter("REPORT_PATH", reportpath));

                cParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));

                cParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));



                //call save function
                string Query = DB.GetInsertQueryFromParam("IL_DOC_STATUS_SETUP_T", cParams.ToArray());
                ExecuteQuery(Query.ToString(), cParams.ToArray(), command);

            }
        }

        /// <summary>
        /// Maps document status codes to transaction types in IL_DOC_STATUS_TRANS_TYPE_MAP_T, three
        /// columns per row: status code, transaction type and active flag. No delete step runs
        /// here, whatever AppendRecords holds, so each upload adds to the rows already in the
        /// table.
        /// </summary>
        public void UploadDSMappingSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)

        {

            StringBuilder sbQuery = new StringBuilder("");

            StringBuilder sbFacIdQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(STATUS_CODE),0)) FROM IL_DOC_STATUS_TRANS_TYPE_MAP_T");
            DataTable dtFacId = DB.ExecuteQuery(sbFacIdQuery.ToString(), command);
            int SchCode = int.Parse(dtFacId.Rows[0][0].ToString());

            //insert rows from DATA TABLE into IL_DOC_STATUS_TRANS_TYPE_MAP_T table 
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                SchCode++;
                RowCounter = i + 1;

                // Fetch Rows from Excel

                string status_code = dt.Rows[i][0].ToString();

                string tt = dt.Rows[i][1].ToString();

                string Active = dt.Rows[i][2].ToString();


                //List all insert params here

                List<OracleParameter> cParams = new List<OracleParameter>();

                cParams.Add(new OracleParameter("ORG_ID", OrgId));

                // STATUS_CODE comes straight from the sheet's first column, so each row links to a
                // status by its existing code.
                cParams.Add(new OracleParameter("STATUS_CODE", status_code));

                cParams.Add(new OracleParameter("TRANSACTION_TYPE", tt));

                cParams.Add(new OracleParameter("ACTIVE", Active));

                cParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));

                cParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));



                //call save function
                string Query = DB.GetInsertQueryFromParam("IL_DOC_STATUS_TRANS_TYPE_MAP_T", cParams.ToArray());
                ExecuteQuery(Query.ToString(), cParams.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads allocation transaction types into IL_ALLOC_TRANS_TYPE_T from nine columns,
        /// generating TYPE_CODE.
        /// </summary>
        public void UploadATTSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)

        {

            StringBuilder sbQuery = new StringBuilder("");
            if (!AppendRecords)
            {                
               DeleteWithOrgOnly("IL_ALLOC_TRANS_TYPE_T", OrgId, command);
            }

            // TYPE_CODE continues from the largest code in the whole table after any delete.
            StringBuilder sbFacIdQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(TYPE_CODE),0)) FROM IL_ALLOC_TRANS_TYPE_T ");
            DataTable dtFacId = DB.ExecuteQuery(sbFacIdQuery.ToString(), command);
            int TT = int.Parse(dtFacId.Rows[0][0].ToString());

            //insert rows from DATA TABLE into IL_ALLOC_TRANS_TYPE_T table 
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // TYPE_CODE is generated, e.g. a maximum of 3 makes the sheet's first row type 4,
                // while TYPE_CODE_REVERSAL at column 7 is copied from the sheet as given.
                TT++;
                RowCounter = i + 1;

                // Fetch Rows from Excel

                string TypeDesc = dt.Rows[i][0].ToString();

                // Columns are 0 description, 1 deduction type, 2 calculation type, 3 active, 4
                // commission tag, 5 retakaful tag, 6 reversal tag, 7 reversal type code, 8 display
                // order.
                string DedType = dt.Rows[i][1].ToString();

                string CalcType = dt.Rows[i][2].ToString();

                string Active = dt.Rows[i][3].ToString();

                string ComTag = dt.Rows[i][4].ToString();

                string RetTag = dt.Rows[i][5].ToString();

                string RevTag = dt.Rows[i][6].ToString();

                string TypeCodeReversal = dt.Rows[i][7].ToString();

                string DisplayOrder = dt.Rows[i][8].ToString();


                //List all insert params here

                List<OracleParameter> cParams = new List<OracleParameter>();

                cParams.Add(new OracleParameter("ORG_ID", OrgId));

                cParams.Add(new OracleParameter("TYPE_CODE", TT));

                cParams.Add(new OracleParameter("TYPE_DESC", TypeDesc));

                cParams.Add(new OracleParameter("DEDUCTION_TYPE", DedType));

                cParams.Add(new OracleParameter("CALCULATION_TYPE", CalcType));

                cParams.Add(new OracleParameter("ACTIVE", Active));

                cParams.Add(new OracleParameter("COMMISSION_TAG", ComTag));

                cParams.Add(new OracleParameter("RETAKAFUL_TAG", RetTag));

                cParams.Add(new OracleParameter("REVERSAL_TAG", RevTag));

                cParams.Add(new OracleParameter("TYPE_CODE_REVERSAL", TypeCodeReversal));

                cParams.Add(new OracleParameter("DISPLAY_ORDER", DisplayOrder));

                cParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));

                cParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));



                //call save function
                string Query = DB.GetInsertQueryFromParam("IL_ALLOC_TRANS_TYPE_T", cParams.ToArray());
                ExecuteQuery(Query.ToString(), cParams.ToArray(), command);

            }
        }

        /// <summary>
        /// Loads ICD-10 rows into GLAS_ICD10_SETUP from five columns: code, rate code, short
        /// description, description and rate. No key is generated; CODE and RATE_CODE both come
        /// from the sheet.
        /// </summary>
        public void UploadICDSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            StringBuilder sbQuery = new StringBuilder("");
            if (!AppendRecords)
            {
                // On replace, the delete is filtered by OrgId and the rate code of the sheet's
                // first row only, e.g. a first row with rate code 2 clears that org's rate-code-2
                // rows; later rows with other rate codes do not widen it, and an empty sheet uses
                // rate code 0.
                int rateCode = 0;
                if (dt.Rows.Count > 0)
                {
                    rateCode = dt.Rows[0][1].ToString().ToInt32();
                }
                OracleParameter[] delParams = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("RATE_CODE", rateCode) };
                DB.DeleteRecord("GLAS_ICD10_SETUP", delParams, command);
            }


            //insert rows from DATA TABLE into GLAS_ICD10_SETUP table 
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                RowCounter = i + 1;
                // Fetch Rows from Excel
                string code = dt.Rows[i][0].ToString();
                int rate_code = dt.Rows[i][1].ToString().ToInt32();
                string shortdesc = dt.Rows[i][2].ToString();
                string desc = dt.Rows[i][3].ToString();

                double icdrate = dt.Rows[i][4].ToString().ToDouble();


                //List all insert params here

                List<OracleParameter> cParams = new List<OracleParameter>();

                cParams.Add(new OracleParameter("ORG_ID", OrgId));

                cParams.Add(new OracleParameter("CODE", code));
                cParams.Add(new OracleParameter("RATE_CODE", rate_code));

                cParams.Add(new OracleParameter("SHORT_DESCRIPTION", shortdesc));
                cParams.Add(new OracleParameter("DESCRIPTION", desc));
                cParams.Add(new OracleParameter("ICD_RATE", icdrate));

                cParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                // This table's audit time column is CREATED_ON.
                cParams.Add(new OracleParameter("CREATED_ON", DateTime.Now));


                //call save function
                string Query = DB.GetInsertQueryFromParam("GLAS_ICD10_SETUP", cParams.ToArray());
                ExecuteQuery(Query.ToString(), cParams.ToArray(), command);
            }
        }

        #region upload UploadDRN

        /// <summary>
        /// Loads document reference formats into DOC_REF_FORMAT_HD_T for one application id taken
        /// from ExtraUploadValues; each sheet row gives code, description and active flag.
        /// </summary>
        public void UploadDRNSetup(string OrgId,string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string appid = string.Empty;
            // ExtraUploadValues is a comma-separated list whose first item is the application id,
            // e.g. 12,A gives 12; null, empty or "0" leave appid as string.Empty.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] uplExtraParams = ExtraUploadValues.Split(',');
                appid = uplExtraParams[0];

            }
            StringBuilder sbQuery = new StringBuilder("");
            if (!AppendRecords)
            {
                // delete all rows
                OracleParameter[] oParams = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId),new OracleParameter("APP_ID",appid) };
                // The delete receives ORG_ID and APP_ID as its parameters, scoping replacement to
                // this application rather than the whole organisation.
                DB.DeleteRecord("DOC_REF_FORMAT_HD_T", oParams, command);
            }

            StringBuilder sbProductCodeIdQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(ORG_ID),0)) FROM DOC_REF_FORMAT_HD_T ");
            DataTable dtProductCodeId = DB.ExecuteQuery(sbProductCodeIdQuery.ToString(), command);
            int ProductCodeId = int.Parse(dtProductCodeId.Rows[0][0].ToString());

            //insert rows from DATA TABLE into DOC_REF_FORMAT_HD_T table 
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                ProductCodeId++;
                RowCounter = i + 1;

                string code = dt.Rows[i][0].ToString();
                string description = dt.Rows[i][1].ToString();
                string active = dt.Rows[i][2].ToString();

                //List all insert params here

                List<OracleParameter> cParams = new List<OracleParameter>();
                cParams.Add(new OracleParameter("ORG_ID", OrgId));
                // Every inserted row carries the same appid from ExtraUploadValues, not a value
                // from the sheet.
                cParams.Add(new OracleParameter("APP_ID", appid));
                cParams.Add(new OracleParameter("CODE", code));
                cParams.Add(new OracleParameter("DESCRIPTION", description));
                cParams.Add(new OracleParameter("ACTIVE", active));
                cParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                cParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                
    
                //call save function
                string Query = DB.GetInsertQueryFromParam("DOC_REF_FORMAT_HD_T", cParams.ToArray());
                ExecuteQuery(Query.ToString(), cParams.ToArray(), command);
            }
        }
        #endregion upload UploadDRN

        /// <summary>
        /// Loads alteration types into GLAS_ALTERATION_TYPE_SETUP_T from ten columns; unlike the
        /// document reference upload, the application id is read per row from column 0.
        /// </summary>
        public void UploadATSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder sbQuery = new StringBuilder("");
            if (!AppendRecords)
            {
                //delete all rows for alteration types
                DeleteWithOrgOnly("GLAS_ALTERATION_TYPE_SETUP_T", OrgId, command);
            }

            StringBuilder sbFacIdQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(ORG_ID),0)) FROM GLAS_ALTERATION_TYPE_SETUP_T ");
            DataTable dtFacId = DB.ExecuteQuery(sbFacIdQuery.ToString(), command);
            int ORG_ID = int.Parse(dtFacId.Rows[0][0].ToString());

            //insert rows from DATA TABLE into GLAS_ALTERATION_TYPE_SETUP_T table 
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                ORG_ID++;
                RowCounter = i + 1;

                // Fetch Rows from Excel

                string appid = dt.Rows[i][0].ToString();

                // Columns 1 to 9 are alteration type, description, active, financial tag,
                // effective-date-editable tag, group code, category code, event code and report
                // path.
                string at = dt.Rows[i][1].ToString();

                string desc = dt.Rows[i][2].ToString();

                string act = dt.Rows[i][3].ToString();

                string ftag = dt.Rows[i][4].ToString();

                string efftag = dt.Rows[i][5].ToString();

                string gcode = dt.Rows[i][6].ToString();

                string ccode = dt.Rows[i][7].ToString();

                string ecode = dt.Rows[i][8].ToString();

                string util = dt.Rows[i][9].ToString();


                //List all insert params here

                List<OracleParameter> cParams = new List<OracleParameter>();

                // ORG_ID is bound from the OrgId argument and APPLICATION_ID from each row, so one
                // sheet can hold several applications for one organisation.
                cParams.Add(new OracleParameter("ORG_ID", OrgId));

                cParams.Add(new OracleParameter("APPLICATION_ID", appid));

                cParams.Add(new OracleParameter("ALTERATION_TYPE", at));

                cParams.Add(new OracleParameter("DESCRIPTION", desc));

                cParams.Add(new OracleParameter("ACTIVE", act));

                cParams.Add(new OracleParameter("FINANCIAL_TAG", ftag));

                cParams.Add(new OracleParameter("EFF_DATE_EDITABLE", efftag));

                cParams.Add(new OracleParameter("GROUP_CODE", gcode));

                cParams.Add(new OracleParameter("CATEGORY_CODE", ccode));

                cParams.Add(new OracleParameter("EVENT_CODE", ecode));

                cParams.Add(new OracleParameter("REPORT_PATH", util));

                cParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));

                cParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));



                //call save function
                string Query = DB.GetInsertQueryFromParam("GLAS_ALTERATION_TYPE_SETUP_T", cParams.ToArray());
                ExecuteQuery(Query.ToString(), cParams.ToArray(), command);

            }
        }
    }
}
