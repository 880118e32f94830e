/*
 * Runs read-only lookup queries for plan setup screens, each scoped by organization. Most return
 * CODE/DESCRIPTION pairs for competency templates, objective templates and active rating scales.
 * The others return a plan's saved objective mappings and the status values defined in the general
 * parameter setup. Every query is built as SQL text with quoted arguments and run through
 * DB.ExecuteQuery.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;

namespace FenleRex.WelneLix.Services.PlanSetup
{
    public class PlanSetupServices
    {
        /// <summary>
        /// Doubles embedded single quotes and wraps the value in quotes; null becomes ''.
        /// </summary>
        private static string Quote(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }
        public System.Data.DataTable GetCompetencyTemplates(string ORG_ID)
        {
            
            // DISTINCT collapses template rows that share the same ID and name into one lookup
            // entry.
            string sql = "select distinct ";
            sql += " COMPETENCY_ID as CODE,";
            sql += " COMPETENCY_NAME as DESCRIPTION";
            sql = sql + " from HR_COMPETENCY_TEMPLATE_T WHERE ORG_ID=" + Quote(ORG_ID);
            return DB.ExecuteQuery(sql);
        }
        public System.Data.DataTable GetObjectiveTemplates(string ORG_ID)
        {
            
            string sql = "select distinct ";
            sql += " OBJECTIVE_ID as CODE,";
            sql += " OBJECTIVE_NAME as DESCRIPTION";
            sql = sql + " from HR_OBJECTIVE_TEMPLATE_T WHERE ORG_ID=" + Quote(ORG_ID);
            return DB.ExecuteQuery(sql);
        }
        public System.Data.DataTable GetRatingScales(string ORG_ID)
        {
         
            string sql = "select distinct ";
            sql += " s.RATING_ID as CODE,";
            sql += " s.RATING_NAME as DESCRIPTION";
            sql += " from HR_RATING_SCALE_T s";
            // Only scales with RATING_STATUS '1' are offered.
            sql = sql + " where s.RATING_STATUS ='1' AND s.ORG_ID=" + Quote(ORG_ID);
            return DB.ExecuteQuery(sql);
        }

        public System.Data.DataTable GetSavedObjectives(string ORG_ID,string PLAN_ID)
        {

            // The stored OBJECIVE_TYPE column is returned under the alias OBJECTIVE_TYPE.
            string sql = "select OBJECIVE_TYPE OBJECTIVE_TYPE,OBJECTIVE_VALUE from HR_PLAN_OBJETIVE_MAPPING_T where ORG_ID=" + Quote(ORG_ID)+" AND PLAN_SETUP_ID="+Quote(PLAN_ID);
            return DB.ExecuteQuery(sql);
        }

        public System.Data.DataTable GetPlanStatus(string ORG_ID,string APP_ID)
        {

            // Reads the detail values under the parameter header named 'PLAN STATUS'. Because of
            // the left join, a header with no details still returns one row with null ABBREVIATION
            // and DESCRIPTION.
            string sql = "SELECT B.ABBREVIATION,B.DESCRIPTION FROM GEN_PARAM_SETUPHD_T A  ";
            sql += " LEFT JOIN GEN_PARAM_SETUP_DTL_T B ON a.ORG_ID= b.ORG_ID and  a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID";
             sql = sql + " WHERE A.ORG_ID=" + Quote(ORG_ID) + " AND A.APPLICATION_ID=" + Quote(APP_ID) + " AND A.SETUP_NAME='PLAN STATUS'";
      

            return DB.ExecuteQuery(sql);
        }



    }




}
