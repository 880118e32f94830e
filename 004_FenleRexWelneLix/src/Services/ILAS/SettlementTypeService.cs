/*
 * Lists the users mapped to one settlement type within an org, with USERNAME from SM_USERS_T. The
 * left join keeps mappings whose user row is missing.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class SettlementTypeService
    {
        public DataTable GetSettlementMappedUser(String OrgId, String TypeCode) {
            String query = @" select A.*,B.USERNAME from IL_SETTLEMENT_USER_MAPPING_T A LEFT JOIN SM_USERS_T B ON(A.USERID = B.USERID)
            WHERE A.ORG_ID='" + EscapeSqlValue(OrgId) + "' AND A.TYPE_CODE='" + EscapeSqlValue(TypeCode) + "'";

            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Doubles single quotes for use inside the quoted ORG_ID and TYPE_CODE literals; null
        /// comes back as null.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
