/*
 * Lists the upload setups for claim live data, sub ledger types, agent partner branches, advice
 * types, taxes, banks and partner structures. The claim setups share one set of parent keys passed
 * as JSON through ExtraUploadValues. Each one refers to the same claim by its full number and is
 * checked by year and short number. The tax setups form a chain in which each step passes the
 * codes of the steps before it as extra values: regime, then tax code, then jurisdiction, then tax
 * detail. The partner setups take their parent ids as cells instead of extra values.
 */
using System.Collections.Generic;

namespace FenleRex.Tests
{
    public partial class UploadUtilityTests
    {
        /// <summary>Setups of ZealUploadUtilityService.cs (claims live data, sub ledger type), ZealUploadUtilityService.TaxAndBank.cs (claim settlement, agent partner
        /// branch, advice type, tax, bank) and ZealUploadUtilityService.PartnerRegions.cs (partner group, region, area). The claim setups take claim
        /// GF2026DT009101 (claim 009101 of 2026) of the seed's application 13, branch 1, sub product 1301 and benefit 1; the
        /// tax setups regime, tax code and jurisdiction 9101; the partner setups partner 9101.</summary>
        static IEnumerable<Setup> SetupsOfClaimsTax()
        {
            // A JSON object of the parent keys, not the comma list used elsewhere. The five claim
            // live setups below all pass it.
            const string claim = "{\"ORG_ID\":1,\"BRANCH_ID\":1,\"APPLICATION_ID\":13,\"SUB_PRODUCT_CODE\":1301}";

            // This setup passes no extra values. The org, application, branch and sub product are
            // given as cells instead, and the claim number is given only in its short form,
            // "009101".
            yield return new Setup("Claim Required Documents",
                    R("Org", "Application", "Branch", "Sub product", "Claim no", "Attachment code", "Status", "Description", "Remarks"),
                    R("1", "13", "1", "1301", "009101", 9101, "P", "Upload test 1 document", "Upload test 1 remarks"))
                .Row("TK_CLAIM_REQ_DOCUMENTS_T", "ORG_ID", 1, "CLAIM_NO", "009101", "ATTACHMENT_CODE", 9101);

            // The claim number cell holds the full number. The checked row finds it split into
            // CLAIM_YEAR "2026" and CLAIM_NO "009101". The dates here are written as dd-MMM-yyyy.
            yield return new Setup("Claim Live Data",
                    R("CLAIM_NO", "POLICY_NO", "INSURED_ID/ITEM_NO", "CLAIM_ISSUE_DATE", "CLAIM_REPORTING_DATE", "EVENT_DATE", "REPORTED_BY",
                      "REPORTED_RELATION", "EVENT_PLACE", "LOSS_TYPE", "LOSS_NATURE", "CAUSE_OF_LOSS", "PROXIMATE_CAUSE", "REPORTED_EMAIL",
                      "EVENT_COUNTRY", "EVENT_STATE"),
                    R("GF2026DT009101", "Upload test 1 policy", "1", "05-Jan-2026", "04-Jan-2026", "01-Jan-2026", "Upload test 1 reporter",
                      "SELF", "Karachi", "1", "N", "Upload test 1 cause", "Upload test 1 proximate cause", "ut1@example.com", "1", "1"))
                .With("ExtraUploadValues", claim)
                .Row("TK_CLAIM_INTIMATION_T", "ORG_ID", 1, "CLAIM_YEAR", "2026", "CLAIM_NO", "009101");

            // The benefit cell is "1", which is checked as BENEFIT_CODE 1. The claim amount of
            // 18000 lies under the sum insured of 20000.
            yield return new Setup("Claim Benefit Live Data",
                    R("CLAIM_NO", "BENEFIT_CODE", "SUM_INSURED", "CLAIM_AMOUNT", "CLAIM STATUS"),
                    R("GF2026DT009101", "1", "20000", "18000", "A"))
                .With("ExtraUploadValues", claim)
                .Row("TK_CLAIM_BENEFITS_T", "ORG_ID", 1, "CLAIM_YEAR", "2026", "CLAIM_NO", "009101", "BENEFIT_CODE", 1);

            // Only updates the claim's benefit row when it exists (none does here): it leaves no row of its own.
            yield return new Setup("Claim Retention Live",
                    R("CLAIM_NO", "BENEFIT_CODE", "RETENTION_CLAIM_AMOUNT", "QUOTA_SHARE_AMOUNT"),
                    R("GF2026DT009101", "1", "9000", "9000"))
                .With("ExtraUploadValues", claim);

            // The assessment of 18000 is split into a retention of 9000 and a quota share of 9000,
            // and 9000 + 9000 = 18000.
            yield return new Setup("Claim Assessment Live Data",
                    R("CLAIM_NO", "BENEFIT_CODE", "ASSESSMENT_STATUS", "ASSESSMENT_DATE", "ASSESSMENT_AMOUNT", "RETENTION_CLAIM_AMOUNT", "QUOTA_SHARE_AMOUNT"),
                    R("GF2026DT009101", "1", "A", "06-Jan-2026", "18000", "9000", "9000"))
                .With("ExtraUploadValues", claim)
                .Row("TK_CLAIM_ASSESSMENT_T", "ORG_ID", 1, "CLAIM_YEAR", "2026", "CLAIM_NO", "009101", "BENEFIT_CODE", 1);

            // The settlement keeps the same figures: 18000 is settled, as 9000 retention plus 9000
            // quota share. It is checked by the same claim and benefit keys as the assessment.
            yield return new Setup("Claim Settlement Live Data",
                    R("CLAIM_NO", "BENEFIT_CODE", "SETTLEMENT_DATE", "SETTLEMENT_AMOUNT", "RETENTION_CLAIM_AMOUNT", "QUOTA_SHARE_AMOUNT", "PAYEE_TYPE",
                      "BRANCH_TYPE", "PAYEE_NAME", "EX-GRATIA TAG", "PAYMENT_SOURCES"),
                    R("GF2026DT009101", "1", "07-Jan-2026", "18000", "9000", "9000", "C", "M", "Upload test 1 payee", "N", "B"))
                .With("ExtraUploadValues", claim)
                .Row("TK_CLAIM_SETTLEMENT_T", "ORG_ID", 1, "CLAIM_YEAR", "2026", "CLAIM_NO", "009101", "BENEFIT_CODE", 1);

            // The code and type cells become the key, SL_TYPE "LOC" with SL_CODE "9101", both as
            // text.
            yield return new Setup("Sub Ledger Type", R("Code", "Type", "Description", "Auto tag", "Active"), R("9101", "LOC", "Upload test 1 location", "N", "Y"))
                .Row("GL_SUBLEDGER_ACCOUNTS", "ORG_ID", 1, "SL_TYPE", "LOC", "SL_CODE", "9101");

            // The partner and agent are passed through their own With keys, PartnerId and AgentId,
            // instead of ExtraUploadValues. The single cell is the branch id. All three ids are
            // checked.
            yield return new Setup("Agent Partner Branch", R("Branch id"), R(1))
                .With("PartnerId", "9101").With("AgentId", "1")
                .Row("AM_AGENT_PARTNER_BRANCHES_T", "ORG_ID", 1, "PARTNER_ID", 9101, "AGENT_ID", 1, "BRANCH_ID", 1);

            // The advice type "U91" is the uploaded key and is checked directly.
            yield return new Setup("Advice Type",
                    R("Advice type", "Description", "Target voucher type", "Payment type", "Knock-off tag", "Auto tag", "Active"),
                    R("U91", "Upload test 1 advice", "JV", "N", "N", "N", "Y"))
                .Row("GL_ADVICE_TYPE_T", "ORG_ID", 1, "ADVICE_TYPE", "U91");

            // The regime is found by description. The tax setups below refer to it as 9101 through
            // their extra values.
            yield return new Setup("Regime Setup", R("Description", "Active"), R("Upload test 1 regime", "Y"))
                .Row("GL_TAX_REGIME_SETUP_T", "ORG_ID", 1, "DESCRIPTION", "Upload test 1 regime");

            // The single extra value is the regime, and it is checked as REGIME_ID together with
            // the tax name.
            yield return new Setup("Tax Setup", R("Tax name", "Type", "Active"), R("Upload test 1 tax", "W", "Y"))
                .With("ExtraUploadValues", "9101")
                .Row("GL_TAX_SETUP_T", "ORG_ID", 1, "REGIME_ID", 9101, "TAX_NAME", "Upload test 1 tax");

            // Two extra values: regime 9101 and tax code 9101, matching the two setups above.
            yield return new Setup("Tax Jusrisdictions Setup", R("Description", "Active"), R("Upload test 1 jurisdiction", "Y"))
                .With("ExtraUploadValues", "9101,9101")
                .Row("GL_TAX_JURISDICTION_SETUP_T", "ORG_ID", 1, "REGIME_ID", 9101, "TAX_CODE", 9101, "JURISDICTION_DESCRIPTION", "Upload test 1 jurisdiction");

            // Three extra values: regime, tax code and jurisdiction. The check uses only the last
            // two and the description. The rate of 5 applies from 01-Jan-2026 to 31-Dec-2026.
            yield return new Setup("Tax Detail Setup",
                    R("Description", "COA code", "Rate", "Tax recovery", "Effective start date", "Effective end date"),
                    R("Upload test 1 tax detail", "1301107", "5", "0", "01-Jan-2026", "31-Dec-2026"))
                .With("ExtraUploadValues", "9101,9101,9101")
                .Row("GL_TAX_SETUP_DETAIL_T", "ORG_ID", 1, "TAX_CODE", 9101, "JURISDICTION_ID", 9101, "DESCRIPTION", "Upload test 1 tax detail");

            // The row is found by its abbreviation, "UT91", instead of by the bank name.
            yield return new Setup("Bank Setup", R("Bank name", "Abbreviation"), R("Upload test 1 bank", "UT91"))
                .Row("GL_BANK_SETUP_T", "ORG_ID", 1, "ABBREVIATION", "UT91");

            // The extra value is the bank, checked as BANK_CODE "9101" in text form. The ten cells
            // give the branch's contact and location details.
            yield return new Setup("Branch Setup",
                    R("Branch name", "Branch type", "Contact person", "Contact number", "Fax number", "Email", "Country", "State", "City", "Address"),
                    R("Upload test 1 bank branch", "M", "Upload test 1 contact", "0300", "0301", "ut1@example.com", "1", "1", "Karachi", "Upload test 1 address"))
                .With("ExtraUploadValues", "9101")
                .Row("GL_BANK_BRANCH_SETUP_T", "ORG_ID", 1, "BANK_CODE", "9101", "BRANCH_NAME", "Upload test 1 bank branch");

            // The partner id is a cell of the data row, not an extra value. The group is found by
            // the partner and the group name.
            yield return new Setup("Partner Group Setup", R("Partner id", "Group name"), R(9101, "Upload test 1 group"))
                .Row("AM_PARTNER_GROUP_T", "ORG_ID", 1, "PARTNER_ID", 9101, "GROUP_NAME", "Upload test 1 group");

            // The group id cell, 1, is the PARTNER_GROUP_ID the region is checked under.
            yield return new Setup("Partner Region Setup", R("Partner id", "Group id", "Region name"), R(9101, 1, "Upload test 1 region"))
                .Row("AM_PARTNER_REGION_T", "ORG_ID", 1, "PARTNER_ID", 9101, "PARTNER_GROUP_ID", 1, "PARTNER_REGION_NAME", "Upload test 1 region");

            // The area takes partner 9101, group 1 and region 1 as cells, and all of them are
            // checked along with the area name.
            yield return new Setup("Partner Area Setup", R("Partner id", "Group id", "Region id", "Area name"), R(9101, 1, 1, "Upload test 1 area"))
                .Row("AM_PARTNER_AREA_T", "ORG_ID", 1, "PARTNER_ID", 9101, "PARTNER_GROUP_ID", 1, "PARTNER_REGION_ID", 1, "PARTNER_AREA_NAME", "Upload test 1 area");
        }
    }
}
