/*
 * Returns one org's day-end process log rows ordered by SERIAL_NO, with PROCESS_DATE and
 * DAYEND_DATE turned into DD_MON_YYYY_DASH text. When a date filter is selected, it keeps only
 * rows whose process day falls inside the range.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class DayEndProcessLogService
    {
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            StringBuilder stQuery = new StringBuilder("select ORG_ID,DOC_REFERENCE_KEY,SERIAL_NO, to_char(PROCESS_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') PROCESS_DATE, PROCESS_STATUS, PROCESS_MESSAGE,CREATED_BY,CREATION_DATE,to_char(DAYEND_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') DAYEND_DATE ");
            // OrgId is appended without quotes, so Oracle compares it as a number.
            stQuery.Append(" from IL_DAY_END_PROCESS_T where ORG_ID=").Append(model.OrgId);
            if (model.IsVoucherDateSelected)
            {
                // trunc removes the time, so both ends cover whole days; for example, FromDate and
                // ToDate both on one day return every run on that day. Both strings must follow
                // DD_MM_YYYY.
                stQuery.Append(" AND trunc(PROCESS_DATE) between  TO_DATE('").Append((Convert.ToString(model.FromDate) ?? string.Empty).Replace("'", "''")).Append("', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('").Append((Convert.ToString(model.ToDate) ?? string.Empty).Replace("'", "''")).Append("', '" + DateFormats.DD_MM_YYYY + "')  ");
            }
            stQuery.Append(" order by SERIAL_NO");
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(stQuery.ToString());
        }
    }
}
