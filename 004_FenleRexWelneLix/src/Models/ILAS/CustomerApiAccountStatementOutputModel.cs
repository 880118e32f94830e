/*
 * Response envelope for a customer account statement: the message, status and status_code strings,
 * plus a data object that carries a file string with its type and file name.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class CustomerApiAccountStatementOutputModel
    {
        public string message { get; set; }
        public string status { get; set; }
        public string status_code { get; set; }
        public ClientAccountStatementResponseModel data { get; set; }
    }

    public class ClientAccountStatementResponseModel
    {
        public string file { get; set; }
        public string Filetype { get; set; }
        public string FileName { get; set; }
    }

}
