/*
 * Adds, updates and deletes MORTALITY_RATE rows keyed by MORTALITYID, building each statement as
 * SQL text and sending it through DB.ExecuteDML. New keys come from reading the current maximum
 * before the insert.
 */
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.Setups
{
    public class MortalityRateService
    {
        /// <summary>
        /// Built once per instance and reused by add and update; it is appended without quotes, so
        /// the database reads it as SQL text rather than as a literal.
        /// </summary>
        string DateNow = DBSyntax.GetSysdateSyntax();

        
        public void AddMortaility(MortalityRateModel record)
        {
            // NVL turns an empty table's null maximum into 0, so the first row gets id 1.
            string query = "select " + DBSyntax.NVL + "(Max( MORTALITYID),0) MORTALITYID from MORTALITY_RATE";

            DataTable dataTable = new DataTable();
            dataTable = DB.ExecuteQuery(query);
            int MortalityId = int.Parse(dataTable.Rows[0]["MORTALITYID"].ToString()) + 1;
            
            query = "Insert into MORTALITY_RATE (MORTALITYID, YEAR, AGE, RATE, CREATED_BY, CREATED_DATE)";
            // Year, Age and Rate are written without quotes and so are read as numbers.
            query = query + " Values  (" + MortalityId.ToString() + "," + record.Year + "," + record.Age + "," + record.Rate.ToString() + "," +
                "'" + UserGlobals.GetUserName() + "'," + DateNow + ")";

            DB.ExecuteDML(query);
        }

        public void UpdateMortaility(MortalityRateModel record)
        {
            string query = "Update MORTALITY_RATE ";
            query = query + "  set    YEAR = " + record.Year + ", AGE=" + record.Age +", RATE =" + record.Rate.ToString();
            query = query + ", UPDATED_BY = '" + UserGlobals.GetUserName() + "', UPDATED_DATE= " + DateNow;
            query = query + " Where MORTALITYID=" + record.MortalityId.ToString();

            DB.ExecuteDML(query);
        }

        /// <summary>
        /// Removes only the row whose MORTALITYID matches, and leaves other rows with the same year
        /// and age.
        /// </summary>
        public void DeleteMortaility(MortalityRateModel record)
        {
            string query = "Delete MORTALITY_RATE ";
            query = query + " Where MORTALITYID=" + record.MortalityId.ToString();

            DB.ExecuteDML(query);
        }
    }
}
