/*
 * Holds one alteration type's settings as text tags and integer codes. INSTALLMENT_TAG is the only
 * field the class reads itself, through two computed flags.
 */
using FenleRex.WelneLix.Models.ILAS;
using System;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.GLAS
{
    /// <summary>
    /// Alteration Type Model.
    /// </summary>
    public class AlterationTypeDataModel
    {
        public int ORG_ID { get; set; }
        public string ALTERATION_TYPE { get; set; }
        public string DESCRIPTION { get; set; }
        public string FINANCIAL_TAG { get; set; }
        public string MONTHLY_TAG { get; set; }
        public string EFF_DATE_EDITABLE { get; set; }
        public int GROUP_CODE { get; set; }
        public int CATEGORY_CODE { get; set; }
        public int EVENT_CODE { get; set; }
        public string REPORT_PATH { get; set; }
        public string EFFECTIVE_DATE_ON { get; set; }
        public string UNDWT_REQUIRED_TAG { get; set; }
        public string REVISE_IL_TAG { get; set; }
        public string INSTALLMENT_TAG { get; set; }
        /// <summary>
        /// IsInstallmentUpdate is true only when INSTALLMENT_TAG is exactly "U", and
        /// IsInstallmentRevise only when it is exactly "R". Null, lowercase or any other value
        /// makes both false.
        /// </summary>
        public bool IsInstallmentUpdate => INSTALLMENT_TAG == "U";
        public bool IsInstallmentRevise => INSTALLMENT_TAG == "R";
    }
}
