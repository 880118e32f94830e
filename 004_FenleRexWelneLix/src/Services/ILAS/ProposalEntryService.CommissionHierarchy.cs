/*
 * Builds a policy document's commission rows from product and channel setup, assigns an agent to
 * each row by walking up the supervisor chain, and fills empty jump levels from higher levels. The
 * rows are then saved to IL_DOC_AGENT_T and IL_DOC_COMM_HIERARCHY_T. GetCommissionsFromProduct is
 * the entry point: it creates one row per designation and rate, numbers the rows, and then calls
 * FillAgentHierchy followed by FillAgentHierchyJumping. FillAgentHierchy records each agent key it
 * visits in the instance field _AgentHierarchyCache, which this file never clears. All queries and
 * inserts run on the caller's OracleCommand. Afterwards InsertCommissions and InsertHierarchy
 * persist the prepared list.
 */
using Microsoft.Reporting.WebForms;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class ProposalEntryService    
    {
        #region Commission Changes
        /// <summary>
        /// Writes the agent id and name onto every row whose DESIGNATION_ID equals
        /// AgentDesignation, which includes one row per term or rate at that designation; rows with
        /// other designations are left unchanged.
        /// </summary>
        public void FillAgentInfo(List<DocCommissionDataModel> Commissions, int AgentId, int AgentIdOnHeader, int AgentDesignation, string AgentName)
        {
            foreach (var com in Commissions)
            {
                if (com.DESIGNATION_ID == AgentDesignation)
                {
                    com.AGENT_ID = AgentId;
                    com.AGENT_NAME = AgentName;
                    // AGENCY_TYPE is "P" only for the agent named on the document header and "O"
                    // for anyone above them. For example, with header agent 45, the rows of agent
                    // 45's designation get "P" and the rows of 45's supervisor get "O".
                    if (AgentId == AgentIdOnHeader)
                        com.AGENCY_TYPE = "P";
                    else
                        com.AGENCY_TYPE = "O";
                }
            }
        }
        /// <summary>
        /// Recursive walk up the agent chain: it loads designation and supervisor data for
        /// model.AgentId, fills that designation's rows, then sets model.AgentId to the supervisor
        /// and recurses. This overwrites model.AgentId, so on return it holds the last agent
        /// visited. The walk stops when the supervisor is null, no row is found, or the key is
        /// already in _AgentHierarchyCache; in that last case a repeat call fills nothing.
        /// </summary>
        public void FillAgentHierchy(DocumentHeaderModelILAS model, List<DocCommissionDataModel> Commissions, OracleCommand command)
        {
            // The cache key starts with a space and joins org, channel, model and agent with
            // dashes, for example " 1-2-3-45".
            StringBuilder sb = new StringBuilder(" ").Append(model.OrgId).Append("-").Append(model.ChannelId).Append("-").Append(model.ModelId).Append("-").Append(model.AgentId);
            if (!_AgentHierarchyCache.ContainsKey(sb.ToString()))
            {
                var dt = GetAgentDesignationInfo(model, command);
                // The result is cached before its rows are checked, so an agent with no
                // designation row is also remembered and skipped on later calls.
                _AgentHierarchyCache.Add(sb.ToString(),dt);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    // DESIGNATION_ID is converted through its string form, so a null or
                    // non-numeric value throws here.
                    int DesigId = Convert.ToInt32(dr["DESIGNATION_ID"].ToString());
                    String AgentName = dr["AGENT_NAME"].ToString();

                    FillAgentInfo(Commissions, model.AgentId, model.AgentIdOnHeader, DesigId, AgentName);

                    if (dr["SUPERVISOR_ID"] != DBNull.Value)
                    {
                        model.AgentId = Convert.ToInt32(dr["SUPERVISOR_ID"]);
                        FillAgentHierchy(model, Commissions, command);
                    }
                }
            }
        }
        /// <summary>
        /// For each jump-tagged row whose designation level has no agent on any row, finds an agent
        /// from a higher level and copies it onto the jump rows of that level.
        /// </summary>
        public void FillAgentHierchyJumping(DocumentHeaderModelILAS model, List<DocCommissionDataModel> Commissions, OracleCommand command)
        {
            List<DocCommissionDataModel> jumpPoints = new List<DocCommissionDataModel>();
            // Sorts by term first and then level, as long as levels stay below 100. For example,
            // term 5 level 3 gives 503, which comes before term 10 level 2 at 1002. Only the local
            // reference is reordered; the caller's list keeps its order, but the row objects are
            // shared, so the changes below are visible to the caller.
            Commissions = Commissions.OrderBy(c => c.POLICY_TERM * 100 + c.DESIGNATION_LEVEL).ToList();

            foreach (DocCommissionDataModel com in Commissions)
            {
                if (com.JUMP_TAG == "Y")
                {
                    jumpPoints.Add(com);
                }
            }
            // Memo so that AgentFoundOnLevel scans the list once per distinct jump level instead
            // of once per pair of rows.
            Dictionary<double,bool> _AgentFoundOnLevel = new Dictionary<double, bool>();
            foreach (DocCommissionDataModel com in jumpPoints)
            {
                foreach (DocCommissionDataModel c in Commissions)
                {
                    bool agentFound = true;
                    if (_AgentFoundOnLevel.ContainsKey(com.DESIGNATION_LEVEL))
                        agentFound = _AgentFoundOnLevel[com.DESIGNATION_LEVEL];
                    else
                    {
                        agentFound = AgentFoundOnLevel(com.DESIGNATION_LEVEL, Commissions);
                        _AgentFoundOnLevel.Add(com.DESIGNATION_LEVEL, agentFound);
                }
                    // Because NEW_AGENT_ID becomes nonzero on the first match, the first
                    // higher-level row with an agent in sort order wins. For example, a jump row
                    // at level 2 with no agent, and level 3 agent 77 and level 4 agent 88 both in
                    // term 5, gives NEW_AGENT_ID 77.
                    if (!agentFound && com.NEW_AGENT_ID == 0 && c.AGENT_ID != 0 && c.DESIGNATION_LEVEL > com.DESIGNATION_LEVEL)
                    {
                        com.NEW_AGENT_ID = c.AGENT_ID;
                        com.AGENT_NAME = c.AGENT_NAME;
                    }
                }                
            }

            // Second pass: any jump row still without an AGENT_ID takes the NEW_AGENT_ID of a jump
            // point at the same level. If several jump points match, the last one in the loop
            // wins.
            foreach (DocCommissionDataModel com in Commissions)
            {
                if (com.JUMP_TAG == "Y" && com.AGENT_ID == 0)
                {
                    foreach (DocCommissionDataModel c in jumpPoints)
                    {
                        if (c.NEW_AGENT_ID != 0 && c.DESIGNATION_LEVEL == com.DESIGNATION_LEVEL)
                        {
                            com.AGENT_ID = c.NEW_AGENT_ID;
                            com.AGENT_NAME = c.AGENT_NAME;
                            // Agents borrowed from another level are never the header agent, so
                            // they are marked "O".
                            com.AGENCY_TYPE = "O";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Picks one row per designation level and inserts it into IL_DOC_COMM_HIERARCHY_T. It
        /// inserts only when the document has no hierarchy rows yet, or when FromUpdateHierarchy
        /// forces the insert; this method deletes nothing first.
        /// </summary>
        public void InsertHierarchy(DocumentHeaderModelILAS model, List<DocCommissionDataModel> Commissions, OracleCommand command, bool FromUpdateHierarchy = false)
        {
            StringBuilder sb = new StringBuilder("select 'y' from IL_DOC_COMM_HIERARCHY_T ");
            sb.Append(model.GetWhereCond);
            DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
            List<string> compactFields = new List<string>();
            // Keeps one row per level: the row with the lowest COMMISSION_RATE among rows that
            // have an agent. Because the comparison is strict, a tie keeps the earlier row. For
            // example, rates 5.0 and 3.5 at level 2 keep the 3.5 row.
            Dictionary<double, DocCommissionDataModel> _Selected = new Dictionary<double, DocCommissionDataModel>();
            foreach (DocCommissionDataModel com in Commissions)
            {
                // Rows without an agent are skipped, so levels that are still unassigned get no
                // hierarchy row.
                if(com.AGENT_ID != 0)
                {
                    double key = com.DESIGNATION_LEVEL;
                    if (_Selected.ContainsKey(key))
                    {
                        if (com.COMMISSION_RATE < _Selected[key].COMMISSION_RATE)
                        {
                            _Selected.Remove(key);
                            _Selected.Add(key , com);
                        }
                    }
                    else
                        _Selected.Add(key, com);
                }
            }
            if (dt.Rows.Count == 0 || FromUpdateHierarchy)
            {   
                foreach(double Serial in _Selected.Keys)
                {
                    DocCommissionDataModel com = _Selected[Serial];
                    // The key values are joined with no separator, and a row whose joined key
                    // matches one already inserted in this call is skipped.
                    string Compack = new StringBuilder(com.CHANNEL_ID)
                        .Append("").Append(com.MODEL_ID)
                        .Append("").Append(com.AGENT_ID)
                        .Append("").Append(com.PARTNER_ID)
                        .Append("").Append(com.DESIGNATION_ID)
                        .Append("").Append(com.DESIGNATION_LEVEL).ToString();

                    if (compactFields.Contains(Compack))
                        continue;
                    compactFields.Add(Compack);

                    // Each insert starts from a new list built from the document's key parameters
                    // and then adds this row's columns.
                    var headerParams = model.GetWhereParams.ToList();
                    headerParams.Add(new OracleParameter("SERIAL_NO", com.SERIAL_NO));
                    headerParams.Add(new OracleParameter("CHANNEL_ID", com.CHANNEL_ID));
                    headerParams.Add(new OracleParameter("MODEL_ID", com.MODEL_ID));
                    headerParams.Add(new OracleParameter("AGENT_ID", com.AGENT_ID));
                    headerParams.Add(new OracleParameter("PARTNER_ID", com.PARTNER_ID));
                    headerParams.Add(new OracleParameter("DESIGNATION_ID", com.DESIGNATION_ID));
                    headerParams.Add(new OracleParameter("DESIGNATION_LEVEL", com.DESIGNATION_LEVEL));
                    headerParams.Add(new OracleParameter("JUMP_TAG", com.JUMP_TAG));
                    headerParams.Add(new OracleParameter("COMMISSION_TYPE", com.COMMISSION_TYPE));
                    headerParams.Add(new OracleParameter("DEFERRED_TAG", com.DEFERRED_TAG));
                    headerParams.Add(new OracleParameter("JUMP_TAG_ADHOC", com.JUMP_TAG_ADHOC));
                    headerParams.Add(new OracleParameter("JUMP_TAG_BUS_CREDIT_ADHOC", com.JUMP_TAG_BUS_CREDIT_ADHOC));
                    headerParams.Add(new OracleParameter("JUMP_TAG_BUS_CREDIT_REGULAR", com.JUMP_TAG_BUS_CREDIT_REGULAR));
                    headerParams.Add(new OracleParameter("BUS_CREDIT_ADHOC", com.BUS_CREDIT_ADHOC));
                    headerParams.Add(new OracleParameter("BUS_CREDIT_REGULAR", com.BUS_CREDIT_REGULAR));
                    // START_DATE and CREATION_DATE each read DateTime.Now separately, so they can
                    // differ slightly.
                    headerParams.Add(new OracleParameter("START_DATE", DateTime.Now));
                    headerParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    headerParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    DB.InsertRecord("IL_DOC_COMM_HIERARCHY_T", headerParams.ToArray(), command);
                }
            }
        }
        /// <summary>
        /// Returns true as soon as any row at exactly this level, compared as a double, has a
        /// nonzero AGENT_ID; it returns false for an empty list.
        /// </summary>
        private bool AgentFoundOnLevel(double Level, List<DocCommissionDataModel> Commissions)
        {
            bool AgentFound = false;
            foreach (DocCommissionDataModel com in Commissions)
            {
                if (com.DESIGNATION_LEVEL == Level && com.AGENT_ID != 0)
                {
                    AgentFound = true;
                    break;
                }
            }
            return AgentFound;
        }
        /// <summary>
        /// Returns true when a commission setup header exists for this org, product, sub-product,
        /// channel and model with TERM_WISE_TAG 'Y'. No effective date is checked here.
        /// </summary>
        public bool IsTermBasedCommission(DocumentHeaderModelILAS model, OracleCommand command)
        {
            OracleParameter[] Params = new OracleParameter[] { new OracleParameter("ORG_ID" , model.OrgId)
                                            , new OracleParameter("MAIN_PRODUCT_CODE" , model.MainProductCode)
                                            , new OracleParameter("SUB_PRODUCT_CODE" , model.SubProductCode)
                                            , new OracleParameter("CHANNEL_ID" , model.ChannelId)
                                            , new OracleParameter("MODEL_ID" , model.ModelId)
                                            , new OracleParameter("TERM_WISE_TAG" , "Y") };
            StringBuilder sb = new StringBuilder("select 'y' from IL_SUB_PROD_COMM_SETUPHD_T");
            sb.Append(DB.GetWhereFromParam(Params));
            DataTable dt = DB.ExecuteQuery(sb.ToString(), Params, command);
            if (dt.Rows.Count > 0)
                return true;
            return false;
        }
        /// <summary>
        /// Returns one row per designation and commission rate with agents already filled in;
        /// nothing is inserted by this method.
        /// </summary>
        public List<DocCommissionDataModel> GetCommissionsFromProduct(DocumentHeaderModelILAS model, OracleCommand command) //GET COMMISSION BASED ON CONFIGURATION
        {
            int AgencyMgmtAppId = Convert.ToInt32(CacheManager.GetReserveWord("AGENCY_MANAGEMENT_APP_ID"));
            bool TermBasedCommission = IsTermBasedCommission(model, command);
            List < DocCommissionDataModel > Commissions = new List<DocCommissionDataModel>();
            OracleParameter[] GetHierarchyPrams = new OracleParameter[] { new OracleParameter("ORG_ID" , model.OrgId)
                                    , new OracleParameter("CHANNEL_ID" , model.ChannelId)
                                    , new OracleParameter("MODEL_ID" , model.ModelId)
                                    , new OracleParameter("APPLICATION_ID" , AgencyMgmtAppId)
                                    , new OracleParameter("SETUP_NAME" , "DESIGNATION")
                                    , new OracleParameter("H_ORG_ID" , model.OrgId)
                                    , new OracleParameter("H_MAIN_PRODUCT_CODE" , model.MainProductCode)
                                    , new OracleParameter("H_SUB_PRODUCT_CODE" , model.SubProductCode)
                                    , new OracleParameter("H_CHANNEL_ID" , model.ChannelId)
                                    , new OracleParameter("H_MODEL_ID" , model.ModelId)
                                    , new OracleParameter("COMM_DATE" , Convert.ToString(model.CommDate))};

            // UNION of two sources. The first is the designations configured for the channel and
            // model in the agency designation setup; the second is the designations in the product
            // commission setup that is in effect on CommDate. UNION drops duplicate id and level
            // pairs, and ORDER BY 2 sorts by level. The id comes back as text and is parsed again
            // below.
            StringBuilder sb = new StringBuilder(" SELECT ");
            sb.Append(" to_char(d.DESIGNATION_ID) DESIGNATION_ID, da.DESIGNATION_LEVEL ");
            sb.Append(" FROM GEN_PARAM_SETUPHD_T a");
            sb.Append(" , GEN_PARAM_SETUP_DTL_T b");
            sb.Append(" , AM_AGENCY_DESIGNATION_T d");
            sb.Append(" , AM_DESIGNATION_T da ");
            sb.Append(" WHERE ");
            sb.Append(" a.ORG_ID = b.ORG_ID ");
            sb.Append(" AND b.ORG_ID = d.ORG_ID ");
            sb.Append(" AND a.SETUP_ID = b.SETUP_ID ");
            sb.Append(" AND a.APPLICATION_ID = b.APPLICATION_ID ");
            sb.Append(" AND b.ABBREVIATION = da.DESIGNATION_NAME");
            sb.Append(" AND da.ORG_ID = d.ORG_ID ");
            sb.Append(" AND da.DESIGNATION_ID = d.DESIGNATION_ID");
            sb.Append(" and d.ORG_ID = :ORG_ID ");
            sb.Append(" and d.CHANNEL_ID = :CHANNEL_ID ");
            sb.Append(" and d.MODEL_ID = :MODEL_ID ");
            sb.Append(" and a.APPLICATION_ID = :APPLICATION_ID ");
            sb.Append(" and a.SETUP_NAME = :SETUP_NAME ");
            sb.Append(" union ");
            sb.Append(" select detail.DESIGNATION_MODEL, detail.DESIGNATION_LEVEL ");
            sb.Append(" from IL_SUB_PROD_COMM_SETUPHD_T header, ILAS_SUB_PROD_COMM_SETUP_T detail ");
            sb.Append(" where header.ORG_ID = :H_ORG_ID ");
            sb.Append(" and header.MAIN_PRODUCT_CODE = :H_MAIN_PRODUCT_CODE ");
            sb.Append(" and header.SUB_PRODUCT_CODE = :H_SUB_PRODUCT_CODE ");
            sb.Append(" and header.CHANNEL_ID = :H_CHANNEL_ID ");
            sb.Append(" and header.MODEL_ID = :H_MODEL_ID ");
            // CommDate is passed as a string and parsed with the DD_MM_YYYY format, so
            // Convert.ToString of CommDate must produce that layout. A null end date counts as
            // today.
            sb.Append(" and to_date(:COMM_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("')  ");
            sb.Append(" between trunc(header.EFFECTIVE_START_DATE) and trunc(").Append(DBSyntax.NVL).Append("(header.EFFECTIVE_END_DATE,sysdate)) ");
            sb.Append(" and header.ORG_ID = detail.ORG_ID ");
            sb.Append(" and header.MAIN_PRODUCT_CODE = detail.MAIN_PRODUCT_CODE ");
            sb.Append(" and header.SUB_PRODUCT_CODE = detail.SUB_PRODUCT_CODE ");
            sb.Append(" and header.CHANNEL_ID = detail.DISTRIBUTIN_CHANNEL ");
            sb.Append(" and header.MODEL_ID = detail.CHANNEL_MODEL ");
            sb.Append(" and header.HEADER_ID = detail.HEADER_ID ");
            sb.Append(" ORDER BY 2 ");
            DataTable dt = DB.ExecuteQuery(sb.ToString(), GetHierarchyPrams, command);
            int Serial = 1;
            // Numbering continues after the highest SERIAL_NO already in IL_DOC_AGENT_T for this
            // document, or starts at 1 when there is none; the Serial = 1 set above is always
            // overwritten.
            sb = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from IL_DOC_AGENT_T ").Append(DB.GetWhereFromParam(model.GetWhereParams));
            Serial = Convert.ToInt32(DB.ExecuteQuery(sb.ToString(), model.GetWhereParams, command).Rows[0][0].ToString());
            // Resets model.AgentId to the header agent, because FillAgentHierchy moves it up the
            // chain. An empty string form becomes null, and Convert.ToInt32 of a null string gives
            // 0.
            model.AgentId = Convert.ToInt32(model.AgentIdOnHeader.ToString() == "" ? null : model.AgentIdOnHeader.ToString());
            foreach (DataRow dr in dt.Rows)
            {
                DocCommissionDataModel docComm = new DocCommissionDataModel();
                docComm.CHANNEL_ID = model.ChannelId;
                docComm.MODEL_ID = model.ModelId;
                docComm.DESIGNATION_ID = ConversionExtensions.ToInt32(dr["DESIGNATION_ID"].ToString());
                docComm.DESIGNATION_LEVEL = ConversionExtensions.ToDouble(dr["DESIGNATION_LEVEL"].ToString());
                // The first docComm only carries the level and designation used to look up rates;
                // each returned rate entry becomes its own row.
                List<DocCommissionDataModel> Comm = GetLevelCommissionRate(model, docComm, TermBasedCommission, command);

                foreach (DocCommissionDataModel comm in Comm)
                {
                    docComm = new DocCommissionDataModel();
                    docComm.CHANNEL_ID = model.ChannelId;
                    docComm.MODEL_ID = model.ModelId;
                    docComm.DESIGNATION_ID = ConversionExtensions.ToInt32(dr["DESIGNATION_ID"].ToString());
                    docComm.DESIGNATION_LEVEL = ConversionExtensions.ToDouble(dr["DESIGNATION_LEVEL"].ToString());
                    docComm.COMMISSION_RATE = comm.COMMISSION_RATE;
                    docComm.COMMISSION_RATE_TOPUP = comm.COMMISSION_RATE_TOPUP;
                    docComm.POLICY_TERM = comm.POLICY_TERM;
                    docComm.JUMP_TAG = comm.JUMP_TAG;
                    docComm.JUMP_TAG_ADHOC = comm.JUMP_TAG_ADHOC;
                    docComm.JUMP_TAG_BUS_CREDIT_REGULAR = comm.JUMP_TAG_BUS_CREDIT_REGULAR;
                    docComm.JUMP_TAG_BUS_CREDIT_ADHOC = comm.JUMP_TAG_BUS_CREDIT_ADHOC;
                    docComm.BUS_CREDIT_ADHOC = comm.BUS_CREDIT_ADHOC;
                    docComm.BUS_CREDIT_REGULAR = comm.BUS_CREDIT_REGULAR;
                    docComm.COMMISSION_NATURE = comm.COMMISSION_NATURE;
                    docComm.COMMISSION_TYPE = comm.COMMISSION_TYPE;
                    // Non-fixed commission types are marked as deferred; fixed types leave
                    // DEFERRED_TAG at its default.
                    if (!docComm.IsCommissionTypeFixed)
                        docComm.DEFERRED_TAG = "Y";


                    // Serials run across all designations. For example, with an existing max of 4
                    // and two designations with three rates each, the new rows get serials 5 to
                    // 10.
                    docComm.SERIAL_NO = Serial;
                    Commissions.Add(docComm);
                    Serial++;
                }
            }
            // The hierarchy fill must run first, because the jump pass looks for levels that
            // already have an AGENT_ID.
            FillAgentHierchy(model, Commissions, command);
            FillAgentHierchyJumping(model, Commissions, command);
            return Commissions;
        }
        /// <summary>
        /// Inserts every row into IL_DOC_AGENT_T as it is, with no existence or duplicate check, so
        /// calling it twice for the same list inserts the rows twice. COMMISSION_AMOUNT is stored
        /// as whatever the row holds; GetCommissionsFromProduct does not set it.
        /// </summary>
        public void InsertCommissions(DocumentHeaderModelILAS model , List<DocCommissionDataModel> Commissions, OracleCommand command)
        {
            foreach (DocCommissionDataModel docComm in Commissions)
            {
                var CommissionParams = model.GetWhereParams.ToList();
                CommissionParams.Add(new OracleParameter("SERIAL_NO", docComm.SERIAL_NO));
                CommissionParams.Add(new OracleParameter("CHANNEL_ID", docComm.CHANNEL_ID));
                CommissionParams.Add(new OracleParameter("MODEL_ID", docComm.MODEL_ID));
                CommissionParams.Add(new OracleParameter("AGENT_ID", docComm.AGENT_ID));
                CommissionParams.Add(new OracleParameter("PARTNER_ID", docComm.PARTNER_ID));
                CommissionParams.Add(new OracleParameter("DESIGNATION_ID", docComm.DESIGNATION_ID));
                CommissionParams.Add(new OracleParameter("DESIGNATION_LEVEL", docComm.DESIGNATION_LEVEL));
                CommissionParams.Add(new OracleParameter("COMMISSION_RATE", docComm.COMMISSION_RATE));
                CommissionParams.Add(new OracleParameter("COMMISSION_AMOUNT", docComm.COMMISSION_AMOUNT));
                CommissionParams.Add(new OracleParameter("COMMISSION_RATE_TOPUP", docComm.COMMISSION_RATE_TOPUP));
                CommissionParams.Add(new OracleParameter("AGENT_NAME", docComm.AGENT_NAME));
                CommissionParams.Add(new OracleParameter("AGENCY_TYPE", docComm.AGENCY_TYPE));
                CommissionParams.Add(new OracleParameter("POLICY_TERM", docComm.POLICY_TERM));
                CommissionParams.Add(new OracleParameter("JUMP_TAG", docComm.JUMP_TAG));
                CommissionParams.Add(new OracleParameter("COMMISSION_NATURE", docComm.COMMISSION_NATURE));
                CommissionParams.Add(new OracleParameter("COMMISSION_TYPE", docComm.COMMISSION_TYPE));
                CommissionParams.Add(new OracleParameter("DEFERRED_TAG", docComm.DEFERRED_TAG));
                CommissionParams.Add(new OracleParameter("JUMP_TAG_ADHOC", docComm.JUMP_TAG_ADHOC));
                CommissionParams.Add(new OracleParameter("JUMP_TAG_BUS_CREDIT_ADHOC", docComm.JUMP_TAG_BUS_CREDIT_ADHOC));
                CommissionParams.Add(new OracleParameter("JUMP_TAG_BUS_CREDIT_REGULAR", docComm.JUMP_TAG_BUS_CREDIT_REGULAR));
                CommissionParams.Add(new OracleParameter("BUS_CREDIT_ADHOC", docComm.BUS_CREDIT_ADHOC));
                CommissionParams.Add(new OracleParameter("BUS_CREDIT_REGULAR", docComm.BUS_CREDIT_REGULAR));
                CommissionParams.Add(new OracleParameter("START_DATE", DateTime.Now));
                CommissionParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                CommissionParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("IL_DOC_AGENT_T", CommissionParams.ToArray(), command);
            }
        }
#endregion
    }
}
