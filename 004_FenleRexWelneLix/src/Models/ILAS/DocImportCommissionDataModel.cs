/*
 * Holds commission and agent hierarchy rows as plain settable properties, plus computed flags that
 * read the single-letter agency and commission type codes. A view model groups three lists of
 * these rows so that hierarchy, document and product commissions can be passed together.
 */
using System.Collections.Generic;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class DocCommissionDataModel
    {
        public int ORG_ID { get; set; }
        public int AGENT_ID { get; set; }
        public int NEW_AGENT_ID { get; set; }
        public int CHANNEL_ID { get; set; }
        public int MODEL_ID { get; set; }
        public int PARTNER_ID { get; set; }
        public int DESIGNATION_ID { get; set; }
        public double DESIGNATION_LEVEL { get; set; }
        public double COMMISSION_RATE { get; set; }
        public double COMMISSION_AMOUNT { get; set; }
        public double COMMISSION_RATE_TOPUP { get; set; }
        public string AGENT_NAME { get; set; }
        public string CHANNEL_NAME { get; set; }
        public string MODEL_NAME { get; set; }
        public string DESIGNATION_NAME { get; set; }
        public string AGENCY_TYPE { get; set; }
        public string JUMP_TAG { get; set; }
        public string JUMP_TAG_ADHOC { get; set; }
        public string JUMP_TAG_BUS_CREDIT_ADHOC { get; set; }
        public string JUMP_TAG_BUS_CREDIT_REGULAR { get; set; }
        public string COMMISSION_NATURE { get; set; }
        public string COMMISSION_TYPE { get; set; }
        public string DEFERRED_TAG { get; set; }
        public string ALLOCATION_TYPE_DESC { get; set; }
        public string AGENT_CODE { get; set; }
        public string AGENT_MOBILE { get; set; }
        public string EMAIL_ID { get; set; }
        /// <summary>
        /// Compares exactly against "P", so a null or lowercase AGENCY_TYPE gives false, and any
        /// value other than "P" or "O" makes both agent flags false.
        /// </summary>
        public bool IsPrimaryAgent => AGENCY_TYPE == "P";
        public bool IsOverridingAgent => AGENCY_TYPE == "O";
        public int POLICY_TERM { get; set; }
        public int BUS_CREDIT_ADHOC { get; set; }
        public int BUS_CREDIT_REGULAR { get; set; }
        public int SERIAL_NO { get; set; }
        /// <summary>
        /// Uses the same exact match as the agency flags: COMMISSION_TYPE "F" is fixed and "V" is
        /// variable, while anything else, including null, makes both false.
        /// </summary>
        public bool IsCommissionTypeFixed => COMMISSION_TYPE == "F";
        public bool IsCommissionTypeVariable => COMMISSION_TYPE == "V";
    }

    /// <summary>
    /// None of the lists is initialised, so each stays null until the caller assigns it.
    /// </summary>
    public class DocCommissionViewDataModel
    {
        public List<DocCommissionDataModel> Hierarchy { get; set; }
        public List<DocCommissionDataModel> DocCommissions { get; set; }
        public List<DocCommissionDataModel> ProductCommissions { get; set; }
    }
}
