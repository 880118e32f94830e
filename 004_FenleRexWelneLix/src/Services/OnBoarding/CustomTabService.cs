/*
 * Saves and lists custom tabs in HCM.CUSTOM_TAB_T. Save inserts when TAB_ID is zero, takes max
 * plus one as the new id and writes it onto the record, and updates the existing row otherwise,
 * stamping the login user and database date; text values go into the SQL through SqlText.
 */
using System;
using System.Data;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;

namespace FenleRex.WelneLix.Services.OnBoarding
{
    public class CustomTabService
    {
        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        public void Save(CustomTab record)
        {
            string sShtSysDate = DordaTia.Utils.DBSyntax.GetSysdateSyntax();
            string sysDate = DordaTia.Utils.DBSyntax.GetSysdate();
            string strQry = null;

            // Both branches only build strQry, and the single ExecuteDML at the end runs whichever
            // one was built. A new id is 1 for an empty table, or 4 when the highest is 3.
            if (record.TAB_ID == 0)
            {
                strQry = ("select nvl(max(TAB_ID),0)+1 from HCM.CUSTOM_TAB_T ");
                record.TAB_ID = Convert.ToInt32(DordaTia.Utils.DB.ExecuteQuery(strQry).Rows[0][0].ToString());

                strQry = "insert into HCM.CUSTOM_TAB_T (TAB_ID,TAB_DESC,ACTIVE,CREATED_BY,CREATION_DATE) ";
                strQry += " values ('" + record.TAB_ID.ToString() + "','" + SqlText(record.TAB_DESC) + "','" + SqlText(record.ACTIVE) + "','" + SqlText(GetLoginUser()) + "'," + sShtSysDate + ") ";
            }
            else
            {
                strQry = "update HCM.CUSTOM_TAB_T set TAB_DESC='" + SqlText(record.TAB_DESC) + "',ACTIVE='" + SqlText(record.ACTIVE) + "',LAST_UPDATED_BY='" + SqlText(GetLoginUser()) + "',LAST_UPDATE_DATE=" + sShtSysDate + " ";
                strQry += " where TAB_ID='" + record.TAB_ID.ToString() + "'  ";
            }

            DordaTia.Utils.DB.ExecuteDML(strQry);
        }


        public DataTable GetData()
        {
            string sQry = "select * from HCM.CUSTOM_TAB_T order by TAB_ID ";
            return DordaTia.Utils.DB.ExecuteQuery(sQry);
        }

        /// <summary>
        /// Same as GetData, but restricted to rows whose ACTIVE flag is '1'.
        /// </summary>
        public DataTable GetActiveData()
        {
            string sQry = "select * from HCM.CUSTOM_TAB_T where ACTIVE='1' order by TAB_ID ";
            return DordaTia.Utils.DB.ExecuteQuery(sQry);
        }
    }
}
