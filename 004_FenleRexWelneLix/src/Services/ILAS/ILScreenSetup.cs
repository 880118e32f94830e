/*
 * Reads and maintains the per-organisation screen setup: screen headers, their views, sub views,
 * role mappings and the fields mapped to each sub view. Each query method builds a fixed SQL
 * string with named Oracle placeholders, passes it with a matching parameter array to
 * DB.ExecuteQuery and returns the resulting DataTable unchanged. GetAllColumn lists the fields of
 * a container that are not yet mapped to a sub view, and SaveMapping applies a batch of field
 * moves to SM_SCREEN_SUB_VIEW_FIELDS_T. SaveMapping runs inside one transaction and calls
 * CheckRecord on the same command for every item, so each existence check sees rows already
 * changed earlier in that batch.
 */
using System;
using System.Data;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using System.Text;

namespace FenleRex.WelneLix.Services.ILAS
{
	public class ILScreenSetup
	{
		/// <summary>
		/// Returns each distinct CONTAINER_ID and TABLE_NAME pair in SM_MANDATORY_FIELDS_T for the
		/// organisation. A container listed against several fields appears only once.
		/// </summary>
		public DataTable GetContainerId(CommonParamsDataModel model)
		{
			StringBuilder strBuilder = new StringBuilder("SELECT DISTINCT ");
			strBuilder.Append("CONTAINER_ID,TABLE_NAME ");
			var param = new[]
			{
				new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.OrgId)
			};
			strBuilder.Append(" FROM SM_MANDATORY_FIELDS_T");
			strBuilder.Append(" WHERE ORG_ID = :ORG_ID");
			return DB.ExecuteQuery(strBuilder.ToString(), param);
		}
		/// <summary>
		/// Returns every SM_SCREEN_SUB_VIEW_FIELDS_T row for one organisation, screen, view and sub
		/// view, which are the fields already mapped to that sub view.
		/// </summary>
		public DataTable GetSaveFieldId(FenleRex.WelneLix.Models.ILAS.ILScreenDataModel model)
		{
			var param = new []
			{
				new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID",model.ORG_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("SCREEN_ID",model.SCREEN_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("VIEW_ID",model.VIEW_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("SUB_VIEW_ID",model.SUB_VIEW_ID)
			};
			StringBuilder strBuilder = new StringBuilder("SELECT * FROM SM_SCREEN_SUB_VIEW_FIELDS_T WHERE ORG_ID =:ORG_ID AND SCREEN_ID =:SCREEN_ID AND VIEW_ID =:VIEW_ID AND SUB_VIEW_ID =:SUBVIEW_ID");
			return DB.ExecuteQuery(strBuilder.ToString(), param);
		}
		/// <summary>
		/// Lists the screen headers of one organisation and adds ACTIVE_TAG_DISP, which is 'Yes'
		/// only when ACTIVE_TAG is exactly 'Y'. 'N', NULL and any other value display as 'No'.
		/// </summary>
		public DataTable SetCustomQueryForScreenHeader(CommonParamsDataModel model)
		{
			StringBuilder strBuilder = new StringBuilder("SELECT ORG_ID,SCREEN_ID,DESCRIPTION,ACTIVE_TAG,CASE WHEN ACTIVE_TAG = 'Y' THEN 'Yes' ELSE 'No' END AS ACTIVE_TAG_DISP FROM");
			var param = new[]
			{
				new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.OrgId)
			};
			strBuilder.Append(" SM_SCREEN_HEADER_T ");
			strBuilder.Append(" WHERE ORG_ID = :ORG_ID");
			return DB.ExecuteQuery(strBuilder.ToString(), param);
		}
		/// <summary>
		/// Lists the views of one screen. The LEFT OUTER JOIN keeps a view even when it has no
		/// header row, in which case DESCRIPTION comes back NULL.
		/// </summary>
		public DataTable SetCustomQueryForScreenView(FenleRex.WelneLix.Models.ILAS.ILScreenDataModel model)
		{
			StringBuilder strBuilder = new StringBuilder("SELECT a.ORG_ID,a.SCREEN_ID,b.DESCRIPTION,a.VIEW_ID,a.VIEW_DESCRIPTION,a.ACTIVE_TAG,CASE WHEN a.ACTIVE_TAG = 'Y' THEN 'Yes' ELSE 'No' END AS ACTIVE_TAG_DISP  FROM SM_SCREEN_VIEW_T a");
			var param = new[]
			{
				new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.ORG_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("SCREEN_ID", model.SCREEN_ID)
			};
			strBuilder.Append(" LEFT OUTER JOIN  SM_SCREEN_HEADER_T b ON a.ORG_ID = b.ORG_ID AND a.SCREEN_ID = b.SCREEN_ID ");
			strBuilder.Append(" WHERE a.ORG_ID = :ORG_ID AND a.SCREEN_ID = :SCREEN_ID");
			return DB.ExecuteQuery(strBuilder.ToString(), param);
		}
		/// <summary>
		/// Lists the roles mapped to one screen. The INNER JOIN on SM_ROLE_SETUP_T drops any
		/// mapping whose ROLE_ID has no role row, so the result can hold fewer rows than
		/// SM_SCREEN_ROLE_MAP_T.
		/// </summary>
		public DataTable SetCustomQueryForRoleMappingScreenView(FenleRex.WelneLix.Models.ILAS.ILScreenDataModel model)
		{
			StringBuilder strBuilder = new StringBuilder("SELECT a.ORG_ID,a.SCREEN_ID,a.ROLE_ID,c.ROLE_DESC FROM SM_SCREEN_ROLE_MAP_T a");
			strBuilder.Append(" LEFT OUTER JOIN  SM_SCREEN_HEADER_T b ON a.ORG_ID = b.ORG_ID AND a.SCREEN_ID = b.SCREEN_ID ");
			var param = new[]
			{
				new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.ORG_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("SCREEN_ID", model.SCREEN_ID)
			};
            strBuilder.Append(" INNER JOIN SM_ROLE_SETUP_T C ON c.ROLE_ID = a.ROLE_ID WHERE a.ORG_ID = :ORG_ID AND a.SCREEN_ID = :SCREEN_ID");
			return DB.ExecuteQuery(strBuilder.ToString(), param);
		}
		/// <summary>
		/// Lists the sub views of one view, with the screen description taken from the header
		/// through a LEFT OUTER JOIN. A sub view whose screen has no header is still returned, with
		/// a NULL DESCRIPTION.
		/// </summary>
		public DataTable SetCustomQueryForScreenSubView(FenleRex.WelneLix.Models.ILAS.ILScreenDataModel model)
		{
			StringBuilder strBuilder = new StringBuilder("SELECT a.ORG_ID,a.SCREEN_ID,c.DESCRIPTION,a.VIEW_ID,a.SUB_VIEW_ID,a.VIEW_DESCRIPTION,a.CONTAINER_ID,a.TABLE_NAME,a.ACTIVE_TAG,CASE WHEN a.ACTIVE_TAG = 'Y' THEN 'Yes' ELSE 'No' END AS ACTIVE_TAG_DISP  FROM SM_SCREEN_SUB_VIEW_T a");
			strBuilder.Append(" LEFT OUTER JOIN  SM_SCREEN_VIEW_T b ON a.ORG_ID = b.ORG_ID AND a.SCREEN_ID = b.SCREEN_ID AND a.VIEW_ID = b.VIEW_ID ");
			strBuilder.Append(" LEFT OUTER JOIN  SM_SCREEN_HEADER_T c ON a.ORG_ID = c.ORG_ID AND a.SCREEN_ID = c.SCREEN_ID ");
			var param = new[]
			{
				new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.ORG_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("SCREEN_ID", model.SCREEN_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("VIEW_ID", model.VIEW_ID)
			};
			strBuilder.Append(" WHERE a.ORG_ID = :ORG_ID AND a.SCREEN_ID = :SCREEN_ID AND a.VIEW_ID = :VIEW_ID");
			return DB.ExecuteQuery(strBuilder.ToString(), param);
		}
		/// <summary>
		/// Returns the fields of one container that are not yet mapped to the given sub view, which
		/// are the candidates that SaveMapping can add.
		/// </summary>
		public DataTable GetAllColumn(FenleRex.WelneLix.Models.ILAS.ILScreenDataModel model)
		{
			// The array follows the order in which the placeholders appear in the SQL. ORG_ID is
			// supplied twice, as ORG_ID and B_ORG_ID, so that the outer query and the subquery
			// each have their own parameter. A null ContainerId is bound as DBNull, and because
			// CONTAINER_ID = NULL is never true in SQL, the result is then empty.
			var param = new[]
			{
				new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.ORG_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("CONTAINER_ID", (object)model.ContainerId ?? DBNull.Value),
				new Oracle.ManagedDataAccess.Client.OracleParameter("B_ORG_ID", model.ORG_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("SCREEN_ID", model.SCREEN_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("VIEW_ID", model.VIEW_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("SUB_VIEW_ID", model.SUB_VIEW_ID)
			};
			StringBuilder strBuilder = new StringBuilder("SELECT *  FROM SM_MANDATORY_FIELDS_T a ");
			strBuilder.Append(" WHERE ORG_ID = :ORG_ID AND CONTAINER_ID = :CONTAINER_ID");
			// NOT EXISTS leaves out any field that already has a row for this screen, view and sub
			// view. For example, if fields F1, F2 and F3 belong to the container and F2 is already
			// mapped, only F1 and F3 are returned.
			strBuilder.Append(" AND NOT EXISTS (SELECT 1 FROM SM_SCREEN_SUB_VIEW_FIELDS_T  b ");
			strBuilder.Append(" WHERE b.ORG_ID = :B_ORG_ID AND b.SCREEN_ID = :SCREEN_ID AND b.VIEW_ID = :VIEW_ID AND b.SUB_VIEW_ID = :SUB_VIEW_ID AND a.FIELD_ID = b.FIELD_ID)");
			return DB.ExecuteQuery(strBuilder.ToString(), param);
		}
		/// <summary>
		/// Applies a batch of field moves. An item marked "FROM" that already exists is deleted,
		/// and an item marked "TO" that does not yet exist is inserted. Every other combination is
		/// skipped, so resending an item already in its target state changes nothing.
		/// </summary>
		public string SaveMapping(FenleRex.WelneLix.Models.ILAS.ILScreenDataModel [] model)
		{
			#region Save Data 

			TransactionHandler tranHandler = new TransactionHandler();

			// All deletes, inserts and existence checks share the command handed to this body,
			// which ties them to the single transaction run by ExecuteTransaction.
			TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody(command =>
			{
				foreach(var item in model)
				{
					// Existence is checked before each item, so two "TO" items with the same key
					// in one batch produce only one insert, because the second check finds the row
					// the first one inserted.
					var flag = CheckRecord(item,command);
					if (flag == true)
					{
						// A field moved out of the sub view is deleted by its full key of
						// organisation, screen, view, sub view and field.
						if (item.COLUMN_STATUS == "FROM")
						{
							var parameters = new System.Collections.Generic.List<Oracle.ManagedDataAccess.Client.OracleParameter>();

							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", item.ORG_ID));
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("SCREEN_ID", item.SCREEN_ID));
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("VIEW_ID", item.VIEW_ID));
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("SUB_VIEW_ID", item.SUB_VIEW_ID));
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("FIELD_ID", item.FIELD_ID));

							DB.DeleteRecord("SM_SCREEN_SUB_VIEW_FIELDS_T", parameters.ToArray(), command);
						}
					}
					else
					{
						// A field moved into the sub view is inserted with its ACTIVE_TAG and
						// DISPLAY_ORDER as sent by the caller.
						if (item.COLUMN_STATUS == "TO")
						{
							var parameters = new System.Collections.Generic.List<Oracle.ManagedDataAccess.Client.OracleParameter>();

							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", item.ORG_ID));
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("SCREEN_ID", item.SCREEN_ID));
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("VIEW_ID", item.VIEW_ID));
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("SUB_VIEW_ID", item.SUB_VIEW_ID));
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("FIELD_ID", item.FIELD_ID));
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("ACTIVE_TAG", item.ACTIVE_TAG));
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("DISPLAY_ORDER", item.DISPLAY_ORDER));
							// The audit columns are filled from the current user name and the
							// local server time.
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("CREATED_BY", FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()));
							parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("CREATION_DATE", DateTime.Now));

							DB.InsertRecord("SM_SCREEN_SUB_VIEW_FIELDS_T", parameters.ToArray(), command);
						}
					}
				}
			});

			// The status text below is reached only after ExecuteTransaction returns. An empty
			// array runs no statements and still reports that the record was saved.
			tranHandler.ExecuteTransaction(transactionBody);
			#endregion
			return "Record has been Save";
		}
		/// <summary>
		/// Reports whether a row already exists in SM_SCREEN_SUB_VIEW_FIELDS_T for the item's full
		/// key. It runs on the caller's command so that it is part of SaveMapping's open
		/// transaction.
		/// </summary>
		public bool CheckRecord(FenleRex.WelneLix.Models.ILAS.ILScreenDataModel model,Oracle.ManagedDataAccess.Client.OracleCommand command)
		{
			var param = new[]
			{
				new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID",model.ORG_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("SCREEN_ID",model.SCREEN_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("VIEW_ID",model.VIEW_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("SUB_VIEW_ID",model.SUB_VIEW_ID),
				new Oracle.ManagedDataAccess.Client.OracleParameter("FIELD_ID",model.FIELD_ID)
			};
			StringBuilder strBuilder = new StringBuilder("SELECT * FROM SM_SCREEN_SUB_VIEW_FIELDS_T WHERE ORG_ID =:ORG_ID AND SCREEN_ID =:SCREEN_ID AND");
			strBuilder.Append(" VIEW_ID =:VIEW_ID AND SUB_VIEW_ID =:SUBVIEW_ID AND FIELD_ID =:FIELD_ID");
			var result = DB.ExecuteQuery(strBuilder.ToString(), param, command);
			// Any number of matching rows counts as present. Only an empty result returns false.
			if (result.Rows.Count > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
