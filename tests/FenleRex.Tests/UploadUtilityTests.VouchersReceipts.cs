using System.Collections.Generic;
using System.Linq;

namespace FenleRex.Tests
{
    public partial class UploadUtilityTests
    {
        /// <summary>Setups of ZealUploadUtilityService.16-.26 (vouchers, advices, receipts, illustrations and the small HR and partner setups).
        /// The voucher and advice lines are keyed by voucher (advice) numbers of their own (1297xx, type JV, fiscal year
        /// 2026); the header of "Header" takes 129709, above the others, so that a voucher number generated meanwhile
        /// (the next after the highest, month first) is none of them. Rows with generated numbers are keyed by their text.</summary>
        static IEnumerable<Setup> SetupsOfVouchersReceipts()
        {
            yield return new Setup("Competency List", R("Org", "Competency", "Competency Name", "List Name", "List Description", "Status"),
                    R("1", 9701, "Upload test 7 competency", "Upload test 7 list", "Upload test 7 list description", "1"))
                .Row("HR_COMPETENCY_LIST_T", "ORG_ID", 1, "COMPETENCY_ID", 9701);
            yield return new Setup("Rating Class Setup", R("Org", "Code", "Description", "Active"), R("1", "", "Upload test 7 rating class", "Y"))
                .Row("IL_RATING_CLASS_SETUP_T", "ORG_ID", 1, "RATING_CLASS_DESC", "Upload test 7 rating class");
            // an employee id of its own (no seeded employee), the seeded annual leave
            yield return new Setup("Leave Count Setup", R("Employee Id", "Employee Name", "Leave Type", "Leave Type Name", "Leave Year", "Leave Count"),
                    R(9701, "Upload test 7", "1", "Annual Leave", "2026", 5))
                .Row("LM_LEAVECOUNT_T", "ORG_ID", 1, "EMPLOYEE_ID", 9701);
            yield return new Setup("Partner Branches Setup", R("Partner", "Branch Name", "Org Branch", "Extra Information", "Agency Branch", "Group", "Region", "Area",
                    "Manual Code", "Banca Category", "RM Code", "RM Name", "Default"),
                    R(9701, "Upload test 7 branch", "1", "Upload test 7 information", 1, 1, "1", 1, "UT97", "A", "RM97", "Upload test 7 manager", "N"))
                .Row("AM_PARTNER_BRANCHES_T", "ORG_ID", 1, "PARTNER_ID", 9701, "PARTNER_BRANCH_NAME", "Upload test 7 branch");
            yield return new Setup("Partner Referee Setup", R("Partner", "Employee Id", "Employee Name"), R(9701, "9701", "Upload test 7 referee"))
                .Row("AM_PARTNER_REFREE_T", "ORG_ID", 1, "PARTNER_ID", 9701, "EMP_ID", "9701");
            // ExtraUploadValues: payroll, payroll period
            yield return new Setup("Upload Filer List", R("CNIC"), R("97019-7019701-7"))
                .With("ExtraUploadValues", "9701,9701")
                .Row("UPLOAD_FILER_L_PAYLOAD_T", "ORG_ID", 1, "CNIC", "97019-7019701-7");
            // ExtraUploadValues: org, bulk receipt batch, branch, application (individual life)
            yield return new Setup("Bulk PR", R("PR Date", "Policy No", "Drawn Bank", "Drawn Branch", "Instrument Date", "Instrument No", "Instrument Type", "Blank",
                    "Clear Comments", "Regular Amount", "Bank Account", "Topup Amount", "Remarks", "Clear Tag", "Error"),
                    R("01-Dec-2026", "UT97-POL-0001", "Upload test 7 bank", "Upload test 7 branch", "01-Dec-2026", "970001", "CHQ", "", "Upload test 7 comments",
                        970, "1", 0, "Upload test 7 bulk receipt", "N", ""))
                .With("ExtraUploadValues", "1,9701,1,13")
                .Row("IL_PR_UPLOAD_T", "ORG_ID", 1, "BULK_PR_ID", 9701);

            // ledger vouchers: the header alone, lines of a voucher named in ExtraUploadValues (org, branch, number, type,
            // fiscal year) or in the row, and a whole voucher numbered by the program
            yield return new Setup("Header", R("Voucher Date", "Amount", "Org", "Branch", "Voucher Type", "Fiscal Year", "Voucher No", "Description", "Status", "Ref No"),
                    R("01-Dec-2026", 970, "1", "1", "JV", "2026", "129709", "Upload test 7 header", "D", "JV-2026-129709"))
                .Row("GL_VOUCHER_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 1, "VOUCHER_TYPE", "JV", "FISCAL_YEAR", "2026", "VOUCHER_NO", "129709");
            yield return new Setup("Single_Detail", R("Sr No", "Cost Center", "Description", "COA", "Debit", "Credit", "Currency", "Rate", "Debit FC", "Credit FC",
                    "Instrument Type", "Instrument Date", "Instrument No", "Narration", "Manual", "Tax Detail", "Ref Dtl", "Drawn On", "Cheque No", "Knockoff Ref",
                    "Policy Year", "Policy No", "Endorsement", "Claim No", "BU", "LOB", "Location", "Employee", "Channel", "Agent", "Offset COA"),
                    R(1, "01", "Upload test 7 single detail", "1301001", 970, "", "PKR", 1, 970, 0, "CHQ", "01-Dec-2026", "970001", "Upload test 7 cheque", "N", "", "",
                        "Upload test 7 branch", "970001", "UT97", "", "", "", "", "01", "IL", "HO", "", "", "", ""))
                .With("ExtraUploadValues", "1,1,129702,JV,2026")
                .Row("GL_VOUCHER_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "VOUCHER_TYPE", "JV", "FISCAL_YEAR", "2026", "VOUCHER_NO", "129702");
            yield return new Setup("Single_SL", R("Detail Sr No", "SL Sr No", "Cost Center", "COA", "SL Type", "SL Code", "SL Description", "Debit", "Credit",
                    "Currency", "Rate", "Debit FC", "Credit FC", "Document Reference", "Knockoff Amount"),
                    R(1, 1, "01", "1301001", "CLT", "9701", "Upload test 7 single SL", 970, "", "PKR", 1, 970, 0, "", ""))
                .With("ExtraUploadValues", "1,1,129703,JV,2026")
                .Row("GL_SUB_LEDGER_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "VOUCHER_TYPE", "JV", "FISCAL_YEAR", "2026", "VOUCHER_NO", "129703");
            yield return new Setup("SL", R("Org", "Branch", "Voucher Type", "Fiscal Year", "Voucher No", "Detail Sr No", "SL Sr No", "Cost Center", "COA", "SL Type",
                    "SL Code", "SL Description", "Debit", "Credit", "Currency", "Rate", "Debit FC", "Credit FC", "Document Reference", "Knockoff Amount"),
                    R("1", "1", "JV", "2026", "129704", 1, 1, "01", "1301001", "CLT", "9701", "Upload test 7 bulk SL", 970, "", "PKR", 1, 970, 0, "", ""))
                .Row("GL_SUB_LEDGER_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "VOUCHER_TYPE", "JV", "FISCAL_YEAR", "2026", "VOUCHER_NO", "129704");
            // a line with its sub-ledger and an offset line with its own
            yield return new Setup("Single_Voucher", R("Remarks", "COA", "SL Type", "SL Code", "Cost Center", "BU", "LOB", "Location", "Employee", "Policy No",
                    "Policy Year", "Channel", "Agent", "Claim No", "Instrument Type", "Instrument No", "Instrument Date", "Debit", "Credit", "Offset COA",
                    "Offset SL Type", "Offset SL Code", "Tax Detail"),
                    R("Upload test 7 single voucher", "1301001", "CLT", "9701", "01", "01", "IL", "HO", "", "", "", "", "", "", "CHQ", "970001", "01-Dec-2026",
                        970, "", "1301101", "CLT", "9702", ""))
                .With("ExtraUploadValues", "1,1,129705,JV,2026")
                .Row("GL_VOUCHER_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "VOUCHER_TYPE", "JV", "FISCAL_YEAR", "2026", "VOUCHER_NO", "129705")
                .Row("GL_SUB_LEDGER_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "VOUCHER_TYPE", "JV", "FISCAL_YEAR", "2026", "VOUCHER_NO", "129705");
            // the voucher number and reference are generated (VOUCHER_NO, VOUCHER_REFERENCE): keyed by the texts of the row;
            // ExtraUploadValues: org, branch
            yield return new Setup("Bulk_Voucher", R("Key", "Voucher Date", "Amount", "Voucher Type", "Description", "Sr No", "Line Description", "Cost Center",
                    "COA", "Offset COA", "Debit", "Credit", "Instrument Type", "Instrument No", "Instrument Date", "Narration", "Tax Detail", "BU", "LOB",
                    "Location", "Employee", "Policy No", "Policy Year", "Channel", "Agent", "Claim No", "SL Type", "SL Code", "SL Sr No", "SL Description",
                    "SL Debit", "SL Credit"),
                    R("UT97", "01-Dec-2026", 970, "JV", "Upload test 7 bulk voucher", 1, "Upload test 7 bulk voucher line", "01", "1301001", "1301101", 970, "",
                        "CHQ", "970001", "01-Dec-2026", "Upload test 7 cheque", "", "01", "IL", "HO", "", "", "", "", "", "", "CLT", "9701", 1,
                        "Upload test 7 bulk voucher SL", 970, ""))
                .With("ExtraUploadValues", "1,1")
                .Row("GL_VOUCHER_HEADER_T", "ORG_ID", 1, "VOUCHER_DESCRIPTION", "Upload test 7 bulk voucher")
                .Row("GL_VOUCHER_DETAIL_T", "ORG_ID", 1, "ROW_DESCRIPTION", "Upload test 7 bulk voucher line")
                .Row("GL_SUB_LEDGER_DETAIL_T", "ORG_ID", 1, "SL_DESCRIPTION", "Upload test 7 bulk voucher SL");

            // advices (type SP, seeded): ExtraUploadValues org, branch, number, type, fiscal year; a line without a
            // sub-ledger writes the detail, its offset a sub-ledger line
            yield return new Setup("Advice Detail", R("COA", "SL Type", "SL Code", "Description", "Debit", "Credit", "Cost Center", "BU", "LOB", "Location",
                    "Employee", "Channel", "Agent", "Offset COA", "Offset SL Type", "Offset SL Code"),
                    R("1301001", "", "", "Upload test 7 advice detail", 970, "", "01", "01", "IL", "HO", "", "", "", "1301101", "CLT", "9701"))
                .With("ExtraUploadValues", "1,1,129711,SP,2026")
                .Row("GL_ADVICE_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "ADVICE_TYPE", "SP", "FISCAL_YEAR", "2026", "ADVICE_NO", "129711")
                .Row("GL_ADVICE_SUB_LEDGER_T", "ORG_ID", 1, "BRANCH_ID", 1, "ADVICE_TYPE", "SP", "FISCAL_YEAR", "2026", "ADVICE_NO", "129711");
            yield return new Setup("Advice SL", R("Cost Center", "COA", "SL Type", "SL Code", "Description", "Debit", "Credit", "BU", "LOB", "Location", "Employee",
                    "Channel", "Agent"),
                    R("01", "1301001", "CLT", "9701", "Upload test 7 advice SL", 970, "", "01", "IL", "HO", "", "", ""))
                .With("ExtraUploadValues", "1,1,129712,SP,2026")
                .Row("GL_ADVICE_SUB_LEDGER_T", "ORG_ID", 1, "BRANCH_ID", 1, "ADVICE_TYPE", "SP", "FISCAL_YEAR", "2026", "ADVICE_NO", "129712");

            // receipts: a receipt needs a posted individual life proposal and a drawn bank (GL_BANK_SETUP_T) that the one-row
            // upload can't make; a row whose drawn bank isn't set up goes to the upload log with its error, and the upload
            // passes (ExtraUploadValues: org, branch, application)
            yield return new Setup("Bulk Receipt", R("Receipt Date", "Policy No", "Drawn Bank", "Drawn Branch", "Instrument Type", "Instrument No", "Instrument Date",
                    "Bank Account", "Regular Amount", "Topup Amount", "Remarks", "Clear Tag", "Clear Comments"),
                    R("01-Dec-2026", "UT97-IL-0001", "UT97", "Upload test 7 branch", "CHQ", "970001", "01-Dec-2026", "1", 970, 0, "Upload test 7 bulk receipt", "N", ""))
                .With("ExtraUploadValues", "1,1,13")
                .Row("IL_PR_UPLOAD_LOG_T", "ORG_ID", 1, "POLICY_NO", "UT97-IL-0001");
            // clearance changes receipts that exist (IL_PR_HEADER_T by PR number); a status tag other than CL, DO, CN, HL
            // leaves the row alone, so this one writes nothing
            yield return new Setup("Bulk Clearance", R("PR NO", "Status Comment", "Status Tag"), R("UT97-PR-0001", "Upload test 7 clearance", "NA"))
                .With("ExtraUploadValues", "1,1,13");
            // knock-off only updates and removes the lines of a knock-off made before (BULK_KO_DETAIL_T); knock-off 9701 has
            // none, so this one writes nothing (ExtraUploadValues: org, knock-off, branch)
            yield return new Setup("Bulk KnockOff", R("KO_SR_NO", "SL_TYPE", "SL_CODE", "O/S_AMOUNT (A-B)", "PARTIAL_AMOUNT", "PAYMENT_MODE", "INSTRUMENT_NUMBER",
                    "INCOME_TAX_CODE_1", "INCOME_TAX_VALUE_1", "GST_TAX_CODE_2", "GST_TAX_VALUE_2", "PROVISIONAL_TAX_CODE_3", "PROVISIONAL_TAX_VALUE_3",
                    "GENERAL_COA_ADJ_CODE", "GENERAL_COA_ADJ_VALUE"),
                    R(1, "CLT", "9701", 970, "", "Online", "", "", "", "", "", "", "", "", ""))
                .With("ExtraUploadValues", "1,9701,1");

            // bulk illustration batch 9701 of plan 1301 (ExtraUploadValues: org, batch, branch, application, main product,
            // sub product): 77 columns, the life assured, the beneficiary (converted to a proposal) and the needs analysis
            var head = new object[] { "TITLE", "NAME1", "MIDDLE_NAME1", "LAST_NAME1", "DOB1", "AGE1", "MOBILE_NO", "CNIC_NO", "GENDER1", "PAYMENT_TERM", "POLICY_TERM",
                "BASIC_CONTRIBUTION_MODAL", "COMM_DATE", "TOTAL_CONTRIBUTION_MODAL", "PAYMENT_MODE", "COVER_MULTIPLE", "SUM_COVERED_INDEXATION",
                "CONTRIBUTION_INDEXATION", "NO_OF_PERSONS", "BLANK", "CONVERT_TO_PROPOSAL", "BENEFICIARY_NAME", "BENEFICIARY_CNIC", "BENEFICIARY_DOB",
                "BENEFICIARY_PERCENTAGE", "BENEFICIARY_RELATION", "GUARDIAN_NAME", "GUARDIAN_CNIC_NO", "GUARDIAN_DOB", "GUARDIAN_RELATION_CODE" }
                .Concat(Enumerable.Range(30, 46).Select(i => (object)("NEEDS_" + i))).Concat(new object[] { "EMAIL_ADDRESS" }).ToArray();
            var row = new object[] { "1", "Upload test 7", "", "Illustration", "01-Jan-1990", 36, "03009700001", "97019-7019701-1", "M", 10, 10, 1000, "01-Dec-2026",
                1000, "Y", 5, 0, 0, 1, "", "Y", "Upload test 7 beneficiary", "97019-7019701-2", "01-Jan-1985", 100, "1", "", "", "", "" }
                .Concat(Enumerable.Repeat((object)"", 46)).Concat(new object[] { "upload7@example.com" }).ToArray();
            yield return new Setup("Bulk Illustration", head, row)
                .With("ExtraUploadValues", "1,9701,1,13,13,1301")
                .Row("BULK_POSDTL_T", "ORG_ID", 1, "BULK_POS_ID", 9701);
        }
    }
}
