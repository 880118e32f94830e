/*
 * Reads position setup data for one organization. GetData lists its positions with the count of
 * places still free, and GetMappedLocation looks up the location mapped to an organization unit.
 */
using FenleRex.DordaTia.Utils;
using System.Data;

namespace FenleRex.WelneLix.Services.HCM
{
    public class PositionSetupService
    {
        /// <summary>
        /// RemainingCount is PositionCount minus the employees whose assignment to the position has
        /// no end or ends at or after the current database time, and it never goes below zero.
        /// Employees with status '2' are left out, and a null status is replaced by a value other
        /// than '2', so those employees count. A position with no holders keeps its full count.
        /// Examples: 5 places and 3 holders give 2, while 5 places and 7 holders give 0. The three
        /// dates come back as dd/mm/yyyy text.
        /// </summary>
        public DataTable GetData(string ORG_ID)
        {
            string orgId = "'" + (ORG_ID ?? "").Replace("'", "''") + "'";
            string query = "WITH ActivePositionsCount\r\n                             AS (  SELECT b.POSITIONID, COUNT (*) PositionIDCount\r\n                                     FROM    EMPLOYEE e\r\n                                          LEFT OUTER JOIN\r\n                                             ASSIGNMENTS b\r\n                                          ON (b.ORG_ID = e.ORG_ID AND b.EMPLOYEEID = e.EMPLOYEEID  and (b.DATETO>=" + DBSyntax.GetSysdateSyntax() + " OR B.DATETO IS NULL))\r\n                                    WHERE b.ORG_ID = " + orgId + " AND " + DBSyntax.NVL + "(e.EMPLOYEESTATUS,'6065') != '2'\r\n                                 GROUP BY b.POSITIONID)\r\n                            select \r\n                            a.PositionID,a.ORG_ID, a.PositionName, a.PositionCount\r\n                            ,case when (a.PositionCount - nvl(s.PositionIDCount,0))<0 then 0 else (a.PositionCount - nvl(s.PositionIDCount,0)) end RemainingCount, \r\n";
            query += "a.Enforced, a.GradeRange\r\n                            ,a.PositionType, a.Permanent, a.OrganizationID, a.JobID, a.LocationID, a.Status\r\n                            ,a.HOD, a.ExcludeNoticePeriod ";
            query = query + "," + DBSyntax.GetDateAsString("a.StartDate", "dd/mm/yyyy") + " StartDate";
            query = query + "," + DBSyntax.GetDateAsString("a.FromDate", "dd/mm/yyyy") + " FromDate";
            query = query + "," + DBSyntax.GetDateAsString("a.ToDate", "dd/mm/yyyy") + " ToDate";
            query = query + " from Position a\r\n                       LEFT OUTER JOIN\r\n                          ActivePositionsCount s\r\n                       ON (s.POSITIONID = a.POSITIONID) where a.ORG_ID = " + orgId;
            return DB.ExecuteQuery(query);
        }

        public DataTable GetMappedLocation(string ORG_ID,string ORGANIZATION_ID)
        {
            // Returns the locationid rows for the given org and organization ids, compared as
            // quoted text; an unknown pair gives an empty table.
            string query = "select locationid from ORGANIZATIONS where org_id='" + (ORG_ID ?? "").Replace("'", "''") + "' and organizationid='" + (ORGANIZATION_ID ?? "").Replace("'", "''") + "'";
            return DB.ExecuteQuery(query);
        }
    }
}
