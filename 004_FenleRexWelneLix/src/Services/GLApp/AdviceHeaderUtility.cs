/*
 * Builds general-ledger advices from an accounting matrix and later turns a stored advice into a
 * voucher, with every database call here given the caller's OracleCommand. CreateAdvice inserts a
 * header when none is passed in. It then writes one detail row per matrix entry without a
 * subledger type and one or more subledger rows per entry with one, each numbered from the next
 * free serial, and ends by summing base-currency debits and credits over both tables.
 * CreateVoucherOnAdvice and CreateVoucherAdviceApproval read those two tables back, map each row
 * to a voucher detail, hand the voucher to VoucherHeaderUtility and write the resulting reference
 * onto the advice header. The remaining helpers handle key arrays, placeholders, subledger
 * accounts, dimension checks and currency arithmetic, and the only shared state is static fields,
 * among them a date string read once and reused.
 */
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.Setups;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net.Http;
namespace FenleRex.WelneLix.Services.GLApp {
    public class AdviceHeaderUtility {

        /// <summary>
        /// Public, static and writable, and it starts empty, so a value assigned by any caller is
        /// seen by every other caller in the same process.
        /// </summary>
        public static string RefNoKey = "";
        public static string MasterRefNoKey = "";
        /// <summary>
        /// Holds the same column name that FillModel puts last in the advice key, so it names the
        /// document-number column of that key.
        /// </summary>
        public static string DocNoKey = "ADVICE_NO";

        /// <summary>
        /// Static, so one value serves every caller and thread; once filled it is never cleared or
        /// read again from the database for the rest of the process.
        /// </summary>
        private static string _Sysdate = null;
        /// <summary>
        /// Keeps only the text before the first space of the database date string, so a value of
        /// the form "&lt;date&gt; &lt;time&gt;" yields "&lt;date&gt;", and a value with no space is
        /// kept whole. The command is used only on the first call; later calls return the cached
        /// text and never touch the command they are given.
        /// </summary>
        public static string GetSysdate(OracleCommand command)
        {
            if (_Sysdate == null)
                _Sysdate = DBSyntax.GetSysdate(command).Split(' ')[0];
            return _Sysdate;
        }
        /// <summary>
        /// Unlike _Sysdate, the date is read again from the database on every call.
        /// </summary>
        private static DateTime? _SysdateObject = null;
        /// <summary>
        /// Reads the date again on each call, so CreateAdvice, which calls it once per audit-date
        /// parameter and once per inserted line, can stamp slightly different times on the same
        /// header and its lines.
        /// </summary>
        public static DateTime GetSysdateObject(OracleCommand command)
        {
            _SysdateObject = DBSyntax.GetSysdateObject(command);
            return ((DateTime)_SysdateObject);
        }
        
         /// <summary>
         /// Passes straight through to the period setup service; the date travels as text, and
         /// CreateVoucherOnAdvice uses the result for the voucher's fiscal year and the open-period
         /// check.
         /// </summary>
         public static PeriodSetupDataModel GetPeriodInfo(int OrgId,int BranchId,string IssueDate,OracleCommand command){

            return PeriodSetupService.GetPeriodInfoFinancials(OrgId, BranchId, IssueDate, command);

         }
         /// <summary>
         /// Builds the advice's five-part key as parallel column and value arrays on the posting
         /// model, then derives the keys dictionary from them. GetNewDocNo relies on this, so
         /// ORG_ID, BRANCH_ID, ADVICE_TYPE and FISCAL_YEAR must already be set on the advice;
         /// ADVICE_NO is read as it stands and may still be empty on a new advice.
         /// </summary>
         public static void FillModel(PostingDataModel model,AdviceHeaderModel DocObj){

           string[] cols= new string[]{
               "ORG_ID",
               "BRANCH_ID",
               "ADVICE_TYPE",
               "FISCAL_YEAR",
               "ADVICE_NO"};
           // Sized from cols, and each vals slot below must stay at the same index as its column
           // name, since every later reader pairs the two arrays by position.
           string[] vals = new string[cols.Length];
           vals[0] = DocObj.ORG_ID.ToString()??"";
           vals[1] = DocObj.BRANCH_ID.ToString()??"";
           vals[2] = DocObj.ADVICE_TYPE;
           vals[3] = DocObj.FISCAL_YEAR;
           vals[4] = DocObj.ADVICE_NO;

           // Assigning replaces any columns and values the model held before, and FillKeys then
           // rebuilds the keys dictionary from exactly these five pairs.
           model.COLS = cols;
           model.VALS = vals;
           FillKeys(model);

            
          
         }

         /// <summary>
         /// Pairs COLS[i] with VALS[i] into a new dictionary that replaces model.keys.
         /// Dictionary.Add throws ArgumentException if a column name repeats, and VALS must be at
         /// least as long as COLS, or the index runs out of range.
         /// </summary>
         public static void FillKeys(PostingDataModel model) {
             Dictionary<string, string> keys = new Dictionary<string, string>();
             int i = 0;
             foreach (string col in model.COLS) {
                 keys.Add(col, model.VALS[i]);
                 i++;
             }
             model.keys = keys;
         }

        /// <summary>
        /// Looks up the voucher type an advice type posts into; with no matching row it throws, and
        /// with several rows only the first is used.
        /// </summary>
        public static string GetTargetVoucherType(int OrgId, string AdviceType, OracleCommand command) {
            string Query = @"select TARGET_VOUCHER_TYPE from GL_ADVICE_TYPE_T where ORG_ID= :ORG_ID and ADVICE_TYPE= :ADVICE_TYPE ";
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID",OrgId),
                new OracleParameter("ADVICE_TYPE",AdviceType),
            };

            DataTable dt = DB.ExecuteQuery(Query, parameters, command);
            if (dt.Rows.Count == 0)
                throw new CustomException("Target Voucher Type Not Found");
            return dt.Rows[0]["TARGET_VOUCHER_TYPE"].ToString();

        }

         /// <summary>
         /// Scans the parallel arrays in order and returns the value of the first column whose name
         /// equals str exactly, with a case-sensitive comparison; when no column matches it returns
         /// null.
         /// </summary>
         public static string GetColumnValue(PostingDataModel record, string str){

            for (int i =0; i < record.COLS.Length; i++) {   
               
               if (record.COLS[i] == str)
                 return record.VALS[i];
            }
            return null;
         }

         /// <summary>
         /// Passes straight through to the period setup service; both voucher builders use its
         /// answer as the voucher's entry date unless they were called from a non-GL module.
         /// </summary>
         public static string GetFreezedPeriodDate(int OrgId, int BranchId, string EntryDate, OracleCommand command) {

             return PeriodSetupService.GetFreezedPeriodDateFinancials(OrgId, BranchId, EntryDate, command);

         }

    

         /// <summary>
         /// Returns the next free detail serial for this advice: NVL turns an empty result into 0
         /// before adding one, so no rows gives 1 and an existing maximum of 3 gives 4. The
         /// advice's filter text from GetWhereCond is appended directly to the statement.
         /// </summary>
         public static int GetMaxDetailSerialNo(AdviceHeaderModel record, OracleCommand command) {

             string Query = "select " + DBSyntax.NVL + "(max(DETAIL_SR_NO),0)+1 from GL_ADVICE_DETAIL_T " + record.GetWhereCond;

             return Convert.ToInt32(DB.ExecuteQuery(Query, command).Rows[0][0].ToString());

         }
         /// <summary>
         /// Same rule as the detail serial but over the subledger table: no rows gives 1, a maximum
         /// of 7 gives 8.
         /// </summary>
         public static int GetMaxSubledgerSerialNo(AdviceHeaderModel record, OracleCommand command) {

             string Query = "select " + DBSyntax.NVL + "(max(SL_SR_NO),0)+1 from GL_ADVICE_SUB_LEDGER_T " + record.GetWhereCond;

             return Convert.ToInt32(DB.ExecuteQuery(Query, command).Rows[0][0].ToString());

         }
         /// <summary>
         /// Reads one column from the document-info table. Any row with a null or empty value
         /// throws, so on a table with rows the result is never empty; on a table with no rows the
         /// loop never runs and the result is null, which the callers in CreateAdvice turn into
         /// their own errors.
         /// </summary>
         public static string GetValueFromDocInfo(DataTable dt_DocInfo, string VariableName) {
             // Upper-casing lets callers pass "currency_code" and still read the CURRENCY_CODE
             // column; a name with no such column makes the DataRow indexer throw.
             VariableName = VariableName.ToUpper();

             string Val = null;

             foreach (DataRow dr in dt_DocInfo.Rows) {
                 if (dr[VariableName] == DBNull.Value || string.IsNullOrEmpty(dr[VariableName].ToString()))
                     throw new CustomException("Value not found in Document Query for: " + VariableName);
                 // Each row overwrites Val, so with several rows the value of the last row is
                 // returned.
                 Val = dr[VariableName].ToString();
             }

             return Val;

         }
       /// <summary>
       /// Returns the subledger code actually used and makes sure an account row exists for it.
       /// With ResolveVariable set, SubledgerCode is treated as a variable name: its setup is read
       /// and evaluated against the placeholders plus the document reference. Without it, the code
       /// is used as given.
       /// </summary>
       public static string CheckAndInsertSubledger(int OrgId,string SubledgerType,string SubledgerCode,Dictionary<string,string> Placeholders,string RefNo,bool ResolveVariable,OracleCommand command){

            AccountingMatrixService service = AccountingMatrixService.GetInstance();

            Dictionary<string, string> DocumentQueryParams = new Dictionary<string, string>();
            // The reference number is the only document-query parameter offered to the variable
            // evaluation, under the key DOC_REFERENCE_NO.
            DocumentQueryParams.Add("DOC_REFERENCE_NO", RefNo);


            string SL_CODE = SubledgerCode;
            if (ResolveVariable) {
                VariableSetupDataModel VARIABLE_INFO = service.GetVariableInfo(OrgId, SubledgerCode, command);
                SL_CODE = service.GetVariableValue(VARIABLE_INFO, Placeholders, DocumentQueryParams, command);
            }

            // The account is ensured for the resolved code, not for the variable name, so the row
            // written to GL_SUBLEDGER_ACCOUNTS carries the real subledger code.
            CheckAndInsertSubledger(OrgId, SubledgerType, SL_CODE, command);

            return SL_CODE;
         }

        /// <summary>
        /// Refreshes only the creator and verifier from the stored header; with no matching row the
        /// record keeps whatever values it already had.
        /// </summary>
        public static void SetAdviceInfo(AdviceHeaderModel record, OracleCommand command) {

            string WhereCond = "select CREATED_BY, VERIFIED_BY from GL_ADVICE_HEADER_T " + record.GetWhereCond;

            DataTable dt = DB.ExecuteQuery(WhereCond, command);

            if (dt.Rows.Count > 0) {
                DataRow dr = dt.Rows[0];
                record.CREATED_BY = dr["CREATED_BY"].ToString();
                record.VERIFIED_BY = dr["VERIFIED_BY"].ToString();
            }

        }

        /// <summary>
        /// Same lookup as SetAdviceInfo but also reloads amount, description and document
        /// reference, so the approval voucher takes these from the stored header rather than from
        /// the caller's record.
        /// </summary>
        public static void SetAdviceInfoFromApproval(AdviceHeaderModel record, OracleCommand command) {

            string WhereCond = "select CREATED_BY, VERIFIED_BY, ADVICE_AMOUNT, ADVICE_DESCRIPTION, DOC_REF_NO from GL_ADVICE_HEADER_T " + record.GetWhereCond;

            DataTable dt = DB.ExecuteQuery(WhereCond, command);

            if (dt.Rows.Count > 0) {
                DataRow dr = dt.Rows[0];
                record.CREATED_BY = dr["CREATED_BY"].ToString();
                record.VERIFIED_BY = dr["VERIFIED_BY"].ToString();
                record.ADVICE_AMOUNT = dr["ADVICE_AMOUNT"].ToString().ToDouble();
                record.ADVICE_DESCRIPTION =dr["ADVICE_DESCRIPTION"].ToString();
                record.DOC_REF_NO = dr["DOC_REF_NO"].ToString();
            }

        }

