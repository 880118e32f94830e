/*
 * Supplies the claims-through-group-health share of the generic save cases.
 * CasesClaimsToGroupHealth yields one named Case per service, each a lambda that drives saves,
 * updates and deletes through http. Each lambda then reads the tables back with Count and Value to
 * check what that service's hooks did. PolicyDoc and Claim build the column lists, putting fixed
 * organisation-1 key columns ahead of each case's own columns. Most cases key their rows with
 * Unique or FreeKey values, while some reuse claims, an assessment or a feedback from the seed.
 * Every case undoes its writes in a finally block, dependent rows before the rows they refer to.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace FenleRex.Tests
{
    public partial class GenericSaveTests
    {
        /// <summary>The policy document's key columns (DocHeaderUtility.GetPKCols) of a document of its own, then the others.</summary>
        static string[] PolicyDoc(string docNo, params string[] columns)
        {
            // Builds a fresh array on each call: twelve fixed key values, with DOCUMENT_NO set to
            // docNo, then the columns in the order given. With no extra columns the result is just
            // the keys. The cases pass Unique document numbers and clean up with Remove by
            // DOCUMENT_NO, so a document's rows are found and deleted by that one value.
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "PRODUCT_CODE=1", "SUB_PRODUCT_CODE=1", "TAKAFUL_TYPE=G", "DOCUMENT_TYPE=P", "RECORD_TYPE=O",
                "DOCUMENT_YEAR=2026", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0", "APPLICATION_ID=1", "DOCUMENT_NO=" + docNo }.Concat(columns).ToArray();
        }

        /// <summary>A claim's key columns (organisation 1, branch 1, sub product 1), then the others.</summary>
        static string[] Claim(string claimNo, params string[] columns)
        {
            // Four key values come first, with CLAIM_NO last among them, and the columns given
            // follow in order. Cases that need APPLICATION_ID or CLAIM_YEAR pass them as extra
            // columns. Some cases pass Unique claim numbers; others pass the seed's claim names,
            // whose stored amounts their checks depend on.
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "SUB_PRODUCT_CODE=1", "CLAIM_NO=" + claimNo }.Concat(columns).ToArray();
        }

        /// <summary>Takes a template's entry out of organisation 1's other-language templates (the file the e-mail template
        /// hooks write, in the folder of the reserve word URDU_UPLOAD_PATH), so a later template of the same number finds none.</summary>
        static void RemoveUrduTemplate(int templateId)
        {
            // The folder is read from the URDU_UPLOAD_PATH row of sm_application_config_t.
            // Path.Combine joins it with the sub-folder 1, for organisation 1, and the file name
            // EmailTemplates.json.
            string path = System.IO.Path.Combine(Db.Scalar("select config_value from sm_application_config_t where config_name = 'URDU_UPLOAD_PATH'"), "1", "EmailTemplates.json");
            // With no file there is nothing to take out, so the method returns without creating
            // one.
            if (!System.IO.File.Exists(path)) return;
            // The whole file is parsed as one JSON array, and each entry is cast by its
            // TEMPLATE_ID to an int in the filter below.
            var list = Newtonsoft.Json.Linq.JArray.Parse(System.IO.File.ReadAllText(path));
            // The matches are copied with ToList before Remove is called, so the array is not
            // changed while Where is still walking it. Every entry with the number is removed, not
            // only the first.
            foreach (var t in list.Where(t => (int)t["TEMPLATE_ID"] == templateId).ToList()) t.Remove();
            // The array is written back in compact form and replaces the file's whole content,
            // even when no entry matched.
            System.IO.File.WriteAllText(path, list.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>
        /// An iterator: each Case is built only when the caller asks for the next one. The lambdas
        /// run later still, when a case is executed, so enumerating the list touches no table.
        /// </summary>
        static IEnumerable<Case> CasesClaimsToGroupHealth()
        {
            // A numbered setup row goes through one round: a save, a refused save of the same
            // title, an update by its number, then a read-back.
            yield return new Case("DBServiceChildClaimCancellation", http =>
            {
                // The title from Unique is sent twice, so the second save can only be refused
                // because of the row the first save made.
                string title = Unique("Cancel");
                // id starts at 0 because the finally block reads it, and C# requires it to be
                // assigned first; if the first save fails, Remove is asked for code 0.
                int id = 0;
                try
                {
                    // CLAIM_CANCELLATION_CODE is sent empty and named as snofield. SaveNumbered
                    // checks the success message and returns the code the row got, and every later
                    // check and the cleanup key on that code.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildClaimCancellation", "CLAIM_CANCE_REASONS_SETUP_T", new { snofield = "CLAIM_CANCELLATION_CODE" },
                        "ORG_ID=1", "CLAIM_CANCELLATION_CODE=", "TITLE=" + title, "SHORT_NAME=CR", "ACTIVE=Y");
                    Assert.Equal(1, Count("CLAIM_CANCE_REASONS_SETUP_T", "ORG_ID", 1, "CLAIM_CANCELLATION_CODE", id, "TITLE", title));
                    // The repeat sends the same title with an empty code, so only the title clash
                    // can stop it. Save returns the service's message text, which is compared as
                    // it stands.
                    Assert.Equal("Title already exists. Please enter some other title.", Save(http, "DBServiceChildClaimCancellation", "CLAIM_CANCE_REASONS_SETUP_T", new { snofield = "CLAIM_CANCELLATION_CODE" },
                        "ORG_ID=1", "CLAIM_CANCELLATION_CODE=", "TITLE=" + title, "SHORT_NAME=CR", "ACTIVE=Y"));
                    // The update keeps the same title and is still accepted, so the title check
                    // does not count the row being updated. SHORT_NAME changes from CR to CX and
                    // ACTIVE from Y to N.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildClaimCancellation", "CLAIM_CANCE_REASONS_SETUP_T", "where CLAIM_CANCELLATION_CODE=" + id + " and ORG_ID=1", null,
                        "ORG_ID=1", "CLAIM_CANCELLATION_CODE=" + id, "TITLE=" + title, "SHORT_NAME=CX", "ACTIVE=N"));
                    Assert.Equal("CX", Value("CLAIM_CANCE_REASONS_SETUP_T", "SHORT_NAME", "ORG_ID", 1, "CLAIM_CANCELLATION_CODE", id));
                }
                finally { Remove("CLAIM_CANCE_REASONS_SETUP_T", "ORG_ID", 1, "CLAIM_CANCELLATION_CODE", id); }
            });

            // Its save and update hooks are empty: the decision is stored as sent.
            yield return new Case("DBServiceChildClaimCommitteDecision", http =>
            {
                // A Unique claim number is used, so no seeded claim and no amount check are
                // involved.
                string claim = Unique("CD");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildClaimCommitteDecision", "TK_CLAIM_COMMITTE_DECISION_T", new { datefields = "DECISION_DATE" },
                        Claim(claim, "APPLICATION_ID=1", "CLAIM_YEAR=2026", "BENEFIT_CODE=1", "ASSESSMENT_ID=1", "C_DECISION_ID=1",
                            "DECISION_STATUS=P", "DECISION_VALUE=700", "DECISION_DATE=02/01/2026")));
                    // CREATED_BY is expected to read admin even though the columns sent do not
                    // include it, so it is filled in on the way to the table.
                    Assert.Equal(1, Count("TK_CLAIM_COMMITTE_DECISION_T", "CLAIM_NO", claim, "C_DECISION_ID", "1", "DECISION_STATUS", "P", "CREATED_BY", "admin"));
                    // Only the changed columns are sent. The where clause alone picks the row, by
                    // organisation, claim and decision id 1.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildClaimCommitteDecision", "TK_CLAIM_COMMITTE_DECISION_T",
                        "where ORG_ID=1 and CLAIM_NO=" + claim + " and C_DECISION_ID=1", null, "DECISION_STATUS=A", "DECISION_VALUE=650"));
                    Assert.Equal("A", Value("TK_CLAIM_COMMITTE_DECISION_T", "DECISION_STATUS", "CLAIM_NO", claim, "C_DECISION_ID", "1"));
                }
                finally { Remove("TK_CLAIM_COMMITTE_DECISION_T", "ORG_ID", 1, "CLAIM_NO", claim); }
            });

            // A reserve of 1000 (saved through the reserve's own hooks) shared out over the seed's claim GS081DR.
            yield return new Case("DBServiceChildClaimDistReserve", http =>
            {
                // GS081DR is a fixed seeded claim, so the finally block deletes this case's shares
                // and reserve by reserve number. This leaves the claim's other rows as they were.
                string claim = "GS081DR";
                // reserve starts at 0 so the finally block can run, and compile, even if the
                // reserve save fails before assigning it.
                int reserve = 0;
                try
                {
                    // The reserve goes through its own service, DBServiceChildClaimReserve, so
                    // that service's hooks run as well. Its RESERVE_AMOUNT of 1000 is the cap that
                    // every share below is measured against.
                    reserve = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildClaimReserve", "TK_CLAIM_RESERVE_T", new { snofield = "RESERVE_ID" },
                        Claim(claim, "APPLICATION_ID=1", "RESERVE_ID=", "BENEFIT_CODE=1", "ASSESSMENT_ID=1", "RESERVE_AMOUNT=1000"));
                    // Share 3 takes 600 of the 1000 for benefit 1, within the cap.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildClaimDistReserve", "TK_CLAIM_RESERVE_BEN_DIST_T", null,
                        Claim(claim, "APPLICATION_ID=1", "RESERVE_ID=" + reserve, "RESERVE_DIST_ID=3", "BENEFIT_CODE=1", "BENEFIT_AMOUNT=600")));
                    Assert.Equal(1, Count("TK_CLAIM_RESERVE_BEN_DIST_T", "CLAIM_NO", claim, "RESERVE_DIST_ID", 3, "BENEFIT_AMOUNT", 600));
                    // Benefit 2's 500 on top of the stored 600 makes 1100, above the reserve of
                    // 1000, so this share is refused and not stored.
                    Assert.Equal("Cannot Save because the Entered Benefit Amount and the Sum of Previously Saved Benefit Amount is greater than the Reserve Amount.",
                        Save(http, "DBServiceChildClaimDistReserve", "TK_CLAIM_RESERVE_BEN_DIST_T", null,
                            Claim(claim, "APPLICATION_ID=1", "RESERVE_ID=" + reserve, "RESERVE_DIST_ID=4", "BENEFIT_CODE=2", "BENEFIT_AMOUNT=500")));
                    // The update sends the claim keys again through Claim, together with
                    // RESERVE_ID, the benefit and the new amount. The row is chosen by the where
                    // clause on RESERVE_DIST_ID 3.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildClaimDistReserve", "TK_CLAIM_RESERVE_BEN_DIST_T",
                        "where ORG_ID=1 and CLAIM_NO=" + claim + " and RESERVE_DIST_ID=3", null,
                        Claim(claim, "RESERVE_ID=" + reserve, "BENEFIT_CODE=1", "BENEFIT_AMOUNT=300")));
                    // Lowering 600 to 300 passes the cap check, and the stored amount reads back
                    // as the text 300.
                    Assert.Equal("300", Value("TK_CLAIM_RESERVE_BEN_DIST_T", "BENEFIT_AMOUNT", "CLAIM_NO", claim, "RESERVE_DIST_ID", 3));
                    // raising the stored row counts its new amount only (900 in all is within the reserve of 1000)
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildClaimDistReserve", "TK_CLAIM_RESERVE_BEN_DIST_T",
                        "where ORG_ID=1 and CLAIM_NO=" + claim + " and RESERVE_DIST_ID=3", null,
                        Claim(claim, "RESERVE_ID=" + reserve, "BENEFIT_CODE=1", "BENEFIT_AMOUNT=900")));
                    Assert.Equal("900", Value("TK_CLAIM_RESERVE_BEN_DIST_T", "BENEFIT_AMOUNT", "CLAIM_NO", claim, "RESERVE_DIST_ID", 3));
                    // a new row of the same benefit still counts the stored 900
                    Assert.Equal("Cannot Save because the Entered Benefit Amount and the Sum of Previously Saved Benefit Amount is greater than the Reserve Amount.",
                        Save(http, "DBServiceChildClaimDistReserve", "TK_CLAIM_RESERVE_BEN_DIST_T", null,
                            Claim(claim, "APPLICATION_ID=1", "RESERVE_ID=" + reserve, "RESERVE_DIST_ID=5", "BENEFIT_CODE=1", "BENEFIT_AMOUNT=200")));
                }
                finally
                {
                    // The shares are deleted before the reserve they hang off. Both deletes match
                    // on the reserve number, so other reserves of the seeded claim are left alone.
                    Remove("TK_CLAIM_RESERVE_BEN_DIST_T", "ORG_ID", 1, "CLAIM_NO", claim, "RESERVE_ID", reserve);
                    Remove("TK_CLAIM_RESERVE_T", "ORG_ID", 1, "CLAIM_NO", claim, "RESERVE_ID", reserve);
                }
            });

            // Each benefit's share saved or changed sets the settlement's amount to the sum of its shares (the settlement is
            // saved through its own hooks against the seed's claim GS081DS).
            yield return new Case("DBServiceChildClaimDistSettlement", http =>
            {
                // GS081DS comes from the seed. Settlement id 1 is fixed rather than numbered, and
                // the finally block removes it by that id.
                string claim = "GS081DS";
                try
                {
                    // The settlement is saved at 0, so after the shares SETTLEMENT_AMOUNT shows
                    // only what they put there.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildClaimSettlement", "TK_CLAIM_SETTLEMENT_T", null,
                        Claim(claim, "APPLICATION_ID=1", "CLAIM_YEAR=2026", "SETTLEMENT_ID=1", "BENEFIT_CODE=1", "ASSESSMENT_ID=1", "SETTLEMENT_AMOUNT=0")));
                    // Each entry is benefit=amount split on '=': benefit 1 gets 250 and benefit 2
                    // gets 100. Each share is saved through the distribution service, whose hook
                    // updates the settlement.
                    foreach (var b in new[] { "1=250", "2=100" })
                        Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildClaimDistSettlement", "TK_CLAIM_SETT_BNF_DIST_T", null,
                            Claim(claim, "SETTLEMENT_ID=1", "BENEFIT_CODE=" + b.Split('=')[0], "BENEFIT_AMOUNT=" + b.Split('=')[1])));
                    // 250 + 100 = 350 replaces the 0 the settlement was saved with.
                    Assert.Equal("350", Value("TK_CLAIM_SETTLEMENT_T", "SETTLEMENT_AMOUNT", "CLAIM_NO", claim, "SETTLEMENT_ID", 1));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildClaimDistSettlement", "TK_CLAIM_SETT_BNF_DIST_T",
                        "where ORG_ID=1 and CLAIM_NO=" + claim + " and SETTLEMENT_ID=1 and BENEFIT_CODE=2", null,
                        Claim(claim, "SETTLEMENT_ID=1", "BENEFIT_CODE=2", "BENEFIT_AMOUNT=150")));
                    // Benefit 2 goes from 100 to 150, so the total becomes 250 + 150 = 400. The
                    // update recomputes the sum from the shares rather than adding 150 to the
                    // stored 350.
                    Assert.Equal("400", Value("TK_CLAIM_SETTLEMENT_T", "SETTLEMENT_AMOUNT", "CLAIM_NO", claim, "SETTLEMENT_ID", 1));
                }
                finally
                {
                    // The benefit shares go first, then the settlement they belong to.
                    Remove("TK_CLAIM_SETT_BNF_DIST_T", "ORG_ID", 1, "CLAIM_NO", claim, "SETTLEMENT_ID", 1);
                    Remove("TK_CLAIM_SETTLEMENT_T", "ORG_ID", 1, "CLAIM_NO", claim, "SETTLEMENT_ID", 1);
                }
            });

            // The same save, duplicate and update round as the cancellation reasons, run on
            // CLAIM_REOPEN_REASON_SETUP_T. Its update sends no ACTIVE column.
            yield return new Case("DBServiceChildClaimReopenReason", http =>
            {
                string title = Unique("Reopen");
                int id = 0;
                try
                {
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildClaimReopenReason", "CLAIM_REOPEN_REASON_SETUP_T", new { snofield = "CLAIM_REOPEN_CODE" },
                        "ORG_ID=1", "CLAIM_REOPEN_CODE=", "TITLE=" + title, "SHORT_NAME=RO", "ACTIVE=Y");
                    Assert.Equal(1, Count("CLAIM_REOPEN_REASON_SETUP_T", "ORG_ID", 1, "CLAIM_REOPEN_CODE", id, "TITLE", title));
                    // The second save reuses the title with a blank CLAIM_REOPEN_CODE, so the
                    // title clash is the only reason it can be refused.
                    Assert.Equal("Title already exists. Please enter some other title.", Save(http, "DBServiceChildClaimReopenReason", "CLAIM_REOPEN_REASON_SETUP_T", new { snofield = "CLAIM_REOPEN_CODE" },
                        "ORG_ID=1", "CLAIM_REOPEN_CODE=", "TITLE=" + title, "SHORT_NAME=RO", "ACTIVE=Y"));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildClaimReopenReason", "CLAIM_REOPEN_REASON_SETUP_T", "where CLAIM_REOPEN_CODE=" + id + " and ORG_ID=1", null,
                        "ORG_ID=1", "CLAIM_REOPEN_CODE=" + id, "TITLE=" + title, "SHORT_NAME=RX"));
                    Assert.Equal("RX", Value("CLAIM_REOPEN_REASON_SETUP_T", "SHORT_NAME", "ORG_ID", 1, "CLAIM_REOPEN_CODE", id));
                }
                finally { Remove("CLAIM_REOPEN_REASON_SETUP_T", "ORG_ID", 1, "CLAIM_REOPEN_CODE", id); }
            });

            // The reporting channel round sends no ACTIVE column on either the save or the update.
            // A repeated title is refused with the same text as the reason setups.
            yield return new Case("DBServiceChildClaimReporting", http =>
            {
                string title = Unique("Channel");
                int id = 0;
                try
                {
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildClaimReporting", "CLAIM_REPORTING_CHANNEL_T", new { snofield = "CLAIM_RC_CODE" },
                        "ORG_ID=1", "CLAIM_RC_CODE=", "TITLE=" + title, "SHORT_NAME=RC");
                    Assert.Equal(1, Count("CLAIM_REPORTING_CHANNEL_T", "ORG_ID", 1, "CLAIM_RC_CODE", id, "TITLE", title));
                    Assert.Equal("Title already exists. Please enter some other title.", Save(http, "DBServiceChildClaimReporting", "CLAIM_REPORTING_CHANNEL_T", new { snofield = "CLAIM_RC_CODE" },
                        "ORG_ID=1", "CLAIM_RC_CODE=", "TITLE=" + title, "SHORT_NAME=RC"));
                    // The title is unchanged and only SHORT_NAME moves from RC to RY, so the
                    // duplicate check must pass over the row being updated.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildClaimReporting", "CLAIM_REPORTING_CHANNEL_T", "where CLAIM_RC_CODE=" + id + " and ORG_ID=1", null,
                        "ORG_ID=1", "CLAIM_RC_CODE=" + id, "TITLE=" + title, "SHORT_NAME=RY"));
                    Assert.Equal("RY", Value("CLAIM_REPORTING_CHANNEL_T", "SHORT_NAME", "ORG_ID", 1, "CLAIM_RC_CODE", id));
                }
                finally { Remove("CLAIM_REPORTING_CHANNEL_T", "ORG_ID", 1, "CLAIM_RC_CODE", id); }
            });

            // The seed's claim GS081RS claims 1500 in all; each reserve gets a zero share per benefit.
            yield return new Case("DBServiceChildClaimReserve", http =>
            {
                // GS081RS is the seed's claim with 1500 claimed in all, the bound the reserve
                // check uses. Benefit codes 1 and 2 are the ones whose zero shares are checked
                // below.
                string claim = "GS081RS";
                int reserve = 0;
                try
                {
                    // A reserve of 1000 fits within the 1500 claimed, so it is saved and numbered.
                    reserve = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildClaimReserve", "TK_CLAIM_RESERVE_T", new { snofield = "RESERVE_ID" },
                        Claim(claim, "APPLICATION_ID=1", "RESERVE_ID=", "BENEFIT_CODE=1", "ASSESSMENT_ID=1", "RESERVE_AMOUNT=1000"));
                    Assert.Equal(1, Count("TK_CLAIM_RESERVE_T", "CLAIM_NO", claim, "RESERVE_ID", reserve, "RESERVE_AMOUNT", 1000));
                    // Saving the reserve also writes a zero share for benefit 1 and one for
                    // benefit 2 under its number, each with APPLICATION_ID 1. Here APPLICATION_ID
                    // is compared as the text 1.
                    Assert.Equal(1, Count("TK_CLAIM_RESERVE_BEN_DIST_T", "CLAIM_NO", claim, "RESERVE_ID", reserve, "BENEFIT_CODE", 1, "BENEFIT_AMOUNT", 0, "APPLICATION_ID", "1"));
                    Assert.Equal(1, Count("TK_CLAIM_RESERVE_BEN_DIST_T", "CLAIM_NO", claim, "RESERVE_ID", reserve, "BENEFIT_CODE", 2, "BENEFIT_AMOUNT", 0, "APPLICATION_ID", "1"));
                    // each benefit's row has its own distribution id
                    Assert.Equal(1, Count("TK_CLAIM_RESERVE_BEN_DIST_T", "CLAIM_NO", claim, "RESERVE_ID", reserve, "BENEFIT_CODE", 1, "RESERVE_DIST_ID", 1));
                    Assert.Equal(1, Count("TK_CLAIM_RESERVE_BEN_DIST_T", "CLAIM_NO", claim, "RESERVE_ID", reserve, "BENEFIT_CODE", 2, "RESERVE_DIST_ID", 2));
                    // The stored 1000 plus another 600 makes 1600, above the 1500 claimed, so a
                    // second reserve is refused.
                    Assert.Equal("The sum of entered Reserve Amount and Previously saved Reserve amount is greateer than the Benefit Claim Amount.",
                        Save(http, "DBServiceChildClaimReserve", "TK_CLAIM_RESERVE_T", new { snofield = "RESERVE_ID" },
                            Claim(claim, "APPLICATION_ID=1", "RESERVE_ID=", "BENEFIT_CODE=1", "ASSESSMENT_ID=1", "RESERVE_AMOUNT=600")));
                    // Raising the same reserve to 1200 passes, because the check counts the new
                    // amount in place of the stored 1000, and 1200 is within 1500.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildClaimReserve", "TK_CLAIM_RESERVE_T",
                        "where ORG_ID=1 and CLAIM_NO=" + claim + " and RESERVE_ID=" + reserve, null,
                        Claim(claim, "RESERVE_ID=" + reserve, "BENEFIT_CODE=1", "ASSESSMENT_ID=1", "RESERVE_AMOUNT=1200")));
                    Assert.Equal("1200", Value("TK_CLAIM_RESERVE_T", "RESERVE_AMOUNT", "CLAIM_NO", claim, "RESERVE_ID", reserve));
                }
                finally
                {
                    // The shares written by the reserve's save are deleted before the reserve
                    // itself.
                    Remove("TK_CLAIM_RESERVE_BEN_DIST_T", "ORG_ID", 1, "CLAIM_NO", claim, "RESERVE_ID", reserve);
                    Remove("TK_CLAIM_RESERVE_T", "ORG_ID", 1, "CLAIM_NO", claim, "RESERVE_ID", reserve);
                }
            });

            // Settlements against the seed's assessment approved at 800 (claim GS081ST) may not add up to more.
            yield return new Case("DBServiceChildClaimSettlement", http =>
            {
                string claim = "GS081ST";
                try
                {
                    // A first settlement of 500 is below the approved 800, so it is stored.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildClaimSettlement", "TK_CLAIM_SETTLEMENT_T", null,
                        Claim(claim, "APPLICATION_ID=1", "CLAIM_YEAR=2026", "SETTLEMENT_ID=1", "BENEFIT_CODE=1", "ASSESSMENT_ID=1", "SETTLEMENT_AMOUNT=500")));
                    Assert.Equal(1, Count("TK_CLAIM_SETTLEMENT_T", "CLAIM_NO", claim, "SETTLEMENT_ID", 1, "SETTLEMENT_AMOUNT", 500));
                    // A second settlement of 400 would make 500 + 400 = 900, above 800, so it is
                    // refused and settlement 2 is not expected to be stored.
                    Assert.Equal("Settlement Amount or Sum of All Settlement Amounts must be less than approved assessment Amount",
                        Save(http, "DBServiceChildClaimSettlement", "TK_CLAIM_SETTLEMENT_T", null,
                            Claim(claim, "APPLICATION_ID=1", "CLAIM_YEAR=2026", "SETTLEMENT_ID=2", "BENEFIT_CODE=1", "ASSESSMENT_ID=1", "SETTLEMENT_AMOUNT=400")));
                    // Updating settlement 1 to 700 passes, since the sum is then 700 rather than
                    // 500 plus 700. The same columns are sent as on the save.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildClaimSettlement", "TK_CLAIM_SETTLEMENT_T",
                        "where ORG_ID=1 and CLAIM_NO=" + claim + " and SETTLEMENT_ID=1", null,
                        Claim(claim, "APPLICATION_ID=1", "CLAIM_YEAR=2026", "SETTLEMENT_ID=1", "BENEFIT_CODE=1", "ASSESSMENT_ID=1", "SETTLEMENT_AMOUNT=700")));
                    Assert.Equal("700", Value("TK_CLAIM_SETTLEMENT_T", "SETTLEMENT_AMOUNT", "CLAIM_NO", claim, "SETTLEMENT_ID", 1));
                }
                finally
                {
                    Remove("TK_CLAIM_SETTLEMENT_T", "ORG_ID", 1, "CLAIM_NO", claim, "SETTLEMENT_ID", 1);
                    // Settlement 2 is removed as well, so a row with that key does not outlive the
                    // case if the refused save left one.
                    Remove("TK_CLAIM_SETTLEMENT_T", "ORG_ID", 1, "CLAIM_NO", claim, "SETTLEMENT_ID", 2);
                }
            });

            // A client's new record ends the one before it the day before it starts.
            yield return new Case("DBServiceChildClientSetupEffectiveFrom", http =>
            {
                // FreeKey supplies the client code. The client code scopes every check, and the
                // final Remove deletes all of the client's header rows.
                int client = FreeKey("GLAS_CLIENT_RECORDS_HEADER_T", "CLIENT_CODE");
                try
                {
                    // HEADER_ID is numbered, and EFFECTIVE_START_DATE is named in datefields. The
                    // first record starts on the first day of the first month.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildClientSetupEffectiveFrom", "GLAS_CLIENT_RECORDS_HEADER_T",
                        new { snofield = "HEADER_ID", datefields = "EFFECTIVE_START_DATE" }, "ORG_ID=1", "CLIENT_CODE=" + client, "HEADER_ID=", "EFFECTIVE_START_DATE=01/01/2026");
                    // The second record for the same client starts on the first day of the third
                    // month.
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildClientSetupEffectiveFrom", "GLAS_CLIENT_RECORDS_HEADER_T",
                        new { snofield = "HEADER_ID", datefields = "EFFECTIVE_START_DATE" }, "ORG_ID=1", "CLIENT_CODE=" + client, "HEADER_ID=", "EFFECTIVE_START_DATE=01/03/2026");
                    // The first record is expected to end on the day before the second starts, the
                    // last day of the month before. to_char formats the stored date, so the text
                    // comparison does not depend on the session's date format.
                    Assert.Equal("28/02/2026", Value("GLAS_CLIENT_RECORDS_HEADER_T", "to_char(EFFECTIVE_END_DATE, 'dd/mm/yyyy')", "CLIENT_CODE", client, "HEADER_ID", first));
                    Assert.Equal(1, Count("GLAS_CLIENT_RECORDS_HEADER_T", "CLIENT_CODE", client, "HEADER_ID", second));
                    // A start in the second month falls after the first record's start but before
                    // the latest one, so it is refused: the check compares against the last
                    // entered start date.
                    Assert.Equal("Start Date Should be Greater than last entered start date", Save(http, "DBServiceChildClientSetupEffectiveFrom", "GLAS_CLIENT_RECORDS_HEADER_T",
                        new { snofield = "HEADER_ID", datefields = "EFFECTIVE_START_DATE" }, "ORG_ID=1", "CLIENT_CODE=" + client, "HEADER_ID=", "EFFECTIVE_START_DATE=01/02/2026"));
                }
                finally { Remove("GLAS_CLIENT_RECORDS_HEADER_T", "ORG_ID", 1, "CLIENT_CODE", client); }
            });

            yield return new Case("DBServiceChildCompnayBankAccount", http =>
            {
                // Two Unique codes are made: ACCOUNT_CODE keys the row, and BANK_ACCOUNT_CODE is
                // the value the duplicate check looks at.
                string account = Unique("AC"), bankAccount = Unique("BA");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildCompnayBankAccount", "GL_BANK_ACCOUNT_T", null,
                        "ORG_ID=1", "ACCOUNT_CODE=" + account, "BANK_CODE=1", "BRANCH_CODE=1", "BANK_ACCOUNT_CODE=" + bankAccount, "ACCOUNT_TITLE=Main", "ACCOUNT_STATUS=A"));
                    Assert.Equal(1, Count("GL_BANK_ACCOUNT_T", "ACCOUNT_CODE", account, "BANK_ACCOUNT_CODE", bankAccount));
                    // This save uses a different account code, the first with X appended, but the
                    // same bank account code, so only the bank account code can clash.
                    Assert.Equal("Bank Account Code Already Exits !", Save(http, "DBServiceChildCompnayBankAccount", "GL_BANK_ACCOUNT_T", null,
                        "ORG_ID=1", "ACCOUNT_CODE=" + account + "X", "BANK_CODE=1", "BRANCH_CODE=1", "BANK_ACCOUNT_CODE=" + bankAccount, "ACCOUNT_TITLE=Other"));
                    // The update keeps the bank account code already stored on this row and is
                    // still accepted; only ACCOUNT_TITLE changes, to Renamed.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildCompnayBankAccount", "GL_BANK_ACCOUNT_T", "where ORG_ID=1 and ACCOUNT_CODE=" + account, null,
                        "ACCOUNT_CODE=" + account, "BANK_ACCOUNT_CODE=" + bankAccount, "ACCOUNT_TITLE=Renamed"));
                    Assert.Equal("Renamed", Value("GL_BANK_ACCOUNT_T", "ACCOUNT_TITLE", "ACCOUNT_CODE", account));
                }
                finally
                {
                    Remove("GL_BANK_ACCOUNT_T", "ORG_ID", 1, "ACCOUNT_CODE", account);
                    // The X account is removed as well, in case the refused save stored it.
                    Remove("GL_BANK_ACCOUNT_T", "ORG_ID", 1, "ACCOUNT_CODE", account + "X");
                }
            });

            // An ISM a ticket sub type uses is kept; once unused it is deleted.
            yield return new Case("DBServiceChildDeptISM", http =>
            {
                // The department id comes from FreeKey on TICKET_SUB_TYPE_T, and the ISM and sub
                // type codes come from Unique, so the usage check only sees this case's sub type.
                int dept = FreeKey("TICKET_SUB_TYPE_T", "DEPT_ID");
                string ism = Unique("ISM"), subType = Unique("TST");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildDeptISM", "TKT_RESP_DEPT_ISM_T", null,
                        "ORG_ID=1", "DEPT_ID=" + dept, "ISM_CODE=" + ism, "ISM_DESC=Network"));
                    // SavePlain writes the ticket sub type without naming a service. The sub type
                    // refers to the ISM through DEPT_ID and ISM_CODE.
                    Assert.Equal("Record Saved Successfully", SavePlain(http, "TICKET_SUB_TYPE_T", null,
                        "ORG_ID=1", "TICKET_TYPE_ID=1", "TICKET_SUB_TYPE_ID=" + subType, "TICKET_SUB_TITLE=Router", "DEPT_ID=" + dept, "ISM_CODE=" + ism));
                    // While a sub type refers to the ISM, the delete is refused, and the count
                    // below shows the row is still stored.
                    Assert.Equal("This ISM is being used in ticket sub type(s). Please delete the related ticket sub type(s) first or remove the dependency.",
                        Delete(http, "DBServiceChildDeptISM", "TKT_RESP_DEPT_ISM_T", "where ORG_ID=1 and DEPT_ID=" + dept + " and ISM_CODE=" + ism,
                            "ORG_ID=1", "DEPT_ID=" + dept, "ISM_CODE=" + ism));
                    // DEPT_ID is passed as text in the counts and the final Remove, but as a
                    // number in the save.
                    Assert.Equal(1, Count("TKT_RESP_DEPT_ISM_T", "DEPT_ID", dept.ToString(), "ISM_CODE", ism));
                    // Removing the sub type directly leaves the ISM with no user, so the next
                    // delete can go through.
                    Remove("TICKET_SUB_TYPE_T", "ORG_ID", 1, "TICKET_SUB_TYPE_ID", subType);
                    // With no sub type left, the same delete, sent with an upper-case where
                    // clause, succeeds and the count falls to 0.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildDeptISM", "TKT_RESP_DEPT_ISM_T", "WHERE ORG_ID=1 AND DEPT_ID=" + dept + " AND ISM_CODE=" + ism,
                        "ORG_ID=1", "DEPT_ID=" + dept, "ISM_CODE=" + ism));
                    Assert.Equal(0, Count("TKT_RESP_DEPT_ISM_T", "DEPT_ID", dept.ToString(), "ISM_CODE", ism));
                }
                finally
                {
                    // The sub type is removed again in case the case stopped before the direct
                    // removal inside the try block.
                    Remove("TICKET_SUB_TYPE_T", "ORG_ID", 1, "TICKET_SUB_TYPE_ID", subType);
                    Remove("TKT_RESP_DEPT_ISM_T", "ORG_ID", 1, "DEPT_ID", dept.ToString(), "ISM_CODE", ism);
                }
            });

            yield return new Case("DBServiceChildDesignationSetup", http =>
            {
                string name = Unique("Desig");
                int id = 0;
                try
                {
                    // DESIGNATION_ID is numbered. A duplicate is the same name at the same level,
                    // here 7.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildDesignationSetup", "AM_DESIGNATION_T", new { snofield = "DESIGNATION_ID" },
                        "ORG_ID=1", "DESIGNATION_ID=", "DESIGNATION_NAME=" + name, "DESIGNATION_LEVEL=7");
                    Assert.Equal(1, Count("AM_DESIGNATION_T", "DESIGNATION_ID", id, "DESIGNATION_NAME", name));
                    // The same name and level 7 again, with a blank number, is refused.
                    Assert.Equal("Same Designation And Level Already Exits !", Save(http, "DBServiceChildDesignationSetup", "AM_DESIGNATION_T", new { snofield = "DESIGNATION_ID" },
                        "ORG_ID=1", "DESIGNATION_ID=", "DESIGNATION_NAME=" + name, "DESIGNATION_LEVEL=7"));
                    // The update keeps the name and changes only the level, to 8. It is accepted,
                    // so the check passes over the row being updated.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildDesignationSetup", "AM_DESIGNATION_T", "where DESIGNATION_ID=" + id, null,
                        "ORG_ID=1", "DESIGNATION_ID=" + id, "DESIGNATION_NAME=" + name, "DESIGNATION_LEVEL=8"));
                    Assert.Equal("8", Value("AM_DESIGNATION_T", "DESIGNATION_LEVEL", "DESIGNATION_ID", id));
                }
                finally { Remove("AM_DESIGNATION_T", "DESIGNATION_ID", id); }
            });

            // The document mappings: one row per code within a document.
            foreach (var m in new[]
            {
                new[] { "DBServiceChildDocChargeMapping", "GLAS_DOC_CHARGES_T", "CHARGE_CODE=1", "CHARGE_RATE=2", "Charge already exist" },
                new[] { "DBServiceChildDocCondition", "GHAS_DOC_BEN_CONDITION_T", "COND_CODE=C1", "PLAN_CODE=1", "Condition already exist" },
                new[] { "DBServiceChildDocConditionMapping", "GLAS_DOC_CONDITIONS_MAP_T", "CN_CODE=1", "", "Condition already exist" },
                new[] { "DBServiceChildDocExclusionMap", "GLAS_DOC_EXCULUSION_MAP_T", "EX_CODE=1", "DEFAULT_TAG=Y", "Exclusion already exist" },
                new[] { "DBServiceChildDocExpenseMarginMapping", "GLAS_DOC_EXPENSE_MARGIN_T", "MARGIN_CODE=1", "LOADING_PERCENT=5", "Expense Margin already exist" },
            })
            {
                // Each m holds the service, its table, the code column with its value, an optional
                // extra column (empty for the condition mapping) and the refusal text for a repeat
                // save. The foreach variable is new on each pass, so each lambda keeps its own m
                // even though it runs after the loop has moved on.
                yield return new Case(m[0], http =>
                {
                    // A Unique document number keeps each mapping's rows apart, and the finally
                    // block deletes them by it.
                    string doc = Unique("GS");
                    try
                    {
                        // Empty entries are dropped, so the condition mapping sends only CN_CODE
                        // after the policy document keys.
                        Assert.Equal("Record Saved Successfully", Save(http, m[0], m[1], null, PolicyDoc(doc, new[] { m[2], m[3] }.Where(c => c != "").ToArray())));
                        // The code column's name and value are split out of m[2] on '=' to count
                        // the stored row. The extra column in m[3] is not checked.
                        Assert.Equal(1, Count(m[1], "ORG_ID", 1, "DOCUMENT_NO", doc, m[2].Split('=')[0], m[2].Split('=')[1]));
                        // The same columns again on the same document give that table's own
                        // refusal text, m[4].
                        Assert.Equal(m[4], Save(http, m[0], m[1], null, PolicyDoc(doc, new[] { m[2], m[3] }.Where(c => c != "").ToArray())));
                    }
                    finally { Remove(m[1], "ORG_ID", 1, "DOCUMENT_NO", doc); }
                });
            }

            yield return new Case("DBServiceChildDocumentTypeMatrixMapping", http =>
            {
                string matrix = Unique("MX");
                try
                {
                    // The mapping is keyed by a Unique MATRIX_ID with document type P.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildDocumentTypeMatrixMapping", "GL_DOC_TYPE_MATRIX_MAP_T", null,
                        "ORG_ID=1", "APPLICATION_ID=1", "MATRIX_ID=" + matrix, "DOC_TYPE=P", "EXECUTION_ORDER=1"));
                    Assert.Equal(1, Count("GL_DOC_TYPE_MATRIX_MAP_T", "MATRIX_ID", matrix, "DOC_TYPE", "P"));
                    // The repeat differs only in EXECUTION_ORDER, 2 instead of 1, so the same
                    // MATRIX_ID and DOC_TYPE are enough to be refused.
                    Assert.Equal("Record already exists.", Save(http, "DBServiceChildDocumentTypeMatrixMapping", "GL_DOC_TYPE_MATRIX_MAP_T", null,
                        "ORG_ID=1", "APPLICATION_ID=1", "MATRIX_ID=" + matrix, "DOC_TYPE=P", "EXECUTION_ORDER=2"));
                }
                finally { Remove("GL_DOC_TYPE_MATRIX_MAP_T", "ORG_ID", 1, "MATRIX_ID", matrix); }
            });

            // A request processed before it was made is refused; an update waiving the charges needs a reason, one charging them
            // charges above 0, both refused before its policy is read.
            yield return new Case("DBServiceChildDuplicatePMDEntry", http =>
            {
                // Two process ids are used, process and process + 1, and both are removed at the
                // end.
                int process = FreeKey("IL_DUPLICATE_POLICY_HD_T", "PROCESS_ID");
                try
                {
                    // The request date is before the process date (SETT_DATE) and the charges are
                    // zero. The row is stored, with CREATED_BY filled in as admin.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildDuplicatePMDEntry", "IL_DUPLICATE_POLICY_HD_T", new { datefields = "SETT_DATE,REQUEST_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "PROCESS_ID=" + process, "REQUEST_DATE=05/01/2026", "SETT_DATE=10/01/2026", "SURRENDER_CHARGES=0"));
                    Assert.Equal(1, Count("IL_DUPLICATE_POLICY_HD_T", "PROCESS_ID", process, "CREATED_BY", "admin"));
                    // A process date earlier than the request date is refused. process + 1 keeps
                    // this attempt apart from the row already saved.
                    Assert.Equal("Request Date must be Less than or equal to Process Date", Save(http, "DBServiceChildDuplicatePMDEntry", "IL_DUPLICATE_POLICY_HD_T",
                        new { datefields = "SETT_DATE,REQUEST_DATE" }, "ORG_ID=1", "BRANCH_ID=1", "PROCESS_ID=" + (process + 1), "REQUEST_DATE=05/01/2026", "SETT_DATE=01/01/2026", "SURRENDER_CHARGES=0"));
                    // Each pair is a CHARGES_APPLICABLE_TAG and the message expected for it. The
                    // other columns match the stored row, with SURRENDER_CHARGES 0 and
                    // SETT_REMARKS empty, so the tag alone picks which check fails.
                    foreach (var c in new[] { new[] { "N", "Please Enter Waived Reason" }, new[] { "Y", "Duplicate PMD Charges must be Greater than 0" } })
                        Assert.Equal(c[1], Update(http, "DBServiceChildDuplicatePMDEntry", "IL_DUPLICATE_POLICY_HD_T",
                            "where ORG_ID=1 and PROCESS_ID=" + process, new { datefields = "SETT_DATE,REQUEST_DATE" },
                            "ORG_ID=1", "BRANCH_ID=1", "PROCESS_ID=" + process, "REQUEST_DATE=05/01/2026", "SETT_DATE=10/01/2026", "SURRENDER_CHARGES=0", "CHARGES_APPLICABLE_TAG=" + c[0], "CHARGES_TO=O", "SETT_REMARKS="));
                }
                finally
                {
                    Remove("IL_DUPLICATE_POLICY_HD_T", "ORG_ID", 1, "PROCESS_ID", process);
                    Remove("IL_DUPLICATE_POLICY_HD_T", "ORG_ID", 1, "PROCESS_ID", process + 1);
                }
            });

            // A tariff's new effective date ends the one before it; a date no medical test uses is deleted. (Its duplicate check
            // compares with the date at midnight, while the generic save stores the date with the time of the save: not refused.)
            yield return new Case("DBServiceChildEffectiveDate", http =>
            {
                // FreeKey supplies an unused tariff code, and every effective date the case adds
                // is removed by it at the end.
                int tariff = FreeKey("TARIFF_EFFECTIVE_DATE_T", "TARIFF_CODE");
                try
                {
                    // The first effective date gets a numbered EFFECTIVE_DATE_CODE and, with
                    // nothing after it, no end date.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildEffectiveDate", "TARIFF_EFFECTIVE_DATE_T", new { snofield = "EFFECTIVE_DATE_CODE", datefields = "EFFECTIVE_DATE" },
                        "ORG_ID=1", "TARIFF_CODE=" + tariff, "SP_CODE=1", "EFFECTIVE_DATE_CODE=", "EFFECTIVE_DATE=01/01/2026");
                    // The missing end date reads back as an empty string.
                    Assert.Equal("", Value("TARIFF_EFFECTIVE_DATE_T", "EFFECTIVE_END_DATE", "TARIFF_CODE", tariff, "EFFECTIVE_DATE_CODE", first));
                    // A second, later date for the same tariff makes the service end the first
                    // one.
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildEffectiveDate", "TARIFF_EFFECTIVE_DATE_T", new { snofield = "EFFECTIVE_DATE_CODE", datefields = "EFFECTIVE_DATE" },
                        "ORG_ID=1", "TARIFF_CODE=" + tariff, "SP_CODE=1", "EFFECTIVE_DATE_CODE=", "EFFECTIVE_DATE=01/06/2026");
                    // The first's end date is expected to be the day the case runs, taken from the
                    // local clock. .NET's dd/MM/yyyy pattern gives the same text as to_char's
                    // dd/mm/yyyy.
                    Assert.Equal(System.DateTime.Now.ToString("dd/MM/yyyy"), Value("TARIFF_EFFECTIVE_DATE_T", "to_char(EFFECTIVE_END_DATE, 'dd/mm/yyyy')", "TARIFF_CODE", tariff, "EFFECTIVE_DATE_CODE", first));
                    // Moving the second date one month later is accepted by its update, which
                    // names the row by its code alone.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildEffectiveDate", "TARIFF_EFFECTIVE_DATE_T",
                        "where ORG_ID=1 and EFFECTIVE_DATE_CODE=" + second, new { datefields = "EFFECTIVE_DATE" },
                        "ORG_ID=1", "TARIFF_CODE=" + tariff, "EFFECTIVE_DATE_CODE=" + second, "EFFECTIVE_DATE=01/07/2026"));
                    Assert.Equal("01/07/2026", Value("TARIFF_EFFECTIVE_DATE_T", "to_char(EFFECTIVE_DATE, 'dd/mm/yyyy')", "TARIFF_CODE", tariff, "EFFECTIVE_DATE_CODE", second));
                    // No medical test uses the second date, so its delete is accepted and the row
                    // is gone.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildEffectiveDate", "TARIFF_EFFECTIVE_DATE_T", "where ORG_ID=1 and EFFECTIVE_DATE_CODE=" + second,
                        "ORG_ID=1", "EFFECTIVE_DATE_CODE=" + second));
                    Assert.Equal(0, Count("TARIFF_EFFECTIVE_DATE_T", "TARIFF_CODE", tariff, "EFFECTIVE_DATE_CODE", second));
                }
                finally { Remove("TARIFF_EFFECTIVE_DATE_T", "ORG_ID", 1, "TARIFF_CODE", tariff); }
            });

            // The other-language body goes to the organisation's EmailTemplates.json, which its download route gives back.
            yield return new Case("DBServiceChildEmailTemplateSetup", http =>
            {
                // The Unique value is used both as the template's name and as its other-language
                // body, so the body found in the file can be tied to this row.
                string body = Unique("Urdu");
                int id = 0;
                try
                {
                    // TEMPLATE_ID is numbered, and TEMPLATE_BODY_OTHER_LANG is the column whose
                    // value is expected in the file.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildEmailTemplateSetup", "EMAIL_TEMPLATES_T", new { snofield = "TEMPLATE_ID" },
                        "ORG_ID=1", "APPLICATION_ID=1", "TEMPLATE_ID=", "TEMPLATE_NAME=" + body, "TEMPLATE_SUBJECT=Hello", "TEMPLATE_BODY=Hello", "TEMPLATE_BODY_OTHER_LANG=" + body);
                    Assert.Equal(1, Count("EMAIL_TEMPLATES_T", "TEMPLATE_ID", id, "TEMPLATE_BODY_OTHER_LANG", body));
                    // The download route is asked for organisation 1 and returns the file's JSON
                    // array. .Result blocks until the body arrives.
                    var file = Newtonsoft.Json.Linq.JArray.Parse(http.GetStringAsync("api/ApplicationSetup/UrduJason/Download?p1=1&p2=").Result);
                    // Single requires exactly one entry with this TEMPLATE_ID, and that entry's
                    // BODY must be the other-language body.
                    Assert.Equal(body, (string)file.Single(t => (int)t["TEMPLATE_ID"] == id)["BODY"]);
                    // The update sends only the keys and the new body, the old body with 2
                    // appended.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildEmailTemplateSetup", "EMAIL_TEMPLATES_T", "where ORG_ID=1 and TEMPLATE_ID=" + id, null,
                        "ORG_ID=1", "TEMPLATE_ID=" + id, "TEMPLATE_BODY_OTHER_LANG=" + body + "2"));
                    // The file is fetched again after the update. Single still finds one entry,
                    // now holding the new body, so the update replaces the entry rather than
                    // adding a second.
                    file = Newtonsoft.Json.Linq.JArray.Parse(http.GetStringAsync("api/ApplicationSetup/UrduJason/Download?p1=1&p2=").Result);
                    Assert.Equal(body + "2", (string)file.Single(t => (int)t["TEMPLATE_ID"] == id)["BODY"]);
                }
                finally
                {
                    Remove("EMAIL_TEMPLATES_T", "ORG_ID", 1, "TEMPLATE_ID", id);
                    // The template's entry in the file is taken out as well, after its row is
                    // removed.
                    RemoveUrduTemplate(id);
                }
            });

            yield return new Case("DBServiceChildEmployeeDetail", http =>
            {
                // The client code comes from FreeKey, and CNIC_NO, from Unique, is the column
                // checked for duplicates within the client.
                int client = FreeKey("GLAS_CLIENT_EMP_DTL_T", "CLIENT_CODE");
                string cnic = Unique("35202");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildEmployeeDetail", "GLAS_CLIENT_EMP_DTL_T", null,
                        "ORG_ID=1", "CLIENT_CODE=" + client, "EMP_DET_CODE=1", "EMP_NAME=Ali", "CNIC_NO=" + cnic));
                    Assert.Equal(1, Count("GLAS_CLIENT_EMP_DTL_T", "CLIENT_CODE", client, "CNIC_NO", cnic));
                    // A second employee with a new EMP_DET_CODE but the same CNIC_NO is refused.
                    Assert.Equal("Duplicate CNIC Numbers are not allowed", Save(http, "DBServiceChildEmployeeDetail", "GLAS_CLIENT_EMP_DTL_T", null,
                        "ORG_ID=1", "CLIENT_CODE=" + client, "EMP_DET_CODE=2", "EMP_NAME=Ahmed", "CNIC_NO=" + cnic));
                }
                finally { Remove("GLAS_CLIENT_EMP_DTL_T", "ORG_ID", 1, "CLIENT_CODE", client); }
            });

            // A feedback saved or updated as submitted (S) answers with its own message.
            yield return new Case("DBServiceChildEmployeeFinalFeedback", http =>
            {
                // The plan id is Unique, and the row is found by ORG_ID, USER_ID 1 and that plan
                // id.
                string plan = Unique("P");
                try
                {
                    // Status P is saved with the generic success message.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildEmployeeFinalFeedback", "HR_APPR_EMPLOYEE_FEEDBACK_T", null,
                        "ORG_ID=1", "USER_ID=1", "EMPLOYEE_PLAN_ID=" + plan, "FEEDBACK_COMMENT=Draft", "FEEDBACK_STATUS=P"));
                    // Updating to status S returns the submitted message in place of the generic
                    // one, and the row still takes the new status.
                    Assert.Equal("Feedback submitted successfuly.", Update(http, "DBServiceChildEmployeeFinalFeedback", "HR_APPR_EMPLOYEE_FEEDBACK_T",
                        "where ORG_ID=1 and USER_ID=1 and EMPLOYEE_PLAN_ID=" + plan, null, "FEEDBACK_COMMENT=Done", "FEEDBACK_STATUS=S"));
                    Assert.Equal("S", Value("HR_APPR_EMPLOYEE_FEEDBACK_T", "FEEDBACK_STATUS", "EMPLOYEE_PLAN_ID", plan));
                }
                finally { Remove("HR_APPR_EMPLOYEE_FEEDBACK_T", "ORG_ID", 1, "EMPLOYEE_PLAN_ID", plan); }
            });

            yield return new Case("DBServiceChildEmploymentSetup", http =>
            {
                string name = Unique("Class");
                int id = 0;
                try
                {
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildEmploymentSetup", "EMPLOYMENT_CLASS_T", new { snofield = "EMPLOYMENT_CLASS_ID" },
                        "ORG_ID=1", "EMPLOYMENT_CLASS_ID=", "EMPLOYMENT_CLASS=" + name);
                    Assert.Equal(1, Count("EMPLOYMENT_CLASS_T", "EMPLOYMENT_CLASS_ID", id.ToString(), "EMPLOYMENT_CLASS", name));
                    Assert.Equal("This Employment Class already exist", Save(http, "DBServiceChildEmploymentSetup", "EMPLOYMENT_CLASS_T", new { snofield = "EMPLOYMENT_CLASS_ID" },
                        "ORG_ID=1", "EMPLOYMENT_CLASS_ID=", "EMPLOYMENT_CLASS=" + name));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildEmploymentSetup", "EMPLOYMENT_CLASS_T", "where ORG_ID=1 and EMPLOYMENT_CLASS_ID=" + id, null,
                        "ORG_ID=1", "EMPLOYMENT_CLASS_ID=" + id, "EMPLOYMENT_CLASS=" + name + "X"));
                    Assert.Equal(name + "X", Value("EMPLOYMENT_CLASS_T", "EMPLOYMENT_CLASS", "EMPLOYMENT_CLASS_ID", id.ToString()));
                }
                finally { Remove("EMPLOYMENT_CLASS_T", "ORG_ID", 1, "EMPLOYMENT_CLASS_ID", id.ToString()); }
            });

            // A slab's lives start one above the slab below it; a slab under a bigger one is refused.
            yield return new Case("DBServiceChildFCL", http =>
            {
                string treaty = Unique("TR");
                try
                {
                    // LIVES_FROM is sent blank and filled in by the service, so the first slab
                    // starts at 1 and runs to 10.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildFCL", "GLAS_TREATY_FCL_T", new { snofield = "FCL_CODE" },
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "FCL_CODE=", "LIVES_FROM=", "LIVES_TO=10", "MAX_LIMIT=100000");
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildFCL", "GLAS_TREATY_FCL_T", new { snofield = "FCL_CODE" },
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "FCL_CODE=", "LIVES_FROM=", "LIVES_TO=20", "MAX_LIMIT=200000");
                    Assert.Equal("1", Value("GLAS_TREATY_FCL_T", "LIVES_FROM", "TREATY_CODE", treaty, "FCL_CODE", first.ToString()));
                    // The second slab starts at 11, one above the first slab's LIVES_TO of 10.
                    Assert.Equal("11", Value("GLAS_TREATY_FCL_T", "LIVES_FROM", "TREATY_CODE", treaty, "FCL_CODE", second.ToString()));
                    // A slab up to 15 falls below the stored slab up to 20, so it is refused.
                    Assert.Equal("Bigger slab already exists", Save(http, "DBServiceChildFCL", "GLAS_TREATY_FCL_T", new { snofield = "FCL_CODE" },
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "FCL_CODE=", "LIVES_FROM=", "LIVES_TO=15", "MAX_LIMIT=150000"));
                    // Updating the first slab with the same LIVES_TO and a new MAX_LIMIT is
                    // accepted; LIVES_FROM is not sent.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildFCL", "GLAS_TREATY_FCL_T", "where ORG_ID=1 and TREATY_CODE=" + treaty + " and FCL_CODE=" + first, null,
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "FCL_CODE=" + first, "LIVES_TO=10", "MAX_LIMIT=120000"));
                    Assert.Equal("120000", Value("GLAS_TREATY_FCL_T", "MAX_LIMIT", "TREATY_CODE", treaty, "FCL_CODE", first.ToString()));
                }
                finally { Remove("GLAS_TREATY_FCL_T", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });

            // A feedback with questions (the seed's feedback 810001) is kept; an empty one is deleted.
            yield return new Case("DBServiceChildFeedBack", http =>
            {
                int id = 0;
                try
                {
                    // Feedback 810001 has questions in the seed, so saving a header with that
                    // fixed id gives the delete check a feedback that is not empty.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildFeedBack", "LMS_FEEDBACK_HEADER_T", null,
                        "ORG_ID=1", "FEEDBACK_ID=810001", "FEEDBACK_NAME=" + Unique("Fb")));
                    // The refusal text ends with a space, and the comparison keeps it; the header
                    // remains.
                    Assert.Equal("This Feedback is not Empty ", Delete(http, "DBServiceChildFeedBack", "LMS_FEEDBACK_HEADER_T", "where ORG_ID=1 and FEEDBACK_ID=810001",
                        "ORG_ID=1", "FEEDBACK_ID=810001"));
                    Assert.Equal(1, Count("LMS_FEEDBACK_HEADER_T", "FEEDBACK_ID", 810001));
                    // A numbered feedback has no questions, so its delete goes through and the
                    // count falls to 0.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildFeedBack", "LMS_FEEDBACK_HEADER_T", new { snofield = "FEEDBACK_ID" },
                        "ORG_ID=1", "FEEDBACK_ID=", "FEEDBACK_NAME=" + Unique("Fb"));
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildFeedBack", "LMS_FEEDBACK_HEADER_T", "where ORG_ID=1 and FEEDBACK_ID=" + id,
                        "ORG_ID=1", "FEEDBACK_ID=" + id));
                    Assert.Equal(0, Count("LMS_FEEDBACK_HEADER_T", "FEEDBACK_ID", id));
                }
                finally
                {
                    Remove("LMS_FEEDBACK_HEADER_T", "ORG_ID", 1, "FEEDBACK_ID", 810001);
                    // id may still be 0 if the numbered save failed, in which case Remove is asked
                    // for feedback 0.
                    Remove("LMS_FEEDBACK_HEADER_T", "ORG_ID", 1, "FEEDBACK_ID", id);
                }
            });

            yield return new Case("DBServiceChildFlatAmountSlab", http =>
            {
                string treaty = Unique("TR");
                int id = 0;
                try
                {
                    // A Unique treaty keeps the rates apart. RATE_CODE is numbered, and
                    // FLAT_AMOUNT is 100.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildFlatAmountSlab", "GLAS_TREATY_BENEFIT_RATES_T", new { snofield = "RATE_CODE" },
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "BENEFIT_CODE=1", "RATE_CODE=", "ACTIVE=Y", "GENDER=M", "SMOKER_TYPE=N", "FLAT_AMOUNT=100");
                    Assert.Equal(1, Count("GLAS_TREATY_BENEFIT_RATES_T", "TREATY_CODE", treaty, "RATE_CODE", id, "FLAT_AMOUNT", 100));
                    // The repeat differs only in FLAT_AMOUNT, so the combination of the other
                    // columns is what clashes. The expected text ends with a space.
                    Assert.Equal("This Combination already exists ", Save(http, "DBServiceChildFlatAmountSlab", "GLAS_TREATY_BENEFIT_RATES_T", new { snofield = "RATE_CODE" },
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "BENEFIT_CODE=1", "RATE_CODE=", "ACTIVE=Y", "GENDER=M", "SMOKER_TYPE=N", "FLAT_AMOUNT=200"));
                    // The update resends every column with the row's own RATE_CODE and is
                    // accepted, so the combination check passes over the row itself.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildFlatAmountSlab", "GLAS_TREATY_BENEFIT_RATES_T", "where ORG_ID=1 and RATE_CODE=" + id, null,
                        "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "BENEFIT_CODE=1", "RATE_CODE=" + id, "ACTIVE=Y", "GENDER=M", "SMOKER_TYPE=N", "FLAT_AMOUNT=150"));
                    Assert.Equal("150", Value("GLAS_TREATY_BENEFIT_RATES_T", "FLAT_AMOUNT", "TREATY_CODE", treaty, "RATE_CODE", id));
                }
                finally { Remove("GLAS_TREATY_BENEFIT_RATES_T", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });

            yield return new Case("DBServiceChildFundDetail", http =>
            {
                int fund = FreeKey("IL_FUND_PRICE_HISTORY_T", "FUND_CODE");
                try
                {
                    // SERIAL_NO is numbered, and TRANSACTION_DATE is named in datefields.
                    int serial = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildFundDetail", "IL_FUND_PRICE_HISTORY_T", new { snofield = "SERIAL_NO", datefields = "TRANSACTION_DATE" },
                        "ORG_ID=1", "FUND_CODE=" + fund, "SERIAL_NO=", "TRANSACTION_DATE=02/02/2026", "BID_PRICE=10.5");
                    Assert.Equal(1, Count("IL_FUND_PRICE_HISTORY_T", "FUND_CODE", fund, "SERIAL_NO", serial));
                    // A second price on the same transaction date is refused, and the message
                    // quotes the date as it was sent.
                    Assert.Equal("Transaction Date '02/02/2026' Already added", Save(http, "DBServiceChildFundDetail", "IL_FUND_PRICE_HISTORY_T", new { snofield = "SERIAL_NO", datefields = "TRANSACTION_DATE" },
                        "ORG_ID=1", "FUND_CODE=" + fund, "SERIAL_NO=", "TRANSACTION_DATE=02/02/2026", "BID_PRICE=11"));
                    // The same date on the same row is accepted with a new BID_PRICE of 12.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildFundDetail", "IL_FUND_PRICE_HISTORY_T", "where ORG_ID=1 and SERIAL_NO=" + serial, new { datefields = "TRANSACTION_DATE" },
                        "ORG_ID=1", "FUND_CODE=" + fund, "SERIAL_NO=" + serial, "TRANSACTION_DATE=02/02/2026", "BID_PRICE=12"));
                    Assert.Equal("12", Value("IL_FUND_PRICE_HISTORY_T", "BID_PRICE", "FUND_CODE", fund, "SERIAL_NO", serial));
                }
                finally { Remove("IL_FUND_PRICE_HISTORY_T", "ORG_ID", 1, "FUND_CODE", fund); }
            });

            // A fund's price type is kept once it has prices.
            yield return new Case("DBServiceChildFundSetup", http =>
            {
                int fund = FreeKey("FUND_SETUP_T", "FUND_CODE");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildFundSetup", "FUND_SETUP_T", null,
                        "ORG_ID=1", "FUND_CODE=" + fund, "FUND_DESC=Growth", "PRICE_TYPE=B", "ACTIVE=Y"));
                    Assert.Equal(1, Count("FUND_SETUP_T", "FUND_CODE", fund, "PRICE_TYPE", "B"));
                    // A price row saved through the fund detail service gives the fund a price
                    // history, which locks its price type.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildFundDetail", "IL_FUND_PRICE_HISTORY_T", new { snofield = "SERIAL_NO", datefields = "TRANSACTION_DATE" },
                        "ORG_ID=1", "FUND_CODE=" + fund, "SERIAL_NO=", "TRANSACTION_DATE=02/02/2026", "BID_PRICE=10"));
                    // Changing PRICE_TYPE from B to O is refused while prices exist.
                    Assert.Equal("Can not change Price Type because Fund Price History already exists against this fund.", Update(http, "DBServiceChildFundSetup", "FUND_SETUP_T",
                        "where ORG_ID=1 and FUND_CODE=" + fund, null, "ORG_ID=1", "FUND_CODE=" + fund, "FUND_DESC=Growth", "PRICE_TYPE=O"));
                    // Keeping B while changing the description is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildFundSetup", "FUND_SETUP_T",
                        "where ORG_ID=1 and FUND_CODE=" + fund, null, "ORG_ID=1", "FUND_CODE=" + fund, "FUND_DESC=Growth II", "PRICE_TYPE=B"));
                    Assert.Equal("Growth II", Value("FUND_SETUP_T", "FUND_DESC", "FUND_CODE", fund));
                }
                finally
                {
                    Remove("IL_FUND_PRICE_HISTORY_T", "ORG_ID", 1, "FUND_CODE", fund);
                    Remove("FUND_SETUP_T", "ORG_ID", 1, "FUND_CODE", fund);
                }
            });

            yield return new Case("DBServiceChildGHBenExclusion", http =>
            {
                string doc = Unique("GS");
                try
                {
                    // The exclusion E1 for plan 1 and benefit 1 is saved on a Unique document.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildGHBenExclusion", "GHAS_DOC_BEN_EXCLUSION_T", null,
                        PolicyDoc(doc, "PLAN_CODE=1", "GH_BENEFIT_CODE=1", "EXCLUSION_CODE=E1")));
                    Assert.Equal(1, Count("GHAS_DOC_BEN_EXCLUSION_T", "DOCUMENT_NO", doc, "EXCLUSION_CODE", "E1"));
                    // The same plan, benefit and exclusion code again on the same document is
                    // refused.
                    Assert.Equal("This Exclusion already exists.", Save(http, "DBServiceChildGHBenExclusion", "GHAS_DOC_BEN_EXCLUSION_T", null,
                        PolicyDoc(doc, "PLAN_CODE=1", "GH_BENEFIT_CODE=1", "EXCLUSION_CODE=E1")));
                }
                finally { Remove("GHAS_DOC_BEN_EXCLUSION_T", "ORG_ID", 1, "DOCUMENT_NO", doc); }
            });

            // Age bands follow one another; the agency fee (10%) and commission (5% of the gross) come from the document's benefit.
            yield return new Case("DBServiceChildGHBenefitContribution", http =>
            {
                string doc = Unique("GS");
                try
                {
                    // The benefit row supplies WAKALA_PERCENTAGE 10 and COMMISSION_PERCENTAGE 5,
                    // the rates the bands' amounts are worked out from.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildGHBenefits", "GHAS_DOC_BENEFIT_T", null,
                        PolicyDoc(doc, "PLAN_CODE=1", "GH_BENEFIT_CODE=1", "WAKALA_PERCENTAGE=10", "COMMISSION_PERCENTAGE=5")));
                    // These are the shared band columns. DETAIL_CODE and AGE_FROM are sent blank
                    // to be filled in, and the three amounts blank to be computed; each save
                    // appends only its own AGE_TO.
                    var band = new[] { "PLAN_CODE=1", "GH_BENEFIT_CODE=1", "DETAIL_CODE=", "RELATION=1", "GENDER=M", "AGE_FROM=", "BEN_CONTRIBUTION=1000",
                        "WAKALA_AMOUNT=", "COMMISSION_AMOUNT=", "GROSS_CONTRIBUTION_AMOUNT=" };
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildGHBenefitContribution", "GHAS_BENEFIT_CONTRIBUTION_T", new { snofield = "DETAIL_CODE" },
                        PolicyDoc(doc, band.Concat(new[] { "AGE_TO=30" }).ToArray()));
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildGHBenefitContribution", "GHAS_BENEFIT_CONTRIBUTION_T", new { snofield = "DETAIL_CODE" },
                        PolicyDoc(doc, band.Concat(new[] { "AGE_TO=60" }).ToArray()));
                    // First band: AGE_FROM is 0, WAKALA_AMOUNT is 10% of 1000 = 100, the gross is
                    // 1000 + 100 = 1100, and COMMISSION_AMOUNT is 5% of 1100 = 55.
                    Assert.Equal(1, Count("GHAS_BENEFIT_CONTRIBUTION_T", "DOCUMENT_NO", doc, "DETAIL_CODE", first, "AGE_FROM", 0,
                        "WAKALA_AMOUNT", 100, "GROSS_CONTRIBUTION_AMOUNT", 1100, "COMMISSION_AMOUNT", 55));
                    // The second band starts at 31, one above the first band's AGE_TO of 30.
                    Assert.Equal("31", Value("GHAS_BENEFIT_CONTRIBUTION_T", "AGE_FROM", "DOCUMENT_NO", doc, "DETAIL_CODE", second));
                    // A band up to 45 for the same relation overlaps the stored bands and is
                    // refused.
                    Assert.Equal("Age band for this relation already exists.", Save(http, "DBServiceChildGHBenefitContribution", "GHAS_BENEFIT_CONTRIBUTION_T", new { snofield = "DETAIL_CODE" },
                        PolicyDoc(doc, band.Concat(new[] { "AGE_TO=45" }).ToArray())));
                    // The row is sent back with the same AGE_TO of 30, no AGE_FROM, a contribution
                    // of 2000 and the amounts blank again.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildGHBenefitContribution", "GHAS_BENEFIT_CONTRIBUTION_T",
                        "where ORG_ID=1 and DOCUMENT_NO=" + doc + " and DETAIL_CODE=" + first, null,
                        PolicyDoc(doc, "PLAN_CODE=1", "GH_BENEFIT_CODE=1", "DETAIL_CODE=" + first, "RELATION=1", "GENDER=M", "AGE_TO=30", "BEN_CONTRIBUTION=2000",
                            "WAKALA_AMOUNT=", "COMMISSION_AMOUNT=", "GROSS_CONTRIBUTION_AMOUNT=")));
                    // With 2000: WAKALA_AMOUNT is 200, the gross is 2200, and COMMISSION_AMOUNT is
                    // 5% of 2200 = 110.
                    Assert.Equal(1, Count("GHAS_BENEFIT_CONTRIBUTION_T", "DOCUMENT_NO", doc, "DETAIL_CODE", first, "WAKALA_AMOUNT", 200, "GROSS_CONTRIBUTION_AMOUNT", 2200, "COMMISSION_AMOUNT", 110));
                }
                finally
                {
                    // The bands are deleted before the benefit they were priced from.
                    Remove("GHAS_BENEFIT_CONTRIBUTION_T", "ORG_ID", 1, "DOCUMENT_NO", doc);
                    Remove("GHAS_DOC_BENEFIT_T", "ORG_ID", 1, "DOCUMENT_NO", doc);
                }
            });

            yield return new Case("DBServiceChildGHBenefitMaxAge", http =>
            {
                string doc = Unique("GS");
                try
                {
                    // DETAIL_CODE is numbered. Relation 1 gets ages 18 to 60.
                    int id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildGHBenefitMaxAge", "GHAS_DOC_BEN_AGE_LIMIT_T", new { snofield = "DETAIL_CODE" },
                        PolicyDoc(doc, "PLAN_CODE=1", "GH_BENEFIT_CODE=1", "DETAIL_CODE=", "RELATION=1", "MIN_AGE=18", "MAX_AGE=60"));
                    Assert.Equal(1, Count("GHAS_DOC_BEN_AGE_LIMIT_T", "DOCUMENT_NO", doc, "DETAIL_CODE", id, "MAX_AGE", 60));
                    // A second row for relation 1 on the same benefit is refused, whatever its
                    // ages.
                    Assert.Equal("Relation already exists.", Save(http, "DBServiceChildGHBenefitMaxAge", "GHAS_DOC_BEN_AGE_LIMIT_T", new { snofield = "DETAIL_CODE" },
                        PolicyDoc(doc, "PLAN_CODE=1", "GH_BENEFIT_CODE=1", "DETAIL_CODE=", "RELATION=1", "MIN_AGE=18", "MAX_AGE=65")));
                    // The row's own update to MAX_AGE 65 is accepted.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildGHBenefitMaxAge", "GHAS_DOC_BEN_AGE_LIMIT_T",
                        "where ORG_ID=1 and DOCUMENT_NO=" + doc + " and DETAIL_CODE=" + id, null,
                        PolicyDoc(doc, "PLAN_CODE=1", "GH_BENEFIT_CODE=1", "DETAIL_CODE=" + id, "RELATION=1", "MIN_AGE=18", "MAX_AGE=65")));
                    Assert.Equal("65", Value("GHAS_DOC_BEN_AGE_LIMIT_T", "MAX_AGE", "DOCUMENT_NO", doc, "DETAIL_CODE", id));
                }
                finally { Remove("GHAS_DOC_BEN_AGE_LIMIT_T", "ORG_ID", 1, "DOCUMENT_NO", doc); }
            });

            // A benefit's new agency fee and commission rates are applied to its contributions; an unused benefit is deleted.
            yield return new Case("DBServiceChildGHBenefits", http =>
            {
                string doc = Unique("GS");
                try
                {
                    // These are the shared benefit columns. WAKALA_PERCENTAGE is appended on each
                    // call so the update can change it.
                    var benefit = new[] { "PLAN_CODE=1", "GH_BENEFIT_CODE=1", "PERIL_LIMIT=10000", "BENEFIT_LIMIT=5000", "COMMISSION_PERCENTAGE=5" };
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildGHBenefits", "GHAS_DOC_BENEFIT_T", null,
                        PolicyDoc(doc, benefit.Concat(new[] { "WAKALA_PERCENTAGE=10" }).ToArray())));
                    Assert.Equal(1, Count("GHAS_DOC_BENEFIT_T", "DOCUMENT_NO", doc, "GH_BENEFIT_CODE", 1, "WAKALA_PERCENTAGE", 10));
                    Assert.Equal("Benefit already exist", Save(http, "DBServiceChildGHBenefits", "GHAS_DOC_BENEFIT_T", null,
                        PolicyDoc(doc, benefit.Concat(new[] { "WAKALA_PERCENTAGE=10" }).ToArray())));
                    // A band of 1000 saved while the rate is 10 gets 100, 1100 and 55, as in the
                    // contribution case.
                    int band = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildGHBenefitContribution", "GHAS_BENEFIT_CONTRIBUTION_T", new { snofield = "DETAIL_CODE" },
                        PolicyDoc(doc, "PLAN_CODE=1", "GH_BENEFIT_CODE=1", "DETAIL_CODE=", "RELATION=1", "GENDER=M", "AGE_FROM=", "AGE_TO=30", "BEN_CONTRIBUTION=1000",
                            "WAKALA_AMOUNT=", "COMMISSION_AMOUNT=", "GROSS_CONTRIBUTION_AMOUNT="));
                    // Raising WAKALA_PERCENTAGE to 20 makes the update recompute the stored band.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildGHBenefits", "GHAS_DOC_BENEFIT_T",
                        "where ORG_ID=1 and DOCUMENT_NO=" + doc + " and PLAN_CODE=1 and GH_BENEFIT_CODE=1", null,
                        PolicyDoc(doc, benefit.Concat(new[] { "WAKALA_PERCENTAGE=20" }).ToArray())));
                    // 20% of 1000 is 200, the gross is 1200, and 5% of 1200 is 60.
                    Assert.Equal(1, Count("GHAS_BENEFIT_CONTRIBUTION_T", "DOCUMENT_NO", doc, "DETAIL_CODE", band, "WAKALA_AMOUNT", 200, "GROSS_CONTRIBUTION_AMOUNT", 1200, "COMMISSION_AMOUNT", 60));
                    // The delete sends only the document keys with the plan and benefit codes.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildGHBenefits", "GHAS_DOC_BENEFIT_T",
                        "where ORG_ID=1 and DOCUMENT_NO=" + doc + " and PLAN_CODE=1 and GH_BENEFIT_CODE=1", PolicyDoc(doc, "PLAN_CODE=1", "GH_BENEFIT_CODE=1")));
                    Assert.Equal(0, Count("GHAS_DOC_BENEFIT_T", "DOCUMENT_NO", doc));
                }
                finally
                {
                    // Bands, including any the delete left behind, are removed before the benefit
                    // rows.
                    Remove("GHAS_BENEFIT_CONTRIBUTION_T", "ORG_ID", 1, "DOCUMENT_NO", doc);
                    Remove("GHAS_DOC_BENEFIT_T", "ORG_ID", 1, "DOCUMENT_NO", doc);
                }
            });
        }
    }
}
