/*
 * Serves the HR attendance screens. It reads daily attendance rows joined with exception names,
 * shift times, employee names and department, lists an organization's exceptions, and writes an
 * exception code and remarks back onto one attendance day. Model values pass through EscapeSql,
 * which doubles single quotes, before they are placed into SQL text run through DB. Dates are
 * printed and matched as text in the DD_MM_YYYY format, so date filters must use that same format.
 */
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AttendanceSetup;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.AttendanceSetup
{
	public class HRViewService
	{
		#region HRViewService

		/// <summary>
		/// Returns every attendance row of the organization, labelling each employee as number,
		/// dash, then first, middle and last names. The left joins keep rows whose exception, shift
		/// or employee is missing.
		/// </summary>
		public DataTable GridData(HRViewModel model)
		{
			string strQuery ="select sh.SHIFT_NAME as ShiftName , dc.EMPLOYEENUMBER || '- ' || dc.FirstName || ' ' || dc.MiddleName || ' ' || dc.LastName EMPLOYEE_FULLNAME, bc.EXCEPTION_NAME as ExceptionNameDesc, to_char(b.WEEK_DATE,'" + DateFormats.DD_MM_YYYY + "') as WEEK_DATE, b.* from HR_EMPLOYEE_ATTENDANCE_T b  ";
			strQuery += "left join Exception_T bc on bc.EXCP_ID=b.EXCEPTION_CODE ";
			strQuery += "left join ATT_SHIFT_T sh on sh.SHIFT_ID=b.SHIFT_ID ";
			strQuery += "left join Employee dc on dc.EMPLOYEEID=b.EMPLOYEE_ID ";
			strQuery += "WHERE b.ORG_ID='" + EscapeSql( model.ORG_ID ) + "' ";
			return DB.ExecuteQuery( strQuery );
		}

		/// <summary>
		/// Returns only EXCP_ID and EXCEPTION_NAME pairs. The attendance queries join
		/// EXCEPTION_CODE to EXCP_ID to show these names.
		/// </summary>
		public DataTable Exceptions(HRViewModel model)
		{
			string strQuery = "select b.EXCP_ID,b.EXCEPTION_NAME from Exception_T b ";
			strQuery += "WHERE b.ORG_ID='" + EscapeSql( model.ORG_ID ) + "' ";
			return DB.ExecuteQuery( strQuery );
		}
		/// <summary>
		/// The update is the body handed to TransactionHandler.ExecuteTransaction, which supplies
		/// the OracleCommand that DB.ExecuteDML runs on.
		/// </summary>
		public void UpdateException(HRViewModel model)
		{
			TransactionHandler obj = new TransactionHandler();
			TransactionHandler.TransactionBody trnBody = delegate (OracleCommand command)
			{
				string strKeyField = string.Empty;

				// Rows are matched by organization, EMP_ID and a WEEK_DATE whose DD_MM_YYYY text
				// equals model.WEEK_DATE, and DAY_COUNT is set to 1 on them. A date in any other
				// format matches nothing, and no row changes.
				string strQuery = "update HR_EMPLOYEE_ATTENDANCE_T set remarks='" + EscapeSql( model.REMARKS ) + "',EXCEPTION_CODE='" + EscapeSql( model.EXCEPTION_CODE ) + "' , DAY_COUNT=1 where org_id='" + EscapeSql( model.ORG_ID ) + "' and EMP_ID='" + EscapeSql( model.EMP_ID ) + "' and  to_char(WEEK_DATE,'" + DateFormats.DD_MM_YYYY + "') ='" + EscapeSql( model.WEEK_DATE ) + "' ";
				DB.ExecuteDML( strQuery, command );
			};

			obj.ExecuteTransaction( trnBody );
		}
		/// <summary>
		/// Lists attendance for the whole organization, ordered by date. TaskDate, EmployeeIdStr,
		/// TaskMonth and TaskYear each add a filter only when non-empty, so with all of them empty
		/// every attendance row of the organization is returned.
		/// </summary>
		public DataTable GetEmployeeAttendanceForHRView(CommonParamsDataModel model)
		{
			string strQuery = "select b.org_id,org.ORGANIZATIONNAME as DeptName,sh.SHIFT_NAME as ShiftName ,to_char(b.WEEK_DATE,'DL') as CustomDate, ";
			strQuery += " CASE WHEN dc.EMPLOYEENUMBER IS NOT NULL then dc.FirstName || ' ' || dc.MiddleName || ' ' || dc.LastName  end EMPLOYEE_FULLNAME, bc.EXCEPTION_NAME as ExceptionNameDesc, ";
			// Oracle treats SUBSTR position 0 like position 1, so a stored TIMEIN of 0830 becomes
			// 08:30. Both TIMEIN and TIMEOUT are formatted only when TIMEIN is present.
			strQuery += " to_char(b.WEEK_DATE, '" + DateFormats.DD_MM_YYYY + "') as WEEK_DATE,to_char(b.WEEK_DATE,'d')WEEK_DAY, CASE WHEN TIMEIN IS NOT NULL THEN SUBSTR(B.TIMEIN, 0, 2) || ':' || SUBSTR(B.TIMEIN, 3, 2) END TIMEIN, ";
			strQuery += " CASE WHEN TIMEIN IS NOT NULL THEN SUBSTR(B.TIMEOUT, 0, 2) || ':' || SUBSTR(B.TIMEOUT, 3, 2) END TIMEOUT, ";
			// LPAD pads shift hours and minutes to two digits, so on_duty_hr 8 and on_duty_mn 5
			// give 08:05.
			strQuery += " B.SHIFT_ID, CASE WHEN sh.on_duty_hr IS NOT NULL THEN LPAD(sh.on_duty_hr, 2, '0') || ':' || LPAD(sh.on_duty_mn, 2, '0') END SHIFT_ON_DUTY_TIME, ";
			strQuery += " CASE WHEN sh.off_duty_hr IS NOT NULL THEN LPAD(sh.off_duty_hr, 2, '0') || ':' || LPAD(sh.off_duty_mn, 2, '0') END SHIFT_OFF_DUTY_TIME, ";
			strQuery += " TOTAL_EMP_TIME, LATE_ARRIVAL_MINUTES, EARLY_DEPARTURE_MINUTES, ABSENT_FLAG, EXCEPTION_CODE, DAY_COUNT, EMPLOYEE_ID, REMARKS, b.emp_id ,b.OT_MINUTES " ;
			strQuery += " from HR_EMPLOYEE_ATTENDANCE_T b  left join Exception_T bc on bc.org_id = b.org_id AND  bc.EXCP_ID=b.EXCEPTION_CODE ";
			strQuery += " left join ATT_SHIFT_T sh on sh.org_id = b.org_id AND sh.SHIFT_ID=b.SHIFT_ID ";
			strQuery += " left join Employee dc on  dc.org_id = b.org_id AND dc.EMPLOYEEID=b.EMPLOYEE_ID ";
			strQuery += " LEFT JOIN ASSIGNMENTS asg ON asg.org_id = dc.org_id AND asg.EMPLOYEEID = dc.EMPLOYEEID ";
			strQuery += " LEFT JOIN ORGANIZATIONS org  ON org.org_id = asg.org_id AND org.organizationid = asg.organizationid  ";
			strQuery += "WHERE b.ORG_ID=" + model.OrgId.ToString() + " ";
			if (!string.IsNullOrEmpty(model.TaskDate))
			{
				strQuery += " and to_char(WEEK_DATE,'" + DateFormats.DD_MM_YYYY + "')='" + EscapeSql( model.TaskDate ) + "'";
			}
			if (!string.IsNullOrEmpty(model.EmployeeIdStr))
			{
				strQuery += " and EMPLOYEE_ID='" + EscapeSql( model.EmployeeIdStr ) + "' ";
			}
			if (!string.IsNullOrEmpty(model.TaskMonth))
			{
				// TaskMonth is compared with the month number that EXTRACT returns, so March needs
				// 3.
				strQuery += " AND extract(month from b.WEEK_DATE) ='" + EscapeSql( model.TaskMonth ) + "'  ";
			}
			if (!string.IsNullOrEmpty(model.TaskYear))
			{
				strQuery += " AND extract(year from b.WEEK_DATE) ='" + EscapeSql( model.TaskYear ) + "'  ";
			}
			strQuery += " order by b.WEEK_DATE" ;
			return DB.ExecuteQuery( strQuery );
		}

		/// <summary>
		/// Returns the same columns plus the day of month, limited to the logged-in user's own
		/// rows. The employee's OFFICIALEMAIL must match an sm_users_t email whose USERNAME equals
		/// LoggedUserId, and the WHERE on u drops rows with no such user.
		/// </summary>
		public DataTable GetEmployeeAttendance(CommonParamsDataModel model)
		{
			string strQuery = "select to_char(WEEK_DATE,'DD')DAY,to_char(WEEK_DATE,'D')AS WEEK_DAY,dc.OFFICIALEMAIL ,b.org_id,org.ORGANIZATIONNAME as DeptName,sh.SHIFT_NAME as ShiftName ,to_char(b.WEEK_DATE,'DL') as CustomDate,  ";
			strQuery += " CASE WHEN dc.EMPLOYEENUMBER IS NOT NULL then dc.FirstName || ' ' || dc.MiddleName || ' ' || dc.LastName  end EMPLOYEE_FULLNAME, bc.EXCEPTION_NAME as ExceptionNameDesc, ";
			strQuery += " to_char(b.WEEK_DATE, '" + DateFormats.DD_MM_YYYY + "') as WEEK_DATE, CASE WHEN TIMEIN IS NOT NULL THEN SUBSTR(B.TIMEIN, 0, 2) || ':' || SUBSTR(B.TIMEIN, 3, 2) END TIMEIN, ";
			strQuery += " CASE WHEN TIMEIN IS NOT NULL THEN SUBSTR(B.TIMEOUT, 0, 2) || ':' || SUBSTR(B.TIMEOUT, 3, 2) END TIMEOUT, B.SHIFT_ID, ";
			strQuery += " CASE WHEN sh.on_duty_hr IS NOT NULL THEN LPAD(sh.on_duty_hr, 2, '0') || ':' || LPAD(sh.on_duty_mn, 2, '0') END SHIFT_ON_DUTY_TIME, ";
			strQuery += " CASE WHEN sh.off_duty_hr IS NOT NULL THEN LPAD(sh.off_duty_hr, 2, '0') || ':' || LPAD(sh.off_duty_mn, 2, '0') END SHIFT_OFF_DUTY_TIME, TOTAL_EMP_TIME, LATE_ARRIVAL_MINUTES, ";
			strQuery += " EARLY_DEPARTURE_MINUTES, ABSENT_FLAG, EXCEPTION_CODE, DAY_COUNT, EMPLOYEE_ID, REMARKS, b.emp_id, OT_MINUTES ";
			strQuery += " from HR_EMPLOYEE_ATTENDANCE_T b  left join Exception_T bc on bc.org_id = b.org_id AND  bc.EXCP_ID=b.EXCEPTION_CODE ";
			strQuery += " left join ATT_SHIFT_T sh on sh.org_id = b.org_id AND sh.SHIFT_ID=b.SHIFT_ID ";
			strQuery += " left join Employee dc on  dc.org_id = b.org_id AND dc.EMPLOYEEID=b.EMPLOYEE_ID ";
			strQuery += " left join sm_users_t u on dc.OFFICIALEMAIL=u.email ";
			strQuery += " LEFT JOIN ASSIGNMENTS asg ON asg.org_id = dc.org_id AND asg.EMPLOYEEID = dc.EMPLOYEEID ";
			strQuery += " LEFT JOIN ORGANIZATIONS org  ON org.org_id = asg.org_id AND org.organizationid = asg.organizationid  ";
			strQuery += "WHERE b.ORG_ID=" + model.OrgId.ToString() + " and u.USERNAME='" + EscapeSql( model.LoggedUserId ) + "'  ";
			if (!string.IsNullOrEmpty(model.TaskDate))
			{
				strQuery += " and to_char(WEEK_DATE,'" + DateFormats.DD_MM_YYYY + "')='" + EscapeSql( model.TaskDate ) + "'";
			}
			if (!string.IsNullOrEmpty(model.TaskMonth))
			{
				strQuery += " AND extract(month from b.WEEK_DATE) ='" + EscapeSql( model.TaskMonth ) + "'";
			}
			if (!string.IsNullOrEmpty(model.TaskYear))
			{
				strQuery += " AND extract(year from b.WEEK_DATE) ='" + EscapeSql( model.TaskYear ) + "'  ";
			}
			strQuery += " order by b.WEEK_DATE ";
			return DB.ExecuteQuery( strQuery );
		}

		private static string EscapeSql(object value)
		{
			return value == null ? string.Empty : value.ToString().Replace( "'", "''" );
		}

		#endregion
	}
}
