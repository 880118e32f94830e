/*
 * Commission detail row for one agent and document, with product, installment, rate, share and
 * amount fields. Two properties build Oracle parameters from its identifying fields only and
 * create new parameters on every read, each named after its matching property. Amounts, rates,
 * payment figures and audit names are left out. The two arrays share one order and differ only in
 * SERIAL_NO, so a statement bound by position must match whichever array it uses.
 */
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.Operations
{
    public class CommmisionCycleProcessDetailModel
    {

        public string AGENT_CODE { get; set; }
        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        public int COMMISSION_CYCLE_ID { get; set; }
        /// <summary>
        /// DOCUMENT_TYPE and DOCUMENT_NO go into the parameter arrays, while DOC_TYPE and
        /// DOC_REFERENCE_NO below do not.
        /// </summary>
        public string DOCUMENT_TYPE { get; set; }
        public string GDH_DOC_REFERENCE_NO { get; set; }
        public int INSTALLMENT_NO { get; set; }
        public string TAKAFUL_TYPE { get; set; }
        public double COMMISSION_RATE { get; set; }
        public double COMM_PERCENT_SHARE { get; set; }
        public int SERIAL_NO { get; set; }
        public double COMMISSION_FLAT_AMT { get; set; }
        public double COMMISSION_AMOUNT { get; set; }
        public string DOCUMENT_NO { get; set; }
        public int ISSUE_COUNT { get; set; }
        public int ENDORSEMENT_NO { get; set; }
        public int APPLICATION_ID { get; set; }
        public int ALLOCATION_TYPE { get; set; }
        public double RECEIVED_AMOUNT { get; set; }
        public string CREATED_BY { get; set; }
        public string LAST_UPDATED_BY { get; set; }
        public int PRODUCT_CODE { get; set; }
        public int SUB_PRODUCT_CODE { get; set; }
        public int MAIN_PRODUCT_CODE { get; set; }
        public int ALLOCATION_ID { get; set; }
        public string RECORD_TYPE { get; set; }
        public string DOCUMENT_YEAR { get; set; }
        /// <summary>
        /// Payable, settled and pending commission are separate stored values, and nothing in this
        /// class computes one from the others.
        /// </summary>
        public double COMM_PAYBLE { get; set; }
        public double COMM_SETTLED { get; set; }
        public double COMM_PENDING { get; set; }
        public double PAYMENT_AMOUNT { get; set; }
        public double GROSS_CONTRIBUTION { get; set; }
        public string DOC_REFERENCE_NO { get; set; }
        public string DOC_REF_NO_KEY { get; set; }
        public string DOC_TYPE { get; set; }
        /// <summary>
        /// Text here, though the header class holds its channel ids as ints, so header values need
        /// converting before they are copied in.
        /// </summary>
        public string CHANNEL_ID { get; set; }
        public string CHANNEL_MODEL_ID { get; set; }
        public int CYCLE_LEVEL { get; set; }
        public string CYCLE_NATURE { get; set; }
        public string CYCLE_TYPE { get; set; }
        public string ALLOCATION_CATEGORY { get; set; }
        public string AGENCY_TYPE { get; set; }
        public string DESIGNATION { get; set; }

        /// <summary>
        /// Builds eighteen parameters in a fixed order, with SERIAL_NO at index 12 between
        /// APPLICATION_ID and COMMISSION_CYCLE_ID. Under ODP.NET's default positional binding,
        /// reordering these entries moves values onto other placeholders.
        /// </summary>
        public OracleParameter[] GetWhereParams
        {
            get
            {
                // A new array is built on each read, so separate commands never share these
                // parameter objects.
                var p = new[]{
                                new OracleParameter("ORG_ID", ORG_ID),
                                new OracleParameter("BRANCH_ID", BRANCH_ID),
                                new OracleParameter("MAIN_PRODUCT_CODE", MAIN_PRODUCT_CODE),
                                new OracleParameter("SUB_PRODUCT_CODE", SUB_PRODUCT_CODE),
                                new OracleParameter("TAKAFUL_TYPE", TAKAFUL_TYPE),
                                new OracleParameter("DOCUMENT_TYPE", DOCUMENT_TYPE),
                                new OracleParameter("DOCUMENT_NO", DOCUMENT_NO),
                                new OracleParameter("RECORD_TYPE", RECORD_TYPE),
                                new OracleParameter("DOCUMENT_YEAR", DOCUMENT_YEAR),
                                new OracleParameter("ISSUE_COUNT", ISSUE_COUNT),
                                new OracleParameter("ENDORSEMENT_NO", ENDORSEMENT_NO),
                                new OracleParameter("APPLICATION_ID", APPLICATION_ID),
                                new OracleParameter("SERIAL_NO", SERIAL_NO),
                                new OracleParameter("COMMISSION_CYCLE_ID", COMMISSION_CYCLE_ID),
                                new OracleParameter("ALLOCATION_ID", ALLOCATION_ID),
                                new OracleParameter("CHANNEL_ID", CHANNEL_ID),
                                new OracleParameter("CHANNEL_MODEL_ID", CHANNEL_MODEL_ID),
                                new OracleParameter("AGENT_CODE", AGENT_CODE)

                        };
                return p;
            }
        }
        /// <summary>
        /// Builds the same list without SERIAL_NO, giving 17 parameters in which every later entry
        /// moves up one place. COMMISSION_CYCLE_ID therefore sits at index 12 here instead of 13.
        /// For a row with SERIAL_NO 3, the first array binds 3 while this one binds nothing for it,
        /// so the statement using this array must have no serial number placeholder.
        /// </summary>
        public OracleParameter[] GetWherewithoutSerialnoParams
        {
            get
            {
                var p = new[]{
                                new OracleParameter("ORG_ID", ORG_ID),
                                new OracleParameter("BRANCH_ID", BRANCH_ID),
                                new OracleParameter("MAIN_PRODUCT_CODE", MAIN_PRODUCT_CODE),
                                new OracleParameter("SUB_PRODUCT_CODE", SUB_PRODUCT_CODE),
                                new OracleParameter("TAKAFUL_TYPE", TAKAFUL_TYPE),
                                new OracleParameter("DOCUMENT_TYPE", DOCUMENT_TYPE),
                                new OracleParameter("DOCUMENT_NO", DOCUMENT_NO),
                                new OracleParameter("RECORD_TYPE", RECORD_TYPE),
                                new OracleParameter("DOCUMENT_YEAR", DOCUMENT_YEAR),
                                new OracleParameter("ISSUE_COUNT", ISSUE_COUNT),
                                new OracleParameter("ENDORSEMENT_NO", ENDORSEMENT_NO),
                                new OracleParameter("APPLICATION_ID", APPLICATION_ID),
                                new OracleParameter("COMMISSION_CYCLE_ID", COMMISSION_CYCLE_ID),
                                new OracleParameter("ALLOCATION_ID", ALLOCATION_ID),
                                new OracleParameter("CHANNEL_ID", CHANNEL_ID),
                                new OracleParameter("CHANNEL_MODEL_ID", CHANNEL_MODEL_ID),
                                new OracleParameter("AGENT_CODE", AGENT_CODE)

                        };
                return p;
            }
        }
    }
}
