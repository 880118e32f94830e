/*
 * Reads agent administration data from Oracle. One method returns a user's branch mapping rows for
 * an organisation. The other lists every registered agent and adds a comma-separated branch list
 * for approved agents. The listing runs all its queries through one TransactionHandler body on the
 * same command, writing into a DataTable that is captured from the enclosing method and returned
 * after ExecuteTransaction finishes.
 */
using QRCoder;
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using System.Web.UI;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.TransactionHandler;
using FenleRex.BelvaVia.Utils;
using Dapper;
using DevExpress.XtraReports.UI;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.Travel
{
    public class AgentAdminService
    {
        /// <summary>
        /// Filters by organisation and user through bind variables, so the values never enter the
        /// SQL text, and returns every column of the matching mapping rows.
        /// </summary>
        public DataTable GetMappedBranches(string ORG_ID,string USERID)
        {           
            OracleParameter[] paramSearch = {
                new OracleParameter("ORG_ID", ORG_ID),
                new OracleParameter("USERID", USERID)
            };

            string selectQuery = "select * from SM_USER_BRANCH_MAPPING_T WHERE ORG_ID=:ORG_ID AND USERID=:USERID"; 
            
            return DB.ExecuteQuery(selectQuery, paramSearch);
        }
        public DataTable CustomQueryAgentAdmin(int OrgId)
        {
            DataTable dt = new DataTable();
            
            TransactionHandler transactionHandler = new TransactionHandler();
            // The delegate assigns dt in the outer scope, so the table holds data only after
            // ExecuteTransaction has run this body.
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                
                StringBuilder query = new StringBuilder(
                 "SELECT A.*,'' AS BRANCH FROM AGENT_REGISTRATION_T A");                
                
                dt = DB.ExecuteQuery(query.ToString(), command);

                DataTable dt2 = new DataTable();
                string BR = "";
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows that are not approved, or that lack a username, keep the BRANCH value
                    // from the first query.
                    if (dr["IS_APPROVED"] != DBNull.Value && dr["USERNAME"] != DBNull.Value)
                    {                        
                        if (dr["IS_APPROVED"].ToString() == "Y")
                        {                            
                            query = new StringBuilder(
                                "SELECT B.BRANCH_DESC FROM SM_USER_BRANCH_MAPPING_T a left outer join tk_branch_setup_t b on (a.ORG_ID=B.ORG_ID AND A.BRANCH_ID=B.BRANCH_ID)");
                            
                            // Single quotes in the username are doubled so the value stays inside
                            // the string literal, and OrgId, an int, is appended as it is.
                            query.Append(" where a.USERID='").Append(dr["USERNAME"].ToString().Replace("'", "''")).Append("' AND a.ORG_ID=").Append(OrgId);
                            
                            
                            dt2 = DB.ExecuteQuery(query.ToString(), command);
                            BR = "";
                            foreach (DataRow dr2 in dt2.Rows)
                            {
                                // A comma goes before every name after the first, so descriptions
                                // North and South give "North,South".
                                if (!string.IsNullOrEmpty(BR))BR += ",";
                                BR += dr2["BRANCH_DESC"].ToString();
                            }

                            dr["BRANCH"] = BR;

                        }
                    }
                }

            };
            transactionHandler.ExecuteTransaction(transactionBody);
            return dt;
        }
    }
}
