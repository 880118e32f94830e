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
	/// <summary>
	/// Rejects a disease that is already recorded for the same person in this document.
	/// </summary>
	public class DBServiceChildProposalPersonDetailFamilyHistoryDisease : DBService
	{

		public override void BeforeSave(SaveDataModel record, OracleCommand command)
		{
			CheckForDiseaseDuplicate(record, command);
		}

		public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
		{

			CheckForDiseaseDuplicate(record, command);

		}

		/// <summary>
		/// Both codes must parse as integers. Because the query does not exclude the current row,
		/// updating an existing entry also throws.
		/// </summary>
		public void CheckForDiseaseDuplicate(SaveDataModel record, OracleCommand command)
		{

			int DiseaseCode = Convert.ToInt32(GetColumnValue(record, "DISEASE_CODE"));
			int PersonId = Convert.ToInt32(GetColumnValue(record, "PERSON_ID"));

			DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);

			string sql = "SELECT * FROM IL_DOC_CLNT_FAM_MED_HIST_T ";
			sql += DB.GetWhereFromParam(docObj.GetWhereParams);
			sql += " and PERSON_ID=" + PersonId.ToString();
			sql += " and DISEASE_CODE=" + DiseaseCode.ToString();

			DataTable FHData = DB.ExecuteQuery(sql, docObj.GetWhereParams, command);

			if (FHData.Rows.Count > 0)
			{
				throw new CustomException("Disease already exists..");
			}
		}

	}
}
