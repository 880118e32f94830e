/*
 * Before a partner approval setup row is saved, closes off the earlier row for the same
 * organisation, partner and score range. It hands EffectiveDateService a where clause built from
 * those four columns, the SERIAL_NO key and PARTNER_APPROVAL_SETUP_T, and passes the same command
 * along.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Setups;
using System.Text;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPartnerApprovalSetup : DBService
	{
		public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
			EffectiveDateService effectiveDateService = new EffectiveDateService();
			// Each value goes through EscapeLiteral, so a value such as a'b becomes a''b inside
			// its quoted literal.
			string whereClause = new StringBuilder(" where ORG_ID='").Append(EscapeLiteral(GetColumnValue(record, "ORG_ID"))).Append("' and PARTNER_ID='").Append(EscapeLiteral(GetColumnValue(record, "PARTNER_ID"))).Append("' and SCORE_FROM ='").Append(EscapeLiteral(GetColumnValue(record, "SCORE_FROM"))).Append("' and SCORE_TO ='").Append(EscapeLiteral(GetColumnValue(record, "SCORE_TO"))).Append("' ").ToString();
			string id = "SERIAL_NO";
			string tablename = "PARTNER_APPROVAL_SETUP_T";
			effectiveDateService.UpdateEndDateonPreviousRecord(whereClause, id, tablename, record, command);
		}

		private static string EscapeLiteral(object value)
		{
			return System.Convert.ToString(value)?.Replace("'", "''");
		}
	}
}
