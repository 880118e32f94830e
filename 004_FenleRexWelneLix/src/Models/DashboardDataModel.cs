/*
 * Carries two lists of status name/value rows, one for release information and one for upload
 * paths.
 */
using System.Collections.Generic;
using System.Web;

namespace FenleRex.WelneLix.Models
{
    public class DashboardDataModel
    {
        public List<SystemStatusDataModel> ReleaseInfo { get; set; }
        public List<SystemStatusDataModel> UploadPaths { get; set; }

    }
}
