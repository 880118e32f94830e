/*
 * Stops an account matrix header from being deleted while GL_ACCOUNT_MATRIX_DTL_T still holds
 * detail rows with the same ORG_ID and MATRIX_ID, so details must be removed first. The count runs
 * through the delete's own command; the after-save and after-update hooks do nothing.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAccountingMatrixSetup : DBService
    {
        public void CheckForRelatedDetailSetup(SaveDataModel record, OracleCommand command)
        {

            string query = " select count(*) from GL_ACCOUNT_MATRIX_DTL_T ";
            query = query + " where ORG_ID='" + GetColumnValue(record,"ORG_ID")?.Replace("'", "''") + "' ";
            query = query + " and MATRIX_ID='" + GetColumnValue(record,"MATRIX_ID")?.Replace("'", "''") + "' ";
            DataTable dt = DB.ExecuteQuery(query, command);
            // A count(*) query returns exactly one row, so Rows[0] is read directly; any count
            // above zero, such as 1 or 12, blocks the delete.
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The selected record has child records. Please delete the related Account Matrix Detail records first.");
            }
        }

        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            CheckForRelatedDetailSetup(record, command);

        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            
        }
    }
}
