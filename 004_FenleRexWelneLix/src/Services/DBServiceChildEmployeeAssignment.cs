/*
 * Validates and maintains employee assignments. Before save and update it checks the date range
 * and that the position still has a free post and starts no later than the assignment. It also
 * checks that the chosen supervisor is not supervised by this employee, then copies EmployeeNumber
 * and PersonType onto the employee row. On update, when custom_field1 is "yes", the employee's
 * current assignment rows are first copied into AssignmentHistory. All statements run on the
 * caller's command.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildEmployeeAssignment : DBService
    {
        public void ValidateDates(SaveDataModel record, OracleCommand command)
        {
            String StringDateFrom = GetColumnValue(record, "DATEFROM");
            String StringDateTo = GetColumnValue(record, "DATETO");

            // The check is skipped unless both dates are filled, so an assignment with no DATETO
            // passes.
            if (!(string.IsNullOrEmpty(StringDateFrom)) && !(string.IsNullOrEmpty(StringDateTo)))
            {
                DateTime DateFrom = StringDateFrom.ToDateTime("dd/MM/yyyy").Value;
                DateTime ToDate = StringDateTo.ToDateTime("dd/MM/yyyy").Value;
                // Equal dates pass, but DATEFROM 10/05 with DATETO 09/05 of the same year throws.
                if (DateFrom > ToDate)
                {
                    throw new CustomException("Date From cannot be greater than Date To");
                }
            }
        }
        public void InsertHistory(SaveDataModel record, OracleCommand command)
        {
            // The next id is the table maximum plus one. IsNull turns an empty table's null
            // maximum into 0, so the first id is 1.
            String q = "select " + DBSyntax.IsNull("max(AssignmentHistoryID)", "0") + "+1 from AssignmentHistory ";
            int nextvalue = Convert.ToInt32(DB.ExecuteQuery(q, command).Rows[0][0].ToString());

            int ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            // The history row's end date comes from custom_field2, not from the record's DATETO,
            // and to_date converts it with DateFormats.DD_MM_YYYY.
            String DateTocustom = record.custom_field2;

            q = "insert into AssignmentHistory ";
            q += "(AssignmentHistoryID, EmployeeID,AssignmentID,PositionTitle,DateFrom,DateTo,OrganizationID,LocationID,PositionID,Status,EmployeeFunction,GradeID,PayRollCalanderID,SupervisorNo, ORG_ID,persontype,employeenumber) ";
            // Copies the employee's Assignments rows as stored at this point, replacing DateTo
            // with the bound value and using nextvalue as the key.
            q = q + " select " + nextvalue.ToString() + ", EmployeeID,AssignmentID,PositionTitle,DateFrom, to_date(:DATE_TO,'" + DateFormats.DD_MM_YYYY + "')" + ",OrganizationID,LocationID,PositionID,Status,EmployeeFunction,GradeID,PayRollCalanderID,SupervisorNo,'" + ORG_ID.ToString() + "',persontype,employeenumber from Assignments where ORG_ID='" + ORG_ID.ToString() + "' and EmployeeID=:EMPLOYEE_ID";
            OracleParameter[] p = new OracleParameter[] {
                                                        new OracleParameter("DATE_TO", DateTocustom),
                                                        new OracleParameter("EMPLOYEE_ID", GetColumnValue(record, "EmployeeID"))
                                                        };
            ExecuteBoundDML(q, p, command);
        }
        /// <summary>
        /// Binds by name for this one statement only, then clears the parameters and restores
        /// BindByName in finally, even when the statement throws.
        /// </summary>
        private static void ExecuteBoundDML(string q, OracleParameter[] p, OracleCommand command)
        {
            bool bindByName = command.BindByName;
            command.Parameters.Clear();
            command.CommandText = q;
            command.CommandType = CommandType.Text;
            command.BindByName = true;
            command.Parameters.AddRange(p);
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }
        /// <summary>
        /// Returns true when the position still has at least one free post, and false when no row
        /// comes back or the remainder is 0 or less.
        /// </summary>
        public bool CheckPositionExist(SaveDataModel record, OracleCommand command)
        {
            String ORG_ID = GetColumnValue(record, "ORG_ID");
            String PositionID = GetColumnValue(record, "PositionID");
            String OrganizationID = GetColumnValue(record, "OrganizationID");
            String AssignmentID = GetColumnValue(record, "AssignmentID");

            // The remainder is PositionCount minus the joined assignment rows for this position
            // and organization that meet three conditions: DATETO is today or later or empty, the
            // employee is not an ex-employee, and the row is not this AssignmentID. For example,
            // PositionCount 3 with two such rows gives 1 (true), while three rows give 0 (false).
            String q = "select a.PositionCount-COUNT(b.PositionID) RemainingCount from Position a ";
            q += " left outer join(select e.EMPLOYEEID,a.POSITIONID FROM POSITION A ";
            q += " LEFT OUTER JOIN ASSIGNMENTS b ON (a.PositionID = b.PositionID and a.OrganizationID = b.OrganizationID and a.ORG_ID=B.Org_id) ";
            q = q + " LEFT OUTER JOIN EMPLOYEE e on (b.ORG_ID=e.ORG_ID and b.EMPLOYEEID=e.EMPLOYEEID) where a.ORG_ID = :ORG_ID_INNER and e.EMPLOYEESTATUS != '" + ProjectGlobalValues.EX_EMPLOYEE_STATUS.ToString() + "' ) s ON(s.POSITIONID= a.POSITIONID) ";
            q = q + " LEFT OUTER JOIN ASSIGNMENTS b ON (a.PositionID = b.PositionID and a.OrganizationID = b.OrganizationID and a.ORG_ID=B.Org_id AND S.employeeid=b.EMPLOYEEID AND  (B.DATETO>=" + DBSyntax.GetSysdateSyntax() + " OR B.DATETO IS NULL)  AND B.AssignmentID!=:ASSIGNMENT_ID)";
            // The grouping is on the position's own columns, so at most one row comes back for the
            // position id.
            q = q + " where a.ORG_ID =:ORG_ID and a.POSITIONID = :POSITION_ID  group by a.PositionID,a.ORG_ID,a.PositionName,";
            q += " a.PositionCount, a.Enforced, a.GradeRange ,a.PositionType, a.Permanent, a.OrganizationID, a.JobID, a.LocationID, a.Status";
            q = q + ",a.HOD, a.ExcludeNoticePeriod ,to_char(a.StartDate, '" + DateFormats.DD_MM_YYYY + "'),to_char(a.FromDate, '" + DateFormats.DD_MM_YYYY + "'),to_char(a.ToDate, '" + DateFormats.DD_MM_YYYY + "') ";
            OracleParameter[] p = new OracleParameter[] {
                                                        new OracleParameter("ORG_ID_INNER", ORG_ID),
                                                        new OracleParameter("ASSIGNMENT_ID", AssignmentID),
                                                        new OracleParameter("ORG_ID", ORG_ID),
                                                        new OracleParameter("POSITION_ID", PositionID)
                                                        };
            DataTable result = DB.ExecuteQuery(q, p, command);
            // No row means the position id matched nothing in this org, which is treated the same
            // as no post being available.
            if (result.Rows.Count == 0)
                return false;
            int count = Convert.ToInt32(result.Rows[0][0].ToString());
            if (count > 0)
                return true;
            else
                return false;
        }
        public void ValidatePosition(SaveDataModel record, OracleCommand command)
        {
            if (!CheckPositionExist(record, command))
                throw new CustomException("No post available at this position");

            String PostioID = GetColumnValue(record, "PositionID");

            if (!string.IsNullOrEmpty(PostioID))
            {

                // FromDate is read as dd/mm/yyyy text and then compared with DATEFROM parsed the
                // same way.
                String q = "select " + DBSyntax.GetDateAsString("FromDate", "dd/mm/yyyy") + " from POSITION where PositionID=:POSITION_ID ";
                OracleParameter[] p = new OracleParameter[] {
                                                            new OracleParameter("POSITION_ID", PostioID)
                                                            };
                DataTable checkdateFrom = DB.ExecuteQuery(q, p, command);
                if (checkdateFrom.Rows.Count > 0)
                {

                    string dateFrom = checkdateFrom.Rows[0][0].ToString();
                    string DateFrom = GetColumnValue(record, "DATEFROM");
                    DateTime? checkDateFrom = dateFrom.ToDateTime("dd/MM/yyyy");
                    DateTime? dateFROM = DateFrom.ToDateTime("dd/MM/yyyy");
                    // Comparing nullable DateTimes gives false when either side is null, so a
                    // missing FromDate or DATEFROM passes. A position starting 01/06 with DATEFROM
                    // 15/05 of the same year throws.
                    if (checkDateFrom > dateFROM)
                    {
                        throw new CustomException("Date From should be greater than or equal to Position Date: " + dateFrom);
                    }
                }
            }

        }
        /// <summary>
        /// Prevents a two-way supervisor link. If employee 10 chooses supervisor 20, any other
        /// assignment where employee 20 has supervisor 10 makes the count non-zero and the save
        /// fails. The check is skipped when SupervisorNo is empty.
        /// </summary>
        public void CheckAssigneRelationship(SaveDataModel record, OracleCommand command)
        {
            String EmployeeID = GetColumnValue(record, "EmployeeID");
            String SupervisorNo = GetColumnValue(record, "SupervisorNo");
            String AssignmentID = GetColumnValue(record, "AssignmentID");

            if (!string.IsNullOrEmpty(SupervisorNo))
            {

                String q = "select count(*) from assignments where employeeid=:SUPERVISOR_NO and  supervisorno=:EMPLOYEE_ID  and assignmentid!=:ASSIGNMENT_ID";
                OracleParameter[] p = new OracleParameter[] {
                                                            new OracleParameter("SUPERVISOR_NO", SupervisorNo),
                                                            new OracleParameter("EMPLOYEE_ID", EmployeeID),
                                                            new OracleParameter("ASSIGNMENT_ID", AssignmentID)
                                                            };
                int count = Convert.ToInt32(DB.ExecuteQuery(q, p, command).Rows[0][0].ToString());
                if (count != 0)
                {
                    throw new CustomException("There is already a relationship of Employee and Supervisor.");
                }
            }
        }
        /// <summary>
        /// The order is dates, position, supervisor and then the employee update, so the employee
        /// row is changed only after every check has passed.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateDates(record, command);
            ValidatePosition(record, command);
            CheckAssigneRelationship(record, command);
            UpdateEmployeeInformation(record, command);
        }
        /// <summary>
        /// Here the position is checked before the dates. The history is written before
        /// UpdateEmployeeInformation changes the employee row.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidatePosition(record, command);
            ValidateDates(record, command);
            CheckAssigneRelationship(record, command);
            if (record.custom_field1 == "yes")
            {
                InsertHistory(record, command);
            }
            UpdateEmployeeInformation(record, command);
        }
        /// <summary>
        /// Writes the record's EmployeeNumber and PersonType onto the matching employee row for
        /// this org. An unmatched employee id updates nothing and raises no error.
        /// </summary>
        public void UpdateEmployeeInformation(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string EmployeeID = GetColumnValue(record, "EmployeeID");
            string EmployeeNumber = GetColumnValue(record, "EmployeeNumber");
            string PersonType = GetColumnValue(record, "PersonType");
            StringBuilder q = new StringBuilder("update employee set employeenumber=:EMPLOYEE_NUMBER,PERSONTYPE=:PERSON_TYPE");
            q.Append(" where ORG_ID=:ORG_ID AND EMPLOYEEID=:EMPLOYEE_ID");
            OracleParameter[] p = new OracleParameter[] {
                                                        new OracleParameter("EMPLOYEE_NUMBER", EmployeeNumber),
                                                        new OracleParameter("PERSON_TYPE", PersonType),
                                                        new OracleParameter("ORG_ID", ORG_ID),
                                                        new OracleParameter("EMPLOYEE_ID", EmployeeID)
                                                        };
            ExecuteBoundDML(q.ToString(), p, command);
        }
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
        }
    }
}
