/*
 * Reads announcement data for HR screens. Each method builds Oracle-style SQL text, runs it
 * through DB.ExecuteQuery and returns the resulting DataTable. String arguments placed inside
 * quoted literals go through Escape first. The one identifier spliced in unquoted, the column name
 * in CheckExists, must pass IsColumnName. GetDataForAnnouncementTile drives the rest: it takes one
 * assignment row, runs CheckExists once per assignment attribute, then merges those tables and
 * strips duplicate rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using static FenleRex.DordaTia.Utils.DBSyntax;

namespace FenleRex.WelneLix.Services.HCM
{
    public class AnnouncementAndMappingService
    {
        /// <summary>
        /// The left outer join keeps announcements that have no mapping row, with GRADES and
        /// POSITIONS null. An announcement with several mapping rows appears once per mapping.
        /// </summary>
        public System.Data.DataTable GetAnnouncement(string ORG_ID, string APPLICATION_ID)
        {
            var sql = new StringBuilder("select a.ANNOUNCEMENT_ID CODE,a.ANNOUNCEMENT_NAME,b.GRADES ,b.POSITIONS from  ANNOUNCEMENT_T a");
            sql.Append(" left outer join ANNOUNCEMENT_MAPPING_T b on (a.org_id=b.org_id and a.ANNOUNCEMENT_ID=b.ANNOUNCEMENT_ID)");
            sql.Append(" where a.ORG_ID='").Append(Escape(ORG_ID)).Append("' and a.APPLICATION_ID='").Append(Escape(APPLICATION_ID)).Append("' ");
            var result = DB.ExecuteQuery(sql.ToString());
            return result;
        }
        public System.Data.DataTable GetDataForEventTile(string OrgId, string EmployeeID)
        {
            var sql = new StringBuilder("select ORG_ID,APPLICATION_ID,EVENT_ID,EMPLOYEE_ID,EVENT_NAME,DESCRIPTION ");
            // DATE_FROM and DATE_TO come back twice: as text in the DateFormats.DD_MM_YYYY pattern
            // under their own names, and as raw dates under the _E names.
            sql.Append(" ,to_char(DATE_FROM,'").Append(DateFormats.DD_MM_YYYY).Append("') DATE_FROM ");
            sql.Append(" ,to_char(DATE_TO,'").Append(DateFormats.DD_MM_YYYY).Append("') DATE_TO ");
            sql.Append(" ,DATE_FROM as DATE_FROM_E,DATE_TO AS DATE_TO_E");
            sql.Append(" from HCM.MY_EVENTS_T ");
            sql.Append("WHERE");
            sql.Append(" ORG_ID='").Append(Escape(OrgId)).Append("' and EMPLOYEE_ID='").Append(Escape(EmployeeID)).Append("'");

            return DB.ExecuteQuery(sql.ToString());
        }

        /// <summary>
        /// The announcement table is left-joined, but the WHERE test on a.APPLICATION_ID drops
        /// mapping rows with no matching announcement, because that column is then null and the
        /// equality fails.
        /// </summary>
        public System.Data.DataTable GetAnnouncementMappingData(string OrgId, string AppId)
        {
            var sql = new StringBuilder("select a.ANNOUNCEMENT_NAME,a.DESCRIPTION,b.* ");
            sql.Append(" from ANNOUNCEMENT_MAPPING_T b  ");
            sql.Append(" left outer join  ANNOUNCEMENT_T a on(a.ANNOUNCEMENT_ID = b.ANNOUNCEMENT_ID AND a.ORG_ID = b.ORG_ID)");
            sql.Append(" WHERE ");
            sql.Append(" b.ORG_ID='").Append(Escape(OrgId)).Append("' and a.APPLICATION_ID='").Append(Escape(AppId)).Append("'");

            return DB.ExecuteQuery(sql.ToString());
        }
        public System.Data.DataTable GetDataForAnnouncementTile(string ORG_ID, string appId, string EmployeeID)
        {

            var sql = new StringBuilder("select b.*,a.PROFILE_PIC ");
            sql.Append(" from Assignments b  ");
            sql.Append(" left outer join  Employee a on(a.EmployeeID = b.EmployeeID AND a.ORG_ID = b.ORG_ID)");
            sql.Append(" WHERE ");
            // With no EmployeeID the filter covers every assignment in the organisation, but only
            // the first returned row is used below.
            if(!string.IsNullOrEmpty(EmployeeID))
            {
                sql.Append(" b.EmployeeID='").Append(Escape(EmployeeID)).Append("' and b.ORG_ID='").Append(Escape(ORG_ID)).Append("'");
            }
            else
            {
                sql.Append("  b.ORG_ID='").Append(Escape(ORG_ID)).Append("'");
            }

            var result = DB.ExecuteQuery(sql.ToString());
            var result1 = new System.Data.DataTable();
            var result2 = new System.Data.DataTable();
            var result3 = new System.Data.DataTable();
            var result4 = new System.Data.DataTable();
            var result5 = new System.Data.DataTable();
            // With no assignment row, result1 stays an empty table with no columns, and
            // RemoveDuplicatesRecords returns it unchanged.
            if(result.Rows.Count > 0)
            {
                var row = result.Rows[0];
                var ElementName = "";
                var PID = "";
                // Each pass pairs one mapping column with the matching assignment field; for
                // example, i = 2 checks POSITIONS against the row's POSITIONID. All five results
                // have the ANNOUNCEMENT_T shape (b.*), so they can be merged.
                for (int i=0;i < 5;i++)
                {
                    if(i ==0)
                    {
                        ElementName = "LOCATIONS";
                        PID = row["LOCATIONID"].ToString();
                        result1 = CheckExists(ElementName, PID,  ORG_ID,  appId);
                    }
                    else if (i == 1)
                    {
                        ElementName = "ORGANIZATIONS";
                        PID = row["ORGANIZATIONID"].ToString();
                        result2 = CheckExists(ElementName, PID, ORG_ID,  appId);
                    }
                    else if (i == 2)
                    {
                        ElementName = "POSITIONS";
                        PID = row["POSITIONID"].ToString();
                        result3 = CheckExists(ElementName, PID, ORG_ID,  appId);
                    }
                    else if (i == 3)
                    {
                        ElementName = "GRADES";
                        PID = row["GRADEID"].ToString();
                        result4 = CheckExists(ElementName, PID, ORG_ID, appId);
                    }
                    else if (i == 4)
                    {
                        ElementName = "PAYROLLIDS";
                        PID = row["PAYROLLCALANDERID"].ToString();
                        result5 = CheckExists(ElementName, PID, ORG_ID, appId);
                    }
                }
                // Merge appends the other tables' rows. An announcement matched through two
                // attributes, say location and grade, is present twice until the duplicate pass.
                result1.Merge(result2);
                result1.Merge(result3);
                result1.Merge(result4);
                result1.Merge(result5);
            }
            return RemoveDuplicatesRecords(result1);
        }

        /// <summary>
        /// DataRowComparer.Default compares every column value, so only rows equal in all columns
        /// collapse to one. The row-count check avoids CopyToDataTable, which throws on an empty
        /// sequence.
        /// </summary>
        private System.Data.DataTable RemoveDuplicatesRecords(System.Data.DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                IEnumerable<System.Data.DataRow> query = dt.AsEnumerable().Distinct(System.Data.DataRowComparer.Default);
                System.Data.DataTable dtUnique = query.CopyToDataTable();
                return dtUnique;
            }
            else
                return dt;
        }

        /// <summary>
        /// Returns the announcements active today whose mapping lists pid in the column named by
        /// ElementName, for one organisation and application.
        /// </summary>
        public System.Data.DataTable CheckExists(string ElementName, string pid, string OrgId, string appId)
        {
            System.Globalization.CultureInfo ic = new System.Globalization.CultureInfo("en-US");
            var sql = new StringBuilder("SELECT b.*   ");
            sql.Append(" FROM ANNOUNCEMENT_MAPPING_T a  ");
            sql.Append(" INNER JOIN ANNOUNCEMENT_T b ON  A.APPLICATION_ID=B.APPLICATION_ID AND  a.org_id=b.ORG_ID  ");
            sql.Append(" AND a.ANNOUNCEMENT_ID =b.ANNOUNCEMENT_ID   ");
            // ElementName goes into the SQL as a bare identifier rather than a literal, so it
            // cannot be escaped. A name that fails IsColumnName throws before any query runs.
            if (!IsColumnName(ElementName))
            {
                throw new ArgumentException("Invalid element name.", nameof(ElementName));
            }
            // The column holds a comma-separated id list, and wrapping both sides in commas
            // matches whole entries only: '5,20' becomes ',5,20,', which contains ',20,' for pid
            // 20 but not ',2,' for pid 2.
            sql.Append(" WHERE INSTR(',' || ").Append(ElementName).Append(" || ',', ',' || '").Append(Escape(pid)).Append("' || ',') > 0  ");
            // BETWEEN is inclusive, so an announcement is active on both its DATE_FROM and DATE_TO
            // days.
            sql.Append(" AND TO_date(CURRENT_DATE) BETWEEN to_date(b.DATE_FROM) AND to_date(b.DATE_TO) ");
            sql.Append(" AND a.ORG_ID='").Append(Escape(OrgId)).Append("'  ");
            sql.Append(" and a.Application_id='").Append(Escape(appId)).Append("'");

            var result = DB.ExecuteQuery(sql.ToString());
            return result;
        }

        /// <summary>
        /// Doubling each single quote keeps the value inside its SQL literal, so a'b becomes a''b.
        /// Null gives null, which StringBuilder.Append adds as nothing, leaving an empty literal.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Requires a leading letter, then only ASCII letters, digits, _, $, # or '.'. PAYROLLIDS
        /// passes; 1X, or any name with a space or a quote, fails. The c &lt; 128 test rejects
        /// non-ASCII letters that char.IsLetterOrDigit would accept.
        /// </summary>
        private static bool IsColumnName(string value)
        {
            return !string.IsNullOrEmpty(value)
                && char.IsLetter(value[0])
                && value.All(c => (c < 128 && char.IsLetterOrDigit(c)) || c == '_' || c == '$' || c == '#' || c == '.');
        }
    }
}
