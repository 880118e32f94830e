/*
 * Builds Oracle SQL text for payroll element entries in ElementEntriesDetail, runs it through the
 * DB helper, and returns DataTables for reads or fixed message strings for writes. The reads join
 * PayElements to the entries, period dates, eligibility and the 'Element Classification' or
 * 'Period Type' setup rows, so each element carries its classification or period type description.
 * Integer arguments go into the SQL as their decimal text, and string or model values go through
 * EscapeSql first. Save reads the next key before it inserts. Update and Delete run inside
 * TransactionHandler, and GenerateMonthlyElements and RunQuickPay call stored procedures.
 */
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.BelvaVia.Utils;
using System.Text;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.HCM
{
    /// <summary>
    /// Holds no fields, so each method builds its own SQL from its arguments and the user name that
    /// UserGlobals returns.
    /// </summary>
    public class EmployeeElementsService
    {
        /// <summary>
        /// PayElements is left-joined to the entries, but the where conditions on c.EmployeeID,
        /// c.PayRollCalanderID and c.PayPeriodsDatesID keep only elements with an entry matching
        /// all three values.
        /// </summary>
        public DataTable GetData(int OrgId, int AppId, int EmployeeID, int PayrollCalenderID, int PayTimePeriodDatesID)
        {
            #region QRY

            string strQry = " select  ";
            // EndDate comes back as dd/mm/yyyy, the same mask Save and Update parse with to_date,
            // so the text can be sent back unchanged. The ATTRIBUTE13-15 mask adds group
            // separators, so 1234567 renders as 1,234,567 with leading padding. IDFromEligibility
            // is null when the element has no eligibility row.
            strQry += " c.ElementEntriesDetailID,c.ELEMENTVALUE, c.Comments,a.ElementName,e.Description,T.PayrollRunStatus,c.ProcessedFlag,c.OverwriteValue, c.PayValue, to_char(c.EndDate,'dd/mm/yyyy')EndDate,a.RecurringElement,a.ElementID,a.Overridevalue, ee.ElementID IDFromEligibility,to_char(c.ATTRIBUTE13,'999,999,999')ATTRIBUTE13,to_char(c.ATTRIBUTE14,'999,999,999')ATTRIBUTE14,to_char(c.ATTRIBUTE15,'999,999,999')ATTRIBUTE15  ";
            strQry += " from ";
            strQry += " PayElements a ";
            strQry += " left outer join ElementEntriesDetail c  on ( a.ORG_ID= c.org_id and a.ElementID = c.ElementID ) ";
            // The period row must also match ElementSetID. When none matches, PayrollRunStatus is
            // null and the entry row is still returned.
            strQry += " left outer join PayTimePeriodsDates t on (c.ORG_ID=T.org_id AND C.PayRollCalanderID=T.PayRollCalanderID AND C.PayPeriodsDatesID=T.PayPeriodsDatesID AND C.ElementSetID=T.ElementSetID)";
            // An element with several eligibility rows in the org appears once per row.
            strQry += " LEFT OUTER JOIN ElementEligibility ee ON (ee.ElementID = a.ElementID and ee.org_id=a.org_id) ";
            // These two tables are comma-joined after the ANSI joins, and their join conditions
            // sit in the where clause. d is the setup header and e is its detail rows.
            strQry += " ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e ";
            strQry += " where d.ORG_ID=e.ORG_ID and d.APPLICATION_ID=e.APPLICATION_ID and d.SETUP_ID=e.SETUP_ID  ";
            strQry += " and d.SETUP_NAME='Element Classification'  ";
            strQry += " and e.ACTIVE='Y' ";

            strQry += " and d.APPLICATION_ID='" + AppId + "'  ";
            strQry += " and a.ORG_ID='" + OrgId + "' ";
            strQry += " and d.ORG_ID='" + OrgId + "' ";
            // The classification is compared as text against the setup abbreviation, and that
            // match is what fills e.Description for each element.
            strQry += " and e.ABBREVIATION = to_char(a.Classification) ";
            strQry += " and c.EmployeeID='" + EmployeeID + "' ";
            strQry += " and c.PayRollCalanderID='" + PayrollCalenderID + "' ";
            strQry += " and c.PayPeriodsDatesID='" + PayTimePeriodDatesID + "' ";
            #endregion
            return DB.ExecuteQuery(strQry);
        }

        /// <summary>
        /// Runs the same select as GetData but filters only by employee, so it returns that
        /// employee's entries across every calendar and period. The numbers are appended without
        /// quotes.
        /// </summary>
        public DataTable GetEmployeeElementsFFS(int OrgId, int AppId, int EmployeeID)
        {
            #region QRY

            StringBuilder strQry = new StringBuilder(" select  ");
            strQry.Append(" c.ElementEntriesDetailID,c.ELEMENTVALUE, c.Comments,a.ElementName,e.Description,T.PayrollRunStatus,c.ProcessedFlag,c.OverwriteValue, c.PayValue, to_char(c.EndDate,'dd/mm/yyyy')EndDate,a.RecurringElement,a.ElementID,a.Overridevalue, ee.ElementID IDFromEligibility,to_char(c.ATTRIBUTE13,'999,999,999')ATTRIBUTE13,to_char(c.ATTRIBUTE14,'999,999,999')ATTRIBUTE14,to_char(c.ATTRIBUTE15,'999,999,999')ATTRIBUTE15  ");
            strQry.Append(" from ");
            strQry.Append(" PayElements a ");
            strQry.Append(" left outer join ElementEntriesDetail c  on ( a.ORG_ID= c.org_id and a.ElementID = c.ElementID ) ");
            strQry.Append(" left outer join PayTimePeriodsDates t on (c.ORG_ID=T.org_id AND C.PayRollCalanderID=T.PayRollCalanderID AND C.PayPeriodsDatesID=T.PayPeriodsDatesID AND C.ElementSetID=T.ElementSetID)");
            strQry.Append(" LEFT OUTER JOIN ElementEligibility ee ON (ee.ElementID = a.ElementID and ee.org_id=a.org_id) ");
            strQry.Append(" ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e ");
            strQry.Append(" where d.ORG_ID=e.ORG_ID and d.APPLICATION_ID=e.APPLICATION_ID and d.SETUP_ID=e.SETUP_ID  ");
            strQry.Append(" and d.SETUP_NAME='Element Classification'  ");
            strQry.Append(" and e.ACTIVE='Y' ");
            strQry.Append(" and d.APPLICATION_ID=").Append(AppId);
            strQry.Append(" and a.ORG_ID=").Append(OrgId);
            strQry.Append(" and d.ORG_ID=").Append(OrgId);
            strQry.Append(" and e.ABBREVIATION = to_char(a.Classification) ");
            strQry.Append(" and c.EmployeeID=").Append(EmployeeID);
            #endregion
            return DB.ExecuteQuery(strQry.ToString());
        }

        /// <summary>
        /// Inserts one entry row with a key one above the current maximum. It calls DB.ExecuteDML
        /// directly rather than going through TransactionHandler, and it returns the message once
        /// that call returns.
        /// </summary>
        public string Save(ElementEntriesDetailModel record)
        {
            // Get the Sysdate SQL Syntax
            string sysDateSyntax = DBSyntax.GetSysdateSyntax();

            // NVL turns the max of an empty table into 0, so the first key is 1. When the max is
            // 41, the new key is 42.
            string maxSql = new StringBuilder("select ").Append(DBSyntax.NVL)
                            .Append("(max(ElementEntriesDetailID),0)+1 from ElementEntriesDetail")
                            .ToString();
            // An aggregate select with no group by always yields one row, so Rows[0][0] exists.
            string newId = DB.ExecuteQuery(maxSql).Rows[0][0].ToString();

            // Every column value is written as a quoted literal. EndDate must arrive as dd/mm/yyyy
            // text for to_date to accept it. CREATED_BY is the current user name, and
            // CREATION_DATE uses the database's sysdate syntax.
            StringBuilder sb = new StringBuilder("insert into ElementEntriesDetail ( ElementEntriesDetailID,ORG_ID,PayRollCalanderID,PayPeriodsDatesID , EmployeeID , ElementID ")
                            .Append(" ,OverwriteValue,ElementValue,EndDate,ArrearPeriod,Comments,CREATED_BY,CREATION_DATE ")
                            .Append(" ) values ( '").Append(newId).Append("',")
                            .Append(" '").Append(EscapeSql(record.ORG_ID)).Append("'")
                            .Append(", '").Append(EscapeSql(record.PayRollCalanderID)).Append("'")
                            .Append(", '").Append(EscapeSql(record.PayPeriodsDatesID)).Append("'")
                            .Append(", '").Append(EscapeSql(record.EmployeeID)).Append("'")
                            .Append(", '").Append(EscapeSql(record.ElementID)).Append("'")
                            .Append(", '").Append(EscapeSql(record.OverwriteValue)).Append("'")
                            .Append(", '").Append(EscapeSql(record.ElementValue)).Append("',to_date('").Append(EscapeSql(record.EndDate)).Append("','dd/mm/yyyy')")
                            .Append(", '").Append(EscapeSql(record.ArrearPeriod)).Append("'")
                            .Append(", '").Append(EscapeSql(record.Comments)).Append("'")
                            .Append(", '").Append(EscapeSql(UserGlobals.GetUserName())).Append("'")
                            .Append(", ").Append(sysDateSyntax)
                            .Append(") ");

            DB.ExecuteDML(sb.ToString());
            return "Record Saved Successfully";
        }

        /// <summary>
        /// The update runs inside a TransactionHandler body on the command that the handler
        /// supplies. The row is matched by DetailId together with calendar, period and org. If none
        /// of these match, no row changes and the success message is still returned.
        /// </summary>
        public string Update(ElementEntriesDetailModel record)
        {

            TransactionHandler ObjTransaction = new TransactionHandler();

            // The record is captured by the lambda. Nothing runs until ExecuteTransaction invokes
            // the body with its command.
            FenleRex.DordaTia.Utils.TransactionHandler.TransactionBody ObjTransCreateEvent = (OracleCommand command) =>
            {
                // Get the Sysdate SQL Syntax
                string sysDateSyntax = DBSyntax.GetSysdateSyntax();

                string strQry = " update ElementEntriesDetail ";
                // Only OverwriteValue, ElementValue, EndDate and the last-update audit columns
                // change. The key and assignment columns stay as they are.
                strQry += " set OverwriteValue='" + EscapeSql(record.OverwriteValue) + "'";
                strQry += " , ELEMENTVALUE='" + EscapeSql(record.ElementValue) + "'";
                // EndDate must be dd/mm/yyyy text, matching the format GetData returns.
                strQry += " , ENDDATE=TO_DATE('" + EscapeSql(record.EndDate) + "','DD/MM/YYYY')";
                strQry += " , LAST_UPDATED_BY='" + EscapeSql(UserGlobals.GetUserName()) + "'";
                strQry += " , LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + "";
                strQry += " where PayRollCalanderID='" + EscapeSql(record.PayRollCalanderID) + "'";
                strQry += " and PayPeriodsDatesID='" + EscapeSql(record.PayPeriodsDatesID) + "'";
                strQry += " and ElementEntriesDetailID='" + EscapeSql(record.DetailId) + "'";
                strQry += " and ORG_ID='" + EscapeSql(record.ORG_ID) + "'";
                DB.ExecuteDML(strQry, command);
            };

            ObjTransaction.ExecuteTransaction(ObjTransCreateEvent);
            return "Record Updated Successfully";


        }
        /// <summary>
        /// Removes the row only when both the id and ORG_ID match. Otherwise no row is deleted and
        /// the message is still returned.
        /// </summary>
        public string Delete(int ElementEntriesDetailID, string ORG_ID)
        {
            TransactionHandler ObjTransaction = new TransactionHandler();

            FenleRex.DordaTia.Utils.TransactionHandler.TransactionBody ObjTransCreateEvent = (OracleCommand command) =>
            {
                // The int id is placed inside quotes like the other values, and ORG_ID is escaped.
                string strQry = "delete from ElementEntriesDetail where ElementEntriesDetailID='" + ElementEntriesDetailID + "' and ORG_ID=  '" + EscapeSql(ORG_ID) + "'";
                DB.ExecuteDML(strQry, command);

            };

            ObjTransaction.ExecuteTransaction(ObjTransCreateEvent);
            return "Record Deleted Successfully";
        }

        #region QuickPay
        /// <summary>
        /// For one element, calendar and period, lists every employee who has an entry, together
        /// with the entry's values. The name is joined with single spaces, so a null middle name
        /// leaves two spaces because Oracle's || treats null as empty. The element id filter is
        /// applied to both the entry and PayElements.
        /// </summary>
        public DataTable GetElementsOnly(int OrgId, int AppId, int ElementID, int PayrollCalenderID, int PayTimePeriodDatesID)
        {
            #region QRY

            string strQry = " select   emp.EmployeeNumber,emp.FirstName||' '||emp.MiddleName||' '||emp.LastName EmployeeName,ee.OverwriteValue,ee.ElementValue, ee.PayValue  \r\n" +
                            "                            from  PayElements a    \r\n" +
                            "                            ,ElementEntriesDetail ee,  Employee emp    ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e   \r\n" +
                            "                            where   d.ORG_ID=e.ORG_ID and d.APPLICATION_ID=e.APPLICATION_ID   and d.SETUP_ID=e.SETUP_ID     \r\n" +
                            "                            and d.SETUP_NAME='Element Classification'   and e.ACTIVE='Y'    \r\n" +
                            "                            and d.APPLICATION_ID='" + AppId + "'   \r\n" +
                            "                            and d.ORG_ID='" + OrgId + "'    \r\n" +
                            "                            and a.ORG_ID='" + OrgId + "'    \r\n" +
                            "                            and e.ABBREVIATION = to_char(a.Classification)    \r\n" +
                            "                            and ee.org_id = a.org_id \r\n" +
                            "                            and ee.ElementID = a.ElementID  \r\n" +
                            "                            and ee.PayRollCalanderID='" + PayrollCalenderID + "' and ee.ElementID = '" + ElementID + "' and ee.PayPeriodsDatesID='" + PayTimePeriodDatesID + "'\r\n" +
                            "                            and ee.EmployeeID = emp.EmployeeID\r\n" +
                            "                            and ee.org_id = emp.org_id \r\n" +
                            "                            and a.ElementID='" + ElementID + "' ";
            #endregion
            return DB.ExecuteQuery(strQry);
        }

        /// <summary>
        /// Lists, for one element, the employees whose entry in the given calendar and period has
        /// an end date. The left-joined entry columns are tested in the where clause, so only
        /// elements that actually have such an entry produce rows.
        /// </summary>
        public DataTable GetExclusions(int OrgId, int AppId, int ElementID, int PayrollCalenderID, int PayTimePeriodDatesID)
        {
            #region QRY

            string strQry = " select   emp.EmployeeNumber,emp.FirstName||' '||emp.LastName EmployeeName,c.OverwriteValue, c.PayValue ";
            strQry += " from  PayElements a   ";
            // The calendar, element and period filters sit in the ON clause, so they limit which
            // entries join. Elements are filtered separately by the where clause.
            strQry += " left outer join ElementEntriesDetail c  on ( c.org_id = a.org_id and c.ElementID = a.ElementID and c.PayRollCalanderID='" + PayrollCalenderID + "' and a.ElementID = '" + ElementID + "' and c.PayPeriodsDatesID='" + PayTimePeriodDatesID + "' )   ";
            // ElementEligibility is an inner comma join, so an element with no eligibility row
            // returns nothing, and one with several returns each employee once per eligibility
            // row.
            strQry += " ,ElementEligibility ee, ";
            strQry += " Employee emp   ";
            strQry += " ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e  ";
            strQry += " where   d.ORG_ID=e.ORG_ID and d.APPLICATION_ID=e.APPLICATION_ID  ";
            strQry += " and d.SETUP_ID=e.SETUP_ID    ";
            strQry += " and d.SETUP_NAME='Element Classification' " +
                        "  and e.ACTIVE='Y'   ";

            strQry += " and d.APPLICATION_ID='" + AppId + "' " +
                      "  and d.ORG_ID='" + OrgId + "'   ";
            strQry += " and a.ORG_ID='" + OrgId + "'   ";
            strQry += " and e.ABBREVIATION = to_char(a.Classification )  ";
            strQry += " and ee.ElementID = a.ElementID ";
            strQry += " and ee.org_id=a.org_id ";
            // This condition decides which Employee rows pair with each entry: only the entry's
            // own employee in the same org, for the requested element.
            strQry += " and ((a.ElementID='" + ElementID + "') and (c.org_id= emp.org_id and c.EmployeeID = emp.EmployeeID)) ";
            // Entries with a null EndDate are left out.
            strQry += " and c.EndDate is not null ";

            #endregion
            return DB.ExecuteQuery(strQry);
        }

        /// <summary>
        /// Calls the monthly generation procedure for one calendar and org, always passing 0 as the
        /// employee id. The parameters are matched by their '@' names, and "insert" is passed
        /// through to DB.ExecuteSP. The message is returned once that call returns.
        /// </summary>
        public string GenerateMonthlyElements(int OrgId, string PAYROLL_CALANDER_ID)
        {
            int empId = 0;

            OracleParameter[] parameters = new OracleParameter[]
            {
                    new OracleParameter("@PayRollCalanderID", PAYROLL_CALANDER_ID ),
                   new OracleParameter("@EmployeeID", empId ),
                   new OracleParameter("@p_ORG_ID", OrgId ),
            };
            DB.ExecuteSP("HCM.GenerateMonthlyElements", parameters, "insert");

            return "Element generated successfuly";
        }

        /// <summary>
        /// Looks up the numeric USERID for the current user name. If no user row exists, Rows[0]
        /// throws. If several rows exist, the first one is used.
        /// </summary>
        public int GetLoginUserId()
        {
            string loginUserName = UserGlobals.GetUserName();
            string strQry = "select USERID from SM_USERS_T where USERNAME='" + EscapeSql(loginUserName) + "'";
            return System.Convert.ToInt32(DB.ExecuteQuery(strQry).Rows[0][0].ToString());
        }

        public void RunQuickPay(int OrgId, int AppId, int ElementID, int PayrollCalenderID, int PayTimePeriodDatesID, int EmployeeId)
        {

            OracleParameter[] parameters = new OracleParameter[]
              {
                   new OracleParameter("@PayRollCalanderID", PayrollCalenderID ),
                   new OracleParameter("@periodID", PayTimePeriodDatesID ),
                   new OracleParameter("@ElementSetID", ElementID ),
                   new OracleParameter("@empid", EmployeeId ),
                   new OracleParameter("@RunBy", GetLoginUserId() ),
                   new OracleParameter("@OrgId", OrgId ),
              };
            DB.ExecuteSP("HCM.RunQuickPay", parameters, "insert");
        }

        public DataTable GetPayrollRunStatus(CommonParamsDataModel model)
        {
            // Returns the PAYROLLRUNSTATUS of every PayTimePeriodsDates row matching org, calendar
            // and period. It returns an empty table when none match.
            StringBuilder sbQry = new StringBuilder(@"SELECT PAYROLLRUNSTATUS FROM PayTimePeriodsDates where ORG_ID='" + EscapeSql(model.OrgId) + "' AND PAYROLLCALANDERID='" + EscapeSql(model.PayrollCalanderID) + "' AND PAYPERIODSDATESID='" + EscapeSql(model.PayTimePeriodDatesID) + "'");

            return DB.ExecuteQuery(sbQry.ToString());
        }

        //------------ Create DataSets ----------------

        // Pay Period
        public DataTable GetPaytimePeriod(CommonParamsDataModel model)
        {
            // Dates use the DateFormats.DD_MM_YYYY mask, and the period type text comes from the
            // 'Period Type' setup.
            StringBuilder sbQry = new StringBuilder(@"Select PayPeriodsDatesID,PeriodName,PeriodNumber,PeriodType,Status,to_char(StartDate,'"
                + DateFormats.DD_MM_YYYY + @"') StartDate, to_char(EndDate,'" + DateFormats.DD_MM_YYYY + @"') EndDate, c.DESCRIPTION PeriodTypeDesc ");
            sbQry.Append(@" from PayTimePeriodsDates a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ");
            // Only periods whose Status is 'Open' or 'Close' are listed, newest id first.
            sbQry.Append(@" where PayrollCalanderID='" + EscapeSql(model.PayrollCalanderID) + "' and a.Status in ('Open','Close') ");
            sbQry.Append(@" AND b.ORG_ID='" + EscapeSql(model.OrgId) + "' and b.ORG_ID = c.ORG_ID and b.APPLICATION_ID = c.APPLICATION_ID");
            sbQry.Append(@" and b.SETUP_ID = c.SETUP_ID and c.ABBREVIATION = TO_CHAR(a.PeriodType) ");
            sbQry.Append(@" and b.SETUP_NAME='Period Type'");
            sbQry.Append(@" order by PayPeriodsDatesID desc");
            return DB.ExecuteQuery(sbQry.ToString());
        }

        // Employee
        public DataTable GetEmployee(CommonParamsDataModel model)
        {
            // The employee number comes from the assignment history row whose range covers the
            // period start date, and falls back to Employee.EmployeeNumber when no such row
            // exists.
            StringBuilder sbQry = new StringBuilder(@"Select a.EmployeeID,a.FirstName||' '||a.MiddleName||' '||a.LastName EmployeeName, nvl(h.employeenumber,a.EmployeeNumber)EmployeeNumber ");
            sbQry.Append(@" from Employee a");
            sbQry.Append(@" inner join Assignments b on(a.org_id = b.org_id and a.employeeid = b.employeeid and b.payrollcalanderid = '" + EscapeSql(model.PayrollCalanderID) + "')");
            sbQry.Append(@" inner join PayTimePeriodsDates p on(b.org_id = p.org_id and b.PayRollCalanderId = p.PayRollCalanderId and p.PayPeriodsDatesId = '" + EscapeSql(model.PayTimePeriodDatesID) + "')");
            // The date range check is inclusive at both ends, so a period starting on h.dateto
            // still matches that history row.
            sbQry.Append(@" left join AssignmentHistory h on(b.org_id = h.org_id and b.employeeid = h.employeeid and p.startdate >= h.datefrom and p.startdate <= h.dateto)");
            // Keeps employees who have an ElementEntriesHeader row where PeriodNumber equals the
            // given period id value.
            sbQry.Append(@" where a.Org_id='").Append(EscapeSql(model.OrgId)).Append(@"' and a.EMployeeID IN(SELECT        EmployeeID    FROM ElementEntriesHeader WHERE PayRollCalanderID = '" + EscapeSql(model.PayrollCalanderID) + "' AND PeriodNumber='" + EscapeSql(model.PayTimePeriodDatesID) + "')");
            sbQry.Append(@"  order by a.employeeid asc");
            return DB.ExecuteQuery(sbQry.ToString());
        }

        /// <summary>
        /// Returns each element that has at least one entry in the calendar and period. Distinct
        /// collapses repeats across employees.
        /// </summary>
        public DataTable GetElement(CommonParamsDataModel model)
        {
            StringBuilder sbQry = new StringBuilder(@"Select distinct a.ElementID,ElementName ");
            sbQry.Append(@" from PayElements a, ElementEntriesDetail b");
            sbQry.Append(@" where a.ElementID = b.ElementID and a.ORG_ID=b.ORG_ID and b.PayRollCalanderID='" + EscapeSql(model.PayrollCalanderID) + "' and b.PayPeriodsDatesID='" + EscapeSql(model.PayTimePeriodDatesID) + "' and a.ORG_ID='" + EscapeSql(model.OrgId) + "' order by ElementName ");
            return DB.ExecuteQuery(sbQry.ToString());

        }

        // Element
        public DataTable GetAllElements(CommonParamsDataModel model)
        {
            StringBuilder sbQry = new StringBuilder(@"Select a.ElementID,a.ElementName");
            sbQry.Append(@" from PayElements a");
            // In edit mode the query has no filter and no ordering. Otherwise it keeps the org's
            // elements that the employee has no entry for yet in that calendar and period.
            if (!model.IsEditMode)
            {
                sbQry.Append(@" where a.ElementID not in ( select ElementID from ElementEntriesDetail where PayRollCalanderID='" + EscapeSql(model.PayrollCalanderID) + "' and PayPeriodsDatesID='" + EscapeSql(model.PayTimePeriodDatesID) + "' and EmployeeID='" + EscapeSql(model.EmployeeID) + "' and ORG_ID='" + EscapeSql(model.OrgId) + "' ) and a.ORG_ID='" + EscapeSql(model.OrgId) + "'");
                sbQry.Append(@" order by ElementName");
            }
            return DB.ExecuteQuery(sbQry.ToString());
        }

        //Element for set setup
        public DataTable GetSetSetupElement(CommonParamsDataModel model)
        {
            // The columns are aliased ID and NAME.
            StringBuilder sbQry = new StringBuilder(@"Select ElementID ID,ElementName NAME");
            sbQry.Append(@" from PayElements");
            sbQry.Append(@" where ORG_ID='" + EscapeSql(model.OrgId) + "' order by ElementName");
            return DB.ExecuteQuery(sbQry.ToString());
        }

        //Set Mapping Elements
        public DataTable GetMappedElement(CommonParamsDataModel model)
        {
            // The value in model.EmployeeID is matched against ElementSetID.
            StringBuilder sbQry = new StringBuilder(@"Select ElementID");
            sbQry.Append(@" from ElementSetDetail");
            sbQry.Append(@" where ElementSetID='" + EscapeSql(model.EmployeeID) + "' order by ElementID");
            return DB.ExecuteQuery(sbQry.ToString());
        }
        #endregion

        // Doubles single quotes so a value can sit inside a SQL string literal
        private static string EscapeSql(object value)
        {
            // A null value becomes an empty string. Anything else uses ToString with every single
            // quote doubled, so it's becomes it''s.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }

}
