/*
 * Reads the active risk profile factors, ordered by FACTOR_ID, as a DataTable.
 * QuestionnaireService.GetCheckList returns this table as RiskProfileFactor.
 */
using System.Data;
using System.Web;
using FenleRex.DordaTia.Utils;
using System.Web.UI;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.RiskManagement;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.RiskManagement {
    public class RiskProfileFactorService
    {
        #region Datatable Methods


        public DataTable GetActiveData()
        {
            string strQry = "SELECT * FROM PF_RISK_PROFILE_FACTOR_T where active='Y' order by FACTOR_ID ";
            return DB.ExecuteQuery(strQry);
        }
        #endregion
    }
}
