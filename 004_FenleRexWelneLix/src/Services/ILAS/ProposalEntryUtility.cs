/*
 * Reads a proposal's saved need-analysis data from Oracle tables, with one public pair of methods
 * per table. Each Get method creates a TransactionHandler and gives it a delegate. The delegate
 * calls the matching Run method with the handler's OracleCommand, and the Get method returns the
 * captured value once ExecuteTransaction returns. Each Run method builds a SELECT string, appends
 * the shared key filter from GetPkWhereConditionForProposalNeedAnalysis, and runs it through
 * DB.ExecuteQuery on the command it is given. The Run methods open no transaction themselves, so
 * code that already holds a command can call them directly.
 */
using System.Web;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;
using System;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class ProposalEntryUtility
    {

        /// <summary>
        /// The query runs inside its own TransactionHandler transaction. The value is captured
        /// from the delegate and only read after ExecuteTransaction returns.
        /// </summary>
        public string GetSavingNeedField(ProposalEntryHeaderModel model)
        {
            string dt = null;
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {

                dt = RunSavingNeedQuery(model, command);

            });
            transaction.ExecuteTransaction(transactionBody);
            // dt is still null here only if the delegate never assigned it, because a run that
            // finds no matching row yields string.Empty.
            return dt;
        }
        public string RunSavingNeedQuery(ProposalEntryHeaderModel model, OracleCommand command)
        {

            // No trailing space is needed before the concatenation, because the filter string
            // begins with a space.
            string query = "select SAVING_NEED from IL_NEED_ANALYSIS_HD_T";
            query += GetPkWhereConditionForProposalNeedAnalysis(model);

            DataTable dt = DB.ExecuteQuery(query, command);
            string result = string.Empty;
            if (dt.Rows.Count > 0)
            {
                // Only the first column of the first row is read, and any further matching rows
                // are ignored. A DBNull value becomes an empty string through ToString.
                result = dt.Rows[0].ItemArray[0].ToString();
            }


            return result;
        }
        public DataTable GetSavedFinancialPriorities(ProposalEntryHeaderModel model)
        {
            // Starts as null so the caller can tell that the delegate never assigned a table.
            DataTable dt = null;
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {

                dt = RunSavedFinancialPriorityQuery(model, command);

            });
            transaction.ExecuteTransaction(transactionBody);
            return dt;
        }
        public DataTable RunSavedFinancialPriorityQuery(ProposalEntryHeaderModel model, OracleCommand command)
        {

            string query = "select PRIORITY_ID,VALUE from IL_NA_FINANCIAL_PRIORITY_T ";
            query += GetPkWhereConditionForProposalNeedAnalysis(model);

            DataTable dt = DB.ExecuteQuery(query, command);


            return dt;
        }


        public DataTable GetSavedFinancialDetails(ProposalEntryHeaderModel model)
        {
            DataTable dt = null;
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {

                dt = RunSavedFinancialSavedQuery(model, command);

            });
            transaction.ExecuteTransaction(transactionBody);
            return dt;
        }
        public DataTable RunSavedFinancialSavedQuery(ProposalEntryHeaderModel model, OracleCommand command)
        {

            // Returns every matching row, each holding a FINANCIAL_ID with its last-year and
            // current-year values.
            string query = "select FINANCIAL_ID,LAST_YEAR_VALUE,CURRENT_YEAR_VALUE from IL_NA_FINANCIAL_T ";
            query += GetPkWhereConditionForProposalNeedAnalysis(model);

            DataTable dt = DB.ExecuteQuery(query, command);


            return dt;
        }


        public DataTable GetSavedInsuranceNeeds(ProposalEntryHeaderModel model)
        {
            DataTable dt = null;
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {

                dt = RunSavedInsuranceNeedsQuery(model, command);

            });
            transaction.ExecuteTransaction(transactionBody);
            return dt;
        }
        public DataTable RunSavedInsuranceNeedsQuery(ProposalEntryHeaderModel model, OracleCommand command)
        {
            string query = "select INSURANCE_NEED_ID,INSURANCE_OPTION,INSURANCE_VALUE from IL_NA_INSURANCE_NEED_T ";
            query += GetPkWhereConditionForProposalNeedAnalysis(model);

            DataTable dt = DB.ExecuteQuery(query, command);


            return dt;
        }


        public DataTable GetSavedSourceOfIncome(ProposalEntryHeaderModel model)
        {
            DataTable dt = null;
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {

                dt = RunSavedSourceOfIncomeQuery(model, command);

            });
            transaction.ExecuteTransaction(transactionBody);
            return dt;
        }
        public DataTable RunSavedSourceOfIncomeQuery(ProposalEntryHeaderModel model, OracleCommand command)
        {
            string query = "select SERIAL_NO,INCOME_SOURCE_ID from IL_PROF_INCOME_SOURCE_T ";
            query += GetPkWhereConditionForProposalNeedAnalysis(model);
            // These two filters narrow the shared key condition. They begin with " and", so they
            // rely on the where clause that was appended first.
            query +=" and CLIENT_CODE='" + EscapeSqlValue(model.CLIENT_CODE) + "' ";
            query += " and INFO_ID='" + EscapeSqlValue(model.INFO_ID) + "' ";

            DataTable dt = DB.ExecuteQuery(query, command);


            return dt;
        }


        /// <summary>
        /// Builds the WHERE clause used by all five queries. Every key column is compared as a
        /// quoted string, so ISSUE_COUNT 1 produces ISSUE_COUNT='1'. A null key value produces
        /// column='' and so matches only rows holding that exact value.
        /// </summary>
        public string GetPkWhereConditionForProposalNeedAnalysis(ProposalEntryHeaderModel model)
        {
            string _Result = " where ORG_ID='" + EscapeSqlValue(model.ORG_ID) + "' ";
            _Result += " and BRANCH_ID='" + EscapeSqlValue(model.BRANCH_ID) + "' ";
            _Result += " and MAIN_PRODUCT_CODE='" + EscapeSqlValue(model.MAIN_PRODUCT_CODE) + "' ";
            _Result += " and SUB_PRODUCT_CODE='" + EscapeSqlValue(model.SUB_PRODUCT_CODE) + "' ";
            _Result += " and DOCUMENT_NO='" + EscapeSqlValue(model.DOCUMENT_NO) + "' ";
            _Result += " and DOCUMENT_YEAR='" + EscapeSqlValue(model.DOCUMENT_YEAR) + "' ";
            _Result += " and APPLICATION_ID='" + EscapeSqlValue(model.APPLICATION_ID) + "' ";
            _Result += " and ISSUE_COUNT='" + EscapeSqlValue(model.ISSUE_COUNT) + "' ";
            // NA_CODE is optional. When it is null or empty the filter is left off, so rows with
            // any NA_CODE match the other keys.
            if (!string.IsNullOrEmpty(model.NA_CODE))
            {
                _Result += " and NA_CODE='" + EscapeSqlValue(model.NA_CODE) + "' ";

            }

            return _Result;
        }

        /// <summary>
        /// Turns a value into text for a single-quoted SQL literal by doubling each single quote,
        /// so a'b becomes a''b. A null value becomes an empty string.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.ToString().Replace("'", "''");
        }
    }
}
