/*
 * Before a child birthday email template is saved or updated, counts the organisation's active
 * templates and throws CustomException if saving would leave more than one active. On update, the
 * record's own EMAIL_ID is excluded so that it is not counted against itself.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;



namespace FenleRex.WelneLix.Services.HCM
{
    public class DBServiceChildBirthdayGreetingService : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckStatus(record, command, false);
        }
        public void CheckStatus(SaveDataModel record, OracleCommand command, bool check)
        {
            int email_Id = Convert.ToInt32(GetColumnValue(record, "EMAIL_ID"));
            StringBuilder sb = new StringBuilder(" select count(*) from HR_DOB_EMAIL_TEMPLATE_HD_T ");
            sb.Append(" Where  ");
            sb.Append(" ORG_ID= '").Append(Convert.ToString(GetColumnValue(record, "ORG_ID")).Replace("'", "''")).Append("'");
            sb.Append(" AND ACTIVE='Y'");
            if (check)
                sb.Append(" AND EMAIL_ID <>").Append(email_Id);
            DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                int RowCount = Convert.ToInt32(dt.Rows[0][0]);

                // Active records allow no other active row, and inactive ones allow one. For
                // example, inserting an active template while one exists gives 1 > 0 and throws,
                // but inserting an inactive one gives 1 > 1, which passes.
                if (RowCount > (Convert.ToString(GetColumnValue(record, "ACTIVE")) == "Y" ? 0 : 1))
                    throw new CustomException("Only One Email can stay Active!");

            }
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckStatus(record, command, true);
        }

    }
}
