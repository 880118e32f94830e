/*
 * Reads every column of the HR_DOB_EMAIL_TEMPLATE_HD_T rows for the model's organisation, with the
 * ORG_ID parameter turned into the WHERE clause by DB.GetWhereFromParam.
 */
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;

namespace FenleRex.WelneLix.Services.HCM
{
    public class BirthdayGreetingService
    {
        public DataTable GetEmailHeader(BaseDTO model)
        {
            OracleParameter[] sqlParams = { new OracleParameter("ORG_ID", model.OrgId) };
            var strSql1 = new StringBuilder("SELECT * FROM HR_DOB_EMAIL_TEMPLATE_HD_T ");
            strSql1.Append(DB.GetWhereFromParam(sqlParams));
            return DB.ExecuteQuery(strSql1.ToString(), sqlParams);
        }
    }
}
