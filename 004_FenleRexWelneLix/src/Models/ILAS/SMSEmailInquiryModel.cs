/*
 * Holds an organisation id and a list of message ids, and supplies bind parameters for SMS and
 * email lookups by those ids.
 */
using Oracle.ManagedDataAccess.Client;
using System.Transactions;
using FenleRex.DordaTia;
using FenleRex.BelvaVia;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class SMSEmailInquiryModel
    {
        public int ORG_ID { get; set; }

        public string[] MESSAGE_ID { get; set; }

        /// <summary>
        /// Both properties build an identical new array on each read and pass the whole MESSAGE_ID
        /// array as one parameter value; ORG_ID is not included.
        /// </summary>
        public OracleParameter[] SMSGetWhereParams
        {
            get
            {
                var oParams = new OracleParameter[1]{ new OracleParameter("MESSAGE_ID", this.MESSAGE_ID)
                };
                return oParams;
            }
        }

        public OracleParameter[] EmailGetWhereParams
        {
            get
            {
                var oParams = new OracleParameter[1]{ new OracleParameter("MESSAGE_ID", this.MESSAGE_ID)
                };
                return oParams;
            }
        }
    }
}
