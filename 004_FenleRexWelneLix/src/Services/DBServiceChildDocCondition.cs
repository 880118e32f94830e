/*
 * Before insert, rejects a condition code already stored for the same document in
 * GHAS_DOC_BEN_CONDITION_T by throwing a CustomException.
 */
using System;
using System.Linq;
using System.Text;

using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildDocCondition : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateConditionExist(record, command);
           
        }

        public void ValidateConditionExist(SaveDataModel record, OracleCommand command)
        {
            StringBuilder sSql = new StringBuilder(" select count(*) from GHAS_DOC_BEN_CONDITION_T ");
            sSql.Append(" Where  ");
            // The document key condition is the text returned by
            // CyveNo.PMDService.GetDocPK(record). It is placed right after Where, and the
            // COND_CODE condition is joined to it with AND.
            sSql.Append(FenleRex.WelneLix.Services.CyveNo.PMDService.GetDocPK(record));
            sSql.Append(" AND COND_CODE= :COND_CODE  ");
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("COND_CODE", GetColumnValue(record, "COND_CODE")) };
            DataTable dt = DB.ExecuteQuery(sSql.ToString(), param, command);
            // COUNT returns one row, and any count above zero means the code already exists for
            // this document.
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0) 
                    throw new FenleRex.DordaTia.Utils.CustomException("Condition already exist");
            }
        }

    }
}
