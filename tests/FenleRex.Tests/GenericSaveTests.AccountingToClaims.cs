/*
 * Supplies the accounting-to-claims cases of the generic save tests: each Case pairs a service
 * class name with a lambda that saves, updates or deletes records through the given HttpClient,
 * then checks the rows with Count and Value and matches the exact messages the service returns.
 * Most cases pick keys of their own (FreeNumber, FreeKey, a new advice type, Unique text) so their
 * rows stay apart; two attach their rows to seeded records numbered 808001. Each case clears what
 * it made in a finally block, dependent rows first. The helpers build the COLUMN=value arrays the
 * calls take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.Tests
{
    public partial class GenericSaveTests
    {
        /// <summary>A free Int32 key of a text column that holds numbers (above its highest number).</summary>
        static int FreeNumber(string table, string column)
        {
            // The regex keeps only values of one to nine digits, so to_number never meets text
            // keys such as the seed's matrix names, and the result fits an Int32 even after the
            // addition; nvl turns a table with no such value into 0. The random step of 1000 to
            // 89999 above the highest number keeps the key away from rows other runs may add: with
            // a highest of 120 the key lies between 1120 and 90119.
            return Convert.ToInt32(Db.Scalar("select nvl(max(to_number(" + column + ")), 0) from " + table + " where " + column + " ~ '^[0-9]{1,9}$'"))
                + new Random().Next(1000, 90000);
        }

        /// <summary>The document key a GLAS document's child rows carry (DocHeaderUtility.GetPKCols), then the row's own columns.</summary>
        static string[] GlasDoc(string docNo, params string[] columns)
        {
            // Twelve fixed key columns come first, DOCUMENT_NO the last of them, and the row's own
            // columns follow in the order given, so every GLAS document the cases make shares the
            // seeded organisation, branch, product and year values and differs only by docNo.
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "PRODUCT_CODE=1", "SUB_PRODUCT_CODE=1", "TAKAFUL_TYPE=F", "DOCUMENT_TYPE=P", "RECORD_TYPE=O",
                "DOCUMENT_YEAR=2026", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0", "APPLICATION_ID=1", "DOCUMENT_NO=" + docNo }.Concat(columns).ToArray();
        }

        /// <summary>Saves and gives a column of the record as the save left it (a number its hook set).</summary>
        static string SaveGiving(HttpClient http, string expected, string childClass, string table, object options, string column, params string[] columns)
        {
            JObject data;
            // The save's message is checked before the reply is read, so a refused save fails here
            // with the service's own words instead of at the column lookup.
            Assert.Equal(expected, Send(http, "Save", childClass, table, columns, options, out data));
            var names = data["Columns"].Select(c => (string)c).ToList();
            // The reply carries parallel Columns and Values arrays; the column's position in the
            // first picks its value in the second. A column missing from the reply gives IndexOf
            // -1, and the indexer then throws rather than returning null.
            return (string)data["Values"][names.IndexOf(column)];
        }

        /// <summary>An advice header of 14/12/2026 (fiscal year 2026) saved through its own class; gives its number.</summary>
        static string SaveAdvice(HttpClient http, string type, string amount)
        {
            // ADVICE_NO goes empty so the save numbers it, and SaveGiving hands back the number
            // the hook set; callers key the advice's lines, updates and copies on it. ADVICE_DATE
            // is named in datefields and falls in FISCAL_YEAR 2026, the pairing the header class
            // checks.
            return SaveGiving(http, "Record Saved Successfully", "DBServiceChildAdviceHeader", "GL_ADVICE_HEADER_T", new { datefields = "ADVICE_DATE" },
                "ADVICE_NO", "ORG_ID=1", "BRANCH_ID=1", "ADVICE_TYPE=" + type, "FISCAL_YEAR=2026", "ADVICE_NO=", "ADVICE_DATE=14/12/2026",
                "ADVICE_AMOUNT=" + amount, "ADVICE_DESCRIPTION=Generic save");
        }

        /// <summary>An advice line (debit) with its offset account and subledger.</summary>
        static string[] AdviceLine(string type, string no, string serial, string debit)
        {
            // Only the base debit is given, with CREDIT_BASE_CURR 0 and rate 1; the foreign
            // amounts stay empty for the save to fill, so at rate 1 a debit of 600 comes back as a
            // foreign debit of 600. Position 5 is DETAIL_SR_NO: callers pass an empty serial to
            // have it numbered, or the saved serial to update. The offset account 2001 with
            // subledger AG 7 is what the subledger checks look for.
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "ADVICE_TYPE=" + type, "FISCAL_YEAR=2026", "ADVICE_NO=" + no, "DETAIL_SR_NO=" + serial,
                "COA_CODE=1001", "ROW_DESCRIPTION=Premium", "DEBIT_BASE_CURR=" + debit, "CREDIT_BASE_CURR=0", "CURRENCY_CODE=PKR", "EXCHANGE_RATE=1",
                "DEBIT_FOREIGN_CURR=", "CREDIT_FOREIGN_CURR=", "OFFSET_COA_CODE=2001", "OFFSET_SL_TYPE=AG", "OFFSET_SL_CODE=7" };
        }

        /// <summary>An advice type of the case's own, so that its advice numbers (per organisation, branch, type and year) are its own.</summary>
        static string NewAdviceType() { return "T" + new Random().Next(1000, 9999); }

        /// <summary>
        /// Deletes by organisation and advice type only, subledger lines, then lines, then headers,
        /// so every advice the case made under its own type goes, copies included, and dependent
        /// rows go before their header.
        /// </summary>
        static void RemoveAdvices(string type)
        {
            Remove("GL_ADVICE_SUB_LEDGER_T", "ORG_ID", 1, "ADVICE_TYPE", type);
            Remove("GL_ADVICE_DETAIL_T", "ORG_ID", 1, "ADVICE_TYPE", type);
            Remove("GL_ADVICE_HEADER_T", "ORG_ID", 1, "ADVICE_TYPE", type);
        }

        /// <summary>
        /// An iterator: each Case is built as the sequence is walked, and its keys are fixed only
        /// when its lambda runs, not when the sequence is built.
        /// </summary>
        static IEnumerable<Case> CasesAccountingToClaims()
        {
            // A provisional receipt header numbered by RECEIPT_NO; its hooks do nothing on save or update. Its class's own
            // methods add, change and delete a receipt's policy lines and clear it (a reference and a comment with an apostrophe kept as typed).
            yield return new Case("CyveNo.DBServiceChildProvisionalReceipt", http =>
            {
                // Starts at 0 so the finally block compiles and runs even when the numbered save
                // throws before a number is assigned.
                int no = 0;
                // The reference is this run's own and holds an apostrophe, so the later counts
                // prove the detail methods store and find such text as typed, and the finally
                // block can find the lines by it alone.
                string reference = Unique("O'Brien-");
                try
                {
                    // RECEIPT_NO goes empty and is named as snofield; SaveNumbered returns the
                    // number the save gave it, the key of every later step.
                    no = SaveNumbered(http, "Record Saved Successfully", "CyveNo.DBServiceChildProvisionalReceipt", "PROVISIONAL_RECEIPT_HEADER_T",
                        new { snofield = "RECEIPT_NO", datefields = "INSTRUMENT_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "RECEIPT_NO=", "INSTRUMENT_TYPE=CHQ", "INSTRUMENT_NUMBER=" + Unique("I"), "INSTRUMENT_DATE=14/12/2026",
                        "INSTRUMENT_AMOUNT=5000", "STATUS=Pending");
                    // The count of 1 checks the creator stamp, admin, as well as the amount.
                    Assert.Equal(1, Count("PROVISIONAL_RECEIPT_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", no, "INSTRUMENT_AMOUNT", 5000, "CREATED_BY", "admin"));
                    // The update sends only the key and COMMENTS; the where text carries the
                    // numeric receipt number unquoted.
                    Assert.Equal("Record Updated Successfully", Update(http, "CyveNo.DBServiceChildProvisionalReceipt", "PROVISIONAL_RECEIPT_HEADER_T",
                        "where ORG_ID=1 and BRANCH_ID=1 and RECEIPT_NO=" + no, null, "ORG_ID=1", "BRANCH_ID=1", "RECEIPT_NO=" + no, "COMMENTS=Cleared"));
                    Assert.Equal("Cleared", Value("PROVISIONAL_RECEIPT_HEADER_T", "COMMENTS", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", no));
                    // One line object serves all the direct calls below and, serialized, the
                    // insert's custom_field1; changing its amount later changes what the update
                    // writes.
                    var line = new ProvisionalReceiptDetailModel { DOCUMENT_NO = "1", DOCUMENT_TYPE = "P", GDH_DOC_REFERENCE_NO = reference, RECEIVED_AMOUNT = 500, GDH_GROSS_PREMIUM = 500 };
                    var receipt = new DBServiceChildProvisionalReceipt();
                    // The same line goes in twice, first by SaveProvisonalReceiptDetail and then
                    // by InsertInReceiptDetail inside a transaction, where MaxValue carries the
                    // receipt number and custom_field1 the organisation, branch and lines; hence
                    // the count of 2 below.
                    receipt.SaveProvisonalReceiptDetail(new ProvisionalReceiptHeaderModel { ORG_ID = 1, BRANCH_ID = 1, RECEIPT_NO = no, Details = new[] { line } });
                    new TransactionHandler().ExecuteTransaction(c => receipt.InsertInReceiptDetail(new SaveDataModel { MaxValue = no,
                        custom_field1 = JsonConvert.SerializeObject(new { ORG_ID = 1, BRANCH_ID = 1, Details = new[] { line } }) }, c));
                    Assert.Equal(2, Count("PROVISIONAL_RECEIPT_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", no, "GDH_DOC_REFERENCE_NO", reference, "RECEIVED_AMOUNT", 500));
                    line.RECEIVED_AMOUNT = 600;
                    var cleared = new ProvisionalReceiptHeaderModel { ORG_ID = 1, BRANCH_ID = 1, RECEIPT_NO = no, STATUS = "Clear", CLEARENCE_DATE = "15/12/2026", COMMENTS = "O'Brien's cheque", Details = new[] { line } };
                    // With RECEIVED_AMOUNT raised from 500 to 600, the update rewrites both stored
                    // lines of the reference, as the count of 2 at 600 shows.
                    receipt.UpdateProvisonalReceiptDetail(cleared);
                    Assert.Equal(2, Count("PROVISIONAL_RECEIPT_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", no, "GDH_DOC_REFERENCE_NO", reference, "RECEIVED_AMOUNT", 600));
                    // UpdateDocHeaderT writes the cleared model's comment, apostrophe and all, to
                    // the header row.
                    receipt.UpdateDocHeaderT(cleared);
                    Assert.Equal("O'Brien's cheque", Value("PROVISIONAL_RECEIPT_HEADER_T", "COMMENTS", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", no));
                    // The delete is checked by reference alone, without the receipt number, so no
                    // line of this reference may remain under any receipt.
                    receipt.DeleteFromProvisionalReceiptDetail(cleared);
                    Assert.Equal(0, Count("PROVISIONAL_RECEIPT_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "GDH_DOC_REFERENCE_NO", reference));
                }
                finally
                {
                    // Lines go before the header they belong to.
                    Remove("PROVISIONAL_RECEIPT_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "GDH_DOC_REFERENCE_NO", reference);
                    Remove("PROVISIONAL_RECEIPT_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", no);
                }
            });

            // One basic benefit (MAPPING_TYPE B) per sub product.
            yield return new Case("DBServiceBenefitMappingChild", http =>
            {
                // FreeKey gives the case a sub product code of its own, so no seeded basic benefit
                // can turn the first save away.
                int sub = FreeKey("GLAS_SUB_PROD_BENEFIT_MAP_T", "SUB_PRODUCT_CODE");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceBenefitMappingChild", "GLAS_SUB_PROD_BENEFIT_MAP_T", null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=1", "SUB_PRODUCT_CODE=" + sub, "BENEFIT_CODE=1", "MAPPING_TYPE=B"));
                    Assert.Equal(1, Count("GLAS_SUB_PROD_BENEFIT_MAP_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 1, "SUB_PRODUCT_CODE", sub, "MAPPING_TYPE", "B"));
                    // The second save names another benefit code but the same sub product and
                    // mapping type B, and is refused: one basic mapping per sub product, whatever
                    // the benefit.
                    Assert.Equal("Basic Benefit already Exists in current document", Save(http, "DBServiceBenefitMappingChild", "GLAS_SUB_PROD_BENEFIT_MAP_T", null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=1", "SUB_PRODUCT_CODE=" + sub, "BENEFIT_CODE=2", "MAPPING_TYPE=B"));
                }
                finally { Remove("GLAS_SUB_PROD_BENEFIT_MAP_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 1, "SUB_PRODUCT_CODE", sub); }
            });

            // A matrix detail takes a debit or a credit account, not both.
            yield return new Case("DBServiceChildAccountingMatrixDetail", http =>
            {
                // MATRIX_ID is a text column holding numbers, so the later checks and the delete
                // pass matrix as a string; no header row is made for this matrix.
                int matrix = FreeNumber("GL_ACCOUNT_MATRIX_DTL_T", "MATRIX_ID");
                try
                {
                    // COA_CODE_CREDIT goes empty, so only the debit account is set and the save
                    // passes.
                    int id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildAccountingMatrixDetail", "GL_ACCOUNT_MATRIX_DTL_T", new { snofield = "MATRIX_DETAIL_ID" },
                        "ORG_ID=1", "MATRIX_ID=" + matrix, "MATRIX_DETAIL_ID=", "MATRIX_DETAIL_DESC=Premium", "COA_CODE_DEBIT=1001", "COA_CODE_CREDIT=", "ACTIVE=Y");
                    Assert.Equal(1, Count("GL_ACCOUNT_MATRIX_DTL_T", "ORG_ID", 1, "MATRIX_ID", matrix.ToString(), "MATRIX_DETAIL_ID", id, "COA_CODE_DEBIT", "1001"));
                    // A new detail with both accounts set is refused with this message.
                    Assert.Equal("Only one of the COA is allowed. Please select either Debit or Credit Code.", Save(http, "DBServiceChildAccountingMatrixDetail",
                        "GL_ACCOUNT_MATRIX_DTL_T", new { snofield = "MATRIX_DETAIL_ID" },
                        "ORG_ID=1", "MATRIX_ID=" + matrix, "MATRIX_DETAIL_ID=", "MATRIX_DETAIL_DESC=Claim", "COA_CODE_DEBIT=1001", "COA_CODE_CREDIT=2001", "ACTIVE=Y"));
                    // The update clears the debit and sets the credit, still one account, and is
                    // accepted; the where text keys on the detail id alone.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAccountingMatrixDetail", "GL_ACCOUNT_MATRIX_DTL_T",
                        "where ORG_ID=1 and MATRIX_DETAIL_ID=" + id, null,
                        "ORG_ID=1", "MATRIX_ID=" + matrix, "MATRIX_DETAIL_ID=" + id, "MATRIX_DETAIL_DESC=Premium", "COA_CODE_DEBIT=", "COA_CODE_CREDIT=2001", "ACTIVE=Y"));
                    Assert.Equal("2001", Value("GL_ACCOUNT_MATRIX_DTL_T", "COA_CODE_CREDIT", "ORG_ID", 1, "MATRIX_DETAIL_ID", id));
                    // The update stamps LAST_UPDATED_BY with admin.
                    Assert.Equal("admin", Value("GL_ACCOUNT_MATRIX_DTL_T", "LAST_UPDATED_BY", "ORG_ID", 1, "MATRIX_DETAIL_ID", id));
                }
                finally { Remove("GL_ACCOUNT_MATRIX_DTL_T", "ORG_ID", 1, "MATRIX_ID", matrix.ToString()); }
            });

            // A matrix is kept while a detail row uses it; without details it is deleted.
            yield return new Case("DBServiceChildAccountingMatrixSetup", http =>
            {
                // The seed's matrix ids are names, so the numbering (max + 1) can't run on them: the case gives a free number.
                int matrix = FreeNumber("GL_ACCOUNT_MATRIX_HD_T", "MATRIX_ID"), detail = 0;
                try
                {
                    // The header is saved under the free number with a unique description.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildAccountingMatrixSetup", "GL_ACCOUNT_MATRIX_HD_T", null,
                        "ORG_ID=1", "MATRIX_ID=" + matrix, "MATRIX_DESC=" + Unique("Mx"), "ADVICE_CODE=JV", "ACTIVE=Y"));
                    // An update carrying only the key and ACTIVE=N is accepted and leaves the
                    // header inactive.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAccountingMatrixSetup", "GL_ACCOUNT_MATRIX_HD_T",
                        "where ORG_ID=1 and MATRIX_ID=" + matrix, null, "ORG_ID=1", "MATRIX_ID=" + matrix, "ACTIVE=N"));
                    Assert.Equal("N", Value("GL_ACCOUNT_MATRIX_HD_T", "ACTIVE", "ORG_ID", 1, "MATRIX_ID", matrix.ToString()));
                    // A detail under the inactive matrix is still accepted; its id lives outside
                    // the try so the finally block can remove it if a later step fails.
                    detail = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildAccountingMatrixDetail", "GL_ACCOUNT_MATRIX_DTL_T", new { snofield = "MATRIX_DETAIL_ID" },
                        "ORG_ID=1", "MATRIX_ID=" + matrix, "MATRIX_DETAIL_ID=", "MATRIX_DETAIL_DESC=Premium", "COA_CODE_DEBIT=1001", "COA_CODE_CREDIT=", "ACTIVE=Y");
                    // While that detail exists the header delete is refused with the message
                    // naming the detail records.
                    Assert.Equal("The selected record has child records. Please delete the related Account Matrix Detail records first.", Delete(http,
                        "DBServiceChildAccountingMatrixSetup", "GL_ACCOUNT_MATRIX_HD_T", "where ORG_ID=1 and MATRIX_ID=" + matrix, "ORG_ID=1", "MATRIX_ID=" + matrix));
                    // Deleting the detail first lets the header delete succeed and leave no row,
                    // the order the refusal above asks for.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildAccountingMatrixDetail", "GL_ACCOUNT_MATRIX_DTL_T",
                        "where ORG_ID=1 and MATRIX_DETAIL_ID=" + detail, "ORG_ID=1", "MATRIX_DETAIL_ID=" + detail));
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildAccountingMatrixSetup", "GL_ACCOUNT_MATRIX_HD_T",
                        "where ORG_ID=1 and MATRIX_ID=" + matrix, "ORG_ID=1", "MATRIX_ID=" + matrix));
                    Assert.Equal(0, Count("GL_ACCOUNT_MATRIX_HD_T", "ORG_ID", 1, "MATRIX_ID", matrix.ToString()));
                }
                finally
                {
                    // detail is still 0 when the case fails before the detail is saved; the
                    // header's delete follows its detail's.
                    Remove("GL_ACCOUNT_MATRIX_DTL_T", "ORG_ID", 1, "MATRIX_DETAIL_ID", detail);
                    Remove("GL_ACCOUNT_MATRIX_HD_T", "ORG_ID", 1, "MATRIX_ID", matrix.ToString());
                }
            });

            // An advice line: its foreign amounts from the exchange rate, its offset account's subledger line (AfterSave), and the
            // lines' total within the header's amount.
            yield return new Case("DBServiceChildAdviceDetail", http =>
            {
                string type = NewAdviceType();
                try
                {
                    // The header's 1000 is the ceiling the lines' total is checked against below.
                    string no = SaveAdvice(http, type, "1000");
                    // A row description with an apostrophe reaches the subledger line as entered.
                    int serial = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildAdviceDetail", "GL_ADVICE_DETAIL_T", new { snofield = "DETAIL_SR_NO" },
                        AdviceLine(type, no, "", "600").Select(c => c == "ROW_DESCRIPTION=Premium" ? "ROW_DESCRIPTION=Smith's premium" : c).ToArray());
                    // At exchange rate 1 the save derives a foreign debit equal to the base debit,
                    // 600.
                    Assert.Equal("600", Value("GL_ADVICE_DETAIL_T", "DEBIT_FOREIGN_CURR", "ORG_ID", 1, "ADVICE_TYPE", type, "ADVICE_NO", no, "DETAIL_SR_NO", serial));
                    // AfterSave writes the mirror of the line to the offset account: 2001,
                    // subledger AG 7, a credit of 600, subledger serial 1, and the row description
                    // carried over with its apostrophe.
                    Assert.Equal(1, Count("GL_ADVICE_SUB_LEDGER_T", "ORG_ID", 1, "ADVICE_TYPE", type, "ADVICE_NO", no, "COA_CODE", "2001", "SL_TYPE", "AG", "SL_CODE", "7",
                        "CREDIT_BASE_CURR", 600, "SL_SR_NO", 1, "LEDGER_DESCRIPTION", "Smith's premium"));
                    // A second line of 500 would bring the lines to 600 + 500 = 1100 against the
                    // header's 1000, so it is refused and the message quotes both totals.
                    Assert.Equal("Total Advice Detail Amount(1100) is greater than Advice Header Amount(1000)", Save(http, "DBServiceChildAdviceDetail", "GL_ADVICE_DETAIL_T",
                        new { snofield = "DETAIL_SR_NO" }, AdviceLine(type, no, "", "500")));
                    // The update replaces the saved line's 600 by 900, which alone stays within
                    // the header's 1000; the where text quotes type and number, which are text.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAdviceDetail", "GL_ADVICE_DETAIL_T",
                        "where ORG_ID=1 and ADVICE_TYPE='" + type + "' and ADVICE_NO='" + no + "' and DETAIL_SR_NO=" + serial, null,
                        AdviceLine(type, no, serial.ToString(), "900")));
                    // The foreign debit follows the update too, 900 at rate 1.
                    Assert.Equal("900", Value("GL_ADVICE_DETAIL_T", "DEBIT_FOREIGN_CURR", "ORG_ID", 1, "ADVICE_TYPE", type, "ADVICE_NO", no, "DETAIL_SR_NO", serial));
                }
                finally { RemoveAdvices(type); }
            });

            // An advice header takes its number from the number generation (ADVICE_NO: organisation, branch, type, year); its
            // date lies in its fiscal year.
            yield return new Case("DBServiceChildAdviceHeader", http =>
            {
                string type = NewAdviceType();
                try
                {
                    string no = SaveAdvice(http, type, "1000");
                    // The type is new, so this is its first advice for organisation 1, branch 1
                    // and the year, numbered 000001: six digits with leading zeros.
                    Assert.Equal("000001", no);
                    Assert.Equal(1, Count("GL_ADVICE_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 1, "ADVICE_TYPE", type, "FISCAL_YEAR", "2026", "ADVICE_NO", no, "ADVICE_AMOUNT", 1000));
                    // FISCAL_YEAR 2025 with a date that falls in 2026 is refused; the number goes
                    // empty as on any new header.
                    Assert.Equal("Fiscal Year and Advice date fiscal year are not same", Save(http, "DBServiceChildAdviceHeader", "GL_ADVICE_HEADER_T",
                        new { datefields = "ADVICE_DATE" }, "ORG_ID=1", "BRANCH_ID=1", "ADVICE_TYPE=" + type, "FISCAL_YEAR=2025", "ADVICE_NO=",
                        "ADVICE_DATE=14/12/2026", "ADVICE_AMOUNT=1000", "ADVICE_DESCRIPTION=Generic save"));
                    // The update moves the date within the same fiscal year and doubles the amount
                    // to 2000; the where text quotes type, year and number as text.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAdviceHeader", "GL_ADVICE_HEADER_T",
                        "where ORG_ID=1 and BRANCH_ID=1 and ADVICE_TYPE='" + type + "' and FISCAL_YEAR='2026' and ADVICE_NO='" + no + "'", new { datefields = "ADVICE_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "ADVICE_TYPE=" + type, "FISCAL_YEAR=2026", "ADVICE_NO=" + no, "ADVICE_DATE=20/12/2026", "ADVICE_AMOUNT=2000",
                        "ADVICE_DESCRIPTION=Generic save"));
                    Assert.Equal("2000", Value("GL_ADVICE_HEADER_T", "ADVICE_AMOUNT", "ORG_ID", 1, "ADVICE_TYPE", type, "ADVICE_NO", no));
                }
                finally { RemoveAdvices(type); }
            });

            // A copy of an advice (custom_field1: organisation, branch, type, year, number) gets a new number and the copied
            // advice's lines and subledger lines (AfterSave).
            yield return new Case("DBServiceChildAdviceInquiryCopy", http =>
            {
                string type = NewAdviceType();
                try
                {
                    // The source advice gets one line of 600, whose AfterSave also makes its
                    // subledger line; the copy must carry both.
                    string source = SaveAdvice(http, type, "1000");
                    SaveNumbered(http, "Record Saved Successfully", "DBServiceChildAdviceDetail", "GL_ADVICE_DETAIL_T", new { snofield = "DETAIL_SR_NO" },
                        AdviceLine(type, source, "", "600"));
                    // custom_field1 names the source as organisation, branch, type, year and
                    // number, comma-separated; the same options serve the refused copy below.
                    var copy = new { datefields = "ADVICE_DATE", custom_field1 = "1,1," + type + ",2026," + source };
                    string no = SaveGiving(http, "Record Saved Successfully", "DBServiceChildAdviceInquiryCopy", "GL_ADVICE_HEADER_T", copy,
                        "ADVICE_NO", "ORG_ID=1", "BRANCH_ID=1", "ADVICE_TYPE=" + type, "FISCAL_YEAR=2026", "ADVICE_NO=", "ADVICE_DATE=15/12/2026",
                        "ADVICE_AMOUNT=1000", "ADVICE_DESCRIPTION=Copy");
                    // The copy is the type's second advice, so it is numbered 000002 after the
                    // source's 000001.
                    Assert.Equal("000002", no);
                    // The source's line comes across under the copy's number with its 600 debit,
                    // and its subledger line with the 600 credit.
                    Assert.Equal(1, Count("GL_ADVICE_DETAIL_T", "ORG_ID", 1, "ADVICE_TYPE", type, "ADVICE_NO", no, "COA_CODE", "1001", "DEBIT_BASE_CURR", 600));
                    Assert.Equal(1, Count("GL_ADVICE_SUB_LEDGER_T", "ORG_ID", 1, "ADVICE_TYPE", type, "ADVICE_NO", no, "COA_CODE", "2001", "CREDIT_BASE_CURR", 600));
                    // A copy whose fiscal year 2027 doesn't hold its date is refused as a new
                    // header would be.
                    Assert.Equal("Fiscal Year and Advice date fiscal year are not same", Save(http, "DBServiceChildAdviceInquiryCopy", "GL_ADVICE_HEADER_T", copy,
                        "ORG_ID=1", "BRANCH_ID=1", "ADVICE_TYPE=" + type, "FISCAL_YEAR=2027", "ADVICE_NO=", "ADVICE_DATE=15/12/2026", "ADVICE_AMOUNT=1000",
                        "ADVICE_DESCRIPTION=Copy"));
                }
                finally { RemoveAdvices(type); }
            });

            // Age slabs of a document's benefit rates: AGE_FROM follows the slab below; a slab under a higher one is refused.
            yield return new Case("DBServiceChildAgeBenefits", http =>
            {
                // DOCUMENT_NO is a text column of numbers; the free number keys the document under
                // the seeded GLAS key that GlasDoc supplies.
                string doc = FreeNumber("GLAS_DOC_BENEFIT_RATES_T", "DOCUMENT_NO").ToString();
                try
                {
                    // RATE_CODE goes empty and is numbered; the slabs go in rising order, ages up
                    // to 30 and then up to 50, for benefit 1 and gender M.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildAgeBenefits", "GLAS_DOC_BENEFIT_RATES_T", new { snofield = "RATE_CODE" },
                        GlasDoc(doc, "BENEFIT_CODE=1", "GENDER=M", "ACTIVE=Y", "RATE=1.5", "AGE_TO=30", "RATE_CODE="));
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildAgeBenefits", "GLAS_DOC_BENEFIT_RATES_T", new { snofield = "RATE_CODE" },
                        GlasDoc(doc, "BENEFIT_CODE=1", "GENDER=M", "ACTIVE=Y", "RATE=2.5", "AGE_TO=50", "RATE_CODE="));
                    // The first slab starts at 0 and the second at one past the slab below: 30 + 1
                    // = 31.
                    Assert.Equal("0", Value("GLAS_DOC_BENEFIT_RATES_T", "AGE_FROM", "ORG_ID", 1, "DOCUMENT_NO", doc, "RATE_CODE", first));
                    Assert.Equal("31", Value("GLAS_DOC_BENEFIT_RATES_T", "AGE_FROM", "ORG_ID", 1, "DOCUMENT_NO", doc, "RATE_CODE", second));
                    // A slab up to 40 would lie under the existing one up to 50, so it is refused.
                    Assert.Equal("Bigger slab already exists", Save(http, "DBServiceChildAgeBenefits", "GLAS_DOC_BENEFIT_RATES_T", new { snofield = "RATE_CODE" },
                        GlasDoc(doc, "BENEFIT_CODE=1", "GENDER=M", "ACTIVE=Y", "RATE=2", "AGE_TO=40", "RATE_CODE=")));
                    // The update keeps AGE_TO at 50 and changes only the rate, from 2.5 to 3.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAgeBenefits", "GLAS_DOC_BENEFIT_RATES_T",
                        "where ORG_ID=1 and DOCUMENT_NO=" + doc + " and RATE_CODE=" + second, null,
                        GlasDoc(doc, "BENEFIT_CODE=1", "GENDER=M", "ACTIVE=Y", "RATE=3", "AGE_TO=50", "RATE_CODE=" + second)));
                    Assert.Equal("3", Value("GLAS_DOC_BENEFIT_RATES_T", "RATE", "ORG_ID", 1, "DOCUMENT_NO", doc, "RATE_CODE", second));
                }
                finally { Remove("GLAS_DOC_BENEFIT_RATES_T", "ORG_ID", 1, "DOCUMENT_NO", doc); }
            });

            // Age slabs of a treaty benefit's rates, the same rules on the treaty's key.
            yield return new Case("DBServiceChildAgeSlab", http =>
            {
                // The treaty code is the case's own, so its slabs start from none.
                string treaty = FreeNumber("GLAS_TREATY_BENEFIT_RATES_T", "TREATY_CODE").ToString();
                // Positions matter to the edits below: 4 is GENDER, 8 AGE_TO and the last, 9,
                // RATE_CODE, left empty for numbering.
                Func<string, string, string[]> slab = (age, rate) => new[] { "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "BENEFIT_CODE=1",
                    "GENDER=M", "SMOKER_TYPE=N", "ACTIVE=Y", "RATE=" + rate, "AGE_TO=" + age, "RATE_CODE=" };
                try
                {
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildAgeSlab", "GLAS_TREATY_BENEFIT_RATES_T", new { snofield = "RATE_CODE" }, slab("30", "1"));
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildAgeSlab", "GLAS_TREATY_BENEFIT_RATES_T", new { snofield = "RATE_CODE" }, slab("60", "2"));
                    // 0 for the first slab, 30 + 1 = 31 for the one above it.
                    Assert.Equal("0", Value("GLAS_TREATY_BENEFIT_RATES_T", "AGE_FROM", "ORG_ID", 1, "TREATY_CODE", treaty, "RATE_CODE", first));
                    Assert.Equal("31", Value("GLAS_TREATY_BENEFIT_RATES_T", "AGE_FROM", "ORG_ID", 1, "TREATY_CODE", treaty, "RATE_CODE", second));
                    // Repeating AGE_TO 60 with another rate is refused by the duplicate check,
                    // with its own message rather than the bigger-slab one; the trailing space
                    // belongs to the message.
                    Assert.Equal("This Combination already exists ", Save(http, "DBServiceChildAgeSlab", "GLAS_TREATY_BENEFIT_RATES_T", new { snofield = "RATE_CODE" }, slab("60", "3")));
                    var update = slab("60", "4");
                    // The update names the saved rate code in place of the empty one.
                    update[update.Length - 1] = "RATE_CODE=" + second;
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAgeSlab", "GLAS_TREATY_BENEFIT_RATES_T",
                        "where ORG_ID=1 and TREATY_CODE=" + treaty + " and RATE_CODE=" + second, null, update));
                    Assert.Equal("4", Value("GLAS_TREATY_BENEFIT_RATES_T", "RATE", "ORG_ID", 1, "TREATY_CODE", treaty, "RATE_CODE", second));
                    // the first slab of the other gender starts at 0, not above the male slabs
                    var female = slab("70", "5");
                    female[4] = "GENDER=F";
                    int third = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildAgeSlab", "GLAS_TREATY_BENEFIT_RATES_T", new { snofield = "RATE_CODE" }, female);
                    Assert.Equal("0", Value("GLAS_TREATY_BENEFIT_RATES_T", "AGE_FROM", "ORG_ID", 1, "TREATY_CODE", treaty, "RATE_CODE", third));
                }
                finally { Remove("GLAS_TREATY_BENEFIT_RATES_T", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });

            // An agent's authority rewrites the agent's plan mapping (custom_field1) on save and update, and drops it on delete.
            yield return new Case("DBServiceChildAgentAuthority", http =>
            {
                // USER_ID comes from the authority table's numbers, so no seeded authority or plan
                // mapping shares it.
                string user = FreeNumber("AGENT_AUTHORITY_T", "USER_ID").ToString();
                string where = "where ORG_ID=1 and USER_ID=" + user + " and BRANCH_ID=1";
                try
                {
                    // custom_field1 lists plan ids separated by commas; 3,4 gives two plan mapping
                    // rows for the user.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildAgentAuthority", "AGENT_AUTHORITY_T", new { custom_field1 = "3,4" },
                        "ORG_ID=1", "BRANCH_ID=1", "USER_ID=" + user, "MAX_AMOUNT=1000", "UNLIMITED_CREDIT=N"));
                    Assert.Equal(2, Count("AGENT_PLAN_MAPPING", "ORG_ID", 1, "BRANCH_ID", 1, "USER_ID", user));
                    // The update's list of one id, 5, replaces both earlier mappings, leaving one
                    // row with TP_ID 5.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAgentAuthority", "AGENT_AUTHORITY_T", where, new { custom_field1 = "5" },
                        "ORG_ID=1", "BRANCH_ID=1", "USER_ID=" + user, "MAX_AMOUNT=2000", "UNLIMITED_CREDIT=N"));
                    Assert.Equal("5", Value("AGENT_PLAN_MAPPING", "TP_ID", "ORG_ID", 1, "BRANCH_ID", 1, "USER_ID", user));
                    Assert.Equal(1, Count("AGENT_PLAN_MAPPING", "ORG_ID", 1, "BRANCH_ID", 1, "USER_ID", user));
                    // Deleting the authority takes its plan mappings with it, as the two zero
                    // counts show.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildAgentAuthority", "AGENT_AUTHORITY_T", where,
                        "ORG_ID=1", "BRANCH_ID=1", "USER_ID=" + user));
                    Assert.Equal(0, Count("AGENT_PLAN_MAPPING", "ORG_ID", 1, "BRANCH_ID", 1, "USER_ID", user));
                    Assert.Equal(0, Count("AGENT_AUTHORITY_T", "ORG_ID", 1, "BRANCH_ID", 1, "USER_ID", user));
                }
                finally
                {
                    // Mappings go before the authority.
                    Remove("AGENT_PLAN_MAPPING", "ORG_ID", 1, "BRANCH_ID", 1, "USER_ID", user);
                    Remove("AGENT_AUTHORITY_T", "ORG_ID", 1, "BRANCH_ID", 1, "USER_ID", user);
                }
            });

            // A document's agents: one primary (AGENCY_TYPE P), whose save gives its supervisors (AgentSetup's designation form)
            // their commission rows (type O, levels O1 and O2) at the rates of the slab of the document's size (custom_field1);
            // deleting the primary drops them.
            yield return new Case("DBServiceChildAgentComission", http =>
            {
                // The document number is free in the agent table, so the primary rule meets no
                // seeded primary.
                string doc = FreeNumber("GLAS_DOC_AGENT_T", "DOCUMENT_NO").ToString();
                // Three numbers in a row above the highest agent id: the agent, its supervisor one
                // above, and the supervisor's own supervisor two above; the last gets no
                // designation row of its own.
                int first = FreeNumber("AM_AGENT_DESIGNATION_T", "AGENT_ID");
                string agent = first.ToString(), supervisor = (first + 1).ToString(), head = (first + 2).ToString();
                // Every row is a primary (AGENCY_TYPE P) at the rate the caller gives; sub product
                // 808001 matches the commission slab saved below.
                Func<string, string, string[]> row = (code, rate) => new[] { "ORG_ID=1", "BRANCH_ID=1", "PRODUCT_CODE=1", "SUB_PRODUCT_CODE=808001",
                    "TAKAFUL_TYPE=F", "DOCUMENT_TYPE=P", "RECORD_TYPE=O", "DOCUMENT_YEAR=2026", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0", "APPLICATION_ID=1",
                    "DOCUMENT_NO=" + doc, "AGENT_CODE=" + code, "AGENCY_TYPE=P", "COMMISION_TYPE=D", "COMMISSION_RATE=" + rate, "PARTNER_ID=1", "CHANNEL_ID=1",
                    "MODEL_ID=1", "DESIGNATION_ID=1" };
                try
                {
                    // A slab from 0 to 5000 on sub product 808001, so the document size of 1000
                    // sent later falls inside it.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBSerivceChildCommisionRates", "TK_COMMISSION_SLAB_T", null,
                        "ORG_ID=1", "APPLICATION_ID=1", "MAIN_PRODUCT_CODE=1", "SUB_PRODUCT_CODE=808001", "SLAB_ID=1", "FROM_SIZE=0", "TO_SIZE=5000"));
                    // The designation chain: the agent reports to the supervisor at level 1, and
                    // the supervisor to the head at level 2; these give the O1 and O2 rows checked
                    // below.
                    Assert.Equal("Record Saved Successfully", SavePlain(http, "AM_AGENT_DESIGNATION_T", null, "ORG_ID=1", "AGENT_ID=" + agent,
                        "PARTNER_ID=1", "CHANNEL_ID=1", "MODEL_ID=1", "DESIGNATION_ID=1", "SUPERVISOR_ID=" + supervisor, "SUPERVISOR_LEVEL_ID=1"));
                    Assert.Equal("Record Saved Successfully", SavePlain(http, "AM_AGENT_DESIGNATION_T", null, "ORG_ID=1", "AGENT_ID=" + supervisor,
                        "PARTNER_ID=1", "CHANNEL_ID=1", "MODEL_ID=1", "DESIGNATION_ID=2", "SUPERVISOR_ID=" + head, "SUPERVISOR_LEVEL_ID=2"));
                    // custom_field1 carries the document size, 1000.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildAgentComission", "GLAS_DOC_AGENT_T", new { custom_field1 = "1000" }, row(agent, "10")));
                    Assert.Equal(1, Count("GLAS_DOC_AGENT_T", "ORG_ID", 1, "DOCUMENT_NO", doc, "AGENT_CODE", agent, "AGENCY_TYPE", "P"));
                    // The supervisor gets an O1 row at rate 2 and the head an O2 row at rate 1,
                    // both of commission type O.
                    Assert.Equal(1, Count("GLAS_DOC_AGENT_T", "ORG_ID", 1, "DOCUMENT_NO", doc, "AGENT_CODE", supervisor, "AGENCY_TYPE", "O1", "COMMISION_TYPE", "O",
                        "COMMISSION_RATE", 2));
                    Assert.Equal(1, Count("GLAS_DOC_AGENT_T", "ORG_ID", 1, "DOCUMENT_NO", doc, "AGENT_CODE", head, "AGENCY_TYPE", "O2", "COMMISION_TYPE", "O",
                        "COMMISSION_RATE", 1));
                    // A second primary on the same document is refused even for another agent.
                    Assert.Equal("Primary Commission already exists", Save(http, "DBServiceChildAgentComission", "GLAS_DOC_AGENT_T", new { custom_field1 = "1000" },
                        row(head, "5")));
                    // The update raises the primary's rate from 10 to 12; the where text keys on
                    // document and agent.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAgentComission", "GLAS_DOC_AGENT_T",
                        "where ORG_ID=1 and DOCUMENT_NO=" + doc + " and AGENT_CODE=" + agent, null, row(agent, "12")));
                    Assert.Equal("12", Value("GLAS_DOC_AGENT_T", "COMMISSION_RATE", "ORG_ID", 1, "DOCUMENT_NO", doc, "AGENT_CODE", agent));
                    // Deleting the primary leaves no row on the document, so the O1 and O2 rows
                    // went with it.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildAgentComission", "GLAS_DOC_AGENT_T",
                        "where ORG_ID=1 and DOCUMENT_NO=" + doc + " and AGENT_CODE=" + agent, row(agent, "12")));
                    Assert.Equal(0, Count("GLAS_DOC_AGENT_T", "ORG_ID", 1, "DOCUMENT_NO", doc));
                }
                finally
                {
                    // Agent rows first, then the two designation rows made here and the slab,
                    // whose SLAB_ID goes as text.
                    Remove("GLAS_DOC_AGENT_T", "ORG_ID", 1, "DOCUMENT_NO", doc);
                    Remove("AM_AGENT_DESIGNATION_T", "ORG_ID", 1, "AGENT_ID", agent);
                    Remove("AM_AGENT_DESIGNATION_T", "ORG_ID", 1, "AGENT_ID", supervisor);
                    Remove("TK_COMMISSION_SLAB_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 1, "SUB_PRODUCT_CODE", 808001, "SLAB_ID", "1");
                }
            });

            // Salary impact ranges: a new range starts above the last one's end; IMPACT is at most 100.
            yield return new Case("DBServiceChildAgentCompensationSetup", http =>
            {
                // CHANNEL_ID is the case's own, so its ranges start from none.
                int channel = FreeKey("AM_SALARY_VALID_IMPACT_T", "CHANNEL_ID");
                // Position 5 is RECORD_ID, empty for numbering and replaced for the update.
                Func<string, string, string, string[]> range = (from, to, impact) => new[] { "ORG_ID=1", "CHANNEL_ID=" + channel, "MODEL_ID=1", "POLICY_ID=1",
                    "DESIGNATION_ID=1", "RECORD_ID=", "IMPACT_CATEGORY=PRD", "NUMBER_FROM=" + from, "NUMBER_TO=" + to, "IMPACT=" + impact };
                try
                {
                    int id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildAgentCompensationSetup", "AM_SALARY_VALID_IMPACT_T", new { snofield = "RECORD_ID" },
                        range("1", "10", "50"));
                    // A range from 5 starts inside the saved 1 to 10, not above its end, so it is
                    // refused.
                    Assert.Equal("Number From should be greater than previous Number To", Save(http, "DBServiceChildAgentCompensationSetup", "AM_SALARY_VALID_IMPACT_T",
                        new { snofield = "RECORD_ID" }, range("5", "20", "40")));
                    var update = range("1", "10", "60");
                    update[5] = "RECORD_ID=" + id;
                    // The update keeps the range and raises IMPACT from 50 to 60, within the limit
                    // of 100.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAgentCompensationSetup", "AM_SALARY_VALID_IMPACT_T",
                        "where ORG_ID=1 and RECORD_ID=" + id, null, update));
                    Assert.Equal("60", Value("AM_SALARY_VALID_IMPACT_T", "IMPACT", "ORG_ID", 1, "RECORD_ID", id));
                }
                finally { Remove("AM_SALARY_VALID_IMPACT_T", "ORG_ID", 1, "CHANNEL_ID", channel); }
            });

            // A pending registration's ACTIVE sets its user's ACTIVE; once approved or refused (IS_APPROVED set) only ACTIVE may change.
            yield return new Case("DBServiceChildAgentRegistration", http =>
            {
                int agent = FreeKey("AGENT_REGISTRATION_T", "AGENT_ID");
                // NewUser inserts the user with ACTIVE '1', so the later read of '0' can only come
                // from the registration update.
                string user = Db.NewUser("Agent@12345");
                // IS_APPROVED empty marks a pending registration; ACTIVE N is sent each time.
                Func<string, string, string[]> reg = (name, approved) => new[] { "AGENT_ID=" + agent, "USERNAME=" + user, "AGENT_NAME=" + name,
                    "EMAIL=agent@example.com", "CONTACT=03001234567", "IS_APPROVED=" + approved, "ACTIVE=N" };
                string where = "where AGENT_ID=" + agent + " and USERNAME=" + user;
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildAgentRegistration", "AGENT_REGISTRATION_T", null, reg("Agent One", "")));
                    Assert.Equal(1, Count("AGENT_REGISTRATION_T", "AGENT_ID", agent, "AGENT_NAME", "Agent One", "CREATED_BY", "admin"));
                    // The registration is still pending, so this update is accepted: IS_APPROVED
                    // becomes N and the ACTIVE N it carries turns the user's ACTIVE from 1 to 0.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAgentRegistration", "AGENT_REGISTRATION_T", where, null, reg("Agent One", "N")));
                    Assert.Equal("0", Db.Field(user, "ACTIVE"));
                    // Now that IS_APPROVED is set, a changed name is refused and the stored name
                    // stays.
                    Assert.Equal("Record can't be updated.", Update(http, "DBServiceChildAgentRegistration", "AGENT_REGISTRATION_T", where, null, reg("Agent Two", "N")));
                    Assert.Equal("Agent One", Value("AGENT_REGISTRATION_T", "AGENT_NAME", "AGENT_ID", agent));
                }
                finally
                {
                    // The registration goes before its user.
                    Remove("AGENT_REGISTRATION_T", "AGENT_ID", agent);
                    Remove("SM_USERS_T", "USERNAME", user);
                }
            });

            // A level 1 productivity bonus is at most 100 percent.
            yield return new Case("DBServiceChildAgtL1ProductivityBonus", http =>
            {
                // CHANNEL_ID of the case's own, so the count below sees only its rows.
                int channel = FreeKey("AM_AGT_L1_PRDCT_BONUS_T", "CHANNEL_ID");
                Func<string, string[]> bonus = pct => new[] { "ORG_ID=1", "CHANNEL_ID=" + channel, "MODEL_ID=1", "POLICY_ID=1", "DESIGNATION_ID=1",
                    "TARGET_AMOUNT=100000", "TARGET_FREQUENCY=M", "BONUS_PERCENTAGE=" + pct };
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildAgtL1ProductivityBonus", "AM_AGT_L1_PRDCT_BONUS_T", null, bonus("40")));
                    // The row at 150 percent is refused, so one row remains, as the count after
                    // the update shows.
                    Assert.Equal("Commission Percentage value cannot be greater than 100", Save(http, "DBServiceChildAgtL1ProductivityBonus", "AM_AGT_L1_PRDCT_BONUS_T", null, bonus("150")));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAgtL1ProductivityBonus", "AM_AGT_L1_PRDCT_BONUS_T",
                        "where ORG_ID=1 and CHANNEL_ID=" + channel, null, bonus("45")));
                    Assert.Equal("45", Value("AM_AGT_L1_PRDCT_BONUS_T", "BONUS_PERCENTAGE", "ORG_ID", 1, "CHANNEL_ID", channel));
                    Assert.Equal(1, Count("AM_AGT_L1_PRDCT_BONUS_T", "ORG_ID", 1, "CHANNEL_ID", channel));
                }
                finally { Remove("AM_AGT_L1_PRDCT_BONUS_T", "ORG_ID", 1, "CHANNEL_ID", channel); }
            });

            // The same persistency ratio range twice is refused.
            yield return new Case("DBServiceChildAgtL1SalaryPersistency", http =>
            {
                int channel = FreeKey("AM_AGT_L1_PERS_BONUS_T", "CHANNEL_ID");
                Func<string, string[]> ratio = bonus => new[] { "ORG_ID=1", "CHANNEL_ID=" + channel, "MODEL_ID=1", "POLICY_ID=1",
                    "PERSISTENCY_RATIO_FROM=80", "PERSISTENCY_RATIO_TO=90", "PERSISTENCY_BONUS=" + bonus };
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildAgtL1SalaryPersistency", "AM_AGT_L1_PERS_BONUS_T", null, ratio("5")));
                    // The same 80 to 90 range with another bonus is refused.
                    Assert.Equal("Same Ratio From And To Already Exists", Save(http, "DBServiceChildAgtL1SalaryPersistency", "AM_AGT_L1_PERS_BONUS_T", null, ratio("6")));
                    // The update on the one row changes its bonus from 5 to 7.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAgtL1SalaryPersistency", "AM_AGT_L1_PERS_BONUS_T",
                        "where ORG_ID=1 and CHANNEL_ID=" + channel, null, ratio("7")));
                    Assert.Equal("7", Value("AM_AGT_L1_PERS_BONUS_T", "PERSISTENCY_BONUS", "ORG_ID", 1, "CHANNEL_ID", channel));
                }
                finally { Remove("AM_AGT_L1_PERS_BONUS_T", "ORG_ID", 1, "CHANNEL_ID", channel); }
            });

            // An alteration comment names its document by the ILAS key; a key without the takaful type is refused.
            yield return new Case("DBServiceChildAlterationComments", http =>
            {
                // DOCUMENT_NO of the case's own in the comments table.
                string doc = FreeNumber("IL_DOC_ALT_COMMENTS_T", "DOCUMENT_NO").ToString();
                // Position 4 is TAKAFUL_TYPE and position 12 SERIAL_NO, left empty for numbering.
                Func<string, string, string[]> comment = (type, text) => new[] { "ORG_ID=1", "BRANCH_ID=1", "MAIN_PRODUCT_CODE=1", "SUB_PRODUCT_CODE=1",
                    "TAKAFUL_TYPE=" + type, "DOCUMENT_TYPE=P", "RECORD_TYPE=O", "DOCUMENT_YEAR=2026", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0", "APPLICATION_ID=1",
                    "DOCUMENT_NO=" + doc, "SERIAL_NO=", "COMMENTS=" + text };
                try
                {
                    int serial = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildAlterationComments", "IL_DOC_ALT_COMMENTS_T", new { snofield = "SERIAL_NO" },
                        comment("F", "Address changed"));
                    // An empty takaful type is refused with the class's message.
                    Assert.Equal("InsuType not found", Save(http, "DBServiceChildAlterationComments", "IL_DOC_ALT_COMMENTS_T", new { snofield = "SERIAL_NO" },
                        comment("", "No type")));
                    var update = comment("F", "Address and phone changed");
                    // The update names the saved serial.
                    update[12] = "SERIAL_NO=" + serial;
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildAlterationComments", "IL_DOC_ALT_COMMENTS_T",
                        "where ORG_ID=1 and DOCUMENT_NO=" + doc + " and SERIAL_NO=" + serial, null, update));
                    Assert.Equal("Address and phone changed", Value("IL_DOC_ALT_COMMENTS_T", "COMMENTS", "ORG_ID", 1, "DOCUMENT_NO", doc, "SERIAL_NO", serial));
                }
                finally { Remove("IL_DOC_ALT_COMMENTS_T", "ORG_ID", 1, "DOCUMENT_NO", doc); }
            });

            // An alteration type maps to a matrix once.
            yield return new Case("DBServiceChildAlterationTypesMatrixMapping", http =>
            {
                string matrix = FreeNumber("GL_ALT_TYPE_MATRIX_MAP_T", "MATRIX_ID").ToString();
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildAlterationTypesMatrixMapping", "GL_ALT_TYPE_MATRIX_MAP_T", null,
                        "ORG_ID=1", "APPLICATION_ID=1", "MATRIX_ID=" + matrix, "ALTERATION_TYPE=SA", "TAKAFUL_TYPE=F", "EXECUTION_ORDER=1"));
                    Assert.Equal(1, Count("GL_ALT_TYPE_MATRIX_MAP_T", "ORG_ID", 1, "MATRIX_ID", matrix, "ALTERATION_TYPE", "SA"));
                    // The same matrix and alteration type with another execution order is refused,
                    // so the order plays no part in the duplicate check.
                    Assert.Equal("Record already exists.", Save(http, "DBServiceChildAlterationTypesMatrixMapping", "GL_ALT_TYPE_MATRIX_MAP_T", null,
                        "ORG_ID=1", "APPLICATION_ID=1", "MATRIX_ID=" + matrix, "ALTERATION_TYPE=SA", "TAKAFUL_TYPE=F", "EXECUTION_ORDER=2"));
                }
                finally { Remove("GL_ALT_TYPE_MATRIX_MAP_T", "ORG_ID", 1, "MATRIX_ID", matrix); }
            });

            // One line of business per application.
            yield return new Case("DBServiceChildApplicationLOBMapping", http =>
            {
                string app = FreeNumber("SM_APPLICATION_LOB_MAP_T", "APPLICATION_ID").ToString();
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildApplicationLOBMapping", "SM_APPLICATION_LOB_MAP_T", null,
                        "ORG_ID=1", "APPLICATION_ID=" + app, "LOB=LIFE"));
                    // A second line of business for the same application is refused on save.
                    Assert.Equal("Line of business mapping already exist for this application ", Save(http, "DBServiceChildApplicationLOBMapping",
                        "SM_APPLICATION_LOB_MAP_T", null, "ORG_ID=1", "APPLICATION_ID=" + app, "LOB=HEALTH"));
                    // An update of the one row to HEALTH is accepted, so the rule stops a second
                    // row, not a change of the first.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildApplicationLOBMapping", "SM_APPLICATION_LOB_MAP_T",
                        "where ORG_ID=1 and APPLICATION_ID=" + app, null, "ORG_ID=1", "APPLICATION_ID=" + app, "LOB=HEALTH"));
                    Assert.Equal("HEALTH", Value("SM_APPLICATION_LOB_MAP_T", "LOB", "ORG_ID", 1, "APPLICATION_ID", app));
                }
                finally { Remove("SM_APPLICATION_LOB_MAP_T", "ORG_ID", 1, "APPLICATION_ID", app); }
            });

            // A bank's four-letter abbreviation and its name are unique.
            yield return new Case("DBServiceChildBank", http =>
            {
                // The abbreviation is the first four characters of a Unique value in capitals and
                // the name another Unique value, so neither meets a seeded bank.
                string abbr = Unique("").Substring(0, 4).ToUpper(), name = Unique("Bank");
                int code = 0;
                try
                {
                    code = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildBank", "GL_BANK_SETUP_T", new { snofield = "BANK_CODE" },
                        "ORG_ID=1", "BANK_CODE=", "ABBREVIATION=" + abbr, "BANK_NAME=" + name, "BANK_TYPE=C");
                    Assert.Equal(1, Count("GL_BANK_SETUP_T", "BANK_CODE", code, "ABBREVIATION", abbr, "BANK_NAME", name));
                    // The same abbreviation with a new name is refused.
                    Assert.Equal("A bank with this abbreviation already exists.", Save(http, "DBServiceChildBank", "GL_BANK_SETUP_T", new { snofield = "BANK_CODE" },
                        "ORG_ID=1", "BANK_CODE=", "ABBREVIATION=" + abbr, "BANK_NAME=" + name + "X", "BANK_TYPE=C"));
                    // The update keys on BANK_CODE alone and changes the type from C to S.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildBank", "GL_BANK_SETUP_T", "where BANK_CODE=" + code, null,
                        "ORG_ID=1", "BANK_CODE=" + code, "ABBREVIATION=" + abbr, "BANK_NAME=" + name, "BANK_TYPE=S"));
                    Assert.Equal("S", Value("GL_BANK_SETUP_T", "BANK_TYPE", "BANK_CODE", code));
                }
                finally { Remove("GL_BANK_SETUP_T", "BANK_CODE", code); }
            });

            // The bank setup checks, on update, the e-mail and numbers it is given.
            yield return new Case("DBServiceChildBankSetup", http =>
            {
                string abbr = Unique("").Substring(0, 4).ToUpper(), name = Unique("Bank");
                int code = 0;
                // The lambda reads code when called, so the first save sends BANK_CODE=0 under
                // snofield and the updates send the number it returned.
                Func<string, string[]> bank = email => new[] { "ORG_ID=1", "BANK_CODE=" + code, "ABBREVIATION=" + abbr, "BANK_NAME=" + name,
                    "EMAIL=" + email, "FAX_NUMBER=042-111-222", "CONTACT_NUMBER=+92 300 1234567" };
                try
                {
                    code = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildBankSetup", "GL_BANK_SETUP_T", new { snofield = "BANK_CODE" }, bank("info@bank.example"));
                    Assert.Equal(1, Count("GL_BANK_SETUP_T", "BANK_CODE", code, "BANK_NAME", name, "EMAIL", "info@bank.example"));
                    // An e-mail without an @ is refused on update.
                    Assert.Equal("Invalid Email Address", Update(http, "DBServiceChildBankSetup", "GL_BANK_SETUP_T", "where BANK_CODE=" + code, null, bank("info.bank")));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildBankSetup", "GL_BANK_SETUP_T", "where BANK_CODE=" + code, null, bank("desk@bank.example")));
                    Assert.Equal("desk@bank.example", Value("GL_BANK_SETUP_T", "EMAIL", "BANK_CODE", code));
                }
                finally { Remove("GL_BANK_SETUP_T", "BANK_CODE", code); }
            });

            // A knock-off's bank line (its mandatory dimensions: none in the seed).
            yield return new Case("DBServiceChildBankandAdjustment", http =>
            {
                // KNOCKOFF_ID of the case's own.
                int knockoff = FreeKey("KNOCKOFF_BANK_DETAILS", "KNOCKOFF_ID");
                // KO_SR_NO is fixed at 1 and the instrument number reuses the knockoff id;
                // organisation and amount come from the caller.
                Func<string, string, string[]> line = (org, amount) => new[] { "ORG_ID=" + org, "BRANCH_ID=1", "KNOCKOFF_ID=" + knockoff, "KO_SR_NO=1",
                    "INSTRUMENT_TYPE=CHQ", "INSTRUMENT_NUMBER=" + knockoff, "INSTRUMENT_AMOUNT=" + amount, "BANK_CODE=1" };
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildBankandAdjustment", "KNOCKOFF_BANK_DETAILS", null, line("1", "500")));
                    Assert.Equal(1, Count("KNOCKOFF_BANK_DETAILS", "ORG_ID", 1, "KNOCKOFF_ID", knockoff, "INSTRUMENT_AMOUNT", 500, "CREATED_BY", "admin"));
                    // The update changes the amount from 500 to 700 under the full key.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildBankandAdjustment", "KNOCKOFF_BANK_DETAILS",
                        "where ORG_ID=1 and BRANCH_ID=1 and KNOCKOFF_ID=" + knockoff + " and KO_SR_NO=1", null, line("1", "700")));
                    Assert.Equal("700", Value("KNOCKOFF_BANK_DETAILS", "INSTRUMENT_AMOUNT", "ORG_ID", 1, "KNOCKOFF_ID", knockoff));
                }
                finally { Remove("KNOCKOFF_BANK_DETAILS", "ORG_ID", 1, "KNOCKOFF_ID", knockoff); }
            });

            // Relation-wise family limits of a group health benefit (seed: document 808001, member limit 10000, peril limit
            // 50000): with the member limit they stay within the peril limit.
            yield return new Case("DBServiceChildBenGHBenFamily", http =>
            {
                // Only DETAIL_CODE, relation and amount vary; DETAIL_CODE goes empty for
                // numbering.
                Func<string, string, string, string[]> limit = (detail, relation, amount) => new[] { "ORG_ID=1", "BRANCH_ID=1", "PRODUCT_CODE=1",
                    "SUB_PRODUCT_CODE=1", "TAKAFUL_TYPE=G", "DOCUMENT_TYPE=P", "RECORD_TYPE=O", "DOCUMENT_YEAR=2026", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0",
                    "APPLICATION_ID=1", "DOCUMENT_NO=808001", "GH_BENEFIT_CODE=1", "PLAN_CODE=1", "DETAIL_CODE=" + detail, "RELATION_CODE=" + relation,
                    "FAM_BENEFIT_LIMIT=" + amount };
                try
                {
                    int detail = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildBenGHBenFamily", "GHAS_DOC_BENEFIT_FAM_LIMIT_T",
                        new { snofield = "DETAIL_CODE" }, limit("", "1", "20000"));
                    Assert.Equal(1, Count("GHAS_DOC_BENEFIT_FAM_LIMIT_T", "ORG_ID", 1, "DOCUMENT_NO", "808001", "DETAIL_CODE", detail, "FAM_BENEFIT_LIMIT", 20000));
                    // The saved 20000 plus a new 30000 plus the member limit of 10000 makes 60000,
                    // above the peril limit of 50000, so the second relation is refused.
                    Assert.Equal("Sum of all family benefit limit and member limit i-e 60000 can not exceed Peril Limit 50000.", Save(http, "DBServiceChildBenGHBenFamily",
                        "GHAS_DOC_BENEFIT_FAM_LIMIT_T", new { snofield = "DETAIL_CODE" }, limit("", "2", "30000")));
                    // Raised to 40000, the one row plus the member limit makes 50000, equal to the
                    // peril limit, and the update is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildBenGHBenFamily", "GHAS_DOC_BENEFIT_FAM_LIMIT_T",
                        "where ORG_ID=1 and DOCUMENT_NO=808001 and DETAIL_CODE=" + detail, null, limit(detail.ToString(), "1", "40000")));
                    Assert.Equal("40000", Value("GHAS_DOC_BENEFIT_FAM_LIMIT_T", "FAM_BENEFIT_LIMIT", "ORG_ID", 1, "DOCUMENT_NO", "808001", "DETAIL_CODE", detail));
                }
                finally { Remove("GHAS_DOC_BENEFIT_FAM_LIMIT_T", "ORG_ID", 1, "DOCUMENT_NO", "808001"); }
            });

            // OPD and maternity are not both marked on one benefit.
            yield return new Case("DBServiceChildBenefit", http =>
            {
                int benefit = FreeKey("GLAS_BENEFIT_SETUP_T", "BENEFIT_CODE");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildBenefit", "GLAS_BENEFIT_SETUP_T", null,
                        "ORG_ID=1", "APPLICATION_ID=1", "BENEFIT_CODE=" + benefit, "BENEFIT_DESC=" + Unique("Opd"), "IS_OPD=Y", "IS_MATERNITY=N"));
                    // The refused row takes the next code, benefit + 1, so it cannot clash with
                    // the saved one; the finally block removes both.
                    Assert.Equal("Either OPD or Maternity may be marked as YES.", Save(http, "DBServiceChildBenefit", "GLAS_BENEFIT_SETUP_T", null,
                        "ORG_ID=1", "APPLICATION_ID=1", "BENEFIT_CODE=" + (benefit + 1), "BENEFIT_DESC=" + Unique("Both"), "IS_OPD=Y", "IS_MATERNITY=Y"));
                    // The update swaps the marks, OPD off and maternity on, which keeps one mark
                    // only.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildBenefit", "GLAS_BENEFIT_SETUP_T", "where ORG_ID=1 and BENEFIT_CODE=" + benefit, null,
                        "ORG_ID=1", "APPLICATION_ID=1", "BENEFIT_CODE=" + benefit, "IS_OPD=N", "IS_MATERNITY=Y"));
                    Assert.Equal("Y", Value("GLAS_BENEFIT_SETUP_T", "IS_MATERNITY", "ORG_ID", 1, "BENEFIT_CODE", benefit));
                }
                finally
                {
                    Remove("GLAS_BENEFIT_SETUP_T", "ORG_ID", 1, "BENEFIT_CODE", benefit);
                    Remove("GLAS_BENEFIT_SETUP_T", "ORG_ID", 1, "BENEFIT_CODE", benefit + 1);
                }
            });

            // A sub product's benefit mapping (the upload utility's benefit mapping setup) saves and updates with no checks.
            yield return new Case("DBServiceChildBenefitMapping", http =>
            {
                int sub = FreeKey("GLAS_SUB_PROD_BENEFIT_MAP_T", "SUB_PRODUCT_CODE");
                try
                {
                    // Benefit 3 with mapping type R and an age range of 18 to 60.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildBenefitMapping", "GLAS_SUB_PROD_BENEFIT_MAP_T", null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=1", "SUB_PRODUCT_CODE=" + sub, "BENEFIT_CODE=3", "MAPPING_TYPE=R", "MIN_AGE=18", "MAX_AGE=60"));
                    // The update, keyed on sub product and benefit, raises MAX_AGE from 60 to 65.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildBenefitMapping", "GLAS_SUB_PROD_BENEFIT_MAP_T",
                        "where ORG_ID=1 and SUB_PRODUCT_CODE=" + sub + " and BENEFIT_CODE=3", null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=1", "SUB_PRODUCT_CODE=" + sub, "BENEFIT_CODE=3", "MAPPING_TYPE=R", "MIN_AGE=18", "MAX_AGE=65"));
                    Assert.Equal("65", Value("GLAS_SUB_PROD_BENEFIT_MAP_T", "MAX_AGE", "ORG_ID", 1, "SUB_PRODUCT_CODE", sub, "BENEFIT_CODE", 3));
                }
                finally { Remove("GLAS_SUB_PROD_BENEFIT_MAP_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 1, "SUB_PRODUCT_CODE", sub); }
            });

            // Sum-insured slabs of a treaty benefit's requirements: SUM_INSURED_FROM is the slab below's top.
            yield return new Case("DBServiceChildBenefitRequirements", http =>
            {
                string treaty = FreeNumber("GLAS_TREATY_BEN_REQ_MAP_T", "TREATY_CODE").ToString();
                // Position 6 is HD_CODE, empty for numbering.
                Func<string, string[]> slab = to => new[] { "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "BENEFIT_CODE=1",
                    "UNDWT_BASIS=M", "SUM_INSURED_TO=" + to, "HD_CODE=" };
                try
                {
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildBenefitRequirements", "GLAS_TREATY_BEN_REQ_MAP_T", new { snofield = "HD_CODE" }, slab("100000"));
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildBenefitRequirements", "GLAS_TREATY_BEN_REQ_MAP_T", new { snofield = "HD_CODE" }, slab("500000"));
                    // The first slab starts at 0 and the second at 100000, the top of the one
                    // below without adding one, unlike the age slabs.
                    Assert.Equal("0", Value("GLAS_TREATY_BEN_REQ_MAP_T", "SUM_INSURED_FROM", "ORG_ID", 1, "TREATY_CODE", treaty, "HD_CODE", first));
                    Assert.Equal("100000", Value("GLAS_TREATY_BEN_REQ_MAP_T", "SUM_INSURED_FROM", "ORG_ID", 1, "TREATY_CODE", treaty, "HD_CODE", second));
                    // 300000 would lie under the existing slab up to 500000, so it is refused.
                    Assert.Equal("Bigger slab already exists", Save(http, "DBServiceChildBenefitRequirements", "GLAS_TREATY_BEN_REQ_MAP_T", new { snofield = "HD_CODE" }, slab("300000")));
                    var update = slab("600000");
                    update[6] = "HD_CODE=" + second;
                    // The top slab's update to 600000 is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildBenefitRequirements", "GLAS_TREATY_BEN_REQ_MAP_T",
                        "where ORG_ID=1 and TREATY_CODE=" + treaty + " and HD_CODE=" + second, null, update));
                    Assert.Equal("600000", Value("GLAS_TREATY_BEN_REQ_MAP_T", "SUM_INSURED_TO", "ORG_ID", 1, "TREATY_CODE", treaty, "HD_CODE", second));
                }
                finally { Remove("GLAS_TREATY_BEN_REQ_MAP_T", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });

            // Age slabs inside a sum-insured slab and underwriting code: AGE_FROM is one past the slab below's top (1 for the first).
            yield return new Case("DBServiceChildBenefitRequirementsAgeWise", http =>
            {
                string treaty = FreeNumber("GLAS_TREATY_BEN_REQ_DTL_MAP_T", "TREATY_CODE").ToString();
                // Position 5 is UW_CODE and 8 DTL_CODE, empty for numbering.
                Func<string, string[]> slab = age => new[] { "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "BENEFIT_CODE=1",
                    "HD_CODE=1", "UW_CODE=1", "ACTIVE=Y", "AGE_TO=" + age, "DTL_CODE=" };
                try
                {
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildBenefitRequirementsAgeWise", "GLAS_TREATY_BEN_REQ_DTL_MAP_T",
                        new { snofield = "DTL_CODE" }, slab("40"));
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildBenefitRequirementsAgeWise", "GLAS_TREATY_BEN_REQ_DTL_MAP_T",
                        new { snofield = "DTL_CODE" }, slab("60"));
                    // 1 for the first slab, 40 + 1 = 41 for the second.
                    Assert.Equal("1", Value("GLAS_TREATY_BEN_REQ_DTL_MAP_T", "AGE_FROM", "ORG_ID", 1, "TREATY_CODE", treaty, "DTL_CODE", first.ToString()));
                    Assert.Equal("41", Value("GLAS_TREATY_BEN_REQ_DTL_MAP_T", "AGE_FROM", "ORG_ID", 1, "TREATY_CODE", treaty, "DTL_CODE", second.ToString()));
                    // 50 lies under the slab up to 60 and is refused.
                    Assert.Equal("Bigger slab already exists", Save(http, "DBServiceChildBenefitRequirementsAgeWise", "GLAS_TREATY_BEN_REQ_DTL_MAP_T",
                        new { snofield = "DTL_CODE" }, slab("50")));
                    var update = slab("65");
                    update[8] = "DTL_CODE=" + second;
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildBenefitRequirementsAgeWise", "GLAS_TREATY_BEN_REQ_DTL_MAP_T",
                        "where ORG_ID=1 and TREATY_CODE=" + treaty + " and DTL_CODE=" + second, null, update));
                    Assert.Equal("65", Value("GLAS_TREATY_BEN_REQ_DTL_MAP_T", "AGE_TO", "ORG_ID", 1, "TREATY_CODE", treaty, "DTL_CODE", second.ToString()));
                    // the first slab of another underwriting code in the same sum-insured slab starts at 1 again
                    var other = slab("70");
                    other[5] = "UW_CODE=2";
                    int third = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildBenefitRequirementsAgeWise", "GLAS_TREATY_BEN_REQ_DTL_MAP_T",
                        new { snofield = "DTL_CODE" }, other);
                    Assert.Equal("1", Value("GLAS_TREATY_BEN_REQ_DTL_MAP_T", "AGE_FROM", "ORG_ID", 1, "TREATY_CODE", treaty, "DTL_CODE", third.ToString()));
                }
                finally { Remove("GLAS_TREATY_BEN_REQ_DTL_MAP_T", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });

            // One death benefit per application.
            yield return new Case("DBServiceChildBenefitSetup", http =>
            {
                // APPLICATION_ID of the case's own, so no seeded death benefit blocks the first
                // save.
                string app = FreeNumber("BENEFIT_TYPE_T", "APPLICATION_ID").ToString();
                Func<string, string[]> type = code => new[] { "ORG_ID=1", "APPLICATION_ID=" + app, "BENEFIT_TYPE_CODE=" + code, "BENEFIT_TYPE_TITLE=Death",
                    "DEATH_BENEFIT=Y", "ACTIVE=Y" };
                try
                {
                    int code = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildBenefitSetup", "BENEFIT_TYPE_T", new { snofield = "BENEFIT_TYPE_CODE" }, type(""));
                    // A second death benefit for the same application is refused.
                    Assert.Equal("A Benefit is already saved with Death Benefit = Yes.  Only one Death Benefit is allowed.", Save(http, "DBServiceChildBenefitSetup",
                        "BENEFIT_TYPE_T", new { snofield = "BENEFIT_TYPE_CODE" }, type("")));
                    var update = type(code.ToString());
                    // Position 3 is the title; the update keeps DEATH_BENEFIT Y on the one row and
                    // is accepted.
                    update[3] = "BENEFIT_TYPE_TITLE=Death on duty";
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildBenefitSetup", "BENEFIT_TYPE_T",
                        "where ORG_ID=1 and APPLICATION_ID=" + app + " and BENEFIT_TYPE_CODE=" + code, null, update));
                    Assert.Equal(1, Count("BENEFIT_TYPE_T", "ORG_ID", 1, "APPLICATION_ID", app, "BENEFIT_TYPE_TITLE", "Death on duty"));
                }
                finally { Remove("BENEFIT_TYPE_T", "ORG_ID", 1, "APPLICATION_ID", app); }
            });

            // A COA level is longer than the level above it.
            yield return new Case("DBServiceChildCOAStructure", http =>
            {
                // A free ORG_ID gives the case a chart of its own; the finally block removes every
                // level under it.
                int org = FreeKey("COA_LEVEL_DEFINITION_T", "ORG_ID");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildCOAStructure", "COA_LEVEL_DEFINITION_T", null,
                        "ORG_ID=" + org, "LEVEL_ID=1", "LEVEL_DESCRIPTION=Main", "LEVEL_LENGTH=2"));
                    // Level 2 at length 2 is not longer than level 1's 2, so it is refused.
                    Assert.Equal("Level Lenght must be greater than previous level's level length", Save(http, "DBServiceChildCOAStructure", "COA_LEVEL_DEFINITION_T", null,
                        "ORG_ID=" + org, "LEVEL_ID=2", "LEVEL_DESCRIPTION=Sub", "LEVEL_LENGTH=2"));
                    // At length 4 the same level is accepted.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildCOAStructure", "COA_LEVEL_DEFINITION_T", null,
                        "ORG_ID=" + org, "LEVEL_ID=2", "LEVEL_DESCRIPTION=Sub", "LEVEL_LENGTH=4"));
                    // An update to 5 is accepted, still above level 1's 2.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildCOAStructure", "COA_LEVEL_DEFINITION_T",
                        "where ORG_ID=" + org + " and LEVEL_ID=2", null, "ORG_ID=" + org, "LEVEL_ID=2", "LEVEL_DESCRIPTION=Sub", "LEVEL_LENGTH=5"));
                    Assert.Equal("5", Value("COA_LEVEL_DEFINITION_T", "LEVEL_LENGTH", "ORG_ID", org, "LEVEL_ID", 2));
                }
                finally { Remove("COA_LEVEL_DEFINITION_T", "ORG_ID", org); }
            });

            // A sub product charge's minimum stays below its maximum.
            yield return new Case("DBServiceChildChargesMapping", http =>
            {
                int sub = FreeKey("GLAS_SUB_PRODUCT_CHARGES_T", "SUB_PRODUCT_CODE");
                Func<string, string, string[]> charge = (min, max) => new[] { "ORG_ID=1", "MAIN_PRODUCT_CODE=1", "SUB_PRODUCT_CODE=" + sub, "CHARGE_CODE=1",
                    "CHARGE_RATE=2", "MIN_AMOUNT=" + min, "MAX_AMOUNT=" + max };
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildChargesMapping", "GLAS_SUB_PRODUCT_CHARGES_T", null, charge("10", "100")));
                    // The check runs on update: a minimum of 100 above a maximum of 10 is refused.
                    Assert.Equal("Minimum amount must always be less than the Maximum Amount.", Update(http, "DBServiceChildChargesMapping", "GLAS_SUB_PRODUCT_CHARGES_T",
                        "where ORG_ID=1 and SUB_PRODUCT_CODE=" + sub + " and CHARGE_CODE=1", null, charge("100", "10")));
                    // 10 below 200 is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildChargesMapping", "GLAS_SUB_PRODUCT_CHARGES_T",
                        "where ORG_ID=1 and SUB_PRODUCT_CODE=" + sub + " and CHARGE_CODE=1", null, charge("10", "200")));
                    Assert.Equal("200", Value("GLAS_SUB_PRODUCT_CHARGES_T", "MAX_AMOUNT", "ORG_ID", 1, "SUB_PRODUCT_CODE", sub, "CHARGE_CODE", 1));
                }
                finally { Remove("GLAS_SUB_PRODUCT_CHARGES_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", sub); }
            });

            // A claim's attachment with its file stamps the required document's receive date; no document pending, the claim
            // (seed: claim 808001 of 2026, status R, its one document cleared) moves to status I.
            yield return new Case("DBServiceChildClaimAttachment", http =>
            {
                // Claim 808001 of 2026 and attachment code 1 are seeded rows the case writes
                // against.
                Func<string, string[]> attachment = path => new[] { "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=1", "SUB_PRODUCT_CODE=1", "CLAIM_YEAR=2026",
                    "CLAIM_NO=808001", "ATTACHMENT_CODE=1", "FILE_PATH=" + path };
                try
                {
                    // Saving with a file path stamps the required document's receive date and
                    // moves the claim from R to I.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildClaimAttachment", "TK_CLAIM_ATTACHMENT_T", null, attachment("Uploads/Claims/death.pdf")));
                    Assert.Equal(1, Count("TK_CLAIM_ATTACHMENT_T", "ORG_ID", 1, "CLAIM_NO", "808001", "ATTACHMENT_CODE", 1, "FILE_PATH", "Uploads/Claims/death.pdf"));
                    Assert.NotEqual("", Value("TK_CLAIM_REQ_DOCUMENTS_T", "RECEIVE_DATE", "ORG_ID", 1, "CLAIM_NO", "808001", "CLAIM_YEAR", "2026", "ATTACHMENT_CODE", 1));
                    Assert.Equal("I", Value("TK_CLAIM_INTIMATION_T", "CLAIM_STATUS", "ORG_ID", 1, "CLAIM_NO", "808001", "CLAIM_YEAR", "2026"));
                    // The update changes only the path.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildClaimAttachment", "TK_CLAIM_ATTACHMENT_T",
                        "where ORG_ID=1 and CLAIM_NO=808001 and CLAIM_YEAR=2026 and ATTACHMENT_CODE=1", null, attachment("Uploads/Claims/death2.pdf")));
                    Assert.Equal("Uploads/Claims/death2.pdf", Value("TK_CLAIM_ATTACHMENT_T", "FILE_PATH", "ORG_ID", 1, "CLAIM_NO", "808001", "ATTACHMENT_CODE", 1));
                }
                finally
                {
                    // The attachment goes, the receive date is emptied and the status set back to
                    // R, so the seeded claim is again pending with its document unreceived.
                    Remove("TK_CLAIM_ATTACHMENT_T", "ORG_ID", 1, "CLAIM_NO", "808001", "CLAIM_YEAR", "2026");
                    Db.Execute("update TK_CLAIM_REQ_DOCUMENTS_T set RECEIVE_DATE = null where ORG_ID = 1 and CLAIM_NO = '808001' and CLAIM_YEAR = '2026'");
                    Db.Execute("update TK_CLAIM_INTIMATION_T set CLAIM_STATUS = 'R' where ORG_ID = 1 and CLAIM_NO = '808001' and CLAIM_YEAR = '2026'");
                }
            });
        }
    }
}
