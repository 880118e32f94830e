/*
 * Creates, updates, deletes and lists form types in HCM.FORM_TYPE_SETUP_T using SQL built from
 * strings. Save inserts or updates depending on whether FORM_TYPE_ID is zero. GetActiveData
 * returns only the rows whose ACTIVE text is '1'.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;

namespace FenleRex.WelneLix.Services.OnBoarding
{
    public class FormTypeService
    {


        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        private static String SqlText(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// An id of 0 marks a new record. The next id is max(FORM_TYPE_ID)+1, which is 1 on an
        /// empty table because nvl turns the null max into 0. The new id is written back to the
        /// record, so the caller can read it afterwards.
        /// </summary>
        public void Save(FenleRex.WelneLix.Models.OnBoarding.FormType record)
        {
            String sysdate = DBSyntax.GetSysdateSyntax();
            String query = DBSyntax.GetSysdate();

            query = null;
            if (record.FORM_TYPE_ID == 0)
            {

                query = "select nvl(max(FORM_TYPE_ID),0)+1 from HCM.FORM_TYPE_SETUP_T ";

                record.FORM_TYPE_ID = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());

                query = "insert into HCM.FORM_TYPE_SETUP_T (FORM_TYPE_ID,FORM_TYPE_DESC,ACTIVE,CREATED_BY,CREATION_DATE) ";

                // ACTIVE is stored as its ToString text. GetActiveData keeps only rows where that
                // text is '1', so any other stored text counts as inactive.
                query += " values ('" + record.FORM_TYPE_ID.ToString() + "','" + SqlText(record.FORM_TYPE_DESC) + "','" + SqlText(record.ACTIVE.ToString()) + "','" + GetLoginUser() + "'," + sysdate + ") ";




            }
            else
            {

                query = "update HCM.FORM_TYPE_SETUP_T set FORM_TYPE_DESC='" + SqlText(record.FORM_TYPE_DESC) + "',ACTIVE='" + SqlText(record.ACTIVE.ToString()) + "',LAST_UPDATED_BY='" + GetLoginUser() + "',LAST_UPDATE_DATE=" + sysdate + " ";
                query += " where FORM_TYPE_ID='" + record.FORM_TYPE_ID.ToString() + "'  ";
            }

            DB.ExecuteDML(query);

        }





        public void Delete(FenleRex.WelneLix.Models.OnBoarding.FormType record)
        {

            String query = null;

            query = "DELETE FROM HCM.FORM_TYPE_SETUP_T ";
            query += " where FORM_TYPE_ID='" + record.FORM_TYPE_ID.ToString() + "'  ";

            DB.ExecuteDML(query);

        }

        /// <summary>
        /// Every form type, active or not, sorted by id.
        /// </summary>
        public DataTable GetData()
        {
            String query = "select * from HCM.FORM_TYPE_SETUP_T order by FORM_TYPE_ID ";
            return DB.ExecuteQuery(query);
        }

        public DataTable GetActiveData()
        {
            String query = "select * from HCM.FORM_TYPE_SETUP_T where ACTIVE='1' order by FORM_TYPE_ID ";
            return DB.ExecuteQuery(query);
        }

    }

}
