/*
 * Builds a per-plan, per-employee count of covered members from a flat table whose rows carry
 * PLAN, EMPID, RELATIONSHIP and GENDER columns. Rows are grouped on plan and employee id, the
 * groups are sorted by plan and then by id, and each group becomes one summary row with counts by
 * relationship and gender plus a total.
 */
using System;
using System.Data;
using System.Linq;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Summarizes the covered members per plan and employee.
        /// </summary>
        /// <param name="inputData">The input data.</param>
        /// <returns></returns>
        public DataTable SummarizeCoveredMembers(DataTable inputData)
        {
            // Create a new DataTable to store the summarized data
            DataTable summaryTable = new DataTable();

            // Add columns to the summary table
            summaryTable.Columns.Add("Plan", typeof(string));
            summaryTable.Columns.Add("EmpId", typeof(int));
            summaryTable.Columns.Add("SelfCount", typeof(int));
            summaryTable.Columns.Add("SpouseMaleCount", typeof(int));
            summaryTable.Columns.Add("SpouseFemaleCount", typeof(int));
            summaryTable.Columns.Add("SonCount", typeof(int));
            summaryTable.Columns.Add("DaughterCount", typeof(int));
            summaryTable.Columns.Add("TotalCount", typeof(int));

            // Group the input data by Plan and EMPID
            var groupedData = inputData.AsEnumerable()
                .GroupBy(row => new { Plan = row.Field<string>("PLAN"), EmpId = Convert.ToInt32(row["EMPID"]) })
                .OrderBy(group => group.Key.Plan)
                .ThenBy(group => group.Key.EmpId);

            // Rows fall into the same group when their PLAN strings are equal and their EMPID
            // values convert to the same integer, so a string "42" and an int 42 end up together.
            foreach (var group in groupedData)
            {
                string plan = group.Key.Plan;
                int empId = group.Key.EmpId;

                // These matches are exact and case-sensitive, so a row with "self", or a spouse
                // with any other gender, adds to the total only.
                int selfCount = group.Count(r => r.Field<string>("RELATIONSHIP") == "Self");
                int spouseMaleCount = group.Count(r => r.Field<string>("RELATIONSHIP") == "Spouse" && r.Field<string>("GENDER") == "Male");
                int spouseFemaleCount = group.Count(r => r.Field<string>("RELATIONSHIP") == "Spouse" && r.Field<string>("GENDER") == "Female");
                int sonCount = group.Count(r => r.Field<string>("RELATIONSHIP") == "Son");
                int daughterCount = group.Count(r => r.Field<string>("RELATIONSHIP") == "Daughter");
                // TotalCount counts every row in the group, so it can be larger than the sum of
                // the five category counts.
                int totalCount = group.Count();

                // The values must stay in the same order as the columns added above.
                summaryTable.Rows.Add(plan, empId, selfCount, spouseMaleCount, spouseFemaleCount, sonCount, daughterCount, totalCount);
            }

            // An empty input gives a table that has its columns but no rows.
            return summaryTable;
        }
    }
}
