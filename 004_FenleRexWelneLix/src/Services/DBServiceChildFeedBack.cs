/*
 * Prevents deleting a feedback entry that still has questions in LMS_FEEDBACK_QUESTIONS_T for the
 * same org and feedback ID.
 */
using System;
using System.Linq;
using System.Text;

using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildFeedBack : DBService
    {
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            StringBuilder sSql = new StringBuilder(" select count(*) from LMS_FEEDBACK_QUESTIONS_T ");
            sSql.Append(" Where  ");
            sSql.Append(" ORG_ID= :ORG_ID");
            sSql.Append(" AND FEEDBACK_ID= :FEEDBACK_ID");
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                                                              new OracleParameter("FEEDBACK_ID", GetColumnValue(record, "FEEDBACK_ID")) };
            // The count runs on the caller's command.
            DataTable dt = DB.ExecuteQuery(sSql.ToString(), param, command);
            if (dt.Rows.Count > 0)
            {
                Int32 Cnt = Convert.ToInt32(dt.Rows[0][0]);
                // A single remaining question is enough to block the delete, so the questions must
                // be removed first.
                if (Cnt > 0) // Those Records cannot be delete selected feedback type has quiz not empty 
                    throw new FenleRex.DordaTia.Utils.CustomException("This Feedback is not Empty ");
            }
          
        }
    }
}
