/*
 * After a payroll calendar is saved, generates its monthly pay periods and inserts one
 * PayTimePeriodsDates row per month. AfterSave calls CreatePeriods, which looks up the starting
 * month's name through GetPeriodType and picks the year. It then walks forward month by month,
 * building a SaveDataModel for each period and inserting it on the same command. Every query here
 * runs on the caller's connection and transaction.
 */
using System;
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPayrollSetup : DBService
    {
        public string GetPeriodType(int OrgId, string PeriodTypeID, OracleCommand command)
        {
            string sql = "select  ";
            sql = sql + " b.DESCRIPTION  ";
            sql = sql + " from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b  ";
            sql = sql + " where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID  ";
            sql = sql + " and a.SETUP_ID=b.SETUP_ID  ";
            sql = sql + " and a.APPLICATION_ID='22'  ";
            sql = sql + " and a.ORG_ID=:p0   ";
            sql = sql + " and a.SETUP_NAME='Fiscal Year'  ";
            sql = sql + " and b.ACTIVE='Y'   ";
            sql = sql + " and b.ABBREVIATION=:p1   ";
            sql = sql + " order by b.DESCRIPTION ";

            DataTable dtFSL = ExecuteBoundQuery(command, sql, OrgId.ToString(), PeriodTypeID);
            // Takes DESCRIPTION from the first row; when no active abbreviation matches, Rows[0]
            // throws and the save fails.
            return dtFSL.Rows[0][0].ToString();
        }

        private static DataTable ExecuteBoundQuery(OracleCommand command, string sql, params string[] values)
        {
            using (OracleCommand query = new OracleCommand(sql, command.Connection))
            {
                query.Transaction = command.Transaction;
                for (int i = 0; i < values.Length; i++)
                    query.Parameters.Add(new OracleParameter("p" + i, (object)values[i] ?? DBNull.Value));
                DataTable table = new DataTable();
                using (OracleDataAdapter adapter = new OracleDataAdapter(query))
                    adapter.Fill(table);
                return table;
            }
        }

        public void CreatePeriods(SaveDataModel model, OracleCommand command)
        {
            int OrgID = Convert.ToInt32(GetColumnValue(model, "ORG_ID"));
            // model.MaxValue is used as PayrollCalanderID on every generated period.
            int PayrollCalID = model.MaxValue;
            int NumberOfYears = Convert.ToInt32(GetColumnValue(model, "NumberOfYears"));
            // For example, two years give 24 periods and zero years give none.
            int NumberOfMonths = 12 * NumberOfYears;
            string PeriodType = GetColumnValue(model, "PeriodType");
            string StartMonth = GetPeriodType(OrgID, GetColumnValue(model, "FiscalYear"), command);

            // Defaults to the current year. A FirstPeriodEndDate that parses as dd/MM/yyyy
            // replaces it, and any parse failure is swallowed, so the current year stays.
            int Year = DateTime.Now.Year;
            try
            {
                if (!string.IsNullOrEmpty(GetColumnValue(model, "FirstPeriodEndDate")))
                {
                    DateTime DTMonth = GetColumnValue(model, "FirstPeriodEndDate").ToDateTime("dd/MM/yyyy").Value;
                    Year = DTMonth.Year;
                }
            }
            catch (Exception)
            { }
            // The description is parsed as a full month name: for example, July and year Y give
            // 01/July/Y, the first day of the first period.
            DateTime DT = ("01/" + StartMonth + "/" + Year.ToString()).ToDateTime("dd/MMMM/yyyy").Value;
            DateTime EndDate = DT.AddDays(DateTime.DaysInMonth(DT.Year, DT.Month) - 1);

            DBService Service = new DBService();
            string Status = "Open";
            int m = 1;
            // Period 0 keeps the start month and the status Open; every later period gets the
            // status Future.
            for (int i = 0; i < NumberOfMonths; i++)
            {
                if (i > 0)
                {
                    // Adding the current month's day count moves DT from the 1st of one month to
                    // the 1st of the next; for example, 31 days from 1 July lands on 1 August.
                    DT = DT.AddDays(DateTime.DaysInMonth(DT.Year, DT.Month));
                    Status = "Future";
                    // PeriodNumber m runs from 1 to 12 and goes back to 1 after the twelfth
                    // period, whatever the calendar month is.
                    if (m == 12) m = 1;
                    else m++;
                }
                // The end date is the last day of DT's month; for example, 1 February in a leap
                // year gives 29 February.
                EndDate = DT.AddDays(DateTime.DaysInMonth(DT.Year, DT.Month) - 1);
                string PeriodName = DT.ToString("dd MMM yyyy") + " Calander Month ";

                SaveDataModel strModel = new SaveDataModel();
                strModel.Columns = new string[] { "PayPeriodsDatesID", "PayrollCalanderID", "PeriodName", "PeriodNumber", "PeriodType", "PayrollRunStatus", "ElementSetID", "StartDate", "EndDate", "Year", "Status", "PublishSalary", "ORG_ID" };
                strModel.Values = new string[] { "", PayrollCalID.ToString() ?? "", PeriodName, m.ToString() ?? "", PeriodType, 0.ToString() ?? "", null, DT.ToString("dd/MM/yyyy"), EndDate.ToString("dd/MM/yyyy"), DT.Year.ToString() ?? "", Status, 0.ToString() ?? "", OrgID.ToString() ?? "" };
                strModel.TableName = "PayTimePeriodsDates";
                strModel.snofield = "PayPeriodsDatesID";
                strModel.datefields = "StartDate,EndDate";
                // A key is fetched with GetMaxValue for each row just before its insert query is
                // built and executed on the shared command.
                strModel.MaxValue = Service.GetMaxValue(strModel, command);
                string Query = Service.PrepareInsertQuery(strModel);
                DB.ExecuteDML(Query, command);
            }
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            CreatePeriods(record, command);
        }
    }
}
