/*
 * Keeps the percentages of a policy's beneficiaries from adding up to more than 100 before a row
 * is inserted or updated. Both save hooks hand the record to one check, which sums the percentages
 * already stored for the same ORG_ID and POLICY_NUMBER and adds the record's own. An update also
 * passes its beneficiary code, so its stored row is not counted twice. Queries run on the caller's
 * connection and transaction.
 */
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPlanBeneficiary : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateBeneficiantPercentage(record, command);

        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // Without the code, the row's old stored percentage would be summed together with its
            // new one.
            ValidateBeneficiantPercentage(record, command, GetColumnValue(record, "INSURED_BENEFICARY_CODE"));
        }

        public void ValidateBeneficiantPercentage(SaveDataModel record, OracleCommand command, string BeneficiaryCode = null)
        {
            string UserName = UserGlobals.GetUserName();
            string OrgId = GetColumnValue(record, "ORG_ID");
            string PolicyNumber = GetColumnValue(record, "POLICY_NUMBER");
            int TotalPercentage = GetTotalBenPercentage(OrgId, PolicyNumber, command, BeneficiaryCode);
            // A null PERCENTAGE counts as 0, and text that is not a whole number makes
            // Convert.ToInt32 throw.
            int percent = System.Convert.ToInt32(GetColumnValue(record, "PERCENTAGE"));
            int finalpercent = 0;
            finalpercent = TotalPercentage + percent;
            // Exactly 100 passes: stored 60 plus new 40 gives 100 and is accepted, while 60 plus
            // 50 gives 110 and throws.
            if (finalpercent > 100)
            { 
                throw new CustomException("The total percentage must less than 100.");
            }
        }

        /// <summary>
        /// The policy's stored percentages; with a beneficiary code (an update), that row's own is left out.
        /// </summary>
        public int GetTotalBenPercentage(string orgId, string policyNumber, OracleCommand command, string beneficiaryCode = null)
        {
            string SQLQuery = "SELECT SUM(PERCENTAGE) FROM INSURED_BENEFICARY_INFO_T WHERE ORG_ID=:p0 and POLICY_NUMBER=:p1";
            string Percentage = (string.IsNullOrEmpty(beneficiaryCode) ? ExecuteBoundQuery(command, SQLQuery, orgId, policyNumber)
                : ExecuteBoundQuery(command, SQLQuery + " and INSURED_BENEFICARY_CODE<>:p2", orgId, policyNumber, beneficiaryCode)).Rows[0][0].ToString();
            // SUM yields NULL when no rows match, which comes back as an empty string and is
            // treated as 0.
            if (!string.IsNullOrEmpty(Percentage))
                return System.Convert.ToInt32(Percentage);
            else
                return 0;
        }

        private static DataTable ExecuteBoundQuery(OracleCommand command, string sql, params string[] values)
        {
            using (OracleCommand query = new OracleCommand(sql, command.Connection))
            {
                // Sharing the transaction lets the query see rows written earlier in the same
                // save.
                query.Transaction = command.Transaction;
                for (int i = 0; i < values.Length; i++)
                    query.Parameters.Add(new OracleParameter("p" + i, (object)values[i] ?? System.DBNull.Value));
                DataTable table = new DataTable();
                using (OracleDataAdapter adapter = new OracleDataAdapter(query))
                    adapter.Fill(table);
                return table;
            }
        }
    }
}
