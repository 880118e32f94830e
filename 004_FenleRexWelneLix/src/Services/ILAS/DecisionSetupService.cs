/*
 * Lists an org's requirement mappings for one decision code. Each row carries its requirement type
 * description from the generic parameter setup of the given application and its requirement
 * description from the underwriting requirement setup. Every join is a left join, so a mapping
 * still comes back, with null descriptions, when no match is found.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using System.Data.SqlClient;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class DecisionSetupService : DBService
    {
        public DataTable GetDecisionRequirementMapping(string ORG_ID,string DECISION_CODE, string APPLICATION_ID)
        {
            string stSelectFrom = "IL_DECISION_REQ_MAP_T t  ";
            // Only the parameter header named 'REQUIREMENT TYPE' for this application is joined.
            stSelectFrom = stSelectFrom + " left join GEN_PARAM_SETUPHD_T a on t.ORG_ID = a.ORG_ID and a.SETUP_NAME = 'REQUIREMENT TYPE' AND  a.APPLICATION_ID = '" + (APPLICATION_ID ?? string.Empty).Replace("'", "''") + "'";
            // A detail row matches when its ABBREVIATION equals the mapping's REQ_TYPE_CODE, so
            // b.DESCRIPTION gives the type's name.
            stSelectFrom +=" Left join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID  and t.REQ_TYPE_CODE = b.ABBREVIATION";
            // The requirement is matched on both type code and requirement code within the org.
            stSelectFrom += " left outer join GLAS_UNDWT_REQ_SETUP_T c on (t.ORG_ID = c.ORG_ID and t.REQ_TYPE_CODE = c.REQ_TYPE_CODE AND T.REQ_CODE=C.REQ_CODE)  ";
            string stWhereClause = " where  t.ORG_ID='" + (ORG_ID ?? string.Empty).Replace("'", "''") + "' ";
            stWhereClause = stWhereClause + " and t.DECISION_CODE='" + (DECISION_CODE ?? string.Empty).Replace("'", "''") + "' ";
            // c.DESCRIPTION is renamed REQUIREMENT so it doesn't clash with b.DESCRIPTION in the
            // result.
            string Columns = "t.*,b.DESCRIPTION,c.DESCRIPTION REQUIREMENT";
            string SelectQuery = new StringBuilder("select ").Append(Columns).Append(" from ").Append(stSelectFrom).Append(" ").Append(stWhereClause).ToString();
            return DB.ExecuteQuery(SelectQuery);
        }


    }
}
