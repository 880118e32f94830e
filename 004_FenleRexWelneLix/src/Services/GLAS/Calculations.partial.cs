/*
 * Holds the state shared by all parts of the calculation service: six decision codes numbered 1 to
 * 6, an issue counter, the count of lives and the calculation mode taken from each run.
 */
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
        #region VARIABLE LIST START

        int DECISION_ABOVE_FCL = 1; int DECISION_OVER_AGE = 2; int DECISION_OVER_AGE_AND_FCL = 3; int DECISION_TOP_UP_COVER = 4;
        int DECISION_UNDER_AGE = 5; int DECISION_BELOW_FCL = 6;
        int Issue_Count = 0;
        /// <summary>
        /// Each calculation process sets this to the number of insured person rows.
        /// </summary>
        int No_Of_Lives = 0;
        string CalcMode = string.Empty;
        #endregion VARIABLE LIST END
    }
}
