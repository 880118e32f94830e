/*
 * Keeps a business class's country and agent mapping tables in step with the record being saved,
 * and clears dependent rows before the class is deleted. Each save or update first deletes every
 * mapping row for the record's ORG_ID and B_CLASS_CODE, then inserts one row per selected value:
 * countries come from MappingValues1 and agents from MappingValues2. DeleteChildRecords is the
 * shared helper behind both the refill and the delete hook. Because it filters on those two key
 * columns, every table passed to it must have them. Every statement runs through the caller's
 * command.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildBusinessClassCountryMapping : DBService
    {
        /// <summary>
        /// The table name is concatenated into the SQL text, while the two key values are bound as
        /// parameters. The callers in this class pass only fixed table names. No matching rows
        /// simply means nothing is deleted.
        /// </summary>
        public void DeleteChildRecords(SaveDataModel record, string TableName, OracleCommand command)
        {
            string strQuery = "delete from " + TableName + " where ";
            strQuery = strQuery + " ORG_ID=:ORG_ID ";
            strQuery = strQuery + " and  B_CLASS_CODE=:B_CLASS_CODE ";
            OracleParameter[] queryParams = new OracleParameter[] {
                        new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                        new OracleParameter("B_CLASS_CODE", GetColumnValue(record, "B_CLASS_CODE"))
                    };
            DB.ExecuteDML(strQuery, queryParams, command);
        }
        public void SaveCountryMapping(SaveDataModel record, OracleCommand command)
        {
            // The sysdate expression is fetched once and spliced into each insert as SQL text, so
            // CREATION_DATE is computed by the database rather than bound.
            string sysDate = DBSyntax.GetSysdateSyntax();
            // This is a replace-all: clearing first means a deselected country disappears and a
            // kept one is inserted again, with no comparison of old and new lists.
            DeleteChildRecords(record, "TK_BUS_CLASS_CNTRY_MAP_T", command);

            string[] arrCountries = record.MappingValues1;
            // A null or empty list leaves the class with no country rows, because the delete above
            // has already run.
            if (arrCountries != null && arrCountries.Length > 0)
            {
                for (int i = 0; i < arrCountries.Length; i++)
                {
                    string strQuery = "insert into TK_BUS_CLASS_CNTRY_MAP_T (";
                    strQuery = strQuery + "ORG_ID";
                    strQuery = strQuery + ",B_CLASS_CODE";
                    strQuery = strQuery + ",COUNTRY_CODE";
                    strQuery = strQuery + ",CREATION_DATE";
                    strQuery = strQuery + ",CREATED_BY";
                    strQuery = strQuery + ") values (";
                    strQuery = strQuery + ":ORG_ID";
                    strQuery = strQuery + ", :B_CLASS_CODE";
                    strQuery = strQuery + ", :COUNTRY_CODE";
                    strQuery = strQuery + ", " + sysDate;
                    strQuery = strQuery + ", :CREATED_BY";
                    strQuery = strQuery + ")";
                    OracleParameter[] queryParams = new OracleParameter[] {
                        new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                        new OracleParameter("B_CLASS_CODE", GetColumnValue(record, "B_CLASS_CODE")),
                        new OracleParameter("COUNTRY_CODE", arrCountries[i]),
                        new OracleParameter("CREATED_BY", UserGlobals.GetUserName())
                    };
                    // One insert per array entry. The loop does not collapse repeated codes, so
                    // whether a repeat succeeds depends on the table's constraints.
                    DB.ExecuteDML(strQuery, queryParams, command);
                }
            }
        }
        public void SaveAgentMapping(SaveDataModel record, OracleCommand command)
        {
            string sysDate = DBSyntax.GetSysdateSyntax();
            // This is the same replace-all pattern as SaveCountryMapping, applied to the agents
            // table and fed from MappingValues2.
            DeleteChildRecords(record, "TK_BUS_CLASS_AGENTS_T", command);

            string[] arrAgents = record.MappingValues2;
            if (arrAgents != null && arrAgents.Length > 0)
            {
                for (int i = 0; i < arrAgents.Length; i++)
                {
                    string strQuery = "insert into TK_BUS_CLASS_AGENTS_T (";
                    strQuery = strQuery + "ORG_ID";
                    strQuery = strQuery + ",B_CLASS_CODE";
                    strQuery = strQuery + ",AGENT_CODE";
                    strQuery = strQuery + ",CREATION_DATE";
                    strQuery = strQuery + ",CREATED_BY";
                    strQuery = strQuery + ") values (";
                    strQuery = strQuery + ":ORG_ID";
                    strQuery = strQuery + ", :B_CLASS_CODE";
                    strQuery = strQuery + ", :AGENT_CODE";
                    strQuery = strQuery + ", " + sysDate;
                    strQuery = strQuery + ", :CREATED_BY";
                    strQuery = strQuery + ")";
                    OracleParameter[] queryParams = new OracleParameter[] {
                        new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                        new OracleParameter("B_CLASS_CODE", GetColumnValue(record, "B_CLASS_CODE")),
                        new OracleParameter("AGENT_CODE", arrAgents[i]),
                        new OracleParameter("CREATED_BY", UserGlobals.GetUserName())
                    };
                    DB.ExecuteDML(strQuery, queryParams, command);
                }
            }
        }
        /// <summary>
        /// Runs after the parent row is written. It refills country mappings, then agent mappings,
        /// and each touches only its own table.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            SaveCountryMapping(record, command);
            SaveAgentMapping(record, command);
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            SaveCountryMapping(record, command);
            SaveAgentMapping(record, command);
        }
        /// <summary>
        /// Runs before the parent row is removed. It deletes, in the listed order, rows keyed by
        /// the same ORG_ID and B_CLASS_CODE from eight tables. If one delete throws, the later ones
        /// are not executed.
        /// </summary>
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            // Delete child records first
            DeleteChildRecords(record, "TK_SUB_CLASS_CLAUSES_T", command);
            DeleteChildRecords(record, "TK_CLAUSES_SETUP_T", command);
            DeleteChildRecords(record, "TK_SUB_CLASS_FACTORS_T", command);
            DeleteChildRecords(record, "TK_CUSTOM_FORMS_FIELDS_T", command);
            DeleteChildRecords(record, "TK_CUSTOM_FORMS_SETUP_T", command);
            DeleteChildRecords(record, "TK_SUB_CLASS_SETUP_T", command);

            // Delete existing mappings
            DeleteChildRecords(record, "TK_BUS_CLASS_CNTRY_MAP_T", command);
            DeleteChildRecords(record, "TK_BUS_CLASS_AGENTS_T", command);
        }
    }
}
