using System;
using System.Data;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Adds the ImageData column that the report pages read into their ImagePath parameter:
        /// the organisation's LOGO_IMAGE (the server file path saved by the logo upload) as a URI.
        /// </summary>
        public static void SetImagePath(DataTable dt)
        {
            if (!dt.Columns.Contains("ImageData"))
                dt.Columns.Add("ImageData", typeof(string));
            bool hasLogo = dt.Columns.Contains("LOGO_IMAGE");
            foreach (DataRow row in dt.Rows)
            {
                string path = hasLogo ? Convert.ToString(row["LOGO_IMAGE"]) : string.Empty;
                Uri uri;
                row["ImageData"] = !string.IsNullOrEmpty(path) && Uri.TryCreate(path, UriKind.Absolute, out uri) ? uri.AbsoluteUri : path;
            }
        }
    }
}
