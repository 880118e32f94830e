/*
 * On every load, postbacks included, stores a JSON-serialized default SiteMasterDataModel in
 * session under the SITE_MASTER key.
 */
using Newtonsoft.Json;
using System;
using System.Web.UI;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.JobOpening
{
    public partial class ViewJob : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["SITE_MASTER"] = JsonConvert.SerializeObject(new SiteMasterDataModel());
        }
    }
}
