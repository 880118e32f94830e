/*
 * Enforces that at most one branch per partner carries DEFAULT_TAG Y, running the same check
 * before insert and before update. The check counts the partner's other branches already marked
 * default, using a parameterized query on the caller's connection and transaction.
 */
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
	public class DBServiceChildPartnerBranch : DBService
	{
		public override void BeforeSave(SaveDataModel record, OracleCommand command)
		{
			CheckPartnerBranchDefaultTag(record, command);
		}

		public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
			CheckPartnerBranchDefaultTag(record, command);
		}

		public void CheckPartnerBranchDefaultTag(SaveDataModel record, OracleCommand command)
		{
			// only one branch of a partner may be marked as default
			string orgId = GetColumnValue(record, "ORG_ID");
			string partnerId = GetColumnValue(record, "PARTNER_ID");
			string branchId = GetColumnValue(record, "PARTNER_BRANCH_ID");
			string defaultTag = GetColumnValue(record, "DEFAULT_TAG");
			// Only a row being set to Y is checked; a tag of N or an empty tag passes without any
			// query.
			if (defaultTag == "Y")
			{
				var sbD = new System.Text.StringBuilder("select count(*) from AM_PARTNER_BRANCHES_T where ORG_ID=:p0 and PARTNER_ID=:p1");
				// PARTNER_BRANCH_ID<>:p2 leaves the row itself out of the count, so re-saving the
				// branch that is already the default does not count against it.
				sbD.Append(" and DEFAULT_TAG='Y' AND PARTNER_BRANCH_ID<>:p2");
				DataTable dtF = ExecuteBoundQuery(command, sbD.ToString(), orgId, partnerId, branchId);
				if (dtF.Rows.Count > 0)
					if (dtF.Rows[0][0].ToString().ToInt32() > 0)
						throw new CustomException("Only one branch can set as 'Default'.");
			}
		}

		private static DataTable ExecuteBoundQuery(OracleCommand command, string sql, params string[] values)
		{
			using (OracleCommand query = new OracleCommand(sql, command.Connection))
			{
				// Joining the caller's transaction lets the count see uncommitted rows written
				// earlier on that transaction.
				query.Transaction = command.Transaction;
				for (int i = 0; i < values.Length; i++)
					query.Parameters.Add(new OracleParameter("p" + i, (object)values[i] ?? System.DBNull.Value));
				DataTable table = new DataTable();
				using (OracleDataAdapter adapter = new OracleDataAdapter(query))
					adapter.Fill(table);
				return table;
			}
		}
	}
}
