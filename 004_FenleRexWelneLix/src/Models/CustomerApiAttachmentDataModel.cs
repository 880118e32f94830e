/*
 * Data holders for customer attachment records: a serial number, attachment type, purpose,
 * description and file name and extension. The first type also carries the raw file bytes. The V2
 * type repeats the metadata without a public byte array, and the two download types each wrap only
 * a byte array.
 */
using System.Web;

namespace FenleRex.WelneLix.Models
{
    public class CustomerApiAttachmentDataModel
    {
        public int SerialNo { get; set; }
        public string AttachmentType { get; set; }
        public string DocumentFor { get; set; }

        public string Description { get; set; }
        public string FIleName { get; set; }
        public string FileExtension { get; set; }

        public byte[] FileBytes { get; set; }
    }

    public class CustomerApiAttachmentDataModelV2
    {
        public int SerialNo { get; set; }
        public string AttachmentType { get; set; }
        public string DocumentFor { get; set; }

        public string Description { get; set; }
        public string FIleName { get; set; }
        public string FileExtension { get; set; }

        CustomerApiAttachmentDownloadDataModel CustomerApiAttachmentDownloadDataModel { get; set; }
    }
    public class CustomerApiAttachmentDownloadDataModel
    {
        public byte[] FileBytes { get; set; }
    }


    public class CustomerApiRequirementsAttachmentDownloadDataModel
    {
        public byte[] FileBytes { get; set; }
    }
}
