/*
 * Loads rows from an uploaded DataTable into Oracle setup tables for claim settlements,
 * agent-partner branches, advice types, tax regimes, taxes, tax jurisdictions, tax details, banks
 * and bank branches. Most upload methods follow the same order: if AppendRecords is false, delete
 * the rows in scope; then read the current maximum key; then insert one row per sheet row,
 * numbering keys upward from that maximum. Each insert is built by passing a parameter list to
 * DB.GetInsertQueryFromParam and running it through ExecuteQuery. Every query goes through the
 * caller's OracleCommand, so the deletes and inserts share whatever connection and transaction the
 * caller attached to it. ExtraUploadValues carries the parent context: JSON for claim settlements
 * and comma-separated positional values for the tax and bank branch uploads. Most methods set the
 * shared RowCounter field to the 1-based row being processed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;


using FenleRex.DordaTia.Utils; 
using FenleRex.BelvaVia.Utils;

using Oracle.ManagedDataAccess.Client;

using Oracle.ManagedDataAccess.Types;

using Newtonsoft.Json;
using FenleRex.WelneLix.Models.GLAS;


namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Inserts one TK_CLAIM_SETTLEMENT_T row per sheet row, reading the sheet's cells by column
        /// header rather than by position. AppendRecords is never checked here, so nothing is
        /// deleted first. The headers CLAIM_NO, BENEFIT_CODE, SETTLEMENT_DATE, SETTLEMENT_AMOUNT,
        /// RETENTION_CLAIM_AMOUNT, QUOTA_SHARE_AMOUNT, PAYEE_TYPE, BRANCH_TYPE, PAYEE_NAME,
        /// "EX-GRATIA TAG" and PAYMENT_SOURCES must all be present. The last two headers differ
        /// from the column names they are written to.
        /// </summary>
        public void UploadClaimSettlementLiveData(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // The JSON is parsed once for the whole upload, and its branch, application and
            // sub-product values are copied into every inserted row.
            PostingDataModel PostingDataModel = JsonConvert.DeserializeObject<PostingDataModel>(ExtraUploadValues);
            FenleRex.WelneLix.Services.ClaimEntity.ClaimUtilityService ClaimUtilityService = new FenleRex.WelneLix.Services.ClaimEntity.ClaimUtilityService();
            FenleRex.WelneLix.Services.CommonParamsGLService CommonParamsGLService = new FenleRex.WelneLix.Services.CommonParamsGLService();

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The check uses break, not continue, so the first row whose first cell is
                    // null ends the upload and any rows after it are ignored.
                    if (dr[0] == DBNull.Value)
                    {
                        break;
                    }

                    // The sheet gives one claim reference string, which is split into a claim
                    // number and a claim year stored in separate columns.
                    string ClaimNo = dr["CLAIM_NO"].ToString();
                    string ClaimNm = ClaimUtilityService.ExtractClaimNmFromRefNm(ClaimNo);
                    string ClaimYear = ClaimUtilityService.ExtractClaimYearFromRefNm(ClaimNo);
                    int SettlementId;
                    // This model is built only to look up the highest existing settlement id.
                    // BENEFIT_CODE must convert to an integer here, although it is bound as text
                    // in the insert below.
                    FenleRex.WelneLix.Models.Claim.ClaimModel claimModel = new FenleRex.WelneLix.Models.Claim.ClaimModel();
                    claimModel.OrgId = OrgId.ToInt32();
                    claimModel.BranchId = PostingDataModel.BRANCH_ID;
                    claimModel.SubProductCode = PostingDataModel.SUB_PRODUCT_CODE.ToString();
                    claimModel.ClaimNo = ClaimNm;
                    claimModel.BENEFIT_CODE = dr["BENEFIT_CODE"].ToString().ToInt32();

                    FenleRex.WelneLix.Services.ClaimEntity.ClaimProcessingService ClaimProcessingService = new FenleRex.WelneLix.Services.ClaimEntity.ClaimProcessingService();
                    // Unlike the other uploads, which keep a local counter, the next settlement id
                    // is queried anew for every row, after the previous row's insert has run on
                    // the same command.
                    SettlementId = ClaimProcessingService.GetMaxSettlementId(claimModel, command) + 1;

                    // Only the settlement date is reformatted. The amount columns are bound as the
                    // raw cell text.
                    string SETTLEMENT_DATE = ClaimUtilityService.ParseDateStringToDbDFormat(dr["SETTLEMENT_DATE"].ToString());

                    // Each row gets a fresh parameter list, so values from one row never carry
                    // over to the next.
                    List<OracleParameter> Params = new List<OracleParameter>();
                    Params.Add(new OracleParameter("ORG_ID", OrgId));
                    Params.Add(new OracleParameter("BRANCH_ID", PostingDataModel.BRANCH_ID));
                    Params.Add(new OracleParameter("APPLICATION_ID", PostingDataModel.APPLICATION_ID));
                    Params.Add(new OracleParameter("SUB_PRODUCT_CODE", PostingDataModel.SUB_PRODUCT_CODE));
                    Params.Add(new OracleParameter("CLAIM_YEAR", ClaimYear));
                    Params.Add(new OracleParameter("CLAIM_NO", ClaimNm));
                    Params.Add(new OracleParameter("BENEFIT_CODE", dr["BENEFIT_CODE"].ToString()));
                    Params.Add(new OracleParameter("SETTLEMENT_ID", SettlementId));
                    Params.Add(new OracleParameter("SETTLEMENT_AMOUNT", dr["SETTLEMENT_AMOUNT"].ToString()));
                    Params.Add(new OracleParameter("SETTLEMENT_DATE", SETTLEMENT_DATE));
                    Params.Add(new OracleParameter("RETENTION_CLAIM_AMOUNT", dr["RETENTION_CLAIM_AMOUNT"].ToString()));
                    Params.Add(new OracleParameter("QUOTA_SHARE_AMOUNT", dr["QUOTA_SHARE_AMOUNT"].ToString()));
                    Params.Add(new OracleParameter("PAYEE_TYPE", dr["PAYEE_TYPE"].ToString()));
                    Params.Add(new OracleParameter("BRANCH_TYPE", dr["BRANCH_TYPE"].ToString()));
                    Params.Add(new OracleParameter("PAYEE_NAME", dr["PAYEE_NAME"].ToString()));
                    Params.Add(new OracleParameter("EXGRATIA_TAG", dr["EX-GRATIA TAG"].ToString()));
                    Params.Add(new OracleParameter("PAYMENT_SOURCE", dr["PAYMENT_SOURCES"].ToString()));
                    Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    // The insert statement is generated for the table from the parameter array,
                    // and the same array is then bound when the statement is executed. Every
                    // column written must therefore appear in Params.
                    string insertquery = DB.GetInsertQueryFromParam("TK_CLAIM_SETTLEMENT_T", Params.ToArray());

                    ExecuteQuery(insertquery.ToString(), Params.ToArray(), command);
                }
            }
        }
        /// <summary>
        /// Replaces or extends the branch list of one partner and agent pair. Only column 0, the
        /// branch id, is read from each row. The overwrite delete is scoped to org, partner and
        /// agent, so branches belonging to other agents are left in place. No key is generated
        /// here.
        /// </summary>
        public void UploadAgentPartnerBranch(string OrgId, string PartnerId, string AgentId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            
                if (!AppendRecords)
                {
                    OracleParameter[] Params = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("PARTNER_ID", PartnerId), new OracleParameter("AGENT_ID", AgentId)  };

                    DB.DeleteRecord("AM_AGENT_PARTNER_BRANCHES_T", Params, command);
                }

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                	// RowCounter is set before the row is read, so it holds the 1-based number of
                	// the row being processed. For example, i = 4 gives 5.
                	RowCounter = i + 1;
                string Branch_Id = dt.Rows[i][0].ToString();



                    List<OracleParameter> Params = new List<OracleParameter>();


                    Params.Add(new OracleParameter("ORG_ID", OrgId));
                    Params.Add(new OracleParameter("PARTNER_ID", PartnerId));
                    Params.Add(new OracleParameter("AGENT_ID", AgentId));
                    Params.Add(new OracleParameter("BRANCH_ID", Branch_Id));


                    string insertquery = DB.GetInsertQueryFromParam("AM_AGENT_PARTNER_BRANCHES_T", Params.ToArray());

                    ExecuteQuery(insertquery.ToString(), Params.ToArray(), command);
                }

           
        }


        /// <summary>
        /// Loads advice types for one org, taking each advice type key from the sheet as given. In
        /// overwrite mode every advice type of the org is deleted first.
        /// </summary>
        public void UploadAdviceType(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            if (!AppendRecords)
                DeleteWithOrgOnly("GL_ADVICE_TYPE_T", OrgId, command);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                string Advice_Type = dt.Rows[i][0].ToString();
                // The sheet's column order differs from the insert order: column 1 is the
                // description and column 2 is the target voucher type.
                string Target_Voucher_Type = dt.Rows[i][2].ToString();
                string Advice_Description = dt.Rows[i][1].ToString();
                string Advice_Payment_Type = dt.Rows[i][3].ToString();
                string Knockoff_Tag = dt.Rows[i][4].ToString();
                string Auto_tag = dt.Rows[i][5].ToString();
                string Active = dt.Rows[i][6].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();


                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("ADVICE_TYPE", Advice_Type));
                Params.Add(new OracleParameter("ADVICE_DESCRIPTION", Advice_Description));
                Params.Add(new OracleParameter("ADVICE_PAYMENT_TYPE", Advice_Payment_Type));
                Params.Add(new OracleParameter("TARGET_VOUCHER_TYPE", Target_Voucher_Type));
                Params.Add(new OracleParameter("AUTO_TAG", Auto_tag));
                Params.Add(new OracleParameter("KNOCKOFF_TAG", Knockoff_Tag));
                Params.Add(new OracleParameter("ACTIVE", Active));

                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string insertquery = DB.GetInsertQueryFromParam("GL_ADVICE_TYPE_T", Params.ToArray());

                ExecuteQuery(insertquery.ToString(), Params.ToArray(), command);
            }

        }

        /// <summary>
        /// Loads tax regimes and assigns each one a new REGIME_ID, counting up from the current
        /// maximum. Only the description (column 0) and the trimmed active flag (column 1) are
        /// read.
        /// </summary>
        public void UploadRegimeSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            if (!AppendRecords)
                DeleteWithOrgOnly("GL_TAX_REGIME_SETUP_T", OrgId, command);

            // MAX is taken over the whole table with no ORG_ID filter, so regime ids continue from
            // the highest id held by any org. NVL turns an empty table into 0. For example, a
            // maximum of 7 with three sheet rows yields ids 8, 9 and 10. The count runs after the
            // delete, so it only sees the rows that remain.
            StringBuilder sqlcount = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(REGIME_ID),0)) FROM GL_TAX_REGIME_SETUP_T");
            DataTable results = DB.ExecuteQuery(sqlcount.ToString(), command);
            // The query returns a single cell, which int.Parse turns into the starting point for
            // the counter.
            int RegimeCount = int.Parse(results.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RegimeCount++;
                RowCounter = i + 1;
                string Description = dt.Rows[i][0].ToString();
                string Active = dt.Rows[i][1].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();


                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("REGIME_ID", RegimeCount));
                Params.Add(new OracleParameter("DESCRIPTION", Description));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string insertquery = DB.GetInsertQueryFromParam("GL_TAX_REGIME_SETUP_T", Params.ToArray());

                ExecuteQuery(insertquery.ToString(), Params.ToArray(), command);
            }

        }

        /// <summary>
        /// Loads taxes under one regime, taking the regime id from the first comma-separated item
        /// of ExtraUploadValues. The overwrite delete and the tax code numbering are both scoped to
        /// org and regime.
        /// </summary>
        public void UploadTaxSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string RegimeId = string.Empty;
            string TaxCode = string.Empty;

            // When ExtraUploadValues is empty or exactly "0", RegimeId stays string.Empty and that
            // value is bound unchanged into the delete, the count and every insert.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] arrListstr = ExtraUploadValues.Split(',');

                RegimeId = arrListstr[0];
            }

            StringBuilder sqlcount = new StringBuilder("");

            if (!AppendRecords)
            {
                OracleParameter[] Params = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("REGIME_ID", RegimeId) };

                DB.DeleteRecord("GL_TAX_SETUP_T", Params, command);
            }

            OracleParameter[] CountParams = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("REGIME_ID", RegimeId) };
             // Tax codes are numbered per org and regime. For example, if a regime already holds
             // codes up to 4, the first sheet row gets 5, and another regime keeps its own
             // sequence.
             sqlcount = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(TAX_CODE),0)) FROM GL_TAX_SETUP_T  where ORG_ID= :ORG_ID  and REGIME_ID= :REGIME_ID");
            DataTable results = DB.ExecuteQuery(sqlcount.ToString(), CountParams, command);
            int TaxSetupCount = int.Parse(results.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TaxSetupCount++;
                RowCounter = i + 1;
                string TaxName = dt.Rows[i][0].ToString();
                string Type = dt.Rows[i][1].ToString();
                // Only the active flag is trimmed. The tax name and type keep any surrounding
                // spaces from the sheet.
                string Active = dt.Rows[i][2].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();


                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("TAX_CODE", TaxSetupCount));
                Params.Add(new OracleParameter("TAX_NAME", TaxName));
                Params.Add(new OracleParameter("TYPE", Type));
                Params.Add(new OracleParameter("REGIME_ID", RegimeId));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                // LAST_UPDATE_DATE is filled at creation time too, with the same clock reading as
                // CREATION_DATE.
                Params.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));

                string insertquery = DB.GetInsertQueryFromParam("GL_TAX_SETUP_T", Params.ToArray());

                ExecuteQuery(insertquery.ToString(), Params.ToArray(), command);
            }


        }

        /// <summary>
        /// Loads tax jurisdictions under one regime and tax code. ExtraUploadValues must hold at
        /// least two comma-separated items (regime, then tax code); a single item throws at the
        /// second index.
        /// </summary>
        public void UploadTaxJusrisdictionsSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string RegimeId= string.Empty;
            string TaxCode=string.Empty;

            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
             string[] arrListstr = ExtraUploadValues.Split(',');

                RegimeId = arrListstr[0];
                TaxCode = arrListstr[1];
            }

            StringBuilder sqlcount = new StringBuilder("");

            if (!AppendRecords)
            {
                OracleParameter[] Params = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("REGIME_ID", RegimeId), new OracleParameter("TAX_CODE", TaxCode) };

                DB.DeleteRecord("GL_TAX_JURISDICTION_SETUP_T", Params, command);
            }

            OracleParameter[] CountParams = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("REGIME_ID", RegimeId), new OracleParameter("TAX_CODE", TaxCode) };
            // Jurisdiction ids are numbered within the org, regime and tax code triple, matching
            // the scope of the overwrite delete above.
            sqlcount = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(JURISDICTION_ID),0)) FROM GL_TAX_JURISDICTION_SETUP_T  where ORG_ID= :ORG_ID and REGIME_ID= :REGIME_ID and TAX_CODE= :TAX_CODE ");
            DataTable results = DB.ExecuteQuery(sqlcount.ToString(), CountParams, command);
            int JusrisdictionCount = int.Parse(results.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                JusrisdictionCount++;
                RowCounter = i + 1;
                string JusrisdictionDescription = dt.Rows[i][0].ToString();
                string Active = dt.Rows[i][1].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();


                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("TAX_CODE", TaxCode));
                Params.Add(new OracleParameter("JURISDICTION_ID", JusrisdictionCount));
                Params.Add(new OracleParameter("JURISDICTION_DESCRIPTION", JusrisdictionDescription));
                Params.Add(new OracleParameter("REGIME_ID", RegimeId));
                // The active flag is written to ACTIVE_TAG here, whereas the other setup tables in
                // this class use ACTIVE.
                Params.Add(new OracleParameter("ACTIVE_TAG", Active));

                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string insertquery = DB.GetInsertQueryFromParam("GL_TAX_JURISDICTION_SETUP_T", Params.ToArray());

                ExecuteQuery(insertquery.ToString(), Params.ToArray(), command);
            }


        }

        /// <summary>
        /// Loads tax detail lines for one tax code and jurisdiction. These are read from positions
        /// 1 and 2 of ExtraUploadValues, so at least three comma-separated items are needed;
        /// position 0 is ignored. The overwrite delete filters by org, jurisdiction and tax code
        /// but not by regime.
        /// </summary>
        public void UploadTaxDetailSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string TaxCode = string.Empty;
            string JurisdictionId = string.Empty;

            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] arrListstr = ExtraUploadValues.Split(',');

                TaxCode = arrListstr[1];
                JurisdictionId = arrListstr[2];
            }

            StringBuilder sqlcount = new StringBuilder("");

            if (!AppendRecords)
            {
                OracleParameter[] Params = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("JURISDICTION_ID", JurisdictionId), new OracleParameter("TAX_CODE", TaxCode) };

                DB.DeleteRecord("GL_TAX_SETUP_DETAIL_T", Params, command);
            }

            // Unlike the tax and jurisdiction counts, this MAX has no filter at all, so
            // TAX_DETAIL_CODE runs as one sequence across every org, tax and jurisdiction.
            sqlcount = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(TAX_DETAIL_CODE),0)) FROM GL_TAX_SETUP_DETAIL_T");
            DataTable results = DB.ExecuteQuery(sqlcount.ToString(), command);
            int TaxDetailCount = int.Parse(results.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TaxDetailCount++;
                RowCounter = i + 1;

                string Description = dt.Rows[i][0].ToString();
                string COACode = dt.Rows[i][1].ToString().Trim();
                string rate = dt.Rows[i][2].ToString().Trim();
                string TaxRecover = dt.Rows[i][3].ToString().Trim();
                // The effective dates are bound as trimmed cell text without any parsing, unlike
                // the claim settlement date, which is converted first.
                string EffectiveDate = dt.Rows[i][4].ToString().Trim();
                string EndEffectiveDate = dt.Rows[i][5].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();


                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("TAX_CODE", TaxCode));
                Params.Add(new OracleParameter("TAX_DETAIL_CODE", TaxDetailCount));
                Params.Add(new OracleParameter("DESCRIPTION", Description));
                Params.Add(new OracleParameter("COA_CODE", COACode));
                Params.Add(new OracleParameter("RATE", rate));
                Params.Add(new OracleParameter("EFFECTIVE_START_DATE", EffectiveDate));
                Params.Add(new OracleParameter("EFFECTIVE_END_DATE", EndEffectiveDate));
                Params.Add(new OracleParameter("JURISDICTION_ID", JurisdictionId));
                Params.Add(new OracleParameter("TAX_RECOVERY", TaxRecover));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string insertquery = DB.GetInsertQueryFromParam("GL_TAX_SETUP_DETAIL_T", Params.ToArray());

                ExecuteQuery(insertquery.ToString(), Params.ToArray(), command);
            }


        }

        /// <summary>
        /// Existence check: builds a select against the named table with a WHERE clause generated
        /// from the parameters, binds those same parameters, and returns true when at least one row
        /// comes back. The table name is concatenated into the SQL text.
        /// </summary>
        public bool RecordFound(string TableName, OracleParameter[] params_arr, OracleCommand command)
        {
            StringBuilder sqlCheck = new StringBuilder("select 'y' from ")
                .Append(TableName)
                .Append(DB.GetWhereFromParam(params_arr));

            DataTable results = DB.ExecuteQuery(sqlCheck.ToString(), params_arr, command);

            return results.Rows.Count > 0;
        }
        /// <summary>
        /// Same check, but it appends "and BANK_CODE is not null" after the generated conditions,
        /// so it relies on params_arr producing at least one condition for the "and" to follow.
        /// </summary>
        public bool RecordFoundInBank(string TableName, OracleParameter[] params_arr, OracleCommand command)
        {
            StringBuilder sqlCheck = new StringBuilder("select 'y' from ")
                .Append(TableName)
                .Append(DB.GetWhereFromParam(params_arr))
                  .Append(" and BANK_CODE is not null ");

            DataTable results = DB.ExecuteQuery(sqlCheck.ToString(), params_arr, command);

            return results.Rows.Count > 0;
        }
        /// <summary>
        /// Loads banks for one org and numbers BANK_CODE per org. Overwrite mode is refused with a
        /// CustomException if either client bank table already holds a row for the org with a bank
        /// code. Otherwise, the bank-related tables for the org are cleared before the new banks
        /// are inserted.
        /// </summary>
        public void UploadBankSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            OracleParameter[] Params = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId)};

            if (!AppendRecords)
            {
              
                // Both checks run before any delete, so a refusal leaves every table unchanged.
                if (RecordFoundInBank("GLAS_DOC_CLIENT_BANK_T", Params, command))
                    throw new CustomException("Record Found in Transaction, Unable to Overwrite");

                if (RecordFoundInBank("IL_DOC_CLIENT_BANK_T", Params, command))
                    throw new CustomException("Record Found in Transaction, Unable to Overwrite");


                // The tables that hold bank-linked data (cheque series, advice mapping, accounts,
                // branches, client banks) are cleared first, and GL_BANK_SETUP_T is cleared last.
                DeleteWithOrgOnly("GL_CHEQUE_SERIES_T", OrgId, command);
                DeleteWithOrgOnly("GL_ACCOUNT_ADVICE_MAPING_T", OrgId, command);
                DeleteWithOrgOnly("GL_BANK_ACCOUNT_T", OrgId, command);
                DeleteWithOrgOnly("GL_BANK_BRANCH_SETUP_T", OrgId, command);
                DeleteWithOrgOnly("GLAS_DOC_CLIENT_BANK_T", OrgId, command);
                DeleteWithOrgOnly("GL_BANK_SETUP_T", OrgId, command);
            }

            // This count is filtered by ORG_ID, so bank codes restart per org. The same Params
            // array used for the checks is reused here for binding.
            StringBuilder sqlcount = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(BANK_CODE),0)) FROM GL_BANK_SETUP_T  where ORG_ID= :ORG_ID");
            DataTable results = DB.ExecuteQuery(sqlcount.ToString(), Params, command);
            int BankCount = int.Parse(results.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                BankCount++;
                RowCounter = i + 1;
                string BankName = dt.Rows[i][0].ToString();

                string Abbreviation = dt.Rows[i][1].ToString();

                // Each row's name and abbreviation are checked before its insert. What a duplicate
                // causes is decided inside GLService.
                FenleRex.WelneLix.Services.GLApp.GLService.CheckForDuplicateBankName(BankName, command);
                FenleRex.WelneLix.Services.GLApp.GLService.CheckForDuplicateBankAbbreviation(Abbreviation, command);
                List<OracleParameter> BankParams = new List<OracleParameter>();


                BankParams.Add(new OracleParameter("ORG_ID", OrgId));
                BankParams.Add(new OracleParameter("BANK_CODE", BankCount));
                BankParams.Add(new OracleParameter("BANK_NAME", BankName));
                BankParams.Add(new OracleParameter("ABBREVIATION", Abbreviation));
                BankParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                BankParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string bankinsertquery = DB.GetInsertQueryFromParam("GL_BANK_SETUP_T", BankParams.ToArray());

                ExecuteQuery(bankinsertquery.ToString(), BankParams.ToArray(), command);
            }
        }

        /// <summary>
        /// Loads branches for one bank, taking the bank code from the first comma-separated item of
        /// ExtraUploadValues. The overwrite delete and the BRANCH_CODE numbering are both scoped to
        /// org and bank.
        /// </summary>
        public void UploadBranchSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string BankCode = string.Empty;
            string BranchCode = string.Empty;
            string BranchType = string.Empty;


            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] arrListstr = ExtraUploadValues.Split(',');

                BankCode = arrListstr[0];
            }

            StringBuilder sqlcount = new StringBuilder("");

            if (!AppendRecords)
            {
                OracleParameter[] Params = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("BANK_CODE", BankCode) };

                DB.DeleteRecord("GL_BANK_BRANCH_SETUP_T", Params, command);
            }

            OracleParameter[] CountParams = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("BANK_CODE", BankCode) };
             // Branch codes are numbered per bank. For example, a bank with branches up to 3 and
             // two sheet rows gets 4 and 5, while other banks are not affected.
             sqlcount = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(BRANCH_CODE),0)) FROM GL_BANK_BRANCH_SETUP_T  where ORG_ID= :ORG_ID and BANK_CODE= :BANK_CODE");
            DataTable results = DB.ExecuteQuery(sqlcount.ToString(), CountParams, command);
            int BranchCount = int.Parse(results.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                BranchCount++;
                RowCounter = i + 1;

                // Columns 0 to 9 are read in a fixed order, from branch name through to address.
                // BranchType is declared outside the loop, but it is reassigned on every row.
                string BranchName = dt.Rows[i][0].ToString();

                BranchType = dt.Rows[i][1].ToString();

                string ContactPerson = dt.Rows[i][2].ToString();

                string ContactNumber = dt.Rows[i][3].ToString();

                string FaxNumber = dt.Rows[i][4].ToString();

                string EmailName = dt.Rows[i][5].ToString();

                string Country = dt.Rows[i][6].ToString();

                string State = dt.Rows[i][7].ToString();

                string City = dt.Rows[i][8].ToString();

                string BranchAddress = dt.Rows[i][9].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();


                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("BANK_CODE", BankCode));
                Params.Add(new OracleParameter("BRANCH_CODE", BranchCount));
                Params.Add(new OracleParameter("BRANCH_NAME", BranchName));
                Params.Add(new OracleParameter("BRANCH_TYPE", BranchType));
                Params.Add(new OracleParameter("CONTACT_PERSON", ContactPerson));
                Params.Add(new OracleParameter("CONTACT_NUMBER", ContactNumber));
                Params.Add(new OracleParameter("FAX_NUMBER", FaxNumber));
                Params.Add(new OracleParameter("EMAIL", EmailName));
                Params.Add(new OracleParameter("COUNTRY", Country));
                Params.Add(new OracleParameter("STATE", State));
                Params.Add(new OracleParameter("CITY", City));
                Params.Add(new OracleParameter("BRANCH_ADDRESS", BranchAddress));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string insertquery = DB.GetInsertQueryFromParam("GL_BANK_BRANCH_SETUP_T", Params.ToArray());

                ExecuteQuery(insertquery.ToString(), Params.ToArray(), command);
            }


        }
    }
}
