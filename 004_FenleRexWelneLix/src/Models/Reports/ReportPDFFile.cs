/*
 * Holds one report file's name, bytes, path and extension; FilePath starts as an empty string
 * rather than null.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.Reports
{
    public class ReportPDFFile
    {
        public string FileName { get; set; }
        public byte[] FileByte { get; set; }
        public string FilePath { get; set; } = string.Empty;
        public string FileExtension { get; set; }
    }
}
