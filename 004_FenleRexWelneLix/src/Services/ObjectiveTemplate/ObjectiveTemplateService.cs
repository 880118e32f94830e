/*
 * Supplies objective templates, active rating scales and rate formulas as DataTables for the
 * objective template screens. Only the rating-scale list is filtered by organisation; the template
 * list and the formula list are not. The formula CODEs from GetRateFormulaForDisplay are the
 * values that template rows join against through OBJECTIVE_RATE_FORMULA.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Microsoft.AspNet.Identity;

namespace FenleRex.WelneLix.Services.ObjectiveTemplate
{
    public class ObjectiveTemplateService
    {
        /// <summary>
        /// Doubles single quotes so the value can go inside a quoted SQL literal; null is returned
        /// as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// No organisation filter is applied, so templates from every organisation come back. The
        /// rating-scale join still matches on each template's own ORG_ID, and rows with no matching
        /// scale or formula are dropped. A status of '1' maps to Active and anything else to
        /// In-Active.
        /// </summary>
        public DataTable GetDataForTable()
        {
            string query = "select ";
            query += " O.OBJECTIVE_ID as ID, ";
            query += " O.OBJECTIVE_NAME as NAME, ";
            query += " c1.RATING_NAME as RATING_SCALE, ";
            query += " c2.DESCRIPTION as RATE_FORMULA, ";
            query += " CASE WHEN o.OBJECTIVE_STATUS = '1' THEN 'Active' Else 'In-Active' End as STATUS ";

            query += " from HR_OBJECTIVE_TEMPLATE_T o ";
            query += " inner join HR_RATING_SCALE_T c1 on O.OBJECTIVE_RATING_SCALE = c1.RATING_ID and c1.ORG_ID = o.ORG_ID ";
            query += " inner join GEN_PARAM_SETUP_DTL_T c2 on O.OBJECTIVE_RATE_FORMULA = c2.CODE ";

            return DB.ExecuteQuery(query);
        }
        public DataTable GetRatingScalesForDisplay(string org_id)
        {
            string query = "select distinct ";
            query += " s.RATING_ID as CODE,";
            query += " s.RATING_NAME as DESCRIPTION";
            query += " from HR_RATING_SCALE_T s";
            query += " where s.RATING_STATUS ='1' and s.ORG_ID='" + EscapeSql(org_id) + "'";
            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Takes only active detail rows under an active header named RATE FORMULA. DISTINCT
        /// collapses repeated CODE/DESCRIPTION pairs.
        /// </summary>
        public DataTable GetRateFormulaForDisplay()
        {
            string query = "select distinct ";
            query += " c.CODE,";
            query += " c.DESCRIPTION";

            query += " from GEN_PARAM_SETUPHD_T p";
            query += " inner join GEN_PARAM_SETUP_DTL_T c on p.SETUP_ID = c.SETUP_ID";

            query += " where p.SETUP_NAME = 'RATE FORMULA' AND p.ACTIVE ='Y' AND c.ACTIVE ='Y' ";

            return DB.ExecuteQuery(query);
        }
    }
}
