/*
 * Applies rules to a provisional receipt GL header only when MULTI_BANK is "N". The before-hooks
 * then validate mandatory dimensions, and the after-hooks delete the KNOCKOFF_BANK_DETAILS rows
 * matching the record's ORG_ID, BRANCH_ID and KNOCKOFF_ID. Any other MULTI_BANK value, including
 * empty, skips both steps, so bank detail rows are kept.
 */
using System;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Services.GLApp;
using System.Linq.Expressions;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
	public class DBServiceChildProvisionalReceiptGLHeader : DBService
	{

		public override void AfterSave(SaveDataModel record, OracleCommand command)
		{
			DeleteBankDetail(record, command);

		}
		public override void AfterUpdate(SaveDataModel record, OracleCommand command)
		{
			DeleteBankDetail(record, command);
		}

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {

			string isMultiBank= GetColumnValue(record, "MULTI_BANK");
            if(isMultiBank == "N")
            {
				AdviceHeaderUtility.ValidateMandatoryDimensions(record, command);
            }

		}


        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
		{
			string isMultiBank= GetColumnValue(record, "MULTI_BANK");
			if(isMultiBank == "N")
			{
				AdviceHeaderUtility.ValidateMandatoryDimensions(record, command);
			}

		}

		private static string SqlText(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Runs after both save and update, so switching a receipt to "N" removes its bank detail
		/// rows. The three key values are quote-escaped and inlined, with no bound parameters.
		/// </summary>
		public void DeleteBankDetail(SaveDataModel record, OracleCommand command)
        {
			string isMultiBank = GetColumnValue(record, "MULTI_BANK");
			if (isMultiBank == "N")
			{
				string sql = "DELETE from KNOCKOFF_BANK_DETAILS " +
			"WHERE ORG_ID='" + SqlText(GetColumnValue(record, "ORG_ID")) + "'" +
			" and BRANCH_ID='" + SqlText(GetColumnValue(record, "BRANCH_ID")) + "'" +
			" and KNOCKOFF_ID='" + SqlText(GetColumnValue(record, "KNOCKOFF_ID")) + "'";

				DB.ExecuteDML(sql, command);
			}
		}
	}
}
