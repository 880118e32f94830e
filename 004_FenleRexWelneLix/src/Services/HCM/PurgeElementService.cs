/*
 * Deletes every ElementEntriesDetail row that matches the given organization, element, payroll
 * calendar and pay period, comparing each value as a quote-escaped string literal, and returns
 * nothing.
 */
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.HCM
{
    public class PurgeElementService
    {
        public void PurgeElement(string ORG_ID, string ElementId, string PayRollCalanderID, string PayPeriodsDatesID)
        {
            string query = "delete from ElementEntriesDetail where ORG_ID='" + (ORG_ID ?? "").Replace("'", "''") + "' AND ELEMENTID='" + (ElementId ?? "").Replace("'", "''") + "' AND PAYROLLCALANDERID='" + (PayRollCalanderID ?? "").Replace("'", "''") + "' AND PAYPERIODSDATESID='" + (PayPeriodsDatesID ?? "").Replace("'", "''") + "'";
            DB.ExecuteDML(query);
        }
    }
}
