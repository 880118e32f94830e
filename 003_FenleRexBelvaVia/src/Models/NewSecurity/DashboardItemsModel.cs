/*
 * Holds two pending-approval counts and a DataTable of user attendance for a dashboard.
 */
using System.Data;

namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class DashboardItemsModel
    {
        public int PendingApprovalsShariahTagging { get; set; }
        public int PendingApprovalsCOAMapping { get; set; }
        public DataTable UserAttendance { get; set; }
    }
}
