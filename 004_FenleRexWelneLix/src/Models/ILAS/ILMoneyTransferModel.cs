/*
 * Holds one money transfer header and its detail lines, and turns the header's three key values
 * into either a literal SQL WHERE clause or a matching set of Oracle bind parameters. GetWhereCond
 * and GetWhereParams both read ORG_ID, BRANCH_ID and MONEY_TRANSFER_ID, so those must be set
 * before either is used. Detail lines are carried in two arrays of the same detail type. Nothing
 * here checks that the header amounts agree with the details.
 */
using System;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Web.Configuration;
using FenleRex.BelvaVia;
using FenleRex.DordaTia;
using System.Transactions;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.GLAS;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class ILMoneyTransferModel
    {
        public string ORG_ID { get; set; }

        public string BRANCH_ID { get; set; }

        public string APPLICATION_ID { get; set; }

        public string MONEY_TRANSFER_ID { get; set; }
        public string POSTED_USER_NAME { get; set; }

        public string LOCK_FLAG { get; set; }
        public string POST_FLAG { get; set; }
        public string POST_DATE { get; set; }
        public double TRANSFER_TO_REG_AMOUNT { get; set; }
        public double TRANSFER_TO_ADHOC_AMOUNT { get; set; }
        /// <summary>
        /// TRANSFER_TO_AMOUNT is not derived from the regular and adhoc amounts above; each of the
        /// three is set on its own.
        /// </summary>
        public double TRANSFER_TO_AMOUNT { get; set; }

        #region Transfer To String
        public string TRANSFER_TO_DOC_NO { get; set; }
        public string TRANSFER_TO_DOC_NO_KEY { get; set; }
        #endregion Transfer To String

        #region Transfer From String
        public string TRANSFER_FROM_DOC_NO { get; set; }
        public string TRANSFER_FROM_DOC_NO_KEY { get; set; }
        #endregion Transfer From String

        public string GetWhereCond
        {
            get
            {
                var oSb = new System.Text.StringBuilder(" where ");
                oSb.Append(" ORG_ID=").Append(QuoteLiteral(this.ORG_ID)).Append(" ");
                oSb.Append(" and BRANCH_ID=").Append(QuoteLiteral(this.BRANCH_ID)).Append(" ");
                oSb.Append(" and MONEY_TRANSFER_ID=").Append(QuoteLiteral(this.MONEY_TRANSFER_ID)).Append(" ");
                return oSb.ToString();
            }
        }
        /// <summary>
        /// Wraps a value in single quotes and doubles any quote inside it, so a null becomes '' and
        /// the text O'B becomes 'O''B'.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }
        public OracleParameter[] GetWhereParams
        {
            get
            {
                // The names match the columns in GetWhereCond. With ODP.NET's default positional
                // binding, the placeholders in the consuming SQL must follow this same order.
                var oParams = new OracleParameter[3]{ new OracleParameter("ORG_ID", this.ORG_ID),
                                                                                       new OracleParameter("BRANCH_ID", this.BRANCH_ID),
                                                                                       new OracleParameter("MONEY_TRANSFER_ID", this.MONEY_TRANSFER_ID) };
                return oParams;
            }
        }



        #region Sub Models
        public ILMoneyTransferDetailModel[] ILMoneyTransferDetails { get; set; }
        public ILMoneyTransferDetailModel[] GLMoneyTransferDetails { get; set; }

        #endregion Sub Models
    }

    public class ILMoneyTransferDetailModel
    {
        public string TRANSFER_FROM_DOC_NO { get; set; }
        public string TRANSFER_FROM_DOC_NO_KEY { get; set; }
        public double TRANSFER_FROM_REG_AMOUNT { get; set; }
        public double TRANSFER_FROM_ADHOC_AMOUNT { get; set; }
        public double TRANSFER_FROM_AMOUNT { get; set; }

        public string SOURCE { get; set; }
        /// <summary>
        /// SETT_NO and SETT_TYPE are ints, so a line that was never filled reads as 0 rather than
        /// null.
        /// </summary>
        public int SETT_NO { get; set; }
        public int SETT_TYPE { get; set; }
    }
}
