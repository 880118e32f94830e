/*
 * Lists the product-parameter upload cases as a lazily yielded sequence. Each Setup names a sheet,
 * its header row and one data row, optionally a preceding sheet through After or extra settings
 * through With, and one or more Row checks naming the table and the column values to look for.
 * Cells are given as strings or numbers the way the sheet holds them. The Row values carry their
 * own types: the bid price cell is the double 93.03, its check is the decimal 93.03m, and the text
 * date 3/9/2093 is checked as a DateTime.
 */
using System;
using System.Collections.Generic;

namespace FenleRex.Tests
{
    public partial class UploadUtilityTests
    {
        /// <summary>Setups of ZealUploadUtilityService.BenefitsFundsCountries.cs and ZealUploadUtilityService.ChecklistsAndStatuses.cs (product parameters). Their codes are numbered from the
        /// table's maximum, so each row is found by a value of its own ("Upload test 3 ...", codes 93..). Rows that the
        /// policy processes read (question, allocation type, alteration type, fund) go in inactive; the price goes to
        /// the seed's inactive fund UT93 (db/seed/073_upload_product_params.sql), the status mapping to status 93,
        /// which no document has.</summary>
        static IEnumerable<Setup> SetupsOfProductParams()
        {
            // The short description UT93 is shared with other cases, so the row is found by its
            // title alone.
            yield return new Setup("Benefit Setup", R("Title", "Short description", "Death benefit", "Active"),
                    R("Upload test 3 benefit", "UT93", "N", "Y"))
                .Row("BENEFIT_TYPE_T", "ORG_ID", 1, "BENEFIT_TYPE_TITLE", "Upload test 3 benefit");
            // The percentage goes in as the number 10 and the scheme code as the text "9301". The
            // row is checked by both code and description.
            yield return new Setup("Scheme Setup", R("Scheme code", "Description", "Short description", "Percentage", "Active"),
                    R("9301", "Upload test 3 scheme", "UT93", 10, "Y"))
                .Row("GLAS_SUB_SCHEME_SETUP_T", "ORG_ID", 1, "SCHEME_CODE", "9301", "DESCRIPTION", "Upload test 3 scheme");
            // Thirteen headers take thirteen cells. The GL cell is an empty string, the rate is
            // the double 1.5 and the flat amount is 0.
            yield return new Setup("Charges Setup", R("Description", "Rate", "Flat amount", "Type", "Rate type", "Frequency", "Nature", "GL",
                    "Applied on", "Active", "Remarks", "Prepaid", "Policy"),
                    R("Upload test 3 charge", 1.5, 0, "P", "P", "M", "D", "", "C", "Y", "Upload test 3", "N", "N"))
                .Row("TK_CHARGES_SETUP_T", "ORG_ID", 1, "CHARGE_DESC", "Upload test 3 charge");
            // The band runs from 1000 to 2000, with the minimum below the maximum, and is found by
            // its description.
            yield return new Setup("Income Band Setup", R("Description", "Minimum income", "Maximum income", "Active"),
                    R("Upload test 3 band", 1000, 2000, "Y"))
                .Row("GLAS_INCOME_BAND_T", "ORG_ID", 1, "BAND_DESC", "Upload test 3 band");
            // Keyed by abbreviation UT93F, which differs from UT93 used by the price fund's Fund
            // Setup sheet, so the two Fund Setup uploads never match each other's row.
            yield return new Setup("Fund Setup", R("Description", "Abbreviation", "Active"), R("Upload test 3 fund", "UT93F", "N"))
                .Row("FUND_SETUP_T", "ORG_ID", 1, "ABBREVIATION", "UT93F");
            // the price's fund, inactive, from the workbook's Fund Setup sheet before it ("funds have to be uploaded before their prices")
            yield return new Setup("Fund Detail Setup", R("Abbreviation", "Date", "Bid price"), R("UT93", "3/9/2093", 93.03))
                .After("Fund Setup", R("Description", "Abbreviation", "Active"), R("Upload test 3 price fund", "UT93", "N"))
                .Row("FUND_SETUP_T", "ORG_ID", 1, "ABBREVIATION", "UT93")
                .Row("IL_FUND_PRICE_HISTORY_T", "ORG_ID", 1, "TRANSACTION_DATE", new DateTime(2093, 9, 3), "BID_PRICE", 93.03m);
            // The document type code UT93 is both the sheet value and the key of the expected row.
            yield return new Setup("Document Type Setup", R("Document type", "Description", "Active"), R("UT93", "Upload test 3 document type", "Y"))
                .Row("DOCUMENT_TYPE_SETUP_T", "ORG_ID", 1, "DOCUMENT_TYPE", "UT93");
            // The takaful type is found by its code UT93 within org 1.
            yield return new Setup("Takaful Type Setup", R("Takaful type", "Description", "Active"), R("UT93", "Upload test 3 takaful type", "Y"))
                .Row("TAKAFUL_TYPE_SETUP_T", "ORG_ID", 1, "TAKAFUL_TYPE", "UT93");
            // The currency is not a base currency, and its row is found by code Z93.
            yield return new Setup("Currency Setup", R("Currency code", "Currency name", "Base currency"), R("Z93", "Upload test 3 currency", "N"))
                .Row("CURRENCY_SETUP_T", "ORG_ID", 1, "CURRENCY_CODE", "Z93");
            // The COUNTRY check has no ORG_ID column, so the country is found by its description
            // alone.
            yield return new Setup("Country Setup", R("Country", "Active", "Prefix"), R("Upload test 3 country", "Y", "+93"))
                .Row("COUNTRY", "COUNTRY_DESC", "Upload test 3 country");
            // The country code is given as the text "001", so its leading zeros stay. The city row
            // is checked by country, state and name, without ORG_ID.
            yield return new Setup("City Setup", R("Country code", "State code", "City", "Service provider"), R("001", 1, "Upload test 3 city", ""))
                .Row("COUNTRY_CITY_T", "COUNTRY_CODE", "001", "STATE_CODE", 1, "CITY_NAME", "Upload test 3 city");
            // The organisation is a numeric cell 1, and the line of business is found by its
            // reference UT93.
            yield return new Setup("Line Of Buiseness Setup", R("Organisation", "Reference", "Name", "Active"), R(1, "UT93", "Upload test 3 LOB", "Y"))
                .Row("LINE_OF_BUSINESS_T", "ORG_ID", 1, "LOB_REF", "UT93");
            // The need has only a description and an active flag, and the row is found by that
            // description.
            yield return new Setup("INSURANCE NEED SETUP", R("Description", "Active"), R("Upload test 3 need", "Y"))
                .Row("INSURANCE_NEEDS_T", "ORG_ID", 1, "DESCRIPTION", "Upload test 3 need");
            // Eleven headers take eleven cells. The valueset and child question cells are empty,
            // and the display order is 93.
            yield return new Setup("Check List Question Setup", R("Question", "Risk profile factor", "Maximum score", "Question type", "Active",
                    "Display order", "Sub standard on", "Remarks on", "Valueset", "Child question on", "Child question"),
                    R("Upload test 3 question", 1, 5, "MEDICAL", "N", 93, "N", "N", "", "N", ""))
                .Row("PF_RISK_PROF_QUESTION_SETUP_T", "ORG_ID", 1, "QUESTION_DESC", "Upload test 3 question");
            // The factor is found by its description, and its display order is 93.
            yield return new Setup("Checklist Factor Setup", R("Description", "Active", "Display order"), R("Upload test 3 factor", "N", 93))
                .Row("PF_RISK_PROFILE_FACTOR_T", "ORG_ID", 1, "FACTOR_DESC", "Upload test 3 factor");
            // Two sheets share the Document Status Setup name and differ by the text in
            // parentheses. This one creates a status found by its description.
            yield return new Setup("Document Status Setup (Status Setup)", R("Description", "Print description", "Active", "Monthly process",
                    "Manual code", "Minimum residual value", "Top up", "Report path"),
                    R("Upload test 3 status", "Upload test 3", "Y", "N", "UT93", 0, "N", ""))
                .Row("IL_DOC_STATUS_SETUP_T", "ORG_ID", 1, "STATUS_DESC", "Upload test 3 status");
            // The transaction type goes in as the number 1 but is checked as the string "1", while
            // the status code 93 is numeric in both places.
            yield return new Setup("Document Status Setup (Transaction Type Mapping)", R("Status code", "Transaction type", "Active"), R(93, 1, "Y"))
                .Row("IL_DOC_STATUS_TRANS_TYPE_MAP_T", "ORG_ID", 1, "STATUS_CODE", 93, "TRANSACTION_TYPE", "1");
            // Nine headers take nine cells. The reversal type code is empty, and the display order
            // is 93.
            yield return new Setup("Allocation Transaction Type", R("Description", "Deduction type", "Calculation type", "Active", "Commission",
                    "Retakaful", "Reversal", "Reversal type code", "Display order"),
                    R("Upload test 3 allocation type", "D", "P", "N", "N", "N", "N", "", 93))
                .Row("IL_ALLOC_TRANS_TYPE_T", "ORG_ID", 1, "TYPE_DESC", "Upload test 3 allocation type");
            // The decision carries status code 1 and manual code UT93, and is found by its
            // description.
            yield return new Setup("Decision Setup", R("Description", "Active", "Benefit status", "Status code", "Manual code"),
                    R("Upload test 3 decision", "Y", "A", 1, "UT93"))
                .Row("IL_DECISION_SETUP_T", "ORG_ID", 1, "DECISION_DESC", "Upload test 3 decision");
            // The ICD row is checked by code U93.3 together with rate code 1, so a code uploaded
            // under another rate code would not match.
            yield return new Setup("ICD Setup", R("Code", "Rate code", "Short description", "Description", "Rate"),
                    R("U93.3", 1, "Upload test 3", "Upload test 3 ICD", 93.5))
                .Row("GLAS_ICD10_SETUP", "ORG_ID", 1, "CODE", "U93.3", "RATE_CODE", 1);
            // The single ExtraUploadValues entry "13" is expected back as APP_ID 13 in the header
            // table, alongside the code UT93.
            yield return new Setup("Document Reference No Setup", R("Code", "Description", "Active"), R("UT93", "Upload test 3 reference", "Y"))
                .With("ExtraUploadValues", "13")
                .Row("DOC_REF_FORMAT_HD_T", "ORG_ID", 1, "APP_ID", 13, "CODE", "UT93");
            // The application is given as the text "11" and is checked as the string "11". This
            // differs from the numeric APPLICATION_ID 11 used in the general parameter cases.
            yield return new Setup("Alteration Type Setup", R("Application", "Alteration type", "Description", "Active", "Financial",
                    "Effective date editable", "Group code", "Category code", "Event code", "Report path"),
                    R("11", "UT93", "Upload test 3 alteration", "N", "N", "N", "", "", "", ""))
                .Row("GLAS_ALTERATION_TYPE_SETUP_T", "ORG_ID", 1, "APPLICATION_ID", "11", "ALTERATION_TYPE", "UT93");
        }
    }
}
