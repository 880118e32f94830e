/*
 * Returns an organization's holidays ordered by date, giving each date both in the shared
 * DD_MM_YYYY format and as yyyy-mm-dd alongside all HOLIDAY_T columns.
 */
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.AttendanceSetup;

namespace FenleRex.WelneLix.Services.AttendanceSetup
{
	public class HolidayService
	{
		#region HolidayService

		public DataTable GridData(HolidayModel model)
		{
			string strQuery = "select b.HOLIDAY_NAME as HolidayName,to_char(b.HOLD_DATE,'" + DateFormats.DD_MM_YYYY + "') as HOLD_DATE,to_char(b.HOLD_DATE,'yyyy-mm-dd') as HOLDLIDAY_DATE, b.* from HOLIDAY_T b where b.ORG_ID='" + EscapeSql( model.ORG_ID ) + "' order by b.HOLD_DATE ";
			return DB.ExecuteQuery( strQuery );
		}

		private static string EscapeSql(object value)
		{
			return value == null ? string.Empty : value.ToString().Replace( "'", "''" );
		}

		#endregion

	}
}
