using System;
using System.Data;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.HCM;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.HCM
{
    /// <summary>
    /// The monthly payroll of a payroll calendar: running it for the open period, closing that period
    /// (the next future one opens) and publishing salaries. Pay periods live in PayTimePeriodsDates
    /// with Status 'Open', 'Future' or 'Close', PayrollRunStatus 1 once run and PublishSalary 1 once
    /// published. The pay-period lookups are the HRMS ones it derives from.
    /// </summary>
    public class RunPayrollService : CommonParamsHRMSService
    {
        private static OracleParameter[] Keys(int OrgId, int PayrollCalanderID)
        {
            return new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("PAYROLLCALANDERID", PayrollCalanderID) };
        }

        private static DataTable GetOpenPeriod(int OrgId, int PayrollCalanderID, OracleCommand command)
        {
            string sql = "select PayPeriodsDatesID, PeriodName, StartDate, PayrollRunStatus from PayTimePeriodsDates"
                + " where ORG_ID = :ORG_ID and PayrollCalanderID = :PAYROLLCALANDERID and Status = 'Open'";
            return DB.ExecuteQuery(sql, Keys(OrgId, PayrollCalanderID), command);
        }

        /// <summary>
        /// Runs the monthly payroll of the calendar's open period with the chosen element set through
        /// HCM.RunMonthlyPayroll (the counterpart of HCM.RollBackMonthlyPayroll), logging the run in
        /// RunPayrollHistory as the rollback does, and marks the period as run with that element set.
        /// </summary>
        public void RunPayroll(RunPayrollModel record)
        {
            DataTable open = GetOpenPeriod(record.OrgId, record.PayrollCalanderID, null);
            if (open.Rows.Count == 0 || Convert.ToInt32(open.Rows[0]["PayPeriodsDatesID"]) != record.PaytimePeriodID)
                throw new CustomException("Payroll can only be run for the open period of the payroll");

            string sysdate = DBSyntax.GetSysdateSyntax();
            string historyId = DB.ExecuteQuery("select " + DBSyntax.NVL + "(max(RUNPAYROLLHISTORYID),0)+1 from RunPayrollHistory where ORG_ID = :ORG_ID",
                new OracleParameter[] { new OracleParameter("ORG_ID", record.OrgId) }).Rows[0][0].ToString();
            DB.ExecuteDML("insert into RunPayrollHistory (ORG_ID, RUNPAYROLLHISTORYID, PayrollCalanderID, PayTimePeriodID, RunActivity, start_date, end_date, Created_by, creation_date)"
                + " values (:ORG_ID, :RUNPAYROLLHISTORYID, :PAYROLLCALANDERID, :PAYTIMEPERIODID, 'Payroll Run', " + sysdate + ", " + sysdate + ", :CREATED_BY, " + sysdate + ")",
                new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", record.OrgId),
                    new OracleParameter("RUNPAYROLLHISTORYID", historyId),
                    new OracleParameter("PAYROLLCALANDERID", record.PayrollCalanderID),
                    new OracleParameter("PAYTIMEPERIODID", record.PaytimePeriodID),
                    new OracleParameter("CREATED_BY", UserGlobals.GetUserName() ?? "")
                });

            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("@PayRollCalanderID", record.PayrollCalanderID),
                new OracleParameter("@PayPeriodsDatesID", record.PaytimePeriodID),
                new OracleParameter("@ElementSetID", record.ElementSetID),
                new OracleParameter("@RunBy", new RollbackRunPayrollService().GetLoginUserId()),
                new OracleParameter("@p_ORG_ID", record.OrgId)
            };
            DB.ExecuteSP("HCM.RunMonthlyPayroll", parameters, "insert");

            DB.ExecuteDML("update PayTimePeriodsDates set PayrollRunStatus = 1, ElementSetID = :ELEMENTSETID"
                + " where ORG_ID = :ORG_ID and PayrollCalanderID = :PAYROLLCALANDERID and PayPeriodsDatesID = :PAYPERIODSDATESID",
                new OracleParameter[]
                {
                    new OracleParameter("ELEMENTSETID", record.ElementSetID),
                    new OracleParameter("ORG_ID", record.OrgId),
                    new OracleParameter("PAYROLLCALANDERID", record.PayrollCalanderID),
                    new OracleParameter("PAYPERIODSDATESID", record.PaytimePeriodID)
                });
        }

        /// <summary>
        /// Closes the calendar's open period once its payroll has run, and opens the next future
        /// period, in one transaction.
        /// </summary>
        public void CloseCurrentPeriod(int OrgId, int PayrollCalanderID)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                DataTable open = GetOpenPeriod(OrgId, PayrollCalanderID, command);
                if (open.Rows.Count == 0)
                    throw new CustomException("There is no open period for this payroll");
                if (Convert.ToString(open.Rows[0]["PayrollRunStatus"]) != "1")
                    throw new CustomException("Run the payroll of the current period before closing it");

                object periodId = open.Rows[0]["PayPeriodsDatesID"];
                DB.ExecuteDML("update PayTimePeriodsDates set Status = 'Close' where ORG_ID = :ORG_ID and PayrollCalanderID = :PAYROLLCALANDERID and PayPeriodsDatesID = :PAYPERIODSDATESID",
                    new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("PAYROLLCALANDERID", PayrollCalanderID), new OracleParameter("PAYPERIODSDATESID", periodId) }, command);
                DB.ExecuteDML("update PayTimePeriodsDates set Status = 'Open' where ORG_ID = :ORG_ID and PayrollCalanderID = :PAYROLLCALANDERID and PayPeriodsDatesID ="
                    + " (select min(PayPeriodsDatesID) from PayTimePeriodsDates where ORG_ID = :NEXT_ORG_ID and PayrollCalanderID = :NEXT_PAYROLLCALANDERID and Status = 'Future' and PayPeriodsDatesID > :PAYPERIODSDATESID)",
                    new OracleParameter[]
                    {
                        new OracleParameter("ORG_ID", OrgId), new OracleParameter("PAYROLLCALANDERID", PayrollCalanderID),
                        new OracleParameter("NEXT_ORG_ID", OrgId), new OracleParameter("NEXT_PAYROLLCALANDERID", PayrollCalanderID),
                        new OracleParameter("PAYPERIODSDATESID", periodId)
                    }, command);
            };
            handler.ExecuteTransaction(body);
        }

        /// <summary>
        /// The name of the calendar's open period, or an empty string when none is open.
        /// </summary>
        public string GetActivePeriodName(int OrgId, int PayrollCalanderID)
        {
            DataTable open = GetOpenPeriod(OrgId, PayrollCalanderID, null);
            return open.Rows.Count == 0 ? "" : Convert.ToString(open.Rows[0]["PeriodName"]);
        }

        /// <summary>
        /// The calendar's closed periods, latest first.
        /// </summary>
        public DataTable GetClosedPeriod(int OrgId, int PayrollCalanderID)
        {
            string sql = "select PayPeriodsDatesID, PeriodName, PublishSalary from PayTimePeriodsDates"
                + " where ORG_ID = :ORG_ID and PayrollCalanderID = :PAYROLLCALANDERID and Status = 'Close' order by PayPeriodsDatesID desc";
            return DB.ExecuteQuery(sql, Keys(OrgId, PayrollCalanderID));
        }

        /// <summary>
        /// The calendar's latest period whose salaries are published (no row when none is).
        /// </summary>
        public DataTable GetLastPublishedPayrollPeriod(int OrgId, int PayrollCalanderID)
        {
            string sql = "select PayPeriodsDatesID, PeriodName from PayTimePeriodsDates"
                + " where ORG_ID = :ORG_ID and PayrollCalanderID = :PAYROLLCALANDERID and PublishSalary = 1"
                + " order by PayPeriodsDatesID desc FETCH NEXT 1 ROWS ONLY";
            return DB.ExecuteQuery(sql, Keys(OrgId, PayrollCalanderID));
        }

        private static void SetPublishSalary(int OrgId, int PayrollCalanderID, int PayPeriodsDatesID, int publish)
        {
            DB.ExecuteDML("update PayTimePeriodsDates set PublishSalary = :PUBLISHSALARY"
                + " where ORG_ID = :ORG_ID and PayrollCalanderID = :PAYROLLCALANDERID and PayPeriodsDatesID = :PAYPERIODSDATESID",
                new OracleParameter[]
                {
                    new OracleParameter("PUBLISHSALARY", publish),
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("PAYROLLCALANDERID", PayrollCalanderID),
                    new OracleParameter("PAYPERIODSDATESID", PayPeriodsDatesID)
                });
        }

        /// <summary>
        /// Publishes the salaries of the calendar's open period.
        /// </summary>
        public void PublishSalaryForCurrentPeriod(int OrgId, int PayrollCalanderID)
        {
            DataTable open = GetOpenPeriod(OrgId, PayrollCalanderID, null);
            if (open.Rows.Count == 0)
                throw new CustomException("There is no open period for this payroll");
            SetPublishSalary(OrgId, PayrollCalanderID, Convert.ToInt32(open.Rows[0]["PayPeriodsDatesID"]), 1);
        }

        /// <summary>
        /// Publishes the salaries of the chosen period.
        /// </summary>
        public void PublishPayrollPeriod(RunPayrollModel record)
        {
            SetPublishSalary(record.OrgId, record.PayrollCalanderID, record.PaytimePeriodID, 1);
        }

        /// <summary>
        /// Takes back the publication of the chosen period's salaries.
        /// </summary>
        public void UnPublishPayrollPeriod(RunPayrollModel record)
        {
            SetPublishSalary(record.OrgId, record.PayrollCalanderID, record.PaytimePeriodID, 0);
        }

        /// <summary>
        /// The employees of the payroll calendar who were recruited for a BSR job opening, for the payroll
        /// screen to check before a run (no row: the calendar has no BSR employee).
        /// Inferred: the controller passes only the organisation and the payroll calendar, and the code shows
        /// BSR only as the IS_BSR flag ('Y') of REC_JOB_OPENING_T (CandidateService, the candidate report).
        /// An employee is tied to the opening as those readers tie a candidate: the applicant screening row
        /// whose CNIC is the employee's national identifier, APPLIED_FOR the opening; the calendar's
        /// employees are those assigned to it (Assignments.PayrollCalanderID).
        /// </summary>
        public DataTable GetCheckingBSR(CommonParamsDataModel model)
        {
            string sql = "select distinct e.EmployeeID, e.EmployeeNumber, e.FirstName||' '||e.MiddleName||' '||e.LastName EmployeeName,"
                + " j.JOB_OPENING_ID, j.POSTING_TITLE"
                + " from Assignments a"
                + " inner join Employee e on (e.ORG_ID = a.ORG_ID and to_char(e.EmployeeID) = to_char(a.EmployeeID))"
                + " inner join APPLICANT_SCREENING_HEADER_T s on (s.ORG_ID = e.ORG_ID and s.CNIC = e.NationalIdentifier)"
                + " inner join REC_JOB_OPENING_T j on (j.ORG_ID = s.ORG_ID and to_char(j.JOB_OPENING_ID) = to_char(s.APPLIED_FOR))"
                + " where a.ORG_ID = :ORG_ID and a.PayrollCalanderID = :PAYROLLCALANDERID and j.IS_BSR = 'Y'"
                + " order by e.EmployeeNumber";
            return DB.ExecuteQuery(sql, Keys(model.OrgId, model.PayrollCalanderID));
        }

        /// <summary>
        /// The organisation's active element sets.
        /// </summary>
        public DataTable GetElementSet(BaseDTO model)
        {
            return GetElementSets(new CommonParamsDataModel { OrgId = model.OrgId });
        }
    }
}
