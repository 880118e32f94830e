/*
 * Acts as a base for web-form report models, with an empty virtual PrepareModel for subclasses,
 * plus two static caches shared by every instance and thread. Organisation logo rows are cached by
 * OrgId and document headers by ReferenceKey. One lock guards both, and entries are never removed
 * or refreshed.
 */
using Microsoft.Reporting.WebForms;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Models.Reports
{
    public class ReportDataModelForWebForm
    {

		/// <summary>
		/// Starts null, so code reading it must check before use.
		/// </summary>
		public RdlcReportModel ReportModel = null;

        public static Dictionary<int, DataTable> LogoCache;
        public static Dictionary<string, DocumentHeaderModelILAS> DocCache;
        /// <summary>
        /// A single lock for both caches, so a slow lookup in one holds up callers of the other.
        /// </summary>
        private static readonly object CacheLock = new object();

        public virtual void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
         
        }

        /// <summary>
        /// A miss runs the logo query while the lock is held, so concurrent callers wait for it.
        /// Every caller for the same OrgId then gets the same DataTable instance.
        /// </summary>
        public static DataTable GetLogoFromCache(int OrgId)
        {
            // Overwritten on both branches; the empty table is never returned.
            var data = new DataTable();

            // Lazy creation; plain Dictionary has no locking, so the check and Add are done
            // under CacheLock.
            lock (CacheLock)
            {
                if (LogoCache == null) LogoCache = new Dictionary<int, DataTable>();
                if (!LogoCache.ContainsKey(OrgId))
                {
                    data = GetLogo(OrgId);
                    LogoCache.Add(OrgId, data);
                }
                else
                    data = LogoCache[OrgId];
            }

            return data;
        }

        /// <summary>
        /// On a miss, only ReferenceKey, RecordType and DocType of the passed object are used to
        /// load a header, and a payer code is added to it. On a hit, the passed object is replaced
        /// by the cached one. A null doc or a null ReferenceKey throws before any lookup.
        /// </summary>
        public static DocumentHeaderModelILAS GetDocFromCache(DocumentHeaderModelILAS doc)
        {
            lock (CacheLock)
            {
                if (DocCache == null) DocCache = new Dictionary<string, DocumentHeaderModelILAS>();
                if (!DocCache.ContainsKey(doc.ReferenceKey))
                {
                    doc = DocHeaderUtilityILAS.GetDocObjHeaderOnly(doc.ReferenceKey, doc.RecordType, doc.DocType);
                    doc.PayerCode = DocHeaderUtilityILAS.GetPayerCode(doc);
                    DocCache.Add(doc.ReferenceKey, doc);
                }
                else
                    doc = DocCache[doc.ReferenceKey];
            }

            return doc;
        }

        /// <summary>
        /// Reads logo, name, address, email, website, UAN and phone for one organisation. OrgId is
        /// an int, so only digits enter the SQL text.
        /// </summary>
        private static DataTable GetLogo(int OrgId)
        {
            StringBuilder sqlLogoBuilder = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            sqlLogoBuilder.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + OrgId.ToString());

            return DB.ExecuteQuery(sqlLogoBuilder.ToString());
        }
    }
}
