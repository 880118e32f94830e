/*
 * Builds and runs the save-path cases for the underwriting, individual life, group life, treaty
 * setup and general ledger services. Each case posts rows through a named service's save, update
 * or delete and checks the reply text, then reads the table back with Count or Value to see what
 * the service's hooks wrote. The helpers above the iterator build the key column lists, where
 * clauses and vouchers that several cases share. Every case is wrapped in try/finally so the rows
 * it wrote are removed even when an assertion fails. Most cases first pick an unused key, a random
 * number or a unique text, so they don't touch rows already in the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FenleRex.Tests
{
    public partial class GenericSaveTests
    {
        /// <summary>An individual life document's key columns as the underwriting screen posts them (plan 1301 of
        /// application 13), the document number given, of 2019 (a year no numbering of this year reaches), then the other columns.</summary>
        static string[] IlPolicyDoc(string docNo, params string[] more)
        {
            // Twelve key pairs come first and the extra columns after them. For example,
            // IlPolicyDoc("000123", "CN_CODE=3") gives thirteen entries ending in
            // DOCUMENT_NO=000123, CN_CODE=3. Only DOCUMENT_NO changes between calls, so every row
            // built here shares plan 1301, year 2019 and document type P.
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "TAKAFUL_TYPE=I", "DOCUMENT_TYPE=P",
                "RECORD_TYPE=O", "DOCUMENT_YEAR=2019", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0", "APPLICATION_ID=13", "DOCUMENT_NO=" + docNo }.Concat(more).ToArray();
        }

        /// <summary>The update's where clause of a document's row: its number and one more column.</summary>
        static string IlPolicyWhere(string docNo, string more)
        {
            // Values are joined in without quotes, as the service's where text takes them. For
            // example, IlPolicyWhere("000123", "CN_CODE=3") gives "where ORG_ID=1 and
            // DOCUMENT_NO=000123 and DOCUMENT_YEAR=2019 and CN_CODE=3".
            return "where ORG_ID=1 and DOCUMENT_NO=" + docNo + " and DOCUMENT_YEAR=2019 and " + more;
        }

        /// <summary>The group life document of the seed's commission line (085): its key columns, then the other columns.</summary>
        static string[] SeedGroupDoc(params string[] more)
        {
            // Unlike IlPolicyDoc, the product column here is PRODUCT_CODE and not
            // MAIN_PRODUCT_CODE. The document number 000905 of 2019 is fixed, so the commission
            // cases that use it all act on the same existing document.
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "PRODUCT_CODE=11", "SUB_PRODUCT_CODE=1101", "TAKAFUL_TYPE=G", "DOCUMENT_TYPE=P", "RECORD_TYPE=O",
                "DOCUMENT_YEAR=2019", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0", "APPLICATION_ID=11", "DOCUMENT_NO=000905" }.Concat(more).ToArray();
        }

        /// <summary>A voucher's header saved through the voucher header's hooks (today, journal voucher); gives its number.</summary>
        static string SaveVoucher(System.Net.Http.HttpClient http, string text, string amount)
        {
            // The date is formatted dd/MM/yyyy because VOUCHER_DATE is named in datefields. The
            // fiscal year is the current calendar year, and the header's fiscal year check
            // compares it with that date.
            string date = DateTime.Today.ToString("dd/MM/yyyy"), year = DateTime.Today.Year.ToString();
            // VOUCHER_NO and VOUCHER_REF_NO are sent empty so the service assigns them. The reply
            // text quotes the reference number and not the voucher number.
            string answer = Save(http, "DBServiceChildVoucherHeader", "GL_VOUCHER_HEADER_T", new { datefields = "VOUCHER_DATE" }, "ORG_ID=1", "BRANCH_ID=1", "VOUCHER_TYPE=JV",
                "FISCAL_YEAR=" + year, "VOUCHER_NO=", "VOUCHER_REF_NO=", "VOUCHER_DATE=" + date, "VOUCHER_DESCRIPTION=" + text, "VOUCHER_AMOUNT=" + amount);
            // The new header is found only by its description, so each caller passes a text from
            // Unique to make it match exactly one row.
            var row = Db.Query("select voucher_no, voucher_ref_no from gl_voucher_header_t where org_id = 1 and voucher_description = :D",
                new Oracle.ManagedDataAccess.Client.OracleParameter("D", text)).Rows[0];
            // The reply must name the reference number just read back, which ties the reply to the
            // row that was found.
            Assert.Equal("Voucher " + row[1] + " created Successfully", answer);
            // Returns the voucher number. RemoveVoucher and the voucher detail keys need that
            // number, not the reference number.
            return row[0].ToString();
        }

        /// <summary>Deletes a voucher's header, lines and sub-ledger lines.</summary>
        static void RemoveVoucher(string no)
        {
            // Callers start their voucher number at null and set it only after SaveVoucher
            // returns, so a failed save leaves nothing to remove here.
            if (no == null) return;
            // The fiscal year is worked out again from today, the same way SaveVoucher does it, so
            // both point at the same key.
            string year = DateTime.Today.Year.ToString();
            // Sub-ledger lines go first, then the voucher lines, then the header, so that child
            // rows are deleted before the rows they belong to.
            foreach (string t in new[] { "GL_SUB_LEDGER_DETAIL_T", "GL_VOUCHER_DETAIL_T", "GL_VOUCHER_HEADER_T" })
                Remove(t, "ORG_ID", 1, "BRANCH_ID", 1, "VOUCHER_TYPE", "JV", "FISCAL_YEAR", year, "VOUCHER_NO", no);
        }

        /// <summary>A group life policy of a sub product of its own, entered through the document entry screen's save
        /// (UploadDocumentsTests.Document); gives its key columns, and "undo" gets what removes it.</summary>
        static string[] NewGroupPolicy(System.Net.Http.HttpClient http, Cleanup undo, int sub, bool creditShield)
        {
            // Document is given the sub product as text and gives back the new policy's year and
            // number. Anything it creates is added to undo, so the caller's undo.Run removes it.
            var doc = UploadDocumentsTests.Document(http, undo, sub.ToString(), creditShield);
            // The key has the same twelve columns as SeedGroupDoc. Only the sub product, year and
            // number come from the policy just made, so member rows saved with it belong to that
            // policy.
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "PRODUCT_CODE=11", "SUB_PRODUCT_CODE=" + sub, "TAKAFUL_TYPE=G", "DOCUMENT_TYPE=P", "RECORD_TYPE=O",
                "DOCUMENT_YEAR=" + doc["DOCUMENT_YEAR"], "ISSUE_COUNT=1", "ENDORSEMENT_NO=0", "APPLICATION_ID=11", "DOCUMENT_NO=" + doc["DOCUMENT_NO"] };
        }

        /// <summary>
        /// Cases are produced lazily, one per yield. The first argument of each Case is the name of
        /// the service class that its lambda posts to.
        /// </summary>
        static IEnumerable<Case> CasesUnderwritingToIndividualLife()
        {
            // Saves one condition on a fresh document, checks that the same condition is refused a
            // second time, then changes its default tag through an update.
            yield return new Case("DBServiceChildUnderwritingEntryConditions", http =>
            {
                // Gives a document number that is free in the header table. It is paired with year
                // 2019 in every row and in the cleanup.
                string doc = Db.FreeDocNo("IL_DOC_HEADER_T");
                try
                {
                    // Options are null here: no column is numbered by the service and no column is
                    // parsed as a date.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildUnderwritingEntryConditions", "IL_DOC_CONDITIONS_MAP_T", null,
                        IlPolicyDoc(doc, "CN_CODE=3", "DEFAULT_TAG=N")));
                    // Exactly one row must exist for the document and condition code 3.
                    Assert.Equal(1, Count("IL_DOC_CONDITIONS_MAP_T", "DOCUMENT_NO", doc, "CN_CODE", 3));
                    // The columns are the same as in the first save, so only the duplicate check
                    // can explain the different reply.
                    Assert.Equal("Condition already added.", Save(http, "DBServiceChildUnderwritingEntryConditions", "IL_DOC_CONDITIONS_MAP_T", null,
                        IlPolicyDoc(doc, "CN_CODE=3", "DEFAULT_TAG=N")));
                    // The where clause selects the row by document and code, and the column list
                    // carries the full key again along with the new DEFAULT_TAG.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildUnderwritingEntryConditions", "IL_DOC_CONDITIONS_MAP_T",
                        IlPolicyWhere(doc, "CN_CODE=3"), null, IlPolicyDoc(doc, "CN_CODE=3", "DEFAULT_TAG=Y")));
                    // Reading back Y shows that the update reached the one row saved above.
                    Assert.Equal("Y", Value("IL_DOC_CONDITIONS_MAP_T", "DEFAULT_TAG", "DOCUMENT_NO", doc, "CN_CODE", 3));
                }
                finally { Remove("IL_DOC_CONDITIONS_MAP_T", "DOCUMENT_NO", doc, "DOCUMENT_YEAR", "2019", "SUB_PRODUCT_CODE", 1301); }
            });

            // Follows the same pattern as the conditions case for exclusions. The table name
            // IL_DOC_EXCULUSION_MAP_T is used just as it is spelled.
            yield return new Case("DBServiceChildUnderwritingEntryExclusions", http =>
            {
                // A fresh document number, so no earlier exclusion rows can trigger the duplicate
                // message.
                string doc = Db.FreeDocNo("IL_DOC_HEADER_T");
                try
                {
                    // Saves exclusion code 4 with the notes "first".
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildUnderwritingEntryExclusions", "IL_DOC_EXCULUSION_MAP_T", null,
                        IlPolicyDoc(doc, "EX_CODE=4", "NOTES=first")));
                    // Only one row exists for code 4 before the repeat save is tried.
                    Assert.Equal(1, Count("IL_DOC_EXCULUSION_MAP_T", "DOCUMENT_NO", doc, "EX_CODE", 4));
                    // The repeat has different NOTES but the same EX_CODE, and it is still
                    // refused, so the duplicate is judged by the code and not by the notes.
                    Assert.Equal("Exclusion already added.", Save(http, "DBServiceChildUnderwritingEntryExclusions", "IL_DOC_EXCULUSION_MAP_T", null,
                        IlPolicyDoc(doc, "EX_CODE=4", "NOTES=again")));
                    // The update keeps code 4 and changes only the notes.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildUnderwritingEntryExclusions", "IL_DOC_EXCULUSION_MAP_T",
                        IlPolicyWhere(doc, "EX_CODE=4"), null, IlPolicyDoc(doc, "EX_CODE=4", "NOTES=changed")));
                    // The stored notes must now read "changed".
                    Assert.Equal("changed", Value("IL_DOC_EXCULUSION_MAP_T", "NOTES", "DOCUMENT_NO", doc, "EX_CODE", 4));
                }
                finally { Remove("IL_DOC_EXCULUSION_MAP_T", "DOCUMENT_NO", doc, "DOCUMENT_YEAR", "2019", "SUB_PRODUCT_CODE", 1301); }
            });

            // Comments have no duplicate check in this case. SERIAL_NO is supplied by the caller
            // as 1, not numbered by the service.
            yield return new Case("DBServiceChildUnderwritingEntryComments", http =>
            {
                // A fresh document number, so the comment rows can be found by document alone.
                string doc = Db.FreeDocNo("IL_DOC_HEADER_T");
                // The cleanup removes every comment row of this document in plan 1301 of 2019.
                try
                {
                    // Saves serial 1 with the text "first note".
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildUnderwritingEntryComments", "IL_DOC_UW_COMMENTS_T", null,
                        IlPolicyDoc(doc, "SERIAL_NO=1", "COMMENTS=first note")));
                    // The new row is counted by its comment text.
                    Assert.Equal(1, Count("IL_DOC_UW_COMMENTS_T", "DOCUMENT_NO", doc, "COMMENTS", "first note"));
                    // The update targets serial 1 and replaces the text.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildUnderwritingEntryComments", "IL_DOC_UW_COMMENTS_T",
                        IlPolicyWhere(doc, "SERIAL_NO=1"), null, IlPolicyDoc(doc, "SERIAL_NO=1", "COMMENTS=second note")));
                    // Serial 1 now holds the second text, so the update changed the row in place
                    // and did not add one.
                    Assert.Equal("second note", Value("IL_DOC_UW_COMMENTS_T", "COMMENTS", "DOCUMENT_NO", doc, "SERIAL_NO", 1));
                }
                finally { Remove("IL_DOC_UW_COMMENTS_T", "DOCUMENT_NO", doc, "DOCUMENT_YEAR", "2019", "SUB_PRODUCT_CODE", 1301); }
            });

            // Saves a CBC row with status 1, then updates it to status 7. That update also
            // produces a supervisor approval history row.
            yield return new Case("DBServiceChildUnderwritingEntryCBC", http =>
            {
                // The cleanup covers two tables because the update's hook writes to a second table
                // for this document.
                string doc = Db.FreeDocNo("IL_DOC_HEADER_T");
                // Both cleanups in the finally block key on the same document number, year and
                // plan.
                try
                {
                    // Status 1 with remarks "sent".
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildUnderwritingEntryCBC", "TK_ILL_DOC_CBC_T", null,
                        IlPolicyDoc(doc, "SERIAL_NO=1", "CBC_STATUS_CODE=1", "REMARKS=sent")));
                    // Exactly one row must hold status 1 before the update.
                    Assert.Equal(1, Count("TK_ILL_DOC_CBC_T", "DOCUMENT_NO", doc, "CBC_STATUS_CODE", 1));
                    // status 7, verified: the after-update hook writes the supervisor approval history
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildUnderwritingEntryCBC", "TK_ILL_DOC_CBC_T",
                        IlPolicyWhere(doc, "SERIAL_NO=1"), null, IlPolicyDoc(doc, "SERIAL_NO=1", "CBC_STATUS_CODE=7", "REMARKS=verified")));
                    // The status is read back as text, so it compares equal to "7".
                    Assert.Equal("7", Value("TK_ILL_DOC_CBC_T", "CBC_STATUS_CODE", "DOCUMENT_NO", doc, "SERIAL_NO", 1));
                    // The history row is found by the document and action A, and its remarks are
                    // fixed text from the hook, not the "verified" remarks that were sent.
                    Assert.Equal("CBC Verification Okay", Value("IL_DOC_SUPR_APPROVAL_HIST_T", "REMARKS", "DOCUMENT_NO", doc, "SUPR_ACTION_TAKEN", "A"));
                }
                finally
                {
                    // Removes the CBC rows of this document.
                    Remove("TK_ILL_DOC_CBC_T", "DOCUMENT_NO", doc, "DOCUMENT_YEAR", "2019", "SUB_PRODUCT_CODE", 1301);
                    // Also removes the history row that the update's hook added.
                    Remove("IL_DOC_SUPR_APPROVAL_HIST_T", "DOCUMENT_NO", doc, "DOCUMENT_YEAR", "2019", "SUB_PRODUCT_CODE", 1301);
                }
            });

            // Saves an attachment whose code is numbered by the service, checks that a second one
            // of the same kind is refused, then checks that the first can still be updated.
            yield return new Case("ILAS.DBServiceChildUnderwritingEntryAttachments", http =>
            {
                // A fresh document number, so the duplicate check sees no earlier attachment.
                string doc = Db.FreeDocNo("IL_DOC_HEADER_T");
                // Stays 0 if the first save fails. The cleanup does not depend on it because it
                // deletes by document.
                int code = 0;
                // The finally block removes all attachment rows of this document.
                try
                {
                    // snofield names ATTACHMENT_CODE, which is sent empty. SaveNumbered gives back
                    // the number the service stored there, and that number is then used as the
                    // row's key.
                    code = SaveNumbered(http, "Record Saved Successfully", "ILAS.DBServiceChildUnderwritingEntryAttachments", "IL_DOC_ATTACH_T", new { snofield = "ATTACHMENT_CODE" },
                        IlPolicyDoc(doc, "ATTACHMENT_CODE=", "DOCUMENT_FOR=M", "ATTACHMENT_TYPE=2", "ATTACHMENT_DESC=medical report", "FILE_PATH=Uploads/report.pdf"));
                    // the after-save hook tags the attachment as underwriting's
                    Assert.Equal("Y", Value("IL_DOC_ATTACH_T", "UW_TAG", "DOCUMENT_NO", doc, "ATTACHMENT_CODE", code));
                    // Same DOCUMENT_FOR and ATTACHMENT_TYPE with a new description and no file
                    // path is refused, so the check goes by those two columns.
                    Assert.Equal("Duplicate Document is not allowed on same type.", Save(http, "ILAS.DBServiceChildUnderwritingEntryAttachments", "IL_DOC_ATTACH_T",
                        new { snofield = "ATTACHMENT_CODE" }, IlPolicyDoc(doc, "ATTACHMENT_CODE=", "DOCUMENT_FOR=M", "ATTACHMENT_TYPE=2", "ATTACHMENT_DESC=again")));
                    // Counting over the whole document proves that the refused save stored
                    // nothing.
                    Assert.Equal(1, Count("IL_DOC_ATTACH_T", "DOCUMENT_NO", doc, "DOCUMENT_YEAR", "2019"));
                    // the before-update hook's check leaves out the attachment itself, so its own update goes through
                    Assert.Equal("Record Updated Successfully", Update(http, "ILAS.DBServiceChildUnderwritingEntryAttachments", "IL_DOC_ATTACH_T",
                        IlPolicyWhere(doc, "ATTACHMENT_CODE=" + code), null, IlPolicyDoc(doc, "ATTACHMENT_CODE=" + code, "DOCUMENT_FOR=M",
                        "ATTACHMENT_TYPE=2", "ATTACHMENT_DESC=renamed")));
                    // The update found the row by its numbered code and renamed it.
                    Assert.Equal("renamed", Value("IL_DOC_ATTACH_T", "ATTACHMENT_DESC", "DOCUMENT_NO", doc, "ATTACHMENT_CODE", code));
                }
                finally { Remove("IL_DOC_ATTACH_T", "DOCUMENT_NO", doc, "DOCUMENT_YEAR", "2019", "SUB_PRODUCT_CODE", 1301); }
            });

            // Saves a NAV adjustment header with a numbered process id and checks the date rule.
            // Updates then carry a fund split in custom_field3 that becomes detail rows.
            yield return new Case("DBServiceChildUnitNAVAdjustmentEntryIL", http =>
            {
                // Stays 0 if the header save fails. The cleanup then deletes by process id 0.
                int id = 0;
                // The finally block removes detail rows before the header.
                try
                {
                    // Two date fields are parsed as dd/MM/yyyy. The request date 10/02/2026 is on
                    // or before the process date 12/02/2026, so the save passes.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildUnitNAVAdjustmentEntryIL", "IL_NIV_ADJUSTMENT_HD_T", new { snofield = "PROCESS_ID", datefields = "REQUEST_DATE,PROCESS_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "PROCESS_ID=", "REQUEST_DATE=10/02/2026", "PROCESS_DATE=12/02/2026", "ADJUSTMENT_TYPE=U", "PROCESS_COMMENTS=units");
                    // The numbered process id must hold adjustment type U.
                    Assert.Equal(1, Count("IL_NIV_ADJUSTMENT_HD_T", "PROCESS_ID", id, "ADJUSTMENT_TYPE", "U"));
                    // The request date 13/02 falls after the process date 12/02, so the save is
                    // refused with the date rule's message.
                    Assert.Equal("Request Date must be Less than or equal to Process Date", Save(http, "DBServiceChildUnitNAVAdjustmentEntryIL", "IL_NIV_ADJUSTMENT_HD_T",
                        new { snofield = "PROCESS_ID", datefields = "REQUEST_DATE,PROCESS_DATE" }, "ORG_ID=1", "BRANCH_ID=1", "PROCESS_ID=", "REQUEST_DATE=13/02/2026", "PROCESS_DATE=12/02/2026", "ADJUSTMENT_TYPE=U"));
                    // the update's fund split (custom_field3) goes into the detail as regular contribution units
                    string funds = "[{\"ORG_ID\":1,\"BRANCH_ID\":1,\"PROCESS_ID\":" + id + ",\"FUND_CODE\":1,\"FUND_UNITS\":6,\"FUND_NIV\":600},"
                        + "{\"ORG_ID\":1,\"BRANCH_ID\":1,\"PROCESS_ID\":" + id + ",\"FUND_CODE\":2,\"FUND_UNITS\":4,\"FUND_NIV\":400}]";
                    // The lambda fixes the header's key and dates. Only the split JSON and the
                    // regular units change between calls, and each call returns the reply text.
                    Func<string, string, string> update = (split, units) => Update(http, "DBServiceChildUnitNAVAdjustmentEntryIL", "IL_NIV_ADJUSTMENT_HD_T", "where ORG_ID=1 and BRANCH_ID=1 and PROCESS_ID=" + id,
                        new { datefields = "REQUEST_DATE,PROCESS_DATE", custom_field3 = split }, "ORG_ID=1", "BRANCH_ID=1", "PROCESS_ID=" + id, "REQUEST_DATE=10/02/2026", "PROCESS_DATE=12/02/2026",
                        "ADJUSTMENT_TYPE=U", "NIV_ADJUSTMENT_UNITS_REGULAR=" + units);
                    // Fund units 6 + 4 = 10 match NIV_ADJUSTMENT_UNITS_REGULAR of 10.
                    Assert.Equal("Record Updated Successfully", update(funds, "10"));
                    // Fund 1 reads 6 units under allocation type 1.
                    Assert.Equal("6", Value("IL_NIV_ADJUSTMENT_DTL_T", "NIV_UNITS", "PROCESS_ID", id, "FUND_CODE", 1, "ALLOCATION_TYPE", 1));
                    // Fund 2 reads 4 units under allocation type 1.
                    Assert.Equal("4", Value("IL_NIV_ADJUSTMENT_DTL_T", "NIV_UNITS", "PROCESS_ID", id, "FUND_CODE", 2, "ALLOCATION_TYPE", 1));
                    // Fractional units: 0.1 + 0.2 = 0.3 units, worth 10 + 20 NIV.
                    string fractional = "[{\"ORG_ID\":1,\"BRANCH_ID\":1,\"PROCESS_ID\":" + id + ",\"FUND_CODE\":1,\"FUND_UNITS\":0.1,\"FUND_NIV\":10},"
                        + "{\"ORG_ID\":1,\"BRANCH_ID\":1,\"PROCESS_ID\":" + id + ",\"FUND_CODE\":2,\"FUND_UNITS\":0.2,\"FUND_NIV\":20}]";
                    // Sent as regular units of 0.3, the total of the two fractional fund units.
                    Assert.Equal("Record Updated Successfully", update(fractional, "0.3"));
                    // After the second update, fund 2 reads 0.2 and not 4, and the fraction is
                    // kept as given.
                    Assert.Equal("0.2", Value("IL_NIV_ADJUSTMENT_DTL_T", "NIV_UNITS", "PROCESS_ID", id, "FUND_CODE", 2, "ALLOCATION_TYPE", 1));
                }
                finally
                {
                    // Deletes the detail rows first, because they hang on the header's process id.
                    Remove("IL_NIV_ADJUSTMENT_DTL_T", "ORG_ID", 1, "PROCESS_ID", id);
                    // Then deletes the header itself.
                    Remove("IL_NIV_ADJUSTMENT_HD_T", "ORG_ID", 1, "PROCESS_ID", id);
                }
            });

            // Maps the admin user to a free partner id and checks that the same mapping is refused
            // a second time.
            yield return new Case("DBServiceChildUserPartnerSetup", http =>
            {
                // FreeKey gives a PARTNER_ID that no row of the table uses yet.
                int partner = FreeKey("USER_PARTNER_MAPPING_T", "PARTNER_ID");
                // The cleanup removes every mapping of this partner in organisation 1.
                try
                {
                    // Saves the user admin with the free partner id.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildUserPartnerSetup", "USER_PARTNER_MAPPING_T", null, "ORG_ID=1", "USER_ID=admin", "PARTNER_ID=" + partner));
                    // One row exists for this pair.
                    Assert.Equal(1, Count("USER_PARTNER_MAPPING_T", "PARTNER_ID", partner, "USER_ID", "admin"));
                    // The identical save is refused.
                    Assert.Equal("Partner already exist", Save(http, "DBServiceChildUserPartnerSetup", "USER_PARTNER_MAPPING_T", null, "ORG_ID=1", "USER_ID=admin", "PARTNER_ID=" + partner));
                    // The count is still one after the refusal, so the refused save added nothing.
                    Assert.Equal(1, Count("USER_PARTNER_MAPPING_T", "PARTNER_ID", partner, "USER_ID", "admin"));
                }
                finally { Remove("USER_PARTNER_MAPPING_T", "ORG_ID", 1, "PARTNER_ID", partner); }
            });

            // Saves two volume discount slabs for an unused treaty code, checks how their lower
            // bounds are filled in, refuses a slab that would fit under the top one, and updates
            // the second slab.
            yield return new Case("DBServiceChildVolumeDiscount", http =>
            {
                // A treaty code that is free in the treaty setup table, so no other discount slab
                // of this code is already in place.
                string treaty = FreeKey("GLAS_TREATY_DTL_SETUP_T", "TREATY_CODE").ToString();
                // The finally block removes every slab of this treaty.
                try
                {
                    // The first slab runs up to 100 lives. DISCOUNT_CODE is sent empty and
                    // numbered by the service.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildVolumeDiscount", "GLAS_TREATY_VOL_DISC_T", new { snofield = "DISCOUNT_CODE" },
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "DISCOUNT_CODE=", "NO_OF_LIVES_TO=100", "DISCOUNT_NEW=5", "ACTIVE=Y");
                    // The second slab runs up to 200 lives.
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildVolumeDiscount", "GLAS_TREATY_VOL_DISC_T", new { snofield = "DISCOUNT_CODE" },
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "DISCOUNT_CODE=", "NO_OF_LIVES_TO=200", "DISCOUNT_NEW=8", "ACTIVE=Y");
                    // the after-save hook starts each slab one above the slab below
                    Assert.Equal("1", Value("GLAS_TREATY_VOL_DISC_T", "NO_OF_LIVES_FROM", "TREATY_CODE", treaty, "DISCOUNT_CODE", first.ToString()));
                    // The second slab starts at 100 + 1 = 101, one above the first slab's upper
                    // bound.
                    Assert.Equal("101", Value("GLAS_TREATY_VOL_DISC_T", "NO_OF_LIVES_FROM", "TREATY_CODE", treaty, "DISCOUNT_CODE", second.ToString()));
                    // 150 lies below the existing top bound of 200, so the slab is refused.
                    Assert.Equal("Bigger slab already exists", Save(http, "DBServiceChildVolumeDiscount", "GLAS_TREATY_VOL_DISC_T", new { snofield = "DISCOUNT_CODE" },
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "DISCOUNT_CODE=", "NO_OF_LIVES_TO=150", "DISCOUNT_NEW=6", "ACTIVE=Y"));
                    // Moves the second slab's upper bound from 200 to 250 and its discount to 9.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildVolumeDiscount", "GLAS_TREATY_VOL_DISC_T", "where ORG_ID=1 and TREATY_CODE=" + treaty + " and DISCOUNT_CODE=" + second, null,
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "DISCOUNT_CODE=" + second, "NO_OF_LIVES_TO=250", "DISCOUNT_NEW=9", "ACTIVE=Y"));
                    // The new upper bound 250 is stored.
                    Assert.Equal("250", Value("GLAS_TREATY_VOL_DISC_T", "NO_OF_LIVES_TO", "TREATY_CODE", treaty, "DISCOUNT_CODE", second.ToString()));
                }
                finally { Remove("GLAS_TREATY_VOL_DISC_T", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });

            // Age bands of a treaty's medical requirement follow the same slab pattern, keyed by
            // DTL_CODE.
            yield return new Case("DBServiceMedicalRequirementAgeChild", http =>
            {
                // An unused treaty code, so the bands start from none.
                string treaty = FreeKey("GLAS_TREATY_DTL_SETUP_T", "TREATY_CODE").ToString();
                // Only DTL_CODE is numbered. The rows have no date fields.
                object options = new { snofield = "DTL_CODE" };
                // Each row differs only in AGE_TO, and DTL_CODE is left empty for the service to
                // number.
                Func<string, string[]> row = ageTo => new[] { "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "HD_CODE=1", "UW_CODE=2", "DTL_CODE=", "AGE_TO=" + ageTo, "ACTIVE=Y" };
                // The finally block removes every band of this treaty.
                try
                {
                    // The first band runs up to age 40.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceMedicalRequirementAgeChild", "GLAS_TREATY_REQ_DTL_MAP_T", options, row("40"));
                    // The second band runs up to age 60.
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceMedicalRequirementAgeChild", "GLAS_TREATY_REQ_DTL_MAP_T", options, row("60"));
                    // the after-save hook starts each age band one above the band below
                    Assert.Equal("1", Value("GLAS_TREATY_REQ_DTL_MAP_T", "AGE_FROM", "TREATY_CODE", treaty, "DTL_CODE", first.ToString()));
                    // The second band starts at 40 + 1 = 41.
                    Assert.Equal("41", Value("GLAS_TREATY_REQ_DTL_MAP_T", "AGE_FROM", "TREATY_CODE", treaty, "DTL_CODE", second.ToString()));
                    // A band that again ends at 60 is refused. The message's trailing space is
                    // part of the expected text.
                    Assert.Equal("This Combination already exists ", Save(http, "DBServiceMedicalRequirementAgeChild", "GLAS_TREATY_REQ_DTL_MAP_T", options, row("60")));
                    // The second band's upper age moves from 60 to 65.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceMedicalRequirementAgeChild", "GLAS_TREATY_REQ_DTL_MAP_T", "where ORG_ID=1 and TREATY_CODE=" + treaty + " and DTL_CODE=" + second, null,
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "HD_CODE=1", "UW_CODE=2", "DTL_CODE=" + second, "AGE_TO=65", "ACTIVE=Y"));
                    // AGE_TO now reads 65.
                    Assert.Equal("65", Value("GLAS_TREATY_REQ_DTL_MAP_T", "AGE_TO", "TREATY_CODE", treaty, "DTL_CODE", second.ToString()));
                }
                finally { Remove("GLAS_TREATY_REQ_DTL_MAP_T", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });

            // Sum insured bands of a treaty's medical requirement, numbered by HD_CODE.
            yield return new Case("DBServiceMedicalRequirementSIChild", http =>
            {
                // An unused treaty code, so no earlier bands affect the lower bounds.
                string treaty = FreeKey("GLAS_TREATY_DTL_SETUP_T", "TREATY_CODE").ToString();
                // HD_CODE is numbered by the service.
                object options = new { snofield = "HD_CODE" };
                // Rows differ only in SUM_INSURED_TO, all with underwriting basis S.
                Func<string, string[]> row = to => new[] { "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "HD_CODE=", "UNDWT_BASIS=S", "SUM_INSURED_TO=" + to, "ACTIVE=Y" };
                // The finally block removes every band of this treaty.
                try
                {
                    // The first band runs up to 1,000,000.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceMedicalRequirementSIChild", "GLAS_TREATY_REQ_MAP_T", options, row("1000000"));
                    // The second band runs up to 2,000,000.
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceMedicalRequirementSIChild", "GLAS_TREATY_REQ_MAP_T", options, row("2000000"));
                    // the after-save hook starts each sum insured band one above the band below
                    Assert.Equal("1", Value("GLAS_TREATY_REQ_MAP_T", "SUM_INSURED_FROM", "TREATY_CODE", treaty, "HD_CODE", first.ToString()));
                    // The second band starts at 1,000,000 + 1 = 1,000,001.
                    Assert.Equal("1000001", Value("GLAS_TREATY_REQ_MAP_T", "SUM_INSURED_FROM", "TREATY_CODE", treaty, "HD_CODE", second.ToString()));
                    // 1,500,000 lies below the top bound of 2,000,000, so it is refused with the
                    // same message as the volume discount.
                    Assert.Equal("Bigger slab already exists", Save(http, "DBServiceMedicalRequirementSIChild", "GLAS_TREATY_REQ_MAP_T", options, row("1500000")));
                    // The second band's bound moves to 2,500,000.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceMedicalRequirementSIChild", "GLAS_TREATY_REQ_MAP_T", "where ORG_ID=1 and TREATY_CODE=" + treaty + " and HD_CODE=" + second, null,
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "HD_CODE=" + second, "UNDWT_BASIS=S", "SUM_INSURED_TO=2500000", "ACTIVE=Y"));
                    // The stored bound reads 2500000.
                    Assert.Equal("2500000", Value("GLAS_TREATY_REQ_MAP_T", "SUM_INSURED_TO", "TREATY_CODE", treaty, "HD_CODE", second.ToString()));
                }
                finally { Remove("GLAS_TREATY_REQ_MAP_T", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });

            // Two reinsurers' pool shares on one treaty, checking the rule that shares may not
            // total more than 100.
            yield return new Case("DBServiceReinsurancePoolChild", http =>
            {
                // An unused treaty code, so the only shares counted are the ones saved here.
                string treaty = FreeKey("GLAS_TREATY_DTL_SETUP_T", "TREATY_CODE").ToString();
                // The finally block removes every pool row of this treaty.
                try
                {
                    // Pool 1 takes 60 percent.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceReinsurancePoolChild", "GLAS_TREATY_INSU_POOL_MAP_T", null,
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "POOL_CODE=1", "REINSURER_CODE=1", "POOL_SHARE=60"));
                    // Adding 50 to the 60 already held gives 110, which is over 100, so pool 2 is
                    // refused.
                    Assert.Equal("Total Share Cannot be greater than 100 percent", Save(http, "DBServiceReinsurancePoolChild", "GLAS_TREATY_INSU_POOL_MAP_T", null,
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "POOL_CODE=2", "REINSURER_CODE=2", "POOL_SHARE=50"));
                    // With pool 2 refused, pool 1 is the only row, and its share goes from 60 to
                    // 90.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceReinsurancePoolChild", "GLAS_TREATY_INSU_POOL_MAP_T", "where ORG_ID=1 and TREATY_CODE=" + treaty + " and POOL_CODE=1", null,
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "POOL_CODE=1", "REINSURER_CODE=1", "POOL_SHARE=90"));
                    // Pool 1 now holds 90.
                    Assert.Equal("90", Value("GLAS_TREATY_INSU_POOL_MAP_T", "POOL_SHARE", "TREATY_CODE", treaty, "POOL_CODE", "1"));
                    // Only one pool row exists, so the refused save stored nothing.
                    Assert.Equal(1, Count("GLAS_TREATY_INSU_POOL_MAP_T", "TREATY_CODE", treaty));
                }
                finally { Remove("GLAS_TREATY_INSU_POOL_MAP_T", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });

            // Sum insured rate slabs per benefit. The service name is used just as it is spelled.
            yield return new Case("DBServiceTreatySumInusredAsgeWiseChild", http =>
            {
                // An unused treaty code, so the first slab is the first for this treaty.
                string treaty = FreeKey("GLAS_TREATY_DTL_SETUP_T", "TREATY_CODE").ToString();
                // RATE_CODE is numbered by the service.
                object options = new { snofield = "RATE_CODE" };
                // Rows differ only in SUM_INSURED_TO, all with rate 2.5 on benefit 1.
                Func<string, string[]> row = to => new[] { "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "BENEFIT_CODE=1", "RATE_CODE=", "SUM_INSURED_TO=" + to, "RATE=2.5", "ACTIVE=Y" };
                // The finally block removes every rate slab of this treaty.
                try
                {
                    // The first slab runs up to 500,000.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceTreatySumInusredAsgeWiseChild", "GLAS_TREATY_BENEFIT_RATES_T", options, row("500000"));
                    // The second slab runs up to 900,000.
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceTreatySumInusredAsgeWiseChild", "GLAS_TREATY_BENEFIT_RATES_T", options, row("900000"));
                    // the after-save hook: the first slab from 0, the next one above the slab below
                    Assert.Equal("0", Value("GLAS_TREATY_BENEFIT_RATES_T", "SUM_INSURED_FROM", "TREATY_CODE", treaty, "RATE_CODE", first));
                    // The second slab starts at 500,000 + 1 = 500,001.
                    Assert.Equal("500001", Value("GLAS_TREATY_BENEFIT_RATES_T", "SUM_INSURED_FROM", "TREATY_CODE", treaty, "RATE_CODE", second));
                    // A second slab ending at 900,000 is refused as a repeat.
                    Assert.Equal("This Combination already exists ", Save(http, "DBServiceTreatySumInusredAsgeWiseChild", "GLAS_TREATY_BENEFIT_RATES_T", options, row("900000")));
                    // The second slab's bound becomes 950,000 and its rate becomes 3.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceTreatySumInusredAsgeWiseChild", "GLAS_TREATY_BENEFIT_RATES_T", "where ORG_ID=1 and TREATY_CODE=" + treaty + " and RATE_CODE=" + second, null,
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "BENEFIT_CODE=1", "RATE_CODE=" + second, "SUM_INSURED_TO=950000", "RATE=3", "ACTIVE=Y"));
                    // SUM_INSURED_TO now reads 950000.
                    Assert.Equal("950000", Value("GLAS_TREATY_BENEFIT_RATES_T", "SUM_INSURED_TO", "TREATY_CODE", treaty, "RATE_CODE", second));
                }
                finally { Remove("GLAS_TREATY_BENEFIT_RATES_T", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });

            // Saves treaty detail rows with effective start dates. It checks that a new start
            // closes the previous row, that a change of underwriting basis clears the treaty's
            // requirement bands, and that an earlier start is refused.
            yield return new Case("DBServiceTreatyChild", http =>
            {
                // Kept as an int here. Some table lookups below are given treaty.ToString()
                // instead.
                int treaty = FreeKey("GLAS_TREATY_DTL_SETUP_T", "TREATY_CODE");
                // Only the start date is parsed as a date. The end date is not sent by the test at
                // all.
                object options = new { datefields = "EFFECTIVE_START_DATE" };
                // Rows differ only in start date and underwriting basis, and all are mapping type
                // A of application 13.
                Func<string, string, string[]> row = (start, basis) => new[] { "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "APPLICATION_ID=13",
                    "DESCRIPTION=Quota share", "EFFECTIVE_START_DATE=" + start, "UNDWT_BASIS=" + basis, "MAPPING_TYPE=A" };
                // The finally block clears the requirement bands as well as the treaty rows, since
                // a failure before the basis change leaves a band behind.
                try
                {
                    // The first detail row starts 01/01/2026 with basis S, the same basis as the
                    // requirement band saved next.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceTreatyChild", "GLAS_TREATY_DTL_SETUP_T", options, row("01/01/2026", "S")));
                    // the treaty's medical requirement band, as its own screen saves it
                    SaveNumbered(http, "Record Saved Successfully", "DBServiceMedicalRequirementSIChild", "GLAS_TREATY_REQ_MAP_T", new { snofield = "HD_CODE" },
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "HD_CODE=", "UNDWT_BASIS=S", "SUM_INSURED_TO=1000000", "ACTIVE=Y");
                    // another underwriting basis: the before-update hook deletes the treaty's requirement bands
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceTreatyChild", "GLAS_TREATY_DTL_SETUP_T", "where ORG_ID=1 and TREATY_CODE=" + treaty, options,
                        row("01/01/2026", "A")));
                    // No band is left for this treaty after the update from basis S to A.
                    Assert.Equal(0, Count("GLAS_TREATY_REQ_MAP_T", "TREATY_CODE", treaty.ToString()));
                    // a later start: the before-save hook ends the previous row the day before
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceTreatyChild", "GLAS_TREATY_DTL_SETUP_T", options, row("01/07/2026", "A")));
                    // Value accepts SQL expressions as both the column and the filter. Here the
                    // row that started on 1 January 2026 is found and its end date read, which is
                    // 01/07/2026 minus one day = 30/06/2026.
                    Assert.Equal("30/06/2026", Value("GLAS_TREATY_DTL_SETUP_T", "to_char(EFFECTIVE_END_DATE, 'dd/mm/yyyy')", "TREATY_CODE", treaty, "trunc(EFFECTIVE_START_DATE)", new DateTime(2026, 1, 1)));
                    // 01/12/2025 falls before the latest start of 01/07/2026, so it is refused.
                    Assert.Equal("Start Date Should be Greater than last entered start date", Save(http, "DBServiceTreatyChild", "GLAS_TREATY_DTL_SETUP_T", options, row("01/12/2025", "A")));
                }
                finally
                {
                    // Removes any requirement band still left for this treaty.
                    Remove("GLAS_TREATY_REQ_MAP_T", "ORG_ID", 1, "TREATY_CODE", treaty.ToString());
                    // Removes both treaty detail rows.
                    Remove("GLAS_TREATY_DTL_SETUP_T", "ORG_ID", 1, "TREATY_CODE", treaty);
                }
            });

            // Saves two fiscal years and checks that only one of them may carry the default tag Y.
            yield return new Case("GLAS.DBServiceChildFiscalYearSetup", http =>
            {
                // Next(0, 90) gives 0 to 89, so the first year is in 2900 to 2989 and the second
                // in 2901 to 2990.
                int year = 2900 + new Random().Next(0, 90);
                // The second year always directly follows the first.
                string first = year.ToString(), second = (year + 1).ToString();
                // Both date columns are parsed as dd/MM/yyyy.
                object options = new { datefields = "DATE_FROM,DATE_TO" };
                // The finally block removes both years whichever step failed.
                try
                {
                    // The first year is saved as the default.
                    Assert.Equal("Record Saved Successfully", Save(http, "GLAS.DBServiceChildFiscalYearSetup", "GL_FISCAL_YEAR_SETUP_T", options,
                        "ORG_ID=1", "FISCAL_YEAR=" + first, "DATE_FROM=01/01/" + first, "DATE_TO=31/12/" + first, "DEFAULT_TAG=Y", "YEAR_END_FLAG=N"));
                    // One row of the first year carries DEFAULT_TAG Y.
                    Assert.Equal(1, Count("GL_FISCAL_YEAR_SETUP_T", "ORG_ID", 1, "FISCAL_YEAR", first, "DEFAULT_TAG", "Y"));
                    // A second default year is refused while the first one is still tagged.
                    Assert.Equal("Only One Fiscal Year Default Tag Yes Allow", Save(http, "GLAS.DBServiceChildFiscalYearSetup", "GL_FISCAL_YEAR_SETUP_T", options,
                        "ORG_ID=1", "FISCAL_YEAR=" + second, "DATE_FROM=01/01/" + second, "DATE_TO=31/12/" + second, "DEFAULT_TAG=Y", "YEAR_END_FLAG=N"));
                    // The refused year was not stored.
                    Assert.Equal(0, Count("GL_FISCAL_YEAR_SETUP_T", "ORG_ID", 1, "FISCAL_YEAR", second));
                    // a year that is not the default is saved and edited while the first one is the default
                    Assert.Equal("Record Saved Successfully", Save(http, "GLAS.DBServiceChildFiscalYearSetup", "GL_FISCAL_YEAR_SETUP_T", options,
                        "ORG_ID=1", "FISCAL_YEAR=" + second, "DATE_FROM=01/01/" + second, "DATE_TO=31/12/" + second, "DEFAULT_TAG=N", "YEAR_END_FLAG=N"));
                    // Setting the year-end flag on the year that is not the default is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "GLAS.DBServiceChildFiscalYearSetup", "GL_FISCAL_YEAR_SETUP_T", "where ORG_ID=1 and FISCAL_YEAR=" + second, options,
                        "ORG_ID=1", "FISCAL_YEAR=" + second, "DATE_FROM=01/01/" + second, "DATE_TO=31/12/" + second, "DEFAULT_TAG=N", "YEAR_END_FLAG=Y"));
                    // The flag is stored as Y.
                    Assert.Equal("Y", Value("GL_FISCAL_YEAR_SETUP_T", "YEAR_END_FLAG", "ORG_ID", 1, "FISCAL_YEAR", second));
                    // The first year's default tag is then cleared through an update.
                    Assert.Equal("Record Updated Successfully", Update(http, "GLAS.DBServiceChildFiscalYearSetup", "GL_FISCAL_YEAR_SETUP_T", "where ORG_ID=1 and FISCAL_YEAR=" + first, options,
                        "ORG_ID=1", "FISCAL_YEAR=" + first, "DATE_FROM=01/01/" + first, "DATE_TO=31/12/" + first, "DEFAULT_TAG=N", "YEAR_END_FLAG=N"));
                    // DEFAULT_TAG of the first year now reads N.
                    Assert.Equal("N", Value("GL_FISCAL_YEAR_SETUP_T", "DEFAULT_TAG", "ORG_ID", 1, "FISCAL_YEAR", first));
                }
                finally
                {
                    // Removes the first year.
                    Remove("GL_FISCAL_YEAR_SETUP_T", "ORG_ID", 1, "FISCAL_YEAR", first);
                    // Removes the second year.
                    Remove("GL_FISCAL_YEAR_SETUP_T", "ORG_ID", 1, "FISCAL_YEAR", second);
                }
            });

            // Saves an assignee with a numbered code and checks the row's creator column.
            yield return new Case("GLAS.DBServiceChildAssigneeSetup", http =>
            {
                // Unique gives a name no other row holds, so the count below can match on it.
                string name = Unique("Assignee");
                // Stays 0 if the save fails, and the cleanup then targets code 0.
                int code = 0;
                try
                {
                    // ASSIGNEE_CODE is sent empty and numbered by the service. The code that comes
                    // back is used as the key below.
                    code = SaveNumbered(http, "Record Saved Successfully", "GLAS.DBServiceChildAssigneeSetup", "IL_ASSIGNEE_SETUP_T", new { snofield = "ASSIGNEE_CODE" },
                        "ORG_ID=1", "ASSIGNEE_CODE=", "ASSIGNEE_NAME=" + name, "ASSIGNEE_TYPE=B", "PHONE=0211234567", "NTN_NO=1234567-8", "ACTIVE=Y");
                    // Matches on both the numbered code and the unique name.
                    Assert.Equal(1, Count("IL_ASSIGNEE_SETUP_T", "ASSIGNEE_CODE", code, "ASSIGNEE_NAME", name));
                    // CREATED_BY is not among the posted columns, yet it reads admin after the
                    // save.
                    Assert.Equal("admin", Value("IL_ASSIGNEE_SETUP_T", "CREATED_BY", "ASSIGNEE_CODE", code));
                }
                finally { Remove("IL_ASSIGNEE_SETUP_T", "ORG_ID", 1, "ASSIGNEE_CODE", code); }
            });

            // Saves a commission header for a channel and model, refuses a second header with the
            // same effective date, then updates the header's term-wise tag.
            yield return new Case("ILAS.DBServiceChildProductSetupCommissionWiseRatesChannelModel", http =>
            {
                // A channel id not yet used in this table, so the duplicate check sees only the
                // header saved here.
                int channel = FreeKey("IL_SUB_PROD_COMM_SETUPHD_T", "CHANNEL_ID");
                // HEADER_ID is numbered by the service, and the effective date is parsed as a
                // date.
                object options = new { snofield = "HEADER_ID", datefields = "EFFECTIVE_START_DATE" };
                // Stays 0 if the save fails. The cleanup deletes by channel, so it does not depend
                // on this value.
                int id = 0;
                // The finally block removes every header of this channel.
                try
                {
                    // The first header for this channel and model starts on 01/01/2026.
                    id = SaveNumbered(http, "Record Saved Successfully", "ILAS.DBServiceChildProductSetupCommissionWiseRatesChannelModel", "IL_SUB_PROD_COMM_SETUPHD_T", options,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "CHANNEL_ID=" + channel, "MODEL_ID=1", "HEADER_ID=", "EFFECTIVE_START_DATE=01/01/2026", "TERM_WISE_TAG=N");
                    // The numbered header belongs to the chosen channel.
                    Assert.Equal(1, Count("IL_SUB_PROD_COMM_SETUPHD_T", "HEADER_ID", id, "CHANNEL_ID", channel));
                    // The same channel, model and date are refused, and the message quotes the
                    // date back.
                    Assert.Equal("Record with Effective Date 01/01/2026 already Exists, Please Enter Different Effective Date", Save(http, "ILAS.DBServiceChildProductSetupCommissionWiseRatesChannelModel",
                        "IL_SUB_PROD_COMM_SETUPHD_T", options, "ORG_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "CHANNEL_ID=" + channel, "MODEL_ID=1", "HEADER_ID=", "EFFECTIVE_START_DATE=01/01/2026", "TERM_WISE_TAG=N"));
                    // The header id is sent in the columns, so the options carry only the date
                    // field and no snofield.
                    Assert.Equal("Record Updated Successfully", Update(http, "ILAS.DBServiceChildProductSetupCommissionWiseRatesChannelModel", "IL_SUB_PROD_COMM_SETUPHD_T", "where ORG_ID=1 and HEADER_ID=" + id,
                        new { datefields = "EFFECTIVE_START_DATE" }, "ORG_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "CHANNEL_ID=" + channel, "MODEL_ID=1", "HEADER_ID=" + id,
                        "EFFECTIVE_START_DATE=01/01/2026", "TERM_WISE_TAG=Y"));
                    // TERM_WISE_TAG now reads Y.
                    Assert.Equal("Y", Value("IL_SUB_PROD_COMM_SETUPHD_T", "TERM_WISE_TAG", "HEADER_ID", id));
                }
                finally { Remove("IL_SUB_PROD_COMM_SETUPHD_T", "ORG_ID", 1, "CHANNEL_ID", channel); }
            });

            // Saves a suitability score band with an empty lower bound and checks that the lower
            // bound is filled in above the highest band already stored.
            yield return new Case("ILAS.DBServiceChildSuitabilityScoreSetup", http =>
            {
                // A unique label, used to find and remove this band.
                string label = Unique("Suitable");
                // The finally block removes the band by its label.
                try
                {
                    // nvl gives 0 when the table has no band for organisation 1, and otherwise the
                    // highest end plus one. For example, a highest end of 100 gives 101.
                    string from = Db.Scalar("select nvl(max(score_to) + 1, 0) from suitability_score_labeling_t where org_id = 1");
                    // The upper bound sent is from + 50; with from 101 that is 151.
                    Assert.Equal("Record Saved Successfully", Save(http, "ILAS.DBServiceChildSuitabilityScoreSetup", "SUITABILITY_SCORE_LABELING_T", null,
                        "ORG_ID=1", "DECISION_LABEL=" + label, "SCORE_FROM=", "SCORE_TO=" + (Convert.ToInt32(from) + 50)));
                    // the before-save hook starts the band one above the highest band's end
                    Assert.Equal(from, Value("SUITABILITY_SCORE_LABELING_T", "SCORE_FROM", "ORG_ID", 1, "DECISION_LABEL", label));
                    // The update sends back the same lower bound and an upper bound 60 above it.
                    Assert.Equal("Record Updated Successfully", Update(http, "ILAS.DBServiceChildSuitabilityScoreSetup", "SUITABILITY_SCORE_LABELING_T", "where ORG_ID=1 and DECISION_LABEL=" + label, null,
                        "ORG_ID=1", "DECISION_LABEL=" + label, "SCORE_FROM=" + from, "SCORE_TO=" + (Convert.ToInt32(from) + 60)));
                    // The stored upper bound must equal from + 60; with from 101 that is 161.
                    Assert.Equal((Convert.ToInt32(from) + 60).ToString(), Value("SUITABILITY_SCORE_LABELING_T", "SCORE_TO", "ORG_ID", 1, "DECISION_LABEL", label));
                }
                finally { Remove("SUITABILITY_SCORE_LABELING_T", "ORG_ID", 1, "DECISION_LABEL", label); }
            });

            // Saves an underwriting authority row for a unique user name, then deactivates it
            // through an update.
            yield return new Case("ILAS.DBServiceChildUnderwritingAuthorityMatrixScoreSetup", http =>
            {
                // A unique user name, so the row can be found by USERNAME alone.
                string user = Unique("uw");
                // The finally block removes the row by that user name.
                try
                {
                    // Authority type S, saved as active.
                    Assert.Equal("Record Saved Successfully", Save(http, "ILAS.DBServiceChildUnderwritingAuthorityMatrixScoreSetup", "IL_UNDWT_AUTH_MATRIXHD_T", null,
                        "ORG_ID=1", "APPLICATION_ID=13", "USERNAME=" + user, "AUTHORITY_TYPE=S", "RECORD_TYPE=O", "ACTIVE=Y"));
                    // One row holds the user name with type S.
                    Assert.Equal(1, Count("IL_UNDWT_AUTH_MATRIXHD_T", "USERNAME", user, "AUTHORITY_TYPE", "S"));
                    // The same row with ACTIVE set to N.
                    Assert.Equal("Record Updated Successfully", Update(http, "ILAS.DBServiceChildUnderwritingAuthorityMatrixScoreSetup", "IL_UNDWT_AUTH_MATRIXHD_T",
                        "where ORG_ID=1 and USERNAME=" + user, null, "ORG_ID=1", "APPLICATION_ID=13", "USERNAME=" + user, "AUTHORITY_TYPE=S", "RECORD_TYPE=O", "ACTIVE=N"));
                    // The row now reads N.
                    Assert.Equal("N", Value("IL_UNDWT_AUTH_MATRIXHD_T", "ACTIVE", "USERNAME", user));
                }
                finally { Remove("IL_UNDWT_AUTH_MATRIXHD_T", "ORG_ID", 1, "USERNAME", user); }
            });

            // Saves a rating table header and one of its bands, then deletes the header through
            // its service and checks that the band went with it.
            yield return new Case("GLAS.DBServiceChildRatingTableHeader", http =>
            {
                // A free rating table id, so no other bands are found under it.
                int rate = FreeKey("IL_RATING_TABLE_HD_T", "HD_RATE_ID");
                // The finally block removes bands before headers, in case the delete failed.
                try
                {
                    // The header is for plan 1301, with age on and gender off.
                    Assert.Equal("Record Saved Successfully", Save(http, "GLAS.DBServiceChildRatingTableHeader", "IL_RATING_TABLE_HD_T", null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "HD_RATE_ID=" + rate, "RATE_DESCRIPTION=Mortality", "IS_AGE=Y", "IS_GENDER=N"));
                    // a band of the table, as the bands' screen saves it
                    Assert.Equal("Record Saved Successfully", Save(http, "GLAS.DBServiceChildRatingTableBands", "IL_RATING_TABLE_BANDS_T", null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "HD_RATE_ID=" + rate, "HD_RATE_BAND_ID=1", "BENEFIT_CODE=1", "VAL_FROM=0", "VAL_TO=100"));
                    // the before-delete hook deletes the table's bands
                    Assert.Equal("Record Deleted Successfully", Delete(http, "GLAS.DBServiceChildRatingTableHeader", "IL_RATING_TABLE_HD_T",
                        "where ORG_ID=1 and HD_RATE_ID=" + rate, "ORG_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "HD_RATE_ID=" + rate));
                    // The header itself is gone.
                    Assert.Equal(0, Count("IL_RATING_TABLE_HD_T", "HD_RATE_ID", rate));
                    // No band of the table is left either.
                    Assert.Equal(0, Count("IL_RATING_TABLE_BANDS_T", "HD_RATE_ID", rate));
                }
                finally
                {
                    // Removes any remaining bands.
                    Remove("IL_RATING_TABLE_BANDS_T", "ORG_ID", 1, "HD_RATE_ID", rate);
                    // Removes the header if it is still there.
                    Remove("IL_RATING_TABLE_HD_T", "ORG_ID", 1, "HD_RATE_ID", rate);
                }
            });

            // Saves a band and one rate in it, then deletes the band through its service and
            // checks that the rate went with it.
            yield return new Case("GLAS.DBServiceChildRatingTableBands", http =>
            {
                // A free rating table id. No header row is saved for it in this case.
                int rate = FreeKey("IL_RATING_TABLE_HD_T", "HD_RATE_ID");
                // The finally block removes rates before bands.
                try
                {
                    // Band 1 of benefit 1, covering values 0 to 100.
                    Assert.Equal("Record Saved Successfully", Save(http, "GLAS.DBServiceChildRatingTableBands", "IL_RATING_TABLE_BANDS_T", null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "HD_RATE_ID=" + rate, "HD_RATE_BAND_ID=1", "BENEFIT_CODE=1", "VAL_FROM=0", "VAL_TO=100"));
                    // a rate of the band, through the plain generic save
                    Assert.Equal("Record Saved Successfully", Save(http, "FenleRex.DordaTia.Services.DBService", "IL_RATING_TABLE_DETAIL_T", null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "HD_RATE_ID=" + rate, "HD_RATE_BAND_ID=1", "BENEFIT_CODE=1", "DTL_RATE_ID=1", "AGE=30", "RATE=1.25"));
                    // the before-delete hook deletes the band's rates
                    Assert.Equal("Record Deleted Successfully", Delete(http, "GLAS.DBServiceChildRatingTableBands", "IL_RATING_TABLE_BANDS_T",
                        "where ORG_ID=1 and HD_RATE_ID=" + rate + " and HD_RATE_BAND_ID=1", "ORG_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "HD_RATE_ID=" + rate,
                        "HD_RATE_BAND_ID=1", "BENEFIT_CODE=1"));
                    // The only band of this id has been deleted.
                    Assert.Equal(0, Count("IL_RATING_TABLE_BANDS_T", "HD_RATE_ID", rate));
                    // Its age 30 rate has been deleted with it.
                    Assert.Equal(0, Count("IL_RATING_TABLE_DETAIL_T", "HD_RATE_ID", rate));
                }
                finally
                {
                    // Removes any rate still left.
                    Remove("IL_RATING_TABLE_DETAIL_T", "ORG_ID", 1, "HD_RATE_ID", rate);
                    // Removes the band if the delete failed.
                    Remove("IL_RATING_TABLE_BANDS_T", "ORG_ID", 1, "HD_RATE_ID", rate);
                }
            });

            // Saves a vendor sub-ledger account and one detail row, checks that the account cannot
            // be deleted while the detail exists, then deletes the detail directly and deletes the
            // account.
            yield return new Case("DBServiceSubLedgerChild", http =>
            {
                // a numeric code: the hook matches it against the address rows' numeric entity code
                string code = new Random().Next(900000000, 999999999).ToString();
                // Next(900000000, 999999999) gives a nine-digit code from 900000000 to 999999998.
                try
                {
                    // The account of type VEN is saved with its description built from the code.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceSubLedgerChild", "GL_SUBLEDGER_ACCOUNTS", null,
                        "ORG_ID=1", "SL_TYPE=VEN", "SL_CODE=" + code, "SL_DESC=Vendor " + code, "ACTIVE=Y"));
                    // the account's detail, as its detail screen saves it
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceSubLedgerDetailChild", "GL_SUBLEDGER_ACC_DETAIL_T", new { snofield = "SL_SR_NO", datefields = "EFFECTIVE_START_DATE" },
                        "ORG_ID=1", "SL_TYPE=VEN", "SL_CODE=" + code, "SL_SR_NO=", "EFFECTIVE_START_DATE=01/01/2026", "NTN=1234567-8"));
                    // The delete is refused while a detail row of this account exists.
                    Assert.Equal("The selected record has child records. Please delete the related Detail records first.", Delete(http, "DBServiceSubLedgerChild", "GL_SUBLEDGER_ACCOUNTS",
                        "where ORG_ID=1 and SL_TYPE=VEN and SL_CODE=" + code, "ORG_ID=1", "SL_TYPE=VEN", "SL_CODE=" + code));
                    // The account is still in place after the refusal.
                    Assert.Equal(1, Count("GL_SUBLEDGER_ACCOUNTS", "SL_CODE", code));
                    // Removes the detail straight from the table rather than through its service,
                    // so only the account's delete is under test.
                    Remove("GL_SUBLEDGER_ACC_DETAIL_T", "ORG_ID", 1, "SL_TYPE", "VEN", "SL_CODE", code);
                    // With no detail left, the same delete now succeeds.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceSubLedgerChild", "GL_SUBLEDGER_ACCOUNTS",
                        "where ORG_ID=1 and SL_TYPE=VEN and SL_CODE=" + code, "ORG_ID=1", "SL_TYPE=VEN", "SL_CODE=" + code));
                    // The account row is gone.
                    Assert.Equal(0, Count("GL_SUBLEDGER_ACCOUNTS", "SL_CODE", code));
                }
                finally
                {
                    // Removes the details in case the test stopped before they were removed.
                    Remove("GL_SUBLEDGER_ACC_DETAIL_T", "ORG_ID", 1, "SL_TYPE", "VEN", "SL_CODE", code);
                    // Removes the account in case its delete was never reached.
                    Remove("GL_SUBLEDGER_ACCOUNTS", "ORG_ID", 1, "SL_TYPE", "VEN", "SL_CODE", code);
                }
            });

            // Two dated detail rows for one sub-ledger code. A later start closes the earlier row,
            // and an earlier start is refused.
            yield return new Case("DBServiceSubLedgerDetailChild", http =>
            {
                // A unique text code, so the detail rows can be found and removed by SL_CODE.
                string code = Unique("SL");
                // SL_SR_NO is numbered by the service, and the start date is parsed as a date.
                object options = new { snofield = "SL_SR_NO", datefields = "EFFECTIVE_START_DATE" };
                // The finally block removes every detail row of this code.
                try
                {
                    // The first detail starts 01/01/2026.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceSubLedgerDetailChild", "GL_SUBLEDGER_ACC_DETAIL_T", options,
                        "ORG_ID=1", "SL_TYPE=VEN", "SL_CODE=" + code, "SL_SR_NO=", "EFFECTIVE_START_DATE=01/01/2026", "NTN=1111111-1");
                    // The second detail starts 01/06/2026.
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceSubLedgerDetailChild", "GL_SUBLEDGER_ACC_DETAIL_T", options,
                        "ORG_ID=1", "SL_TYPE=VEN", "SL_CODE=" + code, "SL_SR_NO=", "EFFECTIVE_START_DATE=01/06/2026", "NTN=2222222-2");
                    // the before-save hook ends the previous detail the day before the new one starts
                    Assert.Equal("31/05/2026", Value("GL_SUBLEDGER_ACC_DETAIL_T", "to_char(EFFECTIVE_END_DATE, 'dd/mm/yyyy')", "SL_CODE", code, "SL_SR_NO", first));
                    // 01/03/2026 falls before the latest start of 01/06/2026, so it is refused.
                    Assert.Equal("Start Date Should be Greater than last entered start date", Save(http, "DBServiceSubLedgerDetailChild", "GL_SUBLEDGER_ACC_DETAIL_T", options,
                        "ORG_ID=1", "SL_TYPE=VEN", "SL_CODE=" + code, "SL_SR_NO=", "EFFECTIVE_START_DATE=01/03/2026", "NTN=3333333-3"));
                    // The where clause selects the row by organisation and serial. SL_SR_NO is
                    // left out of the columns and only the tax number changes.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceSubLedgerDetailChild", "GL_SUBLEDGER_ACC_DETAIL_T", "where ORG_ID=1 and SL_SR_NO=" + second,
                        new { datefields = "EFFECTIVE_START_DATE" }, "ORG_ID=1", "SL_TYPE=VEN", "SL_CODE=" + code, "EFFECTIVE_START_DATE=01/06/2026", "NTN=4444444-4"));
                    // The second detail now carries the new tax number.
                    Assert.Equal("4444444-4", Value("GL_SUBLEDGER_ACC_DETAIL_T", "NTN", "SL_CODE", code, "SL_SR_NO", second));
                }
                finally { Remove("GL_SUBLEDGER_ACC_DETAIL_T", "ORG_ID", 1, "SL_TYPE", "VEN", "SL_CODE", code); }
            });

            // Saves a journal voucher header, refuses one whose fiscal year differs from its
            // date's year, then updates the amount.
            yield return new Case("DBServiceChildVoucherHeader", http =>
            {
                // no starts at null so that RemoveVoucher skips the cleanup if SaveVoucher fails.
                string text = Unique("Voucher"), no = null, year = DateTime.Today.Year.ToString(), date = DateTime.Today.ToString("dd/MM/yyyy");
                // The finally block removes the voucher and its lines through RemoveVoucher.
                try
                {
                    // Saves with amount 250, and its number is kept for the update and the
                    // cleanup.
                    no = SaveVoucher(http, text, "250");
                    // Last year's fiscal year with today's date is refused.
                    Assert.Equal("Fiscal Year and Voucher date fiscal year are not same", Save(http, "DBServiceChildVoucherHeader", "GL_VOUCHER_HEADER_T", new { datefields = "VOUCHER_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + (DateTime.Today.Year - 1), "VOUCHER_NO=", "VOUCHER_REF_NO=", "VOUCHER_DATE=" + date,
                        "VOUCHER_DESCRIPTION=" + text, "VOUCHER_AMOUNT=250"));
                    // In this where clause the text values are quoted, unlike most other cases in
                    // this document.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildVoucherHeader", "GL_VOUCHER_HEADER_T",
                        "where ORG_ID=1 and BRANCH_ID=1 and VOUCHER_TYPE='JV' and FISCAL_YEAR='" + year + "' and VOUCHER_NO='" + no + "'", new { datefields = "VOUCHER_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + year, "VOUCHER_NO=" + no, "VOUCHER_DATE=" + date, "VOUCHER_DESCRIPTION=" + text, "VOUCHER_AMOUNT=300"));
                    // VOUCHER_AMOUNT now reads 300.
                    Assert.Equal("300", Value("GL_VOUCHER_HEADER_T", "VOUCHER_AMOUNT", "ORG_ID", 1, "VOUCHER_TYPE", "JV", "FISCAL_YEAR", year, "VOUCHER_NO", no));
                }
                finally { RemoveVoucher(no); }
            });

            // Saves one debit line on a voucher. Checks that an all-zero line is refused, that an
            // offset line is added by the service, and that the offset line can be deleted.
            yield return new Case("DBServiceChildVoucherDetail", http =>
            {
                // coa starts with 9 and offset with 8, each followed by seven random digits, so
                // the two accounts always differ.
                string no = null, year = DateTime.Today.Year.ToString(), coa = "9" + new Random().Next(1000000, 9999999), offset = "8" + new Random().Next(1000000, 9999999);
                // The finally block removes the voucher along with every line and sub-ledger line.
                try
                {
                    // A fresh voucher of amount 500 to hang the lines on.
                    no = SaveVoucher(http, Unique("Voucher"), "500");
                    // Every line is detail 1 with the two accounts. The foreign amounts and
                    // instrument date are sent empty.
                    Func<string, string, string[]> line = (debit, credit) => new[] { "ORG_ID=1", "BRANCH_ID=1", "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + year, "VOUCHER_NO=" + no,
                        "DETAIL_SR_NO=1", "COA_CODE=" + coa, "OFFSET_COA_CODE=" + offset, "COST_CENTER_CODE=01", "ROW_DESCRIPTION=paid", "DEBIT_BASE_CURR=" + debit,
                        "CREDIT_BASE_CURR=" + credit, "DEBIT_FOREIGN_CURR=", "CREDIT_FOREIGN_CURR=", "CURRENCY_CODE=PKR", "EXCHANGE_RATE=1", "INSTRUMENT_DATE=" };
                    // Zero debit and zero credit together are refused.
                    Assert.Equal("Debit And Credit Both Value Should Not Be 0", Save(http, "DBServiceChildVoucherDetail", "GL_VOUCHER_DETAIL_T", null, line("0", "0")));
                    // A debit of 250 with no credit is accepted.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildVoucherDetail", "GL_VOUCHER_DETAIL_T", null, line("250", "0")));
                    // The foreign debit was sent empty but reads 250, the same as the base debit
                    // at an exchange rate of 1.
                    Assert.Equal("250", Value("GL_VOUCHER_DETAIL_T", "DEBIT_FOREIGN_CURR", "ORG_ID", 1, "BRANCH_ID", 1, "VOUCHER_TYPE", "JV", "VOUCHER_NO", no, "FISCAL_YEAR", year, "DETAIL_SR_NO", 1));
                    // the after-save hook adds the offset account's line, debit and credit swapped, referring to the line
                    Assert.Equal("250|1", Value("GL_VOUCHER_DETAIL_T", "CREDIT_BASE_CURR || '|' || REF_DTL_NO", "ORG_ID", 1, "BRANCH_ID", 1, "VOUCHER_TYPE", "JV", "VOUCHER_NO", no, "FISCAL_YEAR", year, "DETAIL_SR_NO", 2, "COA_CODE", offset));
                    // the before-delete hook looks for the line's sub-ledger lines: none, so it goes
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildVoucherDetail", "GL_VOUCHER_DETAIL_T",
                        "where ORG_ID=1 and BRANCH_ID=1 and VOUCHER_TYPE=JV and FISCAL_YEAR=" + year + " and VOUCHER_NO=" + no + " and DETAIL_SR_NO=2",
                        "ORG_ID=1", "BRANCH_ID=1", "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + year, "VOUCHER_NO=" + no, "DETAIL_SR_NO=2"));
                    Assert.Equal(1, Count("GL_VOUCHER_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "VOUCHER_TYPE", "JV", "VOUCHER_NO", no, "FISCAL_YEAR", year));
                }
                finally { RemoveVoucher(no); }
            });

            // Copies a source voucher into a new voucher, checking the fiscal year rule on the
            // copy and that the source's line arrives on the copy.
            yield return new Case("GLAS.DBServiceChildVoucherInquiryCopy", http =>
            {
                // source and copy start at null, so that RemoveVoucher skips whichever one was
                // never made.
                string source = null, copy = null, text = Unique("Copy"), year = DateTime.Today.Year.ToString(), date = DateTime.Today.ToString("dd/MM/yyyy");
                // The finally block removes the copy first and the source after it.
                try
                {
                    // The source voucher has amount 400.
                    source = SaveVoucher(http, Unique("Voucher"), "400");
                    // the source voucher's line, through the plain generic save
                    Assert.Equal("Record Saved Successfully", Save(http, "FenleRex.DordaTia.Services.DBService", "GL_VOUCHER_DETAIL_T", null, "ORG_ID=1", "BRANCH_ID=1",
                        "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + year, "VOUCHER_NO=" + source, "DETAIL_SR_NO=1", "COA_CODE=91234567", "COST_CENTER_CODE=01", "ROW_DESCRIPTION=copied",
                        "DEBIT_BASE_CURR=400", "CREDIT_BASE_CURR=0", "CURRENCY_CODE=PKR", "EXCHANGE_RATE=1"));
                    // custom_field1 lists organisation, branch, type, fiscal year and voucher
                    // number in the order of the header's key columns. For example,
                    // "1,1,JV,2026,17" names voucher 17 of 2026.
                    object options = new { datefields = "VOUCHER_DATE", custom_field1 = "1,1,JV," + year + "," + source };
                    // The copy service applies the same fiscal year rule as the plain header
                    // service.
                    Assert.Equal("Fiscal Year and Voucher date fiscal year are not same", Save(http, "GLAS.DBServiceChildVoucherInquiryCopy", "GL_VOUCHER_HEADER_T", options,
                        "ORG_ID=1", "BRANCH_ID=1", "VOUCHER_TYPE=JV", "FISCAL_YEAR=" + (DateTime.Today.Year - 1), "VOUCHER_NO=", "VOUCHER_REF_NO=", "VOUCHER_DATE=" + date,
                        "VOUCHER_DESCRIPTION=" + text, "VOUCHER_AMOUNT=400"));
                    // The reply is kept and checked only after the copy's reference number has
                    // been read back.
                    string answer = Save(http, "GLAS.DBServiceChildVoucherInquiryCopy", "GL_VOUCHER_HEADER_T", options, "ORG_ID=1", "BRANCH_ID=1", "VOUCHER_TYPE=JV",
                        "FISCAL_YEAR=" + year, "VOUCHER_NO=", "VOUCHER_REF_NO=", "VOUCHER_DATE=" + date, "VOUCHER_DESCRIPTION=" + text, "VOUCHER_AMOUNT=400");
                    // The copy is found by its unique description, which is not the source's
                    // description.
                    copy = Value("GL_VOUCHER_HEADER_T", "VOUCHER_NO", "ORG_ID", 1, "VOUCHER_DESCRIPTION", text);
                    // As in SaveVoucher, the reply names the reference number.
                    Assert.Equal("Voucher " + Value("GL_VOUCHER_HEADER_T", "VOUCHER_REF_NO", "ORG_ID", 1, "VOUCHER_DESCRIPTION", text) + " created Successfully", answer);
                    // the after-save hook copies the source voucher's lines into the new voucher
                    Assert.Equal("copied|400", Value("GL_VOUCHER_DETAIL_T", "ROW_DESCRIPTION || '|' || DEBIT_BASE_CURR", "ORG_ID", 1, "BRANCH_ID", 1, "VOUCHER_TYPE", "JV", "VOUCHER_NO", copy, "FISCAL_YEAR", year, "DETAIL_SR_NO", 1));
                }
                finally
                {
                    // Removes the copy, which holds the copied line.
                    RemoveVoucher(copy);
                    // Removes the source and its line.
                    RemoveVoucher(source);
                }
            });

            // Saves a service provider whose code and reference number are both filled in by the
            // service.
            yield return new Case("GLAS.DBServiceChildServiceProviderSetup", http =>
            {
                // A unique description, read back below to confirm the row.
                string name = Unique("Lab");
                // Stays 0 if the save fails, and the cleanup then targets code 0.
                int code = 0;
                try
                {
                    // SP_CODE and SP_REFERENCE_NO are both sent empty.
                    code = SaveNumbered(http, "Record Saved Successfully", "GLAS.DBServiceChildServiceProviderSetup", "GLAS_SERVICE_PROVIDER_T", new { snofield = "SP_CODE" },
                        "ORG_ID=1", "SP_CODE=", "SP_REFERENCE_NO=", "SP_DESC=" + name, "SP_TYPE=MB", "PHONE=0211234567", "ACTIVE=Y");
                    // the before-save hook numbers the provider and gives it its reference number
                    Assert.Equal("SP-" + code.ToString("D6"), Value("GLAS_SERVICE_PROVIDER_T", "SP_REFERENCE_NO", "ORG_ID", 1, "SP_CODE", code));
                    // The description sent is the one stored.
                    Assert.Equal(name, Value("GLAS_SERVICE_PROVIDER_T", "SP_DESC", "ORG_ID", 1, "SP_CODE", code));
                }
                finally { Remove("GLAS_SERVICE_PROVIDER_T", "ORG_ID", 1, "SP_CODE", code); }
            });

            // Agent share lines on the seed's group document. A share above zero is refused, and a
            // take-back may not bring the agent's total below zero.
            yield return new Case("GLAS.DBServiceChildAgentShares", http =>
            {
                // SERIAL_NO is numbered by the service.
                object options = new { snofield = "SERIAL_NO" };
                // Stays 0 if the save fails. The cleanup removes only a serial above 1, so it
                // never deletes serial 1 or serial 0.
                int serial = 0;
                // The cleanup removes only the line saved here, not the seed's own lines.
                try
                {
                    // A share of 5 is refused with the message as it is spelled.
                    Assert.Equal("Business Share can not be Grether then 0", Save(http, "GLAS.DBServiceChildAgentShares", "GLAS_DOC_COMMISSION_CYCLE_T", options,
                        SeedGroupDoc("COMMISSION_CYCLE_ID=1", "SERIAL_NO=", "AGENT_CODE=9051", "SHARES=5")));
                    // the seed's line's share of 10 taken back
                    serial = SaveNumbered(http, "Record Saved Successfully", "GLAS.DBServiceChildAgentShares", "GLAS_DOC_COMMISSION_CYCLE_T", options,
                        SeedGroupDoc("COMMISSION_CYCLE_ID=1", "SERIAL_NO=", "AGENT_CODE=9051", "SHARES=-10"));
                    // The new line stores the share of -10.
                    Assert.Equal("-10", Value("GLAS_DOC_COMMISSION_CYCLE_T", "SHARES", "DOCUMENT_YEAR", "2019", "DOCUMENT_NO", "000905", "SERIAL_NO", serial));
                    // the update leaves the line itself out of the agent's shares: the same take-back is accepted
                    Assert.Equal("Record Updated Successfully", Update(http, "GLAS.DBServiceChildAgentShares", "GLAS_DOC_COMMISSION_CYCLE_T",
                        "where ORG_ID=1 and DOCUMENT_YEAR=2019 and DOCUMENT_NO=000905 and SERIAL_NO=" + serial, null,
                        SeedGroupDoc("COMMISSION_CYCLE_ID=1", "SERIAL_NO=" + serial, "AGENT_CODE=9051", "SHARES=-10")));
                    // taking back more than the agent's 10 takes the agent's total below zero
                    Assert.Equal("Business Share cannot be made less than zero", Update(http, "GLAS.DBServiceChildAgentShares", "GLAS_DOC_COMMISSION_CYCLE_T",
                        "where ORG_ID=1 and DOCUMENT_YEAR=2019 and DOCUMENT_NO=000905 and SERIAL_NO=" + serial, null,
                        SeedGroupDoc("COMMISSION_CYCLE_ID=1", "SERIAL_NO=" + serial, "AGENT_CODE=9051", "SHARES=-15")));
                    // The refused update left the share at -10; with the seed's 10 that makes 10 -
                    // 15 = -5, which is why -15 was refused.
                    Assert.Equal("-10", Value("GLAS_DOC_COMMISSION_CYCLE_T", "SHARES", "DOCUMENT_YEAR", "2019", "DOCUMENT_NO", "000905", "SERIAL_NO", serial));
                }
                finally { if (serial > 1) Remove("GLAS_DOC_COMMISSION_CYCLE_T", "ORG_ID", 1, "DOCUMENT_YEAR", "2019", "DOCUMENT_NO", "000905", "SERIAL_NO", serial); }
            });

            // Commission take-back lines on the seed document, with the commission amount worked
            // out by the service.
            yield return new Case("GLAS.DBServiceChildAgencyChange", http =>
            {
                // SERIAL_NO is numbered by the service.
                object options = new { snofield = "SERIAL_NO" };
                // Stays 0 if the save fails, and the guarded cleanup then removes nothing.
                int serial = 0;
                // The cleanup removes only the line saved here.
                try
                {
                    // A take-back of 50 percent is refused. COMMISSION_AMOUNT is sent empty.
                    Assert.Equal("COMM_PERCENT_SHARE can not be Grether then 0", Save(http, "GLAS.DBServiceChildAgencyChange", "GLAS_DOC_COMMISSION_CYCLE_T", options,
                        SeedGroupDoc("COMMISSION_CYCLE_ID=1", "SERIAL_NO=", "AGENT_CODE=9051", "COMM_PERCENT_SHARE=-50", "GROSS_CONTRIBUTION=50000",
                            "COMMISSION_RATE=20", "COMMISSION_AMOUNT=")));
                    // the seed's line's full share taken back: the before-save hook works out the commission taken back
                    serial = SaveNumbered(http, "Record Saved Successfully", "GLAS.DBServiceChildAgencyChange", "GLAS_DOC_COMMISSION_CYCLE_T", options,
                        SeedGroupDoc("COMMISSION_CYCLE_ID=1", "SERIAL_NO=", "AGENT_CODE=9051", "COMM_PERCENT_SHARE=-100", "GROSS_CONTRIBUTION=50000",
                            "COMMISSION_RATE=20", "COMMISSION_AMOUNT="));
                    // -100 percent of 20 percent of 50,000 gives -10,000.
                    Assert.Equal("-10000", Value("GLAS_DOC_COMMISSION_CYCLE_T", "COMMISSION_AMOUNT", "DOCUMENT_YEAR", "2019", "DOCUMENT_NO", "000905", "SERIAL_NO", serial));
                    // the update leaves the line itself out of the agent's shares: the same take-back on a new gross is accepted, its commission worked out again
                    Assert.Equal("Record Updated Successfully", Update(http, "GLAS.DBServiceChildAgencyChange", "GLAS_DOC_COMMISSION_CYCLE_T",
                        "where ORG_ID=1 and DOCUMENT_YEAR=2019 and DOCUMENT_NO=000905 and SERIAL_NO=" + serial, null,
                        SeedGroupDoc("COMMISSION_CYCLE_ID=1", "SERIAL_NO=" + serial, "AGENT_CODE=9051", "COMM_PERCENT_SHARE=-100", "GROSS_CONTRIBUTION=40000",
                            "COMMISSION_RATE=20", "COMMISSION_AMOUNT=")));
                    // With gross 40,000: -100 percent × 20 percent × 40,000 gives -8,000.
                    Assert.Equal("-8000", Value("GLAS_DOC_COMMISSION_CYCLE_T", "COMMISSION_AMOUNT", "DOCUMENT_YEAR", "2019", "DOCUMENT_NO", "000905", "SERIAL_NO", serial));
                    // taking back more than the agent's 100 takes the agent's total below zero
                    Assert.Equal("Commision for this Agent cannot be made less than zero", Update(http, "GLAS.DBServiceChildAgencyChange", "GLAS_DOC_COMMISSION_CYCLE_T",
                        "where ORG_ID=1 and DOCUMENT_YEAR=2019 and DOCUMENT_NO=000905 and SERIAL_NO=" + serial, null,
                        SeedGroupDoc("COMMISSION_CYCLE_ID=1", "SERIAL_NO=" + serial, "AGENT_CODE=9051", "COMM_PERCENT_SHARE=-150", "GROSS_CONTRIBUTION=40000",
                            "COMMISSION_RATE=20", "COMMISSION_AMOUNT=")));
                }
                finally { if (serial > 1) Remove("GLAS_DOC_COMMISSION_CYCLE_T", "ORG_ID", 1, "DOCUMENT_YEAR", "2019", "DOCUMENT_NO", "000905", "SERIAL_NO", serial); }
            });

            // Adds members to a new group policy of its own sub product. Checks the age limit,
            // deleting a member, and a member saved with no effective date.
            yield return new Case("GLAS.DBServiceChildInsuredPerson", http =>
            {
                // Collects what NewGroupPolicy creates so that undo.Run can remove it.
                var undo = new Cleanup();
                // Next(0, 99999) gives a sub product from 700000 to 799998.
                int sub = 700000 + new Random().Next(0, 99999);
                // The CNIC is 42101 followed by eight random digits, 13 digits in all.
                string cnic = "42101" + new Random().Next(10000000, 99999999), today = DateTime.Today.ToString("dd/MM/yyyy");
                // The finally block runs undo, which holds whatever the policy's creation
                // registered.
                try
                {
                    // The policy is created through the client from Host.PageClient(11), not
                    // through the case's own http, with credit shield off.
                    string[] doc = NewGroupPolicy(Host.PageClient(11), undo, sub, false);
                    // ITEM_NO is numbered by the service, and the three date columns are parsed as
                    // dates.
                    object options = new { snofield = "ITEM_NO", datefields = "DATE_OF_BIRTH,EFFECTIVE_DATE,GDH_ISSUE_DATE" };
                    // Members differ only in date of birth. They use today as the effective and
                    // issue dates and leave ITEM_STATUS empty.
                    Func<string, string[]> person = born => doc.Concat(new[] { "ITEM_NO=", "CNIC_NO=" + cnic, "FIRST_NAME=Member", "GENDER=M", "DATE_OF_BIRTH=" + born,
                        "EFFECTIVE_DATE=" + today, "GDH_ISSUE_DATE=" + today, "SUM_INSURED=500000", "ITEM_STATUS=" }).ToArray();
                    // the policy's age limit is 64
                    Assert.Equal("Person Age Greater Than Limit", Save(http, "GLAS.DBServiceChildInsuredPerson", "GLAS_DOC_INSURED_ITEMS_T", options, person("01/01/1940")));
                    // Born 1986, a member is inside the limit and is saved.
                    int item = SaveNumbered(http, "Record Saved Successfully", "GLAS.DBServiceChildInsuredPerson", "GLAS_DOC_INSURED_ITEMS_T", options, person("01/01/1986"));
                    // The member is found by sub product, item and CNIC.
                    Assert.Equal(1, Count("GLAS_DOC_INSURED_ITEMS_T", "SUB_PRODUCT_CODE", sub, "ITEM_NO", item, "CNIC_NO", cnic));
                    // the before-delete hook finds no claim of the member, and clears the member's item data
                    Assert.Equal("Record Deleted Successfully", Delete(http, "GLAS.DBServiceChildInsuredPerson", "GLAS_DOC_INSURED_ITEMS_T", "where ORG_ID=1 and SUB_PRODUCT_CODE=" + sub
                        + " and ITEM_NO=" + item, doc.Concat(new[] { "ITEM_NO=" + item }).ToArray()));
                    // The deleted member's row is gone.
                    Assert.Equal(0, Count("GLAS_DOC_INSURED_ITEMS_T", "SUB_PRODUCT_CODE", sub, "ITEM_NO", item));
                    // no effective date: the member is checked and stored from the policy's commencement date (today)
                    int undated = SaveNumbered(http, "Record Saved Successfully", "GLAS.DBServiceChildInsuredPerson", "GLAS_DOC_INSURED_ITEMS_T", options,
                        person("01/01/1986").Select(c => c.StartsWith("EFFECTIVE_DATE=") ? "EFFECTIVE_DATE=" : c).ToArray());
                    // The effective date sent empty reads back as today.
                    Assert.Equal(today, Value("GLAS_DOC_INSURED_ITEMS_T", "to_char(EFFECTIVE_DATE, 'dd/mm/yyyy')", "SUB_PRODUCT_CODE", sub, "ITEM_NO", undated));
                }
                finally { undo.Run(); }
            });

            // Adds a member to a credit shield policy, which needs an open policy month. Also
            // checks that only one month may be open at a time.
            yield return new Case("GLAS.DBServiceChildInsuredPersonMonthly", http =>
            {
                // Collects what the policy's creation registers so that undo.Run can remove it.
                var undo = new Cleanup();
                // A sub product from 700000 to 799998, as in the previous case.
                int sub = 700000 + new Random().Next(0, 99999);
                // The CNIC is 42101 followed by eight random digits.
                string cnic = "42101" + new Random().Next(10000000, 99999999);
                // The finally block runs undo.
                try
                {
                    // The policy is made with credit shield on.
                    string[] doc = NewGroupPolicy(Host.PageClient(11), undo, sub, true);
                    // ITEM_NO and MONTH_ID are both left empty for the service to fill.
                    Func<string, string[]> member = name => doc.Concat(new[] { "ITEM_NO=", "MONTH_ID=", "CNIC_NO=" + cnic, "FIRST_NAME=" + name, "SUM_INSURED=500000" }).ToArray();
                    // No month is open yet, so the member is refused.
                    Assert.Equal("No Open Policy Month found. Please open Policy Month.", Save(http, "GLAS.DBServiceChildInsuredPersonMonthly", "GLAS_DOC_INS_ITEMS_MONTHLY_T",
                        new { snofield = "ITEM_NO" }, member("Member")));
                    // the first policy month opened as the policy month screen's update opens it
                    string month = "where ORG_ID=1 and BRANCH_ID=1 and APPLICATION_ID=11 and SUB_PRODUCT_CODE=" + sub + " and MONTH_ID=1";
                    // The where clause names month 1, and the columns are the policy key plus
                    // STATUS O.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPolicyMonth", "TK_DOC_HEADER_MONTH_T", month, null, doc.Concat(new[] { "STATUS=O" }).ToArray()));
                    // the before-save hook puts the member into the open month
                    int item = SaveNumbered(http, "Record Saved Successfully", "GLAS.DBServiceChildInsuredPersonMonthly", "GLAS_DOC_INS_ITEMS_MONTHLY_T", new { snofield = "ITEM_NO" },
                        member("Member"));
                    // The member landed in month 1, the month just opened.
                    Assert.Equal("1", Value("GLAS_DOC_INS_ITEMS_MONTHLY_T", "MONTH_ID", "SUB_PRODUCT_CODE", sub, "ITEM_NO", item, "CNIC_NO", cnic));
                    // The update names month 1 explicitly and renames the member.
                    Assert.Equal("Record Updated Successfully", Update(http, "GLAS.DBServiceChildInsuredPersonMonthly", "GLAS_DOC_INS_ITEMS_MONTHLY_T",
                        "where ORG_ID=1 and SUB_PRODUCT_CODE=" + sub + " and ITEM_NO=" + item, null,
                        doc.Concat(new[] { "ITEM_NO=" + item, "MONTH_ID=1", "CNIC_NO=" + cnic, "FIRST_NAME=Renamed", "SUM_INSURED=500000" }).ToArray()));
                    // FIRST_NAME now reads Renamed.
                    Assert.Equal("Renamed", Value("GLAS_DOC_INS_ITEMS_MONTHLY_T", "FIRST_NAME", "SUB_PRODUCT_CODE", sub, "ITEM_NO", item));
                    // the open month updated again is not its own open period; a second month is refused
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPolicyMonth", "TK_DOC_HEADER_MONTH_T", month, null, doc.Concat(new[] { "MONTH_ID=1", "STATUS=O" }).ToArray()));
                    // Swapping MONTH_ID=1 for MONTH_ID=2 in the where clause targets month 2,
                    // which is refused while month 1 is open.
                    Assert.Equal("There is already an open period exist.", Update(http, "DBServiceChildPolicyMonth", "TK_DOC_HEADER_MONTH_T", month.Replace("MONTH_ID=1", "MONTH_ID=2"), null,
                        doc.Concat(new[] { "MONTH_ID=2", "STATUS=O" }).ToArray()));
                }
                finally { undo.Run(); }
            });

            // Creates a proposal from an illustration, then saves, checks and deletes an assignee
            // on it.
            yield return new Case("DBServiceChildUnderwritingEntryAssigneeInformation", http =>
            {
                // a proposal made from an illustration (commencing today, ten years), as the individual life screens make it
                var il = Host.PageClient(13);
                // The CNIC is "ILU-" plus the first ten hex characters of a new Guid. The proposal
                // is looked up by it and cleaned up with it.
                string cnic = "ILU-" + Guid.NewGuid().ToString("N").Substring(0, 10), today = DateTime.Now.ToString("dd/MM/yyyy");
                // Stays null if the proposal is never found. The cleanup then passes null for its
                // number and client.
                JObject proposal = null;
                // The finally block passes the proposal's number, client code and CNIC to the
                // chain cleanup.
                try
                {
                    // A ten-year illustration starting today, with a yearly contribution of 50,000
                    // and cover multiple 5, giving a sum covered of 50,000 × 5 = 250,000.
                    var illustration = JObject.Parse(Host.Post(il, "api/Illustration/SaveIllustrationHeader", new
                    {
                        OrgId = 1, BranchId = 1, ApplicationId = "13", MainProductCode = 13, SubProductCode = 1301, Name1 = Unique("Assured "), LastName1 = "Tester", CNICNo = cnic,
                        DOB = "01/01/1990", Age1 = 36, Gender1 = "M", MobileNo = "03001234567", PolicyTerm = 10, PaymentTerm = 10, PaymentMode = "A",
                        BasicContributionModal = 50000, BasicContributionAnnual = 50000, TotalContributionModal = 50000, CoverMultiple = 5, SumCoveredModal = 250000,
                        CommDate = today, ChannelId = 1, ModelId = 1, AgentId = 1, PartnerId = 1, PartnerBranchId = 1, NoOfPersons = 1, TaxStatus = "N", TitleCode = "1"
                    }));
                    // Converts the illustration to a proposal using the year and number from the
                    // illustration's reply.
                    Host.Post(il, "api/Illustration/ConvertToProposal", new { ParamsPost = new { o = "1", p1 = "13", p3 = "1", p4 = "13",
                        p5 = (string)illustration["DocYear"], p6 = (string)illustration["DocNo"], p7 = "1", p8 = "1301" } });
                    // Looks up proposals of type Q by the CNIC from today to today. Single fails
                    // the case unless exactly one is found.
                    proposal = (JObject)JArray.Parse(Host.Post(il, "api/ProposalEntry/GetLookUp", new { o = "1", p1 = "Q", p2 = "1", p3 = "13", p4 = "13", p5 = "D", p10 = cnic,
                        p11 = "0", p12 = "0", p13 = "0", p15 = "0", p16 = "0", p22 = today, p23 = today })).Single();
                    // The proposal number, used in the counts and in the where clause of the
                    // delete.
                    string doc = (string)proposal["DOCUMENT_NO"];
                    // The twelve key columns, in the same order that IlPolicyDoc uses.
                    string[] names = { "ORG_ID", "BRANCH_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "RECORD_TYPE", "DOCUMENT_YEAR",
                        "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID", "DOCUMENT_NO" };
                    // The reference key is a comma list, one value per name above, matched by
                    // position.
                    string[] key = ((string)proposal["DOC_REFERENCE_KEY"]).Split(',');
                    // Pairs each name with its value by index, then adds the assignee and the
                    // assignment date.
                    Func<string, string, string[]> row = (assignee, date) => names.Select((n, i) => n + "=" + key[i]).Concat(new[] { "ASSIGNEE_CODE=" + assignee, "ASSIGNMENT_DATE=" + date }).ToArray();
                    // The assignment date is parsed as dd/MM/yyyy.
                    object options = new { datefields = "ASSIGNMENT_DATE" };
                    // An empty assignee code is refused.
                    Assert.Equal("Please Select Assignee", Save(http, "DBServiceChildUnderwritingEntryAssigneeInformation", "IL_DOC_ASSIGNEE_T", options, row("", today)));
                    // Eleven years ahead lies past the ten-year term, so the date is refused.
                    Assert.Equal("Assignee Date must be in between Expiry and Commencement Date", Save(http, "DBServiceChildUnderwritingEntryAssigneeInformation", "IL_DOC_ASSIGNEE_T",
                        options, row("1", DateTime.Now.AddYears(11).ToString("dd/MM/yyyy"))));
                    // Assignee 1 dated today is accepted.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildUnderwritingEntryAssigneeInformation", "IL_DOC_ASSIGNEE_T", options, row("1", today)));
                    // One assignee row exists for this proposal.
                    Assert.Equal(1, Count("IL_DOC_ASSIGNEE_T", "DOCUMENT_NO", doc, "DOCUMENT_TYPE", "Q", "ASSIGNEE_CODE", 1));
                    // the hooks tag the proposal as assigned, and the delete untags it
                    Assert.Equal("Y", Value("IL_DOC_HEADER_T", "ASSIGNEE_TAG", "DOCUMENT_NO", doc, "DOCUMENT_TYPE", "Q", "SUB_PRODUCT_CODE", 1301));
                    // The delete sends the same row as the save.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildUnderwritingEntryAssigneeInformation", "IL_DOC_ASSIGNEE_T",
                        "where ORG_ID=1 and DOCUMENT_NO=" + doc + " and DOCUMENT_TYPE=Q and SUB_PRODUCT_CODE=1301 and ASSIGNEE_CODE=1", row("1", today)));
                    // No assignee row remains on the proposal.
                    Assert.Equal(0, Count("IL_DOC_ASSIGNEE_T", "DOCUMENT_NO", doc, "DOCUMENT_TYPE", "Q"));
                    // The proposal's ASSIGNEE_TAG is back to N.
                    Assert.Equal("N", Value("IL_DOC_HEADER_T", "ASSIGNEE_TAG", "DOCUMENT_NO", doc, "DOCUMENT_TYPE", "Q", "SUB_PRODUCT_CODE", 1301));
                }
                finally { IlasChainTests.Clean(proposal == null ? null : (string)proposal["DOCUMENT_NO"], proposal == null ? null : (string)proposal["CLIENT_CODE"], cnic, 0); }
            });
        }
    }
}
