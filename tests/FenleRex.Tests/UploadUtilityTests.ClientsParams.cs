/*
 * Lists the upload setups for clients, accounts, occupations and the underwriting parameters. Each
 * Setup gives one header row and one data row for the sheet, any extra DataObj fields, and the
 * table rows that must exist after the upload. The test finds this method by reflection because
 * its name starts with "Setups" and it returns IEnumerable<Setup>. Setup names must differ from
 * those in the other lists, since they are collected with ToDictionary by name. The test deletes
 * each expected row in its finally block.
 */
using System.Collections.Generic;

namespace FenleRex.Tests
{
    public partial class UploadUtilityTests
    {
        /// <summary>Setups of ZealUploadUtilityService.AccountsClientsOccupations.cs and ZealUploadUtilityService.UnderwritingSetups.cs (clients, accounts, occupations and the underwriting
        /// parameters). Generated codes are keyed by a text of the row that is unique to these tests.</summary>
        static IEnumerable<Setup> SetupsOfClientsParams()
        {
            // ZealUploadUtilityService.AccountsClientsOccupations.cs
            yield return new Setup("Client Setup",
                    R("Client", "Name", "Number", "Date of birth", "Designation", "Father name", "Gender", "Nationality", "CNIC", "CNIC issue", "CNIC expiry"),
                    R(9201, "Upload test 2 employee", "UT9201", "01-Jan-1990", "Upload test 2 officer", "Upload test 2 father", "M", "Pakistani", "42101-9200000-1", "01/01/2020", "01/01/2030"))
                .Row("GLAS_CLIENT_EMP_DTL_T", "ORG_ID", 1, "CLIENT_CODE", 9201, "EMP_NUMBER", "UT9201");
            // No code column is checked here, only the description and the mapped user name, so
            // both must stay distinct from any other client profile.
            yield return new Setup("Client Profile Setup",
                    R("Description", "Short description", "Group", "Type", "Nature of business", "Client nature", "VAT no", "VAT date", "Name in Arabic", "Channel", "Active", "Mapped user"),
                    R("Upload test 2 client", "UT2 client", 9201, "C", "Upload test 2 business", "L", "VAT-9201", "01/01/2020", "Upload test 2 arabic", "E", "Y", "uploadtest2"))
                .Row("GLAS_CLIENT_SETUP_T", "ORG_ID", 1, "CLIENT_DESC", "Upload test 2 client", "MAPPED_USERNAME", "uploadtest2");
            // The bank, branch and account 9201 are the same values the cheque series passes in
            // ExtraUploadValues; the COA 1301001 is also the vertical parent of the chart of
            // account row below.
            yield return new Setup("Bank Account Setup",
                    R("Bank", "Branch", "Account", "IBAN", "Bank account code", "Title", "Type", "Status", "COA code"),
                    R(9201, "9201", "9201", "PK00UT920100000000000001", "UT9201", "Upload test 2 account", "C", "A", "1301001"))
                .Row("GL_BANK_ACCOUNT_T", "ORG_ID", 1, "BANK_ACCOUNT_CODE", "UT9201");
            // The sheet has no bank columns: the three comma-separated ExtraUploadValues
            // "9201,9201,9201" are expected in the row as BANK_CODE 9201, BRANCH_CODE "9201" and
            // ACCOUNT_CODE "9201", in that order.
            yield return new Setup("Cheque Series Setup", R("Effective date", "Starting no", "Ending no", "Current no", "Active"), R("01/01/2026", "920100001", "920100050", "920100001", "Y"))
                .With("ExtraUploadValues", "9201,9201,9201")
                .Row("GL_CHEQUE_SERIES_T", "ORG_ID", 1, "BANK_CODE", 9201, "BRANCH_CODE", "9201", "ACCOUNT_CODE", "9201");
            // Level is given as a number (5) and the codes as text, so the cells reach the
            // workbook with those types.
            yield return new Setup("Chart of Account Setup",
                    R("Code", "Description", "Type", "Nature", "Sub nature", "Level", "SL mandatory", "Active", "Vertical parent"),
                    R("9201001", "Upload test 2 account head", "D", "A", "A", 5, "N", "Y", "1301001"))
                .Row("CHART_OF_ACCOUNT_GL_T", "ORG_ID", 1, "COA_CODE", "9201001");
            // The occupation code isn't a sheet column; it comes from ExtraUploadValues and is
            // checked as CODE 9201 together with the description.
            yield return new Setup("Occupation Setup", R("Description", "Class", "Active", "Decision"), R("Upload test 2 occupation", "A", "Y", "S"))
                .With("ExtraUploadValues", "9201")
                .Row("GLAS_OCCUPATION_SETUP_T", "ORG_ID", 1, "CODE", 9201, "OCCUPATION_DESC", "Upload test 2 occupation");
            // occupation 1 (Engineer), application 13 (IL) and benefit 2 (Accidental death rider) are seeded; the seed maps none of them
            yield return new Setup("Benefit Mapping Occupation Setup", R("Benefit"), R(2))
                .With("ExtraUploadValues", "1,13")
                .Row("IL_OC_BENEFIT_MAPPING_T", "ORG_ID", 1, "OCCUPATION_CODE", 1, "APPLICATION_ID", "13", "BENEFIT_CODE", 2);
            // The format code UPLOAD_TEST_2_REF exists only in ExtraUploadValues, and the delete
            // removes every detail line under that code.
            yield return new Setup("Document Reference Setup Detail", R("Application", "Expression type", "Expression value", "Display order"), R("13", "F", "UT2-", 1))
                .With("ExtraUploadValues", "UPLOAD_TEST_2_REF")
                .Row("DOC_REF_FORMAT_DTL_T", "ORG_ID", 1, "CODE", "UPLOAD_TEST_2_REF");
            // The make id 9201 comes from ExtraUploadValues and the model name from the single
            // sheet column; both form the key.
            yield return new Setup("Vehicle Model Setup", R("Model"), R("Upload test 2 model"))
                .With("ExtraUploadValues", "9201")
                .Row("AM_VEHICLE_MODEL_T", "ORG_ID", 1, "MAKE_ID", 9201, "MODEL_NAME", "Upload test 2 model");
            // The code 9201 is written in the sheet, so the key checks only the code.
            yield return new Setup("Occupation Group", R("Code", "Description", "Active"), R(9201, "Upload test 2 occupation group", "Y"))
                .Row("OCCUPTION_GROUP_T", "ORG_ID", 1, "CODE", 9201);

            // ZealUploadUtilityService.UnderwritingSetups.cs
            yield return new Setup("Service Provider Setup", R("Description", "Phone", "Address", "Limit", "Active"), R("Upload test 2 provider", "0300-9200000", "Upload test 2 street", "25000", "Y"))
                .Row("GLAS_SERVICE_PROVIDER_T", "ORG_ID", 1, "SP_DESC", "Upload test 2 provider", "LIMIT", 25000);
            // Here ExtraUploadValues is a JSON object rather than a comma list; its
            // EFFECTIVE_DATE_CODE 9201 is expected back in the row beside the test name.
            yield return new Setup("Medical Test Tariff", R("Service type", "Test name", "Rate", "Remarks"), R("UT2", "Upload test 2 tariff", 1500, "Upload test 2 remarks"))
                .With("ExtraUploadValues", "{\"EFFECTIVE_DATE_CODE\":9201}")
                .Row("MEDICAL_TEST_TARIFF_T", "ORG_ID", 1, "EFFECTIVE_DATE_CODE", 9201, "MEDICAL_TEST_NAME", "Upload test 2 tariff");
            // Keyed by the description alone, which is why it carries the "Upload test 2" text.
            yield return new Setup("Relation Setup", R("Description", "Active", "Gender"), R("Upload test 2 relation", "Y", "M"))
                .Row("GLAS_RELATION_SETUP_T", "ORG_ID", 1, "RELATION_DESC", "Upload test 2 relation");
            // Both the reference UT92 and the description must match for the row to count.
            yield return new Setup("Disease Setup", R("Reference", "Description", "Long description", "Active"), R("UT92", "Upload test 2 disease", "Upload test 2 long disease", "Y"))
                .Row("GLAS_DISEASE_SETUP_T", "ORG_ID", 1, "DISEASE_REFERENCE", "UT92", "DISEASE_DESC", "Upload test 2 disease");
            // The "No" cell is 1 in this and the following setups, but only the description is
            // checked, so that number is never part of a key.
            yield return new Setup("Medical Test Setup", R("No", "Medical type", "Description", "Active"), R(1, "UT2", "Upload test 2 medical test", "Y"))
                .Row("IL_MEDICAL_TEST_SETUP_T", "ORG_ID", 1, "DESCRIPTION", "Upload test 2 medical test");
            yield return new Setup("Industry Setup", R("No", "Description", "Active"), R(1, "Upload test 2 industry", "Y"))
                .Row("INDUSTRY_GROUP_T", "ORG_ID", 1, "DESCRIPTION", "Upload test 2 industry");
            // Financial type UT2 reuses the service type text of the medical setups, but no key
            // depends on it.
            yield return new Setup("Financial Setup", R("No", "Description", "Financial type"), R(1, "Upload test 2 financial", "UT2"))
                .Row("FINANCIAL_SETUP_T", "ORG_ID", 1, "DESCRIPTION", "Upload test 2 financial");
            yield return new Setup("Process Reason Setup", R("No", "Description", "Long description"), R(1, "Upload test 2 reason", "Upload test 2 long reason"))
                .Row("IL_PROCESS_REASON_SETUP_T", "ORG_ID", 1, "DESCRIPTION", "Upload test 2 reason");
            yield return new Setup("Financial Priorities Setup", R("No", "Description"), R(1, "Upload test 2 priority"))
                .Row("FINANCIAL_PRIORITY_T", "ORG_ID", 1, "DESCRIPTION", "Upload test 2 priority");
            // "No of months" is the number 12; only the type description is checked.
            yield return new Setup("Settlement Type Setup",
                    R("No", "Description", "Zakat allowed", "Surrender allowed", "No of months", "Contribution type", "Surrender fee applicable", "Active"),
                    R(1, "Upload test 2 settlement", "N", "N", 12, "R", "N", "Y"))
                .Row("IL_SETTLEMENT_TYPE_SETUP_T", "ORG_ID", 1, "TYPE_DESCRIPTION", "Upload test 2 settlement");
            // Keyed by description only, like the setups above it.
            yield return new Setup("Deduction Type Setup", R("No", "Description", "Active"), R(1, "Upload test 2 deduction", "Y"))
                .Row("IL_DEDUCTION_TYPE_SETUP_T", "ORG_ID", 1, "DESCRIPTION", "Upload test 2 deduction");
            // The tab html id is checked with the description, so both must match the written row.
            yield return new Setup("Non Financial Activity Setup", R("No", "Description", "Tab html id", "Active"), R(1, "Upload test 2 activity", "tabUpload92", "Y"))
                .Row("NON_FINANCIAL_ACTIVITY_T", "ORG_ID", 1, "ACTIVITY_DESCRIPTION", "Upload test 2 activity", "TAB_HTML_ID", "tabUpload92");
        }
    }
}
