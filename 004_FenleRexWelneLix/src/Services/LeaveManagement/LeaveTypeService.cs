/*
 * Builds the leave type grid for one organisation: each LM_LEAVETYPE_T row has its TYPE,
 * APPLICABILITY and FREQUENCY codes turned into descriptions from the generic parameter setup
 * tables. Each code gets its own header and detail join pair, and each header is narrowed to one
 * setup by name in the WHERE clause.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Runtime.CompilerServices;
using System.Text;

namespace FenleRex.WelneLix.Services.LeaveManagement
{
    public class LeaveTypeService
    {
        public DataTable GetGridData(CommonParamsDataModelForPost model)
        {
            StringBuilder sqlSB = new StringBuilder("SELECT");
            // The constructor text has no line break, so the first select item follows SELECT on
            // the same line, and each later piece ends in a newline from AppendLine.
            sqlSB.AppendLine("    c.DESCRIPTION AS LEAVE_TYPE_DESC,");
            sqlSB.AppendLine("    e.DESCRIPTION AS APPLICABILITY_DESC,");
            sqlSB.AppendLine("    g.DESCRIPTION AS FREQUENCY_DESC,");
            sqlSB.AppendLine("    tk.*");
            sqlSB.AppendLine("FROM");
            sqlSB.AppendLine("    LM_LEAVETYPE_T tk");
            sqlSB.AppendLine("LEFT JOIN GEN_PARAM_SETUPHD_T b ON");
            sqlSB.AppendLine("    tk.ORG_ID = b.ORG_ID");
            sqlSB.AppendLine("LEFT JOIN GEN_PARAM_SETUP_DTL_T c ON");
            sqlSB.AppendLine("    tk.TYPE = c.ABBREVIATION");
            sqlSB.AppendLine("    AND b.ORG_ID = c.ORG_ID");
            sqlSB.AppendLine("    AND b.APPLICATION_ID = c.APPLICATION_ID");
            sqlSB.AppendLine("    AND b.SETUP_ID = c.SETUP_ID");
            sqlSB.AppendLine("LEFT JOIN GEN_PARAM_SETUPHD_T d ON");
            sqlSB.AppendLine("    tk.ORG_ID = d.ORG_ID");
            sqlSB.AppendLine("LEFT JOIN GEN_PARAM_SETUP_DTL_T e ON");
            sqlSB.AppendLine("    tk.APPLICABILITY = e.ABBREVIATION");
            sqlSB.AppendLine("    AND d.ORG_ID = e.ORG_ID");
            sqlSB.AppendLine("    AND d.APPLICATION_ID = e.APPLICATION_ID");
            sqlSB.AppendLine("    AND d.SETUP_ID = e.SETUP_ID");
            sqlSB.AppendLine("LEFT JOIN GEN_PARAM_SETUPHD_T f ON");
            sqlSB.AppendLine("    tk.ORG_ID = f.ORG_ID");
            sqlSB.AppendLine("LEFT JOIN GEN_PARAM_SETUP_DTL_T g ON");
            sqlSB.AppendLine("    tk.FREQUENCY = g.ABBREVIATION");
            sqlSB.AppendLine("    AND f.ORG_ID = g.ORG_ID");
            sqlSB.AppendLine("    AND f.APPLICATION_ID = g.APPLICATION_ID");
            sqlSB.AppendLine("    AND f.SETUP_ID = g.SETUP_ID");
            sqlSB.AppendLine("WHERE");
            sqlSB.AppendLine("    tk.org_id=:ORG_ID ");
            // These name tests on outer-joined headers keep a leave type only when all three
            // setups exist for its organisation; a code with no matching detail row still keeps
            // the row, with a NULL description.
            sqlSB.AppendLine("    AND b.SETUP_NAME = 'Leave Types'");
            sqlSB.AppendLine("    AND d.SETUP_NAME = 'APPLICABILITY TYPE'");
            sqlSB.AppendLine("    AND f.SETUP_NAME = 'FREQUENCY TYPE'");
            var query = sqlSB.ToString();
            var parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.o)
            };
            return DB.ExecuteQuery(query, parameters);
        }
    }
}
