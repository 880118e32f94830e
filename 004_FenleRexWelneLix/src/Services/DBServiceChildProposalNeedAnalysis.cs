/*
 * Checks a need-analysis record before it is saved or updated, and after the save or update
 * rewrites its header field and three child tables from comma-separated strings carried in the
 * record's custom fields. Both before-hooks run Validations, which throws a CustomException on the
 * first missing or short section. Both after-hooks update SAVING_NEED on the header, then delete
 * and reinsert the financial priority, insurance need and financial detail rows, each scoped by
 * the document header's where parameters plus NA_CODE. Every statement runs on the command handed
 * in by the caller.
 */
using System;
using System.Collections.Generic;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System.Data;
using System.Linq;
using System.Text;


namespace FenleRex.WelneLix.Services
{
	public class DBServiceChildProposalNeedAnalysis : DBService
	{
		public override void BeforeSave(SaveDataModel record, OracleCommand command)
		{
			// Insert and update enforce the same rules, so a record that passes on insert can
			// still fail on a later update if a section has been cleared.
			Validations(record, command);
		}

		public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
		{
			Validations(record, command);
		}

		public void Validations(SaveDataModel record, OracleCommand command)
		{
			// custom_field3 carries the financial detail entries that SaveNAFinancialDetails
			// parses after the save.
			if(string.IsNullOrEmpty(record.custom_field3))
			{
				throw new CustomException("Please fill Financial Info detail");
			}
			if (string.IsNullOrEmpty(record.custom_field1))
				throw new CustomException("Please select Saving need");

			if (string.IsNullOrEmpty(record.custom_field2))
			{
				throw new CustomException("Please enter Financial Priority.");
			}
			// Only a minimum count is checked, so 7 or more entries pass. Empty entries also
			// count: six commas alone yield 7 pieces. The value parsing happens later, in
			// SaveNAFinancialPriorities.
			string[] NFPlist = record.custom_field2.Split(Convert.ToChar(","));
			if (NFPlist.Count() < 7)
			{
				throw new CustomException("Please fill all Financial Priority fields.");
			}

			if (string.IsNullOrEmpty(record.custom_field4))
			{
				throw new CustomException("Please enter Insurance Needs.");
			}

			// Insurance needs must have at least 8 comma-separated entries. As above, extra
			// entries pass and the parts of each entry are not checked here.
			string[] NINlist = record.custom_field4.Split(Convert.ToChar(","));
			if (NINlist.Count() < 8)
			{
				throw new CustomException("Please fill all Insurance Need fields.");
			}
			// Throws only when all seven recommendation columns are empty, so filling any one of
			// them satisfies the check.
			if (string.IsNullOrEmpty(GetColumnValue(record, "LIFE_STAGE_RECOM")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "PROTECTION_NEED_RECOM")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "APPETITE_FOR_RISK_RECOM")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "POLICY_RECOMMENDATION")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "YEAR_COMMITMENT")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "RISK_ELEMENTS")) &&			
				string.IsNullOrEmpty(GetColumnValue(record, "MEMBERSHIP_RECOM")))
			{
				throw new CustomException("Please fill Recommendations section");
			}
			// The KYC rule applies only when the reserve word is exactly "Y". It then throws only
			// if all ten KYC columns are empty.
			string AgentKYCMandatory= CacheManager.GetReserveWord("AGENT_KYC_MANDATORY");
			if (AgentKYCMandatory=="Y" && string.IsNullOrEmpty(GetColumnValue(record, "CONSULTANT_NAME")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "CONSULTANT_CODE")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "COLD_CONTACT")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "KNOWN_DURATION")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "IS_RELATIVE")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "RELATION_STATE")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "TAKAFUL_PURPOSE")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "APPLICATION_PENDING")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "COVERED_INCOME")) &&
				string.IsNullOrEmpty(GetColumnValue(record, "UNFAVORABLE_DETAIL")))
			{
				throw new CustomException("Please fill Agent KYC section");
			}
		}

		public override void AfterSave(SaveDataModel record, OracleCommand command)
		{
			string NAC = GetColumnValue(record, "NA_CODE");

			// The header update comes first. Each Save method then deletes its old rows before
			// inserting, so a resubmitted list replaces the stored one rather than adding to it.
			UpdateSavingNeedField(record, command);
			SaveNAFinancialPriorities(record, command);
			SaveNAInsuranceNeeds(record, command);
			SaveNAFinancialDetails(record, command);
		}

		public override void AfterUpdate(SaveDataModel record, OracleCommand command)
		{
			string NAC = GetColumnValue(record, "NA_CODE");

			// Same sequence as AfterSave, so an update rewrites all three child tables from the
			// submitted strings.
			UpdateSavingNeedField(record, command);
			SaveNAFinancialPriorities(record, command);
			SaveNAInsuranceNeeds(record, command);
			SaveNAFinancialDetails(record, command);

		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
		/// O'Neil becomes O''Neil. A null input returns null, which C# concatenation treats as an
		/// empty string.
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		public void UpdateSavingNeedField(SaveDataModel record, OracleCommand command)
		{
			DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);

			string NACode = GetColumnValue(record, "NA_CODE");

			string sql = "update IL_NEED_ANALYSIS_HD_T ";
			sql = sql + "set SAVING_NEED='" + SqlText(record.custom_field1) + "' ";
			// The NA_CODE condition is appended with " and", so it relies on the clause built from
			// the header's where parameters. The same parameters are passed to ExecuteDML to bind
			// it.
			sql += DB.GetWhereFromParam(docObj.GetWhereParams);
			sql = sql + " and NA_CODE='" + SqlText(NACode) + "' ";


			DB.ExecuteDML(sql, docObj.GetWhereParams, command);
		}

		/// <summary>
		/// Each entry is "PRIORITY_ID-VALUE". VALUE must parse as an integer, must not be 0 and
		/// must not repeat. For "1-2,2-3,3-2" the third entry throws because 2 was already used. An
		/// exception stops the loop after the delete and any earlier inserts have already run on
		/// the command.
		/// </summary>
		public void SaveNAFinancialPriorities(SaveDataModel record, OracleCommand command)
		{
			DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
			string PKCols = DocHeaderUtilityILAS.GetPKColsForInsert();
			string PKVals = DocHeaderUtilityILAS.GetPKValsForInsert(docObj);
			string sysdate = DBSyntax.GetSysdateSyntax();
			// Holds the values accepted so far, for the duplicate check.
			List<int> check_duplicate_value=new List<int>();

			DeleteNAFinancialPriorities(record, command);

			if (!string.IsNullOrEmpty(record.custom_field2))
			{
				string[] priorityList = record.custom_field2.Split(Convert.ToChar(","));
				if (priorityList != null && priorityList.Length > 0)
				{
					foreach (string priority in priorityList)
					{
						// An entry without a hyphen fails on index [1], and a non-numeric value
						// fails in Convert.ToInt32. Both happen before any insert for that entry.
						if(Convert.ToInt32(priority.Split(Convert.ToChar("-"))[1]) == 0)
						{
							throw new CustomException("Financial Priority value can not be same for more than one. Neither it can be 0.");
						}

						int Val= Convert.ToInt32(priority.Split(Convert.ToChar("-"))[1]);

						if(check_duplicate_value.Count > 0 && check_duplicate_value.Contains((Convert.ToInt32(priority.Split(Convert.ToChar("-"))[1]))))
                        {
							throw new CustomException("Financial Priority value can not be same for more than one.");
						}
						check_duplicate_value.Add(Convert.ToInt32(priority.Split(Convert.ToChar("-"))[1]));

						// The primary-key columns and values come from the header utility.
						// PRIORITY_ID and VALUE are inserted as quoted text, and both audit pairs
						// use the current user and the database's sysdate syntax.
						string sql = "insert into IL_NA_FINANCIAL_PRIORITY_T( ";
						sql += PKCols;
						sql += ",NA_CODE ";
						sql += ",PRIORITY_ID ";
						sql += ",VALUE ";
						sql += ",CREATED_BY ";
						sql += ",CREATION_DATE ";
						sql += ",LAST_UPDATED_BY ";
						sql += ",LAST_UPDATE_DATE ";
						sql += ") ";
						sql += " values ( ";
						sql += PKVals;
						sql += ",'" + SqlText(GetColumnValue(record, "NA_CODE")) + "' ";
						sql += ",'" + SqlText(priority.Split(Convert.ToChar("-"))[0]) + "' ";
						sql += ",'" + SqlText(priority.Split(Convert.ToChar("-"))[1]) + "' ";
						sql += ", '" + UserGlobals.GetUserName() + "'";
						sql += ", " + sysdate;
						sql += ", '" + UserGlobals.GetUserName() + "'";
						sql += ", " + sysdate;
						sql += ")";

						DB.ExecuteDML(sql, command);
					}
				}
			}
		}

		public void DeleteNAFinancialPriorities(SaveDataModel record, OracleCommand command)
		{
			DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
			string NACode = GetColumnValue(record, "NA_CODE");

			string sql = "delete from IL_NA_FINANCIAL_PRIORITY_T ";
			sql += DB.GetWhereFromParam(docObj.GetWhereParams);
			sql = sql + " and NA_CODE='" + SqlText(NACode) + "' ";

			DB.ExecuteDML(sql, docObj.GetWhereParams, command);
		}

		/// <summary>
		/// Each entry is "NEED_ID-OPTION-VALUE" and must have at least three hyphen parts, or
		/// indexing [2] throws. No value rules are applied beyond the count check in Validations.
		/// </summary>
		public void SaveNAInsuranceNeeds(SaveDataModel record, OracleCommand command)
		{
			string sysdate = DBSyntax.GetSysdateSyntax();

			DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
			string PKCols = DocHeaderUtilityILAS.GetPKColsForInsert();
			string PKVals = DocHeaderUtilityILAS.GetPKValsForInsert(docObj);

			DeleteNAInsuranceNeeds(record, command);

			// SERIAL_CODE restarts at 1 on every save because the old rows were just deleted, so
			// three entries get 1, 2 and 3.
			int serial = 1;

			if (!string.IsNullOrEmpty(record.custom_field4))
			{
				string[] priorityList = record.custom_field4.Split(Convert.ToChar(","));
				if (priorityList != null && priorityList.Length > 0)
				{
					foreach (string priority in priorityList)
					{
						StringBuilder sql = new StringBuilder("insert into IL_NA_INSURANCE_NEED_T( ");
						sql.Append(PKCols);
						sql.Append(",NA_CODE ");
						sql.Append(",SERIAL_CODE ");
						sql.Append(",INSURANCE_NEED_ID ");
						sql.Append(",INSURANCE_OPTION ");
						sql.Append(",INSURANCE_VALUE ");
						sql.Append(",CREATED_BY ");
						sql.Append(",CREATION_DATE ");
						sql.Append(",LAST_UPDATED_BY ");
						sql.Append(",LAST_UPDATE_DATE ");
						sql.Append(") ");

						sql.Append(" values ( ");
						sql.Append(PKVals);
						sql.Append(",'").Append(SqlText(GetColumnValue(record, "NA_CODE"))).Append("' ");
						sql.Append(",'").Append(serial++).Append("' ");
						sql.Append(",'").Append(SqlText(priority.Split(Convert.ToChar("-"))[0])).Append("' ");
						sql.Append(",'").Append(SqlText(priority.Split(Convert.ToChar("-"))[1])).Append("' ");
						sql.Append(",'").Append(SqlText(priority.Split(Convert.ToChar("-"))[2])).Append("' ");
						sql.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
						sql.Append(", ").Append(sysdate);
						sql.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
						sql.Append(", ").Append(sysdate);
						sql.Append(")");

						DB.ExecuteDML(sql.ToString(), command);
					}
				}
			}
		}

		public void DeleteNAInsuranceNeeds(SaveDataModel record, OracleCommand command)
		{
			DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
			string NACode = GetColumnValue(record, "NA_CODE");

			string sql = "delete from IL_NA_INSURANCE_NEED_T ";
			sql += DB.GetWhereFromParam(docObj.GetWhereParams);
			sql = sql + " and NA_CODE='" + SqlText(NACode) + "' ";

			DB.ExecuteDML(sql, docObj.GetWhereParams, command);
		}

		/// <summary>
		/// Each entry is "TAG-FINANCIAL_ID-VALUE". TAG "L" stores VALUE as LAST_YEAR_VALUE and "C"
		/// stores it as CURRENT_YEAR_VALUE. Each entry becomes its own row, so one year's figure is
		/// stored per row.
		/// </summary>
		public void SaveNAFinancialDetails(SaveDataModel record, OracleCommand command)
		{
			string sysdate = DBSyntax.GetSysdateSyntax();

			DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
			string PKCols = DocHeaderUtilityILAS.GetPKColsForInsert();
			string PKVals = DocHeaderUtilityILAS.GetPKValsForInsert(docObj);

			DeleteNAFinancialDetails(record, command);

			if (!string.IsNullOrEmpty(record.custom_field3))
			{
				string[] financialList = record.custom_field3.Split(Convert.ToChar(","));
				if (financialList != null && financialList.Length > 0)
				{
					foreach (string financial in financialList)
					{
						string financialId = financial.Split(Convert.ToChar("-"))[1];
						// The maximum is queried before each insert on the same command, so it
						// sees rows inserted earlier in this loop. After the delete,
						// "L-5-100,C-5-120" gives SR_CODE 1 (no rows, 0+1), then 2 (max 1, plus
						// 1).
						int maxSrCode = GetMaximumNAFinancialDetailCode(financialId, record, command);

						// A tag other than "L" or "C" leaves both year columns as a single space.
						string lastYearValue = " ";
						string currYearValue = " ";
						if (financial.Split(Convert.ToChar("-"))[0]=="L")
						{
							lastYearValue = financial.Split(Convert.ToChar("-"))[2];
						}
                        else if (financial.Split(Convert.ToChar("-"))[0] == "C")
                        {
							currYearValue = financial.Split(Convert.ToChar("-"))[2];
                        }

						StringBuilder sql = new StringBuilder("insert into IL_NA_FINANCIAL_T( ");
						sql.Append(PKCols);
						sql.Append(",NA_CODE ");
						sql.Append(",FINANCIAL_ID ");
						sql.Append(",SR_CODE ");
						sql.Append(",LAST_YEAR_VALUE ");
						sql.Append(",CURRENT_YEAR_VALUE ");
						sql.Append(",CREATED_BY ");
						sql.Append(",CREATION_DATE ");
						sql.Append(",LAST_UPDATED_BY ");
						sql.Append(",LAST_UPDATE_DATE ");
						sql.Append(") ");

						sql.Append(" values ( ");
						sql.Append(PKVals);
						sql.Append(",'").Append(SqlText(GetColumnValue(record, "NA_CODE"))).Append("' ");
						sql.Append(",'").Append(SqlText(financial.Split(Convert.ToChar("-"))[1])).Append("' ");
						// SR_CODE is inserted unquoted as a number, unlike the other values.
						sql.Append(",").Append(maxSrCode).Append(" ");
						sql.Append(",'").Append(SqlText(lastYearValue)).Append("' ");
						sql.Append(",'").Append(SqlText(currYearValue)).Append("' ");
						sql.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
						sql.Append(", ").Append(sysdate);
						sql.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
						sql.Append(", ").Append(sysdate);
						sql.Append(")");

						DB.ExecuteDML(sql.ToString(), command);
					}
				}
			}
		}

		public void DeleteNAFinancialDetails(SaveDataModel record, OracleCommand command)
		{
			DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
			string NACode = GetColumnValue(record, "NA_CODE");

			string sql = "delete from IL_NA_FINANCIAL_T ";
			sql += DB.GetWhereFromParam(docObj.GetWhereParams);
			sql = sql + " and NA_CODE='" + SqlText(NACode) + "' ";
			
			DB.ExecuteDML(sql, docObj.GetWhereParams, command);
		}

		/// <summary>
		/// Returns the next SR_CODE for one NA_CODE and FINANCIAL_ID under the document's where
		/// parameters. The NVL wrapper turns an empty set into 0, so the first row gets 1. The
		/// aggregate always returns a single row, which is why row 0 column 0 is read directly.
		/// </summary>
		public int GetMaximumNAFinancialDetailCode(string financialId, SaveDataModel record, OracleCommand command)
		{
			DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
			string NACode = GetColumnValue(record, "NA_CODE");

			string sql = "select " + DBSyntax.NVL + "(MAX(SR_CODE), 0) from IL_NA_FINANCIAL_T ";
			sql += DB.GetWhereFromParam(docObj.GetWhereParams);
			sql = sql + " and NA_CODE='" + SqlText(NACode) + "' ";
			sql = sql + " and FINANCIAL_ID='" + SqlText(financialId) + "' ";

			DataTable DT = DB.ExecuteQuery(sql, docObj.GetWhereParams, command);
			int maxSrCode = Convert.ToInt32(DT.Rows[0][0].ToString());

			return maxSrCode + 1;
		}

	}
}