        /// <summary>
        /// Creates or extends an advice from the matrix and returns it with totals set. With a null
        /// record it builds and inserts a new header; with a given record the header is neither
        /// rebuilt nor inserted, and detail and subledger rows are appended after that advice's
        /// existing serials. All writes go through the transaction command, and the returned totals
        /// cover every row of the advice, old and new.
        /// </summary>
        public static AdviceHeaderModel CreateAdvice(AdviceHeaderModel record, PostingDataModel model, DimensionDataModel Dimensions, AccountingMatrixDataModel Matrix,
            int PostingYear, string PostingDate, string RefKey, string RefNo, string CostCenterCode, DataTable dt_DocInfo, OracleCommand transaction)
        {
            // Captured before record is replaced, because the same flag later decides whether the
            // header row is inserted.
            bool IsRecordNull = record == null;

            if (IsRecordNull) {
                record = new AdviceHeaderModel();
                record.ORG_ID = Matrix.ORG_ID;
                record.BRANCH_ID = model.BRANCH_ID;
                record.ADVICE_DATE = PostingDate;
                record.ADVICE_TYPE = Matrix.ADVICE_CODE;
                record.ADVICE_DESCRIPTION = RefNo;
                // Worked example: RefNo "R1", allocation "A", transaction "T" and FundCode 0 give
                // "R1 A-T"; with a fund "F" and a non-zero FundCode they give "R1 A-T-F". With
                // FundCode 0 and no transaction text the description stays "R1".
                if (model.FundCode != 0)
                    record.ADVICE_DESCRIPTION = record.ADVICE_DESCRIPTION + " " + model.AllocationTypeDesc + "-" + model.TransTypeDesc + "-" + model.FundDesc;
                else if (!string.IsNullOrEmpty(model.TransTypeDesc))
                    record.ADVICE_DESCRIPTION = record.ADVICE_DESCRIPTION + " " + model.AllocationTypeDesc + "-" + model.TransTypeDesc;

                // The alteration text goes in front, so "R1 A-T" with alteration "X" becomes "X-R1
                // A-T".
                if (!string.IsNullOrEmpty(model.ALTERATION_TYPE_DESC))
                    record.ADVICE_DESCRIPTION = model.ALTERATION_TYPE_DESC + "-" + record.ADVICE_DESCRIPTION;

                record.FISCAL_YEAR = PostingYear.ToString()??"";
                // Must follow the assignments above it, since GetNewDocNo builds its key from
                // ORG_ID, BRANCH_ID, ADVICE_TYPE and FISCAL_YEAR of this record.
                record.ADVICE_NO = GetNewDocNo(record, transaction);
                record.MATRIX_ID = Matrix.MATRIX_ID;
                record.DOC_REF_NO = RefNo;

                // For the settlement module the header's document reference becomes the model's
                // reference key instead of RefNo; the description built above still starts with
                // RefNo.
                if (model.MODULE_CODE == ProjectGlobalValues.MODULE_SETTLEMENT)
                {
                    record.DOC_REF_NO = model.REF_NO_KEY;
                }

                // These values fill the in-memory record; the header insert below takes the user
                // name again for its own parameters.
                record.CREATED_BY = UserGlobals.GetUserName();
                record.VERIFIED_BY = UserGlobals.GetUserName();
            }



            // Runs for new and existing records alike and checks the matrix's organisation and
            // advice code, not the record's; it throws before any row is written when the type has
            // no setup row.
            string AdviceTypeCheckQeury="select * from GL_ADVICE_TYPE_T where ORG_ID= :ORG_ID and ADVICE_TYPE= :ADVICE_TYPE ";
            OracleParameter[] AdviceTypeParameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", Matrix.ORG_ID.ToString()),
                new OracleParameter("ADVICE_TYPE", Matrix.ADVICE_CODE)
            };

            DataTable dt = DB.ExecuteQuery(AdviceTypeCheckQeury, AdviceTypeParameters, transaction);
            if (dt.Rows.Count == 0)
            {
                 throw new CustomException("Advice Type " + Matrix.ADVICE_CODE + " not found for Matrix: " + Matrix.MATRIX_ID);
              
            }

            // Headers are inserted already approved, with status "A". The same current user is
            // stamped as creator, verifier and approver, and all three audit dates come from the
            // current database date.
            OracleParameter[] HeaderParameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", record.ORG_ID),
                new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                new OracleParameter("ADVICE_TYPE",record.ADVICE_TYPE),
                new OracleParameter("FISCAL_YEAR",record.FISCAL_YEAR),
                new OracleParameter("ADVICE_NO" , record.ADVICE_NO),
                new OracleParameter("ADVICE_DATE",record.ADVICE_DATE.ToDateTime("dd/MM/yyyy")),
                new OracleParameter("ADVICE_DESCRIPTION",record.ADVICE_DESCRIPTION),
                new OracleParameter("ADVICE_STATUS","A"),
                new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                new OracleParameter("VERIFIED_BY", UserGlobals.GetUserName()),
                new OracleParameter("APPROVED_BY",UserGlobals.GetUserName()),

