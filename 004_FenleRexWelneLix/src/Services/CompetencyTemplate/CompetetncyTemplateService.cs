/*
 * Reads competency templates and active rating scales for one organisation as DataTables for
 * display. Each organisation value goes through EscapeSql before it is placed inside a quoted SQL
 * literal.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Microsoft.AspNet.Identity;

namespace FenleRex.WelneLix.Services.CompetencyTemplate
{
    public class CompetetncyTemplateService
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal. For example,
        /// O'Neil becomes O''Neil, and null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// The inner joins drop any template whose rating scale has no match in the same
        /// organisation, and any template whose formula code has no detail row. A COMPETENCY_STATUS
        /// of '1' shows as Active and every other value as In-Active.
        /// </summary>
        public DataTable GetDataForTable(string o)
        {
            string query = "select ";
            query += " O.COMPETENCY_ID as ID, ";
            query += " O.COMPETENCY_NAME as NAME, ";
            query += " c1.RATING_NAME as RATING_SCALE, ";
            query += " c2.DESCRIPTION as RATE_FORMULA, ";
            query += " CASE WHEN o.COMPETENCY_STATUS = '1' THEN 'Active' Else 'In-Active' End as STATUS ";

            query += " from HR_COMPETENCY_TEMPLATE_T o ";
            query += " inner join HR_RATING_SCALE_T c1 on O.COMPETENCY_RATING_SCALE = c1.RATING_ID and c1.ORG_ID = o.ORG_ID ";
            query += " inner join GEN_PARAM_SETUP_DTL_T c2 on O.COMPETENCY_RATE_FORMULA = c2.CODE ";
            query += " where o.ORG_ID='" + EscapeSql(o) + "'";

            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Lists only scales whose RATING_STATUS is '1', returned as CODE/DESCRIPTION pairs.
        /// </summary>
        public DataTable GetRatingScalesForDisplay(string ORG_ID)
        {
            string query = "select distinct ";
            query += " s.RATING_ID as CODE,";
            query += " s.RATING_NAME as DESCRIPTION";
            query += " from HR_RATING_SCALE_T s";
            query += " where s.RATING_STATUS ='1' AND ORG_ID='" + EscapeSql(ORG_ID) + "'";

            return DB.ExecuteQuery(query);
        }
    }
}
