/*
 * The load handler is empty, so this partial page class does nothing when a request arrives. C# is
 * case-sensitive, so this class is a separate type from VoucherEntrynew in the same namespace, and
 * each one needs its own name wherever it is referenced.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelvaVia;
using System.Data.Common;
using System.Xml.Schema;
using FenleRex.DordaTia.Utils;
using System.Xml.Serialization;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;
using System.Web.UI.HtmlControls;
using DevExpress.Utils;
using DevExpress.Web;
using DevExpress.Data;
using DevExpress.Xpo;

namespace FenleRex.WelneLix.GLAPP
{
    public partial class VoucherEntryNew : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