                new OracleParameter("CREATION_DATE", GetSysdateObject(transaction)),
                new OracleParameter("VERIFIED_DATE",GetSysdateObject(transaction)),
                new OracleParameter("APPROVAL_DATE",GetSysdateObject(transaction)),
            };
            // The parameters above are built on every call, but only a new advice gets a header
            // row; an existing advice keeps its stored header unchanged.
            if (IsRecordNull)
              DB.InsertRecord("GL_ADVICE_HEADER_T", HeaderParameters, transaction);


            // Read once before the loop and then incremented locally, so the new lines take
            // consecutive serials after the current maximum.
            int DetailSrNo = GetMaxDetailSerialNo(record, transaction);

            // First pass: only matrix entries without a subledger type become detail rows; entries
            // with a subledger type are handled by the second loop further down.
            foreach (var DetailMatrix in Matrix.MatrixDetails) {
                if (!string.IsNullOrEmpty(DetailMatrix.SUBLEDGER_TYPE))
                    continue;

                // With the ignore flag set, an entry whose value is empty or numerically zero is
                // skipped; the empty check comes first, so an empty value is never converted.
                if (DetailMatrix.IsIgnoreZeroVariable && (string.IsNullOrEmpty(DetailMatrix.Variable.VARIABLE_VALUE) || Convert.ToDouble(DetailMatrix.Variable.VARIABLE_VALUE) == 0))
                    continue;

                string ROW_DESCRIPTION = null;
                string DOCUMENT_REFERENCE_NO = RefNo;
                string COA_CODE = null;

                // Currency and rate are read from the document info for every entry; an empty
                // table gives a null currency and this line's check throws "Currency not found".
                string CURRENCY_CODE = GetValueFromDocInfo(dt_DocInfo, "currency_code");
                if (string.IsNullOrEmpty(CURRENCY_CODE))
                    throw new CustomException("Currency not found");
                string BASE_CURRENCY_CODE = GetValueFromDocInfo(dt_DocInfo, "base_currency_code");
                string EXCHANGE_RATE = "1";
                // The rate stays "1" when both currencies match or the base currency is empty;
                // only differing currencies read exchange_rate. Example: currency and base both
                // "X" keep the rate at 1.
                if (!string.IsNullOrEmpty(CURRENCY_CODE) && !string.IsNullOrEmpty(BASE_CURRENCY_CODE) && CURRENCY_CODE != BASE_CURRENCY_CODE)
                    EXCHANGE_RATE = GetValueFromDocInfo(dt_DocInfo, "exchange_rate");
                if (string.IsNullOrEmpty(EXCHANGE_RATE))
                    throw new CustomException("Exchange Rate not found");

                double DEBIT_BASE_CURR = 0;
                double CREDIT_BASE_CURR = 0;
                double DEBIT_FOREIGN_CURR = 0;
                double CREDIT_FOREIGN_CURR = 0;

                // A debit account on the entry makes this a debit line; otherwise the credit
                // account is used. Worked example: value 100 and rate 3.5 give a foreign amount of
                // 100 and a base amount of 350 on the chosen side, with the other side 0.
                if (!string.IsNullOrEmpty(DetailMatrix.GL_CODE_DEBIT)) {
                    COA_CODE = DetailMatrix.GL_CODE_DEBIT;
                    CREDIT_FOREIGN_CURR = 0;
                    CREDIT_BASE_CURR = 0;
                    DEBIT_FOREIGN_CURR =Convert.ToDouble(DetailMatrix.Variable.VARIABLE_VALUE);
                    DEBIT_BASE_CURR = DEBIT_FOREIGN_CURR*Convert.ToDouble(EXCHANGE_RATE);
                }
                else {
                    COA_CODE = DetailMatrix.GL_CODE_CREDIT;
                    DEBIT_BASE_CURR = 0;
                    DEBIT_FOREIGN_CURR = 0;
                    CREDIT_FOREIGN_CURR = Convert.ToDouble(DetailMatrix.Variable.VARIABLE_VALUE);
                    CREDIT_BASE_CURR = CREDIT_FOREIGN_CURR*Convert.ToDouble(EXCHANGE_RATE);
                }



                // Same allocation, transaction and fund pattern as the header description but
                // without the reference in front; with no fund and no transaction text it stays
                // null.
                if (model.FundCode != 0)
                    ROW_DESCRIPTION = model.AllocationTypeDesc + "-" + model.TransTypeDesc + "-" + model.FundDesc;
                else if (!string.IsNullOrEmpty(model.TransTypeDesc))
                    ROW_DESCRIPTION = model.AllocationTypeDesc + "-" + model.TransTypeDesc;

                // A line with no amount on either side is dropped even when the ignore flag is
                // off, and dropping it consumes no serial number.
                if (CREDIT_FOREIGN_CURR == 0 && DEBIT_FOREIGN_CURR == 0) {
                    continue;
                }


                // Set only after the zero check, so callers can tell from this flag whether at
                // least one line with an amount was written.
                record.AdviceDetailFound = true;


                // Concatenating a null description yields an empty string, so policy "P1" with no
                // other text gives "P1-", and with "A-T" gives "P1-A-T".
                if (Dimensions != null)
                    ROW_DESCRIPTION =Dimensions.POLICY_NO+"-"+ ROW_DESCRIPTION;

                if (!string.IsNullOrEmpty(model.ALTERATION_TYPE_DESC))
                    ROW_DESCRIPTION = model.ALTERATION_TYPE_DESC + "-" + ROW_DESCRIPTION;

                // For the settlement module every earlier piece is discarded and the line
                // description is just RefNo.
                if (model.MODULE_CODE == ProjectGlobalValues.MODULE_SETTLEMENT)
                {
                    ROW_DESCRIPTION = RefNo;
                }

                // Built as a list because the dimension columns are added only when Dimensions is
                // supplied; without them those columns are not part of the insert.
                List<OracleParameter> DetailParameters = new List<OracleParameter>();

                DetailParameters.Add(new OracleParameter("ORG_ID", record.ORG_ID));
                DetailParameters.Add(new OracleParameter("BRANCH_ID", record.BRANCH_ID));
                DetailParameters.Add(new OracleParameter("ADVICE_TYPE", record.ADVICE_TYPE));
                DetailParameters.Add(new OracleParameter("FISCAL_YEAR", record.FISCAL_YEAR));
                DetailParameters.Add(new OracleParameter("ADVICE_NO", record.ADVICE_NO));
                DetailParameters.Add(new OracleParameter("DETAIL_SR_NO", DetailSrNo));
                DetailParameters.Add(new OracleParameter("ROW_DESCRIPTION",ROW_DESCRIPTION));
                DetailParameters.Add(new OracleParameter("COST_CENTER_CODE", CostCenterCode));
                DetailParameters.Add(new OracleParameter("COA_CODE", COA_CODE));
                DetailParameters.Add(new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR));
                DetailParameters.Add(new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR));
                DetailParameters.Add(new OracleParameter("CURRENCY_CODE", CURRENCY_CODE));
                DetailParameters.Add(new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE));
                DetailParameters.Add(new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR));
                DetailParameters.Add(new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR));
                // Detail lines carry RefNo as their document reference, while subledger lines
                // below carry RefKey.
                DetailParameters.Add(new OracleParameter("DOCUMENT_REFERENCE", DOCUMENT_REFERENCE_NO));
               


                if (Dimensions != null)
                {
                    DetailParameters.Add(new OracleParameter("POLICY_YEAR", Dimensions.POLICY_YEAR));
                    DetailParameters.Add(new OracleParameter("POLICY_NO", Dimensions.POLICY_NO));
                    DetailParameters.Add(new OracleParameter("ENDORSEMENT_NO", Dimensions.ENDORSEMENT_NO));
                    DetailParameters.Add(new OracleParameter("BU",Dimensions.BU));
                    DetailParameters.Add(new OracleParameter("LOB", Dimensions.LOB));
                    DetailParameters.Add(new OracleParameter("LOCATION", Dimensions.LOCATION));
                    DetailParameters.Add(new OracleParameter("AGENT", Dimensions.AGENT));
                    DetailParameters.Add(new OracleParameter("CHANNEL", Dimensions.CHANNEL));
                }
                DetailParameters.Add(new OracleParameter("MATRIX_ID", Matrix.MATRIX_ID));


                DetailParameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                // Each line asks the database for the date again, so lines of one advice can carry
                // slightly different creation times.
                DetailParameters.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(transaction)));

                DB.InsertRecord("GL_ADVICE_DETAIL_T", DetailParameters.ToArray(), transaction);
                // Incremented only after a successful insert, so skipped entries leave no gaps in
                // the serials.
                DetailSrNo++;
            }

            // A single counter serves both subledger branches below, so lines from list-valued and
            // single-valued entries share one consecutive sequence.
            int LAST_SL_SR_NO;
                LAST_SL_SR_NO = GetMaxSubledgerSerialNo(record, transaction);
           

            // Second pass: only entries with a subledger type are handled here, each producing one
            // line or one line per subledger value.
            foreach (var SubledgerMatrix in Matrix.MatrixDetails) {
                if (string.IsNullOrEmpty(SubledgerMatrix.SUBLEDGER_TYPE))
                    continue;

               // Resolves the entry's subledger code as a variable against the model's keys and
               // ensures its account exists; this runs before any zero check, so the account can
               // be created even when no line follows.
               string SL_CODE= CheckAndInsertSubledger(record.ORG_ID, SubledgerMatrix.SUBLEDGER_TYPE, SubledgerMatrix.SUBLEDGER_CODE, model.keys, RefNo, true, transaction);
                string COA_CODE = null;
                string SL_TYPE = SubledgerMatrix.SUBLEDGER_TYPE;//subledgertype
                // Subledger lines are referenced by RefKey, unlike detail lines, which use RefNo.
                string DOCUMENT_REFERENCE_NO = RefKey;
                string CURRENCY_CODE = GetValueFromDocInfo(dt_DocInfo, "currency_code");
                if (string.IsNullOrEmpty(CURRENCY_CODE))
                    throw new CustomException("Currency not found");
                string BASE_CURRENCY_CODE = GetValueFromDocInfo(dt_DocInfo, "base_currency_code");
                string EXCHANGE_RATE = "1";
                if (!string.IsNullOrEmpty(CURRENCY_CODE) && !string.IsNullOrEmpty(BASE_CURRENCY_CODE) && CURRENCY_CODE != BASE_CURRENCY_CODE)
                    EXCHANGE_RATE = GetValueFromDocInfo(dt_DocInfo, "exchange_rate");
                if (string.IsNullOrEmpty(EXCHANGE_RATE))
                    throw new CustomException("Exchange Rate not found");

                // A subledger variable carries a list of type, code and amount triples, and each
                // triple becomes its own line; otherwise the entry's single variable value makes
                // one line.
                if (SubledgerMatrix.Variable.IsSubLedger)
                {
                    foreach (var SL in SubledgerMatrix.Variable.VARIABLE_VALUES_FOR_SL)
                    {

                        // The type and code from the entry are replaced by each list item's own
                        // values, so every line is written under its item's subledger.
                        SL_TYPE = SL.SL_TYPE;

                        // The item's code is used as given, with no variable resolution, but its
                        // account is still ensured, even for items that are skipped next.
                        SL_CODE = CheckAndInsertSubledger(record.ORG_ID, SL.SL_TYPE, SL.SL_CODE, model.keys, RefNo, false, transaction);

                        double SL_VARIABLE_VALUE = SL.AMOUNT;



                        // Zero amounts are skipped only when the ignore flag is set; there is no
                        // both-sides-zero check here, so with the flag off a zero item is still
                        // inserted with all amounts at 0.
                        if (SubledgerMatrix.IsIgnoreZeroVariable && SL_VARIABLE_VALUE == 0)
                        { }
                        else
                        {

                            double S_DEBIT_BASE_CURR = 0;
                            double S_CREDIT_BASE_CURR = 0;
                            double S_DEBIT_FOREIGN_CURR = 0;
                            double S_CREDIT_FOREIGN_CURR = 0;


                            // Same debit or credit choice as detail lines, but the amount is the
                            // item's own: item amount 40 at rate 2 gives foreign 40 and base 80.
                            if (!string.IsNullOrEmpty(SubledgerMatrix.GL_CODE_DEBIT))
                            {
                                COA_CODE = SubledgerMatrix.GL_CODE_DEBIT;
                                S_CREDIT_FOREIGN_CURR = 0;
                                S_CREDIT_BASE_CURR = 0;
                                S_DEBIT_FOREIGN_CURR = Convert.ToDouble(SL_VARIABLE_VALUE);
                                S_DEBIT_BASE_CURR = S_DEBIT_FOREIGN_CURR * Convert.ToDouble(EXCHANGE_RATE);
                            }
                            else
                            {
                                COA_CODE = SubledgerMatrix.GL_CODE_CREDIT;
                                S_DEBIT_BASE_CURR = 0;
                                S_DEBIT_FOREIGN_CURR = 0;
                                S_CREDIT_FOREIGN_CURR = Convert.ToDouble(SL_VARIABLE_VALUE);
                                S_CREDIT_BASE_CURR = S_CREDIT_FOREIGN_CURR * Convert.ToDouble(EXCHANGE_RATE);
                            }

                            string ROW_DESCRIPTION = null;
                            if (model.FundCode != 0)
                                ROW_DESCRIPTION = model.AllocationTypeDesc + "-" + model.TransTypeDesc + "-" + model.FundDesc;
                            else if (!string.IsNullOrEmpty(model.TransTypeDesc))
                                ROW_DESCRIPTION = model.AllocationTypeDesc + "-" + model.TransTypeDesc;


                            // Marks the advice as having lines for each inserted subledger row, as
                            // the detail loop does.
                            record.AdviceDetailFound = true;

                            if (Dimensions != null)
                                ROW_DESCRIPTION =Dimensions.POLICY_NO+"-" +ROW_DESCRIPTION;

                            if (!string.IsNullOrEmpty(model.ALTERATION_TYPE_DESC))
                                ROW_DESCRIPTION = model.ALTERATION_TYPE_DESC + "-" + ROW_DESCRIPTION;

                            if (model.MODULE_CODE == ProjectGlobalValues.MODULE_SETTLEMENT)
                            {
                                ROW_DESCRIPTION = RefNo;
                            }


                            List<OracleParameter> SubledgerDetailParameters = new List<OracleParameter>();
                            SubledgerDetailParameters.Add(new OracleParameter("ORG_ID", record.ORG_ID));
                            SubledgerDetailParameters.Add(new OracleParameter("BRANCH_ID", record.BRANCH_ID));
                            SubledgerDetailParameters.Add(new OracleParameter("ADVICE_TYPE", record.ADVICE_TYPE));
                            SubledgerDetailParameters.Add(new OracleParameter("FISCAL_YEAR", record.FISCAL_YEAR));
                            SubledgerDetailParameters.Add(new OracleParameter("ADVICE_NO", record.ADVICE_NO));
                            // Uses the shared counter, which moves on only after each insert
                            // below.
                            SubledgerDetailParameters.Add(new OracleParameter("SL_SR_NO", LAST_SL_SR_NO));
                            SubledgerDetailParameters.Add(new OracleParameter("COST_CENTER_CODE", CostCenterCode));
                            SubledgerDetailParameters.Add(new OracleParameter("COA_CODE", COA_CODE));
                            SubledgerDetailParameters.Add(new OracleParameter("SL_TYPE", SL_TYPE));
                            SubledgerDetailParameters.Add(new OracleParameter("SL_CODE", SL_CODE));
                            SubledgerDetailParameters.Add(new OracleParameter("SL_DESCRIPTION", ROW_DESCRIPTION));
                            SubledgerDetailParameters.Add(new OracleParameter("DEBIT_BASE_CURR", S_DEBIT_BASE_CURR));
                            SubledgerDetailParameters.Add(new OracleParameter("CREDIT_BASE_CURR", S_CREDIT_BASE_CURR));
                            SubledgerDetailParameters.Add(new OracleParameter("CURRENCY_CODE", CURRENCY_CODE));
                            SubledgerDetailParameters.Add(new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE));
                            SubledgerDetailParameters.Add(new OracleParameter("DEBIT_FOREIGN_CURR", S_DEBIT_FOREIGN_CURR));
                            SubledgerDetailParameters.Add(new OracleParameter("CREDIT_FOREIGN_CURR", S_CREDIT_FOREIGN_CURR));
                            SubledgerDetailParameters.Add(new OracleParameter("DOCUMENT_REFERENCE", DOCUMENT_REFERENCE_NO));


                            if (Dimensions != null)
                            {
                                SubledgerDetailParameters.Add(new OracleParameter("POLICY_YEAR", Dimensions.POLICY_YEAR));
                                SubledgerDetailParameters.Add(new OracleParameter("POLICY_NO", Dimensions.POLICY_NO));
                                SubledgerDetailParameters.Add(new OracleParameter("ENDORSEMENT_NO", Dimensions.ENDORSEMENT_NO));
                                SubledgerDetailParameters.Add(new OracleParameter("BU", Dimensions.BU));
                                SubledgerDetailParameters.Add(new OracleParameter("LOB", Dimensions.LOB));
                                SubledgerDetailParameters.Add(new OracleParameter("LOCATION", Dimensions.LOCATION));
                                SubledgerDetailParameters.Add(new OracleParameter("AGENT", Dimensions.AGENT));
                                SubledgerDetailParameters.Add(new OracleParameter("CHANNEL", Dimensions.CHANNEL));
                            }


                            // With IGNORE_KNOCKOFF "Y" the item amount is stored as the adjusted
                            // amount. This is the foreign-currency amount, so amount 100 at rate
                            // 3.5 stores 100 here while the base column holds 350.
                            if (SubledgerMatrix.IGNORE_KNOCKOFF == "Y")
                                SubledgerDetailParameters.Add(new OracleParameter("ADJUSTED_AMOUNT", SL_VARIABLE_VALUE));


                            SubledgerDetailParameters.Add(new OracleParameter("MATRIX_ID", Matrix.MATRIX_ID));
                            SubledgerDetailParameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                            SubledgerDetailParameters.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(transaction)));

                            DB.InsertRecord("GL_ADVICE_SUB_LEDGER_T", SubledgerDetailParameters.ToArray(), transaction);
                            LAST_SL_SR_NO++;
                        }



                    }

                }
                else {
                    // A single-valued entry converts its variable value directly; with the ignore
                    // flag set, a zero value skips the entry through continue.
                    double SL_VARIABLE_VALUE = Convert.ToDouble(SubledgerMatrix.Variable.VARIABLE_VALUE);

                    if (SubledgerMatrix.IsIgnoreZeroVariable && SL_VARIABLE_VALUE == 0)
                    { continue; }
                    double DEBIT_BASE_CURR = 0;
                    double CREDIT_BASE_CURR = 0;
                    double DEBIT_FOREIGN_CURR = 0;
                    double CREDIT_FOREIGN_CURR = 0;

                    if (!string.IsNullOrEmpty(SubledgerMatrix.GL_CODE_DEBIT))
                    {
                        COA_CODE = SubledgerMatrix.GL_CODE_DEBIT;
                        CREDIT_FOREIGN_CURR = 0;
                        CREDIT_BASE_CURR = 0;
                        // The debit or credit amount comes from the raw variable string again
                        // rather than from SL_VARIABLE_VALUE, giving the same number.
                        DEBIT_FOREIGN_CURR =Convert.ToDouble(SubledgerMatrix.Variable.VARIABLE_VALUE);
                        DEBIT_BASE_CURR = DEBIT_FOREIGN_CURR*Convert.ToDouble(EXCHANGE_RATE);
                    }
                    else {
                        COA_CODE = SubledgerMatrix.GL_CODE_CREDIT;
                        DEBIT_BASE_CURR = 0;
                        DEBIT_FOREIGN_CURR = 0;
                        CREDIT_FOREIGN_CURR = Convert.ToDouble(SubledgerMatrix.Variable.VARIABLE_VALUE);
                        CREDIT_BASE_CURR = CREDIT_FOREIGN_CURR*Convert.ToDouble(EXCHANGE_RATE);
                    }
                   

                    // Same description build as the detail lines, including the policy prefix,
                    // alteration prefix and settlement override below.
                    string ROW_DESCRIPTION = null;
                    if (model.FundCode != 0)
                        ROW_DESCRIPTION = model.AllocationTypeDesc + "-" + model.TransTypeDesc + "-" + model.FundDesc;
                    else if (!string.IsNullOrEmpty(model.TransTypeDesc))
                        ROW_DESCRIPTION = model.AllocationTypeDesc + "-" + model.TransTypeDesc;
                   

                    // As in the other branches, the flag is set only for lines that are actually
                    // written.
                    record.AdviceDetailFound = true;

                    if (Dimensions != null)
                        ROW_DESCRIPTION =Dimensions.POLICY_NO+"-"+ ROW_DESCRIPTION;

                    if (!string.IsNullOrEmpty(model.ALTERATION_TYPE_DESC))
                        ROW_DESCRIPTION = model.ALTERATION_TYPE_DESC + "-" + ROW_DESCRIPTION;

                    if (model.MODULE_CODE == ProjectGlobalValues.MODULE_SETTLEMENT)
                    {
                        ROW_DESCRIPTION = RefNo;
                    }

                    List<OracleParameter> SubledgerDetailParameters = new List<OracleParameter>();
                    SubledgerDetailParameters.Add(new OracleParameter("ORG_ID", record.ORG_ID));
                    SubledgerDetailParameters.Add(new OracleParameter("BRANCH_ID", record.BRANCH_ID));
                    SubledgerDetailParameters.Add(new OracleParameter("ADVICE_TYPE", record.ADVICE_TYPE));
                    SubledgerDetailParameters.Add(new OracleParameter("FISCAL_YEAR", record.FISCAL_YEAR));
                    SubledgerDetailParameters.Add(new OracleParameter("ADVICE_NO", record.ADVICE_NO));
                    SubledgerDetailParameters.Add(new OracleParameter("SL_SR_NO", LAST_SL_SR_NO));
                    SubledgerDetailParameters.Add(new OracleParameter("COST_CENTER_CODE", CostCenterCode));
                    SubledgerDetailParameters.Add(new OracleParameter("COA_CODE", COA_CODE));
                    SubledgerDetailParameters.Add(new OracleParameter("SL_TYPE", SL_TYPE));
                    SubledgerDetailParameters.Add(new OracleParameter("SL_CODE", SL_CODE));
                    SubledgerDetailParameters.Add(new OracleParameter("SL_DESCRIPTION", ROW_DESCRIPTION));
                    SubledgerDetailParameters.Add(new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR));
                    SubledgerDetailParameters.Add(new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR));
                    SubledgerDetailParameters.Add(new OracleParameter("CURRENCY_CODE", CURRENCY_CODE));
                    SubledgerDetailParameters.Add(new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE));
                    SubledgerDetailParameters.Add(new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR));
                    SubledgerDetailParameters.Add(new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR));
                    SubledgerDetailParameters.Add(new OracleParameter("DOCUMENT_REFERENCE", DOCUMENT_REFERENCE_NO));

                    if (Dimensions != null)
                    {
                        SubledgerDetailParameters.Add(new OracleParameter("POLICY_YEAR", Dimensions.POLICY_YEAR));
                        SubledgerDetailParameters.Add(new OracleParameter("POLICY_NO", Dimensions.POLICY_NO));
                        SubledgerDetailParameters.Add(new OracleParameter("ENDORSEMENT_NO", Dimensions.ENDORSEMENT_NO));
                        SubledgerDetailParameters.Add(new OracleParameter("BU", Dimensions.BU));
                        SubledgerDetailParameters.Add(new OracleParameter("LOB", Dimensions.LOB));
                        SubledgerDetailParameters.Add(new OracleParameter("LOCATION", Dimensions.LOCATION));
                        SubledgerDetailParameters.Add(new OracleParameter("AGENT", Dimensions.AGENT));
                        SubledgerDetailParameters.Add(new OracleParameter("CHANNEL", Dimensions.CHANNEL));
                    }


                    // Same rule as the list branch: the adjusted amount is the unconverted value.
                    if (SubledgerMatrix.IGNORE_KNOCKOFF == "Y")
                        SubledgerDetailParameters.Add(new OracleParameter("ADJUSTED_AMOUNT", SL_VARIABLE_VALUE));


                    SubledgerDetailParameters.Add(new OracleParameter("MATRIX_ID", Matrix.MATRIX_ID));
                    SubledgerDetailParameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    SubledgerDetailParameters.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(transaction)));

                    DB.InsertRecord("GL_ADVICE_SUB_LEDGER_T", SubledgerDetailParameters.ToArray(), transaction);
                    // Shares the counter with the list branch, so serials stay consecutive across
                    // both kinds of subledger entry.
                    LAST_SL_SR_NO++;
                }
            }

            // Totals are read back from the database after all inserts, so they include lines that
            // existed before this call on an existing advice.
            var TotalDebitCredit = GetTotalDebitAndCredit(record, transaction);

            record.TotalDebitAmount = TotalDebitCredit.TotalDebitAmount;
            record.TotalCreditAmount = TotalDebitCredit.TotalCreditAmount;

            return record;
        }

        /// <summary>
        /// Sums base-currency debits and credits over both the detail and the subledger table for
        /// this advice. Example: detail debit 350 and subledger credit 350 give totals of 350 and
        /// 350.
        /// </summary>
        public static AdviceHeaderModel GetTotalDebitAndCredit(AdviceHeaderModel record, OracleCommand command) {

            AdviceHeaderModel returnObj = new AdviceHeaderModel();

            // NVL turns the sum over no rows into 0, so an advice without lines still yields one
            // row with zero totals.
            string TotalAmtQuery = "select " + DBSyntax.NVL + "(sum(DEBIT_BASE_CURR),0) DEBIT_AMT, " + DBSyntax.NVL + "(sum(CREDIT_BASE_CURR),0) CREDIT_AMT from GL_ADVICE_DETAIL_T " + record.GetWhereCond;

            DataTable dt = DB.ExecuteQuery(TotalAmtQuery, command);

            if (dt.Rows.Count > 0) {
                DataRow dr = dt.Rows[0];
                // The fresh object starts its totals at zero, so += here and below just adds the
                // two table sums together.
                returnObj.TotalDebitAmount += Convert.ToDouble(dr["DEBIT_AMT"].ToString());
                returnObj.TotalCreditAmount += Convert.ToDouble(dr["CREDIT_AMT"].ToString());
            }

            TotalAmtQuery = "select " + DBSyntax.NVL + "(sum(DEBIT_BASE_CURR),0) DEBIT_AMT, " + DBSyntax.NVL + "(sum(CREDIT_BASE_CURR),0) CREDIT_AMT from GL_ADVICE_SUB_LEDGER_T " + record.GetWhereCond;

            dt = DB.ExecuteQuery(TotalAmtQuery, command);

            if (dt.Rows.Count > 0) {
                DataRow dr = dt.Rows[0];
                returnObj.TotalDebitAmount += Convert.ToDouble(dr["DEBIT_AMT"].ToString());
                returnObj.TotalCreditAmount += Convert.ToDouble(dr["CREDIT_AMT"].ToString());
            }

            // Only the two totals are set on the returned object; callers copy them onto their own
            // record, as CreateAdvice does.
            return returnObj;
        }
        /// <summary>
        /// Turns a stored advice into an approved voucher and writes the voucher reference back
        /// onto the advice header. The order matters: date and period come first, then the voucher
        /// type and its setup check, then numbering, then details read back from the advice tables.
        /// </summary>
        public static VoucherHeaderModel CreateVoucherOnAdvice(AdviceHeaderModel record, OracleCommand command, bool CalledFromNonGLModule = false) {

            // The entry date normally comes from the freeze-period rule; when called from a non-GL
            // module the advice date is taken unchanged.
            string ENTRY_DATE = GetFreezedPeriodDate(record.ORG_ID, record.BRANCH_ID, record.ADVICE_DATE, command);
            if (CalledFromNonGLModule)
                ENTRY_DATE = record.ADVICE_DATE;

            PeriodSetupDataModel PERIOD_INFO = GetPeriodInfo(record.ORG_ID,record.BRANCH_ID, ENTRY_DATE, command);
            // The period is checked against the chosen entry date, so a non-GL caller's advice
            // date must fall in an open period.
            PeriodSetupService.CheckForPeriodOpenFinancials(PERIOD_INFO);
            string TargetVoucherType = GetTargetVoucherType(record.ORG_ID, record.ADVICE_TYPE, command);

            // These four fields are set first because GetNewDocNo and GetRefNo below build the
            // voucher number and reference from them.
            VoucherHeaderModel VoucherObj = new VoucherHeaderModel {
                ORG_ID = record.ORG_ID,
                BRANCH_ID = record.BRANCH_ID,
                VOUCHER_TYPE = TargetVoucherType,
                FISCAL_YEAR = PERIOD_INFO.FISCAL_YEAR
            };



            //fill voucher info
            string TargetVoucherTypeQuery = "select * from GL_VOUCHER_TYPE_T where ORG_ID= :ORG_ID and VOUCHER_TYPE= :TargetVoucherType ";
            OracleParameter[] TypeParameters = new OracleParameter[] {
                 new OracleParameter("ORG_ID",record.ORG_ID),
                 new OracleParameter("TargetVoucherType",TargetVoucherType)
            };
            DataTable dt_TargetVoucher = DB.ExecuteQuery(TargetVoucherTypeQuery, TypeParameters, command);

            // A voucher type with no setup row stops the process before any number is issued or
            // any row is written.
            if (dt_TargetVoucher.Rows.Count == 0)
            {
                 throw new CustomException("Voucher Type " + TargetVoucherType + " not found in Voucher Type Setup");
            }

            // Refreshes only the creator and verifier; the voucher amount and description below
            // come from whatever the caller's record already holds.
            SetAdviceInfo(record, command);

            VoucherObj.VOUCHER_DATE = ENTRY_DATE;
            VoucherObj.VOUCHER_AMOUNT = record.ADVICE_AMOUNT;
            VoucherObj.VOUCHER_DESCRIPTION = record.ADVICE_DESCRIPTION;
            VoucherObj.VOUCHER_STATUS = "A";
            VoucherObj.MANUAL_TAG = "N";
            VoucherObj.MATRIX_ID = record.MATRIX_ID;
            VoucherObj.DOC_REF_NO = record.DOC_REF_NO;
            // The number must be drawn before the reference, which is built from this voucher's
            // type, year and number.
            VoucherObj.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(VoucherObj, command);
            VoucherObj.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(VoucherObj, VoucherHeaderUtility.RefNoKey, command);
            VoucherObj.CREATED_BY = record.CREATED_BY;
            VoucherObj.VERIFIED_BY = record.VERIFIED_BY;

            //Filling Details

            TargetVoucherTypeQuery = "select DETAIL_SR_NO, COST_CENTER_CODE, ROW_DESCRIPTION, COA_CODE , DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, POLICY_YEAR,POLICY_NO,ENDORSEMENT_NO,CLAIM_NO,BU,LOB,LOCATION,EMPLOYEE,CHANNEL,AGENT,SL_TYPE,SL_CODE,MATRIX_ID   from GL_ADVICE_DETAIL_T  ";
            // Unlike CreateAdvice, the filter here is the bind-parameter form with its matching
            // parameter array.
            TargetVoucherTypeQuery +=record.GetWhereCondParams;
            DataTable dt_TargetVoucherDetail = DB.ExecuteQuery(TargetVoucherTypeQuery, record.GetWhereParams, command);
            List<VoucherDetailModel> lsDetails = new List<VoucherDetailModel>();
         

            // Every advice detail row becomes one voucher detail, in the order the query returns
            // them.
            for (int i = 0; i < dt_TargetVoucherDetail.Rows.Count; i++)
            {
                DataRow dr = dt_TargetVoucherDetail.Rows[i];
                VoucherDetailModel detail = new VoucherDetailModel();
                detail.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                detail.ROW_DESCRIPTION = dr["ROW_DESCRIPTION"].ToString();
                detail.COA_CODE = dr["COA_CODE"].ToString();
                detail.CURRENCY_CODE = dr["CURRENCY_CODE"].ToString();
                detail.MATRIX_ID = dr["MATRIX_ID"].ToString();
                detail.POLICY_YEAR = dr["POLICY_YEAR"].ToString()??"";
                detail.POLICY_NO = dr["POLICY_NO"].ToString()??"";
                detail.ENDORSEMENT_NO = dr["ENDORSEMENT_NO"].ToString()??"";
                detail.CLAIM_NO = dr["CLAIM_NO"].ToString()??"";
                detail.BU = dr["BU"].ToString()??"";
                detail.LOB = dr["LOB"].ToString()??"";
                detail.LOCATION = dr["LOCATION"].ToString()??"";
                detail.EMPLOYEE = dr["EMPLOYEE"].ToString()??"";
                detail.CHANNEL = dr["CHANNEL"].ToString() ?? "";
                detail.AGENT = dr["AGENT"].ToString()??"";

                // Null amount columns are skipped, so those fields keep the model's default value
                // instead of failing conversion.
                if (!(dr["DEBIT_BASE_CURR"] == DBNull.Value))
                    detail.DEBIT_BASE_CURR = Convert.ToDouble(dr["DEBIT_BASE_CURR"].ToString());
                if (!(dr["CREDIT_BASE_CURR"] == DBNull.Value))
                    detail.CREDIT_BASE_CURR = Convert.ToDouble(dr["CREDIT_BASE_CURR"].ToString());
                if (!(dr["EXCHANGE_RATE"] == DBNull.Value))
                    detail.EXCHANGE_RATE = Convert.ToDouble(dr["EXCHANGE_RATE"].ToString());
                if (!(dr["DEBIT_FOREIGN_CURR"] == DBNull.Value))
                    detail.DEBIT_FOREIGN_CURR = Convert.ToDouble(dr["DEBIT_FOREIGN_CURR"].ToString());
                if (!(dr["CREDIT_FOREIGN_CURR"] == DBNull.Value))
                    detail.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["CREDIT_FOREIGN_CURR"].ToString());
             

                // A detail row gets a sub-detail only when both subledger type and code are
                // present; otherwise SubDetails is left as the model initialises it.
                if (!(dr["SL_TYPE"] == DBNull.Value) && !(dr["SL_CODE"] == DBNull.Value))
                {
                    VoucherSubDetailModel[] subDetails = new VoucherSubDetailModel[1];
                    VoucherSubDetailModel sub = new VoucherSubDetailModel();
                    sub.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                    sub.COA_CODE = dr["COA_CODE"].ToString();
                    sub.CURRENCY_CODE = dr["CURRENCY_CODE"].ToString();
                    sub.SL_TYPE = dr["SL_TYPE"].ToString();
                    sub.SL_CODE = dr["SL_CODE"].ToString();
                    // Worked example: SL code "C9" and row description "P1-A-T" give "C9-P1-A-T",
                    // which is also used as the document reference on the next line.
                    sub.SL_DESCRIPTION = dr["SL_CODE"].ToString() + "-" + detail.ROW_DESCRIPTION;
                    sub.DOCUMENT_REFERENCE = sub.SL_DESCRIPTION;


                    if (!(dr["DEBIT_BASE_CURR"] == DBNull.Value))
                        sub.DEBIT_BASE_CURR = Convert.ToDouble(dr["DEBIT_BASE_CURR"].ToString());
                    if (!(dr["CREDIT_BASE_CURR"] == DBNull.Value))
                        sub.CREDIT_BASE_CURR = Convert.ToDouble(dr["CREDIT_BASE_CURR"].ToString());
                    if (!(dr["EXCHANGE_RATE"] == DBNull.Value))
                        sub.EXCHANGE_RATE = Convert.ToDouble(dr["EXCHANGE_RATE"].ToString());
                    if (!(dr["DEBIT_FOREIGN_CURR"] == DBNull.Value))
                        sub.DEBIT_FOREIGN_CURR = Convert.ToDouble(dr["DEBIT_FOREIGN_CURR"].ToString());
                    if (!(dr["CREDIT_FOREIGN_CURR"] == DBNull.Value))
                        sub.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["CREDIT_FOREIGN_CURR"].ToString());
                  

                    subDetails[0] = sub;
                    detail.SubDetails = subDetails;
                }
      

                lsDetails.Add(detail);
            }





            // The subledger rows are read with a second query; several selected columns are never
            // copied into the voucher detail below.
            TargetVoucherTypeQuery = "select ORG_ID,  BRANCH_ID , ADVICE_TYPE, FISCAL_YEAR, COST_CENTER_CODE, COA_CODE, SL_TYPE, SL_CODE, SL_DESCRIPTION, DEBIT_BASE_CURR,";
            TargetVoucherTypeQuery +=" CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, DOCUMENT_REFERENCE,  CREATED_BY, CREATION_DATE, LEDGER_DESCRIPTION,POLICY_YEAR,POLICY_NO,ENDORSEMENT_NO,CLAIM_NO,BU,LOB,LOCATION,EMPLOYEE,CHANNEL,AGENT,MATRIX_ID  from GL_ADVICE_SUB_LEDGER_T ";
            TargetVoucherTypeQuery +=record.GetWhereCondParams;
            DataTable dt_TargetVoucherSubLedger = DB.ExecuteQuery(TargetVoucherTypeQuery, record.GetWhereParams, command);


            // Every subledger row also becomes a voucher detail of its own, placed after all
            // detail rows.
            for (int i = 0; i < dt_TargetVoucherSubLedger.Rows.Count; i++)
            {

                DataRow dr = dt_TargetVoucherSubLedger.Rows[i];
                VoucherDetailModel detail = new VoucherDetailModel();

                detail.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                // The subledger description is used as the line's description, since these rows
                // have no separate row description.
                detail.ROW_DESCRIPTION = dr["SL_DESCRIPTION"].ToString();
                detail.COA_CODE = dr["COA_CODE"].ToString();
                detail.CURRENCY_CODE = dr["CURRENCY_CODE"].ToString();
                detail.MATRIX_ID = dr["MATRIX_ID"].ToString();
                detail.POLICY_YEAR = dr["POLICY_YEAR"].ToString()??"";
                detail.POLICY_NO = dr["POLICY_NO"].ToString()??"";
                detail.ENDORSEMENT_NO = dr["ENDORSEMENT_NO"].ToString() ?? "";
                detail.CLAIM_NO = dr["CLAIM_NO"].ToString()??"";
                detail.BU = dr["BU"].ToString()??"";
                detail.LOB = dr["LOB"].ToString()??"";
                detail.LOCATION = dr["LOCATION"].ToString()??"";
                detail.EMPLOYEE = dr["EMPLOYEE"].ToString() ?? "";
                detail.CHANNEL = dr["CHANNEL"].ToString() ?? "";
                detail.AGENT = dr["AGENT"].ToString()??"";

                if (!(dr["DEBIT_BASE_CURR"] == DBNull.Value))
                    detail.DEBIT_BASE_CURR = Convert.ToDouble(dr["DEBIT_BASE_CURR"].ToString());
                if (!(dr["CREDIT_BASE_CURR"] == DBNull.Value))
                    detail.CREDIT_BASE_CURR = Convert.ToDouble(dr["CREDIT_BASE_CURR"].ToString());
                if (!(dr["EXCHANGE_RATE"] == DBNull.Value))
                    detail.EXCHANGE_RATE = Convert.ToDouble(dr["EXCHANGE_RATE"].ToString());
                if (!(dr["DEBIT_FOREIGN_CURR"] == DBNull.Value))
                    detail.DEBIT_FOREIGN_CURR = Convert.ToDouble(dr["DEBIT_FOREIGN_CURR"].ToString());
                if (!(dr["CREDIT_FOREIGN_CURR"] == DBNull.Value))
                    detail.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["CREDIT_FOREIGN_CURR"].ToString());
             

                // Subledger rows always get exactly one sub-detail, unlike detail rows, where it
                // depends on the type and code being present.
                VoucherSubDetailModel[] subDetails = new VoucherSubDetailModel[1];
                VoucherSubDetailModel sub = new VoucherSubDetailModel();
                sub.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                sub.COA_CODE = dr["COA_CODE"].ToString();
                sub.CURRENCY_CODE = dr["CURRENCY_CODE"].ToString();
                sub.SL_TYPE = dr["SL_TYPE"].ToString();
                sub.SL_CODE = dr["SL_CODE"].ToString();
                sub.SL_DESCRIPTION = dr["SL_DESCRIPTION"].ToString();
                // The stored document reference is passed through as is, unlike detail rows, where
                // it is rebuilt from code and description.
                sub.DOCUMENT_REFERENCE = dr["DOCUMENT_REFERENCE"].ToString();



                if (!(dr["DEBIT_BASE_CURR"] == DBNull.Value))
                    sub.DEBIT_BASE_CURR = Convert.ToDouble(dr["DEBIT_BASE_CURR"].ToString());
                if (!(dr["CREDIT_BASE_CURR"] == DBNull.Value))
                    sub.CREDIT_BASE_CURR = Convert.ToDouble(dr["CREDIT_BASE_CURR"].ToString());
                if (!(dr["EXCHANGE_RATE"] == DBNull.Value))
                    sub.EXCHANGE_RATE = Convert.ToDouble(dr["EXCHANGE_RATE"].ToString());
                if (!(dr["DEBIT_FOREIGN_CURR"] == DBNull.Value))
                    sub.DEBIT_FOREIGN_CURR = Convert.ToDouble(dr["DEBIT_FOREIGN_CURR"].ToString());
                if (!(dr["CREDIT_FOREIGN_CURR"] == DBNull.Value))
                    sub.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["CREDIT_FOREIGN_CURR"].ToString());


                subDetails[0] = sub;
                detail.SubDetails = subDetails;
      

                lsDetails.Add(detail);
            }


            // The final order is all detail rows followed by all subledger rows.
            VoucherObj.Details = lsDetails.ToArray();

            // Creates the voucher through the voucher utility on the same command before the
            // advice is updated, so the reference below points at a voucher written by the same
            // command.
            VoucherHeaderUtility.CreateVoucher(VoucherObj, command, CalledFromNonGLModule);

            string Query
                  = "Update GL_ADVICE_HEADER_T ";
            Query+=" set VOUCHER_REF_NO = :VOUCHER_REF_NO ";
            Query +=record.GetWhereCondParams;
            List<OracleParameter> UpdateParameters = new List<OracleParameter>();
            // The stored reference is TYPE-YEAR-NO, built from the voucher type, the advice's
            // trimmed fiscal year and the new voucher number. For example, type JV, year Y and
            // number 15 give "JV-Y-15". The year used here is the voucher's period fiscal year,
            // which can differ from the advice's year.
            UpdateParameters.Add(new OracleParameter("VOUCHER_REF_NO", VoucherObj.VOUCHER_TYPE + "-" + VoucherObj.FISCAL_YEAR.ToString().Trim() + "-" + VoucherObj.VOUCHER_NO));
            // The value parameter comes before the key parameters, matching the order of their
            // placeholders in the statement.
            UpdateParameters.AddRange(record.GetWhereParams);
            DB.ExecuteDML(Query, UpdateParameters.ToArray(), command);

        

            return VoucherObj;


        }
        
         /// <summary>
         /// Replaces every occurrence of each column name with its value in single quotes, working
         /// through the columns in array order. Example: columns ["ORG_ID"], values ["7"] turn
         /// "ORG_ID=1" into "'7'=1". A name is replaced wherever it appears, including inside a
         /// longer word, so the order of COLS affects the result.
         /// </summary>
         public static string ReplacePlaceHolders(PostingDataModel model,string ExpressionValue) {


                for (int i = 0; i < model.COLS.Length; i++) {
                    ExpressionValue = ExpressionValue.Replace(model.COLS[i],"'"+model.VALS[i]+"'" );
                  
                }

           
                // Leading and trailing spaces are removed only after all replacements are done.
                return ExpressionValue.Trim();

         }

        /// <summary>
        /// Builds a posting model from the advice's current key and passes both to the number
        /// service, so the key fields must be set before this call.
        /// </summary>
        public static string GetNewDocNo(AdviceHeaderModel model,OracleCommand command) {

            PostingDataModel posting_model = new PostingDataModel();
            FillModel(posting_model,model);

            return NumberGenerationService.GetNewNumber(model, posting_model, command);

        }

         /// <summary>
         /// Makes sure an account row exists for the subledger type and code; an existing row only
         /// has its description refreshed when a non-empty one was found.
         /// </summary>
         public static void CheckAndInsertSubledger(int OrgId, string SubledgerType, string SubledgerCode, OracleCommand command) {

            string SubledgerDesc = null;
            try
            {

                // Any failure while looking up the description is ignored and leaves it null, so
                // the insert below can then store a null description.
                SubledgerDesc = GetSubledgerDesc(OrgId, SubledgerType, SubledgerCode, command);
            }
            catch (Exception) { }

            // Check if subledger is present, if present then override the description
            OracleParameter[] slParams = new OracleParameter[] { 
                new OracleParameter("ORG_ID", OrgId), new OracleParameter("SL_TYPE", SubledgerType), new OracleParameter("SL_CODE", SubledgerCode)};
            // Only the existence of a row matters here; the selected constant is never read.
            string sql = "select 'y' from GL_SUBLEDGER_ACCOUNTS where ORG_ID=:ORG_ID and SL_TYPE=:SL_TYPE and SL_CODE=:SL_CODE ";
            DataTable dt = DB.ExecuteQuery(sql, slParams, command);

            // If record not found, then insert
            if (dt.Rows.Count == 0) {
                // This insert is stamped with the application server's clock, while advice lines
                // use the database date.
                slParams = new OracleParameter[] { 
                new OracleParameter("ORG_ID", OrgId), new OracleParameter("SL_TYPE", SubledgerType),
                new OracleParameter("SL_CODE", SubledgerCode), new OracleParameter("SL_DESC", SubledgerDesc),
                new OracleParameter("ACTIVE", "Y"), new OracleParameter("AUTO_TAG", "Y"),
                 new OracleParameter("CREATED_BY", UserGlobals.GetUserName()), new OracleParameter("CREATION_DATE", DateTime.Now)};
                // New accounts are created active and marked with AUTO_TAG "Y".
                DB.InsertRecord("GL_SUBLEDGER_ACCOUNTS", slParams, command);
            }
            // otherwise update the Description
            else {
                // Since GetSubledgerDesc falls back to the code itself, this update normally runs
                // and can set the description to the bare code when no master row was found.
                if (!string.IsNullOrEmpty(SubledgerDesc)) {
                    slParams = new OracleParameter[] { 
                        new OracleParameter("SL_DESC", SubledgerDesc), new OracleParameter("ORG_ID", OrgId), 
                        new OracleParameter("SL_TYPE", SubledgerType), new OracleParameter("SL_CODE", SubledgerCode)};
                    sql = " update GL_SUBLEDGER_ACCOUNTS set SL_DESC=:SL_DESC where ORG_ID=:ORG_ID and SL_TYPE=:SL_TYPE and SL_CODE=:SL_CODE  ";
                    DB.ExecuteDML(sql, slParams, command);
                }
            }
        }

        //returns the Subledger Desc based on the SL_CODE in the transaction and the master values
        public static string GetSubledgerDesc(int OrgId, string SL_TYPE, string SL_CODE, OracleCommand command) {

            // The code itself is the fallback, returned when the type has no case below or when
            // the lookup finds no row.
            string Sub_Desc = SL_CODE;
            OracleParameter[] inputParam = new OracleParameter[] { 
                new OracleParameter("ORG_ID", OrgId), new OracleParameter("SL_CODE", SL_CODE)};
            // The switch compares the type text exactly, so the codes must match in case as well
            // as spelling.
            switch (SL_TYPE) {
                // Both spellings look up the same agent table by agent id.
                case "AG":
                case "AGT": {
                        string QAgent = "select AGENT_NAME from AM_AGENT_T  where ORG_ID=:ORG_ID and AGENT_ID=:SL_CODE ";
                        DataTable dtAgent = DB.ExecuteQuery(QAgent, inputParam, command);
                        if (dtAgent.Rows.Count > 0)
                            Sub_Desc = dtAgent.Rows[0][0].ToString();
                        break;
                    }
                // Clients are looked up by client code in the client setup table.
                case "CL": {
                        string QClient = "select CLIENT_DESC from GLAS_CLIENT_SETUP_T  where ORG_ID=:ORG_ID and CLIENT_CODE=:SL_CODE ";
                        DataTable dtClient = DB.ExecuteQuery(QClient, inputParam, command);
                        if (dtClient.Rows.Count > 0)
                            Sub_Desc = dtClient.Rows[0][0].ToString();
                        break;
                    }
                // Both spellings read the service-provider table.
                case "VD":
                case "VND": {
                        string QServiceProvider = "select SP_DESC from GLAS_SERVICE_PROVIDER_T  where ORG_ID=:ORG_ID and SP_CODE=:SL_CODE ";
                        DataTable dtServiceProvider = DB.ExecuteQuery(QServiceProvider, inputParam, command);
                        if (dtServiceProvider.Rows.Count > 0)
                            Sub_Desc = dtServiceProvider.Rows[0][0].ToString();
                        break;
                    }
                // Reads the same table and column as the VD case; the alias makes no difference
                // because the value is read by position.
                case "SER": {
                        string QProvider = "select SP_DESC AS SP_DESCRIPTION from GLAS_SERVICE_PROVIDER_T  where ORG_ID=:ORG_ID and SP_CODE=:SL_CODE ";
                        DataTable dtProvider = DB.ExecuteQuery(QProvider, inputParam, command);
                        if (dtProvider.Rows.Count > 0)
                            Sub_Desc = dtProvider.Rows[0][0].ToString();
                        break;
                    }
                // Looks up the reinsurer description by reinsurer code.
                case "RTL": {
                        string QProvider = "select DESCRIPTION from GLAS_REINSURER_SETUP_T  where ORG_ID=:ORG_ID and REINSURER_CODE=:SL_CODE ";
                        DataTable dtProvider = DB.ExecuteQuery(QProvider, inputParam, command);
                        if (dtProvider.Rows.Count > 0)
                            Sub_Desc = dtProvider.Rows[0][0].ToString();
                        break;
                    }
            }
            return Sub_Desc;
        }



        /// <summary>
        /// Lists the dimension names mapped to one chart-of-account code, upper-cased.
        /// </summary>
        public static List<string> GetCOADimensions(string OrgId, string COACode, OracleCommand command)
        {
            List<string> DimensionList = new List<string>();
            string Query = "select D.DIMENSION_ID,D.DIMENSION_NAME from DIMENSION_SETUP_T D ";
            Query += "left join COA_DIMENSION_MAPPING_T CD ";
            Query += "ON D.ORG_ID=CD.ORG_ID AND D.DIMENSION_ID=CD.DIMENSION_ID ";
            // Because the WHERE clause filters on mapping-table columns, only dimensions that
            // actually have a mapping row for this account are returned.
            Query += "WHERE CD.ORG_ID= :ORG_ID AND CD.COA_CODE= :COA_CODE ";
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("COA_CODE", COACode)
            };
            DataTable DimensionTable = DB.ExecuteQuery(Query, parameters, command);
            foreach (DataRow row in DimensionTable.Rows)
            {
                // Column 1 is the dimension name. Names are stored upper-cased, so a name already
                // in upper case, such as "LOB" twice, is added only once.
                string Dimension = row[1].ToString();
                if (!DimensionList.Contains(Dimension))
                    DimensionList.Add(Dimension.ToUpper());
            }
            return DimensionList;
        }


        /// <summary>
        /// Lists the organisation's dimensions flagged with MANDATORY_TAG 'Y', upper-cased.
        /// </summary>
        public static List<string> GetMandatoryDimensions(string OrgId, OracleCommand command)
        {
            List<string> DimensionList = new List<string>();
            string Query = "select D.DIMENSION_ID,D.DIMENSION_NAME,D.MANDATORY_TAG from DIMENSION_SETUP_T D ";
            Query += "WHERE D.ORG_ID= :ORG_ID AND MANDATORY_TAG='Y'";
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", OrgId)
            };
            DataTable DimensionTable = DB.ExecuteQuery(Query, parameters, command);
            foreach (DataRow row in DimensionTable.Rows)
            {
                string Dimension = row[1].ToString();
                if (!DimensionList.Contains(Dimension))
                    DimensionList.Add(Dimension.ToUpper());
            }
            return DimensionList;
        }

        /// <summary>
        /// Throws on the first dimension mapped to the record's account whose column in the record
        /// is null or empty; the column is looked up by the upper-cased dimension name.
        /// </summary>
        public static void ValidateCOADimensions(SaveDataModel record, OracleCommand command) {
            DBService service = new DBService();

            string OrgId = service.GetColumnValue(record, "ORG_ID");
            string COACode = service.GetColumnValue(record, "COA_CODE");
            List<string> DimensionList = GetCOADimensions(OrgId,COACode,command);

            foreach (string Dimension in DimensionList)
            {
                if (service.GetColumnValue(record, Dimension) == null || service.GetColumnValue(record, Dimension) == "")
                {
                    throw new CustomException("Dimension: "+Dimension + " is mandatory for this Chart Of Account.");
                }
            }

        }
        /// <summary>
        /// Same rule as the record overload, but values come from a dictionary keyed by upper-cased
        /// dimension name; a missing key and an empty value both throw.
        /// </summary>
        public static void ValidateCOADimensions(string OrgId, string COACode,Dictionary<string,string> DimensionsFromData, OracleCommand command)
        {

            List<string> DimensionList = GetCOADimensions(OrgId, COACode, command);

            foreach (string Key in DimensionList)
            {
                if (!DimensionsFromData.ContainsKey(Key) || string.IsNullOrEmpty(DimensionsFromData[Key]))
                {
                    throw new CustomException("Dimension: " + Key+ " is mandatory for this Chart Of Account.");
                }
            }

        }

        /// <summary>
        /// Requires a non-empty value for every dimension flagged mandatory for the organisation,
        /// whatever the account, and throws on the first one that fails.
        /// </summary>
        public static void ValidateMandatoryDimensions(string OrgId, Dictionary<string, string> DimensionsFromData, OracleCommand command)
        {

            List<string> DimensionList = GetMandatoryDimensions(OrgId, command);

            foreach (string Key in DimensionList)
            {
                if (!DimensionsFromData.ContainsKey(Key) || string.IsNullOrEmpty(DimensionsFromData[Key]))
                {
                    throw new CustomException("Dimension: " + Key+" is mandatory");
                }
            }

        }
        /// <summary>
        /// Record form of the mandatory check; the first dimension whose column is null or empty
        /// throws.
        /// </summary>
        public static void ValidateMandatoryDimensions(SaveDataModel record, OracleCommand command) {
            DBService service = new DBService();

            string OrgId = service.GetColumnValue(record, "ORG_ID");
            List<string> DimensionList = GetMandatoryDimensions(OrgId, command);

            foreach (string Dimension in DimensionList)
            {
                if (service.GetColumnValue(record, Dimension.ToUpper()) == null || service.GetColumnValue(record, Dimension.ToUpper()) == "")
                {
                    throw new CustomException("Dimension: " +Dimension+ " Is Mandatory.");
                }
            }

        }

        /// <summary>
        /// Throws when the knock-off is locked. When no header matches, nothing is thrown.
        /// </summary>
        public static void CheckKnockOffLockFlag(string ORG_ID, string BRANCH_ID, string KNOCKOFF_ID, OracleCommand command)
        {
            DBService service = new DBService();
            // NVL maps a null flag to 'N', so an unset flag counts as unlocked.
            string Query = "select " + DBSyntax.NVL + "(LOCK_FLAG,'N') LOCK_FLAG from KNOCKOFF_PAYMENTS_HEADER_T  ";
            Query += "WHERE ORG_ID= :ORG_ID AND BRANCH_ID= :BRANCH_ID AND KNOCKOFF_ID= :KNOCKOFF_ID";
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", ORG_ID),
                new OracleParameter("BRANCH_ID", BRANCH_ID),
                new OracleParameter("KNOCKOFF_ID", KNOCKOFF_ID)
            };
            DataTable dt = DB.ExecuteQuery(Query, parameters, command);
            if (dt.Rows.Count > 0)
            {
                string LOCK_FLAG = "";
                LOCK_FLAG = dt.Rows[0][0].ToString();
                // Only the exact text "Y" locks; any other value passes.
                if (LOCK_FLAG.Equals("Y"))
                {
                    throw new CustomException("KnockOff: " + KNOCKOFF_ID + " is Locked!");
                }
            }
        }

        /// <summary>
        /// Derives foreign amounts from base amounts and the exchange rate on a save record. Both
        /// base values empty or literally "0" throws, while text such as "0.00" passes this check.
        /// </summary>
        public static void SetForeignCurrencyValues(SaveDataModel record, OracleCommand command)
        {
            DBService service = new DBService();
            string CreditBase = service.GetColumnValue(record, "CREDIT_BASE_CURR");
            string EXCHANGE_RATE = service.GetColumnValue(record, "EXCHANGE_RATE");
            string DebitBase = service.GetColumnValue(record, "DEBIT_BASE_CURR");

            if ((string.IsNullOrEmpty(DebitBase) || DebitBase=="0") && (string.IsNullOrEmpty(CreditBase) || CreditBase == "0")) throw new CustomException("Debit And Credit Both Value Should Not Be 0");

            // Any non-empty credit value is converted, including "0": credit "0" with debit "200"
            // writes credit foreign 0, and debit 200 at rate 0.5 writes debit foreign 100.
            if (!string.IsNullOrEmpty(CreditBase))
            {
                double temp = (Convert.ToDouble(CreditBase) * Convert.ToDouble(EXCHANGE_RATE) );
                service.SetColumnValue(record, "CREDIT_FOREIGN_CURR", temp.ToString() ?? "");
            }
            if(!string.IsNullOrEmpty(DebitBase))
            {
                double temp = (Convert.ToDouble(DebitBase)  * Convert.ToDouble(EXCHANGE_RATE) );
                service.SetColumnValue(record, "DEBIT_FOREIGN_CURR", temp.ToString() ?? "");
            }
        }

        /// <summary>
        /// Multiplies each non-zero base amount by the rate and writes the product to both the base
        /// and the foreign field. Example: base 200 at rate 0.5 leaves both at 100. A second call
        /// multiplies again and gives 50, so it should run only once per record.
        /// </summary>
        public static void SetForeignCurrencyValues(AdviceDetailModel record, OracleCommand command)
        {
            DBService service = new DBService();
            double CreditBase = record.CREDIT_BASE_CURR;
            double DebitBase = record.DEBIT_BASE_CURR;
            string EXCHANGE_RATE = record.EXCHANGE_RATE;

            // Both sides zero is rejected before any arithmetic.
            if (DebitBase==0 && CreditBase==0) throw new CustomException("Debit And Credit Both Value Should Not Be 0");

            if (CreditBase!=0)
            {
                double temp = (Convert.ToDouble(CreditBase) * Convert.ToDouble(EXCHANGE_RATE));
                record.CREDIT_BASE_CURR = temp;
                record.CREDIT_FOREIGN_CURR = temp;
            }
            if (DebitBase!=0)
            {
                double temp = (Convert.ToDouble(DebitBase) * Convert.ToDouble(EXCHANGE_RATE));
                record.DEBIT_BASE_CURR = temp;
                record.DEBIT_FOREIGN_CURR = temp;
            }
        }
        /// <summary>
        /// Same arithmetic as the advice-detail overload, with the rate already numeric; calling it
        /// twice likewise applies the rate twice.
        /// </summary>
        public static void SetForeignCurrencyValues(VoucherDetailModel record, OracleCommand command)
        {
            DBService service = new DBService();
            double CreditBase = record.CREDIT_BASE_CURR;
            double DebitBase = record.DEBIT_BASE_CURR;
            double EXCHANGE_RATE = record.EXCHANGE_RATE;

            if (CreditBase == 0 && DebitBase == 0) throw new CustomException("Debit And Credit Both Value Should Not Be 0");

            if (CreditBase!=0)
            {
                double temp = (Convert.ToDouble(CreditBase) * Convert.ToDouble(EXCHANGE_RATE) );
                record.CREDIT_BASE_CURR = temp;
                record.CREDIT_FOREIGN_CURR = temp;
            }
            if (DebitBase!=0)
            {
                double temp = (Convert.ToDouble(DebitBase) * Convert.ToDouble(EXCHANGE_RATE) );
                record.DEBIT_BASE_CURR = temp;
                record.DEBIT_FOREIGN_CURR = temp;
            }
        }

   

        /// <summary>
        /// Same flow as CreateVoucherOnAdvice, differing in two steps: the stored header supplies
        /// amount, description and document reference, and the voucher goes through the approval
        /// path of the voucher utility.
        /// </summary>
        public static VoucherHeaderModel CreateVoucherAdviceApproval(AdviceHeaderModel record, OracleCommand command, bool CalledFromNonGLModule = false)
        {

            string ENTRY_DATE = GetFreezedPeriodDate(record.ORG_ID, record.BRANCH_ID, record.ADVICE_DATE, command);
            if (CalledFromNonGLModule)
                ENTRY_DATE = record.ADVICE_DATE;

            PeriodSetupDataModel PERIOD_INFO = GetPeriodInfo(record.ORG_ID, record.BRANCH_ID, ENTRY_DATE, command);
            PeriodSetupService.CheckForPeriodOpenFinancials(PERIOD_INFO);
            string TargetVoucherType = GetTargetVoucherType(record.ORG_ID, record.ADVICE_TYPE, command);

            VoucherHeaderModel VoucherObj = new VoucherHeaderModel
            {
                ORG_ID = record.ORG_ID,
                BRANCH_ID = record.BRANCH_ID,
                VOUCHER_TYPE = TargetVoucherType,
                FISCAL_YEAR = PERIOD_INFO.FISCAL_YEAR
            };



            //fill voucher info
            string TargetVoucherTypeQuery = "select * from GL_VOUCHER_TYPE_T where ORG_ID= :ORG_ID and VOUCHER_TYPE= :TargetVoucherType ";
            OracleParameter[] TypeParameters = new OracleParameter[] {
                 new OracleParameter("ORG_ID",record.ORG_ID),
                 new OracleParameter("TargetVoucherType",TargetVoucherType)
            };
            DataTable dt_TargetVoucher = DB.ExecuteQuery(TargetVoucherTypeQuery, TypeParameters, command);

            if (dt_TargetVoucher.Rows.Count == 0)
            {
                throw new CustomException("Voucher Type " + TargetVoucherType + " not found in Voucher Type Setup");
            }

            // Unlike the non-approval path, this reload means the voucher's amount, description
            // and document reference reflect the stored header, not the caller's record.
            SetAdviceInfoFromApproval(record, command);

            VoucherObj.VOUCHER_DATE = ENTRY_DATE;
            VoucherObj.VOUCHER_AMOUNT = record.ADVICE_AMOUNT;
            VoucherObj.VOUCHER_DESCRIPTION = record.ADVICE_DESCRIPTION;
            VoucherObj.VOUCHER_STATUS = "A";
            VoucherObj.MANUAL_TAG = "N";
            VoucherObj.MATRIX_ID = record.MATRIX_ID;
            VoucherObj.DOC_REF_NO = record.DOC_REF_NO;
            VoucherObj.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(VoucherObj, command);
            VoucherObj.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(VoucherObj, VoucherHeaderUtility.RefNoKey, command);
            VoucherObj.CREATED_BY = record.CREATED_BY;
            VoucherObj.VERIFIED_BY = record.VERIFIED_BY;

            //Filling Details

            TargetVoucherTypeQuery = "select DETAIL_SR_NO, COST_CENTER_CODE, ROW_DESCRIPTION, COA_CODE , DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, POLICY_YEAR,POLICY_NO,ENDORSEMENT_NO,CLAIM_NO,BU,LOB,LOCATION,EMPLOYEE,CHANNEL,AGENT,SL_TYPE,SL_CODE,MATRIX_ID   from GL_ADVICE_DETAIL_T  ";
            TargetVoucherTypeQuery += record.GetWhereCondParams;
            // The detail rows are mapped exactly as in CreateVoucherOnAdvice: a sub-detail only
            // when both type and code exist, with its description built from code and row
            // description.
            DataTable dt_TargetVoucherDetail = DB.ExecuteQuery(TargetVoucherTypeQuery, record.GetWhereParams, command);
            List<VoucherDetailModel> lsDetails = new List<VoucherDetailModel>();


            for (int i = 0; i < dt_TargetVoucherDetail.Rows.Count; i++)
            {
                DataRow dr = dt_TargetVoucherDetail.Rows[i];
                VoucherDetailModel detail = new VoucherDetailModel();
                detail.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                detail.ROW_DESCRIPTION = dr["ROW_DESCRIPTION"].ToString();
                detail.COA_CODE = dr["COA_CODE"].ToString();
                detail.CURRENCY_CODE = dr["CURRENCY_CODE"].ToString();
                detail.MATRIX_ID = dr["MATRIX_ID"].ToString();
                detail.POLICY_YEAR = dr["POLICY_YEAR"].ToString() ?? "";
                detail.POLICY_NO = dr["POLICY_NO"].ToString() ?? "";
                detail.ENDORSEMENT_NO = dr["ENDORSEMENT_NO"].ToString() ?? "";
                detail.CLAIM_NO = dr["CLAIM_NO"].ToString() ?? "";
                detail.BU = dr["BU"].ToString() ?? "";
                detail.LOB = dr["LOB"].ToString() ?? "";
                detail.LOCATION = dr["LOCATION"].ToString() ?? "";
                detail.EMPLOYEE = dr["EMPLOYEE"].ToString() ?? "";
                detail.CHANNEL = dr["CHANNEL"].ToString() ?? "";
                detail.AGENT = dr["AGENT"].ToString() ?? "";

                if (!(dr["DEBIT_BASE_CURR"] == DBNull.Value))
                    detail.DEBIT_BASE_CURR = Convert.ToDouble(dr["DEBIT_BASE_CURR"].ToString());
                if (!(dr["CREDIT_BASE_CURR"] == DBNull.Value))
                    detail.CREDIT_BASE_CURR = Convert.ToDouble(dr["CREDIT_BASE_CURR"].ToString());
                if (!(dr["EXCHANGE_RATE"] == DBNull.Value))
                    detail.EXCHANGE_RATE = Convert.ToDouble(dr["EXCHANGE_RATE"].ToString());
                if (!(dr["DEBIT_FOREIGN_CURR"] == DBNull.Value))
                    detail.DEBIT_FOREIGN_CURR = Convert.ToDouble(dr["DEBIT_FOREIGN_CURR"].ToString());
                if (!(dr["CREDIT_FOREIGN_CURR"] == DBNull.Value))
                    detail.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["CREDIT_FOREIGN_CURR"].ToString());


                if (!(dr["SL_TYPE"] == DBNull.Value) && !(dr["SL_CODE"] == DBNull.Value))
                {
                    VoucherSubDetailModel[] subDetails = new VoucherSubDetailModel[1];
                    VoucherSubDetailModel sub = new VoucherSubDetailModel();
                    sub.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                    sub.COA_CODE = dr["COA_CODE"].ToString();
                    sub.CURRENCY_CODE = dr["CURRENCY_CODE"].ToString();
                    sub.SL_TYPE = dr["SL_TYPE"].ToString();
                    sub.SL_CODE = dr["SL_CODE"].ToString();
                    sub.SL_DESCRIPTION = dr["SL_CODE"].ToString() + "-" + detail.ROW_DESCRIPTION;
                    sub.DOCUMENT_REFERENCE = sub.SL_DESCRIPTION;


                    if (!(dr["DEBIT_BASE_CURR"] == DBNull.Value))
                        sub.DEBIT_BASE_CURR = Convert.ToDouble(dr["DEBIT_BASE_CURR"].ToString());
                    if (!(dr["CREDIT_BASE_CURR"] == DBNull.Value))
                        sub.CREDIT_BASE_CURR = Convert.ToDouble(dr["CREDIT_BASE_CURR"].ToString());
                    if (!(dr["EXCHANGE_RATE"] == DBNull.Value))
                        sub.EXCHANGE_RATE = Convert.ToDouble(dr["EXCHANGE_RATE"].ToString());
                    if (!(dr["DEBIT_FOREIGN_CURR"] == DBNull.Value))
                        sub.DEBIT_FOREIGN_CURR = Convert.ToDouble(dr["DEBIT_FOREIGN_CURR"].ToString());
                    if (!(dr["CREDIT_FOREIGN_CURR"] == DBNull.Value))
                        sub.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["CREDIT_FOREIGN_CURR"].ToString());


                    subDetails[0] = sub;
                    detail.SubDetails = subDetails;
                }


                lsDetails.Add(detail);
            }





            TargetVoucherTypeQuery = "select ORG_ID,  BRANCH_ID , ADVICE_TYPE, FISCAL_YEAR, COST_CENTER_CODE, COA_CODE, SL_TYPE, SL_CODE, SL_DESCRIPTION, DEBIT_BASE_CURR,";
            TargetVoucherTypeQuery += " CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, DOCUMENT_REFERENCE,  CREATED_BY, CREATION_DATE, LEDGER_DESCRIPTION,POLICY_YEAR,POLICY_NO,ENDORSEMENT_NO,CLAIM_NO,BU,LOB,LOCATION,EMPLOYEE,CHANNEL,AGENT,MATRIX_ID  from GL_ADVICE_SUB_LEDGER_T ";
            TargetVoucherTypeQuery += record.GetWhereCondParams;
            // Subledger rows again follow the detail rows, each with one sub-detail carrying its
            // stored description and document reference.
            DataTable dt_TargetVoucherSubLedger = DB.ExecuteQuery(TargetVoucherTypeQuery, record.GetWhereParams, command);


            for (int i = 0; i < dt_TargetVoucherSubLedger.Rows.Count; i++)
            {

                DataRow dr = dt_TargetVoucherSubLedger.Rows[i];
                VoucherDetailModel detail = new VoucherDetailModel();

                detail.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                detail.ROW_DESCRIPTION = dr["SL_DESCRIPTION"].ToString();
                detail.COA_CODE = dr["COA_CODE"].ToString();
                detail.CURRENCY_CODE = dr["CURRENCY_CODE"].ToString();
                detail.MATRIX_ID = dr["MATRIX_ID"].ToString();
                detail.POLICY_YEAR = dr["POLICY_YEAR"].ToString() ?? "";
                detail.POLICY_NO = dr["POLICY_NO"].ToString() ?? "";
                detail.ENDORSEMENT_NO = dr["ENDORSEMENT_NO"].ToString() ?? "";
                detail.CLAIM_NO = dr["CLAIM_NO"].ToString() ?? "";
                detail.BU = dr["BU"].ToString() ?? "";
                detail.LOB = dr["LOB"].ToString() ?? "";
                detail.LOCATION = dr["LOCATION"].ToString() ?? "";
                detail.EMPLOYEE = dr["EMPLOYEE"].ToString() ?? "";
                detail.CHANNEL = dr["CHANNEL"].ToString() ?? "";
                detail.AGENT = dr["AGENT"].ToString() ?? "";

                if (!(dr["DEBIT_BASE_CURR"] == DBNull.Value))
                    detail.DEBIT_BASE_CURR = Convert.ToDouble(dr["DEBIT_BASE_CURR"].ToString());
                if (!(dr["CREDIT_BASE_CURR"] == DBNull.Value))
                    detail.CREDIT_BASE_CURR = Convert.ToDouble(dr["CREDIT_BASE_CURR"].ToString());
                if (!(dr["EXCHANGE_RATE"] == DBNull.Value))
                    detail.EXCHANGE_RATE = Convert.ToDouble(dr["EXCHANGE_RATE"].ToString());
                if (!(dr["DEBIT_FOREIGN_CURR"] == DBNull.Value))
                    detail.DEBIT_FOREIGN_CURR = Convert.ToDouble(dr["DEBIT_FOREIGN_CURR"].ToString());
                if (!(dr["CREDIT_FOREIGN_CURR"] == DBNull.Value))
                    detail.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["CREDIT_FOREIGN_CURR"].ToString());


                VoucherSubDetailModel[] subDetails = new VoucherSubDetailModel[1];
                VoucherSubDetailModel sub = new VoucherSubDetailModel();
                sub.COST_CENTER_CODE = dr["COST_CENTER_CODE"].ToString();
                sub.COA_CODE = dr["COA_CODE"].ToString();
                sub.CURRENCY_CODE = dr["CURRENCY_CODE"].ToString();
                sub.SL_TYPE = dr["SL_TYPE"].ToString();
                sub.SL_CODE = dr["SL_CODE"].ToString();
                sub.SL_DESCRIPTION = dr["SL_DESCRIPTION"].ToString();
                sub.DOCUMENT_REFERENCE = dr["DOCUMENT_REFERENCE"].ToString();



                if (!(dr["DEBIT_BASE_CURR"] == DBNull.Value))
                    sub.DEBIT_BASE_CURR = Convert.ToDouble(dr["DEBIT_BASE_CURR"].ToString());
                if (!(dr["CREDIT_BASE_CURR"] == DBNull.Value))
                    sub.CREDIT_BASE_CURR = Convert.ToDouble(dr["CREDIT_BASE_CURR"].ToString());
                if (!(dr["EXCHANGE_RATE"] == DBNull.Value))
                    sub.EXCHANGE_RATE = Convert.ToDouble(dr["EXCHANGE_RATE"].ToString());
                if (!(dr["DEBIT_FOREIGN_CURR"] == DBNull.Value))
                    sub.DEBIT_FOREIGN_CURR = Convert.ToDouble(dr["DEBIT_FOREIGN_CURR"].ToString());
                if (!(dr["CREDIT_FOREIGN_CURR"] == DBNull.Value))
                    sub.CREDIT_FOREIGN_CURR = Convert.ToDouble(dr["CREDIT_FOREIGN_CURR"].ToString());


                subDetails[0] = sub;
                detail.SubDetails = subDetails;


                lsDetails.Add(detail);
            }


            VoucherObj.Details = lsDetails.ToArray();

            // The voucher utility's approval-specific creation is used here instead of
            // CreateVoucher.
            VoucherHeaderUtility.CreateVoucherOnAdviceApproval(VoucherObj, command, CalledFromNonGLModule);

            string Query
                  = "Update GL_ADVICE_HEADER_T ";
            Query += " set VOUCHER_REF_NO = :VOUCHER_REF_NO ";
            Query += record.GetWhereCondParams;
            List<OracleParameter> UpdateParameters = new List<OracleParameter>();
            // The stored reference has the same TYPE-YEAR-NO form as in CreateVoucherOnAdvice,
            // with the value parameter placed before the key parameters.
            UpdateParameters.Add(new OracleParameter("VOUCHER_REF_NO", VoucherObj.VOUCHER_TYPE + "-" + VoucherObj.FISCAL_YEAR.ToString().Trim() + "-" + VoucherObj.VOUCHER_NO));
            UpdateParameters.AddRange(record.GetWhereParams);
            DB.ExecuteDML(Query, UpdateParameters.ToArray(), command);



            return VoucherObj;


        }
    }
}
