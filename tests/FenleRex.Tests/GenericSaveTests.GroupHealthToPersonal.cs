/*
 * Supplies the generic-save test cases for one alphabetical run of DBServiceChild classes, each a
 * Case that pairs the class name with a lambda taking the shared http client. Each lambda picks
 * keys of its own with FreeKey, Unique, Db.FreeDocNo or TextKeyIn600Millions. It drives the class
 * through Save, Update, Delete or SaveNumbered with "COLUMN=value" strings, then reads the table
 * back with Value and Count to check what the hooks wrote or refused. Its finally block removes
 * every row the case may have made, so the cleanup runs even after a failed assertion. Some cases
 * first build the rows a check needs through other generic-save classes or through the screens'
 * API routes posted with Host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>The generic-save child classes from DBServiceChildGHInsuredPerson to DBServiceChildPersonalInfo.</summary>
    public partial class GenericSaveTests
    {
        /// <summary>The document key columns of the group documents' detail tables (DocHeaderUtility.GetPKCols), document docNo, then the rest.</summary>
        static string[] GroupDoc(string docNo, params string[] rest)
        {
            // Builds the twelve key strings in a fixed order and appends rest unchanged:
            // GroupDoc("5", "ITEM_NO=1") gives thirteen strings ending "DOCUMENT_NO=5",
            // "ITEM_NO=1". The exact text "APPLICATION_ID=11" is what the insured-person case's
            // ihas lambda matches, so reformatting that string silently stops the swap.
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "PRODUCT_CODE=11", "SUB_PRODUCT_CODE=1101", "TAKAFUL_TYPE=G", "DOCUMENT_TYPE=P", "RECORD_TYPE=O",
                "DOCUMENT_YEAR=2026", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0", "APPLICATION_ID=11", "DOCUMENT_NO=" + docNo }.Concat(rest).ToArray();
        }

        /// <summary>A free Int32 value for a varchar key column whose values are numbers.</summary>
        static int TextKeyIn600Millions() { return new Random().Next(600000000, 699999999); }

        /// <summary>The SETUP_ID of the payroll's 'Fiscal Year' parameter (seed 082).</summary>
        static string FiscalYearSetup()
        {
            // Answers the setup id as a string, filtered on three column/value pairs. Both
            // parameter cases pass it as SETUP_ID. The payroll case then names its fiscal year by
            // the abbreviation of a detail row saved under it.
            return Value("GEN_PARAM_SETUPHD_T", "SETUP_ID", "ORG_ID", 1, "APPLICATION_ID", 22, "SETUP_NAME", "Fiscal Year");
        }

        /// <summary>
        /// An iterator, so each Case is built only when the enumeration reaches it. The lambda
        /// bodies run only when invoked with an http client, which means enumerating the cases
        /// alone touches no table.
        /// </summary>
        static IEnumerable<Case> CasesGroupHealthToPersonal()
        {
            // Checks several things about an item of an IHAS_APP_ID document: it numbers its
            // folio, takes the client's business unit as its branch, refuses a dependant whose
            // employee has no self row, keeps the unit on update and deletes. It then checks that
            // the same item under application 11 gives the next client no unit.
            yield return new Case("DBServiceChildGHInsuredPerson", http =>
            {
                // doc keys every item row and the cleanup. emp is the employee of the self row.
                // other is an employee who never gets a self row, used for the refused dependant.
                string doc = Db.FreeDocNo("glas_doc_insured_items_t"), emp = Unique("E"), other = Unique("E");
                // The nvl makes the lookup answer "0" when no relation has SELF_RELATION Y, and
                // the max reduces several flagged codes to one.
                string self = Value("GLAS_RELATION_SETUP_T", "nvl(max(RELATION_CODE),0)", "ORG_ID", 1, "SELF_RELATION", "Y");
                // client goes in as custom_field1 on the IHAS saves. client + 1 is used by the
                // last save, so the finally removes unit rows for both.
                int client = FreeKey("GLAS_CLIENT_BUS_UNIT_T", "CLIENT_CODE");
                // A document of the IHAS application (IHAS_APP_ID): its save and update give the client (custom_field1) its business unit.
                string ihasApp = Db.Scalar("select config_value from sm_application_config_t where config_name = 'IHAS_APP_ID'");
                // Replaces only the one string equal to "APPLICATION_ID=11" and keeps every other
                // string and its position, so the IHAS saves share GroupDoc's key layout.
                Func<string[], string[]> ihas = columns => columns.Select(c => c == "APPLICATION_ID=11" ? "APPLICATION_ID=" + ihasApp : c).ToArray();
                try
                {
                    // The self row is sent with FOLIO_NO empty and ITEM_BRANCH_ID 1. The next
                    // checks read back what the save put in their place.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildGHInsuredPerson", "GLAS_DOC_INSURED_ITEMS_T", new { custom_field1 = client.ToString() },
                        ihas(GroupDoc(doc, "ITEM_NO=1", "RELATION_CODE=" + self, "PERSONAL_ID=" + emp, "FOLIO_NO=", "ITEM_BRANCH_ID=1",
                            "GENDER=M", "MARITAL_STATUS=M", "CNIC_NO=4210112345671", "SUM_INSURED=100000", "ITEM_STATUS=N"))));
                    // BeforeSave numbers the self's folio within the document.
                    Assert.Equal("1", Value("GLAS_DOC_INSURED_ITEMS_T", "FOLIO_NO", "DOCUMENT_NO", doc, "ITEM_NO", 1));
                    // The unit code is looked up by client and by description rather than written
                    // as a literal, so the check holds whatever code the save gave that client.
                    string unit = Value("GLAS_CLIENT_BUS_UNIT_T", "BUS_UNIT_CODE", "CLIENT_CODE", client, "BUS_UNIT_DESC", "Individual Health");
                    // ITEM_BRANCH_ID was sent as 1 and must now equal the unit code, which shows
                    // the save replaced it.
                    Assert.Equal(unit, Value("GLAS_DOC_INSURED_ITEMS_T", "ITEM_BRANCH_ID", "DOCUMENT_NO", doc, "ITEM_NO", 1));
                    // RELATION_CODE 9 marks a row for other, who has no self item in this
                    // document, so the save is refused and the message names that employee.
                    Assert.Equal("Self for Employee " + other + " not found.", Save(http, "DBServiceChildGHInsuredPerson", "GLAS_DOC_INSURED_ITEMS_T", new { custom_field1 = client.ToString() },
                        ihas(GroupDoc(doc, "ITEM_NO=2", "RELATION_CODE=9", "PERSONAL_ID=" + other, "FOLIO_NO=", "ITEM_BRANCH_ID=1",
                            "GENDER=F", "MARITAL_STATUS=S", "CNIC_NO=4210112345672", "SUM_INSURED=50000", "ITEM_STATUS=N"))));
                    // The update again sends ITEM_BRANCH_ID 1 and no FOLIO_NO, and raises
                    // SUM_INSURED to 200000, so the reads below show both that the update landed
                    // and that the unit was set again.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildGHInsuredPerson", "GLAS_DOC_INSURED_ITEMS_T",
                        "where DOCUMENT_NO=" + doc + " and ITEM_NO=1", new { custom_field1 = client.ToString() },
                        ihas(GroupDoc(doc, "ITEM_NO=1", "RELATION_CODE=" + self, "PERSONAL_ID=" + emp, "ITEM_BRANCH_ID=1",
                            "GENDER=M", "MARITAL_STATUS=M", "CNIC_NO=4210112345671", "SUM_INSURED=200000", "ITEM_STATUS=N"))));
                    // After the update the branch is still the unit code, not the 1 that was sent.
                    Assert.Equal(unit, Value("GLAS_DOC_INSURED_ITEMS_T", "ITEM_BRANCH_ID", "DOCUMENT_NO", doc, "ITEM_NO", 1));
                    Assert.Equal("200000", Value("GLAS_DOC_INSURED_ITEMS_T", "SUM_INSURED", "DOCUMENT_NO", doc, "ITEM_NO", 1));
                    // Item 2 was refused, so deleting item 1 leaves the document empty. The last
                    // save therefore starts from a document with no items under the same ITEM_NO.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildGHInsuredPerson", "GLAS_DOC_INSURED_ITEMS_T",
                        "where DOCUMENT_NO=" + doc + " and ITEM_NO=1",
                        ihas(GroupDoc(doc, "ITEM_NO=1", "RELATION_CODE=" + self, "PERSONAL_ID=" + emp))));
                    // Counted by DOCUMENT_NO alone, so any leftover item of this document fails
                    // the check.
                    Assert.Equal(0, Count("GLAS_DOC_INSURED_ITEMS_T", "DOCUMENT_NO", doc));
                    // An item of another application's document (11, not IHAS_APP_ID) gives its client no IHAS business unit.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildGHInsuredPerson", "GLAS_DOC_INSURED_ITEMS_T", new { custom_field1 = (client + 1).ToString() },
                        GroupDoc(doc, "ITEM_NO=1", "RELATION_CODE=" + self, "PERSONAL_ID=" + emp, "FOLIO_NO=", "ITEM_BRANCH_ID=1",
                            "GENDER=M", "MARITAL_STATUS=M", "CNIC_NO=4210112345671", "SUM_INSURED=100000", "ITEM_STATUS=N")));
                    // Counted by CLIENT_CODE alone, so any unit row for client + 1, whatever its
                    // description, fails the check.
                    Assert.Equal(0, Count("GLAS_CLIENT_BUS_UNIT_T", "CLIENT_CODE", client + 1));
                }
                finally
                {
                    // Items go first, then the unit rows of both clients. Each Remove runs even
                    // when the case stopped before making that row.
                    Remove("GLAS_DOC_INSURED_ITEMS_T", "DOCUMENT_NO", doc);
                    Remove("GLAS_CLIENT_BUS_UNIT_T", "CLIENT_CODE", client);
                    Remove("GLAS_CLIENT_BUS_UNIT_T", "CLIENT_CODE", client + 1);
                }
            });

            // Saves one plan, benefit and sub-benefit mapping, then the identical mapping again,
            // which the class refuses with its duplicate message.
            yield return new Case("DBServiceChildGHSubBenefits", http =>
            {
                // A document number of its own keys both the saves and the cleanup.
                string doc = Db.FreeDocNo("ghas_doc_sub_benefit_map_t");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildGHSubBenefits", "GHAS_DOC_SUB_BENEFIT_MAP_T", null,
                        GroupDoc(doc, "PLAN_CODE=1", "GH_BENEFIT_CODE=2", "SUB_BEN_CODE=3")));
                    // The count also filters on SUB_BEN_CODE 3, so it proves the row carries the
                    // sent code, not just the document.
                    Assert.Equal(1, Count("GHAS_DOC_SUB_BENEFIT_MAP_T", "DOCUMENT_NO", doc, "SUB_BEN_CODE", 3));
                    Assert.Equal("Sub Benefit already exist", Save(http, "DBServiceChildGHSubBenefits", "GHAS_DOC_SUB_BENEFIT_MAP_T", null,
                        GroupDoc(doc, "PLAN_CODE=1", "GH_BENEFIT_CODE=2", "SUB_BEN_CODE=3")));
                }
                finally { Remove("GHAS_DOC_SUB_BENEFIT_MAP_T", "DOCUMENT_NO", doc); }
            });

            // custom_field1 carries 100, the document regular amount the input is checked against.
            // 60 passes, while 150 is refused because 150 > 100.
            yield return new Case("DBServiceChildGLMoneyTransfer", http =>
            {
                // A numeric text key. The refused second line reuses the same id, so the count
                // below can show that it was not added.
                string id = TextKeyIn600Millions().ToString();
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildGLMoneyTransfer", "TK_MONEY_TRANSFER_DETAIL_T", new { custom_field1 = "100" },
                        "ORG_ID=1", "BRANCH_ID=1", "MONEY_TRANSFER_ID=" + id, "TRANSFER_FROM_DOC_NO=GL-1", "TRANSFER_FROM_AMOUNT=60"));
                    // The stored amount is the 60 that was sent.
                    Assert.Equal("60", Value("TK_MONEY_TRANSFER_DETAIL_T", "TRANSFER_FROM_AMOUNT", "MONEY_TRANSFER_ID", id));
                    Assert.Equal("Input Regular Amount must not be greater than the Document Regular Amount", Save(http, "DBServiceChildGLMoneyTransfer",
                        "TK_MONEY_TRANSFER_DETAIL_T", new { custom_field1 = "100" },
                        "ORG_ID=1", "BRANCH_ID=1", "MONEY_TRANSFER_ID=" + id, "TRANSFER_FROM_DOC_NO=GL-2", "TRANSFER_FROM_AMOUNT=150"));
                    // Still one row under this id, so the refused GL-2 line was not written.
                    Assert.Equal(1, Count("TK_MONEY_TRANSFER_DETAIL_T", "MONEY_TRANSFER_ID", id));
                }
                finally { Remove("TK_MONEY_TRANSFER_DETAIL_T", "MONEY_TRANSFER_ID", id); }
            });

            // Covers the name check and the single-default check under the Fiscal Year setup, then
            // an update of the default row itself.
            yield return new Case("DBServiceChildGeneralParameterSetup", http =>
            {
                // name and abbr are unique strings, so only this case's own rows can clash with
                // each other.
                string setup = FiscalYearSetup(), name = Unique("Par"), abbr = Unique("A");
                // second is code + 1 and is used by each refused attempt. The finally removes it
                // in case a save kept it.
                int code = FreeKey("GEN_PARAM_SETUP_DTL_T", "CODE"), second = code + 1;
                try
                {
                    // The first row is the parameter's default (DEFAULT_TAG Y).
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildGeneralParameterSetup", "GEN_PARAM_SETUP_DTL_T", null,
                        "ORG_ID=1", "APPLICATION_ID=22", "SETUP_ID=" + setup, "CODE=" + code, "DESCRIPTION=" + name, "ABBREVIATION=" + abbr, "ACTIVE=Y", "DEFAULT_TAG=Y"));
                    // The count also filters on DESCRIPTION, so it proves the name went in as
                    // sent.
                    Assert.Equal(1, Count("GEN_PARAM_SETUP_DTL_T", "CODE", code, "DESCRIPTION", name));
                    // This row keeps the same DESCRIPTION with another code, another abbreviation
                    // and DEFAULT_TAG N, so only the name check can refuse it.
                    Assert.Equal("The record already exists with the same Name.", Save(http, "DBServiceChildGeneralParameterSetup", "GEN_PARAM_SETUP_DTL_T", null,
                        "ORG_ID=1", "APPLICATION_ID=22", "SETUP_ID=" + setup, "CODE=" + second, "DESCRIPTION=" + name, "ABBREVIATION=" + abbr + "X", "ACTIVE=Y", "DEFAULT_TAG=N"));
                    // AfterSave: a second default of the same parameter is refused.
                    Assert.Equal("Unable to Save/Update, only one value can be set as default.", Save(http, "DBServiceChildGeneralParameterSetup", "GEN_PARAM_SETUP_DTL_T", null,
                        "ORG_ID=1", "APPLICATION_ID=22", "SETUP_ID=" + setup, "CODE=" + second, "DESCRIPTION=" + name + "X", "ABBREVIATION=" + abbr + "X", "ACTIVE=Y", "DEFAULT_TAG=Y"));
                    // Both refusals left code + 1 absent.
                    Assert.Equal(0, Count("GEN_PARAM_SETUP_DTL_T", "CODE", second));
                    // Updating the default row while it stays default is accepted, so that row's
                    // own tag does not count against it. ACTIVE goes to N so that the read below
                    // shows the write landed.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildGeneralParameterSetup", "GEN_PARAM_SETUP_DTL_T",
                        "where ORG_ID=1 and CODE=" + code, null,
                        "ORG_ID=1", "APPLICATION_ID=22", "SETUP_ID=" + setup, "CODE=" + code, "DESCRIPTION=" + name, "ABBREVIATION=" + abbr, "ACTIVE=N", "DEFAULT_TAG=Y"));
                    Assert.Equal("N", Value("GEN_PARAM_SETUP_DTL_T", "ACTIVE", "CODE", code));
                }
                finally { Remove("GEN_PARAM_SETUP_DTL_T", "CODE", code); Remove("GEN_PARAM_SETUP_DTL_T", "CODE", second); }
            });

            // Builds an approved assessment through the IL claim routes, then checks the
            // sum-of-settlements limit against it, both before and after the system settlement is
            // cut and posted.
            yield return new Case("DBServiceChildILClaimSettlement", http =>
            {
                // The approved assessment a settlement needs, through the IL claim screens' routes: a posted policy of plan 1301
                // (IlasOtherTests.ChainPolicy), its claim registered, transferred to intimation and assessed at 1,000.
                var pol = new IlasOtherTests.ChainPolicy();
                // The claim rows are made through this client; the settlement class itself is
                // still driven through http.
                var il = Host.PageClient(13);
                // today is formatted dd/MM/yyyy like the other date values here. registered, claim
                // and year start null so the cleanup can tell how far the case got.
                string today = DateTime.Today.ToString("dd/MM/yyyy"), registered = null, claim = null, year = null;
                // settlement is the id of the user-made settlement. Settlement 1 is the one the
                // approval makes.
                int settlement = FreeKey("TK_CLAIM_SETTLEMENT_T", "SETTLEMENT_ID");
                // The lambda reads claim and year when it is called, not when it is built, so rows
                // made after the intimation lookups carry the intimation's numbers. Called
                // earlier, it would give "CLAIM_NO=" and "CLAIM_YEAR=", since concatenating a null
                // string adds nothing.
                Func<int, string, string, string[]> row = (id, amount, post) => new[] { "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=13", "SUB_PRODUCT_CODE=1301",
                    "CLAIM_NO=" + claim, "CLAIM_YEAR=" + year, "BENEFIT_CODE=1", "ASSESSMENT_ID=1", "SETTLEMENT_ID=" + id, "SETTLEMENT_AMOUNT=" + amount, "POST_TAG=" + post };
                try
                {
                    // The policy number is the posted policy's MASTER_REF_NO. The max collapses
                    // several matching rows to one value.
                    string policy = Value("IL_DOC_HEADER_T", "max(MASTER_REF_NO)", "DOCUMENT_NO", pol.DocNo, "DOCUMENT_TYPE", "P");
                    JObject data;
                    // The registration is sent with empty CLAIM_NO, CLAIM_YEAR and
                    // CLAIM_REGISTRATION_NO. The out parameter data returns the row as saved, and
                    // the assigned numbers are read from it.
                    Assert.Equal("Record Saved Successfully", Send(il, "Save", "DBServiceChildClaimRegistration", "CLAIM_REGISTRATION_T", new[] { "ORG_ID=1", "BRANCH_ID=1",
                        "APPLICATION_ID=13", "SUB_PRODUCT_CODE=1301", "CLAIM_NO=", "CLAIM_YEAR=", "CLAIM_REGISTRATION_NO=", "POLICY_NO=" + policy, "POLICY_HOLDER=" + pol.Client,
                        "INSURED_ID=1", "EVENT_DATE=" + today, "REPORTING_DATE=" + today, "LOSS_TYPE=1", "LOSS_NATURE=N", "INITIAL_CLAIM_AMOUNT=250000" },
                        new { datefields = "EVENT_DATE,REPORTING_DATE" }, out data));
                    // data holds parallel Columns and Values arrays. Zip pairs them by position
                    // and ToDictionary keys them by column name, throwing if a name appears twice.
                    // For example, Columns [CLAIM_NO, CLAIM_YEAR] with Values [7, 9] gives
                    // saved["CLAIM_NO"] = "7".
                    var saved = data["Columns"].Select(c => (string)c).Zip(data["Values"].Select(v => (string)v), (c, v) => new { c, v }).ToDictionary(x => x.c, x => x.v);
                    registered = saved["CLAIM_NO"];
                    year = saved["CLAIM_YEAR"];
                    // The intimation route takes the registration's claim number and one selected
                    // benefit, code 1, the same BENEFIT_CODE the settlement rows use.
                    // Assert.Contains lets other text surround the message.
                    Assert.Contains("Transferred to Claim Intimation Successfully", Host.Post(il, "api/ILClaimRegistration/SaveILClaimIntimation",
                        new { OrgId = 1, BranchId = 1, AppId = 13, SubProductCode = "1301", ClaimNo = registered, CLAIM_YEAR = year, SelectedBenefitList = new[] { new { BENEFIT_CODE = "1" } } }));
                    // The intimation has a claim number and year of its own, read back by policy
                    // as the latest. From here on, claim and year name the intimation and
                    // registered keeps the registration's number. Because year is overwritten, the
                    // cleanup removes the registration under the intimation's year.
                    claim = Value("TK_CLAIM_INTIMATION_T", "max(CLAIM_NO)", "POLICY_NO", policy);
                    year = Value("TK_CLAIM_INTIMATION_T", "max(CLAIM_YEAR)", "POLICY_NO", policy);
                    // The assessment route answers "1" on success. Status A at 1,000 sets the
                    // approved amount that every later settlement is measured against.
                    Assert.Equal("1", Host.Post(il, "api/ILClaimProcessing/SaveAssessment", new
                    {
                        OrgId = 1, BranchId = 1, AppId = 13, SubProductCode = "1301", ClaimNo = claim, CLAIM_YEAR = year, PolicyNo = policy, BENEFIT_CODE = 1,
                        ASSESSMENT_DATE = today, ASSESSMENT_AMOUNT = 1000, ASSESSMENT_STATUS = "A", NOTES = "approved", DOC_REFERENCE_KEY = pol.KeyText
                    }));

                    // The approval settles the whole 1,000 (settlement 1, system generated): a further settlement is refused.
                    Assert.Equal("1000", Value("TK_CLAIM_SETTLEMENT_T", "SETTLEMENT_AMOUNT", "SUB_PRODUCT_CODE", 1301, "CLAIM_NO", claim, "CLAIM_YEAR", year, "SETTLEMENT_ID", 1));
                    // 600 on top of the system settlement of 1,000 would total 1,600 against an
                    // assessment of 1,000, so the save is refused.
                    Assert.Equal("Settlement Amount or Sum of All Settlement Amounts must be less than approved assessment Amount", Save(http,
                        "DBServiceChildILClaimSettlement", "TK_CLAIM_SETTLEMENT_T", null, row(settlement, "600", "")));
                    // Settlement 1 is cut to 400 and posted with POST_TAG P. The where clause pins
                    // it by id, claim and year.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildILClaimSettlement", "TK_CLAIM_SETTLEMENT_T",
                        "where SETTLEMENT_ID=1 and CLAIM_NO=" + claim + " and CLAIM_YEAR=" + year, null, row(1, "400", "P")));
                    Assert.Equal("400", Value("TK_CLAIM_SETTLEMENT_T", "SETTLEMENT_AMOUNT", "SUB_PRODUCT_CODE", 1301, "CLAIM_NO", claim, "CLAIM_YEAR", year, "SETTLEMENT_ID", 1));
                    // AfterUpdate: a posted settlement marks the claim's intimation settled (A).
                    Assert.Equal("A", Value("TK_CLAIM_INTIMATION_T", "CLAIM_STATUS", "SUB_PRODUCT_CODE", 1301, "CLAIM_NO", claim, "CLAIM_YEAR", year));
                    // Now 400 + 600 = 1,000, equal to the assessment, so the same 600 that was
                    // refused before is accepted under the id settlement.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildILClaimSettlement", "TK_CLAIM_SETTLEMENT_T", null, row(settlement, "600", "")));
                    Assert.Equal("600", Value("TK_CLAIM_SETTLEMENT_T", "SETTLEMENT_AMOUNT", "SUB_PRODUCT_CODE", 1301, "CLAIM_NO", claim, "CLAIM_YEAR", year, "SETTLEMENT_ID", settlement));
                }
                finally
                {
                    // Each table is cleared once for the intimation's claim and once for the
                    // registration's number, each only when known. A case that failed before the
                    // intimation still removes its registration.
                    foreach (var table in new[] { "CLAIM_REGISTRATION_T", "TK_CLAIM_INTIMATION_T", "TK_CLAIM_BENEFITS_T", "TK_CLAIM_ASSESSMENT_T", "TK_CLAIM_ASSESSMENT_HISTORY_T", "TK_CLAIM_SETTLEMENT_T" })
                    {
                        if (claim != null) Remove(table, "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "CLAIM_NO", claim, "CLAIM_YEAR", year);
                        if (registered != null) Remove(table, "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "CLAIM_NO", registered, "CLAIM_YEAR", year);
                    }
                    // The policy chain is cleaned last, after the claim rows made from it.
                    pol.Clean();
                }
            });

            // Covers the IL transfer detail: a numbered save, a second line from the same
            // document, and an adhoc amount over the limit.
            yield return new Case("DBServiceChildILMoneyTransfer", http =>
            {
                string id = TextKeyIn600Millions().ToString();
                // detail stays 0 until SaveNumbered answers the serial assigned to
                // MONEY_TRANSFER_DETAIL_ID, the column named by snofield.
                int detail = 0;
                try
                {
                    // MONEY_TRANSFER_DETAIL_ID goes empty so the save assigns it. Both custom
                    // fields carry 100, the document amounts the inputs are measured against, and
                    // the regular 60 is within them.
                    detail = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildILMoneyTransfer", "IL_MONEY_TRANSFER_DETAIL_T",
                        new { snofield = "MONEY_TRANSFER_DETAIL_ID", custom_field1 = "100", custom_field2 = "100" },
                        "ORG_ID=1", "BRANCH_ID=1", "MONEY_TRANSFER_ID=" + id, "MONEY_TRANSFER_DETAIL_ID=", "TRANSFER_FROM_DOC_NO=IL-1", "TRANSFER_FROM_REG_AMOUNT=60", "TRANSFER_FROM_ADHOC_AMOUNT=");
                    // The read is keyed by the returned serial as text, so it also shows
                    // SaveNumbered answered the stored id.
                    Assert.Equal("60", Value("IL_MONEY_TRANSFER_DETAIL_T", "TRANSFER_FROM_REG_AMOUNT", "MONEY_TRANSFER_ID", id, "MONEY_TRANSFER_DETAIL_ID", detail.ToString()));
                    // A second line from the same document IL-1 within this transfer is refused,
                    // even with a different amount.
                    Assert.Equal("The document already exists.", Save(http, "DBServiceChildILMoneyTransfer", "IL_MONEY_TRANSFER_DETAIL_T",
                        new { snofield = "MONEY_TRANSFER_DETAIL_ID", custom_field1 = "100", custom_field2 = "100" },
                        "ORG_ID=1", "BRANCH_ID=1", "MONEY_TRANSFER_ID=" + id, "MONEY_TRANSFER_DETAIL_ID=", "TRANSFER_FROM_DOC_NO=IL-1", "TRANSFER_FROM_REG_AMOUNT=10", "TRANSFER_FROM_ADHOC_AMOUNT="));
                    // The update keeps regular 60 and raises adhoc to 150, over the 100 limit, so
                    // only the adhoc check fires.
                    Assert.Equal("Input Adhoc Amount must not be greater than the Document Adhoc Amount", Update(http, "DBServiceChildILMoneyTransfer",
                        "IL_MONEY_TRANSFER_DETAIL_T", "where MONEY_TRANSFER_ID=" + id + " and MONEY_TRANSFER_DETAIL_ID=" + detail, new { custom_field1 = "100", custom_field2 = "100" },
                        "ORG_ID=1", "BRANCH_ID=1", "MONEY_TRANSFER_ID=" + id, "MONEY_TRANSFER_DETAIL_ID=" + detail, "TRANSFER_FROM_DOC_NO=IL-1", "TRANSFER_FROM_REG_AMOUNT=60", "TRANSFER_FROM_ADHOC_AMOUNT=150"));
                    // The ?? "" lets a null reading and an empty one both pass: the refused update
                    // left the adhoc amount unset.
                    Assert.Equal("", Value("IL_MONEY_TRANSFER_DETAIL_T", "TRANSFER_FROM_ADHOC_AMOUNT", "MONEY_TRANSFER_ID", id) ?? "");
                }
                finally { Remove("IL_MONEY_TRANSFER_DETAIL_T", "MONEY_TRANSFER_ID", id); }
            });

            // Checks that a transfer header needs at least one of its two amounts, and that either
            // one alone will do.
            yield return new Case("DBServiceChildILMoneyTransferHeader", http =>
            {
                string id = TextKeyIn600Millions().ToString();
                try
                {
                    // Regular 500 with adhoc empty is enough to save.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildILMoneyTransferHeader", "IL_MONEY_TRANSFER_HEADER_T", null,
                        "ORG_ID=1", "BRANCH_ID=1", "MONEY_TRANSFER_ID=" + id, "TRANSFER_TO_DOC_NO=IL-9", "TRANSFER_TO_REG_AMOUNT=500", "TRANSFER_TO_ADHOC_AMOUNT="));
                    Assert.Equal("500", Value("IL_MONEY_TRANSFER_HEADER_T", "TRANSFER_TO_REG_AMOUNT", "MONEY_TRANSFER_ID", id));
                    // Clearing both amounts is refused on update.
                    Assert.Equal("Please enter either Regular or Adhoc amount. Both can not be empty.", Update(http, "DBServiceChildILMoneyTransferHeader",
                        "IL_MONEY_TRANSFER_HEADER_T", "where MONEY_TRANSFER_ID=" + id, null,
                        "ORG_ID=1", "BRANCH_ID=1", "MONEY_TRANSFER_ID=" + id, "TRANSFER_TO_DOC_NO=IL-9", "TRANSFER_TO_REG_AMOUNT=", "TRANSFER_TO_ADHOC_AMOUNT="));
                    // Adhoc 70 alone, with regular empty, is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildILMoneyTransferHeader",
                        "IL_MONEY_TRANSFER_HEADER_T", "where MONEY_TRANSFER_ID=" + id, null,
                        "ORG_ID=1", "BRANCH_ID=1", "MONEY_TRANSFER_ID=" + id, "TRANSFER_TO_DOC_NO=IL-9", "TRANSFER_TO_REG_AMOUNT=", "TRANSFER_TO_ADHOC_AMOUNT=70"));
                    Assert.Equal("70", Value("IL_MONEY_TRANSFER_HEADER_T", "TRANSFER_TO_ADHOC_AMOUNT", "MONEY_TRANSFER_ID", id));
                }
                finally { Remove("IL_MONEY_TRANSFER_HEADER_T", "MONEY_TRANSFER_ID", id); }
            });

            // A mapping is saved with an assigned id, refused when repeated, and then updated.
            yield return new Case("DBServiceChildISMMappingReassign", http =>
            {
                string ism = Unique("ISM");
                int id = 0;
                try
                {
                    // REASSIGN_MAP_ID is sent empty and assigned by the save. The returned id keys
                    // the update and the reads.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildISMMappingReassign", "TICKET_REASSIGN_ISM_MAPP_T", new { snofield = "REASSIGN_MAP_ID" },
                        "ORG_ID=1", "REASSIGN_MAP_ID=", "TICKET_TYPE_ID=1", "TICKET_SUB_TYPE_ID=2", "ISM=" + ism, "ISM_CODE=7");
                    Assert.Equal(1, Count("TICKET_REASSIGN_ISM_MAPP_T", "REASSIGN_MAP_ID", id, "ISM", ism));
                    // The same type, sub-type, ISM and code again is refused as a duplicate.
                    Assert.Equal("This mapping already exist", Save(http, "DBServiceChildISMMappingReassign", "TICKET_REASSIGN_ISM_MAPP_T", new { snofield = "REASSIGN_MAP_ID" },
                        "ORG_ID=1", "REASSIGN_MAP_ID=", "TICKET_TYPE_ID=1", "TICKET_SUB_TYPE_ID=2", "ISM=" + ism, "ISM_CODE=7"));
                    // The update changes only ISM_CODE on the saved row, which the read below
                    // shows.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildISMMappingReassign", "TICKET_REASSIGN_ISM_MAPP_T", "where REASSIGN_MAP_ID=" + id, null,
                        "ORG_ID=1", "REASSIGN_MAP_ID=" + id, "TICKET_TYPE_ID=1", "TICKET_SUB_TYPE_ID=2", "ISM=" + ism, "ISM_CODE=8"));
                    Assert.Equal("8", Value("TICKET_REASSIGN_ISM_MAPP_T", "ISM_CODE", "REASSIGN_MAP_ID", id));
                }
                finally { Remove("TICKET_REASSIGN_ISM_MAPP_T", "ISM", ism); }
            });

            // Covers the date-order rule of a job on update.
            yield return new Case("DBServiceChildJobSetup", http =>
            {
                int job = FreeKey("JOBS", "JOBID");
                string name = Unique("Job");
                try
                {
                    // datefields names the columns whose values are day-first dd/MM/yyyy text.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildJobSetup", "JOBS", new { datefields = "DATEFROM,DATETO" },
                        "ORG_ID=1", "JOBID=" + job, "NAME=" + name, "DATEFROM=01/01/2026", "DATETO=31/12/2026"));
                    Assert.Equal(1, Count("JOBS", "JOBID", job, "NAME", name));
                    // A Date From a year after Date To is refused on update.
                    Assert.Equal("Date From cannot be greater than Date To", Update(http, "DBServiceChildJobSetup", "JOBS", "where JOBID=" + job,
                        new { datefields = "DATEFROM,DATETO" }, "ORG_ID=1", "JOBID=" + job, "NAME=" + name, "DATEFROM=01/01/2027", "DATETO=31/12/2026"));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildJobSetup", "JOBS", "where JOBID=" + job,
                        new { datefields = "DATEFROM,DATETO" }, "ORG_ID=1", "JOBID=" + job, "NAME=" + name, "DATEFROM=01/01/2026", "DATETO=30/06/2026"));
                    // DATETO was sent day first and is read back year first through to_char, so a
                    // match also shows that day and month were not swapped.
                    Assert.Equal("2026-06-30", Value("JOBS", "to_char(DATETO,'yyyy-mm-dd')", "JOBID", job));
                }
                finally { Remove("JOBS", "JOBID", job); }
            });

            // A loss type is saved and then deleted through the class.
            yield return new Case("DBServiceChildLossType", http =>
            {
                string code = Unique("L"), title = Unique("Loss");
                try
                {
                    // LOSS_TYPE_CODE and TITLE are unique strings, so no other row can clash with
                    // them.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildLossType", "GP_LOSS_TYPE_SETUP_T", null,
                        "ORG_ID=1", "APPLICATION_ID=11", "LOSS_TYPE_CODE=" + code, "TITLE=" + title, "ABBREVIATION=LT"));
                    Assert.Equal(1, Count("GP_LOSS_TYPE_SETUP_T", "LOSS_TYPE_CODE", code, "TITLE", title));
                    // A saved loss type can be deleted (its own title is no duplicate).
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildLossType", "GP_LOSS_TYPE_SETUP_T",
                        "where LOSS_TYPE_CODE=" + code, "ORG_ID=1", "APPLICATION_ID=11", "LOSS_TYPE_CODE=" + code, "TITLE=" + title));
                    // Nothing is left under the code after the delete.
                    Assert.Equal(0, Count("GP_LOSS_TYPE_SETUP_T", "LOSS_TYPE_CODE", code));
                }
                finally { Remove("GP_LOSS_TYPE_SETUP_T", "LOSS_TYPE_CODE", code); }
            });

            // Checks that the appraisal's ratings are written from the two custom fields on save,
            // and that the update rewrites them.
            yield return new Case("DBServiceChildManagerAppraisal", http =>
            {
                // One key serves as both USER_ID and MANAGER_ID.
                int user = FreeKey("HR_MANAGER_APPRAISAL_HEADER_T", "MANAGER_ID");
                try
                {
                    // Each custom field is a list of entries split by "/", each entry written
                    // "id|rating|comment". custom_field1 gives objectives 11 (rating 3) and 12
                    // (rating 4); custom_field2 gives competency 21 (rating 2, comment fair).
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildManagerAppraisal", "HR_MANAGER_APPRAISAL_HEADER_T",
                        new { custom_field1 = "11|3|good/12|4|very good", custom_field2 = "21|2|fair" },
                        "ORG_ID=1", "USER_ID=" + user, "EMPLOYEE_PLAN_ID=5", "MANAGER_ID=" + user, "MANAGER_COMMENT=fine"));
                    Assert.Equal(1, Count("HR_MANAGER_APPRAISAL_HEADER_T", "MANAGER_ID", user));
                    // BeforeSave writes the ratings of the objectives and competencies.
                    Assert.Equal(2, Count("HR_OBJ_MANAGER_APPRAISAL_T", "MANAGER_ID", user.ToString(), "USER_ID", user.ToString()));
                    // Objective 12's rating is the middle part of its entry, 4.
                    Assert.Equal("4", Value("HR_OBJ_MANAGER_APPRAISAL_T", "MANAGER_RATING", "MANAGER_ID", user.ToString(), "OBJECTIVE_ID", 12));
                    // Competency 21's comment is the third part of its entry.
                    Assert.Equal("fair", Value("HR_COMP_MANAGER_APPRAISAL_T", "MANAGER_COMMENT", "MANAGER_ID", user.ToString(), "COMPETENCY_LIST_ID", "21"));
                    // The update sends one objective entry and an empty competency list.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildManagerAppraisal", "HR_MANAGER_APPRAISAL_HEADER_T",
                        "where MANAGER_ID=" + user, new { custom_field1 = "11|5|best", custom_field2 = "" },
                        "ORG_ID=1", "USER_ID=" + user, "EMPLOYEE_PLAN_ID=5", "MANAGER_ID=" + user, "MANAGER_COMMENT=fine"));
                    // Objective 11 now has the rating from the new entry, 5.
                    Assert.Equal("5", Value("HR_OBJ_MANAGER_APPRAISAL_T", "MANAGER_RATING", "MANAGER_ID", user.ToString(), "OBJECTIVE_ID", 11));
                    // Only one objective row is left, so the update replaced the list rather than
                    // adding to it: objective 12 is gone.
                    Assert.Equal(1, Count("HR_OBJ_MANAGER_APPRAISAL_T", "MANAGER_ID", user.ToString()));
                    // The empty custom_field2 leaves no competency rows at all.
                    Assert.Equal(0, Count("HR_COMP_MANAGER_APPRAISAL_T", "MANAGER_ID", user.ToString()));
                }
                finally
                {
                    // Child ratings go first and the header last. The child tables are filtered
                    // with the id as text.
                    Remove("HR_OBJ_MANAGER_APPRAISAL_T", "MANAGER_ID", user.ToString());
                    Remove("HR_COMP_MANAGER_APPRAISAL_T", "MANAGER_ID", user.ToString());
                    Remove("HR_MANAGER_APPRAISAL_HEADER_T", "MANAGER_ID", user);
                }
            });

            // Covers the title check of medical expense codes on save and a rename on update.
            yield return new Case("DBServiceChildMedicalExpenseCode", http =>
            {
                int code = FreeKey("MED_EXPENSE_CODE_SETUP_T", "MED_EXPENSE_CODE");
                string title = Unique("Exp");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildMedicalExpenseCode", "MED_EXPENSE_CODE_SETUP_T", null,
                        "ORG_ID=1", "MED_EXPENSE_CODE=" + code, "TITLE=" + title));
                    Assert.Equal(1, Count("MED_EXPENSE_CODE_SETUP_T", "MED_EXPENSE_CODE", code, "TITLE", title));
                    // A new code with a title already taken is refused. code + 1 is still removed
                    // in the finally in case it was kept.
                    Assert.Equal("Title already exists. Please enter some other title.", Save(http, "DBServiceChildMedicalExpenseCode", "MED_EXPENSE_CODE_SETUP_T", null,
                        "ORG_ID=1", "MED_EXPENSE_CODE=" + (code + 1), "TITLE=" + title));
                    // Renaming the row to title + "B", an unused title, is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildMedicalExpenseCode", "MED_EXPENSE_CODE_SETUP_T", "where MED_EXPENSE_CODE=" + code, null,
                        "ORG_ID=1", "MED_EXPENSE_CODE=" + code, "TITLE=" + title + "B"));
                    Assert.Equal(title + "B", Value("MED_EXPENSE_CODE_SETUP_T", "TITLE", "MED_EXPENSE_CODE", code));
                }
                finally { Remove("MED_EXPENSE_CODE_SETUP_T", "MED_EXPENSE_CODE", code); Remove("MED_EXPENSE_CODE_SETUP_T", "MED_EXPENSE_CODE", code + 1); }
            });

            // Covers the name check of medical tests.
            yield return new Case("DBServiceChildMedicalTest", http =>
            {
                int code = FreeKey("MEDICAL_TEST_TARIFF_T", "MEDICAL_TEST_CODE");
                string name = Unique("Test");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildMedicalTest", "MEDICAL_TEST_TARIFF_T", null,
                        "ORG_ID=1", "MEDICAL_TEST_CODE=" + code, "MEDICAL_TEST_NAME=" + name, "EFFECTIVE_DATE_CODE=1"));
                    Assert.Equal(1, Count("MEDICAL_TEST_TARIFF_T", "MEDICAL_TEST_CODE", code, "MEDICAL_TEST_NAME", name));
                    // Another code with the same test name is refused.
                    Assert.Equal("Medical Service already exists. Please add some other service.", Save(http, "DBServiceChildMedicalTest", "MEDICAL_TEST_TARIFF_T", null,
                        "ORG_ID=1", "MEDICAL_TEST_CODE=" + (code + 1), "MEDICAL_TEST_NAME=" + name, "EFFECTIVE_DATE_CODE=1"));
                    // Keeping its own name while changing EFFECTIVE_DATE_CODE is accepted, so a
                    // row is not refused for its own name.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildMedicalTest", "MEDICAL_TEST_TARIFF_T", "where MEDICAL_TEST_CODE=" + code, null,
                        "ORG_ID=1", "MEDICAL_TEST_CODE=" + code, "MEDICAL_TEST_NAME=" + name, "EFFECTIVE_DATE_CODE=2"));
                    Assert.Equal("2", Value("MEDICAL_TEST_TARIFF_T", "EFFECTIVE_DATE_CODE", "MEDICAL_TEST_CODE", code));
                }
                finally { Remove("MEDICAL_TEST_TARIFF_T", "MEDICAL_TEST_CODE", code); Remove("MEDICAL_TEST_TARIFF_T", "MEDICAL_TEST_CODE", code + 1); }
            });

            // A container id can be saved only once.
            yield return new Case("DBServiceChildMobileModelSetup", http =>
            {
                string container = Unique("box");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildMobileModelSetup", "GLAS_M_APP_MODAL_HD_T", null,
                        "ORG_ID=1", "CONTAINER_ID=" + container, "MAIN_HEADING=Claims", "ACTIVE_TAG=Y"));
                    Assert.Equal(1, Count("GLAS_M_APP_MODAL_HD_T", "CONTAINER_ID", container));
                    // The same CONTAINER_ID under another heading is refused. The expected text
                    // must match the class's message character for character.
                    Assert.Equal("Conatiner Id Already Exits !", Save(http, "DBServiceChildMobileModelSetup", "GLAS_M_APP_MODAL_HD_T", null,
                        "ORG_ID=1", "CONTAINER_ID=" + container, "MAIN_HEADING=Other", "ACTIVE_TAG=Y"));
                }
                finally { Remove("GLAS_M_APP_MODAL_HD_T", "CONTAINER_ID", container); }
            });

            // Covers how covers of one product chain their age brackets, plus the duplicate check
            // and an update.
            yield return new Case("DBServiceChildMultipleCovers", http =>
            {
                // The whole product key is this case's own, and the finally removes every cover
                // under it.
                int product = FreeKey("TK_SUB_PRODUCT_COVER_T", "SUB_PRODUCT_CODE");
                try
                {
                    // C1 covers ages up to 30.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildMultipleCovers", "TK_SUB_PRODUCT_COVER_T", null,
                        "ORG_ID=1", "SUB_PRODUCT_CODE=" + product, "COVER_CODE=C1", "AGE_TO=30"));
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildMultipleCovers", "TK_SUB_PRODUCT_COVER_T", null,
                        "ORG_ID=1", "SUB_PRODUCT_CODE=" + product, "COVER_CODE=C2", "AGE_TO=60"));
                    // AfterSave starts each cover's age bracket after the one below it.
                    Assert.Equal("1", Value("TK_SUB_PRODUCT_COVER_T", "AGE_FROM", "SUB_PRODUCT_CODE", product, "COVER_CODE", "C1"));
                    // C2 starts at C1's AGE_TO plus one (30 + 1 = 31). C1, with no cover below it,
                    // starts at 1.
                    Assert.Equal("31", Value("TK_SUB_PRODUCT_COVER_T", "AGE_FROM", "SUB_PRODUCT_CODE", product, "COVER_CODE", "C2"));
                    // The same product and cover again is refused. The trailing blank is part of
                    // the expected message.
                    Assert.Equal("This Combination already exists ", Save(http, "DBServiceChildMultipleCovers", "TK_SUB_PRODUCT_COVER_T", null,
                        "ORG_ID=1", "SUB_PRODUCT_CODE=" + product, "COVER_CODE=C1", "AGE_TO=30"));
                    // Raising C2's AGE_TO to 65 is accepted, as the read below shows.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildMultipleCovers", "TK_SUB_PRODUCT_COVER_T",
                        "where SUB_PRODUCT_CODE=" + product + " and COVER_CODE=C2", null, "ORG_ID=1", "SUB_PRODUCT_CODE=" + product, "COVER_CODE=C2", "AGE_TO=65"));
                    Assert.Equal("65", Value("TK_SUB_PRODUCT_COVER_T", "AGE_TO", "SUB_PRODUCT_CODE", product, "COVER_CODE", "C2"));
                }
                finally { Remove("TK_SUB_PRODUCT_COVER_T", "SUB_PRODUCT_CODE", product); }
            });

            // A multirator can be assigned to a user's plan only once.
            yield return new Case("DBServiceChildMultiraterFeedBackAssign", http =>
            {
                // The key also stands in as USER_ID. The cleanup removes by USER_ID, which catches
                // every row this case saved.
                int user = FreeKey("HR_MULTIRATOR_ASSIGN_T", "ASSIGN_ID");
                int id = 0;
                try
                {
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildMultiraterFeedBackAssign", "HR_MULTIRATOR_ASSIGN_T", new { snofield = "ASSIGN_ID" },
                        "ORG_ID=1", "ASSIGN_ID=", "USER_ID=" + user, "EMPLOYEE_PLAN_ID=5", "MULTIRATOR_ID=7");
                    Assert.Equal(1, Count("HR_MULTIRATOR_ASSIGN_T", "ASSIGN_ID", id, "USER_ID", user.ToString()));
                    // The same user, plan and multirator again is refused.
                    Assert.Equal("Same Multirator can't be added twice", Save(http, "DBServiceChildMultiraterFeedBackAssign", "HR_MULTIRATOR_ASSIGN_T", new { snofield = "ASSIGN_ID" },
                        "ORG_ID=1", "ASSIGN_ID=", "USER_ID=" + user, "EMPLOYEE_PLAN_ID=5", "MULTIRATOR_ID=7"));
                    // Switching the saved row to multirator 8 is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildMultiraterFeedBackAssign", "HR_MULTIRATOR_ASSIGN_T", "where ASSIGN_ID=" + id, null,
                        "ORG_ID=1", "ASSIGN_ID=" + id, "USER_ID=" + user, "EMPLOYEE_PLAN_ID=5", "MULTIRATOR_ID=8"));
                    Assert.Equal("8", Value("HR_MULTIRATOR_ASSIGN_T", "MULTIRATOR_ID", "ASSIGN_ID", id));
                }
                finally { Remove("HR_MULTIRATOR_ASSIGN_T", "USER_ID", user.ToString()); }
            });

            // Checks the rater's objective and competency ratings, which are written from the
            // custom fields and then rewritten on update.
            yield return new Case("DBServiceChildMultiraterFeedback", http =>
            {
                // The key is used as text for USER_ID in the header and in both child tables.
                string user = FreeKey("HR_OBJECTIVE_MULTIRATOR_T", "OBJECTIVE_ID").ToString();
                try
                {
                    // Entries use the same "id|rating|comment" form split by "/": objectives 31
                    // (rating 4) and 32 (rating 3), and competency 41 (rating 5).
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildMultiraterFeedback", "HR_MULTIRATOR_HEADER_T",
                        new { custom_field1 = "31|4|clear goals/32|3|on time", custom_field2 = "41|5|leads well" },
                        "ORG_ID=1", "USER_ID=" + user, "EMPLOYEE_PLAN_ID=5", "MULTIRATOR_ID=7", "OVERALL_COMMENT=good", "OVERALL_RATING=4"));
                    // The header row exists for this user and multirator 7.
                    Assert.Equal(1, Count("HR_MULTIRATOR_HEADER_T", "USER_ID", user, "MULTIRATOR_ID", "7"));
                    // BeforeSave writes the rater's ratings of the objectives and competencies.
                    Assert.Equal("3", Value("HR_OBJECTIVE_MULTIRATOR_T", "MULTIRATOR_RATING", "USER_ID", user, "OBJECTIVE_ID", 32));
                    Assert.Equal("leads well", Value("HR_COMPETENCY_MULTIRATOR_T", "MULTIRATOR_COMMENT", "USER_ID", user, "COMPETENCY_LIST_ID", "41"));
                    // The update sends one objective entry and an empty competency list.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildMultiraterFeedback", "HR_MULTIRATOR_HEADER_T",
                        "where USER_ID=" + user + " and MULTIRATOR_ID=7", new { custom_field1 = "31|5|clearer", custom_field2 = "" },
                        "ORG_ID=1", "USER_ID=" + user, "EMPLOYEE_PLAN_ID=5", "MULTIRATOR_ID=7", "OVERALL_COMMENT=better", "OVERALL_RATING=5"));
                    // Only objective 31 is left, so objective 32 was dropped by the rewrite.
                    Assert.Equal(1, Count("HR_OBJECTIVE_MULTIRATOR_T", "USER_ID", user));
                    // Objective 31 carries the new rating, 5.
                    Assert.Equal("5", Value("HR_OBJECTIVE_MULTIRATOR_T", "MULTIRATOR_RATING", "USER_ID", user, "OBJECTIVE_ID", 31));
                    // The empty competency list leaves no competency rows.
                    Assert.Equal(0, Count("HR_COMPETENCY_MULTIRATOR_T", "USER_ID", user));
                }
                finally
                {
                    // Child rows go first, then the header, all by USER_ID.
                    Remove("HR_OBJECTIVE_MULTIRATOR_T", "USER_ID", user);
                    Remove("HR_COMPETENCY_MULTIRATOR_T", "USER_ID", user);
                    Remove("HR_MULTIRATOR_HEADER_T", "USER_ID", user);
                }
            });

            // Checks the weightage limit on a user's plan objectives.
            yield return new Case("DBServiceChildMyPerformancePlan", http =>
            {
                // planId stays null until the plan is read back by its unique name.
                string plan = Unique("Plan"), user = FreeKey("HR_EMPLOYEE_PLAN_OBJECTIVES_T", "OBJECTIVE_ID").ToString(), planId = null;
                int objective = 0;
                try
                {
                    // The plan, through the generic save the plan setup screen posts.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildPlanSetup", "HR_PLAN_SETUP_T",
                        new { snofield = "PLAN_SETUP_ID", datefields = "START_DATE,END_DATE,OBJECTIVE_SETTING_END_DATE,APPRAISAL_START_DATE,APPRAISAL_END_DATE" },
                        "ORG_ID=1", "PLAN_SETUP_ID=", "PLAN_NAME=" + plan, "PLAN_YEAR=2026", "PLAN_STATUS=O", "COMPETENCY_PERCENTAGE=40", "OBJECTIVE_PERCENTAGE=60",
                        "WEIGHTAGE_TYPE=P", "START_DATE=01/01/2026", "END_DATE=31/12/2026", "OBJECTIVE_SETTING_END_DATE=30/06/2026",
                        "APPRAISAL_START_DATE=01/07/2026", "APPRAISAL_END_DATE=31/12/2026"));
                    // The plan's id is assigned by the plan setup save through snofield, so it is
                    // found by name.
                    planId = Value("HR_PLAN_SETUP_T", "PLAN_SETUP_ID", "PLAN_NAME", plan);
                    var dates = new { snofield = "OBJECTIVE_ID", datefields = "START_DATE,TARGET_COMPLETION_DATE" };
                    // The first objective weighs 60.
                    objective = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildMyPerformancePlan", "HR_EMPLOYEE_PLAN_OBJECTIVES_T", dates,
                        "ORG_ID=1", "OBJECTIVE_ID=", "USER_ID=" + user, "EMPLOYEE_PLAN_ID=" + planId, "NAME=Sales", "START_DATE=01/02/2026",
                        "TARGET_COMPLETION_DATE=30/11/2026", "WEIGHTAGE=60", "COMPLETION_PERCENTAGE=");
                    // The stored weightage is 60.
                    Assert.Equal("60", Value("HR_EMPLOYEE_PLAN_OBJECTIVES_T", "WEIGHTAGE", "OBJECTIVE_ID", objective, "USER_ID", user));
                    // Adding an objective weighing 50 would bring the plan to 60 + 50 = 110, which
                    // is over 100, so it is refused.
                    Assert.Equal("Sum Weightage can't be greater than 100", Save(http, "DBServiceChildMyPerformancePlan", "HR_EMPLOYEE_PLAN_OBJECTIVES_T", dates,
                        "ORG_ID=1", "OBJECTIVE_ID=", "USER_ID=" + user, "EMPLOYEE_PLAN_ID=" + planId, "NAME=Service", "START_DATE=01/02/2026",
                        "TARGET_COMPLETION_DATE=30/11/2026", "WEIGHTAGE=50", "COMPLETION_PERCENTAGE="));
                    // Raising the same objective to 90 is accepted, which shows its own old 60 is
                    // not added: 90 is within 100.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildMyPerformancePlan", "HR_EMPLOYEE_PLAN_OBJECTIVES_T",
                        "where OBJECTIVE_ID=" + objective, new { datefields = "START_DATE,TARGET_COMPLETION_DATE" },
                        "ORG_ID=1", "OBJECTIVE_ID=" + objective, "USER_ID=" + user, "EMPLOYEE_PLAN_ID=" + planId, "NAME=Sales", "START_DATE=01/02/2026",
                        "TARGET_COMPLETION_DATE=30/11/2026", "WEIGHTAGE=90", "COMPLETION_PERCENTAGE=20"));
                    // The update's 90 is stored.
                    Assert.Equal("90", Value("HR_EMPLOYEE_PLAN_OBJECTIVES_T", "WEIGHTAGE", "OBJECTIVE_ID", objective));
                }
                finally
                {
                    // Objectives go first, then the plan by its name.
                    Remove("HR_EMPLOYEE_PLAN_OBJECTIVES_T", "USER_ID", user);
                    Remove("HR_PLAN_SETUP_T", "PLAN_NAME", plan);
                }
            });

            // A beneficiary under 18 needs a guardian on save and on update.
            yield return new Case("DBServiceChildNominee", http =>
            {
                string doc = Db.FreeDocNo("il_doc_beneficiary_t");
                var dob = new { datefields = "DOB" };
                try
                {
                    // An adult beneficiary with no guardian is accepted.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildNominee", "IL_DOC_BENEFICIARY_T", dob,
                        "ORG_ID=1", "BRANCH_ID=1", "DOCUMENT_NO=" + doc, "BENEFICIARY_CODE=1", "BENEFICIARY_NAME=Adult", "DOB=01/01/1980", "IS_GUARDIAN=N", "PERCENTAGE=50"));
                    // A birth date under 18 years old with IS_GUARDIAN N is refused. The message
                    // ends in a blank that the expected text keeps.
                    Assert.Equal("Age is less than 18, Guardian is required ", Save(http, "DBServiceChildNominee", "IL_DOC_BENEFICIARY_T", dob,
                        "ORG_ID=1", "BRANCH_ID=1", "DOCUMENT_NO=" + doc, "BENEFICIARY_CODE=2", "BENEFICIARY_NAME=Minor", "DOB=01/01/2015", "IS_GUARDIAN=N", "PERCENTAGE=50"));
                    // The same minor with IS_GUARDIAN Y and a guardian name is accepted.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildNominee", "IL_DOC_BENEFICIARY_T", dob,
                        "ORG_ID=1", "BRANCH_ID=1", "DOCUMENT_NO=" + doc, "BENEFICIARY_CODE=2", "BENEFICIARY_NAME=Minor", "DOB=01/01/2015", "IS_GUARDIAN=Y",
                        "GUARDIAN_NAME=Parent", "PERCENTAGE=50"));
                    // Both beneficiaries are stored.
                    Assert.Equal(2, Count("IL_DOC_BENEFICIARY_T", "DOCUMENT_NO", doc));
                    // Changing the adult's birth date to a minor's without a guardian is refused
                    // by the same check on update.
                    Assert.Equal("Age is less than 18, Guardian is required ", Update(http, "DBServiceChildNominee", "IL_DOC_BENEFICIARY_T",
                        "where DOCUMENT_NO=" + doc + " and BENEFICIARY_CODE=1", dob,
                        "ORG_ID=1", "BRANCH_ID=1", "DOCUMENT_NO=" + doc, "BENEFICIARY_CODE=1", "BENEFICIARY_NAME=Adult", "DOB=01/01/2012", "IS_GUARDIAN=N", "PERCENTAGE=50"));
                    // The stored birth year is still the adult's, so the refused update wrote
                    // nothing.
                    Assert.Equal("1980", Value("IL_DOC_BENEFICIARY_T", "to_char(DOB,'yyyy')", "DOCUMENT_NO", doc, "BENEFICIARY_CODE", "1"));
                }
                finally { Remove("IL_DOC_BENEFICIARY_T", "DOCUMENT_NO", doc); }
            });

            // Checks that a detail description may occur only once under a number.
            yield return new Case("DBServiceChildNumberGenDetail", http =>
            {
                string numgen = Unique("NG"), desc = Unique("Part");
                try
                {
                    // NUMGEN_ID and the description are unique strings.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildNumberGenDetail", "NUM_GEN_SETUP_DTL_T", null,
                        "ORG_ID=1", "NUMGEN_ID=" + numgen, "NUMGEN_DTL_ID=1", "NUMGEN_DESC=" + desc, "COLUMN_TYPE=C", "COLUMN_EXPRESSION=PR"));
                    Assert.Equal(1, Count("NUM_GEN_SETUP_DTL_T", "NUMGEN_ID", numgen, "NUMGEN_DESC", desc));
                    // The same NUMGEN_ID, another NUMGEN_DTL_ID and the same description is
                    // refused.
                    Assert.Equal("The Description already exists. Please enter some other Description.", Save(http, "DBServiceChildNumberGenDetail", "NUM_GEN_SETUP_DTL_T", null,
                        "ORG_ID=1", "NUMGEN_ID=" + numgen, "NUMGEN_DTL_ID=2", "NUMGEN_DESC=" + desc, "COLUMN_TYPE=C", "COLUMN_EXPRESSION=XX"));
                    // Changing detail 1's expression while keeping its description is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildNumberGenDetail", "NUM_GEN_SETUP_DTL_T",
                        "where NUMGEN_ID=" + numgen + " and NUMGEN_DTL_ID=1", null,
                        "ORG_ID=1", "NUMGEN_ID=" + numgen, "NUMGEN_DTL_ID=1", "NUMGEN_DESC=" + desc, "COLUMN_TYPE=C", "COLUMN_EXPRESSION=PZ"));
                    Assert.Equal("PZ", Value("NUM_GEN_SETUP_DTL_T", "COLUMN_EXPRESSION", "NUMGEN_ID", numgen, "NUMGEN_DTL_ID", "1"));
                }
                finally { Remove("NUM_GEN_SETUP_DTL_T", "NUMGEN_ID", numgen); }
            });

            // A number header's code must be unique, and the header cannot be deleted while
            // details hold it.
            yield return new Case("DBServiceChildNumberGenHeader", http =>
            {
                string numgen = Unique("NG");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildNumberGenHeader", "NUM_GEN_SETUP_HD_T", null,
                        "ORG_ID=1", "NUMGEN_ID=" + numgen, "NUMBER_LENGTH=6"));
                    Assert.Equal(1, Count("NUM_GEN_SETUP_HD_T", "NUMGEN_ID", numgen));
                    // The same NUMGEN_ID with another length is refused.
                    Assert.Equal("Code already exists. Please enter some other Code.", Save(http, "DBServiceChildNumberGenHeader", "NUM_GEN_SETUP_HD_T", null,
                        "ORG_ID=1", "NUMGEN_ID=" + numgen, "NUMBER_LENGTH=8"));
                    // A detail of the number (through the detail's generic save) holds the header.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildNumberGenDetail", "NUM_GEN_SETUP_DTL_T", null,
                        "ORG_ID=1", "NUMGEN_ID=" + numgen, "NUMGEN_DTL_ID=1", "NUMGEN_DESC=Prefix", "COLUMN_TYPE=C", "COLUMN_EXPRESSION=PR"));
                    // While a detail exists, the delete is refused and the header stays, as the
                    // count shows.
                    Assert.Equal("The selected record has Detail records too. Please delete the related Detail records first.", Delete(http, "DBServiceChildNumberGenHeader",
                        "NUM_GEN_SETUP_HD_T", "where NUMGEN_ID=" + numgen, "ORG_ID=1", "NUMGEN_ID=" + numgen));
                    Assert.Equal(1, Count("NUM_GEN_SETUP_HD_T", "NUMGEN_ID", numgen));
                    // The detail is removed straight from the table rather than through the class,
                    // so only the header's own delete is under test next.
                    Remove("NUM_GEN_SETUP_DTL_T", "NUMGEN_ID", numgen);
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildNumberGenHeader",
                        "NUM_GEN_SETUP_HD_T", "where NUMGEN_ID=" + numgen, "ORG_ID=1", "NUMGEN_ID=" + numgen));
                    // With no details left, the delete goes through.
                    Assert.Equal(0, Count("NUM_GEN_SETUP_HD_T", "NUMGEN_ID", numgen));
                }
                finally { Remove("NUM_GEN_SETUP_DTL_T", "NUMGEN_ID", numgen); Remove("NUM_GEN_SETUP_HD_T", "NUMGEN_ID", numgen); }
            });

            // A new mapping ends the previous one, and a start before the latest start is refused.
            yield return new Case("DBServiceChildOccupationBenefitMapping", http =>
            {
                int occupation = FreeKey("IL_OC_BENEFIT_MAPPING_T", "OCCUPATION_CODE");
                // SERIAL_NO is assigned on save, and EFFECTIVE_START_DATE is read day first.
                var options = new { snofield = "SERIAL_NO", datefields = "EFFECTIVE_START_DATE" };
                int first = 0, second = 0;
                try
                {
                    first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildOccupationBenefitMapping", "IL_OC_BENEFIT_MAPPING_T", options,
                        "ORG_ID=1", "APPLICATION_ID=13", "OCCUPATION_CODE=" + occupation, "BENEFIT_CODE=1", "SERIAL_NO=", "EFFECTIVE_START_DATE=01/01/2026");
                    // A second mapping of the same occupation and benefit, starting later.
                    second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildOccupationBenefitMapping", "IL_OC_BENEFIT_MAPPING_T", options,
                        "ORG_ID=1", "APPLICATION_ID=13", "OCCUPATION_CODE=" + occupation, "BENEFIT_CODE=1", "SERIAL_NO=", "EFFECTIVE_START_DATE=01/06/2026");
                    // BeforeSave ends the previous mapping the day before the new one starts.
                    Assert.Equal("2026-05-31", Value("IL_OC_BENEFIT_MAPPING_T", "to_char(EFFECTIVE_END_DATE,'yyyy-mm-dd')", "SERIAL_NO", first));
                    // The newest mapping has no end date. The ?? "" accepts either a null reading
                    // or an empty one.
                    Assert.Equal("", Value("IL_OC_BENEFIT_MAPPING_T", "to_char(EFFECTIVE_END_DATE,'yyyy-mm-dd')", "SERIAL_NO", second) ?? "");
                    // A start between the two existing starts, earlier than the latest, is
                    // refused.
                    Assert.Equal("Start Date Should be Greater than last entered start date", Save(http, "DBServiceChildOccupationBenefitMapping", "IL_OC_BENEFIT_MAPPING_T", options,
                        "ORG_ID=1", "APPLICATION_ID=13", "OCCUPATION_CODE=" + occupation, "BENEFIT_CODE=1", "SERIAL_NO=", "EFFECTIVE_START_DATE=01/03/2026"));
                    // The count stays at 2 after the refusal.
                    Assert.Equal(2, Count("IL_OC_BENEFIT_MAPPING_T", "OCCUPATION_CODE", occupation));
                }
                finally { Remove("IL_OC_BENEFIT_MAPPING_T", "OCCUPATION_CODE", occupation); }
            });

            // A child organisation cannot start before its parent, and its dates must be in order.
            yield return new Case("DBServiceChildOrgSetup", http =>
            {
                // child is parent + 1. The finally removes the child before the parent.
                int parent = FreeKey("ORGANIZATIONS", "OrganizationID"), child = parent + 1;
                var dates = new { datefields = "DateFrom,DateTo" };
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildOrgSetup", "ORGANIZATIONS", dates,
                        "ORG_ID=1", "OrganizationID=" + parent, "OrganizationName=Head office", "DateFrom=01/01/2026", "DateTo=", "ParentOrganizationID="));
                    // The child starts a month before its parent. The message quotes the parent's
                    // DateFrom in dd/MM/yyyy form.
                    Assert.Equal("Date From should be greater than or equal to Parent Organization Date: 01/01/2026", Save(http, "DBServiceChildOrgSetup", "ORGANIZATIONS", dates,
                        "ORG_ID=1", "OrganizationID=" + child, "OrganizationName=Sales", "DateFrom=01/12/2025", "DateTo=", "ParentOrganizationID=" + parent));
                    // Starting a month after the parent is accepted.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildOrgSetup", "ORGANIZATIONS", dates,
                        "ORG_ID=1", "OrganizationID=" + child, "OrganizationName=Sales", "DateFrom=01/02/2026", "DateTo=", "ParentOrganizationID=" + parent));
                    // A DateTo before DateFrom is refused on update.
                    Assert.Equal("Date From cannot be greater than Date To", Update(http, "DBServiceChildOrgSetup", "ORGANIZATIONS", "where OrganizationID=" + child, dates,
                        "ORG_ID=1", "OrganizationID=" + child, "OrganizationName=Sales", "DateFrom=01/02/2026", "DateTo=31/01/2026", "ParentOrganizationID=" + parent));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildOrgSetup", "ORGANIZATIONS", "where OrganizationID=" + child, dates,
                        "ORG_ID=1", "OrganizationID=" + child, "OrganizationName=Sales", "DateFrom=01/02/2026", "DateTo=31/12/2026", "ParentOrganizationID=" + parent));
                    // The accepted DateTo is stored.
                    Assert.Equal("2026-12-31", Value("ORGANIZATIONS", "to_char(DateTo,'yyyy-mm-dd')", "OrganizationID", child));
                }
                finally { Remove("ORGANIZATIONS", "OrganizationID", child); Remove("ORGANIZATIONS", "OrganizationID", parent); }
            });

            // A branch can have only one default currency, on save and on update.
            yield return new Case("DBServiceChildOrganizationSetup", http =>
            {
                int branch = FreeKey("BRANCH_CURRENCY_MAPPING_T", "BRANCH_ID");
                try
                {
                    // PKR is the branch's default and USD is not.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildOrganizationSetup", "BRANCH_CURRENCY_MAPPING_T", null,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "CURRENCY_CODE=PKR", "DEFAULT_TAG=Y"));
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildOrganizationSetup", "BRANCH_CURRENCY_MAPPING_T", null,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "CURRENCY_CODE=USD", "DEFAULT_TAG=N"));
                    // AfterSave: a second default currency of the branch is refused (and not kept).
                    Assert.Equal("Unable to Save/Update, only one value can be set as default.", Save(http, "DBServiceChildOrganizationSetup", "BRANCH_CURRENCY_MAPPING_T", null,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "CURRENCY_CODE=EUR", "DEFAULT_TAG=Y"));
                    // Making USD default while PKR is default is refused on update too.
                    Assert.Equal("Unable to Save/Update, only one value can be set as default.", Update(http, "DBServiceChildOrganizationSetup", "BRANCH_CURRENCY_MAPPING_T",
                        "where BRANCH_ID=" + branch + " and CURRENCY_CODE=USD", null, "ORG_ID=1", "BRANCH_ID=" + branch, "CURRENCY_CODE=USD", "DEFAULT_TAG=Y"));
                    // Two rows remain, so the refused EUR default was not kept.
                    Assert.Equal(2, Count("BRANCH_CURRENCY_MAPPING_T", "BRANCH_ID", branch));
                    // USD keeps the N it was saved with.
                    Assert.Equal("N", Value("BRANCH_CURRENCY_MAPPING_T", "DEFAULT_TAG", "BRANCH_ID", branch, "CURRENCY_CODE", "USD"));
                }
                finally { Remove("BRANCH_CURRENCY_MAPPING_T", "BRANCH_ID", branch); }
            });

            // Checks the CNIC-gender rule, the numbering of the illustration, and the ad hoc
            // client copy that follows save and update.
            yield return new Case("DBServiceChildPOSCreate", http =>
            {
                // cnic is "35", nine random digits and "11", thirteen digits in all. The cleanup
                // removes the illustration and its client by it.
                string cnic = "35" + new Random().Next(100000000, 999999999) + "11", doc = null, year = null;
                var options = new { datefields = "DOB1,ISSUE_DATE,COMM_DATE" };
                // The agent's branch is read through the organisation's own partner (IS_PARTNER 0), saved on the partner
                // setup screen's route when the organisation has none.
                string partner = Value("AM_PARTNER_T", "min(PARTNER_ID)", "ORG_ID", 1, "IS_PARTNER", "0");
                // ownPartner records whether the lookup came back empty. In that case the partner
                // is saved here and removed again in the finally.
                bool ownPartner = partner == "";
                if (ownPartner)
                    partner = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPartnerSetup", "AM_PARTNER_T", new { snofield = "PARTNER_ID" },
                        "ORG_ID=1", "PARTNER_ID=", "PARTNER_NAME=" + Unique("Own "), "IS_PARTNER=0").ToString();
                // pos reads year when called. The first saves send "DOCUMENT_YEAR=" because year
                // is still null and concatenation adds nothing; the updates carry the year read
                // back. DOCUMENT_NO and DOC_REFERENCE_NO go empty on save.
                Func<string, string, string, string[]> pos = (no, gender, mobile) => new[] { "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=13", "MAIN_PRODUCT_CODE=13",
                    "SUB_PRODUCT_CODE=1301", "DOCUMENT_NO=" + no, "DOCUMENT_YEAR=" + year, "ISSUE_COUNT=1", "DOC_REFERENCE_NO=", "ISSUE_DATE=", "COMM_DATE=01/12/2026",
                    "TITLE=1", "NAME1=Pos", "LAST_NAME1=Tester", "GENDER1=" + gender, "DOB1=01/01/1990", "AGE1=36", "CNIC_NO=" + cnic, "MOBILE_NO=" + mobile,
                    "POLICY_TERM=10", "PAYMENT_TERM=10", "PAYMENT_MODE=A", "BASIC_CONTRIBUTION_MODAL=50000", "BASIC_CONTRIBUTION=50000", "TOTAL_CONTRIBUTION_MODAL=50000",
                    "COVER_MULTIPLE=5", "SUM_COVERED_MODAL=250000", "NO_OF_PERSONS=1", "CHANNEL_ID=1", "MODEL_ID=1", "AGENT_ID=1", "PARTNER_ID=" + partner, "PARTNER_BRANCH_ID=1",
                    "AGENT_BRANCH_ID=" };
                try
                {
                    // For this CNIC, gender F is refused with the mismatch message, and gender M
                    // is accepted below.
                    Assert.Equal("CNIC definition mismatch with Selected Gender. Please correct Gender and Title according to CNIC definition",
                        Save(http, "DBServiceChildPOSCreate", "TK_ILLUSTRATIONHD_POS", options, pos("", "F", "03001234567")));
                    // BeforeSave numbers the illustration and answers its reference number.
                    string answer = Save(http, "DBServiceChildPOSCreate", "TK_ILLUSTRATIONHD_POS", options, pos("", "M", "03001234567"));
                    // The illustration is found by its unique CNIC.
                    doc = Value("TK_ILLUSTRATIONHD_POS", "DOCUMENT_NO", "CNIC_NO", cnic);
                    year = Value("TK_ILLUSTRATIONHD_POS", "DOCUMENT_YEAR", "CNIC_NO", cnic);
                    // The success answer embeds the reference number the save assigned, so it is
                    // compared with the stored value.
                    Assert.Equal("Ref No. " + Value("TK_ILLUSTRATIONHD_POS", "DOC_REFERENCE_NO", "CNIC_NO", cnic) + " Created Successfully", answer);
                    // AfterSave keeps the illustration's person as an ad hoc client.
                    Assert.Equal("Pos", Value("TK_ILL_ADHOC_CLIENT_T", "NAME", "ORG_ID", 1, "CNIC_NO", cnic));
                    // The update's new mobile number is carried to the ad hoc client row.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPOSCreate", "TK_ILLUSTRATIONHD_POS",
                        "where DOCUMENT_NO=" + doc + " and DOCUMENT_YEAR=" + year + " and SUB_PRODUCT_CODE=1301", options, pos(doc, "M", "03007654321")));
                    Assert.Equal("03007654321", Value("TK_ILL_ADHOC_CLIENT_T", "MOBILE_NO", "ORG_ID", 1, "CNIC_NO", cnic));
                    // a corrected date of birth reaches the ad hoc client too
                    string[] corrected = pos(doc, "M", "03007654321");
                    // Array.IndexOf needs the exact string pos produces. If pos's DOB1 text
                    // changes, IndexOf answers -1 and the assignment throws.
                    corrected[Array.IndexOf(corrected, "DOB1=01/01/1990")] = "DOB1=15/03/1990";
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPOSCreate", "TK_ILLUSTRATIONHD_POS",
                        "where DOCUMENT_NO=" + doc + " and DOCUMENT_YEAR=" + year + " and SUB_PRODUCT_CODE=1301", options, corrected));
                    // The corrected birth date reaches the client row, read back year first.
                    Assert.Equal("1990-03-15", Value("TK_ILL_ADHOC_CLIENT_T", "to_char(DOB,'yyyy-mm-dd')", "ORG_ID", 1, "CNIC_NO", cnic));
                }
                finally
                {
                    // The medical detail rows are removed only once a document number is known.
                    if (doc != null) Remove("IL_POS_MED_DTL_T", "DOCUMENT_NO", doc, "DOCUMENT_YEAR", year, "SUB_PRODUCT_CODE", 1301);
                    Remove("TK_ILL_ADHOC_CLIENT_T", "CNIC_NO", cnic);
                    Remove("TK_ILLUSTRATIONHD_POS", "CNIC_NO", cnic);
                    // The partner is removed only if this case made it.
                    if (ownPartner) Remove("AM_PARTNER_T", "PARTNER_ID", partner);
                }
            });

            // A new approval setup of a partner's band ends the previous one.
            yield return new Case("DBServiceChildPartnerApprovalSetup", http =>
            {
                int partner = FreeKey("PARTNER_APPROVAL_SETUP_T", "PARTNER_ID");
                var options = new { snofield = "SERIAL_NO", datefields = "EFFECTIVE_START_DATE" };
                try
                {
                    // Two setups of the same score band, 0 to 50, with the second starting months
                    // later.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPartnerApprovalSetup", "PARTNER_APPROVAL_SETUP_T", options,
                        "ORG_ID=1", "PARTNER_ID=" + partner, "SERIAL_NO=", "SCORE_FROM=0", "SCORE_TO=50", "EFFECTIVE_START_DATE=01/01/2026");
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPartnerApprovalSetup", "PARTNER_APPROVAL_SETUP_T", options,
                        "ORG_ID=1", "PARTNER_ID=" + partner, "SERIAL_NO=", "SCORE_FROM=0", "SCORE_TO=50", "EFFECTIVE_START_DATE=01/09/2026");
                    // BeforeSave ends the band's previous setup the day before the new one starts.
                    Assert.Equal("2026-08-31", Value("PARTNER_APPROVAL_SETUP_T", "to_char(EFFECTIVE_END_DATE,'yyyy-mm-dd')", "SERIAL_NO", first));
                    // Both rows remain: the earlier setup is closed, not replaced.
                    Assert.Equal(2, Count("PARTNER_APPROVAL_SETUP_T", "PARTNER_ID", partner));
                    // The second setup keeps the start date it was given.
                    Assert.Equal("2026-09-01", Value("PARTNER_APPROVAL_SETUP_T", "to_char(EFFECTIVE_START_DATE,'yyyy-mm-dd')", "SERIAL_NO", second));
                }
                finally { Remove("PARTNER_APPROVAL_SETUP_T", "PARTNER_ID", partner); }
            });

            // Checks how many default banks a partner may have.
            yield return new Case("DBServiceChildPartnerBankSetup", http =>
            {
                int partner = FreeKey("AM_PARTNER_BANK_MAP_T", "PARTNER_ID");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildPartnerBankSetup", "AM_PARTNER_BANK_MAP_T", null,
                        "ORG_ID=1", "PARTNER_ID=" + partner, "BANK_ID=1", "DEFAULT_TAG=Y", "ACTIVE_TAG=Y"));
                    // This second default is accepted because at that point one default exists,
                    // which is not more than one.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildPartnerBankSetup", "AM_PARTNER_BANK_MAP_T", null,
                        "ORG_ID=1", "PARTNER_ID=" + partner, "BANK_ID=2", "DEFAULT_TAG=Y", "ACTIVE_TAG=Y"));
                    // The check counts the partner's default banks (more than one refuses).
                    Assert.Equal("Only One Bank can be default!", Save(http, "DBServiceChildPartnerBankSetup", "AM_PARTNER_BANK_MAP_T", null,
                        "ORG_ID=1", "PARTNER_ID=" + partner, "BANK_ID=3", "DEFAULT_TAG=Y", "ACTIVE_TAG=Y"));
                    // Turning bank 2's default off leaves bank 1 as the one default.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPartnerBankSetup", "AM_PARTNER_BANK_MAP_T",
                        "where PARTNER_ID=" + partner + " and BANK_ID=2", null, "ORG_ID=1", "PARTNER_ID=" + partner, "BANK_ID=2", "DEFAULT_TAG=N", "ACTIVE_TAG=Y"));
                    Assert.Equal(1, Count("AM_PARTNER_BANK_MAP_T", "PARTNER_ID", partner, "DEFAULT_TAG", "Y"));
                    // Two rows, so bank 3 was never kept.
                    Assert.Equal(2, Count("AM_PARTNER_BANK_MAP_T", "PARTNER_ID", partner));
                }
                finally { Remove("AM_PARTNER_BANK_MAP_T", "PARTNER_ID", partner); }
            });

            // A partner can have only one default branch.
            yield return new Case("DBServiceChildPartnerBranch", http =>
            {
                int partner = FreeKey("AM_PARTNER_BRANCHES_T", "PARTNER_ID"), first = 0;
                var options = new { snofield = "PARTNER_BRANCH_ID" };
                try
                {
                    // The first branch is the default, and its serial is assigned on save.
                    first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPartnerBranch", "AM_PARTNER_BRANCHES_T", options,
                        "ORG_ID=1", "PARTNER_ID=" + partner, "PARTNER_BRANCH_ID=", "PARTNER_BRANCH_NAME=Main", "DEFAULT_TAG=Y", "ACTIVE=Y");
                    // A second default branch is refused.
                    Assert.Equal("Only one branch can set as 'Default'.", Save(http, "DBServiceChildPartnerBranch", "AM_PARTNER_BRANCHES_T", options,
                        "ORG_ID=1", "PARTNER_ID=" + partner, "PARTNER_BRANCH_ID=", "PARTNER_BRANCH_NAME=City", "DEFAULT_TAG=Y", "ACTIVE=Y"));
                    // Renaming the default branch while it stays default is accepted, so its own
                    // row is not counted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPartnerBranch", "AM_PARTNER_BRANCHES_T",
                        "where PARTNER_BRANCH_ID=" + first, null, "ORG_ID=1", "PARTNER_ID=" + partner, "PARTNER_BRANCH_ID=" + first, "PARTNER_BRANCH_NAME=Main office", "DEFAULT_TAG=Y", "ACTIVE=Y"));
                    Assert.Equal("Main office", Value("AM_PARTNER_BRANCHES_T", "PARTNER_BRANCH_NAME", "PARTNER_BRANCH_ID", first));
                    // Still one branch: the refused one was not kept.
                    Assert.Equal(1, Count("AM_PARTNER_BRANCHES_T", "PARTNER_ID", partner));
                }
                finally { Remove("AM_PARTNER_BRANCHES_T", "PARTNER_ID", partner); }
            });

            // Only one partner per organisation may have IS_PARTNER 0, on save and on update.
            yield return new Case("DBServiceChildPartnerSetup", http =>
            {
                // An organisation of its own, so that the one "own organisation" partner (IS_PARTNER 0) is this case's.
                int org = FreeKey("AM_PARTNER_T", "ORG_ID");
                // own and other are unique names. All rows go under org, and the finally removes
                // them by it.
                string own = Unique("Own"), other = Unique("Bank");
                var options = new { snofield = "PARTNER_ID", duplicate_name_field = "PARTNER_NAME" };
                try
                {
                    // The organisation's own partner is saved with IS_PARTNER 0.
                    int id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPartnerSetup", "AM_PARTNER_T", options,
                        "ORG_ID=" + org, "PARTNER_ID=", "PARTNER_NAME=" + own, "IS_PARTNER=0");
                    Assert.Equal(1, Count("AM_PARTNER_T", "PARTNER_ID", id, "PARTNER_NAME", own));
                    // A second IS_PARTNER 0 partner in the same organisation is refused. The
                    // message's trailing blank is part of the expected text.
                    Assert.Equal("Only one partner can be set to no ", Save(http, "DBServiceChildPartnerSetup", "AM_PARTNER_T", options,
                        "ORG_ID=" + org, "PARTNER_ID=", "PARTNER_NAME=" + other, "IS_PARTNER=0"));
                    // The same partner saved with IS_PARTNER 1 is accepted.
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPartnerSetup", "AM_PARTNER_T", options,
                        "ORG_ID=" + org, "PARTNER_ID=", "PARTNER_NAME=" + other, "IS_PARTNER=1");
                    // Switching it to 0 is refused on update as well.
                    Assert.Equal("Only one partner can be set to no ", Update(http, "DBServiceChildPartnerSetup", "AM_PARTNER_T", "where PARTNER_ID=" + second, null,
                        "ORG_ID=" + org, "PARTNER_ID=" + second, "PARTNER_NAME=" + other, "IS_PARTNER=0"));
                    // The first partner keeping its 0 is accepted, since its own row does not
                    // count.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPartnerSetup", "AM_PARTNER_T", "where PARTNER_ID=" + id, null,
                        "ORG_ID=" + org, "PARTNER_ID=" + id, "PARTNER_NAME=" + own, "IS_PARTNER=0"));
                    // The second partner still reads 1 after the refused update.
                    Assert.Equal("1", Value("AM_PARTNER_T", "IS_PARTNER", "PARTNER_ID", second));
                }
                finally { Remove("AM_PARTNER_T", "ORG_ID", org); }
            });

            // An employee can have only one payment method.
            yield return new Case("DBServiceChildPaymentMethod", http =>
            {
                int employee = FreeKey("EMP_PAYMENT_METHOD_T", "EMPLOYEEID");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildPaymentMethod", "EMP_PAYMENT_METHOD_T", null,
                        "ORG_ID=1", "EmployeeID=" + employee, "P_METHOD_ID=1", "METHOD_TYPE=B", "BANK_NAME=Bank One", "ACCOUNT_NO=1234"));
                    Assert.Equal(1, Count("EMP_PAYMENT_METHOD_T", "EMPLOYEEID", employee, "METHOD_TYPE", "B"));
                    // A second method for the same employee is refused, even with a different
                    // P_METHOD_ID, bank and account.
                    Assert.Equal("One payment method is already set.", Save(http, "DBServiceChildPaymentMethod", "EMP_PAYMENT_METHOD_T", null,
                        "ORG_ID=1", "EmployeeID=" + employee, "P_METHOD_ID=2", "METHOD_TYPE=B", "BANK_NAME=Bank Two", "ACCOUNT_NO=5678"));
                }
                finally { Remove("EMP_PAYMENT_METHOD_T", "EMPLOYEEID", employee); }
            });

            // Checks that saving a payroll calendar makes its monthly periods.
            yield return new Case("DBServiceChildPayrollSetup", http =>
            {
                // abbr is written to the parameter row and then sent as the calendar's FiscalYear.
                string setup = FiscalYearSetup(), abbr = Unique("FY"), name = Unique("Cal");
                int code = FreeKey("GEN_PARAM_SETUP_DTL_T", "CODE"), id = 0;
                try
                {
                    // The fiscal year that starts in January, through the parameters' generic save.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildGeneralParameterSetup", "GEN_PARAM_SETUP_DTL_T", null,
                        "ORG_ID=1", "APPLICATION_ID=22", "SETUP_ID=" + setup, "CODE=" + code, "DESCRIPTION=January", "ABBREVIATION=" + abbr, "ACTIVE=Y", "DEFAULT_TAG=N"));
                    // FirstPeriodEndDate falls at the end of the first month. With NumberOfYears
                    // 1, the periods follow from it.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPayrollSetup", "PayrollCalander",
                        new { snofield = "PayrollCalanderID", datefields = "FirstPeriodEndDate" },
                        "ORG_ID=1", "PayrollCalanderID=", "Name=" + name, "NumberOfYears=1", "PeriodType=1", "FiscalYear=" + abbr, "FirstPeriodEndDate=31/01/2027");
                    // The calendar row is stored under its assigned id and name.
                    Assert.Equal(1, Count("PayrollCalander", "PayrollCalanderID", id, "Name", name));
                    // AfterSave: a one-year calendar gets twelve monthly periods, the first Open and the rest Future.
                    Assert.Equal(12, Count("PayTimePeriodsDates", "PayrollCalanderID", id));
                    // Period 1 is Open, and 1 Open + 11 Future = 12.
                    Assert.Equal("Open", Value("PayTimePeriodsDates", "Status", "PayrollCalanderID", id, "PeriodNumber", 1));
                    // Period 1 runs from the first day of its month to FirstPeriodEndDate. The two
                    // dates are joined by a blank so that one comparison checks both.
                    Assert.Equal("2027-01-01 2027-01-31", Value("PayTimePeriodsDates", "to_char(StartDate,'yyyy-mm-dd')||' '||to_char(EndDate,'yyyy-mm-dd')", "PayrollCalanderID", id, "PeriodNumber", 1));
                    // Every period after the first is Future.
                    Assert.Equal(11, Count("PayTimePeriodsDates", "PayrollCalanderID", id, "Status", "Future"));
                    // Period 12 covers the twelfth month, eleven months after period 1.
                    Assert.Equal("2027-12-01 2027-12-31", Value("PayTimePeriodsDates", "to_char(StartDate,'yyyy-mm-dd')||' '||to_char(EndDate,'yyyy-mm-dd')", "PayrollCalanderID", id, "PeriodNumber", 12));
                }
                finally
                {
                    // Periods go before their calendar, then the parameter row.
                    Remove("PayTimePeriodsDates", "PayrollCalanderID", id);
                    Remove("PayrollCalander", "PayrollCalanderID", id);
                    Remove("GEN_PARAM_SETUP_DTL_T", "CODE", code);
                }
            });

            yield return new Case("DBServiceChildPeriod", http =>
            {
                // A branch of its own: the checks count the branch's open and frozen periods.
                int branch = FreeKey("GL_PERIOD_SETUP_T", "BRANCH_ID");
                // FREEZE_DATE is read day first too.
                var dates = new { datefields = "FROM_DATE,TO_DATE,FREEZE_DATE" };
                try
                {
                    // Period 1 is open and frozen.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildPeriod", "GL_PERIOD_SETUP_T", dates,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "FISCAL_YEAR=2026", "PERIOND_NUMBER=1", "FROM_DATE=01/01/2026", "TO_DATE=31/01/2026", "STATUS=O", "FREEZE_TAG=Y", "FREEZE_DATE=15/01/2026"));
                    // A second frozen period in the branch is refused, and the message names
                    // period 1, the frozen one.
                    Assert.Equal("Only 1 period can be freezed in same branch, check Period No. 1 and year 2026", Save(http, "DBServiceChildPeriod", "GL_PERIOD_SETUP_T", dates,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "FISCAL_YEAR=2026", "PERIOND_NUMBER=2", "FROM_DATE=01/02/2026", "TO_DATE=28/02/2026", "STATUS=N", "FREEZE_TAG=Y", "FREEZE_DATE=15/02/2026"));
                    // Period 2 unfrozen is accepted.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildPeriod", "GL_PERIOD_SETUP_T", dates,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "FISCAL_YEAR=2026", "PERIOND_NUMBER=2", "FROM_DATE=01/02/2026", "TO_DATE=28/02/2026", "STATUS=O", "FREEZE_TAG=N", "FREEZE_DATE="));
                    // Freezing period 2 with a freeze date a month past its TO_DATE is refused.
                    Assert.Equal("Freeze Date must in Between From and To Date", Update(http, "DBServiceChildPeriod", "GL_PERIOD_SETUP_T",
                        "where BRANCH_ID=" + branch + " and PERIOND_NUMBER=2", dates,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "FISCAL_YEAR=2026", "PERIOND_NUMBER=2", "FROM_DATE=01/02/2026", "TO_DATE=28/02/2026", "STATUS=O", "FREEZE_TAG=Y", "FREEZE_DATE=15/03/2026"));
                    // Closing and unfreezing period 1 is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPeriod", "GL_PERIOD_SETUP_T",
                        "where BRANCH_ID=" + branch + " and PERIOND_NUMBER=1", dates,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "FISCAL_YEAR=2026", "PERIOND_NUMBER=1", "FROM_DATE=01/01/2026", "TO_DATE=31/01/2026", "STATUS=C", "FREEZE_TAG=N", "FREEZE_DATE="));
                    // Period 1 is stored closed.
                    Assert.Equal("C", Value("GL_PERIOD_SETUP_T", "STATUS", "BRANCH_ID", branch, "PERIOND_NUMBER", 1));
                }
                finally { Remove("GL_PERIOD_SETUP_T", "BRANCH_ID", branch); }
            });

            // Checks the freeze and close rules of the underwriting period.
            yield return new Case("DBServiceChildPeriodSetupUND", http =>
            {
                // A branch key of its own, so the checks see only this case's periods.
                int branch = FreeKey("TK_PERIOD_SETUP_T", "BRANCH_ID");
                // BeforeUpdate reads the period with "FROM TK_PERIOD_SETUP_T" + ExtraClause: the clause comes with its leading blank.
                var dates = new { datefields = "FROM_DATE,TO_DATE,UNDWT_FREEZE_DATE" };
                try
                {
                    // Period 1 is open for underwriting and not frozen.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildPeriodSetupUND", "TK_PERIOD_SETUP_T", dates,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "APPLICATION_ID=11", "FISCAL_YEAR=2026", "PERIOND_NUMBER=1", "FROM_DATE=01/01/2026", "TO_DATE=31/01/2026",
                        "STATUS=O", "UNDWT_STATUS=O", "UNDWT_FREEZE_TAG=N", "UNDWT_FREEZE_DATE="));
                    // Freezing a period whose underwriting status is N is refused. The message has
                    // two blanks before CAN, which the expected text keeps.
                    Assert.Equal("CLOSE OR NOT STARTED PERIOD  CAN NOT BE FREEZED", Save(http, "DBServiceChildPeriodSetupUND", "TK_PERIOD_SETUP_T", dates,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "APPLICATION_ID=11", "FISCAL_YEAR=2026", "PERIOND_NUMBER=2", "FROM_DATE=01/02/2026", "TO_DATE=28/02/2026",
                        "STATUS=N", "UNDWT_STATUS=N", "UNDWT_FREEZE_TAG=Y", "UNDWT_FREEZE_DATE=15/02/2026"));
                    // Closing period 1's underwriting is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPeriodSetupUND", "TK_PERIOD_SETUP_T",
                        " where BRANCH_ID=" + branch + " and PERIOND_NUMBER=1", dates,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "APPLICATION_ID=11", "FISCAL_YEAR=2026", "PERIOND_NUMBER=1", "FROM_DATE=01/01/2026", "TO_DATE=31/01/2026",
                        "STATUS=O", "UNDWT_STATUS=C", "UNDWT_FREEZE_TAG=N", "UNDWT_FREEZE_DATE="));
                    // The underwriting status is stored as C.
                    Assert.Equal("C", Value("TK_PERIOD_SETUP_T", "UNDWT_STATUS", "BRANCH_ID", branch, "PERIOND_NUMBER", 1));
                    // BeforeUpdate: a closed underwriting period stays closed.
                    Assert.Equal("THIS UNDERWRITING PERIOD IS ALREADY CLOSE CAN'T CHANGE THIS PERIOD", Update(http, "DBServiceChildPeriodSetupUND", "TK_PERIOD_SETUP_T",
                        " where BRANCH_ID=" + branch + " and PERIOND_NUMBER=1", dates,
                        "ORG_ID=1", "BRANCH_ID=" + branch, "APPLICATION_ID=11", "FISCAL_YEAR=2026", "PERIOND_NUMBER=1", "FROM_DATE=01/01/2026", "TO_DATE=31/01/2026",
                        "STATUS=O", "UNDWT_STATUS=O", "UNDWT_FREEZE_TAG=N", "UNDWT_FREEZE_DATE="));
                }
                finally { Remove("TK_PERIOD_SETUP_T", "BRANCH_ID", branch); }
            });

            // Checks the CNIC-gender rule and the duplicate-CNIC rule of a client's personal row.
            // A second part checks that an update renames a client made through an illustration.
            yield return new Case("DBServiceChildPersonalInfo", http =>
            {
                // client and client + 1 are both removed at the end, since the refused duplicate
                // uses client + 1.
                int client = FreeKey("GLAS_CLIENT_PERS_INFO_T", "CLIENT_CODE");
                // cnic is "42", nine random digits and "13".
                string cnic = "42" + new Random().Next(100000000, 999999999) + "13";
                try
                {
                    Assert.Equal("CNIC definition mismatch with Selected Gender. Please correct Gender and Title according to CNIC\u00A0definition", Save(http,
                        "DBServiceChildPersonalInfo", "GLAS_CLIENT_PERS_INFO_T", null,
                        "ORG_ID=1", "CLIENT_CODE=" + client, "INFO_ID=1", "FIRST_NAME=Ali", "LAST_NAME=Khan", "GENDER=F", "CNIC_NO=" + cnic));
                    // The same row with gender M is accepted.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildPersonalInfo", "GLAS_CLIENT_PERS_INFO_T", null,
                        "ORG_ID=1", "CLIENT_CODE=" + client, "INFO_ID=1", "FIRST_NAME=Ali", "LAST_NAME=Khan", "GENDER=M", "CNIC_NO=" + cnic));
                    Assert.Equal(1, Count("GLAS_CLIENT_PERS_INFO_T", "CLIENT_CODE", client, "CNIC_NO", cnic));
                    // AfterSave: another client with the same CNIC is refused.
                    Assert.Equal("CNIC Number is duplicated. Please Enter different CNIC No", Save(http, "DBServiceChildPersonalInfo", "GLAS_CLIENT_PERS_INFO_T", null,
                        "ORG_ID=1", "CLIENT_CODE=" + (client + 1), "INFO_ID=1", "FIRST_NAME=Sara", "LAST_NAME=Khan", "GENDER=M", "CNIC_NO=" + cnic));
                    // No row for client + 1, so the refused duplicate was not kept.
                    Assert.Equal(0, Count("GLAS_CLIENT_PERS_INFO_T", "CLIENT_CODE", client + 1));
                }
                finally { Remove("GLAS_CLIENT_PERS_INFO_T", "CLIENT_CODE", client); Remove("GLAS_CLIENT_PERS_INFO_T", "CLIENT_CODE", client + 1); }

                // The update reads the client from client setup: a client made by an illustration converted to a proposal (the illustration screens' routes).
                string person = "35" + new Random().Next(100000000, 999999999) + "31", owner = null, proposal = null, illustration = null;
                // A second try/finally: the first part's rows are removed before this part begins.
                var il = Host.PageClient(13);
                try
                {
                    // The illustration route answers JSON carrying DocNo and DocYear, both read
                    // below.
                    var ill = JObject.Parse(Host.Post(il, "api/Illustration/SaveIllustrationHeader", new { OrgId = 1, BranchId = 1, ApplicationId = "13", MainProductCode = 13,
                        SubProductCode = 1301, Name1 = "Omar", LastName1 = "Tester", CNICNo = person, DOB = "01/01/1990", Age1 = 36, Gender1 = "M", MobileNo = "03001234567",
                        PolicyTerm = 10, PaymentTerm = 10, PaymentMode = "A", BasicContributionModal = 50000, BasicContributionAnnual = 50000, TotalContributionModal = 50000,
                        CoverMultiple = 5, SumCoveredModal = 250000, CommDate = DateTime.Now.ToString("dd/MM/yyyy"), ChannelId = 1, ModelId = 1, AgentId = 1, PartnerId = 1,
                        PartnerBranchId = 1, NoOfPersons = 1, TaxStatus = "N", TitleCode = "1" }));
                    // The illustration number is kept for the cleanup even if a later step fails.
                    illustration = (string)ill["DocNo"];
                    // The conversion's answer is not checked; the client and proposal rows read
                    // below show its effect.
                    Host.Post(il, "api/Illustration/ConvertToProposal", new { ParamsPost = new { o = "1", p1 = "13", p3 = "1", p4 = "13", p5 = (string)ill["DocYear"],
                        p6 = illustration, p7 = "1", p8 = "1301" } });
                    // The client and the proposal are both found by the CNIC, with max picking one
                    // value.
                    owner = Value("GLAS_CLIENT_PERS_INFO_T", "max(CLIENT_CODE)", "ORG_ID", 1, "CNIC_NO", person);
                    proposal = Value("IL_DOC_HEADER_T", "max(DOCUMENT_NO)", "ORG_ID", 1, "CNIC_NO", person);
                    // INFO_ID of the owner's personal row keys the update.
                    string info = Value("GLAS_CLIENT_PERS_INFO_T", "max(INFO_ID)", "CLIENT_CODE", owner);
                    // The update adds a middle name and changes the first name.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPersonalInfo", "GLAS_CLIENT_PERS_INFO_T",
                        "where ORG_ID=1 and CLIENT_CODE=" + owner + " and INFO_ID=" + info, null,
                        "ORG_ID=1", "CLIENT_CODE=" + owner, "INFO_ID=" + info, "FIRST_NAME=Umar", "MIDDLE_NAME=Ali", "LAST_NAME=Tester", "GENDER=M", "CNIC_NO=" + person));
                    // The personal row carries the new first name.
                    Assert.Equal("Umar", Value("GLAS_CLIENT_PERS_INFO_T", "FIRST_NAME", "CLIENT_CODE", owner, "INFO_ID", info));
                    // AfterUpdate renames the client in client setup.
                    Assert.Equal("Umar Ali Tester", Value("GLAS_CLIENT_SETUP_T", "CLIENT_DESC", "ORG_ID", 1, "CLIENT_CODE", owner));
                }
                finally
                {
                    // One receipt number is passed to both Clean calls.
                    int receipt = new Random().Next(800000000, 899999999);
                    // Clean runs first for the proposal with its owner, then for the illustration
                    // with no owner, both by the same CNIC.
                    IlasChainTests.Clean(proposal, owner, person, receipt);
                    IlasChainTests.Clean(illustration, null, person, receipt);
                }
            });
        }
    }
}
