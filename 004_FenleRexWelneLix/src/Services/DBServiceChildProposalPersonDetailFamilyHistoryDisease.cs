/*
 * Rejects a family medical-history row when another row under the same document where parameters
 * already has the same PERSON_ID and DISEASE_CODE. Insert checks every existing row. Update
 * excludes the edited row by passing its MED_SERIAL_NO.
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
	public class DBServiceChildProposalPersonDetailFamilyHistoryDisease : DBService
	{

		public override void BeforeSave(SaveDataModel record, OracleCommand command)
		{
			CheckForDiseaseDuplicate(record, command);
		}

		public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
		{

			CheckForDiseaseDuplicate(record, command, GetColumnValue(record, "MED_SERIAL_NO"));

		}

		/// <summary>
		/// Both codes must parse as integers. On update the row being edited (its MED_SERIAL_NO) is
		/// excluded, so it is not its own duplicate.
		/// </summary>
		public void CheckForDiseaseDuplicate(SaveDataModel record, OracleCommand command, string serialNo = null)
		{

			int DiseaseCode = Convert.ToInt32(GetColumnValue(record, "DISEASE_CODE"));
			int PersonId = Convert.ToInt32(GetColumnValue(record, "PERSON_ID"));

			DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);

			string sql = "SELECT * FROM IL_DOC_CLNT_FAM_MED_HIST_T ";
			sql += DB.GetWhereFromParam(docObj.GetWhereParams);
			// Both values are inlined into the SQL only after Convert.ToInt32 has parsed them, so
			// only integer text reaches the query.
			sql += " and PERSON_ID=" + PersonId.ToString();
			sql += " and DISEASE_CODE=" + DiseaseCode.ToString();

			OracleParameter[] param = docObj.GetWhereParams;
			if (!string.IsNullOrEmpty(serialNo))
			{
				sql += " and MED_SERIAL_NO<>:MED_SERIAL_NO";
				Array.Resize(ref param, param.Length + 1);
				param[param.Length - 1] = new OracleParameter("MED_SERIAL_NO", serialNo);
			}

			DataTable FHData = DB.ExecuteQuery(sql, param, command);

			// Any match at all is treated as a duplicate.
			if (FHData.Rows.Count > 0)
			{
				throw new CustomException("Disease already exists..");
			}
		}

	}
}
