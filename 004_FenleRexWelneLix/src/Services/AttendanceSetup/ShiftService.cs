/*
 * Returns every ATT_SHIFT_T column for the organization's shifts, with single quotes in ORG_ID
 * doubled before it enters the query text.
 */
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.AttendanceSetup;

namespace FenleRex.WelneLix.Services.AttendanceSetup
{
	public class ShiftService
	{
		#region ShiftService

		public DataTable GetShifts(ShiftModel model)
		{
			string strQuery = "select * from ATT_SHIFT_T b where b.ORG_ID='" + EscapeSql( model.ORG_ID ) + "'";
			return DB.ExecuteQuery( strQuery );
		}

		private static string EscapeSql(object value)
		{
			return value == null ? string.Empty : value.ToString().Replace( "'", "''" );
		}

		#endregion

	}
}
