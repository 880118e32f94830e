/*
 * Validates leave approval hierarchy rows and numbers new ones. Before insert,
 * ValidateSupervisorRelatedHierarchy runs, and then GetMaxSequence sets HIERARCHY_SEQUENCE to one
 * more than the highest sequence for the same org, leave type and hierarchy mode. Before update
 * only the validation runs, so an edited row keeps its sequence. The validation stops the
 * supervisor-level type and the up-to-supervisor-and-HOD type from both existing under one leave
 * type and mode.
 */
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;
using System.Text;
using System.Data;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildLeaveHierarchy : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateSupervisorRelatedHierarchy(record, command);
            // The sequence is taken only after validation passes, so a rejected row never runs the
            // max query.
            string HIERARCHY_SEQUENCE = GetMaxSequence(record, command);
            SetColumnValue(record, "HIERARCHY_SEQUENCE", HIERARCHY_SEQUENCE);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateSupervisorRelatedHierarchy(record, command);
        }

        /// <summary>
        /// Returns the next sequence number as text, counted separately for each org, leave type
        /// and hierarchy mode.
        /// </summary>
        public string GetMaxSequence(SaveDataModel record, OracleCommand command)
        {
            OracleParameter[] oParam = new OracleParameter[]{
                      new OracleParameter("ORG_ID",GetColumnValue(record, "ORG_ID"))
                      ,new OracleParameter("LEAVE_TYPE",GetColumnValue(record, "LEAVE_TYPE"))
                      ,new OracleParameter("HIERARCHY_MODE",GetColumnValue(record, "HIERARCHY_MODE"))
                    };

            string sReturn = "0";
            // IsNull turns a missing max into 0, so the first row gets 1; with existing sequences
            // 1, 2 and 3 the result is 4.
            var sb = new StringBuilder("select " + DBSyntax.IsNull("max(HIERARCHY_SEQUENCE)", "0") + "+1 ");
            sb.Append(" from LM_HIERARCHY_T WHERE ORG_ID=:ORG_ID and LEAVE_TYPE=:LEAVE_TYPE AND HIERARCHY_MODE=:HIERARCHY_MODE");
            sReturn = DB.ExecuteQuery(sb.ToString(), oParam, command).Rows[0][0].ToString();

            return sReturn;
        }

        public void ValidateSupervisorRelatedHierarchy(SaveDataModel record, OracleCommand command)
        {
            string HIERARCHY_TYPE = GetColumnValue(record, "HIERARCHY_TYPE");
            string orgId = GetColumnValue(record, "ORG_ID");
            string LEAVE_TYPE = GetColumnValue(record, "LEAVE_TYPE");
            string HIERARCHY_ID = GetColumnValue(record, "HIERARCHY_ID");
            string hierarchyMode = GetColumnValue(record, "HIERARCHY_MODE");

            // HIERARCHY_ID != leaves out the row being saved, so an update does not match itself.
            StringBuilder sql = new StringBuilder("select 'y' from LM_HIERARCHY_T where ORG_ID=:ORG_ID AND LEAVE_TYPE=:LEAVE_TYPE AND HIERARCHY_ID!=:HIERARCHY_ID AND HIERARCHY_MODE=:HIERARCHY_MODE ");
            // Each of the two supervisor-related types searches for the other one; the constants
            // are written into the SQL text rather than bound as parameters.
            if (HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL) //Supervisor ,only one  chance
                sql.Append("and HIERARCHY_TYPE='" + ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD + "' ");
            else if (HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD) //Upto Supervisor and HOD ,only one chance
                sql.Append("and HIERARCHY_TYPE='" + ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL + "' ");

            OracleParameter[] oParam = new OracleParameter[]{
                      new OracleParameter("ORG_ID",orgId)
                      ,new OracleParameter("LEAVE_TYPE",LEAVE_TYPE)
                      ,new OracleParameter("HIERARCHY_ID",HIERARCHY_ID)
                      ,new OracleParameter("HIERARCHY_MODE",hierarchyMode)
                    };
            // Any other hierarchy type skips the query entirely, so this check never blocks it.
            if (HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL || HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD)
            {
                DataTable dt = DB.ExecuteQuery(sql.ToString(), oParam, command);
                // Any returned row means the opposite type already exists for this leave type and
                // mode; for example, saving a supervisor-level row while an
                // up-to-supervisor-and-HOD row exists throws.
                if (dt.Rows.Count > 0)
                {
                    throw new CustomException("Can not save the sequence. A hierarchy already exists related to Supervisor");
                }
            }
        }
    }
}
