/*
 * Loads spreadsheet rows for one general-ledger advice into the advice detail and sub-ledger
 * tables, using the caller's Oracle command and its connection. SingleUploadAdviceEntryDetail
 * reads the advice key from a comma-separated string and, unless appending, clears the advice's
 * lines. For each row it checks amounts, dimensions and cost center and resolves agent and channel
 * codes to ids. It then writes a detail line or a sub-ledger line, plus an optional offset
 * sub-ledger line with debit and credit swapped. SingleUploadAdviceEntrySL reads a differently
 * ordered sheet and writes one sub-ledger line per row. Both number each row's sub-ledger lines
 * from the table's current maximum, and all lookups go through QueryWithParameters.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia;
using FenleRex.BelvaVia.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia;
using Oracle.ManagedDataAccess.Client;


namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService

    {
		/// <summary>
		/// Expects sheet columns in this order: 0 COA code, 1 SL type, 2 SL code, 3 description, 4
		/// debit, 5 credit, 6 cost center, 7 to 12 BU, LOB, location, employee, channel and agent,
		/// and 13 to 15 offset COA code, offset SL type and offset SL code. Every statement uses
		/// the passed command's connection, so the inserts share whatever context the caller has
		/// set up on it.
		/// </summary>
		public void SingleUploadAdviceEntryDetail(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string BranchId = "0";
            string AdviceType = "";
            string AdviceNo = "";
            string FiscalYear = "";
            // An empty string or "0" leaves OrgId as passed, BranchId as "0" and the other key
            // parts as empty strings, so the delete, the lookups and the inserts all run against
            // that default key.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                // The parts are read positionally as OrgId, BranchId, AdviceNo, AdviceType,
                // FiscalYear; advice number comes before advice type. With fewer than five
                // comma-separated parts the indexing throws IndexOutOfRangeException before
                // anything is deleted.
                String[] longArr = ExtraUploadValues.Split(',');
                OrgId = longArr[0];
                BranchId = longArr[1];
                AdviceNo = longArr[2];
                AdviceType = longArr[3];
                FiscalYear = longArr[4];
            }
            // When not appending, the existing detail and sub-ledger lines of this advice are
            // removed first. Detail numbering below then starts again from 1 without conflict. In
            // append mode DetailSrNo continues after the highest detail number already stored.
            if (!AppendRecords)
            {
                OracleParameter[] parameters = {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("BRANCH_ID", BranchId),
                new OracleParameter("ADVICE_TYPE", AdviceType),
                new OracleParameter("ADVICE_NO", AdviceNo),
                new OracleParameter("FISCAL_YEAR", FiscalYear)
                };
                DB.DeleteRecord("GL_ADVICE_DETAIL_T", parameters, command);
                DB.DeleteRecord("GL_ADVICE_SUB_LEDGER_T", parameters, command);
            }
            // SrNo is the running detail number. It starts at 0 when the advice's lines were just
            // cleared, so the first row gets 1.
            int SrNo = 0;
            // NVL turns an empty advice into 0. For example, if the highest stored DETAIL_SR_NO is
            // 7, SrNo starts at 7 and the first uploaded row gets 8.
            if (AppendRecords)
                SrNo = int.Parse(QueryWithParameters("SELECT to_number(" + DBSyntax.NVL + "(MAX(DETAIL_SR_NO),0)) FROM GL_ADVICE_DETAIL_T WHERE ORG_ID = :ORG_ID AND BRANCH_ID = :BRANCH_ID AND ADVICE_TYPE = :ADVICE_TYPE AND ADVICE_NO = :ADVICE_NO AND FISCAL_YEAR = :FISCAL_YEAR", command,
                                              new OracleParameter("ORG_ID", OrgId),
                                              new OracleParameter("BRANCH_ID", BranchId),
                                              new OracleParameter("ADVICE_TYPE", AdviceType),
                                              new OracleParameter("ADVICE_NO", AdviceNo),
                                              new OracleParameter("FISCAL_YEAR", FiscalYear)).Rows[0][0].ToString());
            // Rows are handled strictly in sheet order, and any exception ends the whole loop.
            // Rows already inserted by earlier iterations are not undone here.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // SrNo advances on every row, including rows that only write sub-ledger lines.
                // Stored detail numbers can therefore skip values, e.g. rows 1 and 3 as detail
                // lines get 1 and 3.
                SrNo += 1;
                // RowCounter is a shared member that holds the 1-based position of the row being
                // processed. It keeps that value if an exception leaves the loop.
                RowCounter = i + 1;
                int DetailSrNo = SrNo;

                // Cost center is read from column 6 even though it is validated later, after the
                // dimension check and the agent and channel lookups.
                string CostCenter = dt.Rows[i][6].ToString().Trim();
                string CoaCode = dt.Rows[i][0].ToString().Trim();
                // A blank COA code ends the method with return, not continue. That row and every
                // row after it are skipped, while rows before it stay inserted.
                if (string.IsNullOrEmpty(CoaCode)) return;
                string SlType = dt.Rows[i][1].ToString().Trim();
                string SlCode = dt.Rows[i][2].ToString().Trim();
                string Description = dt.Rows[i][3].ToString().Trim();
                // A blank cell becomes "0". A non-blank value keeps its untrimmed text, so
                // surrounding spaces reach the database parameter.
                string Debit = (dt.Rows[i][4].ToString().Trim() != "" ? dt.Rows[i][4].ToString() : "0");
                string Credit = dt.Rows[i][5].ToString().Trim() != "" ? dt.Rows[i][5].ToString() : "0";
                // The comparison is on text, so only blank cells or an exact "0" count as zero. A
                // row needs at least one of debit or credit filled.
                if(Debit == "0" && Credit == "0")
                    throw new CustomException("Debit And Credit Both Value Should Not Be 0");

                // Currency and exchange rate are fixed, so each foreign-currency amount below
                // equals its base-currency amount.
                string Currency = "PKR";
                string ExchRate = "1";
                string BU = dt.Rows[i][7].ToString().Trim();
                string LOB = dt.Rows[i][8].ToString().Trim();
                string Location = dt.Rows[i][9].ToString().Trim();
                string Employee = dt.Rows[i][10].ToString().Trim();
                string Channel = dt.Rows[i][11].ToString().Trim();
                string Agent = dt.Rows[i][12].ToString().Trim();
                string OffsetCoaCode = dt.Rows[i][13].ToString().Trim();
                string OffsetSlType = dt.Rows[i][14].ToString().Trim();
                string OffsetSlCode = dt.Rows[i][15].ToString().Trim();

                string AgentId = null;
                string ChannelId = null;

                // Builds a "NAME:value" list in fixed order. For example, BU "10" with the other
                // dimensions blank gives "BU:10,LOB:,LOCATION:,EMPLOYEE:,CHANNEL:,AGENT:", and
                // this string goes to CheckMandatoryDimensions.
                StringBuilder DimensionValues = new StringBuilder("BU:").Append(BU).Append(",");
                DimensionValues.Append("LOB:").Append(LOB).Append(",");
                DimensionValues.Append("LOCATION:").Append(Location).Append(",");
                DimensionValues.Append("EMPLOYEE:").Append(Employee).Append(",");
                DimensionValues.Append("CHANNEL:").Append(Channel).Append(",");
                DimensionValues.Append("AGENT:").Append(Agent);

                // COA Code is required
                if (string.IsNullOrEmpty(CoaCode)) return;

                CheckMandatoryDimensions(DimensionValues.ToString(), command);

                // The agent column holds a code, and the stored AGENT value is the looked-up
                // AGENT_ID. An unknown code returns no rows, so Rows[0] throws and the upload
                // stops at this row. A blank agent leaves AgentId null.
                if(!string.IsNullOrEmpty(Agent))
                {
                    //Get Agent Id
                    AgentId = (QueryWithParameters("SELECT AGENT_ID FROM AM_AGENT_T WHERE AGENT_CODE = :AGENT_CODE", command, new OracleParameter("AGENT_CODE", Agent)).Rows[0][0].ToString());
                }

                // Same pattern for the channel: the short code is turned into CHANNEL_ID, an
                // unknown code throws on Rows[0], and a blank channel leaves ChannelId null.
                if (!string.IsNullOrEmpty(Channel))
                {
                    //Get Channel Id
                    ChannelId = QueryWithParameters("SELECT CHANNEL_ID FROM AM_DISTRIBUTION_CHANNEL_T WHERE CHANNEL_SHORT_CODE = :CHANNEL_SHORT_CODE", command, new OracleParameter("CHANNEL_SHORT_CODE", Channel)).Rows[0][0].ToString();
                }

                // A missing cost center is rejected before the lookup, so the block that follows
                // only ever runs with a non-empty code.
                if (string.IsNullOrEmpty(CostCenter))
                {
                    throw new CustomException("Please check that cost center is empty");
                }

                if(!string.IsNullOrEmpty(CostCenter))
                {
                    // The LIKE pattern wraps the code in wildcards, so any setup row whose code
                    // contains the value passes. For example, "12" is accepted if "A12B" exists.
                    DataTable dtSlType = QueryWithParameters("SELECT * FROM TK_COST_CENTER_SETUP_T WHERE COST_CENTER_CODE LIKE '%' || :COST_CENTER_CODE || '%'", command, new OracleParameter("COST_CENTER_CODE", CostCenter));

                    if (dtSlType.Rows.Count==0)
                    {
                        throw new CustomException("Please check Cost Center value");
                    }
                }
                // A detail line is written only when both SL type and SL code are blank. When both
                // are present, the row is recorded in the sub-ledger table instead.
                if (string.IsNullOrEmpty(SlCode) && string.IsNullOrEmpty(SlType))
                {
                    //ADVICE DETAIL
                    List<OracleParameter> DetailParam = new List<OracleParameter>();
                    DetailParam.Add(new OracleParameter("ORG_ID", OrgId));
                    DetailParam.Add(new OracleParameter("BRANCH_ID", BranchId));
                    DetailParam.Add(new OracleParameter("ADVICE_TYPE", AdviceType));
                    DetailParam.Add(new OracleParameter("FISCAL_YEAR", FiscalYear));
                    DetailParam.Add(new OracleParameter("ADVICE_NO", AdviceNo));
                    // DetailSrNo follows the sheet row order, starting after any existing lines.
                    DetailParam.Add(new OracleParameter("DETAIL_SR_NO", DetailSrNo));
                    DetailParam.Add(new OracleParameter("COST_CENTER_CODE", CostCenter));
                    DetailParam.Add(new OracleParameter("ROW_DESCRIPTION", Description));
                    DetailParam.Add(new OracleParameter("COA_CODE", CoaCode));
                    DetailParam.Add(new OracleParameter("DEBIT_BASE_CURR", Debit));
                    DetailParam.Add(new OracleParameter("CREDIT_BASE_CURR", Credit));
                    DetailParam.Add(new OracleParameter("CURRENCY_CODE", Currency));
                    DetailParam.Add(new OracleParameter("EXCHANGE_RATE", ExchRate));
                    DetailParam.Add(new OracleParameter("DEBIT_FOREIGN_CURR", Debit));
                    DetailParam.Add(new OracleParameter("CREDIT_FOREIGN_CURR", Credit));                    
                    DetailParam.Add(new OracleParameter("BU", BU));
                    DetailParam.Add(new OracleParameter("LOB", LOB));
                    DetailParam.Add(new OracleParameter("LOCATION", Location));
                    DetailParam.Add(new OracleParameter("EMPLOYEE", Employee));
                    // CHANNEL and AGENT receive the resolved ids, or null when the sheet cell was
                    // blank, not the codes typed in the sheet.
                    DetailParam.Add(new OracleParameter("CHANNEL", ChannelId));
                    DetailParam.Add(new OracleParameter("AGENT", AgentId));
                    DetailParam.Add(new OracleParameter("OFFSET_COA_CODE", OffsetCoaCode));
                    DetailParam.Add(new OracleParameter("OFFSET_SL_TYPE", OffsetSlType));
                    DetailParam.Add(new OracleParameter("OFFSET_SL_CODE", OffsetSlCode));
                    DetailParam.Add(new OracleParameter("CREATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()));
                    DetailParam.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    string query = DB.GetInsertQueryFromParam("GL_ADVICE_DETAIL_T", DetailParam.ToArray());
                    ExecuteQuery(query.ToString(), DetailParam.ToArray(), command);
                }

                #region | Sub Ledger Insertion |

                // The same five-part advice key used for the delete also scopes the sub-ledger
                // numbering.
                StringBuilder condition = new StringBuilder(" where ORG_ID = :ORG_ID")
                                              .Append(" and BRANCH_ID = :BRANCH_ID")
                                              .Append(" and ADVICE_TYPE = :ADVICE_TYPE")
                                              .Append(" and ADVICE_NO = :ADVICE_NO")
                                              .Append(" and FISCAL_YEAR = :FISCAL_YEAR");

                // Reads the next free SL_SR_NO as the stored maximum plus one, with NVL making an
                // empty advice start at 1. It is queried again on every row, so numbering follows
                // rows inserted earlier in this loop.
                StringBuilder query1 = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(SL_SR_NO),0)+1) FROM GL_ADVICE_SUB_LEDGER_T ").Append(condition);
                var Dt_SlNo = QueryWithParameters(query1.ToString(), command,
                                              new OracleParameter("ORG_ID", OrgId),
                                              new OracleParameter("BRANCH_ID", BranchId),
                                              new OracleParameter("ADVICE_TYPE", AdviceType),
                                              new OracleParameter("ADVICE_NO", AdviceNo),
                                              new OracleParameter("FISCAL_YEAR", FiscalYear));

                // For example, with a stored maximum of 3 this yields 4. The main sub-ledger line
                // takes 4, and after the increment below the offset line takes 5.
                int SlSrNo = int.Parse(Dt_SlNo.Rows[0][0].ToString());

                // Requires both SL code and SL type. This branch and the detail branch above never
                // both run for the same row.
                if (!string.IsNullOrEmpty(SlCode) && !string.IsNullOrEmpty(SlType))
                {
                    //ADVICE SUB LEDGER DETAIL
                    List<OracleParameter> SlParam = new List<OracleParameter>();
                    SlParam.Add(new OracleParameter("SL_SR_NO", SlSrNo));
                    SlParam.Add(new OracleParameter("ORG_ID", OrgId));
                    SlParam.Add(new OracleParameter("BRANCH_ID", BranchId));
                    SlParam.Add(new OracleParameter("ADVICE_TYPE", AdviceType));
                    SlParam.Add(new OracleParameter("FISCAL_YEAR", FiscalYear));
                    SlParam.Add(new OracleParameter("ADVICE_NO", AdviceNo));
                    SlParam.Add(new OracleParameter("COST_CENTER_CODE", CostCenter));
                    SlParam.Add(new OracleParameter("LEDGER_DESCRIPTION", Description));
                    SlParam.Add(new OracleParameter("SL_DESCRIPTION", Description));
                    SlParam.Add(new OracleParameter("COA_CODE", CoaCode));
                    SlParam.Add(new OracleParameter("DEBIT_BASE_CURR", Debit));
                    SlParam.Add(new OracleParameter("CREDIT_BASE_CURR", Credit));
                    SlParam.Add(new OracleParameter("CURRENCY_CODE", Currency));
                    SlParam.Add(new OracleParameter("EXCHANGE_RATE", ExchRate));
                    SlParam.Add(new OracleParameter("DEBIT_FOREIGN_CURR", Debit));
                    SlParam.Add(new OracleParameter("CREDIT_FOREIGN_CURR", Credit));
                    SlParam.Add(new OracleParameter("BU", BU));
                    SlParam.Add(new OracleParameter("LOB", LOB));
                    SlParam.Add(new OracleParameter("LOCATION", Location));
                    SlParam.Add(new OracleParameter("EMPLOYEE", Employee));
                    SlParam.Add(new OracleParameter("CHANNEL", ChannelId));
                    SlParam.Add(new OracleParameter("AGENT", AgentId));
                    SlParam.Add(new OracleParameter("SL_TYPE", SlType));
                    SlParam.Add(new OracleParameter("SL_CODE", SlCode));
                    SlParam.Add(new OracleParameter("CREATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()));
                    SlParam.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    string query2 = DB.GetInsertQueryFromParam("GL_ADVICE_SUB_LEDGER_T", SlParam.ToArray());
                    ExecuteQuery(query2.ToString(), SlParam.ToArray(), command);
                    // Bumping the number here keeps the offset line below from reusing the number
                    // just inserted. If this branch did not run, the offset line takes the queried
                    // number itself.
                    SlSrNo += 1;
                }

                // All three offset columns must be filled for an offset line to be written. It is
                // independent of whether the row produced a detail line or a sub-ledger line.
                if (!string.IsNullOrEmpty(OffsetCoaCode) && !string.IsNullOrEmpty(OffsetSlType) && !string.IsNullOrEmpty(OffsetSlCode))
                {
                    //OFFSET SUB LEDGER DETAIL
                    List<OracleParameter> OffSlParam = new List<OracleParameter>();
                    OffSlParam.Add(new OracleParameter("SL_SR_NO", SlSrNo));
                    OffSlParam.Add(new OracleParameter("ORG_ID", OrgId));
                    OffSlParam.Add(new OracleParameter("BRANCH_ID", BranchId));
                    OffSlParam.Add(new OracleParameter("ADVICE_TYPE", AdviceType));
                    OffSlParam.Add(new OracleParameter("FISCAL_YEAR", FiscalYear));
                    OffSlParam.Add(new OracleParameter("ADVICE_NO", AdviceNo));
                    OffSlParam.Add(new OracleParameter("COST_CENTER_CODE", CostCenter));
                    OffSlParam.Add(new OracleParameter("LEDGER_DESCRIPTION", Description));
                    OffSlParam.Add(new OracleParameter("SL_DESCRIPTION", Description));
                    OffSlParam.Add(new OracleParameter("COA_CODE", OffsetCoaCode));
                    // Debit and credit are swapped so the offset line mirrors the main line. For
                    // example, a row with debit 500 and credit 0 gives an offset line with debit 0
                    // and credit 500 on OffsetCoaCode.
                    OffSlParam.Add(new OracleParameter("DEBIT_BASE_CURR", Credit));
                    OffSlParam.Add(new OracleParameter("CREDIT_BASE_CURR", Debit));
                    OffSlParam.Add(new OracleParameter("CURRENCY_CODE", Currency));
                    OffSlParam.Add(new OracleParameter("EXCHANGE_RATE", ExchRate));
                    OffSlParam.Add(new OracleParameter("DEBIT_FOREIGN_CURR", Credit));
                    OffSlParam.Add(new OracleParameter("CREDIT_FOREIGN_CURR", Debit));
                    OffSlParam.Add(new OracleParameter("BU", BU));
                    OffSlParam.Add(new OracleParameter("LOB", LOB));
                    OffSlParam.Add(new OracleParameter("LOCATION", Location));
                    OffSlParam.Add(new OracleParameter("EMPLOYEE", Employee));
                    OffSlParam.Add(new OracleParameter("CHANNEL", ChannelId));
                    OffSlParam.Add(new OracleParameter("AGENT", AgentId));
                    OffSlParam.Add(new OracleParameter("SL_TYPE", OffsetSlType));
                    OffSlParam.Add(new OracleParameter("SL_CODE", OffsetSlCode));
                    OffSlParam.Add(new OracleParameter("CREATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()));
                    OffSlParam.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    string query2 = DB.GetInsertQueryFromParam("GL_ADVICE_SUB_LEDGER_T", OffSlParam.ToArray());
                    ExecuteQuery(query2.ToString(), OffSlParam.ToArray(), command);
                }

                #endregion            
            }
        }

        /// <summary>
        /// Expects sheet columns: 0 cost center, 1 COA code, 2 SL type, 3 SL code, 4 description, 5
        /// debit, 6 credit, and 7 to 12 BU, LOB, location, employee, channel and agent. It deletes
        /// nothing, does not read AppendRecords, and always adds to the advice's existing
        /// sub-ledger lines.
        /// </summary>
        public void SingleUploadAdviceEntrySL(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string BranchId = "0";
            string AdviceType = "";
            string AdviceNo = "";
            string FiscalYear = "";
            // Same key parsing as SingleUploadAdviceEntryDetail: five positional parts with advice
            // number before advice type, and the same defaults when the string is empty or "0".
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                String[] longArr = ExtraUploadValues.Split(',');
                OrgId = longArr[0];
                BranchId = longArr[1];
                AdviceNo = longArr[2];
                AdviceType = longArr[3];
                FiscalYear = longArr[4];
            }

            // Each row produces exactly one sub-ledger insert, or an exception that stops the loop
            // with earlier rows already inserted.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;

                // Unlike the detail upload, cost center and COA code are not validated here. No
                // zero-amount check or dimension check runs on these rows either.
                string CostCenter = dt.Rows[i][0].ToString().Trim();
                string CoaCode = dt.Rows[i][1].ToString().Trim();
                
                string SlType = dt.Rows[i][2].ToString().Trim();
                string SlCode = dt.Rows[i][3].ToString().Trim();

                string Description = dt.Rows[i][4].ToString().Trim();
                // A blank cell becomes "0", and a non-blank value keeps its untrimmed text, as in
                // the detail upload.
                string Debit = dt.Rows[i][5].ToString().Trim()!="" ? dt.Rows[i][5].ToString() : "0";
                string Credit = dt.Rows[i][6].ToString().Trim() != "" ? dt.Rows[i][6].ToString() : "0";
                

                string Currency = "PKR";
                string ExchRate = "1";
                string BU = dt.Rows[i][7].ToString().Trim();
                string LOB = dt.Rows[i][8].ToString().Trim();
                string Location = dt.Rows[i][9].ToString().Trim();
                string Employee = dt.Rows[i][10].ToString().Trim();
                string Channel = dt.Rows[i][11].ToString().Trim();
                string Agent = dt.Rows[i][12].ToString().Trim();

                // Both SL type and SL code are required on every row. The message reports i, the
                // 0-based index, which is one less than RowCounter.
                if (string.IsNullOrEmpty(SlType) || string.IsNullOrEmpty(SlCode))
                {
                    throw new CustomException("SL Type Or SL Code Not Found In Advice SL Sheet at Row:'" + i.ToString());
                }

                StringBuilder condition = new StringBuilder(" where ORG_ID = :ORG_ID")
                                                  .Append(" and BRANCH_ID = :BRANCH_ID")
                                                  .Append(" and ADVICE_TYPE = :ADVICE_TYPE")
                                                  .Append(" and ADVICE_NO = :ADVICE_NO")
                                                  .Append(" and FISCAL_YEAR = :FISCAL_YEAR");
                StringBuilder query1 = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(SL_SR_NO),0)+1) FROM GL_ADVICE_SUB_LEDGER_T ").Append(condition);
                var Dt_SlNo = QueryWithParameters(query1.ToString(), command,
                                                  new OracleParameter("ORG_ID", OrgId),
                                                  new OracleParameter("BRANCH_ID", BranchId),
                                                  new OracleParameter("ADVICE_TYPE", AdviceType),
                                                  new OracleParameter("ADVICE_NO", AdviceNo),
                                                  new OracleParameter("FISCAL_YEAR", FiscalYear));

                int SlSrNo = int.Parse(Dt_SlNo.Rows[0][0].ToString());

                //ADVICE SUB LEDGER DETAIL
                List<OracleParameter> SlParam = new List<OracleParameter>();
                SlParam.Add(new OracleParameter("SL_SR_NO", SlSrNo));
                SlParam.Add(new OracleParameter("ORG_ID", OrgId));
                SlParam.Add(new OracleParameter("BRANCH_ID", BranchId));
                SlParam.Add(new OracleParameter("ADVICE_TYPE", AdviceType));
                SlParam.Add(new OracleParameter("FISCAL_YEAR", FiscalYear));
                SlParam.Add(new OracleParameter("ADVICE_NO", AdviceNo));
                SlParam.Add(new OracleParameter("COST_CENTER_CODE", CostCenter));
                SlParam.Add(new OracleParameter("SL_DESCRIPTION", Description));
                SlParam.Add(new OracleParameter("COA_CODE", CoaCode));
                SlParam.Add(new OracleParameter("DEBIT_BASE_CURR", Debit));
                SlParam.Add(new OracleParameter("CREDIT_BASE_CURR", Credit));
                SlParam.Add(new OracleParameter("CURRENCY_CODE", Currency));
                SlParam.Add(new OracleParameter("EXCHANGE_RATE", ExchRate));
                SlParam.Add(new OracleParameter("DEBIT_FOREIGN_CURR", Debit));
                SlParam.Add(new OracleParameter("CREDIT_FOREIGN_CURR", Credit));
                SlParam.Add(new OracleParameter("BU", BU));
                SlParam.Add(new OracleParameter("LOB", LOB));
                SlParam.Add(new OracleParameter("LOCATION", Location));
                SlParam.Add(new OracleParameter("EMPLOYEE", Employee));
                // Channel and agent are stored as the codes read from the sheet. No id lookup is
                // done here, unlike the detail upload.
                SlParam.Add(new OracleParameter("CHANNEL", Channel));
                SlParam.Add(new OracleParameter("AGENT", Agent));
                SlParam.Add(new OracleParameter("SL_TYPE", SlType));
                SlParam.Add(new OracleParameter("SL_CODE", SlCode));
                SlParam.Add(new OracleParameter("CREATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()));
                SlParam.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string query2 = DB.GetInsertQueryFromParam("GL_ADVICE_SUB_LEDGER_T", SlParam.ToArray());
                ExecuteQuery(query2.ToString(), SlParam.ToArray(), command);

            }
        }

        /// <summary>
        /// Runs a SELECT and returns all result rows as a DataTable. Callers read Rows[0][0]
        /// directly, so an empty result throws at the caller rather than here.
        /// </summary>
        private DataTable QueryWithParameters(string query, OracleCommand command, params OracleParameter[] parameters)
        {
            // A separate command is created on the caller's connection, so the passed command's
            // text and parameters are left untouched by these lookups.
            using (OracleCommand queryCommand = command.Connection.CreateCommand())
            {
                queryCommand.CommandText = query;
                // Binding by name matches each parameter to its ":NAME" placeholder regardless of
                // order. Without it, ODP.NET binds by position, and the callers' parameter order
                // (e.g. ADVICE_NO before FISCAL_YEAR) would no longer line up with the SQL.
                queryCommand.BindByName = true;
                // The OracleParameter objects passed in are attached to this short-lived command,
                // so each call builds fresh parameter instances instead of reusing ones from
                // another command.
                queryCommand.Parameters.AddRange(parameters);
                DataTable result = new DataTable();
                using (OracleDataAdapter adapter = new OracleDataAdapter(queryCommand))
                {
                    // Fill opens and closes the connection only if it is not already open, and
                    // loads every returned row into result before the adapter and command are
                    // disposed.
                    adapter.Fill(result);
                }
                return result;
            }
        }


    }
}
