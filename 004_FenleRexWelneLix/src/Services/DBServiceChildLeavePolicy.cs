/*
 * Keeps leave policies in HCM.LEAVE_POLICY chained by date for each org. Before a new policy is
 * saved, the policy with the highest LEAVE_POLICY_ID for the org gets its DATE_TO set to the day
 * before the new DATE_FROM. After a delete, the policy that is then the highest gets its DATE_TO
 * cleared, which leaves it open-ended.
 */
using System;
using System.Linq;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildLeavePolicy : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string LEAVE_POLICY_ID = GetColumnValue(record, "LEAVE_POLICY_ID");
            string strDateTo = GetColumnValue(record, "DATE_TO");
            string strDateFrom = GetColumnValue(record, "DATE_FROM");
            // DATE_FROM is read as dd/MM/yyyy.
            DateTime date = ConversionExtensions.ToDateTime(strDateFrom, "dd/MM/yyyy").Value;
            // AddDays handles month and year boundaries, so a policy starting on the first of a
            // month closes the previous one on the last day of the prior month.
            date = date.AddDays(-1);
            // This runs in BeforeSave, so MAX(LEAVE_POLICY_ID) still finds the previous latest
            // policy and not the row being saved.
            string q = " update HCM.LEAVE_POLICY set DATE_TO=" + DBSyntax.GetStringAsDate(date.ToString("dd/MM/yyyy").ToLower(), "dd/mm/yyyy")
                + " where org_id= :ORG_ID and LEAVE_POLICY_ID=(select max(LEAVE_POLICY_ID) from HCM.LEAVE_POLICY where org_id=:ORG_ID2 )" ;
            // ORG_ID is bound twice under two names, one for the outer filter and one for the
            // subquery.
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("ORG_ID", ORG_ID),
                                                              new OracleParameter("ORG_ID2", ORG_ID) };
           DB.ExecuteDML(q, param, command);

        }

        /// <summary>
        /// The deleted row is already gone at this point, so MAX finds the policy before it and
        /// clears that policy's DATE_TO.
        /// </summary>
        public override void AfterDelete(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string q = " select max(LEAVE_POLICY_ID) from HCM.LEAVE_POLICY  where ORG_ID=:ORG_ID";
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("ORG_ID", ORG_ID) };
            DataTable Dt = DB.ExecuteQuery(q, param, command);
            // MAX always returns one row. When the org has no policies left, the value is NULL,
            // the literal becomes '', and Oracle treats '' as NULL, so no row is updated.
            if (Dt.Rows.Count > 0)
            {
                q = " update HCM.LEAVE_POLICY set DATE_TO=null where LEAVE_POLICY_ID='" + Dt.Rows[0][0].ToString() + "'  and ORG_ID=:ORG_ID";
                param = new OracleParameter[] { new OracleParameter("ORG_ID", ORG_ID) };
                DB.ExecuteDML(q, param, command);
            }

        }
    }
}
