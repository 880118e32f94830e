/*
 * Stores and reads checklist answers for a company and financial period, keyed by symbol, CIK,
 * year and quarter. Save replaces a key's whole set by deleting it and inserting the records
 * again. GetData reads one key's answers, and GetDataAll lists every key that has answers.
 */
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.Setups
{
    public class QuestionFormService
    {
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// The delete uses only the first record's key, so every stored row for that key is removed
        /// before the records are inserted. Records carrying another key are inserted without their
        /// old rows being cleared. An empty array fails at records[0].
        /// </summary>
        public void Save(QuestionFormModel[] records)
        {
            // The date syntax is built once and reused in every insert.
            string sysDateSyntax = DBSyntax.GetSysdateSyntax();
            QuestionFormModel first = records[0];
            string query = "delete from COMPANY_CCG_CHECKLIST_T ";
            query += " where COMPANY_SYMBOL='" + EscapeSql(first.COMPANY_SYMBOL) + "' ";
            query += " and COMPANY_CIK='" + EscapeSql(first.COMPANY_CIK) + "' ";
            query += " and FIN_YEAR='" + EscapeSql(first.FIN_YEAR.ToString()) + "' ";
            query += " and FIN_QUARTER='" + EscapeSql(first.FIN_QUARTER) + "'";
            DB.ExecuteDML(query);
            // Each insert is issued on its own, with no command shared between statements.
            foreach (QuestionFormModel record in records)
            {
                query = "insert into COMPANY_CCG_CHECKLIST_T (";
                query += "COMPANY_SYMBOL";
                query += ",COMPANY_CIK";
                query += ",FIN_YEAR";
                query += ",FIN_QUARTER";

                query += ",QUESTION_ID";
                query += ",ANSWER";

                query += ",CREATED_BY";
                query += ",CREATION_DATE";
                query += ")";
                query += " values (";
                query += " '" + EscapeSql(record.COMPANY_SYMBOL) + "'";
                query += ", '" + EscapeSql(record.COMPANY_CIK) + "'";
                query += ", '" + EscapeSql(record.FIN_YEAR.ToString()) + "'";
                query += ", '" + EscapeSql(record.FIN_QUARTER) + "'";

                query += ", '" + EscapeSql(record.QUESTION_ID.ToString()) + "'";
                query += ", '" + EscapeSql(record.ANSWER) + "'";

                query += ", '" + UserGlobals.GetUserName() + "'";
                query += ", " + sysDateSyntax;
                query += " )";
                DB.ExecuteDML(query);
            }

        }

        /// <summary>
        /// Only the four key fields of the passed model are read.
        /// </summary>
        public DataTable GetData(QuestionFormModel first)
        {
            
            string query = "select QUESTION_ID, ANSWER from COMPANY_CCG_CHECKLIST_T ";
            query += " where COMPANY_SYMBOL='" + EscapeSql(first.COMPANY_SYMBOL) + "' ";
            query += " and COMPANY_CIK='" + EscapeSql(first.COMPANY_CIK) + "' ";
            query += " and FIN_YEAR='" + EscapeSql(first.FIN_YEAR.ToString()) + "' ";
            query += " and FIN_QUARTER='" + EscapeSql(first.FIN_QUARTER) + "'";
             return DB.ExecuteQuery(query);

        }
        public DataTable GetDataAll()
        {
            string query = "select distinct COMPANY_SYMBOL,COMPANY_CIK,FIN_YEAR,FIN_QUARTER from COMPANY_CCG_CHECKLIST_T ";
            // desc applies only to FIN_QUARTER, so years run ascending while quarters run
            // descending within each year.
            query += " order by FIN_YEAR,FIN_QUARTER desc";
            return DB.ExecuteQuery(query);
        }
    }
}
