/*
 * Reads agency-management data from an Oracle database and returns each result as a DataTable. The
 * data covers agents, partners, channels, models, designations, branches, bank accounts, addresses
 * and persistency figures. Nearly every method builds its own SQL text from a
 * CommonParamsDataModel, mostly with bound OracleParameters, and runs it through DB.ExecuteQuery.
 * ExportExcel writes an agent's assigned branches and the partner's full branch list to a
 * two-sheet workbook. SaveAgentHierarchy logs a supervisor change inside a TransactionHandler
 * transaction. GetAgentBranchId follows partner-branch mapping rows on the caller's command to
 * find an organisation branch.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using static FenleRex.DordaTia.Utils.TransactionHandler;
using FenleRex.WelneLix.Models.AgencyManagement;

namespace FenleRex.WelneLix.Services.AgencyManagement
{
    /// <summary>
    /// Holds no fields, so calls do not share state and instances can be created freely. The only
    /// required call orders are inside single methods: the ID read before the insert in
    /// SaveAgentHierarchy, and the chain of lookups in GetAgentBranchId.
    /// </summary>
    public class AgentSetupService
    {
        /// <summary>
        /// Runs two queries, then builds the workbook in memory and saves it to FilePath combined
        /// with FileName. Sheet1 lists the branch IDs assigned to the agent under this org and
        /// partner. Sheet2 lists every branch of the partner with its group and region names. The
        /// three integer IDs are written straight into the SQL text as numbers.
        /// </summary>
        public void ExportExcel(int ORG_ID, int PARTNER_ID, int AGENT_ID, string FilePath, string FileName)
        {
            // The same builder is cleared and reused for the second query, so the first DataTable
            // has to be fetched before the text is rebuilt.
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("SELECT BRANCH_ID ");
            strBuilder.Append("FROM AM_AGENT_PARTNER_BRANCHES_T ");
            strBuilder.Append("WHERE ORG_ID = " + ORG_ID + " ");
            strBuilder.Append("AND PARTNER_ID = " + PARTNER_ID + " ");
            strBuilder.Append("AND AGENT_ID = " + AGENT_ID + " ");
            // dt holds one BRANCH_ID row per branch linked to this agent for the org and partner,
            // and it fills Sheet1 below.
            DataTable dt = DB.ExecuteQuery(strBuilder.ToString());

            strBuilder.Clear();
            strBuilder.Append("SELECT b.PARTNER_ID, ");
            strBuilder.Append("p.PARTNER_NAME, ");
            strBuilder.Append("b.ORG_ID, ");
            strBuilder.Append("b.PARTNER_BRANCH_ID, ");
            strBuilder.Append("b.PARTNER_BRANCH_NAME, ");
            // BRANCH_NAME joins ID and name with a dash and two spaces; for example, branch 12
            // named North gives '12-  North'.
            strBuilder.Append("b.PARTNER_BRANCH_ID || '-  ' || b.PARTNER_BRANCH_NAME AS BRANCH_NAME, ");
            strBuilder.Append("G.PARTNER_GROUP_ID, ");
            strBuilder.Append("G.GROUP_NAME, ");
            strBuilder.Append("R.PARTNER_REGION_ID, ");
            strBuilder.Append("R.PARTNER_REGION_NAME ");
            strBuilder.Append("FROM AM_PARTNER_BRANCHES_T b ");
            strBuilder.Append("INNER JOIN AM_PARTNER_T P ON ");
            strBuilder.Append("B.ORG_ID = P.ORG_ID ");
            strBuilder.Append("AND P.PARTNER_ID = B.PARTNER_ID ");
            // Left joins keep branches whose group or region row is missing. Those names come back
            // as DBNull, and DBNull.ToString() writes them into the sheet as empty cells.
            strBuilder.Append("LEFT JOIN AM_PARTNER_GROUP_T G ON ");
            strBuilder.Append("P.ORG_ID = G.ORG_ID ");
            strBuilder.Append("AND P.PARTNER_ID = G.PARTNER_ID ");
            // The group match uses the branch's own GROUP_ID, so a branch with no group ID, or an
            // ID with no row, gets an empty group name.
            strBuilder.Append("AND b.GROUP_ID = G.PARTNER_GROUP_ID ");
            strBuilder.Append("LEFT JOIN AM_PARTNER_REGION_T R ON ");
            strBuilder.Append("b.ORG_ID = R.ORG_ID ");
            strBuilder.Append("AND b.PARTNER_ID = R.PARTNER_ID ");
            // The region join also matches on group, so a region ID only resolves inside the
            // branch's own group.
            strBuilder.Append("AND b.GROUP_ID = R.PARTNER_GROUP_ID ");
            strBuilder.Append("AND b.REGION_ID = R.PARTNER_REGION_ID ");
            strBuilder.Append("WHERE b.ORG_ID = " + ORG_ID + " ");
            strBuilder.Append("AND b.PARTNER_ID = " + PARTNER_ID + " ");
            DataTable dt2 = DB.ExecuteQuery(strBuilder.ToString());
            // Path.Combine ignores FilePath when FileName is itself a rooted path, and the file is
            // then written where FileName points.
            string strFileName = System.IO.Path.Combine(new String[]{ FilePath, FileName });
            OfficeOpenXml.ExcelPackage package = new OfficeOpenXml.ExcelPackage();
            var worksheet = package.Workbook.Worksheets.Add("Sheet1");
            // Row 1 holds the header because EPPlus cells are 1-based, so data starts at row 2. An
            // agent with no branches produces a sheet with only this header.
            worksheet.Cells[1, 1].Value = "Branch ID";

            // The row counter starts below the header and moves down one row per DataRow, so n
            // branches fill rows 2 through n+1.
            int rows = 2;
            foreach (DataRow dr in dt.Rows)
            {
                worksheet.Cells[rows, 1].Value = dr["BRANCH_ID"].ToString();
                rows++;
            }

            var worksheet2 = package.Workbook.Worksheets.Add("Sheet2");
            // Sheet2 has four header columns, and the loop below fills them in the same order:
            // group, region, branch ID, branch name.
            worksheet2.Cells[1, 1].Value = "Group Name";
            worksheet2.Cells[1, 2].Value = "Region Name";
            worksheet2.Cells[1, 3].Value = "Branch ID";
            worksheet2.Cells[1, 4].Value = "Branch Name";
            int rows2 = 2;
            // Each partner branch becomes one row. Nulls from the left joins become empty strings
            // through ToString().
            foreach (DataRow dr in dt2.Rows)
            {
                worksheet2.Cells[rows2, 1].Value = dr["GROUP_NAME"].ToString();
                worksheet2.Cells[rows2, 2].Value = dr["PARTNER_REGION_NAME"].ToString();
                worksheet2.Cells[rows2, 3].Value = dr["PARTNER_BRANCH_ID"].ToString();
                worksheet2.Cells[rows2, 4].Value = dr["PARTNER_BRANCH_NAME"].ToString();
                rows2++;
            }
            package.SaveAs(new System.IO.FileInfo(strFileName));
        }

        /// <summary>
        /// Lists the channels a partner may use within the org. It joins the channel master to the
        /// partner-channel link table on org and channel ID, so a partner with no link rows gives
        /// an empty table.
        /// </summary>
        public DataTable GetAgentChannel(CommonParamsDataModel model)
        {
            // The parameters are listed in the same order as their placeholders in the SQL, which
            // keeps the query correct whether binding is by position or by name.
            OracleParameter[] parameter = new OracleParameter[]{
            new OracleParameter("ORG_ID", model.OrgId),
            new OracleParameter("PARTNER_ID", model.PartnerId)
        };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("select dc.CHANNEL_ID, dc.CHANNEL_NAME from AM_DISTRIBUTION_CHANNEL_T dc, AM_PARTNER_CHANNEL_T pc where ");
            strBuilder.Append("dc.ORG_ID = pc.ORG_ID AND dc.CHANNEL_ID = pc.CHANNEL_ID and  dc.ORG_ID = :ORG_ID  and pc.PARTNER_ID = :PARTNER_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameter);
        }

        /// <summary>
        /// Returns the designations defined for one channel and model, labelled from the
        /// 'DESIGNATION' list of the generic parameter setup. A setup detail is linked by matching
        /// its ABBREVIATION to the designation's DESIGNATION_NAME, so a designation with no
        /// matching setup row is left out.
        /// </summary>
        public DataTable GetDesignations(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("CHANNEL_ID", model.ChannelId),
                 new OracleParameter("MODEL_ID", model.ModelId),
                 new OracleParameter("APPLICATION_ID", model.AppId)
            };
            StringBuilder strBuilder = new StringBuilder();
            // The label appends the level in brackets; for example, description Manager at level 3
            // gives 'Manager(Level: 3)'.
            strBuilder.Append("select d.DESIGNATION_ID,( b.DESCRIPTION ||'(Level: '||da.DESIGNATION_LEVEL ||')') DESIGNATION ");
                strBuilder.Append("FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, AM_AGENCY_DESIGNATION_T d,AM_DESIGNATION_T da ");
                strBuilder.Append("WHERE a.ORG_ID=b.ORG_ID AND b.ORG_ID=d.ORG_ID AND a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=da.DESIGNATION_NAME and da.ORG_ID=d.ORG_ID and da.DESIGNATION_ID=d.DESIGNATION_ID ");
            strBuilder.Append("and d.ORG_ID= :ORG_ID  AND  d.CHANNEL_ID = :CHANNEL_ID AND d.MODEL_ID = :MODEL_ID and a.APPLICATION_ID= :APPLICATION_ID and a.SETUP_NAME='DESIGNATION'");
                return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Lists the models configured under one channel in the org. Because it is an inner join to
        /// the channel table, a model whose channel row is missing is excluded.
        /// </summary>
        public DataTable GetAgentModel(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("CHANNEL_ID", model.ChannelId)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("select MODEL_ID,MODEL_NAME from AM_CHANNEL_MODEL_T m , AM_DISTRIBUTION_CHANNEL_T c where m.ORG_ID=c.ORG_ID AND m.CHANNEL_ID=c.CHANNEL_ID ");
            strBuilder.Append("and m.ORG_ID= :ORG_ID and c.CHANNEL_ID= :CHANNEL_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Filters only on PARTNER_ID with no org condition, so branches carrying that partner ID
        /// are returned from every org.
        /// </summary>
        public DataTable GetPartnerBranch(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("PARTNER_ID", model.PartnerId)
            };

            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("select PARTNER_BRANCH_ID,PARTNER_BRANCH_NAME FROM  AM_PARTNER_BRANCHES_T WHERE PARTNER_ID = :PARTNER_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Returns a partner's branches within one org and group, with two optional filters. The
        /// IDs are written into the SQL text as numbers rather than bound.
        /// </summary>
        public DataTable GetBranchWithRegion(CommonParamsDataModel model)
        {
           
            StringBuilder strBuilder = new StringBuilder();
            // The trailing space keeps any clause appended below from running into the GROUP_ID
            // value.
            strBuilder.Append("select PARTNER_BRANCH_ID,PARTNER_BRANCH_NAME FROM  AM_PARTNER_BRANCHES_T WHERE PARTNER_ID = " + model.PartnerId.ToString()
                                                                                + " AND ORG_ID=" + model.OrgId.ToString() + " AND GROUP_ID=" + model.GroupId.ToString() + " ");
            // A RegionId of 0 means no region filter, so every region of the group is returned.
            // Any other value narrows the result to that region.
            if(model.RegionId != 0)
            {
                strBuilder.Append(" AND REGION_ID=" + model.RegionId.ToString());
            }
            // Any non-empty ActiveBranch, whatever its text, adds the active filter, and NVL makes
            // a null ACTIVE count as 'Y'. A branch is excluded only when ACTIVE holds some other
            // value.
            if (!string.IsNullOrEmpty(model.ActiveBranch))
                strBuilder.Append(" and " + DBSyntax.NVL + "(ACTIVE,'Y') = 'Y' ");
            return DB.ExecuteQuery(strBuilder.ToString());
        }
        /// <summary>
        /// Lists candidate supervisors for an agent: other agents in the same partner, channel and
        /// model whose designation level is at least the given level. Reads model.AgentId, while
        /// the CustomQuery methods below read model.AGENT_ID, so callers must set the property each
        /// method uses.
        /// </summary>
        public DataTable GetAgentSupervisor(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]{
               new OracleParameter("ORG_ID", model.OrgId),
               new OracleParameter("DESIGNATION_LEVEL",model.DesignationLevel),
               new OracleParameter("AGENT_ID", model.AgentId),
                new OracleParameter("PARTNER_ID", model.PartnerId),
                new OracleParameter("CHANNEL_ID", model.ChannelId),
                new OracleParameter("MODEL_ID", model.ModelId)

            };

            StringBuilder strBuilder = new StringBuilder();
            
            // SUPERVISOR_CODE packs five IDs into one comma-separated key, for example agent 7,
            // partner 2, channel 1, model 3 and designation 5 give '7,2,1,3,5'. AGENT_INFO builds
            // a label such as 'A01 Alpha (Level: 4) (Direct)'.
            strBuilder.Append("SELECT a.AGENT_ID,(a.AGENT_ID||','||adt.PARTNER_ID||','||adt.CHANNEL_ID||','||adt.MODEL_ID||','||adt.DESIGNATION_ID )SUPERVISOR_CODE ,(a.AGENT_CODE ||' '|| a.AGENT_NAME ||' (Level: '|| cast(ad.DESIGNATION_LEVEL as integer )||') ('  ||dct.CHANNEL_NAME ||')') AGENT_INFO");
            strBuilder.Append(" FROM AM_AGENT_T a, AM_AGENT_DESIGNATION_T adt, AM_DESIGNATION_T ad, AM_DISTRIBUTION_CHANNEL_T dct");
            strBuilder.Append(" WHERE  a.ORG_ID = adt.ORG_ID and  ad.ORG_ID = adt.ORG_ID  AND  a.ORG_ID = dct.ORG_ID AND adt.CHANNEL_ID = dct.CHANNEL_ID AND a.AGENT_ID = adt.AGENT_ID and  ad.DESIGNATION_ID = adt.DESIGNATION_ID");
            // Casting the level to integer makes the comparison numeric. Using >= lets peers at
            // the same level qualify, unlike GetAgentSupervisorAgainstDesignationLevel, which uses
            // >. The agent's own rows are excluded by AGENT_ID.
            strBuilder.Append(" AND a.ORG_ID = :ORG_ID  AND cast(ad.DESIGNATION_LEVEL as integer) >= :DESIGNATION_LEVEL and a.AGENT_ID!= :AGENT_ID  AND adt.PARTNER_ID=:PARTNER_ID  AND adt.CHANNEL_ID=:CHANNEL_ID AND adt.MODEL_ID=:MODEL_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Returns one D_LEVEL row for a designation, with the level cast to integer, or an empty
        /// table when the org and designation pair does not exist.
        /// </summary>
        public DataTable GetDesignationLevel(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("DESIGNATION_ID", model.DesignationId)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("select cast(DESIGNATION_LEVEL as integer) D_LEVEL ");
            strBuilder.Append("FROM AM_DESIGNATION_T ");
            strBuilder.Append("WHERE ORG_ID= :ORG_ID AND DESIGNATION_ID= :DESIGNATION_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Returns every partner of the org with no IS_PARTNER filter, so the org's own partner row
        /// is included alongside external partners.
        /// </summary>
        public DataTable GetPartners(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                 new OracleParameter("ORG_ID", model.OrgId)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("select PARTNER_ID,PARTNER_NAME ");
            strBuilder.Append("FROM AM_PARTNER_T ");
            strBuilder.Append("WHERE ORG_ID= :ORG_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Returns an agent's designation rows for one partner, channel and model. Each row has
        /// every AM_AGENT_DESIGNATION_T column plus the supervisor's name, the integer level and
        /// the setup description.
        /// </summary>
        public DataTable CustomQueryForDesignation(CommonParamsDataModel model)
        {
            // The parameters follow the placeholder order in the SQL: application, org, agent,
            // partner, channel, model. This method takes the agent from model.AGENT_ID.
            OracleParameter[] parameters = new OracleParameter[] {
                 new OracleParameter("APPLICATION_ID", model.AppId),
                 new OracleParameter("ORG_ID", model.OrgId),
            new OracleParameter("AGENT_ID", model.AGENT_ID),
             new OracleParameter("PARTNER_ID", model.PartnerId),
               new OracleParameter("CHANNEL_ID", model.ChannelId),
            new OracleParameter("MODEL_ID", model.ModelId)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("select ad.*,agent.AGENT_NAME,cast(d.DESIGNATION_LEVEL as integer )D_LEVEL, (b.DESCRIPTION) DESIGNATION ");
            strBuilder.Append("from  AM_DESIGNATION_T d, GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, AM_AGENT_DESIGNATION_T ad ");
            // The left join resolves SUPERVISOR_ID to an agent name. AGENT_NAME is null when the
            // designation row has no supervisor or the supervisor ID has no agent row.
            strBuilder.Append("left join AM_AGENT_T agent on agent.ORG_ID = ad.ORG_ID AND agent.AGENT_ID = ad.SUPERVISOR_ID ");
            strBuilder.Append("where  a.ORG_ID = b.ORG_ID AND b.ORG_ID = d.ORG_ID AND a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND  b.ABBREVIATION = d.DESIGNATION_NAME and ad.ORG_ID = d.ORG_ID and ad.DESIGNATION_ID = d.DESIGNATION_ID and ");
            strBuilder.Append("a.APPLICATION_ID = :APPLICATION_ID and a.SETUP_NAME = 'DESIGNATION' and ad.ORG_ID = :ORG_ID AND ad.AGENT_ID= :AGENT_ID and ad.PARTNER_ID= :PARTNER_ID  and ad.CHANNEL_ID= :CHANNEL_ID  and ad.MODEL_ID= :MODEL_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        public DataTable GetAgentDesignationLevel(CommonParamsDataModel model)//get agent designation detail
        {
            // Uses the same filter as CustomQueryForDesignation but without the parameter setup
            // tables, so a designation row is returned even when no setup description exists.
            OracleParameter[] parameters = new OracleParameter[] {
                 new OracleParameter("ORG_ID", model.OrgId),
            new OracleParameter("AGENT_ID", model.AGENT_ID),
             new OracleParameter("PARTNER_ID", model.PartnerId),
               new OracleParameter("CHANNEL_ID", model.ChannelId),
            new OracleParameter("MODEL_ID", model.ModelId)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("SELECT AADT.AGENT_ID,AADT.PARTNER_ID, AADT.CHANNEL_ID, AADT.MODEL_ID, AADT.DESIGNATION_ID,ADT.DESIGNATION_NAME,ADT.DESIGNATION_LEVEL");
            strBuilder.Append(" FROM AM_AGENT_DESIGNATION_T AADT");
            // The left join keeps agent designation rows whose designation master row is missing,
            // leaving DESIGNATION_NAME and DESIGNATION_LEVEL null.
            strBuilder.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON AADT.ORG_ID = ADT.ORG_ID AND AADT.DESIGNATION_ID = ADT.DESIGNATION_ID");
            strBuilder.Append(" WHERE AADT.ORG_ID = :ORG_ID AND AADT.AGENT_ID= :AGENT_ID and AADT.PARTNER_ID= :PARTNER_ID  and AADT.CHANNEL_ID= :CHANNEL_ID  and AADT.MODEL_ID= :MODEL_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Returns every model an agent is attached to under one partner and channel, with joining,
        /// termination, contract and appointment dates turned into display strings. There is no
        /// model filter, so all of the agent's models in that channel come back.
        /// </summary>
        public DataTable CustomQueryAgentModel(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                 new OracleParameter("ORG_ID", model.OrgId),
            new OracleParameter("AGENT_ID", model.AGENT_ID),
            new OracleParameter("PARTNER_ID", model.PartnerId),
               new OracleParameter("CHANNEL_ID", model.ChannelId)
            };
            StringBuilder strBuilder = new StringBuilder();
            // Most date columns go through TO_DATE with the mask 'DD-Mon-RR HH:MI:SS PM' and then
            // TO_CHAR with a DateFormats pattern. TERMINATION_DATE goes straight to TO_CHAR with
            // its own DateFormats pattern.
            strBuilder.Append("select cm.ORG_ID, cm.AGENT_ID, cm.PARTNER_ID, cm.CHANNEL_ID, cm.MODEL_ID,m.MODEL_NAME,cm.TERMINATION_ID,to_char(cm.TERMINATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS TERMINATION_DATE,cm.TERMINATION_BY,TO_CHAR(TO_DATE(JOINING_DATE, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS JOINING_DATE,cm.ACTIVE");
            strBuilder.Append(" ,TO_CHAR(TO_DATE(cm.CONTRACT_SENT_DATE, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS CONTRACT_SENT_DATE,TO_CHAR(TO_DATE(cm.CONTRACT_RECEIVE_DATE, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS CONTRACT_RECEIVE_DATE,TO_CHAR(TO_DATE(cm.APPOINTMENT_LETTER_SENT_DATE, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS APPOINTMENT_LETTER_SENT_DATE,TO_CHAR(TO_DATE(cm.APPOINTMENT_LETTER_RECEIVEDATE, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS APPOINTMENT_LETTER_RECEIVEDATE,ACTIVE_COMMENT,AGENT_TYPE");
            strBuilder.Append(" from AM_AGENT_CHANNEL_MODEL_T cm, AM_CHANNEL_MODEL_T m ");
            strBuilder.Append("where cm.ORG_ID = m.ORG_ID and cm.CHANNEL_ID=m.CHANNEL_ID and cm.MODEL_ID = m.MODEL_ID and cm.ORG_ID = :ORG_ID AND cm.AGENT_ID = :AGENT_ID  and cm.PARTNER_ID = :PARTNER_ID and cm.CHANNEL_ID = :CHANNEL_ID ");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Returns the channels an agent holds under one partner, with channel names. The inner
        /// join drops links whose channel row is missing.
        /// </summary>
        public DataTable CustomQueryAgentChannel(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                 new OracleParameter("ORG_ID", model.OrgId),
            new OracleParameter("AGENT_ID", model.AGENT_ID),
              new OracleParameter("PARTNER_ID", model.PartnerId)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("select c.ORG_ID, c.AGENT_ID, c.PARTNER_ID, c.CHANNEL_ID, d.CHANNEL_NAME FROM AM_AGENT_CHANNEL_T c, AM_DISTRIBUTION_CHANNEL_T d ");
            strBuilder.Append("WHERE c.ORG_ID = d.ORG_ID AND c.CHANNEL_ID = d.CHANNEL_ID and c.ORG_ID = :ORG_ID AND c.AGENT_ID= :AGENT_ID  AND PARTNER_ID= :PARTNER_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Returns the branches assigned to an agent under one partner, adding group, region,
        /// branch name and DEFAULT_TAG from the branch master. The join on PARTNER_BRANCH_ID drops
        /// any assignment with no matching branch row.
        /// </summary>
        public DataTable CustomQueryForPartnerBranches(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                 new OracleParameter("ORG_ID", model.OrgId),
               new OracleParameter("AGENT_ID", model.AGENT_ID),
             new OracleParameter("PARTNER_ID", model.PartnerId)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("select apb.ORG_ID, apb.AGENT_ID, apb.PARTNER_ID,ab.GROUP_ID,ab.REGION_ID, apb.BRANCH_ID, ab.PARTNER_BRANCH_NAME,ab.DEFAULT_TAG FROM  AM_AGENT_PARTNER_BRANCHES_T apb, AM_PARTNER_BRANCHES_T ab ");
            strBuilder.Append("where apb.ORG_ID = ab.ORG_ID AND apb.PARTNER_ID=ab.PARTNER_ID AND apb.BRANCH_ID = ab.PARTNER_BRANCH_ID  and apb.ORG_ID = :ORG_ID AND apb.AGENT_ID = :AGENT_ID and apb.PARTNER_ID= :PARTNER_ID ");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Returns the termination and reinstatement history for one agent, partner, channel and
        /// model as a single table, with RECORD_TYPE naming the source of each row. Left outer
        /// joins keep records whose agent, channel, partner or model lookup is missing, leaving
        /// those names null.
        /// </summary>
        public DataTable GetAgentDetail(CommonParamsDataModel model)
        {
            // The parameters are ordered agent, partner, channel, model, org, matching the
            // placeholder order in the outer WHERE rather than the org-first order used elsewhere.
            OracleParameter[] parameters = new OracleParameter[] {
               new OracleParameter("AGENT_ID", model.AGENT_ID),
               new OracleParameter("PARTNER_ID", model.PartnerId),
               new OracleParameter("CHANNEL_ID", model.ChannelId),
               new OracleParameter("MODEL_ID", model.ModelId),
               new OracleParameter("ORG_ID", model.OrgId)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("SELECT * FROM(");
            // RECORD_ID takes TERMINATED_ID here and REINSTATE_ID in the second SELECT. UNION
            // aligns columns by position, so both lists must keep the same count and order.
            // RECORD_DATE keeps only the day, month and two-digit year.
            strBuilder.Append("SELECT 'TERMINATION' RECORD_TYPE,AACMT.TERMINATED_ID AS RECORD_ID,TO_CHAR(TO_DATE(AACMT.CREATION_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS RECORD_DATE, ");
            strBuilder.Append("AACMT.CREATED_BY AS INITIATED_BY,AACMT.ORG_ID,AACMT.AGENT_ID,AAT.AGENT_NAME,AACMT.PARTNER_ID,AAPT.PARTNER_NAME,AACMT.CHANNEL_ID,AACT.CHANNEL_NAME,AACMT.MODEL_ID,ACMT.MODEL_NAME ");
            strBuilder.Append("FROM AM_TERMINATION_CHANNEL_MODEL_T AACMT LEFT OUTER JOIN AM_AGENT_T AAT ON AACMT.AGENT_ID = AAT.AGENT_ID AND AACMT.ORG_ID = AAT.ORG_ID ");
            strBuilder.Append("LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T  AACT ON AACMT.ORG_ID = AACT.ORG_ID  AND AACMT.CHANNEL_ID = AACT.CHANNEL_ID LEFT OUTER JOIN ");
            strBuilder.Append("AM_PARTNER_T AAPT ON AACMT.ORG_ID = AAPT.ORG_ID AND AACMT.PARTNER_ID = AAPT.PARTNER_ID LEFT OUTER JOIN AM_CHANNEL_MODEL_T ACMT ");
            strBuilder.Append("ON AACMT.ORG_ID = ACMT.ORG_ID AND  AACMT.CHANNEL_ID = ACMT.CHANNEL_ID  AND AACMT.MODEL_ID = ACMT.MODEL_ID ");
            // UNION, unlike UNION ALL, also removes rows that are identical in every selected
            // column.
            strBuilder.Append("UNION ");
            strBuilder.Append("SELECT 'REINSTATEMENT' RECORD_TYPE, AACMT.REINSTATE_ID AS RECORD_ID,TO_CHAR(TO_DATE(AACMT.CREATION_DATE, 'DD-Mon-RR HH:MI:SS PM'), 'DD-Mon-RR') AS RECORD_DATE, ");
            strBuilder.Append("AACMT.CREATED_BY AS INITIATED_BY,AACMT.ORG_ID,AACMT.AGENT_ID,AAT.AGENT_NAME,AACMT.PARTNER_ID,AAPT.PARTNER_NAME,AACMT.CHANNEL_ID,AACT.CHANNEL_NAME,AACMT.MODEL_ID,ACMT.MODEL_NAME ");
            strBuilder.Append("FROM AM_REINSTATE_CHANNEL_MODEL_T AACMT LEFT OUTER JOIN AM_AGENT_T AAT ON AACMT.AGENT_ID = AAT.AGENT_ID AND AACMT.ORG_ID = AAT.ORG_ID ");
            strBuilder.Append("LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T  AACT ON AACMT.ORG_ID = AACT.ORG_ID ");
            strBuilder.Append("AND AACMT.CHANNEL_ID = AACT.CHANNEL_ID  LEFT OUTER JOIN ");
            strBuilder.Append("AM_PARTNER_T AAPT ON AACMT.ORG_ID = AAPT.ORG_ID AND AACMT.PARTNER_ID = AAPT.PARTNER_ID LEFT OUTER JOIN AM_CHANNEL_MODEL_T ACMT ");
            strBuilder.Append("ON AACMT.ORG_ID = ACMT.ORG_ID AND  AACMT.CHANNEL_ID = ACMT.CHANNEL_ID  AND AACMT.MODEL_ID = ACMT.MODEL_ID) ");
            // The filter sits on the outer query, after the union, so one set of five bind values
            // covers both the termination and the reinstatement branch.
            strBuilder.Append("WHERE AGENT_ID = :AGENT_ID ");
            strBuilder.Append(" AND PARTNER_ID = :PARTNER_ID ");
            strBuilder.Append(" AND CHANNEL_ID = :CHANNEL_ID ");
            strBuilder.Append(" AND MODEL_ID = :MODEL_ID ");
            strBuilder.Append(" AND ORG_ID= :ORG_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);

        }

        /// <summary>
        /// Returns the supervisor-change log for an agent in one channel and model, with names for
        /// the agent, previous supervisor, new supervisor, channel and model. Partner is not
        /// filtered.
        /// </summary>
        public DataTable GetAgentHierarchy(CommonParamsDataModel model)
        {
            StringBuilder strBuilder = new StringBuilder("SELECT AGHT.ORG_ID,TO_CHAR(TO_DATE(AGHT.CREATION_DATE, 'DD-Mon-RR HH:MI:SS AM'), 'DD-Mon-RR') AS CREATION_DATE,AGT.AGENT_ID,AGT.AGENT_NAME,");
            strBuilder.Append("AGT_S.AGENT_NAME PREVIOUS_SUPERVISOR,AGT_N.AGENT_NAME NEW_SUPERVISOR,AGHT.PARTNER_ID,AGHT.CHANNEL_ID,AGHT.MODEL_ID,ADCT.CHANNEL_NAME,");
            strBuilder.Append("ACMT.MODEL_NAME FROM AM_AGT_HIERARCHY_LOG_T AGHT INNER JOIN AM_AGENT_T AGT ON AGHT.ORG_ID=AGT.ORG_ID AND AGHT.AGENT_ID=AGT.AGENT_ID");
            // AM_AGENT_T is joined three times under different aliases to resolve the agent and
            // both supervisors. All joins are inner, so a log row drops out if any of these
            // lookups has no matching row.
            strBuilder.Append(" INNER JOIN AM_AGENT_T AGT_S ON AGHT.ORG_ID=AGT_S.ORG_ID AND AGHT.PREVIOUS_SUPERVISOR_ID=AGT_S.AGENT_ID INNER JOIN AM_AGENT_T AGT_N");
            strBuilder.Append(" ON AGHT.ORG_ID=AGT_N.ORG_ID AND AGHT.NEW_SUPERVISOR_ID=AGT_N.AGENT_ID INNER JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON");
            strBuilder.Append(" AGHT.ORG_ID=ADCT.ORG_ID AND AGHT.CHANNEL_ID=ADCT.CHANNEL_ID INNER JOIN AM_CHANNEL_MODEL_T ACMT ON AGHT.ORG_ID=ACMT.ORG_ID");
            // The IDs are appended as text rather than bound, so a default 0 in the model filters
            // on 0 instead of being skipped.
            strBuilder.Append(" AND AGHT.CHANNEL_ID=ACMT.CHANNEL_ID AND  AGHT.MODEL_ID=ACMT.MODEL_ID WHERE AGHT.ORG_ID=" + model.OrgId + " AND AGHT.AGENT_ID=" + model.AGENT_ID + "");
            strBuilder.Append(" AND AGHT.CHANNEL_ID=" + model.ChannelId + " AND AGHT.MODEL_ID=" + model.ModelId + "");
            return DB.ExecuteQuery(strBuilder.ToString());
        }

        /// <summary>
        /// Returns the partners an agent is linked to, with partner names. Links whose partner row
        /// is missing are dropped by the inner join.
        /// </summary>
        public DataTable CustomQueryForPartner(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                 new OracleParameter("ORG_ID", model.OrgId),
            new OracleParameter("AGENT_ID", model.AGENT_ID)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("select p.ORG_ID, p.AGENT_ID,  p.PARTNER_ID, a.PARTNER_NAME FROM AM_AGENT_PARTNER_T p, AM_PARTNER_T a ");
            strBuilder.Append("WHERE p.ORG_ID = a.ORG_ID AND p.PARTNER_ID = a.PARTNER_ID and p.ORG_ID = :ORG_ID AND p.AGENT_ID = :AGENT_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Returns every bank-account column for an agent plus the bank name and the bank branch
        /// name.
        /// </summary>
        public DataTable CustomQueryForAgentBank(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("AGENT_ID", model.AGENT_ID)
            };
            StringBuilder strBuilder = new StringBuilder();
            // Both joins are left outer, so accounts with unknown codes still appear. The branch
            // join keys off the bank setup row, so a missing bank row also leaves BRANCH_NAME
            // null.
            strBuilder.Append("SELECT ab.*, bs.BANK_NAME, bst.BRANCH_NAME FROM AM_AGENT_BANK_T ab LEFT OUTER JOIN GL_BANK_SETUP_T bs ON ab.ORG_ID = bs.ORG_ID " +
                                 " AND ab.BANK_CODE = bs.BANK_CODE LEFT OUTER JOIN GL_BANK_BRANCH_SETUP_T BST ON bst.ORG_ID = bs.ORG_ID AND bst.BANK_CODE = bs.BANK_CODE AND bst.BRANCH_CODE = ab.BRANCH_CODE ");
            strBuilder.Append("WHERE ab.ORG_ID= :ORG_ID  and ab.AGENT_ID= :AGENT_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Reads the addresses of one entity, adding each address type's description from the
        /// 'ADDRESS TYPE' setup list, and sorts them by address type.
        /// </summary>
        public DataTable SetCustomQueryForAgentAddress(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("ENTITY_TYPE", model.ENTITY_TYPE),
                new OracleParameter("ENTITY_CODE", model.ENTITY_CODE),
                new OracleParameter("ORG_ID", model.OrgId)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("select a.SERIAL_NO,a.ORG_ID, a.ENTITY_TYPE, a.ENTITY_CODE, a.ADDRESS_TYPE, a.ADDRESS1, a.ADDRESS2, a.CITY_CODE, a.STATE_CODE, a.COUNTRY_CODE, a.ZIP_CODE, a.PHONE1, a.MOBILE_PHONE, a.HOME_PHONE, a.OFFICE_PHONE ");
            strBuilder.Append(",a.PHONE2, a.FAX1, a.FAX2, a.EMAIL, a.WEBSITE, c.DESCRIPTION ADDRESS_TYPE_DESC ");
            strBuilder.Append("from ENTITY_ADDRESS_T a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ");
            // The org parameter restricts only the setup header. Address rows are matched by
            // entity type and code and by the type's ABBREVIATION, so an address whose type has no
            // setup detail is left out.
            strBuilder.Append("where a.ENTITY_TYPE= :ENTITY_TYPE ");
            strBuilder.Append("and a.ENTITY_CODE= :ENTITY_CODE ");
            strBuilder.Append("and b.ORG_ID= :ORG_ID ");
            strBuilder.Append("and b.SETUP_NAME='ADDRESS TYPE' ");
            strBuilder.Append("and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            strBuilder.Append("and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ADDRESS_TYPE ");
            strBuilder.Append("and b.APPLICATION_ID = '12' ");
            strBuilder.Append("order by a.ADDRESS_TYPE");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Returns every agent in the org with profile fields. Date columns are rewritten as
        /// strings, while CREATION_DATE and LAST_UPDATE_DATE come back unconverted.
        /// </summary>
        public DataTable SetCustomQueryForAgentProfile(CommonParamsDataModel model)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId)
            };
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("SELECT AGENT_ID,ORG_ID,AGENT_CODE,AGENT_NAME,FIRST_NAME,MIDDLE_NAME,LAST_NAME,FATHER_HUSBAND_NAME,MOTHER_NAME, ");
            // Each converted date goes through TO_DATE with the mask 'DD-Mon-RR HH:MI:SS PM' and
            // then TO_CHAR with DateFormats.DD_MM_YYYY, so all of them share one output pattern.
            strBuilder.Append("TO_CHAR(TO_DATE(DOB, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS DOB,CNIC,TO_CHAR(TO_DATE(NIC_EXPIRY_DATE, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS NIC_EXPIRY_DATE, ");
            strBuilder.Append("TO_CHAR(TO_DATE(DOJ, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS DOJ, EMAIL_ID,TO_CHAR(TO_DATE(CDC_CHECK_DATE, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS CDC_CHECK_DATE, ");
            strBuilder.Append("TO_CHAR(TO_DATE(CONTRACT_SENT_DATE, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS CONTRACT_SENT_DATE,TO_CHAR(TO_DATE(CONTRACT_RECEIVE_DATE, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS CONTRACT_RECEIVE_DATE, ");
            strBuilder.Append("TO_CHAR(TO_DATE(APPOINTMENT_LETTER_SENT_DATE, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS APPOINTMENT_LETTER_SENT_DATE,TO_CHAR(TO_DATE(APPOINTMENT_LETTER_RECEIVEDATE, 'DD-Mon-RR HH:MI:SS PM'), '" + DateFormats.DD_MM_YYYY + "') AS APPOINTMENT_LETTER_RECEIVEDATE, ");
            strBuilder.Append("PREFIX, AGENT_STATUS, AGENT_TYPE, MARITAL_STATUS, RELIGION, NATIONALITY, GENDER, ACTIVE, USERNAME, EMPOLYEE_ID, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE, ");
            // CNIC_FORMATTED splits the stored value into 5 characters, 7 characters and the rest,
            // joined by dashes. For example, 1234567890123 becomes 12345-6789012-3, and a null
            // CNIC stays null.
            strBuilder.Append("CASE WHEN CNIC IS NOT NULL THEN SUBSTR(CNIC, 1, 5) || '-' || SUBSTR(CNIC, 6, 7) || '-' || SUBSTR(CNIC, 13) ELSE NULL END AS CNIC_FORMATTED,ACTIVE_COMMENT  FROM AM_AGENT_T AMT WHERE AMT.ORG_ID = :ORG_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Maps the current user name to an agent ID. It returns the first matching row's AGENT_ID,
        /// or 0 when no agent has that user name.
        /// </summary>
        public static int GetLoggedUserAgentId()
        {
            // Lower-casing both sides makes the match case-insensitive. With no ORDER BY, if two
            // usernames differ only by case, the row returned first wins.
            StringBuilder strBuilder = new StringBuilder("select AGENT_ID from AM_AGENT_T where lower(USERNAME)=lower(:USERNAME) ");

            DataTable dt = DB.ExecuteQuery(strBuilder.ToString(), new OracleParameter[]{ new OracleParameter("USERNAME", UserGlobals.GetUserName()) });
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString().ToInt32();
            else
                return 0;
        }
        /*
         * Get Agent Wise Persistancy
         */
        public DataTable GetAgentPersistancy(CommonParamsDataModel model)
        {
            // Reads the persistency rows of one agent from AM_AGENT_PERSISTENCY_T, broken down by
            // channel, model and partner. Takes the agent from model.AgentId.
            OracleParameter[] parameters = new OracleParameter[] {
               new OracleParameter("ORG_ID", model.OrgId),
               new OracleParameter("AGENT_ID", model.AgentId)
            };

            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("SELECT AAPT.AGENT_ID,AAPT.ORG_ID,AAPT.CHANNEL_ID,ACT.CHANNEL_NAME,AAPT.MODEL_ID,AMT.MODEL_NAME,AAPT.PARTNER_ID,APT.PARTNER_NAME,PERSISTENCY_YEAR,RENEWED_CONTRIBUTION,DUE_CONTRIBUTION,TOTAL_COUNT,PAID_COUNT,PERSISTENCY_PERCENTAGE,AGT.AGENT_NAME,CONTRIBUTION_PERS_PERCENTAGE ");
            // All joins are inner, so a persistency row is dropped when its agent, channel, model
            // or partner lookup row is missing.
            strBuilder.Append("FROM AM_AGENT_PERSISTENCY_T AAPT INNER JOIN AM_AGENT_T AGT ON (AAPT.ORG_ID = AGT.ORG_ID AND AAPT.AGENT_ID = AGT.AGENT_ID)");
            strBuilder.Append(" INNER JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON (AAPT.ORG_ID = ACT.ORG_ID AND AAPT.CHANNEL_ID = ACT.CHANNEL_ID)");
            strBuilder.Append(" INNER JOIN AM_CHANNEL_MODEL_T AMT ON (AAPT.ORG_ID = AMT.ORG_ID AND AAPT.CHANNEL_ID = AMT.CHANNEL_ID AND AAPT.MODEL_ID = AMT.MODEL_ID)");
            strBuilder.Append(" INNER JOIN AM_PARTNER_T APT ON (AAPT.ORG_ID = APT.ORG_ID AND AAPT.PARTNER_ID = APT.PARTNER_ID)");
            strBuilder.Append(" WHERE AAPT.ORG_ID =:ORG_ID AND AAPT.AGENT_ID =:AGENT_ID");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }
        /*
         * Get Partner Channel wise Agent Wise Persistancy
         */
        public DataTable GetPartnerChannelWisePersistancy(CommonParamsDataModel model)
        {
            // Reads the LV3 persistency table, which has partner and channel columns but no model
            // column. Takes the agent from model.AgentId.
            OracleParameter[] parameters = new OracleParameter[] {
               new OracleParameter("ORG_ID", model.OrgId),
               new OracleParameter("AGENT_ID", model.AgentId)
            };

            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("SELECT ")
                .Append("AAPT.AGENT_ID, ")
                .Append("AAPT.ORG_ID, ")
                .Append("AAPT.CHANNEL_ID, ")
                .Append("ACT.CHANNEL_NAME, ")
                .Append("AAPT.PARTNER_ID, ")
                .Append("APT.PARTNER_NAME, ")
                .Append("PERSISTENCY_YEAR, ")
                .Append("RENEWED_CONTRIBUTION, ")
                .Append("DUE_CONTRIBUTION, ")
                .Append("NVL(TOTAL_COUNT, 0) AS TOTAL_COUNT, ")
                .Append("NVL(PAID_COUNT, 0) AS PAID_COUNT, ")
                .Append("PERSISTENCY_PERCENTAGE, ")
                .Append("AGT.AGENT_NAME, ")
                .Append("CONTRIBUTION_PERS_PERCENTAGE ")
                .Append("FROM AM_AGENT_PERSISTENCY_LV3_T AAPT ")
                .Append("INNER JOIN AM_AGENT_T AGT ON (AAPT.ORG_ID = AGT.ORG_ID AND AAPT.AGENT_ID = AGT.AGENT_ID) ")
                .Append("INNER JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON (AAPT.ORG_ID = ACT.ORG_ID AND AAPT.CHANNEL_ID = ACT.CHANNEL_ID) ")
                .Append("INNER JOIN AM_PARTNER_T APT ON (AAPT.ORG_ID = APT.ORG_ID AND AAPT.PARTNER_ID = APT.PARTNER_ID) ")
                .Append(" WHERE AAPT.ORG_ID =:ORG_ID AND AAPT.AGENT_ID =:AGENT_ID");

            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }
        /*
         * Get Partner wise Agent Wise Persistancy
         */
        public DataTable GetPartnerWisePersistancy(CommonParamsDataModel model)
        {
            // Reads the LV2 persistency table, which breaks figures down by partner only, and
            // joins the agent and partner names.
            OracleParameter[] parameters = new OracleParameter[] {
               new OracleParameter("ORG_ID", model.OrgId),
               new OracleParameter("AGENT_ID", model.AgentId)
            };

            StringBuilder strBuilder = new StringBuilder();

            // Uses the same column set and count defaults as the LV3 query, minus the channel
            // columns.
            strBuilder.Append("SELECT ")
                .Append("AAPT.AGENT_ID, ")
                .Append("AAPT.ORG_ID, ")
                .Append("AAPT.PARTNER_ID, ")
                .Append("APT.PARTNER_NAME, ")
                .Append("PERSISTENCY_YEAR, ")
                .Append("RENEWED_CONTRIBUTION, ")
                .Append("DUE_CONTRIBUTION, ")
                .Append("NVL(TOTAL_COUNT, 0) AS TOTAL_COUNT, ")
                .Append("NVL(PAID_COUNT, 0) AS PAID_COUNT, ")
                .Append("PERSISTENCY_PERCENTAGE, ")
                .Append("AGT.AGENT_NAME, ")
                .Append("CONTRIBUTION_PERS_PERCENTAGE ")
                .Append("FROM AM_AGENT_PERSISTENCY_LV2_T AAPT ")
                .Append("INNER JOIN AM_AGENT_T AGT ON (AAPT.ORG_ID = AGT.ORG_ID AND AAPT.AGENT_ID = AGT.AGENT_ID) ")
                .Append("INNER JOIN AM_PARTNER_T APT ON (AAPT.ORG_ID = APT.ORG_ID AND AAPT.PARTNER_ID = APT.PARTNER_ID) ")
                .Append(" WHERE AAPT.ORG_ID =:ORG_ID AND AAPT.AGENT_ID =:AGENT_ID");

            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }
        /*
         * Get Agent Wise Persistancy
         */
        public DataTable GetAgentWisePersistancy(CommonParamsDataModel model)
        {
            // Reads the LV1 persistency table, which has one figure set per agent and persistency
            // year, with only the agent name joined.
            OracleParameter[] parameters = new OracleParameter[] {
               new OracleParameter("ORG_ID", model.OrgId),
               new OracleParameter("AGENT_ID", model.AgentId)
            };

            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("SELECT ")
                .Append("AAPT.AGENT_ID, ")
                .Append("AAPT.ORG_ID, ")
                .Append("PERSISTENCY_YEAR, ")
                .Append("RENEWED_CONTRIBUTION, ")
                .Append("DUE_CONTRIBUTION, ")
                .Append("NVL(TOTAL_COUNT, 0) AS TOTAL_COUNT, ")
                .Append("NVL(PAID_COUNT, 0) AS PAID_COUNT, ")
                .Append("PERSISTENCY_PERCENTAGE, ")
                .Append("AGT.AGENT_NAME, ")
                .Append("CONTRIBUTION_PERS_PERCENTAGE ")
                .Append("FROM AM_AGENT_PERSISTENCY_LV1_T AAPT ")
                .Append("INNER JOIN AM_AGENT_T AGT ON (AAPT.ORG_ID = AGT.ORG_ID AND AAPT.AGENT_ID = AGT.AGENT_ID) ")
                .Append(" WHERE AAPT.ORG_ID =:ORG_ID AND AAPT.AGENT_ID =:AGENT_ID");

            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }
        /*
          * Get Agent Supervisor Against Designation Level
          */
        public DataTable GetAgentSupervisorAgainstDesignationLevel(CommonParamsDataModel model)
        {
            // Lists agents whose designation level is strictly above the given level within one
            // partner, channel and model. SUPERVISOR_CODE and AGENT_INFO use the same format as
            // GetAgentSupervisor.
            OracleParameter[] parameters = new OracleParameter[]{
               new OracleParameter("ORG_ID", model.OrgId),
               new OracleParameter("DESIGNATION_LEVEL",model.DesignationLevel),
                new OracleParameter("PARTNER_ID", model.PartnerId),
                new OracleParameter("CHANNEL_ID", model.ChannelId),
                new OracleParameter("MODEL_ID", model.ModelId)

            };

            StringBuilder strBuilder = new StringBuilder();
            
            strBuilder.Append("SELECT a.AGENT_ID,(a.AGENT_ID|| ','|| adt.PARTNER_ID || ','|| adt.CHANNEL_ID || ','|| adt.MODEL_ID || ','|| adt.DESIGNATION_ID) SUPERVISOR_CODE,");
            strBuilder.Append(" (a.AGENT_CODE || ' ' || a.AGENT_NAME || ' (Level: '|| CAST (ad.DESIGNATION_LEVEL AS INTEGER)|| ') ('|| dct.CHANNEL_NAME || ')') AGENT_INFO");
            strBuilder.Append(" FROM AM_AGENT_DESIGNATION_T adt inner join AM_AGENT_T a on (a.ORG_ID = adt.ORG_ID AND a.AGENT_ID = adt.AGENT_ID) inner join AM_DESIGNATION_T ad on (");
            strBuilder.Append(" ad.ORG_ID = adt.ORG_ID AND ad.DESIGNATION_ID = adt.DESIGNATION_ID) inner join AM_DISTRIBUTION_CHANNEL_T dct on (a.ORG_ID = dct.ORG_ID AND adt.CHANNEL_ID = dct.CHANNEL_ID)");
            // Unlike GetAgentSupervisor, no agent is excluded and the comparison is >, so an agent
            // at exactly the given level is not listed.
            strBuilder.Append(" WHERE adt.ORG_ID = :ORG_ID AND CAST (ad.DESIGNATION_LEVEL AS INTEGER) > :DESIGNATION_LEVEL AND adt.PARTNER_ID = :PARTNER_ID AND adt.CHANNEL_ID = :CHANNEL_ID");
            // Ascending level order puts the nearest higher levels first.
            strBuilder.Append(" AND adt.MODEL_ID = :MODEL_ID ORDER BY AD.DESIGNATION_LEVEL");
            return DB.ExecuteQuery(strBuilder.ToString(), parameters);
        }
        /*
         * Save Agent Hierarchy
         */
        public void SaveAgentHierarchy(AgentHierarchyLogModel model)
        {
            // Logs one supervisor change in AM_AGT_HIERARCHY_LOG_T with a newly computed
            // RECORD_ID, the acting user and a database-side creation time.
            TransactionHandler transaction = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {

                // NVL(MAX(RECORD_ID),0)+1 gives 1 on an empty table. If the highest existing ID is
                // 41, the new row gets 42. The maximum is taken across all orgs and partners.
                DataTable recordIdDT = DB.ExecuteQuery("SELECT NVL(MAX(RECORD_ID),0)+1 RECORD_ID FROM AM_AGT_HIERARCHY_LOG_T", command);

                
                StringBuilder strBuilder = new StringBuilder("INSERT INTO AM_AGT_HIERARCHY_LOG_T (ORG_ID,PARTNER_ID,CHANNEL_ID,MODEL_ID,RECORD_ID,AGENT_ID,PREVIOUS_SUPERVISOR_ID,NEW_SUPERVISOR_ID,PROCESS_DESCRIPTION,CREATED_BY,CREATION_DATE)");
                // IDs are written as numeric literals, and the new RECORD_ID comes from the single
                // row of the query above.
                strBuilder.Append(" VALUES (" + model.ORG_ID + "," + model.PARTNER_ID + "," + model.CHANNEL_ID + "," + model.MODEL_ID + "," + recordIdDT.Rows[0][0].ToString() + "," + model.AGENT_ID + "");
                // Adding "" turns a null PROCESS_TYPE into an empty string. Doubling single quotes
                // keeps the SQL literal closed, so ab'c is written as 'ab''c'.
                strBuilder.Append("," + model.PREVIOUS_SUPERVISOR_ID + "," + model.NEW_SUPERVISOR_ID + ",'" + (model.PROCESS_TYPE + "").Replace("'", "''") + "'");
                // CREATION_DATE uses the SQL expression from DBSyntax.GetSysdateSyntax, so the
                // timestamp comes from the database, not the web server.
                strBuilder.Append(",'" + (UserGlobals.GetUserName() + "").Replace("'", "''") + "'," + DBSyntax.GetSysdateSyntax() + ")");

                DB.ExecuteDML(strBuilder.ToString(), command);

            };
            // The body runs inside TransactionHandler, so the RECORD_ID read and the insert
            // share one command and are committed or rolled back together.
            transaction.ExecuteTransaction(body);
        }

        /// <summary>
        /// Resolves the organisation branch for an agent's selected partner branch. The org's own
        /// partner is the first AM_PARTNER_T row for the org whose IS_PARTNER is '0' or null; if
        /// none exists, a CustomException is thrown. Returns null when the selected partner or branch
        /// row is missing; throws when a mapping column is empty.
        /// </summary>
        public virtual string GetAgentBranchId(int OrgId, string SelectedPartner, string SelectedPartnerBranch, OracleCommand command)
        {
            // Stays null unless a branch row with a non-empty org branch is found along one of the
            // two paths below.
            string OrgBranchId = null;
            
            OracleParameter[] parameters = new OracleParameter[] {
               new OracleParameter("ORG_ID", OrgId)
            };
            string Query = "select PARTNER_ID,PARTNER_NAME from AM_PARTNER_T " + DB.GetWhereFromParam(parameters)
                            + " and " + DBSyntax.NVL + "(IS_PARTNER,'0')='0' ";
            // Every lookup here runs on the caller's command, so it sees the same connection and
            // any transaction the caller has open.
            DataTable Dt = DB.ExecuteQuery(Query, parameters, command);
            if (Dt.Rows.Count > 0)
            {
                // Only the first row is used. With several own-partner rows, which one is picked
                // depends on row order, since there is no ORDER BY.
                string partnerId = Dt.Rows[0]["PARTNER_ID"].ToString();
                string partnerName= Dt.Rows[0]["PARTNER_NAME"].ToString();

                parameters = new OracleParameter[]
                 {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("PARTNER_ID", SelectedPartner)
                 };
                
                // Column 0 is IS_PARTNER with a null treated as '0'. It is read by position in the
                // next step.
                Query = "select " + DBSyntax.NVL + "(IS_PARTNER,'0'), PARTNER_NAME from AM_PARTNER_T " + DB.GetWhereFromParam(parameters);
                DataTable selPartnerType = DB.ExecuteQuery(Query, parameters, command);
                if (selPartnerType.Rows.Count > 0)
                {
                    DataRow dr = selPartnerType.Rows[0];

                    // Only the exact text '1' marks an external partner. Any other value takes the
                    // else path, which reads ORG_BRANCH_ID straight from the selected branch.
                    bool IS_PARTNER = dr[0].ToString() == "1";
                    string selPartnerName = dr["PARTNER_NAME"].ToString();

                    if (IS_PARTNER)
                    {
                        parameters = new OracleParameter[]
                 {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("PARTNER_ID", SelectedPartner),
                    new OracleParameter("PARTNER_BRANCH_ID", SelectedPartnerBranch)
                 };
                        // For an external partner, the selected branch's AGENCY_BRANCH_ID names a
                        // branch of the org's own partner. That is the first hop.
                        Query = "select AGENCY_BRANCH_ID, PARTNER_BRANCH_NAME from AM_PARTNER_BRANCHES_T " + DB.GetWhereFromParam(parameters);

                        DataTable selPartnerBranch = DB.ExecuteQuery(Query, parameters, command);
                        if (selPartnerBranch.Rows.Count > 0)
                        {
                            DataRow row = selPartnerBranch.Rows[0];
                            // Column 0 is AGENCY_BRANCH_ID. A DBNull becomes an empty string and
                            // triggers the exception below.
                            string selBranchId = row[0].ToString();

                            if (string.IsNullOrEmpty(selBranchId))
                                throw new CustomException(partnerName+ " Branch not mapped with " + selPartnerName + " Branch " + row["PARTNER_BRANCH_NAME"].ToString());

                            /*Get the orgnization branch mapped with selected branch of the partner */

                            parameters = new OracleParameter[]
                   {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("PARTNER_ID", partnerId),
                    new OracleParameter("PARTNER_BRANCH_ID", selBranchId)
                   };
                            // Second hop: the own partner's branch with that ID supplies
                            // ORG_BRANCH_ID. For example, partner 5's branch 12 with
                            // AGENCY_BRANCH_ID 3 leads to the own partner's branch 3, whose
                            // ORG_BRANCH_ID is returned. If branch 3 is missing, the method
                            // returns null without throwing.
                            Query = "select PARTNER_BRANCH_ID,PARTNER_BRANCH_NAME,ORG_BRANCH_ID from AM_PARTNER_BRANCHES_T " + DB.GetWhereFromParam(parameters);
                            DataTable dtOrgBranch = DB.ExecuteQuery(Query, parameters, command);
                            if (dtOrgBranch.Rows.Count > 0)
                            {
                                DataRow drOrg = dtOrgBranch.Rows[0];
                                // Index 2 is ORG_BRANCH_ID by its position in the select list, so
                                // reordering those columns would change what is returned.
                                OrgBranchId = drOrg[2].ToString();

                                if (string.IsNullOrEmpty(OrgBranchId))
                                    throw new CustomException(" No Organization Branch mapped with " + partnerName + " Branch " + drOrg["PARTNER_BRANCH_NAME"].ToString());
                            }
                        }
                    }
                    else
                    {
                        parameters = new OracleParameter[]
                  {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("PARTNER_ID", SelectedPartner),
                    new OracleParameter("PARTNER_BRANCH_ID", SelectedPartnerBranch)
                  };
                        // For a non-external partner there is one hop: ORG_BRANCH_ID is read
                        // directly from the selected branch row.
                        Query = "select PARTNER_BRANCH_ID,PARTNER_BRANCH_NAME,ORG_BRANCH_ID from AM_PARTNER_BRANCHES_T " + DB.GetWhereFromParam(parameters);
                        DataTable dtOrgBranch = DB.ExecuteQuery(Query, parameters, command);
                        if (dtOrgBranch.Rows.Count > 0)
                        {
                            DataRow drOrg = dtOrgBranch.Rows[0];

                            // ORG_BRANCH_ID is read by position here too. An empty value throws,
                            // and a missing row leaves the result null.
                            OrgBranchId = drOrg[2].ToString();

                            if (string.IsNullOrEmpty(OrgBranchId))
                                throw new CustomException(partnerName + " Branch not mapped with " + selPartnerName + " Branch " + drOrg["PARTNER_BRANCH_NAME"].ToString());
                        }
                    }
                }
            }
            else
                throw new CustomException("No Partner Found with Is_Partner No");

            // Null when the selected partner or branch row was not found; callers must handle null
            // as well as a thrown CustomException.
            return OrgBranchId;
        }
    }
}
