/*
 * Returns every LMS_MODULUE_TYPE_T row whose ORG_ID equals model.OrgId, with that value appended
 * straight into the query text rather than bound as a parameter.
 */
using DevExpress.Utils;
using DevExpress.Xpo.DB;
using DevExpress.XtraGrid;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.LMS;

namespace FenleRex.WelneLix.Services.LMS
{
    public class CourseService
    {

        public DataTable GetModuleType(CommonParamsDataModel model)
        {
            StringBuilder queryBuilder = new StringBuilder("sELECT * FROM LMS_MODULUE_TYPE_T WHERE ORG_ID=").Append(model.OrgId);

            return DB.ExecuteQuery(queryBuilder.ToString());
        }
    }
}
