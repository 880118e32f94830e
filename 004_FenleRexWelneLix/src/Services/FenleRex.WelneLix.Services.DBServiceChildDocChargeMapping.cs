/*
 * Before a charge row is added to a document, counts GLAS_DOC_CHARGES_T rows matching the
 * condition text from CyveNo.PMDService.GetDocPK plus the CHARGE_CODE, and throws "Charge already
 * exist" if any are found, so each charge code appears once per document. The query runs through
 * the save's command.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildDocChargeMapping : DBService
    {

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateChargeExist(record, command);
        }

        public void ValidateChargeExist(SaveDataModel record, OracleCommand command)
        {
            StringBuilder qGetCount = new StringBuilder(" select count(*) from GLAS_DOC_CHARGES_T ");
            qGetCount.Append(" Where  ");
            // This text is placed directly after Where, so it must form a complete condition for
            // the AND clause that follows.
            qGetCount.Append(CyveNo.PMDService.GetDocPK(record));
            qGetCount.Append(" AND CHARGE_CODE= '").Append(GetColumnValue(record, "CHARGE_CODE")?.Replace("'", "''")).Append("'  ");
            DataTable dt = DB.ExecuteQuery(qGetCount.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                    throw new CustomException("Charge already exist");
            }
        }
    }
}
