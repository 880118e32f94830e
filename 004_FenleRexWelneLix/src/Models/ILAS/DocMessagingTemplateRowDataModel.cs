/*
 * Pairs a raw DataRow with the resolved reference number, contact details, channel and send flags,
 * a placeholder map and the messaging input it came from.
 */
using System.Collections.Generic;
using System.Data;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class DocMessagingTemplateRowDataModel
    {
        public DataRow row { get; set; }
        public string RefNo { get; set; }
        public string mobile_no { get; set; }
        public string email { get; set; }
        public string CommunicationChannel { get; set; }
        public bool CheckForAlreadySend { get; set; }
        public bool ToCustomer { get; set; }
        public Dictionary<string, string> placeHolders { get; set; }
        public DocMessagingInputDataModel input { get; set; }
    }
}
