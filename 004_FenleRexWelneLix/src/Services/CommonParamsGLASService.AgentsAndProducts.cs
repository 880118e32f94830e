/*
 * Reads setup and lookup rows for one organisation: expense-margin loading rates, agent ids and
 * usernames, agent reporting hierarchies, termination and level-change reasons, client codes,
 * branches, underwriting requirements, product categories and sub-product mappings. Most methods
 * follow one pattern: build an OracleParameter array whose names match the :placeholders in the
 * SQL, put the statement together from string pieces, pass both to DB.ExecuteQuery and return its
 * DataTable as is. The scalar lookups instead read the first column of the first row and fall back
 * to 0 or an empty string when there is no row or the value is null. The methods keep no state
 * between calls, and only the channel-partner hierarchy calls another method here
 * (GetAgentIdByUserName).
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using System.Data;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using FenleRex.BelvaVia.Models;
using System.Web.Configuration;
using Oracle.ManagedDataAccess.Client;
namespace FenleRex.WelneLix.Services
{
    public partial class CommonParamsGLASService
    {

        //GetProductExpenseMarginRate
        public DataTable GetProductExpenseMarginRate(CommonParamsDataModel model)
        {
            // Looks up the expense-margin loading percentage for one sub-product and expense code,
            // choosing the header band whose volume range contains the group size. The detail
            // table (a) is matched to its header (b) on org, main product, sub-product and
            // HD_CODE, so a detail row only counts when its header's band fits.
            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                          new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                                          new OracleParameter("TOTAL_PERSON", model.TotalPerson),
                                          new OracleParameter("EXPENSE_CODE", model.ExpenseMarginCode),
                                          };

            // Only LOADING_PERCENTAGE is selected, so callers know which header matched only from
            // the order of the rows.
            string columns = "a.LOADING_PERCENTAGE";
            string tables = "  GLAS_SUB_PROD_EXP_MARGIN_DTL_T a, GLAS_SUB_PROD_EXP_MARGIN_HD_T  b ";
            StringBuilder joins = new StringBuilder(" where  a.Org_id = b.Org_id  ");
            joins.Append(" and a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE  ");
            joins.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE   ");
            joins.Append(" and b.HD_CODE = a.HD_CODE  ");
            joins.Append(" and a.ORG_ID=:ORG_ID ");
            joins.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            joins.Append(" and b.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE");
            // BETWEEN includes both ends. For example, with TOTAL_PERSON = 50, a band 11–50
            // matches and a band 51–100 does not. If the stored bands overlap, several rows come
            // back.
            joins.Append(" AND :TOTAL_PERSON between b.VOLUME_SIZE_FROM and b.VOLUME_SIZE_TO ");
            joins.Append(" AND  a.EXPENSE_CODE=:EXPENSE_CODE");
            joins.Append(" order by a.HD_CODE");
            // The statement reads "select <columns> from <tables> <joins>". The joins text already
            // begins with "where" and ends with the ORDER BY on HD_CODE, so the earliest header
            // comes first.
            string strSql = new StringBuilder("select ").Append(columns).Append(" from ").Append(tables).Append(" ").Append(joins).ToString();

            return DB.ExecuteQuery(strSql, paramObj);
        }

        /// <summary>
        /// Returns the loading percentage for an expense margin code from the organisation-wide
        /// setup table, with no product or volume filter. model.ExpenseMarginCode is bound to
        /// MARGIN_CODE.
        /// </summary>
        public DataTable GetExpenseMarginRate(CommonParamsDataModel model)
        {
            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("MARGIN_CODE", model.ExpenseMarginCode),
                                          };

            string columns = "a.LOADING_PERCENTAGE";
            string tables = " GLAS_EXPENSE_MARGIN_SETUP_T a";
            // Both filters are equality matches, so the result is normally zero or one row. No
            // ORDER BY is applied.
            string joins = " where a.ORG_ID=:ORG_ID";
            joins += " AND a.MARGIN_CODE = :MARGIN_CODE";

            string strSql = new StringBuilder("select ").Append(columns).Append(" from ").Append(tables).Append(" ").Append(joins).ToString();

            return DB.ExecuteQuery(strSql, paramObj);
        }


        /// <summary>
        /// Lists the id and name of every assessment defined for the organisation, unordered.
        /// </summary>
        public DataTable GetAssessment(BaseDTO model)
        {
            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          };
            string sql = "select ASSESSMENT_ID,ASSESSMENT_NAME from REC_ASSESSMENT_T WHERE ORG_ID=:ORG_ID";
            DataTable dt = DB.ExecuteQuery(sql, paramObj);
            return dt;
        }


        /// <summary>
        /// Maps a username (taken from model.User) to an AGENT_ID for the organisation. Only the
        /// first column of the first row is used. Zero stands for both "no such agent" and "agent
        /// id is null", so callers cannot tell these apart.
        /// </summary>
        public int GetAgentIdByUserName(CommonParamsDataModel model)
        {
            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("USER_NAME", model.User),
                                          };
            string sql = "select AGENT_ID FROM AM_AGENT_T WHERE ORG_ID=:ORG_ID and USERNAME=:USER_NAME ";
            DataTable dt = DB.ExecuteQuery(sql, paramObj);
            if (dt.Rows.Count > 0)
            {
                // The DBNull check comes before the conversion because Convert.ToInt32 of the
                // DBNull's text would fail. The value goes through ToString first, so a NUMBER
                // column arrives here as its text form.
                if (dt.Rows[0][0] != DBNull.Value)
                {
                    return (Convert.ToInt32(dt.Rows[0][0].ToString()));
                }
            }
            return 0;
        }
        /// <summary>
        /// Reverse of GetAgentIdByUserName: takes model.AgentId and returns the USERNAME. An empty
        /// string comes back when no row matches or the username is null.
        /// </summary>
        public string GetAgentUserNameByAgentIDs(CommonParamsDataModel model)
        {
            string username = string.Empty;
            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("AGENT_ID", model.AgentId),
                                          };
            string sql = "select USERNAME FROM AM_AGENT_T WHERE ORG_ID=:ORG_ID and AGENT_ID=:AGENT_ID ";
            DataTable dt = DB.ExecuteQuery(sql, paramObj);
            // If duplicate rows exist, only the first row's username is taken.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                {
                    username=dt.Rows[0][0].ToString();
                 }
            }
            return username;
        }
        /// <summary>
        /// Same lookup as GetAgentIdByUserName, but the username comes from
        /// UserGlobals.GetUserName() instead of the model. It returns 0 when the current user is
        /// not an agent in this organisation.
        /// </summary>
        public int GetAgentIdForLoggedInUser(BaseDTO model)
        {
            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("USER_NAME", UserGlobals.GetUserName()),
                                          };
            string sql = "select AGENT_ID FROM AM_AGENT_T WHERE ORG_ID=:ORG_ID and USERNAME=:USER_NAME ";
            DataTable dt = DB.ExecuteQuery(sql, paramObj);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                {
                    return (Convert.ToInt32(dt.Rows[0][0].ToString()));
                }
            }
            return 0;
        }


        /// <summary>
        /// Returns everyone below the given agent in the reporting tree (the agent is bound as
        /// SUPERVISOR_ID). The inner query joins each designation row to its agent name. The LEFT
        /// JOIN keeps designation rows that have no AM_AGENT_T match, and those give a null
        /// AGENT_NAME.
        /// </summary>
        public DataTable GetAgentSupervisorHierarchy(AgentDTO model)
        {
            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId.ToString()),
                                          new OracleParameter("SUPERVISOR_ID", model.AgentId.ToString()),
                                          };
            // DISTINCT covers all three columns (AGENT_ID, AGENT_NAME, LEVEL). An agent reached
            // through two paths at different depths therefore still appears once per depth, while
            // identical repeats collapse.
            string sql = "select distinct B.AGENT_ID, B.AGENT_NAME, LEVEL from ( select A.AGENT_NAME,t.SUPERVISOR_ID,t.AGENT_ID from AM_AGENT_DESIGNATION_T t LEFT JOIN AM_AGENT_T A ON A.ORG_ID=t.ORG_ID AND A.AGENT_ID=t.AGENT_ID ";
            // START WITH SUPERVISOR_ID picks the direct reports as roots (LEVEL 1), and CONNECT BY
            // walks down from each row to the rows that name it as supervisor. For example, if
            // agents 10 and 11 report to 7 and agent 20 reports to 10, starting at 7 gives (10,1),
            // (11,1), (20,2), ordered by LEVEL.
            sql += "WHERE t.ORG_ID=:ORG_ID) B start with SUPERVISOR_ID=:SUPERVISOR_ID CONNECT BY SUPERVISOR_ID=PRIOR AGENT_ID ORDER BY LEVEL ";
            return DB.ExecuteQuery(sql, paramObj);
        }


        /// <summary>
        /// Like GetAgentSupervisorHierarchy, but the designation rows are first limited to one
        /// channel, model and partner. The walk also starts at the agent's own row, so
        /// model.AgentId itself is returned at LEVEL 1 and its direct reports at LEVEL 2.
        /// </summary>
        public DataTable GetAgentSupervisorHierarchyComplete(CommonParamsDataModel model)
        {
            OracleParameter[] paramObj = new OracleParameter[]
            {
             new OracleParameter("ORG_ID",model.OrgId),
             new OracleParameter("CHANNEL_ID",model.ChannelId),
             new OracleParameter("MODEL_ID",model.ModelId),
             new OracleParameter("PARTNER_ID",model.PartnerId),
             new OracleParameter("AGENT_ID_USER",model.AgentId)
            };
            string sql = "select distinct B.AGENT_ID, B.AGENT_NAME, LEVEL from ( select A.AGENT_NAME,t.SUPERVISOR_ID,t.AGENT_ID from AM_AGENT_DESIGNATION_T t LEFT JOIN AM_AGENT_T A ON A.ORG_ID=t.ORG_ID AND A.AGENT_ID=t.AGENT_ID ";
            // The channel, model and partner filter sits inside the subquery, so the tree is built
            // only from designation rows of that combination. A subordinate recorded under a
            // different partner cuts off that branch of the walk.
            sql += "WHERE t.ORG_ID=:ORG_ID and t.CHANNEL_ID=:CHANNEL_ID and t.MODEL_ID=:MODEL_ID and t.PARTNER_ID=:PARTNER_ID) B start with AGENT_ID=:AGENT_ID_USER CONNECT BY SUPERVISOR_ID=PRIOR AGENT_ID ORDER BY LEVEL ";
            return DB.ExecuteQuery(sql, paramObj);
        }


        /// <summary>
        /// Returns an agent's subordinates within one channel and partner, where model.AgentId may
        /// hold either a numeric id or a username. The optional command is passed straight through
        /// with the SQL. This overload receives no parameter array, so every value is written into
        /// the statement text.
        /// </summary>
        public DataTable GetAgentSupervisorHierarchyAgainstChannelPartner(CommonParamsDataModel model, OracleCommand command = null)
        {
            int agent = 0;
            // A numeric string is used as the id directly. Anything else is treated as a username
            // and resolved through GetAgentIdByUserName. An unknown username resolves to 0, and
            // the walk then starts from SUPERVISOR_ID '0'.
            if (model.AgentId.IsValidStringNumber())
            {
                agent = model.AgentId.ToInt32();
            }
            else
            {
                // This writes into the caller's model, so after the call model.User holds the
                // value from AgentId. GetAgentIdByUserName reads the username only from
                // model.User, which is why the assignment has to come first.
                model.User = model.AgentId;
                agent = GetAgentIdByUserName(model);
            }
            string sql = "select distinct B.AGENT_ID, B.AGENT_NAME, LEVEL from ( select A.AGENT_NAME,t.SUPERVISOR_ID,t.AGENT_ID from AM_AGENT_DESIGNATION_T t LEFT JOIN AM_AGENT_T A ON A.ORG_ID=t.ORG_ID AND A.AGENT_ID=t.AGENT_ID ";
            // The org and agent values are quoted as text, while the channel and partner ids are
            // inserted unquoted as numbers. Unlike GetAgentSupervisorHierarchyComplete, there is
            // no MODEL_ID filter, and the walk starts from the agent's direct reports rather than
            // from the agent itself.
            sql += "WHERE t.ORG_ID='" + model.OrgId.ToString() + "' and t.CHANNEL_ID=" + model.ChannelId.ToString() + " and t.PARTNER_ID=" + model.PartnerId.ToString() + ") B start with SUPERVISOR_ID='" + agent.ToString() + "' CONNECT BY SUPERVISOR_ID=PRIOR AGENT_ID ORDER BY LEVEL ";
            return DB.ExecuteQuery(sql, command);
        }


        /// <summary>
        /// Walks the whole reporting tree under the given supervisor, but returns only rows whose
        /// designation has DESIGNATION_LEVEL '1'. Every column of the joined subquery is returned,
        /// plus LEVEL.
        /// </summary>
        public DataTable GetAgentSupervisorHierarchyWithDesignationLevel1(AgentDTO model)
        {
            string sql = "select B.*,LEVEL from ( select D.DESIGNATION_LEVEL,A.AGENT_NAME,t.SUPERVISOR_ID,t.AGENT_ID from AM_AGENT_DESIGNATION_T t LEFT JOIN AM_AGENT_T A ON A.ORG_ID=t.ORG_ID AND A.AGENT_ID=t.AGENT_ID left join AM_DESIGNATION_T d on t.org_id=d.org_id and t.DESIGNATION_ID = d.DESIGNATION_ID ";
            // In a hierarchical query Oracle applies the non-join WHERE after CONNECT BY. The walk
            // therefore still passes through agents of other designation levels, and only the
            // output is filtered. A level-1 agent sitting under a level-2 agent is still found. A
            // designation row with no match in AM_DESIGNATION_T has a null level, so the filter
            // drops it.
            sql += "WHERE t.ORG_ID=:ORG_ID) B  WHERE B.DESIGNATION_LEVEL='1' start with SUPERVISOR_ID=:SUPERVISOR_ID CONNECT BY SUPERVISOR_ID=PRIOR AGENT_ID ORDER BY LEVEL ";
            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId.ToString()),
                                          new OracleParameter("SUPERVISOR_ID", model.AgentId.ToString()),
                                          };
            return DB.ExecuteQuery(sql, paramObj);
        }


        /// <summary>
        /// Returns every column of the termination reasons for the organisation and termination
        /// type given in model.TerminationType.
        /// </summary>
        public DataTable GetAgentTerminationReason(CommonParamsDataModel model)
        {
            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("TERMINATE_TYPE", model.TerminationType),
                                          };
            string sql = "SELECT * FROM AM_TERMINATION_REASON_T WHERE ORG_ID=:ORG_ID AND TERMINATE_TYPE=:TERMINATE_TYPE";
            return DB.ExecuteQuery(sql, paramObj);
        }

        /// <summary>
        /// Returns every column of the level-change reasons for the organisation. The REASON_TYPE
        /// filter value is taken from model.TerminationType, so callers put the reason type in that
        /// property.
        /// </summary>
        public DataTable GetAgentLevelChangeReason(CommonParamsDataModel model)
        {
            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("REASON_TYPE", model.TerminationType),
                                          };
            string sql = "SELECT * FROM AM_LEVEL_CHANGE_REASON_T WHERE ORG_ID=:ORG_ID AND REASON_TYPE=:REASON_TYPE";
            return DB.ExecuteQuery(sql, paramObj);
        }


        /// <summary>
        /// Maps a username to the CLIENT_CODE of the client set up with that mapped username,
        /// returned as an int. Zero stands for no match or a null code.
        /// </summary>
        public int GetClientIdForLoggedInUser(BaseDTO model,string UserName=null)
        {
            // Only null falls back to the logged-in user. An empty string passed in is kept and
            // looked up as given.
            if (UserName == null)
                UserName = UserGlobals.GetUserName();
            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("MAPPED_USERNAME", UserName),
                                          };
            string sql = "select CLIENT_CODE FROM GLAS_CLIENT_SETUP_T WHERE ORG_ID=:ORG_ID and MAPPED_USERNAME=:MAPPED_USERNAME ";
            DataTable dt = DB.ExecuteQuery(sql, paramObj);
            // Only the first row is read, so if several clients share a mapped username, the
            // result depends on the row order the database returns.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                {
                    return (Convert.ToInt32(dt.Rows[0][0].ToString()));
                }
            }
            return 0;
        }


        /// <summary>
        /// Lists the organisation's branches that are linked to partners, with a DEFAULT_TAG per
        /// branch and a description taken from the sub-ledger account.
        /// </summary>
        public DataTable GetOrgBranch(BaseDTO model)
        {
            OracleParameter[] paramObj = new OracleParameter[]
                                        {
                                         new OracleParameter("ORG_ID", model.OrgId),
                                         new OracleParameter("IS_PARNTER", "0")
                                        };
            // DISTINCT is needed because the same branch can be linked through several partners.
            // NVL turns a missing DEFAULT_TAG into 'N', so the column is never null.
            var sqlBranch = new System.Text.StringBuilder("select DISTINCT nvl(pb.DEFAULT_TAG,'N') DEFAULT_TAG,pb.org_branch_id,sa.SL_DESC as ORG_BRANCH_DESC from AM_PARTNER_T p inner join AM_PARTNER_BRANCHES_T ");
            sqlBranch.Append(" pb on(pb.org_id = p.org_id and pb.partner_id = P.PARTNER_ID)");
            // The branch id must match a sub-ledger account code of type 'LOC' in the same
            // organisation. A branch without such an account is dropped because of the inner join.
            sqlBranch.Append(" INNER join GL_SUBLEDGER_ACCOUNTS sa on (pb.org_branch_id=sa.sl_code and pb.org_id = sa.org_id and sa.sl_type='LOC')");
            sqlBranch.Append(" where p.ORG_ID=:ORG_ID and IS_PARTNER=:IS_PARTNER");

            return DB.ExecuteQuery(sqlBranch.ToString(), paramObj);
        }
        /// <summary>
        /// Lists underwriting requirement codes and descriptions for one application, sorted by
        /// description.
        /// </summary>
        public DataTable GetRequirements(CommonParamsDataModel model)
        {
            OracleParameter[] paramObj = new OracleParameter[]
                 {
                     new OracleParameter("ORG_ID", model.OrgId),
                     new OracleParameter("APPLICATION_ID", model.AppId)
                 };

            string tables = "GLAS_UNDWT_REQ_SETUP_T";
            string columns = "REQ_CODE,DESCRIPTION";
            // The ACTIVE column is wrapped in the DBSyntax.NVL function with 'Y' as the default. A
            // row whose ACTIVE is null therefore counts as active, and only rows with another
            // explicit value are left out.
            string joins = " where " + DBSyntax.NVL + "(ACTIVE,'Y')='Y' and ORG_ID=:ORG_ID and APPLICATION_ID=:APPLICATION_ID order by DESCRIPTION ";

            string strSql = new StringBuilder("select ").Append(columns).Append(" from ").Append(tables).Append(" ").Append(joins).ToString();

            return DB.ExecuteQuery(strSql, paramObj);
        }

        /// <summary>
        /// Lists the organisation's active application categories, sorted by code, with a null
        /// ACTIVE counted as active in the same way as in GetRequirements.
        /// </summary>
        public DataTable GetProductCategory(BaseDTO model)
        {
            OracleParameter[] paramObj = new OracleParameter[]
                 {
                     new OracleParameter("ORG_ID", model.OrgId)
                 };

            string tables = "GLAS_M_APP_CATEGORY_SETUP_T";
            string columns = "CATEGORY_CODE,CATEGORY_DESC";
            string joins = " where " + DBSyntax.NVL + "(ACTIVE,'Y')='Y' and ORG_ID=:ORG_ID order by CATEGORY_CODE ";

            string strSql = new StringBuilder("select ").Append(columns).Append(" from ").Append(tables).Append(" ").Append(joins).ToString();

            return DB.ExecuteQuery(strSql, paramObj);
        }

        /// <summary>
        /// Returns the requirement rows mapped to one sub-product and HD_CODE, in display order,
        /// each with its requirement description for the given application.
        /// </summary>
        public DataTable GetSubProductRequirementDetail(CommonParamsDataModel model)
        {

            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("APPLICATION_ID", model.AppId),
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                                          new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                          new OracleParameter("HD_CODE", model.HDCode),
                                          };

            StringBuilder strSql = new StringBuilder("select a.ORG_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE,a.DISPLAY_ORDER, ");
            strSql.Append("  a.ACTIVE, b.DESCRIPTION " +
                ", a.UW_CODE" +
                ", a.DTL_CODE" +
                ", a.HD_CODE");

            strSql.Append(" from IL_SUB_PROD_REQ_DTL_MAP_T a left join GLAS_UNDWT_REQ_SETUP_T b ");
            // The APPLICATION_ID test sits in the ON clause rather than the WHERE clause. A mapped
            // requirement with no setup row for that application is still returned, just with a
            // null DESCRIPTION, instead of being dropped.
            strSql.Append(" on a.ORG_ID = b.ORG_ID and a.UW_CODE = b.REQ_CODE and b.APPLICATION_ID= :APPLICATION_ID ");

            strSql.Append(" where a.ORG_ID=:ORG_ID ");
            strSql.Append(" and a.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE ");
            strSql.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            strSql.Append(" and a.HD_CODE=:HD_CODE ");

            strSql.Append(" order by a.DISPLAY_ORDER");

            return DB.ExecuteQuery(strSql.ToString(), paramObj);
        }

        /// <summary>
        /// Despite the Set prefix this only reads data. It returns the category mappings of one
        /// sub-product together with each category's description.
        /// </summary>
        public DataTable SetCustomQueryForProductCategory(CommonParamsDataModel model)
        {

            OracleParameter[] paramObj = new OracleParameter[]
                                          {                                          
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                                          new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                          };

            StringBuilder strSql = new StringBuilder("select dpcmt.CATEGORY_CODE ");
            strSql.Append(",dpcmt.CATEGORY_DESC");
            strSql.Append(",a.ORG_ID");
            strSql.Append(",a.MAIN_PRODUCT_CODE");
            strSql.Append(",a.SUB_PRODUCT_CODE");
            strSql.Append(",a.PRODUCT_ID");
            strSql.Append(",a.CATEGORY_CODE ");
            strSql.Append(" from GLAS_M_APP_CATEGORY_SETUP_T dpcmt ");
            // The RIGHT OUTER JOIN keeps every mapping row (a), even when its category code has no
            // setup row. In that case the dpcmt columns are null, and a.CATEGORY_CODE still
            // carries the code.
            strSql.Append(" RIGHT OUTER JOIN IL_PRODUCT_CATEGORIES_MAP_T a ");
            strSql.Append(" ON dpcmt.ORG_ID = a.ORG_ID and dpcmt.CATEGORY_CODE=a.CATEGORY_CODE ");

            strSql.Append(" where a.ORG_ID=:ORG_ID ");
            strSql.Append(" and a.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE ");
            strSql.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");

            return DB.ExecuteQuery(strSql.ToString(), paramObj);
        }

        /// <summary>
        /// Treaty counterpart of GetSubProductRequirementDetail: returns the requirements mapped to
        /// one treaty, treaty detail and HD_CODE, in display order, with the age range columns from
        /// the mapping table.
        /// </summary>
        public DataTable GetTreatyRequirementDetail(CommonParamsDataModel model)
        {

            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("APPLICATION_ID", model.AppId),
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("TREATY_CODE", model.TreatyCode),
                                          new OracleParameter("TREATY_DETAIL_CODE", model.TreatyDetailCode),
                                          new OracleParameter("HD_CODE", model.HDCode),
                                          };

            StringBuilder strSql = new StringBuilder("select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE,a.DISPLAY_ORDER, ");
            strSql.Append("  a.ACTIVE, AGE_FROM , AGE_TO, b.DESCRIPTION " +
                ", a.UW_CODE" +
                ", a.DTL_CODE" +
                ", a.HD_CODE");

            strSql.Append(" from GLAS_TREATY_REQ_DTL_MAP_T a left join GLAS_UNDWT_REQ_SETUP_T b ");
            // As with the sub-product query, the application filter is inside the ON clause, so
            // mapping rows survive with a null description when no setup row matches.
            strSql.Append(" on a.ORG_ID = b.ORG_ID and a.UW_CODE = b.REQ_CODE and b.APPLICATION_ID= :APPLICATION_ID");

            strSql.Append(" where a.ORG_ID= :ORG_ID ");
            strSql.Append(" and a.TREATY_CODE=:TREATY_CODE ");
            strSql.Append(" and a.TREATY_DETAIL_CODE=:TREATY_DETAIL_CODE ");
            strSql.Append(" and a.HD_CODE=:HD_CODE ");

            strSql.Append(" order by a.DISPLAY_ORDER");

            return DB.ExecuteQuery(strSql.ToString(), paramObj);
        }

        /// <summary>
        /// Lists the exclusions mapped to a sub-product with their descriptions.
        /// model.SubProductCode is bound to SUB_PRODUCT_ID.
        /// </summary>
        public DataTable GetSubProductExclusion(ProductDTO model)
        {

            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("SUB_PRODUCT_ID", model.SubProductCode),
                                          };

            StringBuilder strSql = new StringBuilder("select b.ORG_ID,SUB_PRODUCT_ID, a.EX_CODE, DEFAULT_TAG, b.EX_DESC ");
            strSql.Append("  ");

            strSql.Append(" from TK_SUB_PRODUCT_EXCLUSION_MAP_T a, TK_EXCLUSION_SETUP_T b ");
            // This is an inner join in comma form, so a mapped exclusion code with no setup row in
            // the same organisation is not returned.
            strSql.Append(" where  a.ex_code = b.ex_code and a.org_id = b.Org_id ");

            strSql.Append(" and b.ORG_ID=:ORG_ID ");
            strSql.Append(" and a.SUB_PRODUCT_ID=:SUB_PRODUCT_ID");

            strSql.Append(" order by a.EX_CODE");

            return DB.ExecuteQuery(strSql.ToString(), paramObj);
        }

        /// <summary>
        /// Same shape as GetSubProductExclusion, but for conditions. Only condition codes that
        /// exist in TK_CONDITION_SETUP_T are returned, ordered by CN_CODE.
        /// </summary>
        public DataTable GetSubProductCondition(ProductDTO model)
        {

            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("SUB_PRODUCT_ID", model.SubProductCode),
                                          };

            StringBuilder strSql = new StringBuilder("select a.ORG_ID,SUB_PRODUCT_ID, a.CN_CODE, DEFAULT_TAG, b.CN_DESC ");
            strSql.Append("  ");

            strSql.Append(" from TK_SUB_PRODUCT_CONDITION_MAP_T a, TK_CONDITION_SETUP_T b ");
            strSql.Append(" where  a.CN_code = b.CN_code and a.org_id = b.Org_id ");

            strSql.Append(" and b.ORG_ID=:ORG_ID ");
            strSql.Append(" and a.SUB_PRODUCT_ID=:SUB_PRODUCT_ID");

            strSql.Append(" order by a.CN_CODE");

            return DB.ExecuteQuery(strSql.ToString(), paramObj);
        }

        /// <summary>
        /// Returns the commission slabs (size ranges) defined for a main product and sub-product,
        /// ordered by SLAB_ID. The table is read on its own, with no join.
        /// </summary>
        public DataTable GetSubProductCommissionRates(ProductDTO model)
        {

            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                                          new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                          };

            StringBuilder strSql = new StringBuilder("select a.ORG_ID,APPLICATION_ID, a.SLAB_ID, FROM_SIZE, a.TO_SIZE, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE ");
            strSql.Append("  ");

            strSql.Append(" from TK_COMMISSION_SLAB_T a ");
            strSql.Append(" where  ");

            strSql.Append(" a.ORG_ID=:ORG_ID ");
            strSql.Append(" and a.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE ");
            strSql.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");

            strSql.Append(" order by a.SLAB_ID");

            return DB.ExecuteQuery(strSql.ToString(), paramObj);
        }

        /// <summary>
        /// Lists the funds mapped to a sub-product with their share, maximum share, effective dates
        /// and default flag, ordered by fund code. A fund code missing from FUND_SETUP_T drops the
        /// row because of the inner join.
        /// </summary>
        public DataTable GetSubProducFundMapping(ProductDTO model)
        {

            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                                          new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                          };

            StringBuilder strSql = new StringBuilder("select a.ORG_ID,a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.FUND_CODE, a.FUND_SHARE, b.FUND_DESC , a.FUND_SHARE_MAX ");
            // The effective dates come back as text in the DateFormats.DD_MON_YYYY_DASH pattern,
            // which is written into the SQL as a literal. Callers therefore receive strings, not
            // DATE values. A null DEFAULT_TAG is returned as 'N'.
            strSql.Append(" , to_char(EFFECTIVE_START_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') EFFECTIVE_START_DATE, to_char(EFFECTIVE_END_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') EFFECTIVE_END_DATE," + DBSyntax.NVL + "(a.DEFAULT_TAG,'N') DEFAULT_TAG ");
            strSql.Append(" from GLAS_SUB_PRODUCT_FUND_T a, FUND_SETUP_T b ");
            strSql.Append(" where  a.FUND_CODE = b.FUND_CODE and a.org_id = b.Org_id ");

            strSql.Append(" and b.ORG_ID=:ORG_ID ");
            strSql.Append(" and a.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE");
            strSql.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");

            strSql.Append(" order by a.FUND_CODE");

            return DB.ExecuteQuery(strSql.ToString(), paramObj);
        }


        /// <summary>
        /// Lists the rates of a sub-product by rate type with number of years and type description,
        /// ordered by TYPE_ID. Only rate types present in TK_RATE_TYPE_SETUP_T are returned.
        /// </summary>
        public DataTable GetSubProducTakafulRates(ProductDTO model)
        {

            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                                          new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                          };

            StringBuilder strSql = new StringBuilder("select a.ORG_ID,a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TYPE_ID, a.RATE, a.NO_OF_YEARS, b.TYPE_DESC ");
            strSql.Append("  ");

            strSql.Append(" from GLAS_SUB_PRODUCT_RATE_T a, TK_RATE_TYPE_SETUP_T b ");
            strSql.Append(" where  a.TYPE_ID = b.TYPE_ID and a.org_id = b.Org_id ");

            strSql.Append(" and b.ORG_ID=:ORG_ID ");
            strSql.Append(" and a.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE");
            strSql.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");

            strSql.Append(" order by a.TYPE_ID");

            return DB.ExecuteQuery(strSql.ToString(), paramObj);
        }


        /// <summary>
        /// Returns the refund-premium header rows of a sub-product, ordered by HD_CODE.
        /// </summary>
        public DataTable GetSubProductPremiumHead(ProductDTO model)
        {

            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                                          new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                          };

            // The start and end dates are formatted as text in the same DD_MON_YYYY_DASH pattern
            // that GetSubProducFundMapping uses.
            StringBuilder strSql = new StringBuilder("select ORG_ID,MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, HD_CODE, to_char(EFFECTIVE_START_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') EFFECTIVE_START_DATE, to_char(EFFECTIVE_END_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') EFFECTIVE_END_DATE,  REMARKS");
            strSql.Append("  ");

            strSql.Append(" from GLAS_SUB_PROD_REFUND_PREM_HD_T a");
            strSql.Append(" where ");

            strSql.Append(" a.ORG_ID=:ORG_ID ");
            strSql.Append(" and a.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");

            strSql.Append(" order by a.HD_CODE");

            return DB.ExecuteQuery(strSql.ToString(), paramObj);
        }



        /// <summary>
        /// Returns the expense-margin header bands of a sub-product, ordered by HD_CODE. Their
        /// VOLUME_SIZE_FROM and VOLUME_SIZE_TO values are the ranges that
        /// GetProductExpenseMarginRate tests the group size against.
        /// </summary>
        public DataTable GetSubProductHeaderExpense(ProductDTO model)
        {

            OracleParameter[] paramObj = new OracleParameter[]
                                          {
                                          new OracleParameter("ORG_ID", model.OrgId),
                                          new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                                          new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                          };

            StringBuilder strSql = new StringBuilder("select ORG_ID,MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, HD_CODE, VOLUME_SIZE_FROM, VOLUME_SIZE_TO,MINIMUM_LOADING, REMARKS ");
            strSql.Append("  ");

            strSql.Append(" from GLAS_SUB_PROD_EXP_MARGIN_HD_T a");
            strSql.Append(" where ");

            strSql.Append(" a.ORG_ID=:ORG_ID ");
            strSql.Append(" and a.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");

            strSql.Append(" order by a.HD_CODE");

            return DB.ExecuteQuery(strSql.ToString(), paramObj);
        }

    }
}
