/*
 * Bundles the inputs for one messaging request: the document header, the event settings, receipt
 * and date values held as strings, and per-send switches.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public class DocMessagingInputDataModel
    {
        public DocumentHeaderModelILAS model { get; set; }
        public DocMessagingEventDataModel EventModel { get; set; }
        public string ReceiptNo { get; set; }
        public double ReceiptAmount { get; set; }
        public bool CheckForAlreadySend { get; set; }
        /// <summary>
        /// Defaults to true on construction, unlike the other flags here, which start false.
        /// </summary>
        public bool ToCustomer { get; set; } = true;
        public string DueDate { get; set; }
        public string RefNoExtra { get; set; }
        public string DayEndDate { get; set; }
        public string CNICExpiryDate { get; set; }
        public string Title { get; set; }
        public bool FromDocCache { get; set; }
        public string SecondTemplateToEmail { get; set; }
        public string SecondTemplateToMobileNo { get; set; }
    }
}
