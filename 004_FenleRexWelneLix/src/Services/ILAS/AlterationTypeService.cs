/*
 * Reads alteration setup from the database: the users mapped to an alteration type, the tag flags
 * of a non-financial sub-activity, and the full setup row of an alteration type. Each method
 * builds one query and runs it through DB.ExecuteQuery. It then either returns the raw table or
 * maps the first row onto a model. The two static lookups throw CustomException when nothing
 * matches. Text placed inside quoted literals goes through EscapeSql first.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Text;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class AlterationTypeService
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, so a'b
        /// becomes a''b; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Returns every mapping row for the org, alteration type and application. The left join
        /// keeps mappings whose USERID has no SM_USERS_T row, leaving USERNAME null for them.
        /// </summary>
        public DataTable GetAlterationMappedUser(string OrgId, string Application_id, string AlterataionType)
        {
            string testquery = "select A.*,B.USERNAME from GL_ALT_TYPE_USER_MAPPING_T A LEFT JOIN SM_USERS_T B ON(A.USERID = B.USERID)" +
            "\r\n            WHERE A.ORG_ID='" + EscapeSql(OrgId) + "' AND A.ALTERATION_TYPE='" + EscapeSql(AlterataionType) + "' AND A.APPLICATION_ID='" + EscapeSql(Application_id) + "'";
            DataTable result = DB.ExecuteQuery(testquery);
            return result;
        }

        /// <summary>
        /// Unlike the other queries here, this one passes its values as Oracle parameters, and
        /// DB.GetWhereFromParam builds the WHERE clause from the same array. The optional command
        /// is handed straight to DB.ExecuteQuery.
        /// </summary>
        public static NonFinancialActivityDataModel GetSubActivityInfo(int OrgId, string NonFinancialActivityCode, string NonFinancialSubActivityCode, OracleCommand command = null)
        {
            OracleParameter[] oparams =
            {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("ACTIVITY_CODE", NonFinancialActivityCode),
                new OracleParameter("SUB_ACTIVITY_CODE", NonFinancialSubActivityCode)
            };
            StringBuilder dQuery = new StringBuilder("select ");
            // NVL turns a missing tag into 'N', so the model's three tags are never filled from a
            // null column.
            dQuery.Append(DBSyntax.NVL + "(FINANCIAL_TAG,'N') FINANCIAL_TAG ");
            dQuery.Append("," + DBSyntax.NVL + "(UNDWT_REQUIRED_TAG,'N') UNDWT_REQUIRED_TAG ");
            dQuery.Append("," + DBSyntax.NVL + "(REVISE_IL_TAG,'N') REVISE_IL_TAG ");
            dQuery.Append(" from NON_FINANCIAL_SUB_ACTIVITY_T " + DB.GetWhereFromParam(oparams));
            DataTable dt = DB.ExecuteQuery(dQuery.ToString(), oparams, command);
            // Only the first matching row is used. No match throws instead of returning null, so
            // callers get a model or an exception.
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                NonFinancialActivityDataModel Model = new NonFinancialActivityDataModel
                {
                    FINANCIAL_TAG = row["FINANCIAL_TAG"].ToString(),
                    UNDWT_REQUIRED_TAG = row["UNDWT_REQUIRED_TAG"].ToString(),
                    REVISE_IL_TAG = row["REVISE_IL_TAG"].ToString()
                };
                return Model;
            }
            else
            {
                throw new CustomException("Not a valid Non Fincancial Activity Type");
            }
        }

        public static AlterationTypeDataModel GetAlterationTypeInfo(int OrgId, string AlterationType, int ApplicationId = 0, OracleCommand command = null)
        {
            StringBuilder sb = new StringBuilder("select * from GLAS_ALTERATION_TYPE_SETUP_T ");
            sb.Append(" WHERE ORG_ID='").Append(OrgId).Append("' and ALTERATION_TYPE='").Append(EscapeSql(AlterationType)).Append("' ");
            // An ApplicationId of 0 leaves the application out of the filter. Several setups may
            // then match, and the first row the database returns is used.
            if (ApplicationId != 0)
                sb.Append(" and APPLICATION_ID='").Append(ApplicationId).Append("' ");
            DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                AlterationTypeDataModel model = new AlterationTypeDataModel
                {
                    ORG_ID = row["ORG_ID"].ToString().ToInt32(),
                    ALTERATION_TYPE = row["ALTERATION_TYPE"].ToString(),
                    DESCRIPTION = row["DESCRIPTION"].ToString(),
                    FINANCIAL_TAG = row["FINANCIAL_TAG"].ToString(),
                    MONTHLY_TAG = row["MONTHLY_TAG"].ToString(),
                    EFF_DATE_EDITABLE = row["EFF_DATE_EDITABLE"].ToString(),
                    GROUP_CODE = row["GROUP_CODE"].ToString().ToInt32(),
                    CATEGORY_CODE = row["CATEGORY_CODE"].ToString().ToInt32(),
                    EVENT_CODE = row["EVENT_CODE"].ToString().ToInt32(),
                    REPORT_PATH = row["REPORT_PATH"].ToString(),
                    EFFECTIVE_DATE_ON = row["EFFECTIVE_DATE_ON"].ToString(),
                    UNDWT_REQUIRED_TAG = row["UNDWT_REQUIRED_TAG"].ToString(),
                    REVISE_IL_TAG = row["REVISE_IL_TAG"].ToString(),
                    INSTALLMENT_TAG = row["INSTALLMENT_TAG"].ToString()
                };
                return model;
            }
            else
            {
                throw new CustomException("Not a Valid Alteration Type " + AlterationType);
            }
        }
    }
}
