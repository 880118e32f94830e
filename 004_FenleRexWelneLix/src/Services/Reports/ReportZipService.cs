/*
 * Produces PDF report files in two ways and bundles them into a zip. One GetPDFFromRDLC overload
 * renders a local RDLC template through a data model created by reflection. The other posts form
 * fields to an ASPX page and reads back a JSON-serialized ReportPDFFile through CreateHttpRequest.
 * Callers then write the returned bytes into the temp folder with WriteAllFilePdf, pass the
 * written paths to CreateZipFile, and can empty the folder with ClearTempFolder. The temp folder
 * path is one static value shared by every call, so separate batches use the same folder and a
 * file with the same name overwrites the earlier one. Most methods log failures and return a
 * partial list, null or an empty object instead of throwing.
 */
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia;
using System.IO;
using Microsoft.Reporting.WebForms;
using System.Web.Hosting;
using System.Collections.Generic;
using System;
using System.Collections.Specialized;
using FenleRex.WelneLix.Reports.UnitAccountStatement;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using System.IO.Compression;
using System.Linq;

namespace FenleRex.WelneLix.Services.Reports
{
    public class ReportZipService
    {
        /// <summary>
        /// Save the hard copies of PDF file locally which will be used to create a zip file
        /// </summary>
        public static List<ReportPDFFile> WriteAllFilePdf(List<ReportPDFFile> FilesDetail)
        {
            // Holds one entry per file attempted, with only the name-with-extension and the full
            // path set; FileByte is left unset, so later steps read the bytes back from disk.
            List<ReportPDFFile> lstWrittenFiles = new List<ReportPDFFile>();
            try
            {
                foreach (ReportPDFFile pdfFile in FilesDetail)
                {
                    // Checked inside the loop, so the folder is recreated if it is removed between
                    // files; an empty input list never creates it.
                    if (!Directory.Exists(UploadFolderPath))
                    {
                        Directory.CreateDirectory(UploadFolderPath);

                    }
                    ReportPDFFile pdfWrittenFile = new ReportPDFFile();
                    pdfWrittenFile.FileName = pdfFile.FileName + pdfFile.FileExtension;
                    // Example: FileName "PSS-1001" with FileExtension ".pdf" becomes
                    // "PSS-1001.pdf" under the temp folder; WriteAllBytes overwrites any existing
                    // file of that name.
                    pdfWrittenFile.FilePath = Path.Combine(UploadFolderPath, pdfFile.FileName + pdfFile.FileExtension);
                    // The entry is added before the write, so if that write throws, the returned
                    // list still includes the file and the loop stops there.
                    lstWrittenFiles.Add(pdfWrittenFile);
                    File.WriteAllBytes(pdfWrittenFile.FilePath, pdfFile.FileByte);

                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop, and the list built so far is returned in place of
                // an error.
                LogHelper.WriteError(ex);
            }
            return lstWrittenFiles;
        }

        /// <summary>
        /// Resolved once, when the type is initialized, from the "Temp" bundle code with no
        /// identity key; the write, zip and clear methods all share it.
        /// </summary>
        private static string UploadFolderPath = ProjectGlobalValues.GetReportBundlePath(BundleFolderCode: "Temp",IdentityKey:null);

        /// <summary>
        /// Take the hard copy of PDF files and bundle them to zip file
        /// </summary>
        public static byte[] CreateZipFile(IEnumerable<ReportPDFFile> files)
        {
            try
            {

                using (var memoryStream = new MemoryStream())
                {
                    // leaveOpen is true so the MemoryStream outlives the archive; the archive must
                    // be disposed first because that writes the zip central directory, so ToArray
                    // runs only after this block closes.
                    using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
                    {
                        foreach (var file in files)
                        {
                            var fileBytes = File.ReadAllBytes(file.FilePath); // Read the file as bytes
                            // Only the file name becomes the entry name, so two paths that end in
                            // the same name produce two same-named entries in the archive.
                            var zipEntry = archive.CreateEntry(Path.GetFileName(file.FilePath), CompressionLevel.Optimal); // Create a new entry in the zip archive
                            using (var entryStream = zipEntry.Open())
                            {
                                entryStream.Write(fileBytes, 0, fileBytes.Length); // Write the file bytes to the zip entry
                            }
                        }
                    }

                    return memoryStream.ToArray(); // Return the zip file in byte format
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                // A single missing or unreadable file makes the whole zip return null rather than
                // a partial archive.
                return null;
            }
        }
        /// <summary>
        /// Read the local pdf file and convert it to byte
        /// </summary>
        public static byte[] ConvertExPdfToByte(string FilePath)
        {
            // Read the PDF file from the server directory
            try
            {
                // Only IOException is caught; other failures, such as access denied or a null
                // path, propagate to the caller.
                byte[] fileBytes = System.IO.File.ReadAllBytes(FilePath);
                return fileBytes;
            }
            catch (IOException iOex)
            {
                LogHelper.WriteError(iOex);
                return null;
            }
        }
        /// <summary>
        /// Create params from the dictionary
        /// </summary>
        private static NameValueCollection GetNVCFromDictionary(Dictionary<string, string> ExtraParams, DocumentHeaderModelILAS model, bool ApiMode)
        {


            // Extra parameters go in first and the fixed document fields after them;
            // NameValueCollection.Add appends rather than replaces, so a key present in both reads
            // back as a comma-joined value.
            NameValueCollection newNvc = new NameValueCollection();
            foreach (string key in ExtraParams.Keys)
            {
                newNvc.Add(key, ExtraParams[key]);
            }
            newNvc.Add("CLIENT_CODE", model.ClientCode);
            newNvc.Add("MEMBER", model.MembershipType);
            // TYPE is "API" whatever ApiMode is; ApiMode only chooses which key feeds
            // IllustrationRefNo.
            newNvc.Add("TYPE", "API");
            newNvc.Add("ORG_ID", model.OrgId.ToString() ?? "");
            newNvc.Add("BRANCH_ID", model.BranchId.ToString() ?? "");
            newNvc.Add("DOCUMENT_YEAR", model.DocumentYear ?? "");
            newNvc.Add("DOCUMENT_TYPE", model.DocType);
            newNvc.Add("SUB_PRODUCT_CODE", model.SubProductCode.ToString() ?? "");
            newNvc.Add("MAIN_PRODUCT_CODE", model.MainProductCode.ToString() ?? "");
            newNvc.Add("TAKAFUL_TYPE", model.InsuType);
            newNvc.Add("RECORD_TYPE", model.RecordType);
            newNvc.Add("APPLICATION_ID", model.ApplicationId ?? "");
            newNvc.Add("ISSUE_COUNT", model.IssueCount);
            newNvc.Add("ENDORSEMENT_NO", model.EndorsementNo);
            newNvc.Add("DOCUMENT_NO", model.DocNo);
            if (ApiMode)
            {
                newNvc.Add("IllustrationRefNo", model.ApiReferenceKey);
            }
            else
            {
                newNvc.Add("IllustrationRefNo", model.IllustrationRefNoKey);
            }


            return newNvc;
        }

        /// <summary>
        /// get the pdf file base from RDLC
        /// </summary>
        public static ReportPDFFile GetPDFFromRDLC(DocumentHeaderModelILAS doc,
            string ReportName, string TemplateName, Dictionary<string, string> ExtraParams = null)
        {
            // For the PSS report, the document type is forced to "P" and ReferenceKey is replaced
            // with the document's own key. Remove comes before Add because Dictionary.Add throws
            // on a duplicate key. doc is changed in place, so the caller sees DocType "P"
            // afterwards.
            if (ReportName == "PSS")
            {
                doc.DocType = "P";
                ExtraParams.Remove("ReferenceKey");
                ExtraParams.Add("ReferenceKey", doc.ReferenceKey);
            }

            NameValueCollection pdfParams = GetNVCFromDictionary(ExtraParams, doc, false);


            string fileLoc;
            string type;
            (fileLoc, type) = ReportsService.GetRDLCPath(OrgId: ConversionExtensions.ToInt32(pdfParams["OrgId"].ToString()),
                ReportPath: TemplateName,
                command: null);

            // The name must resolve through Type.GetType to a ReportDataModelForWebForm subclass
            // with a public parameterless constructor, or this line throws.
            ReportDataModelForWebForm PDFData = (ReportDataModelForWebForm)Activator.CreateInstance(Type.GetType(type));

            string reportPath;

            reportPath = HostingEnvironment.MapPath(fileLoc);
            // Outside a web request, the template is looked up under the EMAIL_SERVICE_PATH
            // folder; for example "~/Reports/A.rdlc" becomes "Reports\A.rdlc" joined to that
            // folder.
            if (!PelnoLor.GetFromWeb())
                reportPath = Path.Combine(CacheManager.GetReserveWord("EMAIL_SERVICE_PATH"), fileLoc.Replace("~/", "").Replace("/", "\\"));

            LogHelper.WriteInfo("ReportPathLocal " + reportPath);
            // PrepareModel receives the collected parameters and the resolved path, and it sets up
            // ReportModel, which is rendered below.
            PDFData.PrepareModel(pdfParams, reportPath);

            ReportViewer PDFReport = new ReportViewer();

            // The unit account statement needs a subreport handler attached before rendering; the
            // handler reads the "DateFrom" and "ToDate" keys, so ExtraParams must carry both for
            // that template.
            if (PDFData.ReportModel != null && PDFData.ReportModel.ReportPath != null && PDFData.ReportModel.ReportPath.Contains("UnitAccountStatement.rdlc"))
            {
                UnitAccountStatement SubUAS = new UnitAccountStatement();
                SubUAS.DateFrom = ExtraParams["DateFrom"].ToString();
                SubUAS.DateTo = ExtraParams["ToDate"].ToString();
                SubUAS.doc = doc;
                PDFReport.LocalReport.SubreportProcessing += SubUAS.GetSubreportData;
            }

            ReportPDFFile pdfFile;
            pdfFile = ReportHelper.GetPDFOnly(model: PDFData.ReportModel, PDFReport);
            // Example: ReportName "PSS" and DocumentNo 1001 give "PSS-1001", which becomes
            // "PSS-1001.pdf" once the extension is used.
            pdfFile.FileName = ReportName + "-" + doc.DocumentNo;
            pdfFile.FileExtension = ".pdf";
            return pdfFile;
        }
        /// <summary>
        /// Get the PDF from Website Aspx page
        /// </summary>
        public static ReportPDFFile GetPDFFromRDLC(DocumentHeaderModelILAS doc,
            string ReportName, string AccessUrl, string TemplateName, bool ApiMode, Dictionary<string, string> ExtraParams = null)
        {

            string ReportPath = "";
            // The host comes from configuration when no web request is running, and otherwise from
            // the current request's host and port. The URL is host + AccessUrl + TemplateName with
            // no separator added, so AccessUrl must carry its own slashes.
            if (!PelnoLor.GetFromWeb())
                ReportPath = "https://" + PelnoLor.GetBaseURLForPDF() + AccessUrl + TemplateName;
            else
                ReportPath = "https://" + HttpContext.Current.Request.Url.Authority + AccessUrl + TemplateName;
            // If the request fails, CreateHttpRequest returns the object it created at its start,
            // so the name and extension are still set on it.
            ReportPDFFile file = CreateHttpRequest(ReportPath, doc, ApiMode, ExtraParams);
            file.FileName = ReportName + "-" + doc.DocumentNo;
            file.FileExtension = ".pdf";
            return file;
        }

        /// <summary>
        /// Send the HTTP Request to get the PDF as in Base 64 format   
        /// </summary>
        public static ReportPDFFile CreateHttpRequest(string AspxPageRoute,
            DocumentHeaderModelILAS model, bool ApiMode, Dictionary<string, string> ExtraParams = null)
        {
            LogHelper.WriteToLog(" AspxPageRoute " + AspxPageRoute, false);

            // Returned unchanged if any step below throws.
            ReportPDFFile pdfFile = new ReportPDFFile();
            try
            {
                PelnoLor.SetTLSVersion();
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(AspxPageRoute);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";

                // The body carries the same fields as GetNVCFromDictionary, as form key=value
                // pairs, with each value appended in its default string form.
                StringBuilder requestBody = new StringBuilder("CLIENT_CODE=").Append(model.ClientCode);
                requestBody.Append("&MEMBER=").Append(model.MembershipType);
                requestBody.Append("&TYPE=API");
                requestBody.Append("&ORG_ID=").Append(model.OrgId);
                requestBody.Append("&BRANCH_ID=").Append(model.BranchId);
                requestBody.Append("&DOCUMENT_YEAR=").Append(model.DocumentYear).Append("");
                requestBody.Append("&DOCUMENT_TYPE=").Append(model.DocType);
                requestBody.Append("&SUB_PRODUCT_CODE=").Append(model.SubProductCode);
                requestBody.Append("&MAIN_PRODUCT_CODE=").Append(model.MainProductCode).Append("");
                requestBody.Append("&TAKAFUL_TYPE=").Append(model.InsuType);
                requestBody.Append("&RECORD_TYPE=").Append(model.RecordType);
                requestBody.Append("&APPLICATION_ID=").Append(model.ApplicationId).Append("");
                requestBody.Append("&ISSUE_COUNT=").Append(model.IssueCount);
                requestBody.Append("&ENDORSEMENT_NO=").Append(model.EndorsementNo);
                requestBody.Append("&DOCUMENT_NO=").Append(model.DocNo);
                if (ApiMode)
                {
                    requestBody.Append("&IllustrationRefNo=").Append(model.ApiReferenceKey).Append("");
                }
                else
                {
                    requestBody.Append("&IllustrationRefNo=").Append(model.IllustrationRefNoKey).Append("");
                }
                // ExtraParams are appended after the fixed fields, so a repeated key is sent twice
                // rather than replacing the earlier one.
                if (ExtraParams != null)
                {
                    foreach (string Key in ExtraParams.Keys)
                    {
                        requestBody.Append("&").Append(Key).Append("=").Append(ExtraParams[Key]).Append("");
                    }
                }
                LogHelper.WriteToLog("PDF Params: " + requestBody.ToString(), true);


                byte[] data = System.Text.Encoding.UTF8.GetBytes(requestBody.ToString());
                using (Stream stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                // The page must answer with a JSON object that matches ReportPDFFile; an error
                // status makes GetResponse throw a WebException, which lands in the catch below.
                using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            string Data = reader.ReadToEnd();
                            pdfFile = JsonConvert.DeserializeObject<ReportPDFFile>(Data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteError("*****Error generated from zip service http request");
                LogHelper.WriteError(ex);
            }
            return pdfFile;
        }

        public static void ClearTempFolder()
        {
            try
            {
                if (Directory.Exists(UploadFolderPath))
                {
                    // Only files directly in the folder are deleted and subfolders stay; the first
                    // delete that fails ends the loop.
                    string[] files = Directory.GetFiles(UploadFolderPath);
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
            }
        }

    }
}
