/*
 * Yields the upload cases for product mappings, rating tables, employment, attendance, document
 * contribution and discount, and general parameters. Each case names a sheet, a header row and one
 * data row, and then one or more tables with the column values to look for after the upload. Most
 * cases also pass ExtraUploadValues through With. The mapping and rating cases give it as a plain
 * comma list of codes. The document cases build it with DocExtraValues as a JSON object of
 * parallel column and value lists.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenleRex.Tests
{
    public partial class UploadUtilityTests
    {
        /// <summary>The document key columns (DocumentHeaderModel) that the document setups read from ExtraUploadValues' COLS and VALS.</summary>
        static readonly string[] DocKeyColumns = { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE",
            "DOCUMENT_NO", "RECORD_TYPE", "DOCUMENT_YEAR", "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID" };

        /// <summary>ExtraUploadValues of a document setup: a group life document key of its own (the setups don't look the document up).</summary>
        static string DocExtraValues(string sub, string docNo, params string[] more)
        {
            // Copies DocKeyColumns into a new list, so the pairs appended below never change the
            // shared static array that later calls start from.
            var cols = new List<string>(DocKeyColumns);
            // Values line up by position with DocKeyColumns, so both lists must keep the same
            // order and length: ORG_ID 1, BRANCH_ID 1, PRODUCT_CODE 11, SUB_PRODUCT_CODE sub,
            // TAKAFUL_TYPE G, DOCUMENT_TYPE P, DOCUMENT_NO docNo, RECORD_TYPE O, DOCUMENT_YEAR
            // 2026, ISSUE_COUNT 1, ENDORSEMENT_NO 0, APPLICATION_ID 11.
            var vals = new List<string> { "1", "1", "11", sub, "G", "P", docNo, "O", "2026", "1", "0", "11" };
            // Reads more as name, value pairs and must have an even length, since an odd count
            // would index past its end. For example, ("PLAN_CODE", "U6P1", "GH_BENEFIT_CODE",
            // "9615") adds two columns, giving 14 columns and 14 values.
            for (int i = 0; i < more.Length; i += 2) { cols.Add(more[i]); vals.Add(more[i + 1]); }
            // ORG_ID and BRANCH_ID go out twice: as top-level JSON numbers, and inside COLS/VALS
            // as the strings "1". Every entry of VALS is a string.
            return JsonConvert.SerializeObject(new { ORG_ID = 1, BRANCH_ID = 1, COLS = cols, VALS = vals });
        }

        /// <summary>
        /// Setups of ZealUploadUtilityService.RatingsAndMappings.cs, ZealUploadUtilityService.MappingsAndInsuredItems.cs and ZealUploadUtilityService.MonthlyItemsAndParams.cs (product mappings, rating tables, employment, attendance,
        /// document contribution and discount, general parameters). Product codes are codes of their own (96xx): the setups
        /// take them from ExtraUploadValues without a lookup. Insured Items, GH Insured Items, Insured Items Monthly and Bulk
        /// Acceptance need a group life / health document that the document entry screens write, so they aren't here.
        /// </summary>
        static IEnumerable<Setup> SetupsOfMappingsItems()
        {
            // Every slot of the comma list holds 9601, the value expected in both SUB_PRODUCT_ID
            // and EX_CODE, so the check does not depend on which slot feeds which column.
            yield return new Setup("Exclusion Mapping Setup", R("Exclusion Code", "Default Tag"), R("9601", "N"))
                .With("ExtraUploadValues", "9601,9601,9601")
                .Row("TK_SUB_PRODUCT_EXCLUSION_MAP_T", "ORG_ID", 1, "SUB_PRODUCT_ID", 9601, "EX_CODE", 9601);
            // Like the exclusion mapping, the condition mapping is looked up through an EX_CODE
            // column, but in its own table and with code 9602.
            yield return new Setup("Condition Mapping Setup", R("Condition Code", "Default Tag"), R("9602", "N"))
                .With("ExtraUploadValues", "9602,9602,9602")
                .Row("TK_SUB_PRODUCT_CONDITION_MAP_T", "ORG_ID", 1, "SUB_PRODUCT_ID", 9602, "EX_CODE", 9602);
            // Days To is set to 9603, so DAYS_TO, together with the two product codes from the
            // two-slot list, picks out this row alone.
            yield return new Setup("Product Setup Medical Requirement", R("Days From", "Days To", "Active", "Display Order"), R("0", "9603", "Y", "1"))
                .With("ExtraUploadValues", "9603,9603")
                .Row("IL_SUB_PROD_REQ_MAP_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 9603, "SUB_PRODUCT_CODE", 9603, "DAYS_TO", 9603);
            // The header row is found by its description as well as by the two product codes from
            // ExtraUploadValues.
            yield return new Setup("Rating Header", R("Description", "Is Year", "Is Age", "Is Term"), R("Upload test 6 rating header", "Y", "N", "N"))
                .With("ExtraUploadValues", "9604,9604")
                .Row("IL_RATING_TABLE_HD_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 9604, "SUB_PRODUCT_CODE", 9604, "RATE_DESCRIPTION", "Upload test 6 rating header");
            // The effective dates are written as dd-MMM-yyyy text. Four slots of ExtraUploadValues
            // are given here, against two for the rating header.
            yield return new Setup("Rating Bands", R("Value From", "Value To", "Description", "Effective From", "Effective To"),
                    R("0", "100", "Upload test 6 rating band", "01-Jan-2026", "31-Dec-2026"))
                .With("ExtraUploadValues", "9605,9605,9605,9605")
                .Row("IL_RATING_TABLE_BANDS_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 9605, "SUB_PRODUCT_CODE", 9605, "BANDS_DESCRIPTION", "Upload test 6 rating band");
            // HD_RATE_ID and HD_RATE_BAND_ID are expected to be 9606, taken from the five-slot
            // list. They are not the 9604 header or the 9605 band created above, so this case
            // stands on its own.
            yield return new Setup("Rating Sub Detail", R("Policy Year", "Age", "Term", "Rate", "EM Rate", "RI Rate", "RI EM Rate", "Payment_Term", "Gender", "Smoker"),
                    R("1", "30", "10", "2.5", "0.5", "1.5", "0.25", "10", "M", "N"))
                .With("ExtraUploadValues", "9606,9606,9606,9606,9606")
                .Row("IL_RATING_TABLE_DETAIL_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 9606, "SUB_PRODUCT_CODE", 9606, "HD_RATE_ID", 9606, "HD_RATE_BAND_ID", 9606);
            // EMPLOYMENT_CLASS_ID is expected as the string "9607" and not as a number. The single
            // ExtraUploadValues slot is its only source.
            yield return new Setup("Employment Setup", R("Employment Type"), R("Upload test 6 employment type"))
                .With("ExtraUploadValues", "9607")
                .Row("EMPLOYMENT_TYPE_T", "ORG_ID", 1, "EMPLOYMENT_CLASS_ID", "9607", "EMPLOYMENT_TYPE", "Upload test 6 employment type");
            // The upload then runs HCM.UPDATE_ATTENDANCE_DATA_P, which gives the seeded employee EMP-0001 its attendance day
            // of the punch (a day of 2001, which nothing else has).
            yield return new Setup("Attendence Machine Log", R("Department", "Name", "Machine Emp Id", "Date Time", "Location Id", "Emp Id", "Verify Code", "Card No"),
                    R("Upload test 6", "Upload test 6 attendance", "EMP-0001", "03/15/2001 08:15", "1", "EMP-0001", "FP", "9608"))
                .Row("ATTENDANCE_MACHINE_LOG", "ORG_ID", 1, "NAME", "Upload test 6 attendance")
                .Row("HR_EMPLOYEE_ATTENDANCE_T", "ORG_ID", 1, "EMP_ID", "EMP-0001", "WEEK_DATE", new DateTime(2001, 3, 15));
            // The charge code 9611 is given both in the sheet and in every slot of
            // ExtraUploadValues. The row is checked by SUB_PRODUCT_CODE and CHARGE_CODE.
            yield return new Setup("Charges Mapping Setup", R("Charge Code", "Charge Rate", "Flat Amount", "Default Tag", "Frequency Code", "Mandatory Tag", "Chargeable Tag"),
                    R("9611", "1.5", "100", "N", "M", "N", "Y"))
                .With("ExtraUploadValues", "9611,9611,9611")
                .Row("GLAS_SUB_PRODUCT_CHARGES_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 9611, "CHARGE_CODE", 9611);
            // The payment mode U6 comes from the sheet, not from ExtraUploadValues, and is checked
            // as text next to the numeric sub product code.
            yield return new Setup("Payment Mode Setup", R("Payment Mode", "Loading Rate", "Flat Amount"), R("U6", "2.5", "50"))
                .With("ExtraUploadValues", "9612,9612,9612")
                .Row("GLAS_SUB_PROD_P_MODE_LOAD_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 9612, "PAYMENT_MODE", "U6");
            // COVER_CODE is expected as the string "9613", while SUB_PRODUCT_CODE stays the number
            // 9613.
            yield return new Setup("Cover Map Setup", R("Cover Code", "Age From", "Age To", "Default Tag"), R("9613", "18", "60", "N"))
                .With("ExtraUploadValues", "9613,9613,9613")
                .Row("TK_SUB_PRODUCT_COVER_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 9613, "COVER_CODE", "9613");
            // Both day and month of 01/01/2026 are 01, so the date reads the same whichever order
            // the upload parses it in.
            yield return new Setup("Fund Mapping Setup", R("Fund Code", "Fund Share", "Effective Date"), R("9614", "100", "01/01/2026"))
                .With("ExtraUploadValues", "9614,9614,9614")
                .Row("GLAS_SUB_PRODUCT_FUND_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 9614, "FUND_CODE", 9614);
            // DocExtraValues adds PLAN_CODE and GH_BENEFIT_CODE, so COLS holds 14 entries. The sub
            // 9615 and the document number U6BC9615 land in SUB_PRODUCT_CODE and DOCUMENT_NO,
            // which the Row check matches.
            yield return new Setup("Benefit Contribution", R("Age To", "Gender", "Relation", "Benefit Contribution"), R("60", "M", "1", "1000"))
                .With("ExtraUploadValues", DocExtraValues("9615", "U6BC9615", "PLAN_CODE", "U6P1", "GH_BENEFIT_CODE", "9615"))
                .Row("GHAS_BENEFIT_CONTRIBUTION_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 9615, "DOCUMENT_NO", "U6BC9615");
            // Only the twelve document key columns are sent here, and the branch code 9616 comes
            // from the sheet.
            yield return new Setup("Branchwise Discount", R("Branch Code", "Discount %", "Discount Amount"), R("9616", "5", "500"))
                .With("ExtraUploadValues", DocExtraValues("9616", "U6BD9616"))
                .Row("BRANCH_WISE_DISCOUNT_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 9616, "DOCUMENT_NO", "U6BD9616");
            // Writes to the same table as Benefit Contribution, but here the plan and benefit
            // codes are sheet columns. The separate sub product 9617 and document number U6GB9617
            // keep its row apart from the 9615 one.
            yield return new Setup("Global Benefit Contribution", R("Plan Code", "Benefit Code", "Age To", "Gender", "Relation", "Benefit Contribution"),
                    R("U6P2", "9617", "60", "F", "1", "2000"))
                .With("ExtraUploadValues", DocExtraValues("9617", "U6GB9617"))
                .Row("GHAS_BENEFIT_CONTRIBUTION_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 9617, "DOCUMENT_NO", "U6GB9617");
            // Application 11 (group life), setup ids of their own.
            yield return new Setup("Takaful Rates Setup", R("Sr", "No Of Years", "Rate"), R("1", "9620", "2.5"))
                .With("ExtraUploadValues", "11,0,9620")
                .Row("GEN_PARAM_SETUP_DTL_T", "ORG_ID", 1, "APPLICATION_ID", 11, "SETUP_ID", 9620);
            // Org, application and setup come as sheet cells with no ExtraUploadValues. The row
            // lands in the same table as the Takaful rates case, but its SETUP_ID of 9621 against
            // 9620 keeps the two apart.
            yield return new Setup("Service Params Detail Setup", R("Org", "Application", "Setup", "Description", "Short Code", "Abbreviation", "Default Tag", "Remarks", "Display Order", "Active"),
                    R("1", "11", "9621", "Upload test 6 service param", "U6", "U6SP", "N", "Upload test 6", "1", "Y"))
                .Row("GEN_PARAM_SETUP_DTL_T", "ORG_ID", 1, "APPLICATION_ID", 11, "SETUP_ID", 9621);
        }
    }
}
