/*
 * Holds a commission unit process header with its detail rows, and builds the SQL filter text that
 * picks out one detail row. The header carries the organisation, branch and process ids, lock and
 * posting fields, and a Details array whose rows repeat the same ORG_ID, BRANCH_ID and PROCESS_ID.
 * Each detail row adds advice keys and three amounts, and its GetWhereCond property turns six of
 * those key fields into a WHERE clause string for use in a query built elsewhere.
 */
using System;
 
namespace FenleRex.WelneLix.Models.ILAS
{
    public class CommissionUnitProcess
    {
        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        public int PROCESS_ID { get; set; }
        public string PROCESS_DATE { get; set; }
        public string DOC_REFERENCE_NO { get; set; }
        public string DOC_REFERENCE_NO_KEY { get; set; }
        public string LOCK_DATE { get; set; }
        public string LOCK_BY { get; set; }
        public string LOCK_TAG { get; set; }
        public string POSTED_USER_NAME { get; set; }
        public string POST_DATE { get; set; }
        public string POSTING_TAG { get; set; }
        /// <summary>
        /// Detail rows of this process; nothing here checks that their ids match the header's.
        /// </summary>
        public CommissionUnitProcessDetailModel[] Details { get; set; }

    }

    public class CommissionUnitProcessDetailModel
    {       
        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        public int PROCESS_ID { get; set; }
        public int SERIAL_NO { get; set; }
        public string ADVICE_NO { get; set; }
        public string FISCAL_YEAR { get; set; }
        public string ADVICE_TYPE { get; set; }
        public string DETAIL_SR_NO { get; set; }
        public string SL_SR_NO { get; set; }
        public double COMMISSION_AMOUNT { get; set; }
        public double ADVICE_AMOUNT { get; set; }
        public double ADJUSTED_AMOUNT { get; set; }
        public string CREATED_BY { get; set; }
        public string CREATED_DATE { get; set; }
        public string MODIFIED_BY { get; set; }
        public string MODIFIED_DATE { get; set; }

        /// <summary>
        /// Builds the clause from ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO and
        /// SL_SR_NO only, leaving out PROCESS_ID and SERIAL_NO. Every value is quoted, including
        /// the two ints. Each string has its single quotes doubled, so an ADVICE_NO of A'1 yields
        /// ADVICE_NO='A''1'. A null string goes through ?. and is written as nothing, giving
        /// ADVICE_NO=''. For example, ORG_ID 1 and BRANCH_ID 2 start the text " where ORG_ID='1'
        /// and BRANCH_ID='2' ".
        /// </summary>
        public string GetWhereCond => $@" where ORG_ID='{ORG_ID.ToString()}' " +
                                         $@" and BRANCH_ID='{BRANCH_ID.ToString() }' " +
                                         $@" and ADVICE_TYPE='{ADVICE_TYPE?.Replace("'", "''")}' " +
                                         $@" and FISCAL_YEAR='{FISCAL_YEAR?.Replace("'", "''")}' " +
                                         $@" and ADVICE_NO='{ADVICE_NO?.Replace("'", "''")}' " +
                                         $@" and SL_SR_NO='{SL_SR_NO?.Replace("'", "''")}' ";

    }


}
