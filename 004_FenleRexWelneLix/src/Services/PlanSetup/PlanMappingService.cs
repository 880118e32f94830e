/*
 * Builds SQL strings for plan and policy tables and runs them through the DB helpers. Publishing
 * marks a plan's mapping row as published and then rebuilds that plan's employee entries:
 * PublishPlan calls MapPlanToTheEmployees, which calls GetEmployees, which calls GetMappings, and
 * all of them use the one OracleCommand that the transaction hands in. GetDataForPolicyTile reads
 * an assignment row, collects the dated policy attachments whose mapping lists contain any of its
 * location, organization, position, grade or payroll calendar values, then drops repeated rows.
 * Values are embedded with Quote or QuoteList, except in GetMarkLeaveData, which binds a
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.PlanSetup
{
    public class PlanMappingService
    {
        public string PublishPlan(string ORG_ID, string PlanSetupId)
        {
            TransactionHandler objUpd = new TransactionHandler();
            // The update and the rebuild both run on the command passed to this delegate, so they
            // share whatever transaction ExecuteTransaction opens around it.
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {


                string sql1 = "update HR_EMPLOYEE_PLAN_MAPPING_T set publish_status='Y' WHERE ORG_ID=" + Quote(ORG_ID) + " AND PLAN_SETUP_ID=" + Quote(PlanSetupId);
                int i = DB.ExecuteDML(sql1, command);
                // This must follow the update: the rebuild reads the plan's mapping row through
                // GetMappings to decide which employees to insert.
                MapPlanToTheEmployees(ORG_ID, PlanSetupId, command);


            };
            objUpd.ExecuteTransaction(body);

            return "Plan published successfuly";
        }

        /// <summary>
        /// Wraps the value in single quotes and doubles any embedded quote, so O'Neil becomes
        /// 'O''Neil'; null becomes ''.
        /// </summary>
        private static string Quote(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Splits on commas, trims each item and quotes it, so "G1, G2" becomes 'G1','G2'.
        /// GetEmployees only passes lists it has already checked are non-empty.
        /// </summary>
        private static string QuoteList(string values)
        {
            return string.Join(",", values.Split(',').Select(v => Quote(v.Trim())));
        }
    
        public System.Data.DataTable  GetPlans(string o)
        {
            // Only plans with status 'O' are listed, aliased as CODE and DESCRIPTION.
            string sql = "select PLAN_SETUP_ID CODE,PLAN_NAME DESCRIPTION from  HR_PLAN_SETUP_T where ORG_ID=" + Quote(o)+" and PLAN_STATUS='O'";

            return DB.ExecuteQuery(sql);
        }
        public System.Data.DataTable GetPolicy(string o,string a)
        {
            string sql = "select POLICY_ATTACHMENT_ID CODE,POLICY_NAME from  POLICY_ATTACHMENT_T where ORG_ID=" + Quote(o) + " and APPLICATION_ID="+Quote(a)+" ";

            return DB.ExecuteQuery(sql);
        }
        public System.Data.DataTable GetLeavePolicy(string o, string a)
        {
            string sql = "select LEAVE_POLICY_ID CODE,POLICY_NAME from  HCM.LEAVE_POLICY where ORG_ID=" + Quote(o) + " and APPLICATION_ID=" + Quote(a) + " ";

            return DB.ExecuteQuery(sql);
        }

    
        /// <summary>
        /// The left join keeps policies with no mapping row, whose GRADES and POSITIONS are then
        /// null. A policy with several mapping rows appears once per row.
        /// </summary>
        public System.Data.DataTable GetPolicyMapping(string o, string a)
        {
            string sql = "select a.POLICY_ATTACHMENT_ID CODE,a.POLICY_NAME,b.GRADES ,b.POSITIONS from  POLICY_ATTACHMENT_T a";
            sql +=" left outer join POLICY_MAPPING_T b on (a.org_id=b.org_id and a.POLICY_ATTACHMENT_ID=b.POLICY_ATTACHMENT_ID)";
            sql = sql + " where a.ORG_ID=" + Quote(o) + " and a.APPLICATION_ID=" + Quote(a) + " ";

            return DB.ExecuteQuery(sql);
        }

        public System.Data.DataTable GetDataForPolicyTile(string o, string EmployeeID)
        {
            string sql = "select b.*,a.PROFILE_PIC " ;
            sql += " from Assignments b  ";
            sql += "left outer join  Employee a on(a.EmployeeID = b.EmployeeID AND a.ORG_ID = b.ORG_ID)";
            
            // The join text ends in a closing parenthesis, so WHERE needs no leading space. Each
            // branch below supplies the space that follows it.
            sql += "WHERE";
            // An empty EmployeeID filters by organization only, and the code below then uses just
            // the first row returned.
            if (EmployeeID!="")
            {
                sql = sql + " b.EmployeeID='" + (EmployeeID ?? "").Replace("'", "''") + "' and b.ORG_ID=" + Quote(o);
            }
            else
            {
                sql = sql + "  b.ORG_ID=" + Quote(o);
            }
            

            DataTable dt = DB.ExecuteQuery(sql);

            DataTable dt3  =new DataTable();
            DataTable dt0 = new DataTable();
            DataTable dt1 = new DataTable();
            DataTable dt2 = new DataTable();
            DataTable dt5=new DataTable();
            
            // With no assignment row, dt3 stays an empty table with no columns and is returned
            // unchanged.
            if (dt.Rows.Count>0)
            {
                DataRow dr = dt.Rows[0];
                string col = "";
                string colvalue = "";
                // Each pass checks one mapping list column against the matching assignment value.
                // For example, i = 2 looks up POSITIONID inside POSITIONS.
                for (var i = 0; i < 5 ; i++)
                {
                    if (i == 0)
                    {
                        col = "LOCATIONS";
                        colvalue = dr["LOCATIONID"].ToString();
                        dt3 = CheckExists(col, colvalue);
                    }
                    else if (i == 1)
                    {
                        col = "ORGANIZATIONS";
                        colvalue = dr["ORGANIZATIONID"].ToString();
                        dt0 = CheckExists(col, colvalue);
                    }
                    else if (i == 2)
                    {
                        col = "POSITIONS";
                        colvalue = dr["POSITIONID"].ToString();
                        dt1 = CheckExists(col, colvalue);
                    }
                    else if (i == 3 )
                    {
                        col = "GRADES";
                        colvalue = dr["GRADEID"].ToString();
                        dt2 = CheckExists(col, colvalue);
                    }
                    else if (i == 4)
                    {
                        col = "PAYROLLIDS";
                        colvalue = dr["PAYROLLCALANDERID"].ToString();
                        dt5 = CheckExists(col, colvalue);
                    }
                }

                // All five results are merged into dt3. A policy matched through two columns is
                // merged twice here and reduced to one row later.
                dt3.Merge(dt0);
                dt3.Merge(dt1);
                dt3.Merge(dt2);
                dt3.Merge(dt5);
            }

            return RemoveDuplicatesRecords(dt3);
        }


        /// <summary>
        /// DataRowComparer compares every column value. An empty table is returned as is because
        /// CopyToDataTable throws on an empty sequence.
        /// </summary>
        private DataTable RemoveDuplicatesRecords(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                //Remove Duplicate Records Using Distinct method.
                var UniqueRows = dt.AsEnumerable().Distinct(DataRowComparer.Default);

                //convert IEnumerable to DataTable.
                DataTable dt2 = UniqueRows.CopyToDataTable();


                return dt2;
            }
            return dt;
        }


        /// <summary>
        /// col is concatenated unquoted, so it must be a column name; callers pass fixed names.
        /// Wrapping both sides in commas matches whole items only: value 20 matches list "10,20"
        /// through ",20,", while value 2 does not. Only attachments whose date range covers today
        /// qualify, and a null DATE_TO counts as open-ended.
        /// </summary>
        public System.Data.DataTable CheckExists(string col ,string colvaue)
        {
            string sql = "SELECT b.*  FROM POLICY_MAPPING_T a INNER JOIN POLICY_ATTACHMENT_T b ON a.org_id=b.ORG_ID AND a.POLICY_ATTACHMENT_ID =b.POLICY_ATTACHMENT_ID  WHERE INSTR(',' || "+ col + " || ',', ',' || "+Quote(colvaue)+" || ',') > 0 AND TO_date(CURRENT_DATE) BETWEEN to_date(b.DATE_FROM) AND to_date(nvl(b.DATE_TO,CURRENT_DATE))";
           
            return DB.ExecuteQuery(sql);
        }

        /// <summary>
        /// Deleting first makes republishing replace the entries instead of adding to them.
        /// MAPPING_ID restarts at 1 on every call and is written as a quoted string.
        /// </summary>
        public void MapPlanToTheEmployees(string ORG_ID, string PLAN_SETUP_ID, OracleCommand command)
        {
            string DeleteQuery = "delete from HR_PLAN_MAPPING_ENTRIES_T where org_id=" + Quote(ORG_ID)+" and plan_setup_id="+Quote(PLAN_SETUP_ID);
                int r = DB.ExecuteDML(DeleteQuery, command);

            DataTable employees= GetEmployees(ORG_ID, PLAN_SETUP_ID, command);
            int counter = 1;
            foreach (DataRow dr in employees.Rows) {
                // dr[0] is the single employeeid column selected by GetEmployees. The creator is
                // the current user, and the timestamp comes from the database's sysdate syntax.
                string sql = "insert into HR_PLAN_MAPPING_ENTRIES_T(ORG_ID,PLAN_SETUP_ID,MAPPING_ID,EMPLOYEEID,CREATED_BY,CREATION_DATE) VALUES( " +
                Quote(ORG_ID)+","+Quote(PLAN_SETUP_ID)+",'"+(counter++).ToString()+"',"+Quote(dr[0].ToString())+","+Quote(UserGlobals.GetUserName())+","+DBSyntax.GetSysdateSyntax()+")";
                int i = DB.ExecuteDML(sql, command);
            }

        }

        /// <summary>
        /// Runs through the caller's command, so it reads within the same transaction as the
        /// publish update.
        /// </summary>
        public DataTable GetMappings(string ORG_ID, string PLAN_SETUP_ID, OracleCommand command)
        {
            string sql = "SELECT GRADES,POSITIONS,LOCATIONS,PAYROLLIDS,ORGANIZATIONS FROM HR_EMPLOYEE_PLAN_MAPPING_T WHERE ORG_ID=" + Quote(ORG_ID) + " AND PLAN_SETUP_ID=" + Quote(PLAN_SETUP_ID);

            return DB.ExecuteQuery(sql,command);

        }


        public DataTable GetEmployees(string ORG_ID, string PLAN_SETUP_ID, OracleCommand command)
        {
            DataTable dtMappings = GetMappings(ORG_ID,PLAN_SETUP_ID,command);

            // At least one mapping row must exist; Rows[0] throws on an empty table, and any rows
            // after the first are ignored.
            DataRow dr = dtMappings.Rows[0];
            // Each non-empty list adds an AND ... IN filter, so GRADES "G1,G2" adds "and gradeid
            // in ('G1','G2')". If every list is empty, the query selects every employee of the
            // organization.
            string sql = "select DISTINCT(employeeid) from HCM.Assignments where org_id=" + Quote(ORG_ID);
            if (!string.IsNullOrEmpty(dr["GRADES"].ToString()))
            {
                sql = sql + " and gradeid in (" + QuoteList(dr["GRADES"].ToString()) + ")";
            }
            if (!string.IsNullOrEmpty(dr["POSITIONS"].ToString()))
            {
                sql = sql + " and positionid in (" + QuoteList(dr["POSITIONS"].ToString()) + ")";
            }
            if (!string.IsNullOrEmpty(dr["LOCATIONS"].ToString()))
            {
                sql = sql + " and locationid in (" + QuoteList(dr["LOCATIONS"].ToString()) + ")";
            }
            if (!string.IsNullOrEmpty(dr["PAYROLLIDS"].ToString()))
            {
                sql = sql + " and payrollcalanderid in (" + QuoteList(dr["PAYROLLIDS"].ToString()) + ")";
            }
            if (!string.IsNullOrEmpty(dr["ORGANIZATIONS"].ToString()))
            {
                sql = sql + " and ORGANIZATIONID in (" + QuoteList(dr["ORGANIZATIONS"].ToString()) + ")";
            }
            return DB.ExecuteQuery(sql, command);
        }


        public System.Data.DataTable GetMarkLeaveData(string o)
        {
            // Dates are rendered as text in the DD_MM_YYYY format, and the full name joins the
            // employee number and name parts with fixed separators.
            string sql = "select e.LEAVE_MARKING_ID,e.DURATION,l.NAME ABS_TYPE,a.EMPLOYEENUMBER || '- ' || a.FirstName || ' ' || a.MiddleName || ' ' || a.LastName EMPLOYEE_FULLNAME,to_char(e.START_DATE,'"+DateFormats.DD_MM_YYYY + "') START_DATE,to_char(e.END_DATE,'"+DateFormats.DD_MM_YYYY + "') END_DATE from HCM.LEAVE_MARKING_T e ";
            sql +="INNER JOIN LM_LEAVETYPE_T l on e.ABS_TYPE=l.LEAVETYPE_ID ";
            // The inner joins drop markings that lack a matching leave type or employee. Newest
            // marking IDs come first, and ORG_ID is bound as :ORG_ID rather than quoted.
            sql += "inner join  Employee a on(a.EmployeeID = e.EMPLOYEE_ID AND a.ORG_ID = e.ORG_ID) where e.ORG_ID = :ORG_ID ORDER BY e.LEAVE_MARKING_ID desc"; 
            return DB.ExecuteQuery(sql, new OracleParameter[] { new OracleParameter("ORG_ID", o) });
        }

    }




}
