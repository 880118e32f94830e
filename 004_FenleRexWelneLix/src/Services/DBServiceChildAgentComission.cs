/*
 * Maintains the agent commission rows of one document in GLAS_DOC_AGENT_T, with the document
 * chosen by the key fragment PMDService.GetDocPK builds from the record. Before save and update it
 * rejects a second AGENCY_TYPE 'P' row, and on save it also rejects a repeated AGENT_CODE. After a
 * 'P' row is saved, supervisors are found in AM_AGENT_DESIGNATION_T and rates in the commission
 * slab tables, and the document's COMMISION_TYPE 'O' rows are rebuilt with up to two levels.
 * AfterUpdate does the same but walks down to supervised agents when custom_field2 is "Primary".
 * Deleting a 'P' row removes the 'O' rows.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Linq;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAgentComission : DBService
    {
        /// <summary>
        /// Builds a quoted SQL string literal by wrapping the text from SqlText.Literal in single
        /// quotes. Every lookup value below, agent codes included, is therefore compared as text.
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            return "'" + SqlText.Literal(value) + "'";
        }

        /// <summary>
        /// Turns custom_field1 into a numeric SQL literal using decimal.Parse with the invariant
        /// culture and the default Number style, so "1,500.50" becomes "1500.50". Null or
        /// non-numeric input throws, which aborts the after-save or after-update step.
        /// </summary>
        private static string SqlNumber(string value)
        {
            return decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only deleting a primary row clears the document's auto-created 'O' commission rows,
        /// because those rows were derived from the primary agent. Deleting any other row leaves
        /// them in place.
        /// </summary>
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            // PMD - Supervisor Commission Delete - Only Auto Insert Commision
            if (GetColumnValue(record, "AGENCY_TYPE") == "P")
            {
                string ss = "Delete from GLAS_DOC_AGENT_T where ";
                ss += PMDService.GetDocPK(record);
                ss += " AND COMMISION_TYPE ='O'";
                DB.ExecuteDML(ss, command);
            }
        }

        /// <summary>
        /// Both checks run before the insert. Either failure throws CustomException out of this
        /// hook.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // Not allowed if "Primary" already exists
            String strExist = "select AGENCY_TYPE from GLAS_DOC_AGENT_T where ";

            strExist += PMDService.GetDocPK(record);

            // The existence query reads 'P' rows whatever the incoming type is, and the type is
            // tested afterwards. A non-primary agent can therefore still be added beside an
            // existing primary.
            strExist += "AND AGENCY_TYPE ='P'";

            var dtExist = DB.ExecuteQuery(strExist, command);

            if (dtExist.Rows.Count > 0)
            {
                if (GetColumnValue(record, "AGENCY_TYPE") == "P") //Allow only for new record
                    throw new FenleRex.DordaTia.Utils.CustomException("Primary Commission already exists");
            }

            // Check Agent Code
            var agentCode = GetColumnValue(record, "AGENT_CODE");
            String strAgent = "select AGENT_CODE from GLAS_DOC_AGENT_T where ";

            strAgent += PMDService.GetDocPK(record);

            // Only AGENT_CODE within the document is matched, so the same agent cannot appear
            // twice even with a different AGENCY_TYPE.
            strAgent += " and AGENT_CODE=" + QuoteSqlValue(agentCode);

            var dtAgent = DB.ExecuteQuery(strAgent, command);

            if (dtAgent.Rows.Count > 0)
                throw new FenleRex.DordaTia.Utils.CustomException("This Agent Is already exists");
            
        }

        /// <summary>
        /// Runs only for a primary row, in this order: find the agent's supervisor for the same
        /// partner, channel, model and designation; clear the old 'O' rows; read the slab rates;
        /// insert the level-one row; then look one level higher for the level-two row.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // PMD - Auto Supervisor  Commission Scheme - Calculate Commission
            if (GetColumnValue(record, "AGENCY_TYPE") == "P")
            {
                string agentcode = GetColumnValue(record, "AGENT_CODE");
                String strSupervisor = " select SUPERVISOR_ID from AM_AGENT_DESIGNATION_T where ORG_ID=" + QuoteSqlValue(GetColumnValue(record, "ORG_ID")) + " AND  AGENT_ID=" + QuoteSqlValue(agentcode) + "AND PARTNER_ID=" + QuoteSqlValue(GetColumnValue(record, "PARTNER_ID"));

                strSupervisor += " AND CHANNEL_ID=" + QuoteSqlValue(GetColumnValue(record, "CHANNEL_ID")) + "AND MODEL_ID=" + QuoteSqlValue(GetColumnValue(record, "MODEL_ID")) + " AND DESIGNATION_ID=" + QuoteSqlValue(GetColumnValue(record, "DESIGNATION_ID"));

                string stssql = "";

                var dtSupervisor = DB.ExecuteQuery(strSupervisor, command);

                // With no designation row, nothing is deleted or inserted, so earlier 'O' rows
                // stay. When several rows match, only the first is used.
                if (dtSupervisor.Rows.Count > 0)
                {
                    // The old auto rows are deleted before the new ones are written, so re-saving
                    // the primary replaces the supervisor commissions rather than adding to them.
                    string ss = "delete from GLAS_DOC_AGENT_T where ";
                    ss += PMDService.GetDocPK(record);
                    ss += "AND COMMISION_TYPE in('O')";
                    DB.ExecuteDML(ss, command);

                    //Commission Detail for 1st Level Supervision
                    strSupervisor = " select  Distinct LEVEL_ID, b.COMM_PERCENTAGE from  TK_COMMISSION_SLAB_T a, TK_COMM_SLAB_DTL_T  b ";
                    strSupervisor += " where  a.Org_id = b.Org_id and a.APPLICATION_ID = b.APPLICATION_ID and a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  and   b.SLAB_ID = a.SLAB_ID";
                    strSupervisor += " and b.ORG_ID =" + QuoteSqlValue(GetColumnValue(record, "ORG_ID")) + "  and b.MAIN_PRODUCT_CODE =" + QuoteSqlValue(GetColumnValue(record, "PRODUCT_CODE"));
                    strSupervisor += " and a.SUB_PRODUCT_CODE =" + QuoteSqlValue(GetColumnValue(record, "SUB_PRODUCT_CODE"));
                    // custom_field1 is the size that picks the slab. For example, 250000 selects
                    // slabs whose FROM_SIZE to TO_SIZE range contains 250000; sorted by LEVEL_ID,
                    // the level-one rate is at index 0 and the level-two rate at index 1.
                    strSupervisor = strSupervisor + " AND " + SqlNumber(record.custom_field1) + " between  a.FROM_SIZE And  a.TO_SIZE   ";
                    strSupervisor += " AND b.COMM_TYPE = 'O'  order by LEVEL_ID";
                    var dtCommDetail = DB.ExecuteQuery(strSupervisor, command);

                    //Supervisor Commission for Immediate Supervisor only.
                    if (dtCommDetail.Rows.Count > 0)
                    {
                        // A designation row with a null SUPERVISOR_ID produces no level-one row,
                        // but the code still goes on to the level-two lookup below.
                        if (!(dtSupervisor.Rows[0]["SUPERVISOR_ID"] == DBNull.Value))
                        {

                            stssql = "Insert into GLAS_DOC_AGENT_T ( ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE,";

                            stssql += "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, AGENT_CODE, AGENCY_TYPE, COMMISION_TYPE, COMMISSION_RATE, PARTNER_ID, CHANNEL_ID, MODEL_ID, DESIGNATION_ID, CREATED_BY,  CREATION_DATE)";
                            stssql += "Values (";
                            stssql = stssql + "'" + GetColumnValue(record, "ORG_ID") + "'," + "'" + GetColumnValue(record, "BRANCH_ID") + "'," + "'" + GetColumnValue(record, "PRODUCT_CODE") + "',";
                            stssql = stssql + "'" + GetColumnValue(record, "SUB_PRODUCT_CODE") + "'," + "'" + GetColumnValue(record, "TAKAFUL_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_NO") + "',";
                            stssql = stssql + "'" + GetColumnValue(record, "RECORD_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_YEAR") + "'," + "'" + GetColumnValue(record, "ISSUE_COUNT") + "',";
                            stssql = stssql + "'" + GetColumnValue(record, "ENDORSEMENT_NO") + "'," + "'" + GetColumnValue(record, "APPLICATION_ID") + "'," + "'" + dtSupervisor.Rows[0]["SUPERVISOR_ID"].ToString() + "',";
                            // Level-one rows carry AGENCY_TYPE 'O1' and COMMISION_TYPE 'O', and
                            // the 'O' type is what BeforeDelete and the delete above match on. The
                            // rate is the first slab row's COMM_PERCENTAGE, for example 5 for a
                            // slab whose levels are 5 and 2.
                            stssql += "'O1'," + "'O',";
                            stssql = stssql + "'" + dtCommDetail.Rows[0]["COMM_PERCENTAGE"].ToString() + "'," + "'" + GetColumnValue(record, "PARTNER_ID") + "'," + "'" + GetColumnValue(record, "CHANNEL_ID") + "',";
                            stssql = stssql + "'" + GetColumnValue(record, "MODEL_ID") + "'," + "'" + GetColumnValue(record, "DESIGNATION_ID") + "',";
                            // The audit columns take the current user name and the sysdate
                            // expression supplied by DBSyntax.
                            stssql = stssql + "'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";

                            DB.ExecuteDML(stssql, command);
                        }
                    }

                    // Supervisor of Immediate Supervisor
                    var supervisorid = string.IsNullOrEmpty(dtSupervisor.Rows[0]["SUPERVISOR_ID"].ToString()) ? "0": dtSupervisor.Rows[0]["SUPERVISOR_ID"].ToString();

                    // This second lookup uses only ORG_ID and the agent, without the partner,
                    // channel, model and designation filters used for the first level.
                    strSupervisor = " select SUPERVISOR_ID from AM_AGENT_DESIGNATION_T where ORG_ID=" + QuoteSqlValue(GetColumnValue(record, "ORG_ID")) + " AND  AGENT_ID=" + QuoteSqlValue(supervisorid) + " and SUPERVISOR_ID is not null";

                    dtSupervisor = DB.ExecuteQuery(strSupervisor, command);

                    if (dtSupervisor.Rows.Count > 0)
                    {
                        // The level-two row needs a second slab row. With a single slab level,
                        // only the immediate supervisor gets a row.
                        if (dtCommDetail.Rows.Count > 1)
                        {
                            if (!(dtSupervisor.Rows[0]["SUPERVISOR_ID"] == DBNull.Value))
                            {
                                stssql = "Insert into GLAS_DOC_AGENT_T ( ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE,";

                                stssql += "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, AGENT_CODE, AGENCY_TYPE, COMMISION_TYPE, COMMISSION_RATE,  PARTNER_ID, CHANNEL_ID, MODEL_ID, DESIGNATION_ID,  CREATED_BY,  CREATION_DATE)";
                                stssql += "Values (";
                                stssql = stssql + "'" + GetColumnValue(record, "ORG_ID") + "'," + "'" + GetColumnValue(record, "BRANCH_ID") + "'," + "'" + GetColumnValue(record, "PRODUCT_CODE") + "',";
                                stssql = stssql + "'" + GetColumnValue(record, "SUB_PRODUCT_CODE") + "'," + "'" + GetColumnValue(record, "TAKAFUL_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_NO") + "',";
                                stssql = stssql + "'" + GetColumnValue(record, "RECORD_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_YEAR") + "'," + "'" + GetColumnValue(record, "ISSUE_COUNT") + "',";
                                stssql = stssql + "'" + GetColumnValue(record, "ENDORSEMENT_NO") + "'," + "'" + GetColumnValue(record, "APPLICATION_ID") + "'," + "'" + dtSupervisor.Rows[0]["SUPERVISOR_ID"].ToString() + "',";
                                // Same layout as level one, but with AGENCY_TYPE 'O2', the
                                // supervisor's supervisor as AGENT_CODE, and the rate from slab
                                // row index 1 (2 in the 5-and-2 example).
                                stssql += "'O2'," + "'O',";
                                stssql = stssql + "'" + dtCommDetail.Rows[1]["COMM_PERCENTAGE"].ToString() + "'," + "'" + GetColumnValue(record, "PARTNER_ID") + "'," + "'" + GetColumnValue(record, "CHANNEL_ID") + "',";
                                stssql = stssql + "'" + GetColumnValue(record, "MODEL_ID") + "'," + "'" + GetColumnValue(record, "DESIGNATION_ID") + "',";
                                stssql = stssql + "'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";

                                DB.ExecuteDML(stssql, command);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Excluding the record's own AGENT_CODE lets an existing primary be updated without
        /// matching itself. Only a different agent already marked 'P' blocks an update to 'P'.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // Not allowed if "Primary" already exists
            String strExist = "select AGENCY_TYPE from GLAS_DOC_AGENT_T where ";

            strExist += PMDService.GetDocPK(record);

            strExist += " AND AGENCY_TYPE ='P' AND AGENT_CODE <>" + QuoteSqlValue(GetColumnValue(record, "AGENT_CODE"));

            var dtExist = DB.ExecuteQuery(strExist, command);

            if (dtExist.Rows.Count > 0)
            {
                if (GetColumnValue(record, "AGENCY_TYPE") == "P")
                    throw new FenleRex.DordaTia.Utils.CustomException("Primary comssion already exists");
            }
        }

      
        /// <summary>
        /// Repeats the BeforeUpdate check after the row is written, then rebuilds the 'O' rows. The
        /// direction is reversed from AfterSave: it follows agents whose SUPERVISOR_ID is this
        /// agent, not this agent's own supervisor.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            // Not allowed if "Primary" already exists
            String strExist = "select AGENCY_TYPE from GLAS_DOC_AGENT_T where ";

            strExist += PMDService.GetDocPK(record);

            strExist += " AND AGENCY_TYPE ='P' AND AGENT_CODE <>" + QuoteSqlValue(GetColumnValue(record, "AGENT_CODE"));

            var dtExist = DB.ExecuteQuery(strExist, command);

            if (dtExist.Rows.Count > 0)
            {
                if (GetColumnValue(record, "AGENCY_TYPE") == "P")
                    throw new FenleRex.DordaTia.Utils.CustomException("Primary comssion already exists");
            }

            // PMD - Auto Supervisor  Commission Scheme - Calculate Commission
            if (record.custom_field2 == "Primary")
            {
                string agentcode = GetColumnValue(record, "AGENT_CODE");

                // Agents supervised by this agent
                String strSupervisor = " select AGENT_ID from AM_AGENT_DESIGNATION_T where ORG_ID=" + QuoteSqlValue(GetColumnValue(record, "ORG_ID")) + " AND SUPERVISOR_ID =" + QuoteSqlValue(agentcode) + "AND PARTNER_ID=" + QuoteSqlValue(GetColumnValue(record, "PARTNER_ID"));

                strSupervisor += " AND CHANNEL_ID=" + QuoteSqlValue(GetColumnValue(record, "CHANNEL_ID")) + "AND MODEL_ID=" + QuoteSqlValue(GetColumnValue(record, "MODEL_ID")) + " AND DESIGNATION_ID=" + QuoteSqlValue(GetColumnValue(record, "DESIGNATION_ID"));

                string stssql = "";

                var dtSupervisor = DB.ExecuteQuery(strSupervisor, command);

                // If no agent reports to this one, the old 'O' rows are not deleted. When several
                // do, only the first returned AGENT_ID is used.
                if (dtSupervisor.Rows.Count > 0)
                {
                    string ss = "delete from GLAS_DOC_AGENT_T where ";
                    ss += PMDService.GetDocPK(record);
                    ss += " AND COMMISION_TYPE in('O')";
                    DB.ExecuteDML(ss, command);

                    //Commission Detail for 1st Level Supervision
                    strSupervisor = " select  Distinct LEVEL_ID, b.COMM_PERCENTAGE from  TK_COMMISSION_SLAB_T a, TK_COMM_SLAB_DTL_T  b ";
                    strSupervisor += " where  a.Org_id = b.Org_id and a.APPLICATION_ID = b.APPLICATION_ID and a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  and   b.SLAB_ID = a.SLAB_ID";
                    strSupervisor += " and b.ORG_ID =" + QuoteSqlValue(GetColumnValue(record, "ORG_ID")) + "  and b.MAIN_PRODUCT_CODE =" + QuoteSqlValue(GetColumnValue(record, "PRODUCT_CODE"));
                    strSupervisor += " and a.SUB_PRODUCT_CODE =" + QuoteSqlValue(GetColumnValue(record, "SUB_PRODUCT_CODE"));
                    strSupervisor = strSupervisor + " AND " + SqlNumber(record.custom_field1) + " between  a.FROM_SIZE And  a.TO_SIZE   ";
                    strSupervisor += " AND b.COMM_TYPE = 'O'  order by LEVEL_ID";
                    var dtCommDetail = DB.ExecuteQuery(strSupervisor, command);

                    //Supervisor Commission for Immediate Supervisor only.
                    if (dtCommDetail.Rows.Count > 0)
                    {
                        stssql = "Insert into GLAS_DOC_AGENT_T ( ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE,";
                        // The column list orders COMMISSION_RATE, COMMISION_TYPE and AGENCY_TYPE
                        // this way, so the values below map to the rate, then 'O', then 'O1'. This
                        // gives the same stored layout that AfterSave writes.
                        stssql += "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, AGENT_CODE, COMMISSION_RATE, COMMISION_TYPE, AGENCY_TYPE,  PARTNER_ID, CHANNEL_ID, MODEL_ID, DESIGNATION_ID, CREATED_BY,CREATION_DATE)";
                        stssql += "Values (";
                        stssql = stssql + "'" + GetColumnValue(record, "ORG_ID") + "'," + "'" + GetColumnValue(record, "BRANCH_ID") + "'," + "'" + GetColumnValue(record, "PRODUCT_CODE") + "',";
                        stssql = stssql + "'" + GetColumnValue(record, "SUB_PRODUCT_CODE") + "'," + "'" + GetColumnValue(record, "TAKAFUL_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_NO") + "',";
                        stssql = stssql + "'" + GetColumnValue(record, "RECORD_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_YEAR") + "'," + "'" + GetColumnValue(record, "ISSUE_COUNT") + "',";
                        stssql = stssql + "'" + GetColumnValue(record, "ENDORSEMENT_NO") + "'," + "'" + GetColumnValue(record, "APPLICATION_ID") + "'," + "'" + dtSupervisor.Rows[0]["AGENT_ID"].ToString() + "',";
                        stssql = stssql + "'" + dtCommDetail.Rows[0]["COMM_PERCENTAGE"].ToString() + "',";
                        stssql += "'O',";
                        stssql += "'O1',";
                        stssql = stssql + "'" + GetColumnValue(record, "PARTNER_ID") + "'," + "'" + GetColumnValue(record, "CHANNEL_ID") + "'," + "'" + GetColumnValue(record, "MODEL_ID") + "',";
                        stssql = stssql + "'" + GetColumnValue(record, "DESIGNATION_ID") + "'," + "'" + UserGlobals.GetUserName() + "',";
                        stssql = stssql + DBSyntax.GetSysdateSyntax() + ")";

                        DB.ExecuteDML(stssql, command);
                    }

                    // Supervisor of Immediate Supervisor
                    strSupervisor = " select AGENT_ID from AM_AGENT_DESIGNATION_T where ORG_ID=" + QuoteSqlValue(GetColumnValue(record, "ORG_ID")) + " AND SUPERVISOR_ID =" + QuoteSqlValue(dtSupervisor.Rows[0]["AGENT_ID"].ToString());

                    dtSupervisor = DB.ExecuteQuery(strSupervisor, command);

                    if (dtSupervisor.Rows.Count > 0)
                    {
                        // As in AfterSave, the 'O2' row is written only when the slab has at least
                        // two levels, and its rate comes from row index 1.
                        if (dtCommDetail.Rows.Count > 1)
                        {
                            stssql = "Insert into GLAS_DOC_AGENT_T ( ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE,";
                            stssql += "DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, AGENT_CODE, COMMISSION_RATE, COMMISION_TYPE, AGENCY_TYPE,  PARTNER_ID, CHANNEL_ID, MODEL_ID, DESIGNATION_ID, CREATED_BY,CREATION_DATE)";
                            stssql += "Values (";
                            stssql = stssql + "'" + GetColumnValue(record, "ORG_ID") + "'," + "'" + GetColumnValue(record, "BRANCH_ID") + "'," + "'" + GetColumnValue(record, "PRODUCT_CODE") + "',";
                            stssql = stssql + "'" + GetColumnValue(record, "SUB_PRODUCT_CODE") + "'," + "'" + GetColumnValue(record, "TAKAFUL_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_NO") + "',";
                            stssql = stssql + "'" + GetColumnValue(record, "RECORD_TYPE") + "'," + "'" + GetColumnValue(record, "DOCUMENT_YEAR") + "'," + "'" + GetColumnValue(record, "ISSUE_COUNT") + "',";
                            stssql = stssql + "'" + GetColumnValue(record, "ENDORSEMENT_NO") + "'," + "'" + GetColumnValue(record, "APPLICATION_ID") + "'," + "'" + dtSupervisor.Rows[0]["AGENT_ID"].ToString() + "',";
                            stssql = stssql + "'" + dtCommDetail.Rows[1]["COMM_PERCENTAGE"].ToString() + "',";
                            stssql += "'O',";
                            stssql += "'O2',";
                            stssql = stssql + "'" + GetColumnValue(record, "PARTNER_ID") + "'," + "'" + GetColumnValue(record, "CHANNEL_ID") + "'," + "'" + GetColumnValue(record, "MODEL_ID") + "',";
                            stssql = stssql + "'" + GetColumnValue(record, "DESIGNATION_ID") + "'," + "'" + UserGlobals.GetUserName() + "',";
                            stssql = stssql + DBSyntax.GetSysdateSyntax() + ")";

                            DB.ExecuteDML(stssql, command);
                        }
                    }
                }
            }
        }
    }
}
