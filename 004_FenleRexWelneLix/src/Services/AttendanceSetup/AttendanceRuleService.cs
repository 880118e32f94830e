/*
 * Reads an organization's attendance rules and labels each rule's WEEK_START_DAY with the
 * DESCRIPTION of the matching entry from its parameter setup named Week.
 */
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.AttendanceSetup;

namespace FenleRex.WelneLix.Services.AttendanceSetup
{
	public class AttendanceRuleService
	{
		#region AttendanceRuleService

		/// <summary>
		/// The filter on tb.SETUP_NAME sits in the WHERE clause, so rules whose organization has no
		/// Week setup header are dropped even though the joins are left joins.
		/// </summary>
		public DataTable GridData(AttendanceRuleModel model)
		{
			string strQuery = "select tc.DESCRIPTION AS WEEKEND_DESC,at.* from ATT_RULES_T at ";
			strQuery += "left join GEN_PARAM_SETUPHD_T tb on at.ORG_ID=tb.ORG_ID ";
			strQuery += "left join GEN_PARAM_SETUP_DTL_T tc ON at.WEEK_START_DAY = tc.ABBREVIATION ";
			strQuery += "and tb.ORG_ID=tc.ORG_ID and tb.APPLICATION_ID=tc.APPLICATION_ID and tb.SETUP_ID=tc.SETUP_ID ";
			strQuery += "where at.ORG_ID='" + EscapeSql( model.ORG_ID ) + "' and tb.SETUP_NAME='Week' ";
			return DB.ExecuteQuery( strQuery );
		}

		private static string EscapeSql(object value)
		{
			return value == null ? string.Empty : value.ToString().Replace( "'", "''" );
		}

		#endregion

	}
}
