/*
 * Holds a travel policy document with its dates, plan, passport and class codes, plus the invoice
 * lines attached to it. It extends TakafulDocDataModel and points the base class at
 * TRAVLE_POLICY_T, DOCUMENT_NUMBER and DOCUMENT_TYPE. Its document-number key comes from
 * TravelUtility.
 */
using System.Collections.Generic;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.Travel;

namespace FenleRex.WelneLix.Models.Travel
{
    public class TravelModel : TakafulDocDataModel
    {
        /// <summary>
        /// Starts InvoiceDetails as an empty list so lines can be added without a null check.
        /// PRDetails is not set here and stays null until assigned.
        /// </summary>
        public TravelModel()
        {
            InvoiceDetails = new List<TravelInvoiceDetailModel>();
        }
        public string START_DATE { get; set; }
        public string DOCUMENT_NUMBER { get; set; }
        /// <summary>
        /// Totals are strings here, while TravelInvoiceDetailModel holds the same names as doubles,
        /// so moving values between them needs conversion.
        /// </summary>
        public string TOTAL_CONTRIBUTION { get; set; }
        public string TOTAL_PAYABLE { get; set; }
        public string INSTRUMENT_AMOUNT { get; set; }
        public string POLICY_NUMBER { get; set; }
        public string CREATED_BY { get; set; }
        public string AGENT_ID { get; set; }
        public int plan { get; set; }
        public int ORG_ID { get; set; }
        public int PR_NO { get; set; }
        public int USER_ID { get; set; }
        public int INVOICE_NO { get; set; }

        public int SubClassCode { get; set; }
        public int no_of_days { get; set; }

        public string FROM_DATE { get; set; }
        public string TO_DATE { get; set; }
        public string PASSPORT_NUMBER { get; set; }
        public string S_POLICY_NUMBER { get; set; }
        public string B_CLASS_CODE { get; set; }
        public string SUB_CLASS_CODE { get; set; }


        public override string DocNoKey => TravelUtility.DocNoKey;
        public override string DocNoFieldName => "DOCUMENT_NUMBER";
        public override string TableName => "TRAVLE_POLICY_T";
        public override string DocTypeFieldName => "DOCUMENT_TYPE";

        public List<TravelInvoiceDetailModel> InvoiceDetails { get; set; }
        public List<TravelInvoiceDetailModel> PRDetails { get; set; } 

    }
}
