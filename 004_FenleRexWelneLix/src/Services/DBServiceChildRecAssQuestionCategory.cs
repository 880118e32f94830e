/*
 * Blocks deleting a question category while REC_ASSESSMENT_QUEST_T still holds questions under it
 * for the same assessment. BeforeDelete binds ORG_ID, ASSESSMENT_ID and CATEGORY_ID from the
 * record to a parameterized query inside the caller's command. It throws CustomException when any
 * row comes back.
 */
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services
{
    // DBService class
    public class DBServiceChildRecAssQuestionCategory : DBService
    {
        // BeforeDelete
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            StringBuilder sqlQueryCheck = new StringBuilder("SELECT ");
            sqlQueryCheck.Append("* FROM REC_ASSESSMENT_QUEST_T WHERE");
            // The record's CATEGORY_ID is compared with the QUESTION_CATEGORY column. All matching
            // rows are fetched, but the code only checks whether there are any.
            sqlQueryCheck.Append(" ORG_ID=:ORG_ID AND ASSESSMENT_ID=:ASSESSMENT_ID AND QUESTION_CATEGORY=:CATEGORY_ID");

            OracleParameter[] parameters = new OracleParameter[]
           {
                    new OracleParameter("ORG_ID",GetColumnValue(record, "ORG_ID")),
                    new OracleParameter("ASSESSMENT_ID", GetColumnValue(record,"ASSESSMENT_ID")),
                     new OracleParameter("CATEGORY_ID",GetColumnValue(record, "CATEGORY_ID"))

           };

            DataTable dataTable = DB.ExecuteQuery(sqlQueryCheck.ToString(), parameters, command);
            if (dataTable.Rows.Count > 0)
                throw new CustomException("Question exist for this category. It can't be deleted.");
        }
        
    }
}
