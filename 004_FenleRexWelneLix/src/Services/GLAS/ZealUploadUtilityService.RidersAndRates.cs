/*
 * Imports GLAS reference tables from an uploaded sheet, with one method per target table. Each
 * method takes the organisation, the sheet rows, the append flag and the caller's Oracle command.
 * Unless appending, a method first deletes the organisation's rows, clearing the detail table
 * before the header for header/detail pairs. Most methods then read the organisation's highest
 * existing code, add one per sheet row and insert each row with that code, the current user and
 * the current time. Cells are read by column position, never by header name. Each row sets
 * RowCounter to its 1-based position, so a caller that catches a failure can report the row it
 * reached.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {

        #region Function for GLAS
        /// <summary>
        /// Reads five columns in this order: title, short name, display order, active flag and
        /// description. New codes continue from the organisation's current maximum, so with codes
        /// up to 7 already stored, three sheet rows get 8, 9 and 10.
        /// </summary>
        public void UploadClaimCancallationReasonSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // The delete runs on the same command before the MAX query, so the maximum read next
            // reflects the table as it stands after the delete within this transaction.
            if (!AppendRecords)
                DeleteWithOrgOnly("CLAIM_CANCE_REASONS_SETUP_T", OrgId, command);

            // NVL turns the MAX for an organisation with no rows into 0, so numbering then starts
            // at 1. An aggregate query without GROUP BY always returns exactly one row, which is
            // why row 0 is read below without a check.
            StringBuilder Query = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CLAIM_CANCELLATION_CODE),0)) FROM CLAIM_CANCE_REASONS_SETUP_T  where ORG_ID= '")
                .Append(OrgId).Append("'");
            DataTable DT = DB.ExecuteQuery(Query.ToString(), command);
            // int.Parse throws if the stored maximum has a fractional part or lies outside the int
            // range, and it does so before any row is inserted.
            int ClaimCancelCode = int.Parse(DT.Rows[0][0].ToString());

            // An empty sheet inserts nothing and leaves RowCounter at whatever value it already
            // had; in non-append mode that call only empties the table.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The code is incremented before the row's cells are read, so codes follow sheet
                // order with no gaps for rows that are read successfully.
                ClaimCancelCode++;
                // RowCounter counts data rows from 1 and not worksheet lines, so the first row
                // under a header line is reported as row 1.
                RowCounter = i + 1;
                // DBNull.ToString() returns an empty string, so a blank cell is stored as an empty
                // string rather than raising an error here.
                string Title = dt.Rows[i][0].ToString();
                string ShortName = dt.Rows[i][1].ToString();
                string DispalyOrder = dt.Rows[i][2].ToString();
                string Active = dt.Rows[i][3].ToString();
                string Description = dt.Rows[i][4].ToString();

                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("CLAIM_CANCELLATION_CODE", ClaimCancelCode));
                Parameters.Add(new OracleParameter("TITLE", Title));
                Parameters.Add(new OracleParameter("SHORT_NAME", ShortName));
                Parameters.Add(new OracleParameter("DISPLAY_ORDER", DispalyOrder));
                Parameters.Add(new OracleParameter("DESCRIPTION", Description));
                Parameters.Add(new OracleParameter("ACTIVE", Active));
                // The user name and the timestamp are taken once per row, so rows from one upload
                // can carry slightly different creation times.
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                // The insert statement is built from the parameter names, so each name must match
                // a column of the target table.
                string InsertQuery = DB.GetInsertQueryFromParam("CLAIM_CANCE_REASONS_SETUP_T", Parameters.ToArray());

                // Each sheet row becomes its own insert on the shared command. A failing row
                // throws out of the loop, leaving RowCounter on that row.
                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }

        /// <summary>
        /// Numbers CLAIM_RC_CODE from the organisation's current maximum plus one, assigning one
        /// code per sheet row. The title comes from column 0 and the short name from column 1.
        /// </summary>
        public void UploadClaimReportingChannelSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
                DeleteWithOrgOnly("CLAIM_REPORTING_CHANNEL_T", OrgId, command);

            StringBuilder Query = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CLAIM_RC_CODE),0)) FROM CLAIM_REPORTING_CHANNEL_T  where ORG_ID= '")
                .Append(OrgId).Append("'");
            DataTable DT = DB.ExecuteQuery(Query.ToString(), command);
            // This follows the same parse rule as the other importers: a fractional or
            // out-of-range maximum stops the method before any insert.
            int ClaimReportingCode = int.Parse(DT.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ClaimReportingCode++;
                RowCounter = i + 1;
                string Title = dt.Rows[i][0].ToString();
                string ShortName = dt.Rows[i][1].ToString();
                string Description = dt.Rows[i][2].ToString();

                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("CLAIM_RC_CODE", ClaimReportingCode));
                Parameters.Add(new OracleParameter("TITLE", Title));
                Parameters.Add(new OracleParameter("SHORT_NAME", ShortName));
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("CLAIM_REPORTING_CHANNEL_T", Parameters.ToArray());

                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }

        /// <summary>
        /// Uses the same five-column layout as the cancellation reasons: title, short name, display
        /// order, active and description. Codes go into MED_EXPENSE_CODE and continue from the
        /// organisation's maximum. For example, an empty table and two rows give codes 1 and 2.
        /// </summary>
        public void UploadMedicalExpenseSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
                DeleteWithOrgOnly("MED_EXPENSE_CODE_SETUP_T", OrgId, command);

            StringBuilder Query = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(MED_EXPENSE_CODE),0)) FROM MED_EXPENSE_CODE_SETUP_T  where ORG_ID= '")
                .Append(OrgId).Append("'");
            DataTable DT = DB.ExecuteQuery(Query.ToString(), command);
            int MedicalExpenseCode = int.Parse(DT.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                MedicalExpenseCode++;
                RowCounter = i + 1;
                string Title = dt.Rows[i][0].ToString();
                string ShortName = dt.Rows[i][1].ToString();
                string DispalyOrder = dt.Rows[i][2].ToString();
                string Active = dt.Rows[i][3].ToString();
                string Description = dt.Rows[i][4].ToString();

                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("MED_EXPENSE_CODE", MedicalExpenseCode));
                Parameters.Add(new OracleParameter("TITLE", Title));
                Parameters.Add(new OracleParameter("SHORT_NAME", ShortName));
                Parameters.Add(new OracleParameter("DISPLAY_ORDER", DispalyOrder));
                Parameters.Add(new OracleParameter("DESCRIPTION", Description));
                Parameters.Add(new OracleParameter("ACTIVE", Active));
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("MED_EXPENSE_CODE_SETUP_T", Parameters.ToArray());

                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }

        /// <summary>
        /// Reads margin description, loading percent and active flag from columns 0 to 2. The
        /// loading percent is passed as the cell's text and is not converted to a number here.
        /// </summary>
        public void UploadExpenseMarginSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
            {
                // Detail rows for the organisation are cleared before their headers, so at no
                // point does the detail table hold rows whose header has already been deleted.
                DeleteWithOrgOnly("GLAS_SUB_PROD_EXP_MARGIN_DTL_T", OrgId, command);
                DeleteWithOrgOnly("GLAS_EXPENSE_MARGIN_SETUP_T", OrgId, command);
            }

            // Only the header table is numbered and filled here. This method inserts nothing into
            // the detail table.
            StringBuilder Query = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(MARGIN_CODE),0)) FROM GLAS_EXPENSE_MARGIN_SETUP_T  where ORG_ID= '")
                .Append(OrgId).Append("'");
            DataTable DT = DB.ExecuteQuery(Query.ToString(), command);
            int MarginCode = int.Parse(DT.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                MarginCode++;
                RowCounter = i + 1;
                string MarginDesc = dt.Rows[i][0].ToString();
                string LoadingPercent = dt.Rows[i][1].ToString();
                string Active = dt.Rows[i][2].ToString();

                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("MARGIN_CODE", MarginCode));
                Parameters.Add(new OracleParameter("MARGIN_DESC", MarginDesc));
                Parameters.Add(new OracleParameter("LOADING_PERCENT", LoadingPercent));
                Parameters.Add(new OracleParameter("ACTIVE", Active));
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("GLAS_EXPENSE_MARGIN_SETUP_T", Parameters.ToArray());

                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }

        /// <summary>
        /// This importer generates no code: each row is inserted with the payment mode, loading
        /// rate and flat amount taken from columns 0 to 2. In append mode, the organisation's
        /// existing rows stay alongside the new ones.
        /// </summary>
        public void UploadPaymentModeLoadingSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
                DeleteWithOrgOnly("GLAS_PAYMENT_MODE_LOAD_T", OrgId, command);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                string PaymentMode = dt.Rows[i][0].ToString();
                string LoadingRate = dt.Rows[i][1].ToString();
                string FlatAmount = dt.Rows[i][2].ToString();
                
                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("PAYMENT_MODE", PaymentMode));
                Parameters.Add(new OracleParameter("LOADING_RATE", LoadingRate));
                Parameters.Add(new OracleParameter("FLAT_AMOUNT", FlatAmount));                
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("GLAS_PAYMENT_MODE_LOAD_T", Parameters.ToArray());

                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }

        /// <summary>
        /// Reads description, active flag, quotation text, policy text and print order from columns
        /// 0 to 4. EX_CODE continues from the organisation's current maximum.
        /// </summary>
        public void UploadExclusionSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
                DeleteWithOrgOnly("TK_EXCLUSION_SETUP_T", OrgId, command);

            StringBuilder Query = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(EX_CODE),0)) FROM TK_EXCLUSION_SETUP_T  where ORG_ID= '")
                .Append(OrgId).Append("'");
            DataTable DT = DB.ExecuteQuery(Query.ToString(), command);
            int ExclCode = int.Parse(DT.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ExclCode++;
                RowCounter = i + 1;
                string ExclusionDesc = dt.Rows[i][0].ToString();
                string Active = dt.Rows[i][1].ToString();
                string ExclusionTextQuotation = dt.Rows[i][2].ToString();
                string ExclusionTextPolicy = dt.Rows[i][3].ToString();
                string PrintOrder = dt.Rows[i][4].ToString();

                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("EX_CODE", ExclCode));
                Parameters.Add(new OracleParameter("EX_DESC", ExclusionDesc));
                Parameters.Add(new OracleParameter("ACTIVE", Active));
                Parameters.Add(new OracleParameter("EX_TEXT_QUOTATION", ExclusionTextQuotation));
                Parameters.Add(new OracleParameter("EX_TEXT_POLICY", ExclusionTextPolicy));
                Parameters.Add(new OracleParameter("PRINT_ORDER", PrintOrder));
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("TK_EXCLUSION_SETUP_T", Parameters.ToArray());

                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }

        /// <summary>
        /// Uses the same five-column layout as the exclusion importer and writes it to the CN_
        /// columns. CN_CODE continues from the organisation's current maximum.
        /// </summary>
        public void UploadConditionSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
                DeleteWithOrgOnly("TK_CONDITION_SETUP_T", OrgId, command);

            StringBuilder Query = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CN_CODE),0)) FROM TK_CONDITION_SETUP_T  where ORG_ID= '")
                .Append(OrgId).Append("'");
            DataTable DT = DB.ExecuteQuery(Query.ToString(), command);
            int CondCode = int.Parse(DT.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                CondCode++;
                RowCounter = i + 1;
                string CondDesc = dt.Rows[i][0].ToString();
                string Active = dt.Rows[i][1].ToString();
                string CondTextQuotation = dt.Rows[i][2].ToString();
                string CondTextPolicy = dt.Rows[i][3].ToString();
                string PrintOrder = dt.Rows[i][4].ToString();

                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("CN_CODE", CondCode));
                Parameters.Add(new OracleParameter("CN_DESC", CondDesc));
                Parameters.Add(new OracleParameter("ACTIVE", Active));
                Parameters.Add(new OracleParameter("CN_TEXT_QUOTATION", CondTextQuotation));
                Parameters.Add(new OracleParameter("CN_TEXT_POLICY", CondTextPolicy));
                Parameters.Add(new OracleParameter("PRINT_ORDER", PrintOrder));
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("TK_CONDITION_SETUP_T", Parameters.ToArray());

                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }

        /// <summary>
        /// TYPE_ID is numbered from the organisation's maximum. The description comes from column 0
        /// and the active flag from column 2, so the sheet must have at least three columns.
        /// </summary>
        public void UploadRateTypeSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
                DeleteWithOrgOnly("TK_RATE_TYPE_SETUP_T", OrgId, command);

            StringBuilder Query = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(TYPE_ID),0)) FROM TK_RATE_TYPE_SETUP_T  where ORG_ID= '")
                .Append(OrgId).Append("'");
            DataTable DT = DB.ExecuteQuery(Query.ToString(), command);
            int TypeId = int.Parse(DT.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TypeId++;
                RowCounter = i + 1;
                string TypeDesc = dt.Rows[i][0].ToString();
                string MortalityRateActive = dt.Rows[i][1].ToString();               
                string Active = dt.Rows[i][2].ToString();
             
                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("TYPE_ID", TypeId));
                Parameters.Add(new OracleParameter("TYPE_DESC", TypeDesc));
                Parameters.Add(new OracleParameter("ACTIVE", Active));
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("TK_RATE_TYPE_SETUP_T", Parameters.ToArray());

                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }

        /// <summary>
        /// Clears mortality rate details and then headers when not appending. It then inserts
        /// header rows only, each holding a rate name and its effective start and end dates.
        /// </summary>
        public void UploadMortalityRateSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
            {
                DeleteWithOrgOnly("TK_MORTALITY_RATE_DETAIL_T", OrgId, command);
                DeleteWithOrgOnly("TK_MORTALITY_RATE_HD_T", OrgId, command);
            }

            StringBuilder Query = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(RATE_CODE),0)) FROM TK_MORTALITY_RATE_HD_T  where ORG_ID= '")
                .Append(OrgId).Append("'");
            DataTable DT = DB.ExecuteQuery(Query.ToString(), command);
            int RateCode = int.Parse(DT.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RateCode++;
                RowCounter = i + 1;
                string RateName = dt.Rows[i][0].ToString();
                // The dates arrive as cell text and are converted only when the parameters are
                // built below.
                string EffectiveStartDate = dt.Rows[i][1].ToString();
                string EffectiveEndDate = dt.Rows[i][2].ToString();
                             
                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("RATE_CODE", RateCode));
                Parameters.Add(new OracleParameter("RATE_NAME", RateName));
                // Both dates are converted with the pattern dd/MM/yyyy, meaning day first, then
                // month, then a four-digit year.
                Parameters.Add(new OracleParameter("EFFECTIVE_START_DATE", ConversionExtensions.ToDateTime(EffectiveStartDate, "dd/MM/yyyy")));
                Parameters.Add(new OracleParameter("EFFECTIVE_END_DATE", ConversionExtensions.ToDateTime(EffectiveEndDate, "dd/MM/yyyy")));                
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("TK_MORTALITY_RATE_HD_T", Parameters.ToArray());

                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }

        /// <summary>
        /// CODE is filled from the running counter. Description, rate, rate type and active flag
        /// come from columns 1 to 4.
        /// </summary>
        public void UploadRiderSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
                DeleteWithOrgOnly("TK_RIDER_SETUP_T", OrgId, command);

            StringBuilder Query = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CODE),0)) FROM TK_RIDER_SETUP_T  where ORG_ID= '")
                .Append(OrgId).Append("'");
            DataTable DT = DB.ExecuteQuery(Query.ToString(), command);
            int Code = int.Parse(DT.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Code++;
                RowCounter = i + 1;
                string RiderCode = dt.Rows[i][0].ToString();
                string RiderDescription = dt.Rows[i][1].ToString();
                string Rate = dt.Rows[i][2].ToString();
                string RateType = dt.Rows[i][3].ToString();
                string Active = dt.Rows[i][4].ToString();

                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("CODE", Code));
                Parameters.Add(new OracleParameter("DESCRIPTION", RiderDescription));
                Parameters.Add(new OracleParameter("RATE", Rate));
                Parameters.Add(new OracleParameter("RATE_TYPE", RateType));
                Parameters.Add(new OracleParameter("ACTIVE", Active));
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("TK_RIDER_SETUP_T", Parameters.ToArray());

                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }

        /// <summary>
        /// Reads description, short description and active flag from columns 0 to 2. REINSURER_CODE
        /// continues from the organisation's current maximum.
        /// </summary>
        public void UploadReinsurerSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
                DeleteWithOrgOnly("GLAS_REINSURER_SETUP_T", OrgId, command);

            StringBuilder Query = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(REINSURER_CODE),0)) FROM GLAS_REINSURER_SETUP_T  where ORG_ID= '")
                .Append(OrgId).Append("'");
            DataTable DT = DB.ExecuteQuery(Query.ToString(), command);
            int ReinsurerCode = int.Parse(DT.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ReinsurerCode++;
                RowCounter = i + 1;
                string Description = dt.Rows[i][0].ToString();
                string ShortDescription = dt.Rows[i][1].ToString();
                string Active = dt.Rows[i][2].ToString();

                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("REINSURER_CODE", ReinsurerCode));
                Parameters.Add(new OracleParameter("DESCRIPTION", Description));
                Parameters.Add(new OracleParameter("SHORT_DESC", ShortDescription));
                Parameters.Add(new OracleParameter("ACTIVE", Active));
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("GLAS_REINSURER_SETUP_T", Parameters.ToArray());

                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }

        /// <summary>
        /// Clears matrix details before headers when not appending, then inserts header rows
        /// numbered by MATRIX_ID. The matrix description, advice code, active flag and reversal tag
        /// come from columns 0, 1, 3 and 4.
        /// </summary>
        public void UploadAccountingMatrixSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
            {
                DeleteWithOrgOnly("GL_ACCOUNT_MATRIX_DTL_T", OrgId, command);
                DeleteWithOrgOnly("GL_ACCOUNT_MATRIX_HD_T", OrgId, command);
            }

            StringBuilder Query = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(MATRIX_ID),0)) FROM GL_ACCOUNT_MATRIX_HD_T  where ORG_ID= '")
                .Append(OrgId).Append("'");
            DataTable DT = DB.ExecuteQuery(Query.ToString(), command);
            int MatrixID = int.Parse(DT.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                MatrixID++;
                RowCounter = i + 1;
                string MatrixDesc = dt.Rows[i][0].ToString();
                string AdviceCode = dt.Rows[i][1].ToString();
                string Description = dt.Rows[i][2].ToString();
                // Only the active flag and the reversal tag are trimmed, so " Y " is stored as
                // "Y". The other text cells are stored exactly as read.
                string Active = dt.Rows[i][3].ToString().Trim();
                string ReversalTAG = dt.Rows[i][4].ToString().Trim();

                List<OracleParameter> Parameters = new List<OracleParameter>();

                Parameters.Add(new OracleParameter("ORG_ID", OrgId));
                Parameters.Add(new OracleParameter("MATRIX_ID", MatrixID));
                Parameters.Add(new OracleParameter("MATRIX_DESC", MatrixDesc));
                Parameters.Add(new OracleParameter("ADVICE_CODE", AdviceCode));
                Parameters.Add(new OracleParameter("ACTIVE", Active));
                Parameters.Add(new OracleParameter("REVERSAL_TAG", ReversalTAG));
                Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("GL_ACCOUNT_MATRIX_HD_T", Parameters.ToArray());

                ExecuteQuery(InsertQuery.ToString(), Parameters.ToArray(), command);
            }
        }
        #endregion

    }
}
