/*
 * Validates a family-history row before save or update. It first checks the death and health
 * fields, then allows only one row whose RELATION_CODE is 15 per document. On update, the row's
 * own PERSON_ID is excluded so it does not count as its own duplicate.
 */
using System;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;


namespace FenleRex.WelneLix.Services
{
	public class DBServiceChildProposalPersonDetailFamilyHistory : DBService
	{

		/// <summary>
		/// An empty DIED_TAG skips all checks. "Y" requires both age and cause of death, and any
		/// other value requires a state of health.
		/// </summary>
		public void CheckIsDeadStatus(SaveDataModel record, OracleCommand command)
		{
			string DiedState = GetColumnValue(record, "DIED_TAG");
			string AgeAtDeath = GetColumnValue(record, "AGE_AT_DEATH");
			string CauseDeath = GetColumnValue(record, "CAUSE_OF_DEATH");
			string StateOfHealth = GetColumnValue(record, "STATE_OF_HEALTH");

			if (!string.IsNullOrEmpty(DiedState))
			{
				if (DiedState == "Y")
				{
					if (string.IsNullOrEmpty(AgeAtDeath) || string.IsNullOrEmpty(CauseDeath))
					{
						throw new CustomException("Age and Cause of Death must not be Empty.");
					}
				}
				else
				{
					if (string.IsNullOrEmpty(StateOfHealth))
					{
						throw new CustomException("State of Health must not be Empty.");
					}
				}

			}
			else
			{
				return;
			}
		}

		public override void BeforeSave(SaveDataModel record, OracleCommand command)
		{
			CheckIsDeadStatus(record, command);
			CheckForSelfDuplicate(record, command);
		}

		public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
		{
			CheckIsDeadStatus(record, command);
			CheckForSelfDuplicate(record, command, GetColumnValue(record, "PERSON_ID"));
		}

		public void CheckForSelfDuplicate(SaveDataModel record, OracleCommand command, string personId = null)
		{

			int self = 15;
			// RELATION_CODE must parse as an integer, otherwise Convert.ToInt32 throws before any
			// query is made.
			int RelationCode = Convert.ToInt32(GetColumnValue(record, "RELATION_CODE"));

			if (RelationCode == self)
			{

				DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);

				string sql = "SELECT * FROM IL_DOC_CLIENT_FAM_HIST_T ";
				sql += DB.GetWhereFromParam(docObj.GetWhereParams);
				sql += " and RELATION_CODE=" + self.ToString();

				// On update the row being edited (its PERSON_ID) is excluded, so it is not its own duplicate.
				OracleParameter[] param = docObj.GetWhereParams;
				if (!string.IsNullOrEmpty(personId))
				{
					// Array.Resize allocates a new array for the local variable, and the parameter
					// added here binds the :PERSON_ID placeholder.
					sql += " and PERSON_ID<>:PERSON_ID";
					Array.Resize(ref param, param.Length + 1);
					param[param.Length - 1] = new OracleParameter("PERSON_ID", personId);
				}

				DataTable FHData = DB.ExecuteQuery(sql, param, command);

				// Any other existing self row throws.
				if (FHData.Rows.Count > 0)
				{
					// The first matching row throws, so any existing row with that relation blocks
					// the save.
					foreach (DataRow rw in FHData.Rows)
					{
						throw new CustomException("Relation already exists.");
					}
				}
			}
		}

	}
}
