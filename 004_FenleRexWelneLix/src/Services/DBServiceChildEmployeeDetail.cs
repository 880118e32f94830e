/*
 * Before a client employee detail row is saved, refuses it if GLAS_CLIENT_EMP_DTL_T already holds
 * the same CNIC_NO for the same CLIENT_CODE.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using System.Data;
using System.Linq;
using System.Web;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildEmployeeDetail : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string q = " select CNIC_NO ";
            q += " from GLAS_CLIENT_EMP_DTL_T  ";
            // The scope is one client, so the same CNIC under a different CLIENT_CODE passes. Only
            // BeforeSave is overridden, so updates are not checked here.
            q = q + " where CLIENT_CODE = :CLIENT_CODE and CNIC_NO = :CNIC_NO ";
            OracleParameter[] p = new OracleParameter[] {
                                                        new OracleParameter("CLIENT_CODE", GetColumnValue(record, "CLIENT_CODE")),
                                                        new OracleParameter("CNIC_NO", GetColumnValue(record, "CNIC_NO"))
                                                        };
            DataTable dt = DB.ExecuteQuery(q, p, command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("Duplicate CNIC Numbers are not allowed");
            }
        }
    }
}
