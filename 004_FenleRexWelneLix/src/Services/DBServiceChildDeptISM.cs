/*
 * Stops an ISM code from being deleted while ticket sub types still refer to it. BeforeDelete
 * counts matching TICKET_SUB_TYPE_T rows for the same org and department, and throws a
 * CustomException if there are any, so the delete never runs in that case.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using System;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildDeptISM : DBService
    {
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            ValidateIsmDependencies(record, command);
        }
        public void ValidateIsmDependencies(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            String DEPT_ID = GetColumnValue(record, "DEPT_ID");
            String ISM_CODE = GetColumnValue(record, "ISM_CODE");


            // Counts the sub types that match all three values: org, department and ISM code. For
            // example, two matching rows give cnt 2 and the delete is refused.
            string q = "SELECT COUNT(TICKET_SUB_TYPE_ID) FROM TICKET_SUB_TYPE_T WHERE ORG_ID=:ORG_ID AND DEPT_ID=:DEPT_ID AND ISM_CODE=:ISM_CODE ";
            OracleParameter[] p = new OracleParameter[] {
                                                        new OracleParameter("ORG_ID",ORG_ID),
                                                        new OracleParameter("BRANCH_ID",DEPT_ID),
                                                        new OracleParameter("MAIN_PRODUCT_CODE",ISM_CODE)
                                                        
                                                        };
            // A COUNT query always returns exactly one row, so Rows[0][0] exists even when nothing
            // matches; its value is then 0.
            int cnt = DB.ExecuteQuery(q, p, command).Rows[0][0].ToString().ToInt32();
            if (cnt > 0)
            {
                throw new CustomException("This ISM is being used in ticket sub type(s). Please delete the related ticket sub type(s) first or remove the dependency.");

            }
        }
    }
}
