namespace FenleRex.WelneLix.Models.ILAS
{
    /// <summary>
    /// Request for attachments, identified by a PMDNo string and an int SerialNo.
    /// </summary>
    public class CustomerApiAttachmentInputDataModel
    {
        public string PMDNo { get; set; }
        public int SerialNo { get; set; }
    }

    public class CustomerApiAttachmentOutputDataModel
    {
        public string message { get; set; }
        public string status { get; set; }
        public string status_code { get; set; }
        public CustomerApiAttachmentDataModel[] data { set; get; }
    }


    /// <summary>
    /// Same envelope as CustomerApiAttachmentOutputDataModel; only the element type of data
    /// differs.
    /// </summary>
    public class CustomerApiAttachmentOutputDataModelV2
    {
        public string message { get; set; }
        public string status { get; set; }
        public string status_code { get; set; }
        public CustomerApiAttachmentDataModelV2[] data { set; get; }
    }

    public class CustomerApiAttachmentDownloadOutputDataModel
    {
        public string message { get; set; }
        public string status { get; set; }
        public string status_code { get; set; }
        public CustomerApiAttachmentDownloadDataModel[] data { set; get; }
    }
    
    /// <summary>
    /// Download envelope for requirement attachments, built in the same shape as the attachment
    /// download envelope above.
    /// </summary>
    public class CustomerApiRequirementsAttachmentDownloadOutputDataModel
    {
        public string message { get; set; }
        public string status { get; set; }
        public string status_code { get; set; }
        public CustomerApiRequirementsAttachmentDownloadDataModel[] data { set; get; }
    }


}
