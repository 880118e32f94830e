/*
 * Before a new occupation benefit mapping is inserted, builds a WHERE clause for the record's org,
 * occupation code, application and benefit code. It passes that clause, the key column SERIAL_NO
 * and the table IL_OC_BENEFIT_MAPPING_T to EffectiveDateService.UpdateEndDateonPreviousRecord,
 * together with the record and the command.
 */
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Services.Setups;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildOccupationBenefitMapping : DBService
    {
        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // The clause starts with " where" and closes its last quote, and each value goes
            // through SqlText.Literal. The receiving method gets the clause ready to append.
            string condition = new StringBuilder(" where ORG_ID='").Append(SqlText.Literal(this.GetColumnValue(record, @"ORG_ID")))
                                                 .Append("' and OCCUPATION_CODE='").Append(SqlText.Literal(this.GetColumnValue(record, @"OCCUPATION_CODE")))
                                                 .Append("' and APPLICATION_ID='").Append(SqlText.Literal(this.GetColumnValue(record, @"APPLICATION_ID")))
                                                 .Append("' and BENEFIT_CODE='").Append(SqlText.Literal(this.GetColumnValue(record, @"BENEFIT_CODE")))
                                                 .Append("' ").ToString();

            string keyColumn = "SERIAL_NO";
            string tableName = "IL_OC_BENEFIT_MAPPING_T";


            new EffectiveDateService().UpdateEndDateonPreviousRecord(condition, keyColumn, tableName, record, command);

        }

    }
}
