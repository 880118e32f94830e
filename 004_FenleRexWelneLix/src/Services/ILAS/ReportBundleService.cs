/*
 * Builds a document's report bundle as a single zip: product setup gives the bundle id,
 * BUNDLE_SETUP_T maps it to a bundle code, and the bundle's active reports are either rendered
 * from templates or read from stored files. Files uploaded against the document are added to the
 * list. ReportZipService writes them out, zips them and clears its temp folder. DownloadBundle
 * returns the zip bytes, while ReportPublish sends them by SMS and email. GetReportBundleDT also
 * writes BundleCode and MembershipType onto the caller's model. GetReportBundleAgainstCode skips
 * the product lookup and uses a BundleCode the caller has already set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.Reports;
using System.Data;
using System.IO;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;


namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Stateless static helpers; every call queries the database again, and the only shared state
    /// is the model objects passed in and changed.
    /// </summary>
    public class ReportBundleService
    {
        /// <summary>
        /// Same as DownloadBundle with the duplicate PMD flag set, so product setup's
        /// DUPLICATE_BUNDLE is used instead of BUNDLE_AT_ISSUE.
        /// </summary>
        public static byte[] DownloadBundleForDuplicatePMD(DocumentHeaderModelILAS DocModel)
        {
            return DownloadBundle(DocModel, true);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; a null value gives an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        public static DataTable GetReportBundleDT(DocumentHeaderModelILAS DocModel, bool FromDuplicatePMD = false)
        {
            DataTable dt = new DataTable();

            List<ReportPDFFile> reportFileList = new List<ReportPDFFile>();
            List<ReportPDFFile> reportFileListWitName = new List<ReportPDFFile>();

            ProductSetupDataModel psModel = ProductSetupService.GetProductInfo(DocModel.OrgId, DocModel.MainProductCode, DocModel.SubProductCode);
            // The flag picks which product setup column is tested; zero means no bundle is
            // configured and goes to the throwing else branch, e.g. FromDuplicatePMD true with
            // DUPLICATE_BUNDLE 0 throws the Duplicate PMD message.
            if ((FromDuplicatePMD ? psModel.DUPLICATE_BUNDLE : psModel.BUNDLE_AT_ISSUE) != 0)
            {
                int bundleId = psModel.BUNDLE_AT_ISSUE;
                if (FromDuplicatePMD)
                    bundleId = psModel.DUPLICATE_BUNDLE;

                StringBuilder BundleSql = new StringBuilder("SELECT ");
                BundleSql.Append(" BUNDLE_CODE  ");
                BundleSql.Append(" FROM BUNDLE_SETUP_T  ");
                BundleSql.Append(" WHERE ORG_ID=" + DocModel.OrgId + "  ");
                BundleSql.Append(" AND APP_ID='" + SqlText(DocModel.ApplicationId) + "'  ");
                BundleSql.Append(" AND BUNDLE_ID=" + bundleId + "");


                dt = DB.ExecuteQuery(BundleSql.ToString());
                // Only the first row's code is read, and it is written back onto the caller's
                // model, where the next query picks it up.
                DocModel.BundleCode = dt.Rows[0][0].ToString();
                // This overwrites the caller's MembershipType as a side effect.
                DocModel.MembershipType = "D";

                // Column order matters: callers read the result by index (0 REPORT_ID, 1 DOC_NAME,
                // 2 TEMPLATE_NAME, 3 TEMPLATE_TYPE, 4 APPLICATION_ID, 5 ORG_ID, 6 ATTACHMENT).
                StringBuilder sb = new StringBuilder("SELECT IRBT.REPORT_ID,DPST.DOC_PRINTING_DESC DOC_NAME,DPST.TEMPLATE_NAME,DPST.TEMPLATE_TYPE,DPST.APPLICATION_ID,DPST.ORG_ID,");
                sb.Append(" DPST.ATTACHMENT FROM BUNDLE_SETUP_T BST LEFT JOIN IL_RPT_BUNDLE_T IRBT ON BST.ORG_ID = IRBT.ORG_ID AND BST.APP_ID = IRBT.APP_ID AND BST.BUNDLE_ID = IRBT.BUNDLE_ID LEFT JOIN DOC_PRINTING_SETUP_T DPST ON IRBT.ORG_ID=DPST.ORG_ID AND IRBT.REPORT_ID=DPST.DOC_PRINTING_CODE");

                // Filtering on IRBT and DPST columns drops the rows where either left join found
                // no match, so only bundle entries that have a printing setup come back.
                sb.Append(" WHERE IRBT.ORG_ID=" + DocModel.OrgId + " AND DPST.APPLICATION_ID='" + SqlText(DocModel.ApplicationId) + "' ");
                sb.Append(" AND IRBT.ACTIVE_TAG='Y' ");
                sb.Append(" AND BST.BUNDLE_CODE = '" + SqlText(DocModel.BundleCode) + "' ");
                dt = DB.ExecuteQuery(sb.ToString());

                // Together with the else branch, every table this method returns has at least one
                // row.
                if (dt.Rows.Count == 0)
                {
                    if (FromDuplicatePMD)
                        throw new CustomException("No Report Bundle found in Product Setup for Duplicate PMD.");
                    else
                        throw new CustomException("No Report Bundle found in Product Setup for Bundle at Issue.");
                }
            }
            else
            {
                if (FromDuplicatePMD)
                    throw new CustomException("No Report Bundle found in Product Setup for Duplicate PMD.");
                else
                    throw new CustomException("No Report Bundle found in Product Setup for Bundle at Issue.");
            }
            return dt;
        }

        public static byte[] DownloadBundle(DocumentHeaderModelILAS DocModel, bool FromDuplicatePMD = false)
        {
            try
            {
                List<ReportPDFFile> reportFileList = new List<ReportPDFFile>();
                List<ReportPDFFile> reportFileListWitName = new List<ReportPDFFile>();


                // The header is reloaded from its reference key, record type and doc type; this
                // reloaded model drives rendering and attachments, while the caller's model drives
                // the bundle lookup.
                DocumentHeaderModelILAS oDocumentModel = DocHeaderUtilityILAS.GetDocObjHeaderOnly(DocModel.ReferenceKey, DocModel.RecordType, DocModel.DocType, null, false, true, false);

                // This sets the reloaded model's DocType to "Q", and that change is still there
                // when the same model is passed to report rendering below.
                List<ReportPDFFile> docAttachmentFiles = BindUploadDocAttachment(oDocumentModel);

                DataTable dt = GetReportBundleDT(DocModel, FromDuplicatePMD);

                if (dt.Rows.Count > 0)
                {
                    for (int inc = 0; inc < dt.Rows.Count; inc++)
                    {
                        string r_id = dt.Rows[inc][0].ToString();
                        string t_type = dt.Rows[inc][3].ToString();
                        string app_id = dt.Rows[inc][4].ToString();
                        string p_id = dt.Rows[inc][5].ToString();

                        // Removes every "../" from the template name, e.g.
                        // "../Reports/Policy.rdlc" becomes "Reports/Policy.rdlc".
                        string rdlc_name = dt.Rows[inc][2].ToString().Replace("../", "");
                        string r_name = dt.Rows[inc][1].ToString();
                        // For "F" rows this column is the location of the stored file to include.
                        string attachment = dt.Rows[inc][6].ToString() != "" ? dt.Rows[inc][6].ToString() : string.Empty;

                        // "R" rows are rendered from a template and "F" rows are read from a
                        // stored file; any other type adds nothing. In both cases a null byte
                        // result leaves the item out.
                        if (t_type == "R")
                        {
                            // Extra parameters are fetched once per rendered row, not once per
                            // bundle.
                            Dictionary<string, string> reportParam = DocMessagingService.GetExtraParamsForPdf(oDocumentModel);

                            ReportPDFFile reportInfo = ReportZipService.GetPDFFromRDLC(oDocumentModel, r_name, rdlc_name, reportParam);
                            if (reportInfo.FileByte != null)
                            {
                                reportFileList.Add(reportInfo);
                            }
                        }
                        else if (t_type == "F")
                        {
                            string file_loc = attachment;

                            ReportPDFFile reportInfo = new ReportPDFFile();
                            reportInfo.FileName = r_name;
                            reportInfo.FileByte = ReportZipService.ConvertExPdfToByte(file_loc);
                            // The extension comes from the stored path, while the name comes from
                            // the printing description.
                            reportInfo.FileExtension = Path.GetExtension(Path.GetFileName(file_loc));
                            if (reportInfo.FileByte != null)
                            {
                                reportFileList.Add(reportInfo);
                            }
                        }

                    }
                }

                // Uploaded attachments go after all bundle reports, so the list keeps the query
                // order first.
                if (docAttachmentFiles.Count > 0)
                {
                    foreach (var item in docAttachmentFiles)
                    {
                        reportFileList.Add(item);
                    }
                }
                if (dt.Rows.Count > 0 || docAttachmentFiles.Count > 0)
                {
                    // Files are written to the temp area first; the returned list is what gets
                    // zipped.
                    reportFileListWitName = ReportZipService.WriteAllFilePdf(reportFileList);
                    byte[] ZipFileByte = ReportZipService.CreateZipFile(reportFileListWitName);
                    // Runs only after the zip bytes are held in memory.
                    ReportZipService.ClearTempFolder();
                    return ZipFileByte;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // The new exception carries only the message, so the original type and stack trace
                // survive only in the log.
                LogHelper.WriteError(ex);
                throw new CustomException(ex.Message);
            }
        }

        private static List<ReportPDFFile> BindUploadDocAttachment(DocumentHeaderModelILAS model)
        {

            List<ReportPDFFile> fileList = new List<ReportPDFFile>();

            // Set before the WHERE clause is built from the model, and the value stays on the
            // model after this method returns.
            model.DocType = "Q";

            StringBuilder sb = new StringBuilder("SELECT  IDAT.FILE_PATH,IBAT.ATTACHMENT_TYPE,IDAT.ATTACHMENT_DESC FROM IL_BUNDLE_ATTACHEMENT_T IBAT INNER JOIN IL_DOC_ATTACH_T IDAT ON");
            sb.Append(" IBAT.ORG_ID=IDAT.ORG_ID AND IBAT.APP_ID=IDAT.APPLICATION_ID AND IBAT.ATTACHMENT_TYPE=IDAT.ATTACHMENT_TYPE AND IBAT.OWNER_TYPE=IDAT.DOCUMENT_FOR ");
            // This text follows the join condition directly and is followed by AND, so it must
            // either continue the ON clause or open a WHERE.
            sb.Append(model.GetWhereCondWithAlias("IDAT"));
            sb.Append(" AND IBAT.ACTIVE_TAG='Y'");
            DataTable docAttachment = DB.ExecuteQuery(sb.ToString());
            foreach (DataRow item in docAttachment.Rows)
            {
                // A DBNull path becomes an empty string and the row is skipped.
                string filePath = item["FILE_PATH"].ToString() ?? string.Empty;
                if (!string.IsNullOrEmpty(filePath))
                {
                    // Attachments live in a folder per reference number with "/" replaced by
                    // "_sl_", e.g. "AB/12" becomes "AB_sl_12". If that folder is missing, the row
                    // is skipped without an error.
                    string rootPath = Path.Combine(CacheManager.GetReserveWord("CLIENT_ATTACHMENT_PATH"), model.RefNo.Replace("/", "_sl_"));

                    if (Directory.Exists(rootPath))
                    {
                        string filePaths = Path.Combine(rootPath, filePath);

                        ReportPDFFile reportInfo = new ReportPDFFile();
                        // The name is the text before the first dot, e.g. "scan.front.pdf" gives
                        // "scan". The extension is taken from the full path, giving ".pdf".
                        reportInfo.FileName = filePath.Split('.')[0];
                        reportInfo.FileByte = ReportZipService.ConvertExPdfToByte(filePaths);
                        reportInfo.FileExtension = Path.GetExtension(Path.GetFileName(filePaths));
                        if (reportInfo.FileByte != null)
                        {
                            fileList.Add(reportInfo);
                        }
                    }
                }
            }
            return fileList;
        }

        public static string ReportPublish(DocumentHeaderModelILAS DocModel, bool FromDuplicatePMD = false)
        {
            try
            {
                List<ReportPDFFile> reportFileList = new List<ReportPDFFile>();
                List<ReportPDFFile> reportFileListWitName = new List<ReportPDFFile>();
                // Unlike DownloadBundle, the bundle lookup runs before the header reload, so a
                // missing bundle throws before any attachment query.
                DataTable dt = GetReportBundleDT(DocModel, FromDuplicatePMD);

                DocumentHeaderModelILAS oDocumentModel = DocHeaderUtilityILAS.GetDocObjHeaderOnly(DocModel.ReferenceKey, DocModel.RecordType, DocModel.DocType, null, false, true, false);
                List<ReportPDFFile> docAttachmentFiles = BindUploadDocAttachment(oDocumentModel);

                if (dt.Rows.Count > 0)
                {
                    for (int inc = 0; inc < dt.Rows.Count; inc++)
                    {
                        string r_id = dt.Rows[inc][0].ToString();
                        string t_type = dt.Rows[inc][3].ToString();
                        string app_id = dt.Rows[inc][4].ToString();
                        string p_id = dt.Rows[inc][5].ToString();

                        string rdlc_name = dt.Rows[inc][2].ToString().Replace("../", "");
                        string r_name = dt.Rows[inc][1].ToString();
                        string attachment = dt.Rows[inc][6].ToString() != "" ? dt.Rows[inc][6].ToString() : string.Empty;

                        if (t_type == "R")
                        {
                            Dictionary<string, string> reportParam = DocMessagingService.GetExtraParamsForPdf(oDocumentModel);

                            ReportPDFFile reportInfo = ReportZipService.GetPDFFromRDLC(oDocumentModel, r_name, rdlc_name, reportParam);
                            if (reportInfo.FileByte != null)
                            {
                                reportFileList.Add(reportInfo);
                            }
                        }
                        else if (t_type == "F")
                        {
                            string file_loc = attachment;

                            ReportPDFFile reportInfo = new ReportPDFFile();
                            reportInfo.FileName = r_name;
                            reportInfo.FileByte = ReportZipService.ConvertExPdfToByte(file_loc);
                            reportInfo.FileExtension = Path.GetExtension(Path.GetFileName(file_loc));
                            if (reportInfo.FileByte != null)
                            {
                                reportFileList.Add(reportInfo);
                            }
                        }
                    }
                }
                if (docAttachmentFiles.Count > 0)
                {
                    foreach (var item in docAttachmentFiles)
                    {
                        reportFileList.Add(item);
                    }
                }
                if (dt.Rows.Count > 0 || docAttachmentFiles.Count > 0)
                {
                    reportFileListWitName = ReportZipService.WriteAllFilePdf(reportFileList);
                    byte[] ZipFileByte = ReportZipService.CreateZipFile(reportFileListWitName);
                    ReportZipService.ClearTempFolder();
                    // The zip is passed as bytes and named from the document number, e.g.
                    // "BundleForDoc-1001.zip". The send uses the caller's model, not the reloaded
                    // one.
                    DocMessagingService.SendReportBundleSMSandEmail(DocModel, "BundleForDoc-" + DocModel.DocumentNo + ".zip", ZipFileByte);
                    ReportZipService.ClearTempFolder();
                    // A status text is returned instead of the zip; failures arrive as
                    // CustomException from the catch below.
                    return "Bundle Has Been Sent";
                }
                else
                {
                    return "Document not founds for bundle";
                }

            }

            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                throw new CustomException(ex.Message);
            }
        }

        /// <summary>
        /// Runs the same report query as GetReportBundleDT but uses the BundleCode already on the
        /// model, so the caller must set it first. The result has the same column order.
        /// </summary>
        public static DataTable GetReportBundleAgainstCode(DocumentHeaderModelILAS DocModel)
        {
            DataTable dt = new DataTable();
            DocModel.MembershipType = "D";

            StringBuilder sb = new StringBuilder("SELECT IRBT.REPORT_ID,DPST.DOC_PRINTING_DESC DOC_NAME,DPST.TEMPLATE_NAME,DPST.TEMPLATE_TYPE,DPST.APPLICATION_ID,DPST.ORG_ID,");
            sb.Append(" DPST.ATTACHMENT FROM BUNDLE_SETUP_T BST LEFT JOIN IL_RPT_BUNDLE_T IRBT ON BST.ORG_ID = IRBT.ORG_ID AND BST.APP_ID = IRBT.APP_ID AND BST.BUNDLE_ID = IRBT.BUNDLE_ID LEFT JOIN DOC_PRINTING_SETUP_T DPST ON IRBT.ORG_ID=DPST.ORG_ID AND IRBT.REPORT_ID=DPST.DOC_PRINTING_CODE");

            sb.Append(" WHERE IRBT.ORG_ID=" + DocModel.OrgId + " AND DPST.APPLICATION_ID='" + SqlText(DocModel.ApplicationId) + "' ");
            sb.Append(" AND IRBT.ACTIVE_TAG='Y' ");
            sb.Append(" AND BST.BUNDLE_CODE = '" + SqlText(DocModel.BundleCode) + "' ");
            dt = DB.ExecuteQuery(sb.ToString());

            if (dt.Rows.Count == 0)
            {
                // Unlike GetReportBundleDT, one message covers both issue and duplicate cases
                // because no flag is known here.
                throw new CustomException("No Report Bundle found in Bundle Setup");
            }
            return dt;
        }
    }

}
