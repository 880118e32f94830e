/*
 * Checks an objective in an employee's performance plan before insert or update. The order is
 * fixed: dates against the plan period, then the percentages, then the running weightage total.
 * The first rule that fails raises a CustomException, and the later checks do not run. The plan's
 * period and WEIGHTAGE_TYPE come from HR_PLAN_SETUP_T, whose PLAN_SETUP_ID is matched against the
 * record's EMPLOYEE_PLAN_ID.
 */
using System;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildMyPerformancePlan : DBService
    {
        public void CheckForDateValidation(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String Query = " select to_char(START_DATE,'" + DateFormats.DD_MM_YYYY + "')START_DATE, to_char(END_DATE,'" + DateFormats.DD_MM_YYYY + "')END_DATE from HR_PLAN_SETUP_T ";
            Query += " where ORG_ID='" + SqlText.Literal(GetColumnValue(record, "ORG_ID")) + "' ";
            Query += " and PLAN_SETUP_ID='" + SqlText.Literal(GetColumnValue(record, "EMPLOYEE_PLAN_ID")) + "' ";


            DataTable tb = DB.ExecuteQuery(Query, command);
            // The plan dates come back as text and are parsed as dd/MM/yyyy. Rows[0] requires the
            // plan row to exist.
            DateTime PLAN_START_DATE = tb.Rows[0][0].ToString().ToDateTime("dd/MM/yyyy").Value;
            DateTime PLAN_END_DATE = tb.Rows[0][1].ToString().ToDateTime("dd/MM/yyyy").Value;
            // The record's START_DATE and TARGET_COMPLETION_DATE are expected as dd/MM/yyyy.
            DateTime START_DATE = GetColumnValue(record, "START_DATE").ToDateTime("dd/MM/yyyy").Value;
            DateTime TARGET_DATE = GetColumnValue(record, "TARGET_COMPLETION_DATE").ToDateTime("dd/MM/yyyy").Value;

            // The bounds are inclusive, so a date equal to the plan start or end passes.
            if (START_DATE < PLAN_START_DATE || START_DATE > PLAN_END_DATE)
            {
                throw new CustomException ("Start Date Must be Between Plan Start and End Date.");
            }
            if (TARGET_DATE < PLAN_START_DATE || TARGET_DATE > PLAN_END_DATE)
            {
                throw new CustomException("Target Date Must be Between Plan  Start and End Date.");
            }

        }
        public void CheckForNumberValidation(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            int WEIGHTAGE = Convert.ToInt32(GetColumnValue(record, "WEIGHTAGE"));
            // Values from 1 to 101 pass; zero, negatives and 102 or more are rejected.
            if (WEIGHTAGE <= 0 || WEIGHTAGE > 101)
            {
                throw new CustomException("Weightage Percentage must be between 1 to 100.");
            }

            // An empty COMPLETION_PERCENTAGE skips this check. A value that is present passes when
            // it is from 0 to 101.
            if (!String.IsNullOrEmpty(GetColumnValue(record, "COMPLETION_PERCENTAGE")))
            {
                int COMPLETION_PERCENTAGE = Convert.ToInt32(GetColumnValue(record, "COMPLETION_PERCENTAGE"));
                if (COMPLETION_PERCENTAGE < 0 || COMPLETION_PERCENTAGE > 101)
                {
                    throw new CustomException("Completion Percentage must be between 1 to 100.");
                }
            }
        }
        public void ValidateWeightageSum(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            #region Without Category
            String ORG_ID = GetColumnValue(record, "ORG_ID");
            String EMPLOYEE_PLAN_ID = GetColumnValue(record, "EMPLOYEE_PLAN_ID");
            String OBJECTIVE_ID = GetColumnValue(record, "OBJECTIVE_ID");
            String USER_ID = GetColumnValue(record, "USER_ID");

            String Query2 = "select WEIGHTAGE_TYPE from hr_plan_setup_t WHERE ORG_ID= '" + SqlText.Literal(ORG_ID) + "' AND PLAN_SETUP_ID='" + SqlText.Literal(EMPLOYEE_PLAN_ID) + "'";
            DataTable DA2 = DB.ExecuteQuery(Query2);
            // A WEIGHTAGE_TYPE of "C" applies a limit per CATEGORY. Any other value applies the
            // overall limit of 100.
            if (DA2.Rows[0][0].ToString() == "C")
            {
                String CAT = GetColumnValue(record, "CATEGORY");
                // When the type is "C" and CATEGORY is empty, no weightage check runs.
                if (!String.IsNullOrEmpty(CAT))
                {
                    // This sums the weightage of the user's other objectives in the same category.
                    // Leaving out OBJECTIVE_ID stops an update from counting its own stored value
                    // alongside the new one, and nvl makes the sum 0 when there are no other
                    // objectives.
                    Query2 = " select " + DBSyntax.NVL + "(sum(WEIGHTAGE),0) FROM HR_EMPLOYEE_PLAN_OBJECTIVES_T WHERE ORG_ID='" + SqlText.Literal(ORG_ID) + "' AND EMPLOYEE_PLAN_ID='" + SqlText.Literal(EMPLOYEE_PLAN_ID) + "' AND USER_ID='" + SqlText.Literal(USER_ID) + "' AND OBJECTIVE_ID!='" + SqlText.Literal(OBJECTIVE_ID) + "' and category='" + SqlText.Literal(CAT) + "'";
                    Int32 Weightage = Convert.ToInt32(DB.ExecuteQuery(Query2).Rows[0][0].ToString());
                    Int32 EnteredWeighage = Convert.ToInt32(GetColumnValue(record, "WEIGHTAGE"));

                    // This is the category's limit for the plan, and Rows[0] requires a mapping
                    // row for that category.
                    Query2 = "SELECT OBJECTIVE_VALUE FROM HR_PLAN_OBJETIVE_MAPPING_T where org_id='"+SqlText.Literal(ORG_ID) + "' and plan_setup_id='"+SqlText.Literal(EMPLOYEE_PLAN_ID) + "' and OBJECIVE_TYPE='"+SqlText.Literal(CAT)+"'";
                    Int32 DefinedWeightage = Convert.ToInt32(DB.ExecuteQuery(Query2).Rows[0][0].ToString());

                    // With 40 already used, a limit of 60 and 25 entered, the total of 65 is
                    // rejected; entering 20 reaches exactly 60 and passes.
                    if (Weightage + EnteredWeighage > DefinedWeightage)
                    {
                        throw new CustomException("Sum Weightage can't be greater than "+ DefinedWeightage);
                    }
                }
            }
            else
            {
                // This is the same sum without the category filter, covering all of the user's
                // other objectives in the plan.
                Query2 = " select " + DBSyntax.NVL + "(sum(WEIGHTAGE),0) FROM HR_EMPLOYEE_PLAN_OBJECTIVES_T WHERE ORG_ID='" + SqlText.Literal(ORG_ID) + "' AND EMPLOYEE_PLAN_ID='" + SqlText.Literal(EMPLOYEE_PLAN_ID) + "' AND USER_ID='" + SqlText.Literal(USER_ID) + "' AND OBJECTIVE_ID!='" + SqlText.Literal(OBJECTIVE_ID) + "'";
                Int32 Weightage = Convert.ToInt32(DB.ExecuteQuery(Query2).Rows[0][0].ToString());
                Int32 EnteredWeighage = Convert.ToInt32(GetColumnValue(record, "WEIGHTAGE"));
                // 80 already used plus 30 entered gives 110 and is rejected; 80 plus 20 gives 100
                // and passes.
                if (Weightage + EnteredWeighage > 100)
                {
                    throw new CustomException("Sum Weightage can't be greater than 100");
                }
            }
            #endregion
        }

        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            CheckForDateValidation(record, command);
            CheckForNumberValidation(record, command);
            ValidateWeightageSum(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            CheckForDateValidation(record, command);
            CheckForNumberValidation(record, command);
            ValidateWeightageSum(record, command);
        }
    }
}
