/*
 * A money transfer header with its detail array. It also produces an Oracle WHERE clause plus
 * matching bind parameters that select the row by organisation, branch and transfer id.
 * GetWhereCond and GetWhereParams must be used together on the same command.
 */
using Oracle.ManagedDataAccess.Client;
using System.Text;

namespace FenleRex.WelneLix.Models.GLAS
{
    public class GLMoneyTransferDataModel
    {
        public string ORG_ID { get; set; }
        public string BRANCH_ID { get; set; }
        public string MONEY_TRANSFER_ID { get; set; }
        public string POSTED_USER_NAME { get; set; }
        public string LOCK_FLAG { get; set; }
        public string POST_FLAG { get; set; }
        public string POST_DATE { get; set; }
        public string MASTER_REF_NO { get; set; }
        public double TRANSFER_TO_AMOUNT { get; set; }
        public string TRANSFER_TO_DOC_NO { get; set; }
        public string TRANSFER_FROM_DOC_NO { get; set; }

        /// <summary>
        /// The text starts with " where ", so it is appended directly after a table name. The three
        /// placeholders :ORG_ID, :BRANCH_ID and :MONEY_TRANSFER_ID must match the names in
        /// GetWhereParams.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                StringBuilder _sWhere = new StringBuilder(" where ");

                _sWhere.Append(" ORG_ID=:ORG_ID ");
                _sWhere.Append(" and BRANCH_ID=:BRANCH_ID ");
                _sWhere.Append(" and MONEY_TRANSFER_ID=:MONEY_TRANSFER_ID ");

                return _sWhere.ToString();
            }
        }

        /// <summary>
        /// A new array is built on every read, in the same order as the placeholders appear in
        /// GetWhereCond. This order matters because an OracleCommand binds by position unless
        /// BindByName is set. Values are the current string properties at the time of the read.
        /// </summary>
        public OracleParameter[] GetWhereParams
        {
            get
            {
                OracleParameter[] _oParams = new OracleParameter[3];

                _oParams[0] = new OracleParameter("ORG_ID", ORG_ID);
                _oParams[1] = new OracleParameter("BRANCH_ID", BRANCH_ID);
                _oParams[2] = new OracleParameter("MONEY_TRANSFER_ID", MONEY_TRANSFER_ID);

                return _oParams;
            }
        }

        public GLMoneyTransferDetailModel[] MoneyTransferDetails { get; set; }
    }
}
