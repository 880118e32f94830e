/*
 * Stops a payment method from being added for an employee once a row with METHOD_TYPE B exists for
 * that organisation and employee. The count runs as a bound query on the caller's connection and
 * transaction before the insert.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Newtonsoft.Json;
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPaymentMethod : DBService
	{
		public override void BeforeSave(SaveDataModel record, OracleCommand command)
		{
			if (ExistRecord(record, command)) throw new CustomException("One payment method is already set.");
		}

		public bool ExistRecord(SaveDataModel record, OracleCommand command)
		{
			string OrgId = GetColumnValue(record, "ORG_ID");
			string Employeeid = GetColumnValue(record, "EmployeeID");
			// Only METHOD_TYPE B rows are counted, whatever type the new record carries, so any
			// existing B row blocks every further save.
			string sql = "select count(*) from emp_payment_method_t WHERE ORG_ID=:p0 and EMPLOYEEID=:p1 and METHOD_TYPE='B'";
			DataTable dt = ExecuteBoundQuery(command, sql, OrgId, Employeeid);
			// count(*) always returns exactly one row, so Rows[0] is present even when nothing
			// matches.
			if (Convert.ToInt32(dt.Rows[0][0].ToString()) >= 1)
			{
				return true;
			}
			else
				return false;
		}

		private static DataTable ExecuteBoundQuery(OracleCommand command, string sql, params string[] values)
		{
			using (OracleCommand query = new OracleCommand(sql, command.Connection))
			{
				query.Transaction = command.Transaction;
				for (int i = 0; i < values.Length; i++)
					query.Parameters.Add(new OracleParameter("p" + i, (object)values[i] ?? DBNull.Value));
				DataTable table = new DataTable();
				using (OracleDataAdapter adapter = new OracleDataAdapter(query))
					adapter.Fill(table);
				return table;
			}
		}
	}
}
