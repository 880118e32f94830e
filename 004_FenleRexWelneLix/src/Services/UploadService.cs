/*
 * Builds absolute file-system paths for stored documents and creates any missing folders on the
 * way. Each static method starts from a base directory, which is
 * ProjectGlobalValues.GetFilingUploadPath for most methods and a CacheManager reserve word for the
 * HCM and REC ones. It then appends fixed folder names and caller-supplied keys, creates each
 * missing level and logs it, and returns that folder joined with the file name. No method writes
 * or reads the file itself. GetOriginalPath and GetUnderwritingUploadPath also probe the disk for
 * a copy stored under a lower IssueCount. GetCandidateUploadPath checks with IsWithinDirectory
 * that its result stays under its base folder.
 */
using System;
using System.IO;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services {
    /// <summary>
    /// Stateless collection of static path builders whose only shared state is the file system.
    /// Every method that builds a folder path creates that folder as a side effect, so computing a
    /// path for a lookup still leaves an empty folder behind.
    /// </summary>
    public class UploadService {

        /// <summary>
        /// Starts from a caller-built FinalPath and walks the document's IssueCount downward,
        /// rebuilding the path through GetMainUploadPath until a file exists there. This finds a
        /// file stored under an earlier issue of the same document.
        /// </summary>
        public static string GetOriginalPath(string FinalPath, string FileName, Models.ILAS.DocumentHeaderModelILAS doc) {
            doc = DocHeaderUtilityILAS.GetDocCopy(doc);
            // Bounds the search to ten passes. Each pass that misses the file lowers the count by
            // one, so at most ten earlier issue counts are tried.
            for (int i = 0; i < 10; i++) {
                if (File.Exists(FinalPath)) {
                    break;
                } else if (!File.Exists(FinalPath) && Convert.ToInt32(doc.IssueCount) > 1) {
                    doc.IssueCount = (Convert.ToInt32(doc.IssueCount) - 1).ToString() + "";
                    // Replaces the header with one reloaded by ReferenceKey, RecordType and
                    // DocType, so the next pass reads IssueCount from the reloaded object.
                    doc = DocHeaderUtilityILAS.GetDocObjHeaderOnly(doc.ReferenceKey, doc.RecordType, doc.DocType, null, false, true, false);
                    // GetMainUploadPath creates the RefNo folder for the new candidate, so probing
                    // can create folders even when no file is found.
                    FinalPath = GetMainUploadPath(doc, FileName);
                }
            }
            // Returns the last path tried whether or not a file exists there. If nothing matched,
            // this is the path built on the final pass, or the original FinalPath if no pass
            // rebuilt it.
            return FinalPath;
        }

        /// <summary>
        /// Produces base/RefNo/file, with RefNo flattened into one folder name. This is the layout
        /// that GetOriginalPath probes.
        /// </summary>
        public static string GetMainUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string FinalFileName) {

            // The file name part of the result is whatever GetFormattedFileName returns for the
            // given name, not the raw name.
            FinalFileName =ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            // Replaces forward slashes so a reference such as "P/15/3" becomes the single folder
            // "P_sl_15_sl_3" instead of three nested folders. Only "/" is replaced, and a null
            // RefNo throws before any folder is touched.
            string targetDir = Path.Combine(baseDir, doc.RefNo.Replace("/", "_sl_"));

            // Directory.CreateDirectory also creates missing parents and does nothing for a folder
            // that already exists. This Exists check therefore mainly decides whether the creation
            // line is logged.
            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Produces base/RefNo/BeneficiaryUploads/BeneficiaryCode/file. Each level is checked and
        /// created separately, so each newly made level gets its own log line.
        /// </summary>
        public static string GetBeneficiaryUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string BeneficiaryCode, string FinalFileName) {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, doc.RefNo.Replace("/", "_sl_"));

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "BeneficiaryUploads");

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            // BeneficiaryCode is joined as given. A null value makes Path.Combine throw
            // ArgumentNullException, and a rooted value makes Path.Combine drop the folders before
            // it.
            targetDir = Path.Combine(targetDir, BeneficiaryCode);
            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        
        }

        /// <summary>
        /// Same three-level layout as the beneficiary path, with NomineeUploads and the nominee
        /// code in place of the beneficiary folders.
        /// </summary>
        public static string GetNomineeUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string NomineeCode, string FinalFileName) {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, doc.RefNo.Replace("/", "_sl_"));

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "NomineeUploads");

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            // The nominee code becomes one folder name per nominee under the shared NomineeUploads
            // folder of this RefNo.
            targetDir = Path.Combine(targetDir, NomineeCode);

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);

        }

        /// <summary>
        /// Produces base/RefNo/SettlementUploads/SettNo/file. The two zakat methods below reuse
        /// this same SettNo folder as their parent.
        /// </summary>
        public static string GetSettlementsUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string SettNo, string FinalFileName) {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, doc.RefNo.Replace("/", "_sl_"));

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "SettlementUploads");

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            // The SettNo folder is shared with the zakat exempt and zakat refund subfolders, so
            // plain settlement files sit beside those subfolders.
            targetDir = Path.Combine(targetDir, SettNo);

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);

        }

        /// <summary>
        /// Adds a ZakatExemptUploads level under the settlement folder built as in
        /// GetSettlementsUploadPath, giving
        /// base/RefNo/SettlementUploads/SettNo/ZakatExemptUploads/file.
        /// </summary>
        public static string GetSettlementsZakatExemptUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string SettNo, string FinalFileName) {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, doc.RefNo.Replace("/", "_sl_"));

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "SettlementUploads");

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, SettNo);

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            // This level keeps exempt files apart from the plain settlement files one level up and
            // from the ZakatRefundUploads sibling.
            targetDir = Path.Combine(targetDir, "ZakatExemptUploads");

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Produces base/RefNo/AssigneeUploads/file with no per-item key. Every assignee file of
        /// one RefNo lands in a single folder, and equal formatted names map to the same path.
        /// </summary>
        public static string GetAssigneeUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string FinalFileName)
        {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, doc.RefNo.Replace("/", "_sl_"));

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "AssigneeUploads");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);

        }

        /// <summary>
        /// Sibling of the exempt layout:
        /// base/RefNo/SettlementUploads/SettNo/ZakatRefundUploads/file.
        /// </summary>
        public static string GetSettlementsZakatRefundUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string SettNo, string FinalFileName) {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, doc.RefNo.Replace("/", "_sl_"));

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "SettlementUploads");

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, SettNo);

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "ZakatRefundUploads");

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Produces base/RefNo/TopUpUploads/TopUpId/file, with one folder per top-up under the
        /// document's RefNo folder.
        /// </summary>
        public static string GetTopUpsUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string TopUpId, string FinalFileName) {
            FinalFileName =ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, doc.RefNo.Replace("/", "_sl_"));

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "TopUpUploads");

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            // TopUpId is joined as given, under the same null and rooted-path rules as the other
            // caller keys.
            targetDir = Path.Combine(targetDir, TopUpId);

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);

        }

        /// <summary>
        /// Produces base/RefNo/MoneyTransferUploads/MoneyTransferId/file, following the same
        /// per-item pattern as top-ups.
        /// </summary>
        public static string GetMoneyTransferUploadPath(Models.ILAS.DocumentHeaderModelILAS doc,string MoneyTransferId, string FinalFileName) {
            
            FinalFileName =ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, doc.RefNo.Replace("/", "_sl_"));

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "MoneyTransferUploads");

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, MoneyTransferId);

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);

        }

        //to upload requirement setup documents

        public static string GetRequirementSetupUploadPath( string FinalFileName)
        {

            // Uses one flat UnderwritingRequirements_Docs folder with no record key. Files for
            // every requirement share it, and equal formatted names resolve to the same path.
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "UnderwritingRequirements_Docs");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }            

            return Path.Combine(targetDir, FinalFileName);          
        }

        /// <summary>
        /// Produces base/RefNo/DuplicatePMDUploads/ProcessId/file, with one folder per process id
        /// under the document's RefNo folder.
        /// </summary>
        public static string GetDuplicatePMDUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string ProcessId, string FinalFileName) {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, doc.RefNo.Replace("/", "_sl_"));

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "DuplicatePMDUploads");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, ProcessId);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);

        }

        //to upload flexi documents used in underwriting
        public static string GetUnderwritingUploadPath(Models.ILAS.DocumentHeaderModelILAS doc,string ItemNo, string FinalFileName) {
            // Unlike the RefNo-based methods, this keys the folder on a composite of header fields
            // under UW_Uploads. It then looks for an existing copy under lower issue counts.
            FinalFileName =ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir,"UW_Uploads");

            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            // Joins thirteen values with "-" in a fixed order, with IssueCount as the ninth and
            // ItemNo as the last. Appending a null string adds nothing, so a missing field leaves
            // two adjacent dashes instead of failing.
            var RefArray = new System.Text.StringBuilder("").Append(doc.OrgId).Append("-").Append(doc.BranchId)
                .Append("-").Append(doc.MainProductCode).Append("-").Append(doc.InsuType).Append("-")
                .Append(doc.DocType).Append("-").Append(doc.DocNo).Append("-").Append(doc.RecordType).Append("-")
                .Append(doc.Year).Append("-").Append(doc.IssueCount).Append("-").Append(doc.EndorsementNo).Append("-")
                .Append(doc.ApplicationId).Append("-").Append(doc.SubProductCode).Append("-").Append(ItemNo).ToString();

            targetDir = Path.Combine(targetDir, RefArray);

            // Only the folder for the document's current IssueCount is created. The older folders
            // probed below are only checked and never created.
            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            string FinalPath = Path.Combine(targetDir, FinalFileName);
            // Keeps the current-issue path as the fallback result if no earlier copy is found.
            string NewPath = FinalPath;
            // Works on a local copy of the count string, so the loop never changes doc.IssueCount.
            string issueCount = doc.IssueCount;
            // Worked example: with IssueCount "3", the loop checks the key containing "-3-", then
            // "-2-", then "-1-". It stops at the first existing file, or idles once the count
            // reaches 1.
            for (int i = 0; i < 10; i++) {
                if (File.Exists(FinalPath)) {
                    break;
                } else if (!File.Exists(FinalPath) && Convert.ToInt32(issueCount) > 1) {
                    issueCount = (Convert.ToInt32(issueCount) - 1).ToString() + "";
                    RefArray = new System.Text.StringBuilder("").Append(doc.OrgId).Append("-").Append(doc.BranchId)
                .Append("-").Append(doc.MainProductCode).Append("-").Append(doc.InsuType).Append("-")
                .Append(doc.DocType).Append("-").Append(doc.DocNo).Append("-").Append(doc.RecordType).Append("-")
                .Append(doc.Year).Append("-").Append(issueCount).Append("-").Append(doc.EndorsementNo).Append("-")
                .Append(doc.ApplicationId).Append("-").Append(doc.SubProductCode).Append("-").Append(ItemNo).ToString();
                    
                    // Rebuilds from baseDir because targetDir still holds the previous key folder.
                    // Combining onto it would nest keys.
                    targetDir = Path.Combine(baseDir, "UW_Uploads");
                    targetDir = Path.Combine(targetDir, RefArray);
                    FinalPath = Path.Combine(targetDir, FinalFileName);
                }
            }
            // The final File.Exists also covers the path built on the last pass, which the loop
            // itself never rechecks. If nothing exists, the caller gets the current-issue path,
            // whose folder already exists.
            return File.Exists(FinalPath) ? FinalPath : NewPath;
        }
        //to upload flexi documents used in underwriting
        public static string GetUnderwritingCBCUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string FinalFileName)
        {
            // Uses the same header key as GetUnderwritingUploadPath minus ItemNo, under
            // UW_CBC_Uploads. There is no probing, so the folder always follows the document's
            // current IssueCount.
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "UW_CBC_Uploads");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            var RefArray = new System.Text.StringBuilder("").Append(doc.OrgId).Append("-").Append(doc.BranchId)
                .Append("-").Append(doc.MainProductCode).Append("-").Append(doc.InsuType).Append("-")
                .Append(doc.DocType).Append("-").Append(doc.DocNo).Append("-").Append(doc.RecordType).Append("-")
                .Append(doc.Year).Append("-").Append(doc.IssueCount).Append("-").Append(doc.EndorsementNo).Append("-")
                .Append(doc.ApplicationId).Append("-").Append(doc.SubProductCode).ToString();

            targetDir = Path.Combine(targetDir, RefArray);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            return Path.Combine(targetDir, FinalFileName);
        }


        /// <summary>
        /// Writes DocType, IssueCount and EndorsementNo on the doc object passed in before building
        /// the key. The caller's object keeps these values after the method returns.
        /// </summary>
        public static string GetUnderwritingAssigneeUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string FinalFileName)
        {
            // Fixing these three fields sends every issue and endorsement of a document to the one
            // folder whose key carries "-1-0-" in those positions.
            doc.DocType = ProjectGlobalValues.DOC_TYPE_POLICY;
            doc.IssueCount = "1";
            doc.EndorsementNo = "0";
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "UW_Assignee_Uploads");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            // Plain string concatenation turns null fields into empty text, giving the same
            // twelve-field shape as the underwriting key without an item number.
            var RefArray = doc.OrgId.ToString() + "-" + doc.BranchId.ToString() + "-" + doc.MainProductCode.ToString() + "-" + doc.InsuType
                 + "-" + doc.DocType + "-" + doc.DocNo + "-" + doc.RecordType + "-" + doc.Year + "-" + doc.IssueCount
                 + "-" + doc.EndorsementNo + "-" + doc.ApplicationId + "-" + doc.SubProductCode.ToString();
            targetDir = Path.Combine(targetDir, RefArray);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Uses the Policy_Hold_Release_Uploads root shared with GetPolicyHoldReleaseUploadPath,
        /// but keyed by the bare process id instead of a header key.
        /// </summary>
        public static string GetPolicyHoldUploadPath(string processid, string FinalFileName)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "Policy_Hold_Release_Uploads");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            // The process id is used unchanged as the folder name, so it must be a valid single
            // path segment.
            var RefArray = processid;
            targetDir = Path.Combine(targetDir, RefArray);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Builds the header-keyed folder under the shared Policy_Hold_Release_Uploads root.
        /// </summary>
        public static string GetPolicyHoldReleaseUploadPath( Models.ILAS.DocumentHeaderModelILAS doc, string FinalFileName)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "Policy_Hold_Release_Uploads");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            // Writes a literal "O" in the record-type position and "0" in the endorsement position
            // instead of reading those fields. Documents differing only in RecordType or
            // EndorsementNo therefore share a folder, while IssueCount still separates issues.
            var RefArray = doc.OrgId.ToString() + "-" + doc.BranchId.ToString() + "-" + doc.MainProductCode.ToString() + "-" + doc.InsuType + "-" + doc.DocType + "-" 
                + doc.DocNo + "-O-" + doc.Year + "-" + doc.IssueCount + "-0-" + doc.ApplicationId + "-" + doc.SubProductCode.ToString();
            targetDir = Path.Combine(targetDir, RefArray);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Produces base/Claims/ClaimDocuments/ClaimNo/file under the Claims root shared with the
        /// other claim methods.
        /// </summary>
        public static string GetClaimDocumentsUploadPath(string ClaimNo, string FinalFileName)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "Claims");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            targetDir = Path.Combine(targetDir, "ClaimDocuments");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            targetDir = Path.Combine(targetDir, ClaimNo);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Produces a claim assessment folder under base/Claims/Assessment, nested by organisation,
        /// branch, sub-product, benefit and assessment id.
        /// </summary>
        public static string GetClaimAssessmentUploadPath(FenleRex.WelneLix.Models.Claim.ClaimModel record, string FinalFileName)
        {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "Claims");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "Assessment");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            // Worked example: OrgId 1, BranchId 2, SubProductCode "X", BENEFIT_CODE 5 and
            // ASSESSMENT_ID 9 give
            // Claims/Assessment/ORG_1/Branch_2/SubProduct_X/BENEFIT_5/ASSESSMENT_9. The single
            // CreateDirectory below makes all five new levels with one log line.
            targetDir = Path.Combine(targetDir, 
                        "ORG_" + record.OrgId.ToString(),
                        "Branch_" + record.BranchId.ToString(), 
                        "SubProduct_" + record.SubProductCode, 
                        "BENEFIT_" + record.BENEFIT_CODE.ToString(), 
                        "ASSESSMENT_" + record.ASSESSMENT_ID.ToString());

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Same nesting as the assessment path under Claims/Investigator, ending in a SERIAL_
        /// folder instead of ASSESSMENT_.
        /// </summary>
        public static string GetClaimInvestigatorUploadPath(FenleRex.WelneLix.Models.Claim.ClaimModel record, string FinalFileName)
        {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "Claims");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "Investigator");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir,
                        "ORG_" + record.OrgId.ToString(),
                        "Branch_" + record.BranchId.ToString(),
                        "SubProduct_" + record.SubProductCode,
                        "BENEFIT_" + record.BENEFIT_CODE.ToString(),
                        "SERIAL_" + record.SERIAL_CODE.ToString());

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Claims/Attachments nesting without the benefit level: ORG_, Branch_, SubProduct_ and
        /// then SERIAL_.
        /// </summary>
        public static string GetClaimAttachmentUploadPath(FenleRex.WelneLix.Models.Claim.ClaimModel record, string FinalFileName)
        {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "Claims");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "Attachments");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir,
                        "ORG_" + record.OrgId.ToString(),
                        "Branch_" + record.BranchId.ToString(),
                        "SubProduct_" + record.SubProductCode,
                        "SERIAL_" + record.SERIAL_CODE.ToString());

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Claims/R_Attachments nesting with six levels: ORG_, Branch_, App_, SubProduct_, Claim_
        /// and Year_.
        /// </summary>
        public static string GetClaimRegistrationAttachmentUploadPath(FenleRex.WelneLix.Models.Claim.ClaimModel record, string FinalFileName)
        {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "Claims");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "R_Attachments");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            // String concatenation turns a null ClaimNo or CLAIM_YEAR into the bare prefix, such
            // as "Claim_". The ToString calls on the other members run before any folder is
            // created.
            targetDir = Path.Combine(targetDir,
                        "ORG_" + record.OrgId.ToString(),
                        "Branch_" + record.BranchId.ToString(),
                        "App_" + record.AppId.ToString(),
                        "SubProduct_" + record.SubProductCode,
                        "Claim_" + record.ClaimNo,
                        "Year_" + record.CLAIM_YEAR);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Produces base/ClientSetupAttachments/ClientCode/file, with one folder per client code
        /// and no organisation level.
        /// </summary>
        public static string GetClientSetupUploadPath(string ClientCode, string FinalFileName)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "ClientSetupAttachments");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, ClientCode);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Takes its base from the HCM_UPLOAD_PATH reserve word instead of the filing upload path
        /// and adds an "ORG_"-prefixed folder.
        /// </summary>
        public static string GetHCMProfileUploadPath(string OrgId, string FinalFileName)
        {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
            string targetDir = Path.Combine(baseDir, "ORG_"+OrgId);
            
            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }           
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Uses the bare OrgId as the folder name, without the ORG_ prefix that the profile path
        /// adds. Its folders sit directly under the HCM base.
        /// </summary>
        public static string GetHCMEmpoloyeePolicyUploadPath(string OrgId, string FinalFileName)
        {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
            // This folder is at the same level as the EmployeeId folders from
            // GetHCMEmpoloyeeAttachmentUploadPath, so an OrgId equal to an EmployeeId resolves to
            // the same folder.
            string targetDir = Path.Combine(baseDir, OrgId);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Puts each employee's folder directly under the HCM base, named by the raw EmployeeId.
        /// </summary>
        public static string GetHCMEmpoloyeeAttachmentUploadPath(string EmployeeId, string FinalFileName)
        {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = CacheManager.GetReserveWord("HCM_UPLOAD_PATH"); 
            string targetDir = Path.Combine(baseDir, EmployeeId);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }


        /// <summary>
        /// Uses a fixed HCM_base/OnBoarding/Uploads folder with no per-person key.
        /// </summary>
        public static string GetOnBoardingAttachmentUploadPath(string FinalFileName)
        {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
            string targetDir = Path.Combine(baseDir, "OnBoarding");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "Uploads");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Resolves a candidate file under the REC_UPLOAD_PATH base and rejects ids or names that
        /// would leave it. This is the only method that does not pass the name through
        /// GetFormattedFileName.
        /// </summary>
        public static string GetCandidateUploadPath(string candidateId, string FileName)
        {
            string baseDir = CacheManager.GetReserveWord("REC_UPLOAD_PATH");

            string candidatePath = CacheManager.GetReserveWord("REC_CANDIDATE_PATH");
            // The candidate id is combined with the REC_CANDIDATE_PATH reserve word first and then
            // with the base. If that reserve word is a rooted path, Path.Combine discards baseDir.
            string reference = System.IO.Path.Combine(candidatePath, candidateId);
            string targetDir = Path.Combine(baseDir, reference);

            // Runs before any folder is created, so a rejected id leaves nothing on disk. For
            // example, candidateId "..\..\x" normalises to a path outside base/candidatePath and
            // throws here.
            if (!IsWithinDirectory(Path.Combine(baseDir, candidatePath), targetDir))
                throw new ArgumentException("Invalid candidate id.", "candidateId");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            // Keeps only the last segment of the given name, so "docs/cv.pdf" or "..\cv.pdf" both
            // become "cv.pdf".
            string fileName = Path.GetFileName(FileName);
            string finalPath = Path.Combine(targetDir, fileName);

            // Second containment check on the final file path. An empty name makes finalPath equal
            // targetDir, which still passes and returns the folder itself.
            if (!IsWithinDirectory(targetDir, finalPath))
                throw new ArgumentException("Invalid file name.", "FileName");

            return finalPath;
        }

        /// <summary>
        /// Reports whether path, after full normalisation, equals baseDir or lies beneath it. A
        /// null or empty argument is treated as the current directory.
        /// </summary>
        internal static bool IsWithinDirectory(string baseDir, string path)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // Strips trailing separators and then adds exactly one, so "C:\rec\cand" and
            // "C:\rec\cand\" compare alike. The added separator also stops "C:\rec\candidates"
            // from counting as inside "C:\rec\cand".
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir).TrimEnd(separators) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path).TrimEnd(separators) + Path.DirectorySeparatorChar;
            // The prefix test ignores case. Because both sides end in a separator, a path equal to
            // the base returns true.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses one flat DocPrinting_Docs folder shared by all printing setups, with no record key.
        /// </summary>
        public static string GetDocPrintingSetupUploadPath(string FinalFileName)
        {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "DocPrinting_Docs");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Only builds a path under PdfAttachment_Docs and creates that folder. It neither reads
        /// nor returns file contents.
        /// </summary>
        public static string DownloadDocAttachment(string FinalFileName)
        {

            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "PdfAttachment_Docs");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Produces base/DirectorSetupAttachments/orgid/ClientCode/file. The root folder is created
        /// without a log line, unlike the level below.
        /// </summary>
        public static string GetDirectorSetupUploadPath(string ClientCode,string FinalFileName,string orgid)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "DirectorSetupAttachments");
            if (!Directory.Exists(targetDir))
                    Directory.CreateDirectory(targetDir);
            // Combines two caller keys at once. The following CreateDirectory makes both levels
            // and logs them as one line.
            targetDir = Path.Combine(targetDir,orgid,ClientCode);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
           


            return Path.Combine(targetDir, FinalFileName);

        }

        /// <summary>
        /// Produces base/EffectiveDateAttachments/orgid/TariffCode/file. Here the root is logged
        /// when created, but the two-level key folder is created without a log line.
        /// </summary>
        public static string GetEffectiveDateforTariff(string TariffCode, string FinalFileName, string orgid)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "EffectiveDateAttachments");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, orgid, TariffCode);

            if (!Directory.Exists(targetDir))
                Directory.CreateDirectory(targetDir);

            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Produces base/InternalAudit/orgId/ApplicationId/file, creating both key levels in one
        /// step.
        /// </summary>
        public static string GetPathForInternalAudit(string FinalFileName, string orgId, string ApplicationId)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "InternalAudit");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, orgId, ApplicationId);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Generic form of the org/application layout with a caller-chosen root folder name. A
        /// single Exists and CreateDirectory step creates REPO_NAME, ORG_ID and APPLICATION_ID
        /// together and logs them as one line.
        /// </summary>
        public static string GetPathWithOrgAndApplication(string REPO_NAME, string ORG_ID, string APPLICATION_ID, string FILENAME)
        {
            FILENAME = ZealMessageUtility.GetFormattedFileName(FILENAME);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, REPO_NAME);
            targetDir = Path.Combine(targetDir, ORG_ID, APPLICATION_ID);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }

            return Path.Combine(targetDir, FILENAME);
        }

        /// <summary>
        /// Produces base/BrandingAttachments/orgid/file, with one folder per organisation and no
        /// course key.
        /// </summary>
        public static string GetBrandingforCourseSetup(string FinalFileName, string orgid)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir =ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "BrandingAttachments");
            
            if (!Directory.Exists(targetDir)) {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, orgid);
            
            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Same per-organisation layout as branding, under FilesAttachments instead.
        /// </summary>
        public static string GetFilesforCourseSetup(string FinalFileName, string orgid)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "FilesAttachments");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, orgid);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Creates ModuleAttachment/ORG_orgid/Course_CourseId in one step and then a further folder
        /// named by the bare orgid beneath it. For example, orgid "7" and CourseId "3" give
        /// ModuleAttachment/ORG_7/Course_3/7/file.
        /// </summary>
        public static string GePathtModuleCourseSetup(string FinalFileName, string orgid,string  CourseId)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "ModuleAttachment","ORG_"+orgid,"Course_"+CourseId);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, orgid);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Produces base/TaxExemptionAttachments/orgid/SerialNo/file, creating both key levels
        /// together.
        /// </summary>
        public static string GetTaxExcemption(string SerialNo , string FinalFileName, string orgid)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "TaxExemptionAttachments");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, orgid, SerialNo);
           
            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }

        /// <summary>
        /// Produces base/CaseManagementAttachments/orgid/Claimno/file. This is separate from the
        /// RefNo-based case management folder built by GetCaseManagementForProposalUploadPath.
        /// </summary>
        public static string GetCaseManagement(string Claimno, string FinalFileName, string orgid)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir =ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "CaseManagementAttachments");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            // The two keys are combined in two steps here, but the single check below still
            // creates both levels at once.
            targetDir = Path.Combine(targetDir, orgid);
            targetDir = Path.Combine(targetDir, Claimno);
            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }


        /// <summary>
        /// Stores case-management files of a proposal under that document's RefNo folder, as
        /// base/RefNo/CaseManagementUploads/file, with no per-case key.
        /// </summary>
        public static string GetCaseManagementForProposalUploadPath(Models.ILAS.DocumentHeaderModelILAS doc, string FinalFileName)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, doc.RefNo.Replace("/", "_sl_"));

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, "CaseManagementUploads");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }


        /// <summary>
        /// Produces base/EmailDetailAttachments/orgid/EmailNo/file, with one folder per email
        /// number within each organisation.
        /// </summary>
        public static string GetEmailDetail(string EmailNo, string FinalFileName, string orgid)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "EmailDetailAttachments");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, orgid, EmailNo);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }
        /// <summary>
        /// Produces base/PartnerSetupAttachments/orgid/PartnerId/file, with one folder per partner
        /// within each organisation.
        /// </summary>
        public static string GetPartnerSetup(string PartnerId, string FinalFileName, string orgid)
        {
            FinalFileName = ZealMessageUtility.GetFormattedFileName(FinalFileName);

            string baseDir = ProjectGlobalValues.GetFilingUploadPath();
            string targetDir = Path.Combine(baseDir, "PartnerSetupAttachments");

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            targetDir = Path.Combine(targetDir, orgid, PartnerId);

            if (!Directory.Exists(targetDir))
            {
                LogHelper.WriteError("Directory not found, creating directory.. " + targetDir);
                Directory.CreateDirectory(targetDir);
            }
            return Path.Combine(targetDir, FinalFileName);
        }
    }
}
