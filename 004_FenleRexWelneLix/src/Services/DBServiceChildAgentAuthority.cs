/*
 * Keeps AGENT_PLAN_MAPPING in step with an agent record. Before a save or an update, the rows for
 * the record's ORG_ID, USER_ID and BRANCH_ID are deleted and rebuilt from custom_field1. Before a
 * delete, they are removed. Every statement runs on the command the caller passes in.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Linq;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAgentAuthority : DBService
    {
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            SavePlanMapping(record, command);
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // Plan Mapping Data
            SavePlanMapping(record, command);
        }

        /// <summary>
        /// This replaces the whole list rather than comparing it. The delete runs first, so saving
        /// the same list twice leaves one copy of each entry, not two.
        /// </summary>
        public void SavePlanMapping(SaveDataModel record, OracleCommand command)
        {
            String query = "";

            String orgid = GetColumnValue(record, "ORG_ID");
            String userid = GetColumnValue(record, "USER_ID");
            String branchid = GetColumnValue(record, "BRANCH_ID");

            query = "delete from AGENT_PLAN_MAPPING WHERE ORG_ID=:orgid AND USER_ID=:userid AND BRANCH_ID=:branchid";

            DB.ExecuteDML(query, new[] { new OracleParameter("orgid", orgid), new OracleParameter("userid", userid), new OracleParameter("branchid", branchid) }, command);

            // custom_field1 holds the comma-separated TP_ID list. If it is null or empty, the
            // agent is left with no mappings after the delete.
            string planMapping = record.custom_field1;

            if (!string.IsNullOrEmpty(planMapping))
            {
                string[] PLANMAPPID = planMapping.Split(',');
                // PLAN_MAPPING_ID is a sequence that restarts at 1 on every call, so "T7,T9"
                // inserts (T7,1) and (T9,2). Entries are not trimmed, so "T7, T9" stores " T9".
                int syscount = 1;

                foreach (var item in PLANMAPPID)
                {
                    query = "insert into AGENT_PLAN_MAPPING(ORG_ID,TP_ID,PLAN_MAPPING_ID,USER_ID,BRANCH_ID) VALUES(:orgid,:tpid,:mapid,:userid,:branchid)";

                    DB.ExecuteDML(query, new[] { new OracleParameter("orgid", orgid), new OracleParameter("tpid", item), new OracleParameter("mapid", syscount++), new OracleParameter("userid", userid), new OracleParameter("branchid", branchid) }, command);
                }
            }
        }

        /// <summary>
        /// The mappings are cleared on the same command, so no AGENT_PLAN_MAPPING rows remain for
        /// the deleted agent's ORG_ID, USER_ID and BRANCH_ID.
        /// </summary>
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            String query = "";

            String orgid = GetColumnValue(record, "ORG_ID");
            String userid = GetColumnValue(record, "USER_ID");
            String branchid = GetColumnValue(record, "BRANCH_ID");

            query = "delete from AGENT_PLAN_MAPPING WHERE ORG_ID=:orgid AND USER_ID=:userid AND BRANCH_ID=:branchid";

            DB.ExecuteDML(query, new[] { new OracleParameter("orgid", orgid), new OracleParameter("userid", userid), new OracleParameter("branchid", branchid) }, command);
        }
    }
}
