/*
 * Reads message types from HCM.MESSAGE_TYPE_SETUP_T. GetData lists the visible types by display
 * sequence, and GetDataForSetup lists the types allowed in setup by description. In both, a null
 * flag counts as 'Y'.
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
    public class MessageTypeService
    {




        public DataTable GetData()
        {
            String query = "select * from HCM.MESSAGE_TYPE_SETUP_T where nvl(VISIBLE,'Y')='Y' order by display_sequence";
            return DB.ExecuteQuery(query);
        }

        public DataTable GetDataForSetup()
        {
            String query = "select * from HCM.MESSAGE_TYPE_SETUP_T where nvl(USE_IN_SETUP,'Y')='Y' order by MESSAGE_TYPE_DESC";
            return DB.ExecuteQuery(query);
        }

    }

}
