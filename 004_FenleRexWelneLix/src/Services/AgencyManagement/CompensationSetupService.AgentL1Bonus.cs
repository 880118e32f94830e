/*
 * Part of CompensationSetupService for level-1 and level-2 agent bonus setup. It reads, saves and
 * deletes production, productivity and persistency bonus rows keyed by organisation, channel,
 * model and policy, and DeletePolicyChild clears every dependent table of a policy. Save and
 * delete methods wrap their statements in a TransactionHandler body, so each runs on one
 * connection and commits or rolls back as a whole. DeletePolicyChild and
 * CheckAgtL1ProductionBonusRecord instead take the caller's command to join an existing
 * transaction. The queries use Oracle syntax such as || and TO_NUMBER.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AgencyManagement;
using FenleRex.BelvaVia.Utils;
using System.Data;
using FenleRex.DordaTia;
using static FenleRex.DordaTia.Utils.TransactionHandler;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Models;


namespace FenleRex.WelneLix.Services.AgencyManagement
{
    public partial class CompensationSetupService
    {
        /// <summary>
        /// Issues one DELETE per dependent table on the caller's command, so all of them commit or
        /// roll back with the caller's transaction; a failing statement stops the rest.
        /// </summary>
        public void DeletePolicyChild(AgentCompensationModel CompModel, OracleCommand command)
        {
            StringBuilder sbWhere = new StringBuilder();
            // Built once and appended to every DELETE, with the four ids written unquoted. For
            // example, ORG_ID 1, CHANNEL_ID 2, MODEL_ID 3 and POLICY_ID 4 give " WHERE ORG_ID = 1
            // AND CHANNEL_ID = 2 AND MODEL_ID = 3 AND POLICY_ID = 4".
            sbWhere.Append(" WHERE ORG_ID = ").Append(CompModel.ORG_ID).Append(" AND CHANNEL_ID = ").Append(CompModel.CHANNEL_ID).Append(" AND MODEL_ID = ").Append(CompModel.MODEL_ID).Append(" AND POLICY_ID = ").Append(CompModel.POLICY_ID);

            StringBuilder sbQueryAm_l1_agt_contr_prom = new StringBuilder("DELETE FROM AM_L1_AGT_CONTR_PROMOTION_T");
            sbQueryAm_l1_agt_contr_prom.Append(sbWhere);
            DB.ExecuteDML(sbQueryAm_l1_agt_contr_prom.ToString(), command);

            StringBuilder sbQueryAm_l1_agt_comp_target = new StringBuilder("DELETE FROM AM_L1_AGT_CONT_TARGETS_T");
            sbQueryAm_l1_agt_comp_target.Append(sbWhere);
            DB.ExecuteDML(sbQueryAm_l1_agt_comp_target.ToString(), command);

            StringBuilder sbQueryAm_agent_contr_prom = new StringBuilder("DELETE FROM AM_AGENT_CONTR_PROMOTION_T");
            sbQueryAm_agent_contr_prom.Append(sbWhere);
            DB.ExecuteDML(sbQueryAm_agent_contr_prom.ToString(), command);

            StringBuilder sbQueryAm_l1_pers_prom = new StringBuilder("DELETE FROM AM_L1_AGT_PERS_PROMOTION_T");
            sbQueryAm_l1_pers_prom.Append(sbWhere);
            DB.ExecuteDML(sbQueryAm_l1_pers_prom.ToString(), command);

            StringBuilder sbQueryam_l1_agt_pers_target = new StringBuilder("DELETE FROM AM_L1_AGT_PERS_TARGETS_T");
            sbQueryam_l1_agt_pers_target.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_l1_agt_pers_target.ToString(), command);

            StringBuilder sbQueryam_l1_agt_promo = new StringBuilder("DELETE FROM AM_L1_AGT_PROMOTION_MST_T");
            sbQueryam_l1_agt_promo.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_l1_agt_promo.ToString(), command);

            StringBuilder sbQueryam_l1_agt_clw = new StringBuilder("DELETE FROM AM_L1_AGT_SALARY_VALID_T");
            sbQueryam_l1_agt_clw.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_l1_agt_clw.ToString(), command);

            StringBuilder sbQueryam_l1_agt_pers_salary = new StringBuilder("DELETE FROM AM_L1_AGT_SALARY_PERS_T");
            sbQueryam_l1_agt_pers_salary.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_l1_agt_pers_salary.ToString(), command);

            StringBuilder sbQueryam_agt_l1_out_crt = new StringBuilder("DELETE FROM AM_AGT_L1_PERS_BONUS_T");
            sbQueryam_agt_l1_out_crt.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_agt_l1_out_crt.ToString(), command);

            StringBuilder sbQueryam_agt_l1_out_pers = new StringBuilder("DELETE FROM AGT_L1_PRS_BNS_CRITEREA_T");
            sbQueryam_agt_l1_out_pers.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_agt_l1_out_pers.ToString(), command);

            StringBuilder sbQueryam_agt_l1_prod = new StringBuilder("DELETE FROM AM_AGT_L1_PROD_BONUS_T");
            sbQueryam_agt_l1_prod.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_agt_l1_prod.ToString(), command);

            StringBuilder sbQueryam_agt_l1_prod_crt = new StringBuilder("DELETE FROM AM_AGT_L1_PRDCT_BONUS_T");
            sbQueryam_agt_l1_prod_crt.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_agt_l1_prod_crt.ToString(), command);

            StringBuilder sbQueryam_agt_l1_prod_pers = new StringBuilder("DELETE FROM AGT_L1_PRD_BNS_CRITEREA_T");
            sbQueryam_agt_l1_prod_pers.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_agt_l1_prod_pers.ToString(), command);

            StringBuilder sbQuerymgr_promotionHD = new StringBuilder("DELETE FROM AM_MGR_PROMOTION_HD_T");
            sbQuerymgr_promotionHD.Append(sbWhere);
            DB.ExecuteDML(sbQuerymgr_promotionHD.ToString(), command);

            StringBuilder sbQuerymgr_promotiondtl = new StringBuilder("DELETE FROM AM_MGR_PROMOTION_DTL_T");
            sbQuerymgr_promotiondtl.Append(sbWhere);
            DB.ExecuteDML(sbQuerymgr_promotiondtl.ToString(), command);

            StringBuilder sbQuerySalaryHD = new StringBuilder("DELETE FROM AM_MGR_SALARY_HD_T");
            sbQuerySalaryHD.Append(sbWhere);
            DB.ExecuteDML(sbQuerySalaryHD.ToString(), command);

            StringBuilder sbQuerySalarydtl = new StringBuilder("DELETE FROM AM_MGR_SALARY_DTL_T");
            sbQuerySalarydtl.Append(sbWhere);
            DB.ExecuteDML(sbQuerySalarydtl.ToString(), command);

            StringBuilder sbQueryam_agt_validation = new StringBuilder("DELETE FROM AM_AGT_VALIDATION_POLICY_T");
            sbQueryam_agt_validation.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_agt_validation.ToString(), command);

            StringBuilder sbQueryam_salary_impact = new StringBuilder("DELETE FROM AM_SALARY_VALID_IMPACT_T");
            sbQueryam_salary_impact.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_salary_impact.ToString(), command);

            StringBuilder sbQueryam_pers_slry_valid_impct = new StringBuilder("DELETE FROM AM_PRS_SLRY_VALID_IMPACT_T");
            sbQueryam_pers_slry_valid_impct.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_pers_slry_valid_impct.ToString(), command);

            // Level-2 and GL agent tables are cleared as well, so this method removes the policy's
            // setup across both levels, not only level 1.
            StringBuilder sbQueryam_agt_l2_prod = new StringBuilder("DELETE FROM AM_AGT_L2_PRD_BONUS_T");
            sbQueryam_agt_l2_prod.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_agt_l2_prod.ToString(), command);

            StringBuilder sbQueryam_agt_l2_prod_pers = new StringBuilder("DELETE FROM AGT_L2_PRD_BNS_CRITEREA_T");
            sbQueryam_agt_l2_prod_pers.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_agt_l2_prod_pers.ToString(), command);

            StringBuilder sbQueryam_agt_l2_prom = new StringBuilder("DELETE FROM AM_AGT_L2_PMT_TARGET_T");
            sbQueryam_agt_l2_prom.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_agt_l2_prom.ToString(), command);

            StringBuilder sbQueryam_agt_l2_cost_seg_pers = new StringBuilder("DELETE FROM AGT_L2_PMT_TRGT_CRITEREA_T");
            sbQueryam_agt_l2_cost_seg_pers.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_agt_l2_cost_seg_pers.ToString(), command);

            StringBuilder sbQueryam_gl_agent_target = new StringBuilder("DELETE FROM AM_GL_AGENT_TRGT_AMT_T");
            sbQueryam_gl_agent_target.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_gl_agent_target.ToString(), command);

            StringBuilder sbQueryam_gl_agent_persistency = new StringBuilder("DELETE FROM AM_GL_AGENT_PERS_AMT_T");
            sbQueryam_gl_agent_persistency.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_gl_agent_persistency.ToString(), command);

            StringBuilder sbQueryam_gl_agent_validation = new StringBuilder("DELETE FROM AM_GL_AGENT_VALID_T");
            sbQueryam_gl_agent_validation.Append(sbWhere);
            DB.ExecuteDML(sbQueryam_gl_agent_validation.ToString(), command);

            
        }
        /// <summary>
        /// Reads the salary validation impact rows for one policy and impact category and adds a
        /// DESIGNATION label. The five filter values go as bind parameters, while ApplicationId is
        /// written into the join text.
        /// </summary>
        public DataTable GetSalaryImpactRecord(CommonParamsDataModel model)
        {
            OracleParameter[] param = new OracleParameter[] {new OracleParameter("ORG_ID", model.OrgId),
                                                             new OracleParameter("POLICY_ID", model.PolicyId),
                                                             new OracleParameter("CHANNEL_ID", model.ChannelId),
                                                             new OracleParameter("MODEL_ID", model.ModelId),
                                                             new OracleParameter("IMPACT_CATEGORY", model.ImpactCategory)};

            // The label joins the designation description and level; for example, "Manager" with
            // level 2 gives "Manager(Level: 2)". The left joins keep rows that have no designation
            // match, and Oracle's || treats the missing parts as empty.
            StringBuilder sbQuery = new StringBuilder("SELECT AGCT.ORG_ID, AGCT.DESIGNATION_ID,AGCT.POLICY_ID,AGCT.CHANNEL_ID,AGCT.MODEL_ID,AGCT.IMPACT_CATEGORY,AGCT.RECORD_ID,AGCT.NUMBER_FROM,AGCT.NUMBER_TO,AGCT.IMPACT,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION FROM AM_SALARY_VALID_IMPACT_T AGCT");
            sbQuery.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_ID=ADT.DESIGNATION_ID LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID=").Append(model.ApplicationId).Append(" ");
            sbQuery.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            // The WHERE part comes from GetWhereFromParamWithAlias over the same five parameters
            // with alias AGCT, and the same array is then passed for binding.
            sbQuery.Append(DB.GetWhereFromParamWithAlias(param, "AGCT"));
            return DB.ExecuteQuery(sbQuery.ToString(), param);
        }

        /// <summary>
        /// Returns the level-1 persistency bonus criteria for one policy key, bound by name.
        /// </summary>
        public DataTable GetPersistencyBonusCriteriaRecord(CommonParamsDataModel model)
        {
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId),
                                                             new OracleParameter("POLICY_ID", model.PolicyId),
                                                             new OracleParameter("CHANNEL_ID", model.ChannelId),
                                                             new OracleParameter("MODEL_ID", model.ModelId)};

            // STIPEND_TYPE_DISP shows 'Y' as With Stipend and 'N' as Without Stipend; any other
            // value, including null, shows as Both. The raw STIPEND_TYPE is returned beside it.
            StringBuilder sbQuery = new StringBuilder("SELECT ORG_ID,POLICY_ID,CHANNEL_ID,MODEL_ID,MIN_DUE_PLAN,MIN_DUE_CONTRIBUTION_2YEAR,MIN_PERSISTENCY_2,MIN_PERSISTENCY_3,CASE WHEN STIPEND_TYPE = 'Y' THEN 'With Stipend' WHEN STIPEND_TYPE = 'N' THEN 'Without Stipend' ELSE 'Both' END AS STIPEND_TYPE_DISP,STIPEND_TYPE   FROM AGT_L1_PRS_BNS_CRITEREA_T WHERE");
            sbQuery.Append(" ORG_ID=:ORG_ID AND POLICY_ID=:POLICY_ID AND CHANNEL_ID=:CHANNEL_ID AND MODEL_ID=:MODEL_ID");
            return DB.ExecuteQuery(sbQuery.ToString(), param);
        }

        /// <summary>
        /// Lists the level-1 production bonus rows of a policy with their designation label. Unlike
        /// the readers above, it writes all ids into the SQL text directly.
        /// </summary>
        public DataTable GetAgtL1ProductionBonus(CommonParamsDataModel model)
        {
            // The designation label is built as in GetSalaryImpactRecord, and the raw
            // DESIGNATION_NAME and DESIGNATION_LEVEL are returned as well.
            StringBuilder sbQuery = new StringBuilder("SELECT AGCT.ORG_ID,ADT.DESIGNATION_NAME,AGCT.CONTRIBUTION,AGCT.FREQUENCY,AGCT.NO_OF_CASES,AGCT.BONUS_PERCENTAGE,AGCT.DESIGNATION_ID,ADT.DESIGNATION_LEVEL,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION");
            sbQuery.Append(" FROM AM_AGT_L1_PROD_BONUS_T AGCT LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_ID=ADT.DESIGNATION_ID");
            sbQuery.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = ").Append(model.ApplicationId);
            sbQuery.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            sbQuery.Append(" WHERE AGCT.ORG_ID=").Append(model.OrgId).Append(" AND AGCT.CHANNEL_ID=").Append(model.ChannelId).Append(" AND AGCT.MODEL_ID=").Append(model.ModelId).Append(" AND AGCT.POLICY_ID=").Append(model.PolicyId);
            // TO_NUMBER sorts levels numerically, so level 10 comes after 9 and not after 1; a
            // non-numeric level makes Oracle raise an error.
            sbQuery.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            return DB.ExecuteQuery(sbQuery.ToString());
        }

        /// <summary>
        /// MODE "U" updates the row for the model's key and designation; any other mode inserts
        /// after checking for a duplicate designation. Message is set inside the body and returned
        /// after the transaction, so an exception skips the return and reaches the caller instead.
        /// </summary>
        public string SaveAgtL1ProductionBonus(AgentCompensationModel model)
        {
            string Message = "";
            TransactionHandler transaction = new TransactionHandler();
            // The anonymous delegate captures model and Message, so assignments made inside it are
            // visible after ExecuteTransaction returns.
            TransactionBody body = delegate (OracleCommand command)
            {
                StringBuilder sbQuery = new StringBuilder();
                if (model.MODE == "U")
                {
                    // FREQUENCY is the only quoted text value and has its single quotes doubled.
                    // The numeric fields are written unquoted, and LAST_UPDATE_DATE takes the
                    // dialect's current-date call.
                    sbQuery.Append("UPDATE AM_AGT_L1_PROD_BONUS_T SET BONUS_PERCENTAGE=").Append(model.BONUS_PERCENTAGE).Append(",FREQUENCY='").Append(Convert.ToString(model.FREQUENCY)?.Replace("'", "''")).Append("',NO_OF_CASES=");
                    sbQuery.Append(model.NO_OF_CASES).Append(",CONTRIBUTION=").Append(model.CONTRIBUTION).Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                    // The model's key text is followed directly by AND DESIGNATION_ID, so only
                    // that designation's row changes.
                    sbQuery.Append(DBSyntax.GetSysdateSyntax()).Append(" ").Append(model.GetWhereAgentL1TargetsModel()).Append("AND DESIGNATION_ID=").Append(model.DESIGNATION_ID);
                    DB.ExecuteDML(sbQuery.ToString(), command);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    // Runs on the transaction's command, so the check sees rows written earlier on
                    // the same transaction.
                    DataTable dtCheck = CheckAgtL1ProductionBonusRecord(model, command);
                    if (dtCheck.Rows.Count > 0)
                    {
                        // A duplicate only sets this message; nothing is written, and the
                        // transaction ends with no change.
                        Message = " Designation Id Already Exists";
                    }
                    else
                    {
                        // The insert writes CREATED_BY and CREATION_DATE only; the LAST_UPDATED
                        // columns are written only by the update branch.
                        sbQuery.Append("INSERT INTO AM_AGT_L1_PROD_BONUS_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,DESIGNATION_ID,BONUS_PERCENTAGE,FREQUENCY,NO_OF_CASES,CONTRIBUTION,CREATED_BY,CREATION_DATE)");
                        sbQuery.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(model.DESIGNATION_ID).Append(",").Append(model.BONUS_PERCENTAGE).Append(",'").Append(Convert.ToString(model.FREQUENCY)?.Replace("'", "''")).Append("',");
                        sbQuery.Append(model.NO_OF_CASES).Append(",").Append(model.CONTRIBUTION).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                        DB.ExecuteDML(sbQuery.ToString(), command);
                        Message = "Record Has Been Saved";
                    }
                }
            };
            // In testing mode without CommitInTestingMode the work is rolled back, yet the message
            // still reports the branch that was taken.
            transaction.ExecuteTransaction(body);
            return Message;
        }

        /// <summary>
        /// Deletes the row that matches the five key values inside one transaction, and returns the
        /// fixed message once ExecuteTransaction completes without throwing.
        /// </summary>
        public string DeleteAgtL1ProductionBonus(AgentCompensationModel model)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                param.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                param.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                param.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                param.Add(new OracleParameter("DESIGNATION_ID", model.DESIGNATION_ID));
                // DeleteRecord receives the table name and all five parameters, so the designation
                // is part of the match.
                DB.DeleteRecord("AM_AGT_L1_PROD_BONUS_T", param.ToArray(), command);
            };
            transaction.ExecuteTransaction(body);
            return "Record Has Been Deleted";
        }

        /// <summary>
        /// Returns the DESIGNATION_ID rows that match the model's key and designation; an empty
        /// table means the designation is free to insert.
        /// </summary>
        public DataTable CheckAgtL1ProductionBonusRecord(AgentCompensationModel model, OracleCommand command)
        {
            // The text from GetWhereAgentL1TargetsModel is followed by an AND on DESIGNATION_ID,
            // so it has to end in a WHERE condition.
            StringBuilder sbQuery = new StringBuilder("SELECT DESIGNATION_ID FROM AM_AGT_L1_PROD_BONUS_T ").Append(model.GetWhereAgentL1TargetsModel()).Append(" AND DESIGNATION_ID = ").Append(model.DESIGNATION_ID);
            return DB.ExecuteQuery(sbQuery.ToString(), command);
        }

        /// <summary>
        /// Reads the level-1 production bonus criteria of a policy, keyed by the four ids alone and
        /// with no designation column.
        /// </summary>
        public DataTable GetAgtL1ProductionBonusCriteria(CommonParamsDataModel model)
        {
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId),
                                                             new OracleParameter("CHANNEL_ID", model.ChannelId),
                                                             new OracleParameter("MODEL_ID", model.ModelId),
                                                             new OracleParameter("POLICY_ID", model.PolicyId)};

            StringBuilder sbQuery = new StringBuilder("SELECT ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,MIN_PERSISTENCY_2,MIN_PERSISTENCY_3 ");
            sbQuery.Append(" FROM AGT_L1_PRD_BNS_CRITEREA_T ");
            sbQuery.Append(" WHERE ORG_ID=:ORG_ID AND CHANNEL_ID=:CHANNEL_ID AND MODEL_ID=:MODEL_ID AND POLICY_ID=:POLICY_ID ");
            return DB.ExecuteQuery(sbQuery.ToString(), param);
        }

        /// <summary>
        /// Follows the same update-or-insert pattern as SaveAgtL1ProductionBonus, but it is keyed
        /// without a designation and has no duplicate check before the insert, so a repeated insert
        /// goes to the database unchanged.
        /// </summary>
        public string SaveAgtL1ProductionBonusCriteria(AgentCompensationModel model)
        {
            string Message = "";
            TransactionHandler transaction = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                StringBuilder sbQuery = new StringBuilder();
                if (model.MODE == "U")
                {
                    // The two persistency minimums are written unquoted, so they enter the SQL as
                    // numbers.
                    sbQuery.Append("UPDATE AGT_L1_PRD_BNS_CRITEREA_T SET MIN_PERSISTENCY_2=").Append(model.MIN_PERSISTENCY_2).Append(",MIN_PERSISTENCY_3=");
                    sbQuery.Append(model.MIN_PERSISTENCY_3).Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',LAST_UPDATE_DATE=");
                    sbQuery.Append(DBSyntax.GetSysdateSyntax()).Append(" ").Append(model.GetWhereAgentL1TargetsModel());
                    DB.ExecuteDML(sbQuery.ToString(), command);
                    Message = "Record Has Been Updated";
                }
                else
                {
                    sbQuery.Append("INSERT INTO AGT_L1_PRD_BNS_CRITEREA_T (ORG_ID,CHANNEL_ID,MODEL_ID,POLICY_ID,MIN_PERSISTENCY_2,MIN_PERSISTENCY_3,CREATED_BY,CREATION_DATE)");
                    sbQuery.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.CHANNEL_ID).Append(",").Append(model.MODEL_ID).Append(",").Append(model.POLICY_ID).Append(",").Append(model.MIN_PERSISTENCY_2).Append(",");
                    sbQuery.Append(model.MIN_PERSISTENCY_3).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append(")");
                    DB.ExecuteDML(sbQuery.ToString(), command);
                    Message = "Record Has Been Saved";
                }
            };
            transaction.ExecuteTransaction(body);
            return Message;
        }

        /// <summary>
        /// Removes the criteria rows for the four key values in their own transaction and returns
        /// the fixed message once the transaction completes.
        /// </summary>
        public string DeleteAgtL1ProductionBonusCriteria(AgentCompensationModel model)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                param.Add(new OracleParameter("CHANNEL_ID", model.CHANNEL_ID));
                param.Add(new OracleParameter("MODEL_ID", model.MODEL_ID));
                param.Add(new OracleParameter("POLICY_ID", model.POLICY_ID));
                // Only four parameters are passed here, so every criteria row of that policy key
                // is targeted.
                DB.DeleteRecord("AGT_L1_PRD_BNS_CRITEREA_T", param.ToArray(), command);
            };
            transaction.ExecuteTransaction(body);
            return "Record Has Been Deleted";
        }

        /// <summary>
        /// Lists the level-1 productivity bonus rows with their designation label and a readable
        /// frequency, with the ids written into the SQL text.
        /// </summary>
        public DataTable GetAgtLv1ProductivityBonusRecord(CommonParamsDataModel model)
        {
            // FREQEUNCY, spelled as in the query, turns M, Q, A and H into Monthly, Quarterly,
            // Annually and Half-Yearly, and any other code gives null. TARGET_FREQUENCY keeps the
            // raw code.
            StringBuilder sbQuery = new StringBuilder("SELECT AGCT.ORG_ID,ADT.DESIGNATION_LEVEL,ADT.DESIGNATION_NAME,CASE WHEN AGCT.TARGET_FREQUENCY='M' THEN 'Monthly' WHEN AGCT.TARGET_FREQUENCY='Q' THEN 'Quarterly' WHEN AGCT.TARGET_FREQUENCY='A' THEN 'Annually' WHEN AGCT.TARGET_FREQUENCY='H' THEN 'Half-Yearly' END FREQEUNCY,AGCT.TARGET_FREQUENCY");
            sbQuery.Append(",AGCT.TARGET_AMOUNT,AGCT.BONUS_PERCENTAGE,AGCT.DESIGNATION_ID,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION");
            sbQuery.Append(" FROM AM_AGT_L1_PRDCT_BONUS_T AGCT LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_ID=ADT.DESIGNATION_ID LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID = ").Append(model.ApplicationId);
            sbQuery.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            sbQuery.Append(" WHERE AGCT.ORG_ID=").Append(model.OrgId).Append(" AND AGCT.CHANNEL_ID=").Append(model.ChannelId).Append(" AND AGCT.MODEL_ID=").Append(model.ModelId).Append(" AND AGCT.POLICY_ID=").Append(model.PolicyId);
            sbQuery.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString());
            return DB.ExecuteQuery(sbQuery.ToString());
        }

        /// <summary>
        /// Lists level-2 production bonus rows with minimum months, average monthly business,
        /// additional contribution and bonus percentage. It uses the same designation join and
        /// numeric level order as the level-1 readers.
        /// </summary>
        public DataTable GetAgtL2ProductionBonus(CommonParamsDataModel model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT AGCT.ORG_ID,ADT.DESIGNATION_LEVEL,ADT.DESIGNATION_NAME,AGCT.MIN_MONTH_ASST,AGCT.AVG_MONTH_BUSINESS,AGCT.MIN_ADDITIONAL_CONTR,AGCT.BONUS_PERCENTAGE,AGCT.DESIGNATION_ID,(b.DESCRIPTION || '(Level: ' || ADT.DESIGNATION_LEVEL || ')') DESIGNATION");
            sbQuery.Append(" FROM AM_AGT_L2_PRD_BONUS_T AGCT LEFT JOIN AM_DESIGNATION_T ADT ON AGCT.ORG_ID=ADT.ORG_ID AND AGCT.DESIGNATION_ID=ADT.DESIGNATION_ID");
            sbQuery.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T a ON AGCT.ORG_ID = a.ORG_ID AND a.SETUP_NAME = 'DESIGNATION' AND a.APPLICATION_ID=").Append(model.ApplicationId);
            sbQuery.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID  AND a.SETUP_ID = b.SETUP_ID  AND ADT.DESIGNATION_NAME = b.ABBREVIATION");
            sbQuery.Append(" WHERE AGCT.ORG_ID=").Append(model.OrgId).Append(" AND AGCT.CHANNEL_ID=").Append(model.ChannelId).Append(" AND AGCT.MODEL_ID=").Append(model.ModelId).Append(" AND AGCT.POLICY_ID=").Append(model.PolicyId);
            sbQuery.Append(" ORDER BY TO_NUMBER(ADT.DESIGNATION_LEVEL) ASC");
            return DB.ExecuteQuery(sbQuery.ToString());
        }

       
    }
}
