/*
 * Stops an update when the first insurance history question is answered "N" while detail rows for
 * the same document and client still exist in INSURANCE_HISTORY_DETAIL_T. The user must delete
 * those rows before the answer can be saved.
 */
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildProposalInsuranceHistory : DBService
    {

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string sql = string.Empty;
            string clientCode = GetColumnValue(record, "CLIENT_CODE");
            DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            string QuestionBeforeInsured = GetColumnValue(record, "QUESTION_1_STATUS");
            // Any other answer, or none, skips the query and lets the update proceed.
            if (!string.IsNullOrEmpty(QuestionBeforeInsured) && QuestionBeforeInsured == "N")
            {
                sql = "SELECT * FROM INSURANCE_HISTORY_DETAIL_T ";
                sql += DB.GetWhereFromParam(docObj.GetWhereParams);
                // The client code is quote-doubled before it is placed in the SQL text, while the
                // document keys are bound as parameters.
                sql += " and CLIENT_CODE='" + (clientCode ?? string.Empty).Replace("'", "''") + "' ";
                DataTable dt = DB.ExecuteQuery(sql, docObj.GetWhereParams, command);
                if (dt.Rows.Count > 0)
                {
                    throw new CustomException("Record found in Insurance Takaful History Detail Tab. Please Delete it first.");
                }
            }
        }

    }
}
