/*
 * Creates, updates and lists question forms in PF_QUESTION_FORM_SETUP_T, and lists risk-profile
 * questions of a given type. Save chooses between insert and update based on whether FORM_ID is
 * zero, and text values pass through SqlText before they are quoted into SQL.
 */
using System;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.SystemParameters;

namespace FenleRex.WelneLix.Services.SystemParameters
{
    public class QuestionFormSetupService
    {
        /// <summary>
        /// Doubles every single quote; a null value becomes empty text inside the quotes.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        public void Save(QuestionFormSetupModel record)
        {
            
            string sysdate = DBSyntax.GetSysdateSyntax();
            string query = null;
           
            // A FORM_ID of 0 marks a new form; any other id updates the existing row.
            if (record.FORM_ID==0)
            {
                // The next id is the maximum plus one, with an empty table treated as 0, so the
                // first form gets 1.
                query = "select " + DBSyntax.IsNull("max(FORM_ID)", "0") + "+1 from  PF_QUESTION_FORM_SETUP_T ";
                DataTable tb = DB.ExecuteQuery(query);
                // The new id is written back onto the record, so the caller can use it, for
                // example to save mappings.
                record.FORM_ID = Convert.ToInt32(tb.Rows[0][0].ToString());


                query = "insert into PF_QUESTION_FORM_SETUP_T (FORM_ID,FORM_DESC,ACTIVE,APP_ID,FORM_TYPE,CREATED_BY,CREATION_DATE) ";
                query += " values ('" + record.FORM_ID.ToString() + "','" + SqlText(record.FORM_DESC) + "','" + SqlText(record.ACTIVE) + "','" + SqlText(record.APP_ID) + "','" + SqlText(record.FORM_TYPE) + "','" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'," + sysdate + ") ";
           
            }
            else
            {
                // Only the description and active flag can change; APP_ID and FORM_TYPE keep the
                // values they were inserted with.
                query = "update PF_QUESTION_FORM_SETUP_T set FORM_DESC='" + SqlText(record.FORM_DESC) + "'";
                query += ",ACTIVE='" + SqlText(record.ACTIVE) + "'";
                query += ",LAST_UPDATED_BY='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'";
                query += ",LAST_UPDATE_DATE=" + sysdate;
                query += " where FORM_ID='" + record.FORM_ID.ToString() + "' ";
            }

            DB.ExecuteDML(query);
        }

        public DataTable GetData()
        {
            string query = "select * from PF_QUESTION_FORM_SETUP_T order by FORM_ID ";
            return DB.ExecuteQuery(query);
        }

        public DataTable GetActiveData()
        {
            // Only forms whose ACTIVE is '1' are returned.
            string query = "select * from PF_QUESTION_FORM_SETUP_T where ACTIVE='1' order by FORM_ID ";
            return DB.ExecuteQuery(query);
        }

        public DataTable GetFormInfo(int FormId)
        {
            string query = "select * from PF_QUESTION_FORM_SETUP_T where FORM_ID='" + FormId.ToString() + "'";
            return DB.ExecuteQuery(query);
        }

        public DataTable GetQuestions( string QuesitonType)
        {
            string query = "select RPQ.QUESTION_ID,RPQ.QUESTION_DESC,RPQ.RISK_PROFILE_FACTOR_ID,RPF.FACTOR_DESC ";
            query += " from PF_RISK_PROF_QUESTION_SETUP_T RPQ, PF_RISK_PROFILE_FACTOR_T RPF ";
            // Each question is joined to its risk-profile factor, so questions without a matching
            // factor are left out.
            query += " where RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID and QUESTION_TYPE='" + SqlText(QuesitonType) + "' order by QUESTION_ID";
            return DB.ExecuteQuery(query);
        }
    }
}
