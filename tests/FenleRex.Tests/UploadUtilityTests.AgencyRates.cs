/*
 * Lists upload-test cases as a lazy sequence of Setup values, one per upload sheet, grouped by the
 * service part whose setups they cover. Each case pairs a sheet name with a header row and one
 * data row built by R, and may add a comma-separated "ExtraUploadValues" string through With. Each
 * case then names a table in Row with column-value pairs that start with ORG_ID 1. Most of the
 * other pairs repeat a description or code from the data row or the extra values, so the expected
 * record can be told apart from others.
 */
using System.Collections.Generic;

namespace FenleRex.Tests
{
    public partial class UploadUtilityTests
    {
        /// <summary>Setups of ZealUploadUtilityService.AgenciesAndRequirements.cs (accounts, requirements, agencies, agents), ZealUploadUtilityService.SubProductBenefitRates.cs and ZealUploadUtilityService.IndexationAndTreaty.cs (sub
        /// product rates and loadings, treaty requirements and rates). The rate rows go to the seeded plan (13/1301) or treaty
        /// (1/1) under a benefit, class, channel or basis of their own (95xx), so that no other reader of those rows meets them.</summary>
        static IEnumerable<Setup> SetupsOfAgencyRates()
        {
            // ZealUploadUtilityService.AgenciesAndRequirements.cs
            yield return new Setup("Account Detail Setup", R("Matrix Id", "Description", "Variable Name", "COA Code", "Sub Ledger Type", "Sub Ledger Code", "Active"),
                    R("9501", "Upload test 5 account detail", "UT5_VARIABLE", "9501", "", "", "Y"))
                .Row("GL_ACCOUNT_MATRIX_DTL_T", "ORG_ID", 1, "MATRIX_ID", "9501", "VARIABLE_NAME", "UT5_VARIABLE");
            // Has no extra upload values, so the expected row rests only on ORG_ID and the
            // description typed in the sheet.
            yield return new Setup("Value Set Setup", R("Description", "Active"), R("Upload test 5 value set", "Y"))
                .Row("PF_VALUESETS_T", "ORG_ID", 1, "VALUESET_DESC", "Upload test 5 value set");
            // The two extra values reappear in the row as APPLICATION_ID "11", given as text, and
            // REQ_TYPE_CODE 95, given as a number; each value keeps the type written here.
            yield return new Setup("Requirement Setup", R("Description", "Short Description", "Active", "Remarks"), R("Upload test 5 requirement", "UT5", "Y", "Upload test 5"))
                .With("ExtraUploadValues", "11,95")
                .Row("GLAS_UNDWT_REQ_SETUP_T", "ORG_ID", 1, "APPLICATION_ID", "11", "REQ_TYPE_CODE", 95, "DESCRIPTION", "Upload test 5 requirement");
            // Adds 9501 as a third extra value after the requirement's "11,95", and only that
            // third value is checked, as REQ_CODE, beside the description.
            yield return new Setup("Requirement Detail Setup", R("Description", "Short Description", "Active", "Remarks"), R("Upload test 5 requirement detail", "UT5", "Y", "Upload test 5"))
                .With("ExtraUploadValues", "11,95,9501")
                .Row("GLAS_UNDWT_REQ_DTL_SETUP_T", "ORG_ID", 1, "REQ_CODE", 9501, "DESCRIPTION", "Upload test 5 requirement detail");
            // Takes no extra values; the overriding rate "2.5" and the reference go in as text
            // cells, and only the description is checked.
            yield return new Setup("Agency Setup", R("Description", "Active", "Overriding Rate", "Reference No", "Remarks"), R("Upload test 5 agency", "Y", "2.5", "UT5-REF", "Upload test 5"))
                .Row("TK_AGENCY_SETUP_T", "ORG_ID", 1, "AGENCY_DESC", "Upload test 5 agency");
            // Dates are written day first ("31/12/2026" can only be read that way). The single
            // extra value 9501 reappears as the expected AGENCY_CODE.
            yield return new Setup("Agency Structure Setup", R("Level Description", "Level Length", "Overriding Rate", "Effective Start Date", "Effective End Date"),
                    R("Upload test 5 level", "2", "1.5", "01/01/2026", "31/12/2026"))
                .With("ExtraUploadValues", "9501")
                .Row("AGENT_LEVEL_DEFINITION_T", "ORG_ID", 1, "AGENCY_CODE", 9501, "LEVEL_DESCRIPTION", "Upload test 5 level");
            // Extra value "11" is checked as APPLICATION_ID, and the template file name and Y/N
            // flags travel only in the sheet.
            yield return new Setup("Doc Printing Setup", R("Description", "Active", "Template Type", "Template Name", "Claim Tag", "Show After Lock", "Reprint Tag"),
                    R("Upload test 5 template", "Y", "P", "UploadTest5.rdlc", "N", "N", "N"))
                .With("ExtraUploadValues", "11")
                .Row("DOC_PRINTING_SETUP_T", "ORG_ID", 1, "APPLICATION_ID", "11", "DOC_PRINTING_DESC", "Upload test 5 template");
            // The extra value 9501 is not part of the expected row, which is found by agent name
            // alone.
            yield return new Setup("Agent Setup", R("Agent Name", "Commission Rate", "Commission Flat", "Active", "Direct Agent", "Broker", "Gender", "Phone No", "Address", "Reference No", "Remarks"),
                    R("Upload test 5 agent", "5", "0", "Y", "Y", "N", "M", "0300-9500000", "Upload test 5 street", "UT5-REF", "Upload test 5"))
                .With("ExtraUploadValues", "9501")
                .Row("TK_AGENT_SETUP_T", "ORG_ID", 1, "AGENT_DESC", "Upload test 5 agent");
            // Agent Id 9501 and Parent Agent 9502 are grid cells. The row checks AGENCY_CODE 9501
            // from the extra value as a number and AGENT_ID "9501" from the grid as text.
            yield return new Setup("Agent Hierarchy Setup", R("Agent Id", "Parent Agent", "Agent Level", "Effective Start Date", "Effective End Date"),
                    R("9501", "9502", "1", "01/01/2026", "31/12/2026"))
                .With("ExtraUploadValues", "9501")
                .Row("AGENT_HIERARCHY_T", "ORG_ID", 1, "AGENCY_CODE", 9501, "AGENT_ID", "9501");

            // ZealUploadUtilityService.SubProductBenefitRates.cs
            yield return new Setup("Sub Product Setup", R("Description", "Short Description", "Age Basis", "Default Renewal Days", "Starting Sequence No", "Default Commission Rate",
                    "Cont Margin", "Wakala Fees", "Expected Claim", "Last Age Index", "Sum Covered Index", "Contribution Index", "Investment Income", "Max Maturity Age",
                    "Beneficiary Tag", "Reinsurer Type", "Reinsurer Sub Code", "Reinsurer Effective Date", "Cost Center Code", "Profit Center Code"),
                    R("Upload test 5 sub product", "UT5", "N", "30", "1", "5", "10", "2", "50", "0", "0", "0", "4", "65", "N", "P", "1", "01/01/2026", "9501", "9501"))
                .With("ExtraUploadValues", "13,13")
                .Row("GLAS_SUB_PRODUCT_SETUP_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 13, "DESCRIPTION", "Upload test 5 sub product");
            // The sheet gives Default as lower-case "n" while the expected DEFAULT_TAG is "N", so
            // this case holds only if the stored flag is upper case. 9501 is both the third extra
            // value and the Benefit cell, and it is expected under SUB_PRODUCT_CODE and
            // BENEFIT_CODE alike.
            yield return new Setup("Benefit Mapping Setup", R("Benefit", "Mapping Type", "Default", "Class Type", "Post Retirement", "Remarks", "Term Wise"),
                    R("9501", "R", "n", "a", "n", "Upload test 5 mapping", "N"))
                .With("ExtraUploadValues", "13,13,9501")
                .Row("GLAS_SUB_PROD_BENEFIT_MAP_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 9501, "BENEFIT_CODE", 9501, "DEFAULT_TAG", "N");
            // Of the four extra values, 1301 and 9501 are checked as SUB_PRODUCT_CODE and
            // BENEFIT_CODE. The leading "13,13" is not in the row.
            yield return new Setup("Benefit Rates Setup", R("Sum Insured To", "Age To", "Smoker Type", "Gender", "Rate", "Flat Amount", "Active"),
                    R("950000", "65", "N", "m", "2.5", "0", "Y"))
                .With("ExtraUploadValues", "13,13,1301,9501")
                .Row("GLAS_SUB_PROD_BENEFIT_RATES_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "BENEFIT_CODE", 9501);
            // Indexation Rate Id is left empty here, and the row does not check
            // INDEXATION_RATE_ID.
            yield return new Setup("Benefit Mortality Rate Setup", R("Age", "Year", "Gender", "Rate", "EM Rate", "RI Rate", "RI EM Rate", "Indexation Rate Id"),
                    R("40", "1", "m", "0.0015", "0", "0.0012", "0", ""))
                .With("ExtraUploadValues", "13,13,1301,9501")
                .Row("GLAS_SUB_PROD_MORT_RT_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "BENEFIT_CODE", 9501);
            // Writes the same table as the case above but under benefit 9502 with gender "f" and
            // indexation id 9502. The fifth extra value 9502 matches the cell, and the row checks
            // INDEXATION_RATE_ID, so the two cases expect different rows.
            yield return new Setup("Benefit Mortality Rate Setup With Indexation", R("Age", "Year", "Gender", "Rate", "EM Rate", "RI Rate", "RI EM Rate", "Indexation Rate Id"),
                    R("40", "1", "f", "0.0014", "0", "0.0011", "0", "9502"))
                .With("ExtraUploadValues", "13,13,1301,9502,9502")
                .Row("GLAS_SUB_PROD_MORT_RT_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "BENEFIT_CODE", 9502, "INDEXATION_RATE_ID", 9502);
            // The loading percent 95 doubles as the lookup key, because the sheet carries no code
            // or description.
            yield return new Setup("Extra Mortality Rate Occupational Class Loading", R("Loading Percent", "Loading RI Percent"), R("95", "1"))
                .With("ExtraUploadValues", "13,13,1301")
                .Row("IL_SUB_PRODUCT_OCL_LOADING_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "LOADING_PERCENT", 95);
            // Rating class code 95 is the key column checked, not the 25 percent loading.
            yield return new Setup("Extra Mortality Rate Rating Class Wise Loading", R("Rating Class Code", "Loading Percent"), R("95", "25"))
                .With("ExtraUploadValues", "13,13,1301")
                .Row("IL_SUB_PRODUCT_RTC_LOADING_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "RATING_CLASS_CODE", 95);

            // ZealUploadUtilityService.IndexationAndTreaty.cs
            yield return new Setup("Extra Mortality Rate Country Wise Loading", R("Loading Percent", "Loading RI Percent"), R("95", "1"))
                .With("ExtraUploadValues", "13,13,1301")
                .Row("IL_SUB_PRODUCT_CTRY_LOADING_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "LOADING_PERCENT", 95);
            // Five extra values, where the fifth, 95, is expected as RATE_TYPE_ID, and the policy
            // term and rate stay in the sheet.
            yield return new Setup("Product Wise Rates", R("Policy Term", "Rate", "Effective Start Date"), R("1", "9.5", "01/01/2026"))
                .With("ExtraUploadValues", "13,13,1301,9501,95")
                .Row("ILAS_SUB_PROD_RATES_SETUP_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "BENEFIT_CODE", 9501, "RATE_TYPE_ID", 95);
            // Found by its description, which differs from the sum assured index case below, so
            // each finds only its own row.
            yield return new Setup("Indexation Rate Contribution Rate", R("Description", "Rate"), R("Upload test 5 contribution index", "9.5"))
                .With("ExtraUploadValues", "13,13,1301")
                .Row("IL_SUB_PRODUCT_CONTR_INDEX_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "INDEX_RATE_DESC", "Upload test 5 contribution index");
            // Same columns as the contribution index case, but a different table and description.
            yield return new Setup("Indexation Rate Sum Assured Rate", R("Description", "Rate"), R("Upload test 5 sum assured index", "9.5"))
                .With("ExtraUploadValues", "13,13,1301")
                .Row("IL_SUB_PRODUCT_SAT_INDEX_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "INDEX_RATE_DESC", "Upload test 5 sum assured index");
            // Six extra values, where only the first sub product code 1301 and the last value 9501
            // (as HEADER_ID) are checked. The two 95 values between them are not in the row.
            yield return new Setup("Commission Wise Rates Detail", R("Designation Level", "Designation Model", "Policy Term", "Rate", "Rate Topup", "Effective Start Date", "Jump Tag",
                    "Commission Nature", "Commission Type", "Bus Credit Adhoc", "Bus Credit Regular", "Jump Tag Adhoc", "Jump Tag Bus Credit Adhoc", "Jump Tag Bus Credit Regular"),
                    R("95", "95", "1", "5", "1", "01/01/2026", "N", "P", "F", "0", "0", "N", "N", "N"))
                .With("ExtraUploadValues", "13,13,1301,95,95,9501")
                .Row("ILAS_SUB_PROD_COMM_SETUP_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "HEADER_ID", 9501);
            // The fifth column is ACTIVE and the sixth MORTALITY_RATE (a number).
            yield return new Setup("Age Wise Rate Setups", R("Age To", "Gender", "Smoker", "Rate", "Active", "Mortality Rate"), R("65", "M", "N", "2.5", "Y", "0.0025"))
                .With("ExtraUploadValues", "1,1,9501")
                .Row("GLAS_TREATY_BENEFIT_RATES_T", "ORG_ID", 1, "TREATY_CODE", "1", "TREATY_DETAIL_CODE", "1", "BENEFIT_CODE", "9501", "ACTIVE", "Y", "MORTALITY_RATE", 0.0025);
            // Extra value 95 is expected as UNDWT_BASIS "95" text under treaty "1"/"1". The sum
            // insured band runs 1 to 2 and sets Display Order 95 in the grid.
            yield return new Setup("Treaty Medical Requirement", R("Sum Insured From", "Sum Insured To", "Active", "Display Order"), R("1", "2", "Y", "95"))
                .With("ExtraUploadValues", "1,1,95")
                .Row("GLAS_TREATY_REQ_MAP_T", "ORG_ID", 1, "TREATY_CODE", "1", "TREATY_DETAIL_CODE", "1", "UNDWT_BASIS", "95");
        }
    }
}
