/*
 * Validates a performance plan's dates and weightings before insert or update and, for
 * WEIGHTAGE_TYPE C, rewrites the plan's objective mappings. Both hooks run the same chain in
 * order: multirator dates, plan and appraisal date ranges, the range of each percentage, then
 * their sum; the first rule that fails throws. The rewrite deletes the plan's existing
 * HR_PLAN_OBJETIVE_MAPPING_T rows and inserts one row per entry in custom_field1, all on the
 * caller's connection and transaction.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using System;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPlanSetup : DBService
    {
        public void CheckForDateValidation(SaveDataModel record, OracleCommand command)
        {
            // These five dates are parsed before any rule is checked, whereas the multirate pair
            // is parsed only when both of its values are filled.
            DateTime StartDate = GetColumnValue(record, "START_DATE").ToDateTime("dd/MM/yyyy").Value;
            DateTime EndDate = GetColumnValue(record, "END_DATE").ToDateTime("dd/MM/yyyy").Value;
            DateTime ObjSetEndDate = GetColumnValue(record, "OBJECTIVE_SETTING_END_DATE").ToDateTime("dd/MM/yyyy").Value;
            DateTime AppraisalStartDate = GetColumnValue(record, "APPRAISAL_START_DATE").ToDateTime("dd/MM/yyyy").Value;
            DateTime AppraisalEndDate = GetColumnValue(record, "APPRAISAL_END_DATE").ToDateTime("dd/MM/yyyy").Value;


            if (!string.IsNullOrEmpty(GetColumnValue(record, "MULTIRATE_FROM_DATE")) && !string.IsNullOrEmpty(GetColumnValue(record, "MULTIRATE_TO_DATE")))
            {
                DateTime MultiFromDate = GetColumnValue(record, "MULTIRATE_FROM_DATE").ToDateTime("dd/MM/yyyy").Value;
                DateTime MulitToDate = GetColumnValue(record, "MULTIRATE_TO_DATE").ToDateTime("dd/MM/yyyy").Value;
                if (MultiFromDate > MulitToDate)
                    throw new CustomException("Multirate From Date must be earlier than Multirate To Date ");
                // Both multirate dates must lie inside the appraisal window with both ends
                // included: for example, an appraisal window of 01/03 to 31/03 accepts 01/03 and
                // 31/03 but rejects 01/04.
                if (AppraisalStartDate > MultiFromDate || MultiFromDate > AppraisalEndDate)
                    throw new CustomException("Multriate From Date must be equal or between Appraisal Start and End Date");
                if (AppraisalStartDate > MulitToDate || MulitToDate > AppraisalEndDate)
                    throw new CustomException("Multriate To Date must be equal or between Appraisal Start and End Date");
            }
            // The plan range checks are inclusive, so an objective setting end date equal to
            // END_DATE passes.
            if (ObjSetEndDate < StartDate || ObjSetEndDate > EndDate)
                throw new CustomException("Objective setting end date must fall between plan start and end date.");
            if (AppraisalStartDate < StartDate || AppraisalStartDate > EndDate)
                throw new CustomException("Appraisal Start Date must fall between Plan start and end date.");
            // Together these rules fix the order StartDate ≤ ObjSetEndDate ≤ AppraisalStartDate ≤
            // AppraisalEndDate, with the appraisal start also no later than EndDate.
            if (AppraisalStartDate < ObjSetEndDate)
                throw new CustomException("Appraisal Start date can not be earlier than objective setting end date.");
            if (AppraisalEndDate < AppraisalStartDate)
                throw new CustomException("Appraisal End date can not be earlier than Appraisal Start date.");
        }

        public void CheckForNumberValidation(SaveDataModel record, OracleCommand command)
        {
            int CompetencyPercentage = System.Convert.ToInt32(GetColumnValue(record, "COMPETENCY_PERCENTAGE"));
            int ObjectivePercentage = System.Convert.ToInt32(GetColumnValue(record, "OBJECTIVE_PERCENTAGE"));
            // Each percentage is checked on its own here; CheckForTotalCount then requires the
            // pair to add up to exactly 100, so 40 and 60 pass while 40 and 50 fail.
            if (CompetencyPercentage <= 0 || CompetencyPercentage > 101)
            {
                throw new CustomException("Competency Percentage must be between 1 to 100.");
            }
            if (ObjectivePercentage <= 0 || ObjectivePercentage > 101)
            {
                throw new CustomException("Objective Percentage must be between 1 to 100.");
            }
        }

        public void CheckForTotalCount(SaveDataModel record, OracleCommand command)
        {
            int CompetencyPercentage = System.Convert.ToInt32(GetColumnValue(record, "COMPETENCY_PERCENTAGE"));
            int ObjectivePercentage = System.Convert.ToInt32(GetColumnValue(record, "OBJECTIVE_PERCENTAGE"));
            int TotalPercentage = CompetencyPercentage + ObjectivePercentage;
            if (TotalPercentage != 100)
            {
                throw new CustomException("Sum of Competency Percentage and Objective Percentage must be 100.");
            }
        }

        public void CheckMultiratorDates(SaveDataModel record, OracleCommand command)
        {
            // Multirator dates are required only when MULTIRATOR holds a value; an empty
            // MULTIRATOR skips this check entirely.
            string multriator = GetColumnValue(record, "MULTIRATOR");
            if (!string.IsNullOrEmpty(multriator))
            {
                string MultiratorFromDate = GetColumnValue(record, "MULTIRATE_FROM_DATE");
                if (string.IsNullOrEmpty(MultiratorFromDate))
                    throw new CustomException("Please enter multirator from date");
                string MultiratorToDate = GetColumnValue(record, "MULTIRATE_TO_DATE");
                if (string.IsNullOrEmpty(MultiratorToDate))
                    throw new CustomException("Please enter multirator to date");

                DateTime MFromDate = MultiratorFromDate.ToDateTime("dd/MM/yyyy").Value;
                DateTime MToDate = MultiratorToDate.ToDateTime("dd/MM/yyyy").Value;
                if (MFromDate > MToDate)
                    throw new CustomException("Multirator From Date Can not be after Multirator To Date");
            }
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // Running CheckMultiratorDates first means a missing multirator date is reported
            // before CheckForDateValidation, which skips the multirate rules when either date is
            // empty.
            CheckMultiratorDates(record, command);
            CheckForDateValidation(record, command);
            CheckForNumberValidation(record, command);
            CheckForTotalCount(record, command);
            // Only WEIGHTAGE_TYPE C rewrites the objective mappings; other types leave any stored
            // mappings untouched.
            if (GetColumnValue(record, "WEIGHTAGE_TYPE") == "C")
            {
                AddObjective(record, command);
            }
        }

        public void AddObjective(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string PLAN_SETUP_ID = GetColumnValue(record, "PLAN_SETUP_ID");

            //delete existing records
            string SQL = "delete from HR_PLAN_OBJETIVE_MAPPING_T where ORG_ID=:p0 AND PLAN_SETUP_ID=:p1";
            // Deleting first makes the rewrite replace the mappings rather than add to them, so
            // removed entries disappear and re-saving the same list gives the same rows.
            ExecuteBoundDml(command, SQL, ORG_ID, PLAN_SETUP_ID);
            int count = 0;
            // custom_field1 holds entries separated by '/', each in the form type|value. For
            // example, A|10/B|20 yields two rows with MAPPING_ID 1 and 2, and an entry without a
            // '|' throws at ss[1].
            string[] objective = record.custom_field1.Split('/');
            foreach (string item in objective)
            {
                string[] ss = item.Split('|');
                SQL = "INSERT INTO HR_PLAN_OBJETIVE_MAPPING_T (ORG_ID,PLAN_SETUP_ID,MAPPING_ID,OBJECIVE_TYPE,OBJECTIVE_VALUE,CREATED_BY,CREATION_DATE) VALUES(";
                SQL = SQL + ":p0";
                SQL = SQL + ",:p1";
                SQL = SQL + ",:p2";
                SQL = SQL + ",:p3";
                SQL = SQL + ",:p4";
                SQL = SQL + ",:p5";
                // CREATION_DATE takes the database's current date through DBSyntax rather than a
                // bound value.
                SQL = SQL + "," + DBSyntax.GetSysdateSyntax() + ")";
                // MAPPING_ID is numbered from 1 in list order through the pre-incremented count,
                // and CREATED_BY is the current user.
                ExecuteBoundDml(command, SQL, ORG_ID, PLAN_SETUP_ID, (++count).ToString(), ss[0], ss[1], UserGlobals.GetUserName());
            }
        }

        /// <summary>
        /// Runs one statement on the caller's connection and transaction, binding each value as
        /// :p0, :p1 and so on in argument order, and sending null as DBNull.
        /// </summary>
        private static void ExecuteBoundDml(OracleCommand command, string sql, params string[] values)
        {
            using (OracleCommand dml = new OracleCommand(sql, command.Connection))
            {
                dml.Transaction = command.Transaction;
                for (int i = 0; i < values.Length; i++)
                    dml.Parameters.Add(new OracleParameter("p" + i, (object)values[i] ?? DBNull.Value));
                dml.ExecuteNonQuery();
            }
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // Runs the same validation chain and objective rewrite as BeforeSave, so an update
            // re-checks every rule and, for type C, replaces the mappings again.
            CheckMultiratorDates(record, command);
            CheckForDateValidation(record, command);
            CheckForNumberValidation(record, command);
            CheckForTotalCount(record, command);
            if (GetColumnValue(record, "WEIGHTAGE_TYPE") == "C")
            {
                AddObjective(record, command);
            }
        }
    }
}
