/*
 * Reads one organisation's IFRS portfolio tagging rows, each paired with its IFRS17 group
 * description, into an untyped DataTable.
 */
using System.Data;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class IFRSPortfolioTaggingService
    {
        public DataTable SetCustomQuery(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder("SELECT a.ORG_ID,a.SR_NO,a.POLICY_NO,a.IFRS17_GROUP,b.DESCRIPTION,a.FISCAL_YEAR,a.UW_YEAR FROM");
            sql.Append(" IL_IFRS_PORTFOLIO_TAGGING_T a");
            // The left outer join keeps tagging rows whose group code has no setup row for that
            // organisation, leaving DESCRIPTION null for them.
            sql.Append(" LEFT OUTER JOIN IL_IFRS17_GROUP_SETUP_T  b on a.ORG_ID = b.ORG_ID AND a.IFRS17_GROUP = b.CODE ");
            sql.Append(" WHERE a.ORG_ID = " + model.OrgId.ToString());

            return DB.ExecuteQuery(sql.ToString());
        }

    }
}
