/*
 * Runs as the save hooks for a treaty-detail row in GLAS_TREATY_DTL_SETUP_T. Before a save, it
 * builds a filter from ORG_ID, TREATY_CODE, TREATY_DETAIL_CODE and APPLICATION_ID and passes it to
 * EffectiveDateService. Before an update, it compares the stored row with the incoming record. If
 * UNDWT_BASIS changed, it deletes the requirement-map rows; if MAPPING_TYPE changed, it deletes
 * the volume-discount rows. Every query and delete goes through the OracleCommand handed in by the
 * caller.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Setups;
using System.Data;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceTreatyChild : DBService
    {
        /// <summary>
        /// Wraps the text from SqlText.Literal in single quotes, so every key value enters the
        /// WHERE clauses below as a quoted string literal.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return "'" + SqlText.Literal(value) + "'";
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // The fragment starts with a leading space and Where and has no SELECT: it is only the
            // filter, unlike the full queries built in BeforeUpdate.
            string qury = " Where ORG_ID=" + SqlLiteral(GetColumnValue(record, "ORG_ID"));
            qury += " And TREATY_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_CODE"));
            qury += " And TREATY_DETAIL_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_DETAIL_CODE"));
            qury += " And APPLICATION_ID=" + SqlLiteral(GetColumnValue(record, "APPLICATION_ID"));
            var KeyColumn = "TREATY_DETAIL_CODE";
            var TableName = "GLAS_TREATY_DTL_SETUP_T";
            var d = new EffectiveDateService();
            d.UpdateEndDateonPreviousRecord(qury, KeyColumn, TableName, record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string qury = " select * From GLAS_TREATY_DTL_SETUP_T ";
            qury += " Where ORG_ID=" + SqlLiteral(GetColumnValue(record, "ORG_ID")) + "";
            qury += " And TREATY_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_CODE")) + "";
            qury += " And TREATY_DETAIL_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "";
            qury += " And APPLICATION_ID=" + SqlLiteral(GetColumnValue(record, "APPLICATION_ID")) + "";
            // Reads the row as currently stored, before the update is written, so its values can
            // be compared with the record. When no row matches, no deletes run.
            DataTable dtReinstamentUpd = DB.ExecuteQuery(qury, command);
            string Qurystr = string.Empty;
            if (dtReinstamentUpd.Rows.Count > 0)
            {
                // DBNull becomes an empty string through ToString, so a stored null and an empty
                // incoming value count as equal. Example: stored UNDWT_BASIS A and incoming B
                // clears both requirement-map tables for this treaty detail.
                if (dtReinstamentUpd.Rows[0]["UNDWT_BASIS"].ToString() != GetColumnValue(record, "UNDWT_BASIS"))
                {
                    // The deletes filter only on ORG_ID, TREATY_CODE and TREATY_DETAIL_CODE, so
                    // mapping rows go for every APPLICATION_ID under that detail. The detail map
                    // table is cleared first.
                    Qurystr = "Delete From GLAS_TREATY_REQ_DTL_MAP_T";
                    Qurystr += " Where ORG_ID=" + SqlLiteral(GetColumnValue(record, "ORG_ID")) + "";
                    Qurystr += " And TREATY_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_CODE")) + "";
                    Qurystr += " And TREATY_DETAIL_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "";
                    DB.ExecuteDML(Qurystr, command);

                    Qurystr = "Delete From GLAS_TREATY_REQ_MAP_T";
                    Qurystr += " Where ORG_ID=" + SqlLiteral(GetColumnValue(record, "ORG_ID")) + "";
                    Qurystr += " And TREATY_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_CODE")) + "";
                    Qurystr += " And TREATY_DETAIL_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "";
                    DB.ExecuteDML(Qurystr, command);
                }
            }


            //Clean Data From Rtp Discount
            qury = " select * From GLAS_TREATY_DTL_SETUP_T ";
            // This lookup leaves APPLICATION_ID out, so it may match several rows; only the
            // MAPPING_TYPE of the first returned row is compared.
            qury += " Where ORG_ID=" + SqlLiteral(GetColumnValue(record, "ORG_ID")) + "";
            qury += " And TREATY_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_CODE")) + "";
            qury += " And TREATY_DETAIL_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "";
            dtReinstamentUpd = DB.ExecuteQuery(qury, command);
            if (dtReinstamentUpd.Rows.Count > 0)
            {
                if (dtReinstamentUpd.Rows[0]["MAPPING_TYPE"].ToString() != GetColumnValue(record, "MAPPING_TYPE"))
                {
                    Qurystr = "  Delete From GLAS_TREATY_VOL_DISC_DTL_T";
                    Qurystr += " Where ORG_ID=" + SqlLiteral(GetColumnValue(record, "ORG_ID")) + "";
                    Qurystr += " And TREATY_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_CODE")) + "";
                    Qurystr += " And TREATY_DETAIL_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "";
                    DB.ExecuteDML(Qurystr, command);

                    Qurystr = "Delete From GLAS_TREATY_VOL_DISC_T";
                    Qurystr += " Where ORG_ID=" + SqlLiteral(GetColumnValue(record, "ORG_ID")) + "";
                    Qurystr += " And TREATY_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_CODE")) + "";
                    Qurystr += " And TREATY_DETAIL_CODE=" + SqlLiteral(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "";
                    DB.ExecuteDML(Qurystr, command);
                }
            }

        }



    }
}
