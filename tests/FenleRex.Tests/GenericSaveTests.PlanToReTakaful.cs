/*
 * Supplies a batch of generic-save test cases, each a named Case holding a lambda that receives an
 * HttpClient, drives one child save service through Save, SaveNumbered, Update, Delete or
 * SavePlain, and checks both the returned message and the stored rows through Value and Count.
 * Each case first picks a key that isolates its own rows: FreeKey, Unique, a random document
 * number, or a fresh Proposal built through the web API. It then removes those rows in a finally
 * block, so a failed assert still leaves the tables as they were. GroupDocKey, IlKey and Join
 * build the "COLUMN=value" strings that the save calls take. Because the cases are produced by an
 * iterator of lambdas, a case's setup runs only when its lambda is invoked, not when the list is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>The generic-save child classes from DBServiceChildPlanBeneficiary to DBServiceChildReTakaful.</summary>
    public partial class GenericSaveTests
    {
        /// <summary>A free Int32 value for a varchar key column whose values are numbers.</summary>
        static int TextKeyIn700Millions() { return new Random().Next(700000000, 799999999); }

        /// <summary>The document key columns of the GHAS document detail tables (DocHeaderUtility.GetPKCols), document docNo.</summary>
        static string[] GroupDocKey(string docNo)
        {
            // The twelve key columns come in a fixed order with fixed values, and only DOCUMENT_NO
            // varies. Two calls with different docNo values therefore address two different
            // documents. Each call returns a new array, so a case can pass it to Join several
            // times without one call's extra columns leaking into another.
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "PRODUCT_CODE=11", "SUB_PRODUCT_CODE=1101", "TAKAFUL_TYPE=G", "DOCUMENT_TYPE=P", "RECORD_TYPE=O",
                "DOCUMENT_YEAR=2026", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0", "APPLICATION_ID=11", "DOCUMENT_NO=" + docNo };
        }

        /// <summary>
        /// Concatenates the key array a with the extra columns b into a new array, a's entries
        /// first. Neither input is changed, so a case can reuse GroupDocKey, IlKey or p.Columns
        /// across several saves. Because b is a params array, a caller may pass a whole array, as
        /// the question and need-analysis cases do, or loose strings.
        /// </summary>
        static string[] Join(string[] a, params string[] b)
        {
            var all = new List<string>(a);
            all.AddRange(b);
            return all.ToArray();
        }

        /// <summary>The key columns of an individual life document's detail tables (DocHeaderUtilityILAS.GetPKColsArray): plan 13/1301's proposal docNo of 2026.</summary>
        static string[] IlKey(string docNo, string endorsement = "0")
        {
            // The endorsement defaults to "0", the document itself. The social-account case passes
            // "1" to address the same document number on its first endorsement, which is what
            // makes the service compare against the endorsement-0 row and log the change.
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=1301", "TAKAFUL_TYPE=I", "DOCUMENT_TYPE=Q", "RECORD_TYPE=O",
                "DOCUMENT_YEAR=2026", "ISSUE_COUNT=1", "ENDORSEMENT_NO=" + endorsement, "APPLICATION_ID=13", "DOCUMENT_NO=" + docNo };
        }

        /// <summary>A document number of the 6 digits the code numbers documents with, above the numbers the proposals take.</summary>
        static string DocNoAboveProposals() { return new Random().Next(900000, 989999).ToString(); }

        /// <summary>
        /// A proposal of plan 13/1301 made as the program makes one: an illustration saved and converted to a proposal
        /// (api/Illustration/SaveIllustrationHeader, ConvertToProposal), found by its CNIC in the proposal list. It is made in
        /// branch 2, whose proposals the code numbers apart from branch 1's (IL_PROPOSAL_NO runs per branch), so that its number
        /// is not one that the proposal tests of branch 1 take at the same time; Clean removes its rows by document number and branch.
        /// </summary>
        sealed class Proposal
        {
            /// <summary>
            /// Lazy creates the page client for application 13 once, on the first Fill, and every
            /// Proposal instance shares it afterwards. The default Lazy mode is thread-safe, so two
            /// proposals filling at the same moment still get a single client.
            /// </summary>
            static readonly Lazy<System.Net.Http.HttpClient> Client13 = new Lazy<System.Net.Http.HttpClient>(() => Host.PageClient(13));
            /// <summary>
            /// These are filled by Fill from the row the proposal list returns. Clean tests DocNo
            /// and Client for null, so when Fill throws before reading the row, Clean skips the
            /// document and client deletes and only removes the illustration rows found by CNIC.
            /// </summary>
            public string DocNo, RefNo, Master, Key, Client;
            /// <summary>
            /// Holds one "NAME=value" pair per document key column, in the order of the names array
            /// in Fill. Cases use it both as the leading values of a detail row and, joined with "
            /// and ", as an update where clause.
            /// </summary>
            public string[] Columns;
            /// <summary>
            /// The CNIC is random per instance: "PRT-" followed by the first 10 hex characters of a
            /// new Guid. It is the only handle for finding this proposal in the lookup list and for
            /// deleting its illustration rows. Because it is set at construction, Clean can use it
            /// even when Fill failed before any lookup.
            /// </summary>
            readonly string cnic = "PRT-" + Guid.NewGuid().ToString("N").Substring(0, 10);

            /// <summary>
            /// Builds a proposal and fills it through the API. On any exception it runs Clean
            /// before rethrowing, so a half-made proposal leaves no rows behind. On success the
            /// caller owns the object and must call Clean, which the cases do in their finally
            /// blocks.
            /// </summary>
            public static Proposal Make()
            {
                var p = new Proposal();
                // The bare throw rethrows the original exception with its stack, so the test
                // reports the API failure itself and not a Clean error. If Clean also throws, that
                // second exception replaces the first.
                try { p.Fill(); }
                catch { p.Clean(); throw; }
                return p;
            }

            /// <summary>
            /// Runs four calls in a fixed order. It saves an illustration, converts it using the
            /// DocYear and DocNo that the save returned, looks the resulting proposal up by CNIC,
            /// and then reads its key. Each step needs the previous one's result, so the order
            /// cannot change.
            /// </summary>
            void Fill()
            {
                // The same date string serves as the illustration's commencement date and as both
                // ends of the lookup's date range (p22 and p23). The lookup therefore searches
                // only proposals dated today.
                string today = DateTime.Now.ToString("dd/MM/yyyy");
                var http = Client13.Value;
                // Host.Post returns the response body as a string. It is parsed as a JSON object
                // so that DocYear and DocNo can be read from it for the conversion call below.
                var illustration = Newtonsoft.Json.Linq.JObject.Parse(Host.Post(http, "api/Illustration/SaveIllustrationHeader", new
                {
                    OrgId = 1, BranchId = Branch, ApplicationId = "13", MainProductCode = 13, SubProductCode = 1301, Name1 = Unique("Prop "), LastName1 = "Tester", CNICNo = cnic,
                    DOB = "01/01/1990", Age1 = 36, Gender1 = "M", MobileNo = "03001234567", PolicyTerm = 10, PaymentTerm = 10, PaymentMode = "A",
                    BasicContributionModal = 50000, BasicContributionAnnual = 50000, TotalContributionModal = 50000, CoverMultiple = 5,
                    SumCoveredModal = 250000, CommDate = today, ChannelId = 1, ModelId = 1, AgentId = 1, PartnerId = 1,
                    PartnerBranchId = 1, NoOfPersons = 1, TaxStatus = "N", TitleCode = "1"
                }));
                // The conversion takes its arguments positionally in ParamsPost. p3 carries the
                // branch as text, and p5 and p6 carry the illustration's year and number, cast
                // from JToken to string.
                Host.Post(http, "api/Illustration/ConvertToProposal", new { ParamsPost = new { o = "1", p1 = "13", p3 = Branch.ToString(), p4 = "13",
                    p5 = (string)illustration["DocYear"], p6 = (string)illustration["DocNo"], p7 = "1", p8 = "1301" } });
                // The lookup returns a JSON array, and [0] takes its first row. The filter on this
                // instance's random CNIC (p10) and on the branch (p2) is what makes that row this
                // proposal. An empty array makes the indexer throw, and Make then cleans up.
                var row = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.Linq.JArray.Parse(Host.Post(http, "api/ProposalEntry/GetLookUp", new { o = "1", p1 = "Q", p2 = Branch.ToString(), p3 = "13", p4 = "13",
                    p5 = "D", p10 = cnic, p11 = "0", p12 = "0", p13 = "0", p15 = "0", p16 = "0", p22 = today, p23 = today }))[0];
                DocNo = (string)row["DOCUMENT_NO"]; RefNo = (string)row["DOC_REFERENCE_NO"]; Master = (string)row["MASTER_REF_NO"];
                Key = (string)row["DOC_REFERENCE_KEY"]; Client = (string)row["CLIENT_CODE"];
                // These names are paired by position with the comma-separated parts of
                // DOC_REFERENCE_KEY. The list must therefore follow the key's own order: the key's
                // first part becomes "ORG_ID=" plus that part, the second "BRANCH_ID=" plus the
                // next, and so on. A key with fewer than twelve parts makes key[i] throw.
                string[] names = { "ORG_ID", "BRANCH_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "RECORD_TYPE", "DOCUMENT_YEAR",
                    "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID", "DOCUMENT_NO" };
                string[] key = Key.Split(',');
                Columns = new string[names.Length];
                for (int i = 0; i < names.Length; i++) Columns[i] = names[i] + "=" + key[i];
            }

            /// <summary>
            /// The branch appears as this constant in the illustration, conversion and lookup
            /// calls, but as literal 2 in Clean's PostgreSQL and Oracle deletes. Changing one
            /// therefore means changing the others, or Clean will look in the wrong branch.
            /// </summary>
            public const int Branch = 2;

            /// <summary>
            /// Deletes in three stages: document rows across the PostgreSQL tables by document
            /// number and branch, then the client rows, then the illustration data by CNIC. The
            /// riders are removed before the illustration headers because the riders' delete finds
            /// its documents through a subquery on those headers; once the headers are gone, the
            /// riders could no longer be matched.
            /// </summary>
            public void Clean()
            {
                if (DocNo != null)
                    using (var c = new Npgsql.NpgsqlConnection("Host=127.0.0.1;Port=5432;Database=welnelix;Username=welnelix;Password=welnelix"))
                    {
                        c.Open();
                        // The DO block loops over every public base table that has a
                        // character-typed document_no column and a branch_id column, and runs a
                        // DELETE on each for branch 2 and this document number. branch_id::text
                        // lets the same comparison work whatever type branch_id has. Apostrophes
                        // are stripped from DocNo before it is placed in the SQL text.
                        new Npgsql.NpgsqlCommand(@"DO $$ DECLARE r record; BEGIN
                        FOR r IN SELECT c.table_name t FROM information_schema.columns c JOIN information_schema.tables b ON b.table_schema = c.table_schema
                                 AND b.table_name = c.table_name AND b.table_type = 'BASE TABLE' WHERE c.column_name = 'document_no' AND c.table_schema = 'public'
                                 AND c.data_type LIKE 'char%' AND EXISTS (SELECT 1 FROM information_schema.columns s WHERE s.table_schema = 'public'
                                 AND s.table_name = c.table_name AND s.column_name = 'branch_id') LOOP
                            EXECUTE format('DELETE FROM public.%I WHERE branch_id::text = ''2'' AND document_no = %L', r.t, '" + DocNo.Replace("'", "") + @"');
                        END LOOP; END $$", c).ExecuteNonQuery();
                    }
                // Only runs once Fill has read a client code. The client's rows go from each of
                // the three client tables for ORG_ID 1.
                if (Client != null)
                    foreach (string t in new[] { "GLAS_CLIENT_SETUP_T", "GLAS_CLIENT_PERS_INFO_T", "GLAS_CLIENT_RECORDS_HEADER_T" })
                        Remove(t, "ORG_ID", 1, "CLIENT_CODE", Client);
                // The riders are chosen by the document number and year of the illustration
                // headers carrying this CNIC, limited to branch 2. This must run before the
                // illustration headers are removed.
                Db.Execute("delete from TK_ILL_POS_RIDERS where ORG_ID = 1 and BRANCH_ID = 2 and (DOCUMENT_NO, DOCUMENT_YEAR) in " +
                    "(select DOCUMENT_NO, DOCUMENT_YEAR from TK_ILLUSTRATIONHD_POS where CNIC_NO = :C)", new Oracle.ManagedDataAccess.Client.OracleParameter("C", cnic));
                Remove("TK_ILLUSTRATIONHD_POS", "CNIC_NO", cnic);
                Remove("TK_ILL_ADHOC_CLIENT_T", "CNIC_NO", cnic);
            }
        }

        /// <summary>
        /// Yields one Case per child service, named after the service it drives. Each lambda
        /// receives the shared HttpClient and returns nothing; an assert failure surfaces as an
        /// exception. Later cases rely on Proposal.Make for a real parent document, and the last
        /// one also prepares an open underwriting period and a group policy of its own.
        /// </summary>
        static IEnumerable<Case> CasesPlanToReTakaful()
        {
            yield return new Case("DBServiceChildPlanBeneficiary", http =>
            {
                // Unique gives a policy number that no other row uses, so the percentage total
                // checked by the service covers only the rows this case writes.
                string policy = Unique("POL");
                try
                {
                    // Save takes the service name, the table, an optional options object (null
                    // here), and then the column values. It returns the service's message, which
                    // is compared word for word.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildPlanBeneficiary", "INSURED_BENEFICARY_INFO_T", null,
                        "ORG_ID=1", "BRANCH_ID=1", "POLICY_NUMBER=" + policy, "INSURED_BENEFICARY_CODE=1", "NAME=Ben One", "RELATION=Son", "PERCENTAGE=60"));
                    Assert.Equal("60", Value("INSURED_BENEFICARY_INFO_T", "PERCENTAGE", "POLICY_NUMBER", policy, "INSURED_BENEFICARY_CODE", "1"));
                    // The second beneficiary would bring the policy's total to 60 + 50 = 110, so
                    // the service refuses it, and Count confirms below that it was never stored.
                    Assert.Equal("The total percentage must less than 100.", Save(http, "DBServiceChildPlanBeneficiary", "INSURED_BENEFICARY_INFO_T", null,
                        "ORG_ID=1", "BRANCH_ID=1", "POLICY_NUMBER=" + policy, "INSURED_BENEFICARY_CODE=2", "NAME=Ben Two", "RELATION=Son", "PERCENTAGE=50"));
                    // Update takes a where clause naming the row to replace, followed by the full
                    // set of column values. The share drops from 60 to 30.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPlanBeneficiary", "INSURED_BENEFICARY_INFO_T",
                        "where POLICY_NUMBER=" + policy + " and INSURED_BENEFICARY_CODE=1", null,
                        "ORG_ID=1", "BRANCH_ID=1", "POLICY_NUMBER=" + policy, "INSURED_BENEFICARY_CODE=1", "NAME=Ben One", "RELATION=Son", "PERCENTAGE=30"));
                    Assert.Equal("30", Value("INSURED_BENEFICARY_INFO_T", "PERCENTAGE", "POLICY_NUMBER", policy, "INSURED_BENEFICARY_CODE", "1"));
                    // the row's own stored share is not counted again: 80 in place of 30
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPlanBeneficiary", "INSURED_BENEFICARY_INFO_T",
                        "where POLICY_NUMBER=" + policy + " and INSURED_BENEFICARY_CODE=1", null,
                        "ORG_ID=1", "BRANCH_ID=1", "POLICY_NUMBER=" + policy, "INSURED_BENEFICARY_CODE=1", "NAME=Ben One", "RELATION=Son", "PERCENTAGE=80"));
                    Assert.Equal("80", Value("INSURED_BENEFICARY_INFO_T", "PERCENTAGE", "POLICY_NUMBER", policy, "INSURED_BENEFICARY_CODE", "1"));
                    // Only beneficiary 1 is left. The refused second save added nothing, and the
                    // updates replaced the row in place.
                    Assert.Equal(1, Count("INSURED_BENEFICARY_INFO_T", "POLICY_NUMBER", policy));
                }
                finally { Remove("INSURED_BENEFICARY_INFO_T", "POLICY_NUMBER", policy); }
            });

            yield return new Case("DBServiceChildPlanBenefitMapping", http =>
            {
                // FreeKey returns a TP_ID that no row of the table uses yet, so the display-order
                // check sees only this case's rows.
                int tp = FreeKey("PLAN_BENEFIT_MAPPING_T", "TP_ID");
                // The id starts at 0 so the finally block still compiles and runs if SaveNumbered
                // throws before returning a number.
                int id = 0;
                try
                {
                    // snofield names the column that the service numbers itself, which is why
                    // PB_MAP_ID is sent empty. SaveNumbered checks the message against the first
                    // argument and returns the number that the case then uses as the row's key.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPlanBenefitMapping", "PLAN_BENEFIT_MAPPING_T", new { snofield = "PB_MAP_ID" },
                        "ORG_ID=1", "BRANCH_ID=1", "TP_ID=" + tp, "PB_MAP_ID=", "TRAVEL_BENEFIT_ID=1", "BENEFIT_LIMIT=5000", "DISPLAY_ORDER=1");
                    Assert.Equal(1, Count("PLAN_BENEFIT_MAPPING_T", "PB_MAP_ID", id.ToString(), "TP_ID", tp, "DISPLAY_ORDER", 1));
                    // A second benefit under the same TP_ID with the same display order is
                    // refused, even though its benefit and limit differ. The check is on order
                    // alone.
                    Assert.Equal("Order already exist", Save(http, "DBServiceChildPlanBenefitMapping", "PLAN_BENEFIT_MAPPING_T", new { snofield = "PB_MAP_ID" },
                        "ORG_ID=1", "BRANCH_ID=1", "TP_ID=" + tp, "PB_MAP_ID=", "TRAVEL_BENEFIT_ID=2", "BENEFIT_LIMIT=100", "DISPLAY_ORDER=1"));
                    // the row keeps its own order: the check leaves the row itself out
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPlanBenefitMapping", "PLAN_BENEFIT_MAPPING_T", "where PB_MAP_ID=" + id, null,
                        "ORG_ID=1", "BRANCH_ID=1", "TP_ID=" + tp, "PB_MAP_ID=" + id, "TRAVEL_BENEFIT_ID=1", "BENEFIT_LIMIT=7500", "DISPLAY_ORDER=1"));
                    Assert.Equal("7500", Value("PLAN_BENEFIT_MAPPING_T", "BENEFIT_LIMIT", "PB_MAP_ID", id.ToString()));
                    // One row remains under this TP_ID: the refused save wrote nothing, and the
                    // update kept the same row.
                    Assert.Equal(1, Count("PLAN_BENEFIT_MAPPING_T", "TP_ID", tp));
                }
                finally { Remove("PLAN_BENEFIT_MAPPING_T", "ORG_ID", 1, "TP_ID", tp); }
            });

            yield return new Case("DBServiceChildPlanObjectiveMapping", http =>
            {
                // PLAN_SETUP_ID is a text column holding numbers, so a random value from the
                // 700-million range is drawn and used as a string in both the save and the
                // filters.
                string plan = TextKeyIn700Millions().ToString();
                int id = 0;
                try
                {
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPlanObjectiveMapping", "HR_PLAN_OBJETIVE_MAPPING_T", new { snofield = "MAPPING_ID" },
                        "ORG_ID=1", "MAPPING_ID=", "PLAN_SETUP_ID=" + plan, "OBJECIVE_TYPE=KPI", "OBJECTIVE_VALUE=40");
                    Assert.Equal("40", Value("HR_PLAN_OBJETIVE_MAPPING_T", "OBJECTIVE_VALUE", "MAPPING_ID", id.ToString(), "PLAN_SETUP_ID", plan));
                    // The same plan with the same objective type is refused regardless of the new
                    // value, 60 in place of 40, so uniqueness is on the plan and objective pair.
                    Assert.Equal("Can't contain same objective twice", Save(http, "DBServiceChildPlanObjectiveMapping", "HR_PLAN_OBJETIVE_MAPPING_T", new { snofield = "MAPPING_ID" },
                        "ORG_ID=1", "MAPPING_ID=", "PLAN_SETUP_ID=" + plan, "OBJECIVE_TYPE=KPI", "OBJECTIVE_VALUE=60"));
                    Assert.Equal(1, Count("HR_PLAN_OBJETIVE_MAPPING_T", "PLAN_SETUP_ID", plan));
                }
                finally { Remove("HR_PLAN_OBJETIVE_MAPPING_T", "PLAN_SETUP_ID", plan); }
            });

            yield return new Case("DBServiceChildPolicyHoldRelease", http =>
            {
                string refNo = Unique("ILP-");
                int id = 0;
                try
                {
                    // datefields lists the row's two date columns, which are sent as dd/MM/yyyy
                    // strings. PROCESS_ID is numbered by the service through snofield.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPolicyHoldRelease", "IL_POLICY_HOLD_T", new { snofield = "PROCESS_ID", datefields = "REQUEST_DATE,PROCESS_DATE" },
                        "ORG_ID=1", "PROCESS_ID=", "PROCESS_TYPE=H", "DOCUMENT_REF_NO=" + refNo, "REQUEST_DATE=10/03/2026", "PROCESS_DATE=12/03/2026", "PROCESS_COMMENTS=hold");
                    Assert.Equal(1, Count("IL_POLICY_HOLD_T", "PROCESS_ID", id, "DOCUMENT_REF_NO", refNo));
                    // Here the request date is three days after the process date, so the service
                    // rejects the row.
                    Assert.Equal("Request Date must be Less than or equal to Process Date", Save(http, "DBServiceChildPolicyHoldRelease", "IL_POLICY_HOLD_T",
                        new { snofield = "PROCESS_ID", datefields = "REQUEST_DATE,PROCESS_DATE" },
                        "ORG_ID=1", "PROCESS_ID=", "PROCESS_TYPE=H", "DOCUMENT_REF_NO=" + refNo, "REQUEST_DATE=15/03/2026", "PROCESS_DATE=12/03/2026", "PROCESS_COMMENTS=hold"));
                    // On update only datefields is passed, because the row already has its
                    // PROCESS_ID. Equal request and process dates are accepted, showing the rule
                    // allows equality.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPolicyHoldRelease", "IL_POLICY_HOLD_T", "where PROCESS_ID=" + id,
                        new { datefields = "REQUEST_DATE,PROCESS_DATE" },
                        "ORG_ID=1", "PROCESS_ID=" + id, "PROCESS_TYPE=R", "DOCUMENT_REF_NO=" + refNo, "REQUEST_DATE=10/03/2026", "PROCESS_DATE=10/03/2026", "PROCESS_COMMENTS=release"));
                    Assert.Equal("R", Value("IL_POLICY_HOLD_T", "PROCESS_TYPE", "PROCESS_ID", id));
                    Assert.Equal(1, Count("IL_POLICY_HOLD_T", "DOCUMENT_REF_NO", refNo));
                }
                finally { Remove("IL_POLICY_HOLD_T", "PROCESS_ID", id, "DOCUMENT_REF_NO", refNo); }
            });

            yield return new Case("DBServiceChildPoolDist", http =>
            {
                // Db.FreeDocNo returns a document number unused in the pool-distribution table.
                // Combined with GroupDocKey's fixed keys, it gives the case a document of its own.
                string doc = Db.FreeDocNo("GHAS_DOC_POOL_DIST_T");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildPoolDist", "GHAS_DOC_POOL_DIST_T", null,
                        Join(GroupDocKey(doc), "POOL_CODE=P1", "POOL_RELATION_CODE=2", "POOL_BENEFIT_LIMIT=100000")));
                    Assert.Equal("100000", Value("GHAS_DOC_POOL_DIST_T", "POOL_BENEFIT_LIMIT", "DOCUMENT_NO", doc, "POOL_CODE", "P1", "POOL_RELATION_CODE", 2));
                    // The same pool and relation are refused even with a different limit (5 in
                    // place of 100000), so a relation maps once per pool.
                    Assert.Equal("The relation has already been mapped. Please select some other relation.", Save(http, "DBServiceChildPoolDist", "GHAS_DOC_POOL_DIST_T", null,
                        Join(GroupDocKey(doc), "POOL_CODE=P1", "POOL_RELATION_CODE=2", "POOL_BENEFIT_LIMIT=5")));
                    // The refused save left a single row for this document and year.
                    Assert.Equal(1, Count("GHAS_DOC_POOL_DIST_T", "DOCUMENT_NO", doc, "DOCUMENT_YEAR", "2026"));
                }
                finally { Remove("GHAS_DOC_POOL_DIST_T", "ORG_ID", 1, "DOCUMENT_YEAR", "2026", "DOCUMENT_NO", doc); }
            });

            yield return new Case("DBServiceChildPoolMaxAge", http =>
            {
                string doc = Db.FreeDocNo("GHAS_DOC_POOL_MAX_AGE_T");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildPoolMaxAge", "GHAS_DOC_POOL_MAX_AGE_T", null,
                        Join(GroupDocKey(doc), "POOL_CODE=P1", "RELATION=2", "GENDER=M", "MAX_AGE=65")));
                    Assert.Equal("65", Value("GHAS_DOC_POOL_MAX_AGE_T", "MAX_AGE", "DOCUMENT_NO", doc, "POOL_CODE", "P1", "RELATION", "2"));
                    // The second row changes the gender from M to F, yet it is still refused. The
                    // check looks at pool and relation, not gender.
                    Assert.Equal("The max age is already applied to this relation.", Save(http, "DBServiceChildPoolMaxAge", "GHAS_DOC_POOL_MAX_AGE_T", null,
                        Join(GroupDocKey(doc), "POOL_CODE=P1", "RELATION=2", "GENDER=F", "MAX_AGE=70")));
                    Assert.Equal(1, Count("GHAS_DOC_POOL_MAX_AGE_T", "DOCUMENT_NO", doc, "DOCUMENT_YEAR", "2026"));
                }
                finally { Remove("GHAS_DOC_POOL_MAX_AGE_T", "ORG_ID", 1, "DOCUMENT_YEAR", "2026", "DOCUMENT_NO", doc); }
            });

            yield return new Case("DBServiceChildPositionSetup", http =>
            {
                string name = Unique("Pos");
                int id = 0;
                try
                {
                    // The save sends mixed-case column names such as PositionID, while the checks
                    // below read upper-case names such as POSITIONID for the same columns.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPositionSetup", "POSITION", new { snofield = "PositionID", datefields = "FromDate,ToDate" },
                        "ORG_ID=1", "PositionID=", "PositionName=" + name, "PositionCount=1", "HOD=Y", "FromDate=01/01/2026", "ToDate=31/12/2026");
                    Assert.Equal("1", Value("POSITION", "POSITIONCOUNT", "POSITIONID", id.ToString(), "POSITIONNAME", name));
                    // A head-of-department position with a count of 2 is refused. The later update
                    // with HOD=N and a count of 3 succeeds, which shows the limit of 1 applies
                    // only when HOD is Y.
                    Assert.Equal("Position count for HOD can't be greater than 1", Save(http, "DBServiceChildPositionSetup", "POSITION", new { snofield = "PositionID", datefields = "FromDate,ToDate" },
                        "ORG_ID=1", "PositionID=", "PositionName=" + name, "PositionCount=2", "HOD=Y", "FromDate=01/01/2026", "ToDate=31/12/2026"));
                    // A from date one year after the to date is refused on update, and the row
                    // keeps its count of 1 until the next update.
                    Assert.Equal("Date From cannot be greater than Date To", Update(http, "DBServiceChildPositionSetup", "POSITION", "where PositionID=" + id, new { datefields = "FromDate,ToDate" },
                        "ORG_ID=1", "PositionID=" + id, "PositionName=" + name, "PositionCount=1", "HOD=Y", "FromDate=01/01/2027", "ToDate=31/12/2026"));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPositionSetup", "POSITION", "where PositionID=" + id, new { datefields = "FromDate,ToDate" },
                        "ORG_ID=1", "PositionID=" + id, "PositionName=" + name, "PositionCount=3", "HOD=N", "FromDate=01/01/2026", "ToDate=31/12/2027"));
                    Assert.Equal("3", Value("POSITION", "POSITIONCOUNT", "POSITIONID", id.ToString()));
                    Assert.Equal(1, Count("POSITION", "POSITIONNAME", name));
                }
                finally { Remove("POSITION", "POSITIONID", id.ToString(), "POSITIONNAME", name); }
            });

            yield return new Case("DBServiceChildPremium", http =>
            {
                // The free sub-product code gives the case its own series of headers, so the
                // service's "last entered start date" is this case's second row.
                int sub = FreeKey("GLAS_SUB_PROD_REFUND_PREM_HD_T", "SUB_PRODUCT_CODE");
                int first = 0, second = 0;
                try
                {
                    first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPremium", "GLAS_SUB_PROD_REFUND_PREM_HD_T", new { snofield = "HD_CODE", datefields = "EFFECTIVE_START_DATE" },
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=11", "SUB_PRODUCT_CODE=" + sub, "HD_CODE=", "EFFECTIVE_START_DATE=01/01/2026", "REMARKS=first");
                    second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildPremium", "GLAS_SUB_PROD_REFUND_PREM_HD_T", new { snofield = "HD_CODE", datefields = "EFFECTIVE_START_DATE" },
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=11", "SUB_PRODUCT_CODE=" + sub, "HD_CODE=", "EFFECTIVE_START_DATE=01/07/2026", "REMARKS=second");
                    // Saving the second header closed the first: the first header's end date
                    // becomes the day before the second header's start. to_char fixes the format
                    // so the string comparison does not depend on the session's date format.
                    Assert.Equal("30-06-2026", Value("GLAS_SUB_PROD_REFUND_PREM_HD_T", "to_char(EFFECTIVE_END_DATE, 'dd-mm-yyyy')", "HD_CODE", first, "SUB_PRODUCT_CODE", sub));
                    // The newest header stays open. Its NULL end date comes back from Value as an
                    // empty string.
                    Assert.Equal("", Value("GLAS_SUB_PROD_REFUND_PREM_HD_T", "EFFECTIVE_END_DATE", "HD_CODE", second, "SUB_PRODUCT_CODE", sub));
                    // A start date two months after the first header but before the second is
                    // refused, because it must follow the latest start date, not just any earlier
                    // one.
                    Assert.Equal("Start Date Should be Greater than last entered start date", Save(http, "DBServiceChildPremium", "GLAS_SUB_PROD_REFUND_PREM_HD_T",
                        new { snofield = "HD_CODE", datefields = "EFFECTIVE_START_DATE" },
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=11", "SUB_PRODUCT_CODE=" + sub, "HD_CODE=", "EFFECTIVE_START_DATE=01/03/2026", "REMARKS=third"));
                    Assert.Equal(2, Count("GLAS_SUB_PROD_REFUND_PREM_HD_T", "SUB_PRODUCT_CODE", sub));
                }
                finally { Remove("GLAS_SUB_PROD_REFUND_PREM_HD_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 11, "SUB_PRODUCT_CODE", sub); }
            });

            yield return new Case("DBServiceChildProductBenefitContribution", http =>
            {
                int plan = FreeKey("GHAS_PROD_BEN_CONTR_T", "PLAN_CODE");
                try
                {
                    // AGE_FROM is sent empty for the first band, and the service stores 0 for it.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProductBenefitContribution", "GHAS_PROD_BEN_CONTR_T", new { snofield = "DETAIL_CODE" },
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=11", "SUB_PRODUCT_CODE=1101", "PLAN_CODE=" + plan, "IH_BENEFIT_CODE=1", "GENDER=M", "RELATION=S", "DETAIL_CODE=",
                        "AGE_FROM=", "AGE_TO=40", "BEN_CONTRIBUTION=1000");
                    // AGE_FROM is sent as 5, but the service replaces it with the previous band's
                    // AGE_TO plus one: 40 + 1 = 41. The assert below checks for this.
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProductBenefitContribution", "GHAS_PROD_BEN_CONTR_T", new { snofield = "DETAIL_CODE" },
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=11", "SUB_PRODUCT_CODE=1101", "PLAN_CODE=" + plan, "IH_BENEFIT_CODE=1", "GENDER=M", "RELATION=S", "DETAIL_CODE=",
                        "AGE_FROM=5", "AGE_TO=60", "BEN_CONTRIBUTION=1500");
                    Assert.Equal("0", Value("GHAS_PROD_BEN_CONTR_T", "AGE_FROM", "DETAIL_CODE", first, "PLAN_CODE", plan));
                    Assert.Equal("41", Value("GHAS_PROD_BEN_CONTR_T", "AGE_FROM", "DETAIL_CODE", second, "PLAN_CODE", plan));
                }
                finally { Remove("GHAS_PROD_BEN_CONTR_T", "ORG_ID", 1, "PLAN_CODE", plan); }
            });

            yield return new Case("DBServiceChildProductMapping", http =>
            {
                int sub = FreeKey("IL_PRODUCT_CATEGORIES_MAP_T", "SUB_PRODUCT_CODE");
                int id = 0;
                try
                {
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProductMapping", "IL_PRODUCT_CATEGORIES_MAP_T", new { snofield = "PRODUCT_ID" },
                        "ORG_ID=1", "PRODUCT_ID=", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=" + sub, "CATEGORY_CODE=1");
                    Assert.Equal(1, Count("IL_PRODUCT_CATEGORIES_MAP_T", "PRODUCT_ID", id, "SUB_PRODUCT_CODE", sub, "CATEGORY_CODE", 1));
                    // The expected message ends with a space, which must be kept for the
                    // comparison to pass.
                    Assert.Equal("Duplicate Category Not Allowed ", Save(http, "DBServiceChildProductMapping", "IL_PRODUCT_CATEGORIES_MAP_T", new { snofield = "PRODUCT_ID" },
                        "ORG_ID=1", "PRODUCT_ID=", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=" + sub, "CATEGORY_CODE=1"));
                    // Moving the row to category 2 is accepted because no other row of this sub
                    // product holds category 2.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProductMapping", "IL_PRODUCT_CATEGORIES_MAP_T", "where PRODUCT_ID=" + id, null,
                        "ORG_ID=1", "PRODUCT_ID=" + id, "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=" + sub, "CATEGORY_CODE=2"));
                    Assert.Equal("2", Value("IL_PRODUCT_CATEGORIES_MAP_T", "CATEGORY_CODE", "PRODUCT_ID", id));
                    // the row saved again with its own category is no duplicate of itself
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProductMapping", "IL_PRODUCT_CATEGORIES_MAP_T", "where PRODUCT_ID=" + id, null,
                        "ORG_ID=1", "PRODUCT_ID=" + id, "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=" + sub, "CATEGORY_CODE=2"));
                }
                finally { Remove("IL_PRODUCT_CATEGORIES_MAP_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", sub); }
            });

            yield return new Case("DBServiceChildProductSetupExpenseMargin", http =>
            {
                // The free sub-product code gives this case its own chain of volume bands.
                int sub = FreeKey("GLAS_SUB_PROD_EXP_MARGIN_HD_T", "SUB_PRODUCT_CODE");
                try
                {
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProductSetupExpenseMargin", "GLAS_SUB_PROD_EXP_MARGIN_HD_T", new { snofield = "HD_CODE" },
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=11", "SUB_PRODUCT_CODE=" + sub, "HD_CODE=", "VOLUME_SIZE_TO=100", "REMARKS=first");
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProductSetupExpenseMargin", "GLAS_SUB_PROD_EXP_MARGIN_HD_T", new { snofield = "HD_CODE" },
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=11", "SUB_PRODUCT_CODE=" + sub, "HD_CODE=", "VOLUME_SIZE_TO=200", "REMARKS=second");
                    Assert.Equal("0", Value("GLAS_SUB_PROD_EXP_MARGIN_HD_T", "VOLUME_SIZE_FROM", "HD_CODE", first, "SUB_PRODUCT_CODE", sub));
                    // The second band's VOLUME_SIZE_FROM is expected to be the first band's
                    // VOLUME_SIZE_TO plus one (100 + 1 = 101) only when its HD_CODE directly
                    // follows the first's. Otherwise the expectation is 0. The case accepts either
                    // numbering.
                    Assert.Equal(second == first + 1 ? "101" : "0", Value("GLAS_SUB_PROD_EXP_MARGIN_HD_T", "VOLUME_SIZE_FROM", "HD_CODE", second, "SUB_PRODUCT_CODE", sub));
                    // The below-previous-volume check is asserted only in the adjacent case,
                    // matching the condition above. A third band ending at 50, under the earlier
                    // 200, is then refused.
                    if (second == first + 1)
                        Assert.Equal("Volume to Size should greater than previous Volumes", Save(http, "DBServiceChildProductSetupExpenseMargin", "GLAS_SUB_PROD_EXP_MARGIN_HD_T",
                            new { snofield = "HD_CODE" }, "ORG_ID=1", "MAIN_PRODUCT_CODE=11", "SUB_PRODUCT_CODE=" + sub, "HD_CODE=", "VOLUME_SIZE_TO=50", "REMARKS=third"));
                }
                finally { Remove("GLAS_SUB_PROD_EXP_MARGIN_HD_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 11, "SUB_PRODUCT_CODE", sub); }
            });

            yield return new Case("DBServiceChildProductWiseRate", http =>
            {
                int sub = FreeKey("ILAS_SUB_PROD_RATES_SETUP_T", "SUB_PRODUCT_CODE");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildProductWiseRate", "ILAS_SUB_PROD_RATES_SETUP_T", null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=" + sub, "BENEFIT_CODE=1", "RATE_TYPE_ID=3", "POLICY_TERM=1", "RATE=2.5"));
                    Assert.Equal("2.5", Value("ILAS_SUB_PROD_RATES_SETUP_T", "RATE", "SUB_PRODUCT_CODE", sub, "RATE_TYPE_ID", 3));
                    // An empty RATE_TYPE_ID is refused before anything is written, so the sub
                    // product keeps exactly one rate row.
                    Assert.Equal("Please Select Rate Type", Save(http, "DBServiceChildProductWiseRate", "ILAS_SUB_PROD_RATES_SETUP_T", null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=13", "SUB_PRODUCT_CODE=" + sub, "BENEFIT_CODE=1", "RATE_TYPE_ID=", "POLICY_TERM=2", "RATE=1"));
                    Assert.Equal(1, Count("ILAS_SUB_PROD_RATES_SETUP_T", "SUB_PRODUCT_CODE", sub));
                }
                finally { Remove("ILAS_SUB_PROD_RATES_SETUP_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 13, "SUB_PRODUCT_CODE", sub); }
            });

            yield return new Case("DBServiceChildProjectStage", http =>
            {
                int project = FreeKey("ZP_PROJECT_STAGE_T", "PROJECT_ID");
                try
                {
                    int stage = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProjectStage", "ZP_PROJECT_STAGE_T", new { snofield = "TASK_STAGE_ID", datefields = "START_DATE" },
                        "ORG_ID=1", "PROJECT_ID=" + project, "TASK_STAGE_ID=", "START_DATE=01/02/2026", "CLOSE_FLAG=N");
                    Assert.Equal(1, Count("ZP_PROJECT_STAGE_T", "PROJECT_ID", project, "TASK_STAGE_ID", stage));
                    // Delete takes the where clause and the row's key columns, and returns the
                    // service's message. The count below confirms the stage row is gone.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildProjectStage", "ZP_PROJECT_STAGE_T",
                        "where ORG_ID=1 and PROJECT_ID=" + project + " and TASK_STAGE_ID=" + stage, "ORG_ID=1", "PROJECT_ID=" + project, "TASK_STAGE_ID=" + stage));
                    Assert.Equal(0, Count("ZP_PROJECT_STAGE_T", "PROJECT_ID", project));
                }
                finally { Remove("ZP_PROJECT_STAGE_T", "ORG_ID", 1, "PROJECT_ID", project); }
            });

            yield return new Case("DBServiceChildProjectTeam", http =>
            {
                int project = FreeKey("ZP_PROJECT_TEAM_T", "PROJECT_ID");
                // Reads the admin user's id so the team row names that user. The "remove yourself"
                // refusal below holds only when the HttpClient's session is the same user.
                string admin = Db.Scalar("select USERID from SM_USERS_T where USERNAME = 'admin'");
                try
                {
                    int team = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProjectTeam", "ZP_PROJECT_TEAM_T", new { snofield = "TEAM_ID" },
                        "ORG_ID=1", "PROJECT_ID=" + project, "TEAM_ID=", "USER_ID=" + admin);
                    Assert.Equal(1, Count("ZP_PROJECT_TEAM_T", "PROJECT_ID", project, "TEAM_ID", team));
                    // Adding the same user to the same project again is refused.
                    Assert.Equal("User aleardy exist in the team", Save(http, "DBServiceChildProjectTeam", "ZP_PROJECT_TEAM_T", new { snofield = "TEAM_ID" },
                        "ORG_ID=1", "PROJECT_ID=" + project, "TEAM_ID=", "USER_ID=" + admin));
                    // Deleting the team row of the user the session belongs to is refused, and the
                    // count below confirms the row stays.
                    Assert.Equal("You can't remove yourself from team", Delete(http, "DBServiceChildProjectTeam", "ZP_PROJECT_TEAM_T",
                        "where ORG_ID=1 and PROJECT_ID=" + project + " and TEAM_ID=" + team, "ORG_ID=1", "PROJECT_ID=" + project, "TEAM_ID=" + team, "USER_ID=" + admin));
                    Assert.Equal(1, Count("ZP_PROJECT_TEAM_T", "PROJECT_ID", project));
                }
                finally { Remove("ZP_PROJECT_TEAM_T", "ORG_ID", 1, "PROJECT_ID", project); }
            });

            yield return new Case("DBServiceChildQuestionSetup", http =>
            {
                int course = FreeKey("LMS_QUIZZ_QUESTION_T", "COURSE_ID");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildQuestionSetup", "LMS_QUIZZ_QUESTION_T", null,
                        "ORG_ID=1", "COURSE_ID=" + course, "QUIZZ_ID=1", "QUESTION_ID=1", "QUEST_DESCRIPTION=Two and two?", "QUEST_TYPE=S", "ACTIVE=Y", "SCORE=1", "DISPLAY_ORDER=1"));
                    // Each answer string holds id, text and correct flag separated by '|'. For
                    // example, "1|Four|Y" gives ANSWER_ID=1, ANSWER_DESCRIPTION=Four and
                    // ISCORRECT=Y. SavePlain writes the rows without the service and with
                    // IncludeAuditCols false.
                    foreach (var answer in new[] { "1|Four|Y", "2|Five|N" })
                        Assert.Equal("Record Saved Successfully", SavePlain(http, "LMS_QUESTION_ANSWER_T", new { IncludeAuditCols = false },
                            "ORG_ID=1", "COURSE_ID=" + course, "QUIZZ_ID=1", "QUESTION_ID=1", "ANSWER_ID=" + answer.Split('|')[0], "ANSWER_DESCRIPTION=" + answer.Split('|')[1],
                            "ISCORRECT=" + answer.Split('|')[2]));
                    Assert.Equal(2, Count("LMS_QUESTION_ANSWER_T", "ORG_ID", 1, "COURSE_ID", course, "QUIZZ_ID", 1, "QUESTION_ID", 1));
                    // Deleting the question through its service also removes both answers, as the
                    // zero count on the answer table shows.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildQuestionSetup", "LMS_QUIZZ_QUESTION_T",
                        "where ORG_ID=1 and COURSE_ID=" + course + " and QUIZZ_ID=1 and QUESTION_ID=1", "ORG_ID=1", "COURSE_ID=" + course, "QUIZZ_ID=1", "QUESTION_ID=1"));
                    Assert.Equal(0, Count("LMS_QUIZZ_QUESTION_T", "ORG_ID", 1, "COURSE_ID", course));
                    Assert.Equal(0, Count("LMS_QUESTION_ANSWER_T", "ORG_ID", 1, "COURSE_ID", course));
                }
                finally { Remove("LMS_QUESTION_ANSWER_T", "ORG_ID", 1, "COURSE_ID", course); Remove("LMS_QUIZZ_QUESTION_T", "ORG_ID", 1, "COURSE_ID", course); }
            });

            yield return new Case("DBServiceChildRatingDetailsScale", http =>
            {
                int rating = FreeKey("HR_RATING_SCALE_DETAILS_T", "RATING_ID");
                try
                {
                    int id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildRatingDetailsScale", "HR_RATING_SCALE_DETAILS_T", new { snofield = "DETAILS_ID" },
                        "ORG_ID=1", "RATING_ID=" + rating, "DETAILS_ID=", "NAME=Good", "DESCRIPTION=Meets", "SCALE_LEVEL=3", "DISPLAY_ORDER=1");
                    Assert.Equal("3", Value("HR_RATING_SCALE_DETAILS_T", "SCALE_LEVEL", "DETAILS_ID", id, "RATING_ID", rating));
                    // A scale level of 6 falls outside the allowed range of 1 to 5 and is refused.
                    Assert.Equal("Scale Must be between 1 to 5.", Save(http, "DBServiceChildRatingDetailsScale", "HR_RATING_SCALE_DETAILS_T", new { snofield = "DETAILS_ID" },
                        "ORG_ID=1", "RATING_ID=" + rating, "DETAILS_ID=", "NAME=Best", "DESCRIPTION=Beyond", "SCALE_LEVEL=6", "DISPLAY_ORDER=2"));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildRatingDetailsScale", "HR_RATING_SCALE_DETAILS_T", "where DETAILS_ID=" + id + " and RATING_ID=" + rating, null,
                        "ORG_ID=1", "RATING_ID=" + rating, "DETAILS_ID=" + id, "NAME=Very good", "DESCRIPTION=Exceeds", "SCALE_LEVEL=4", "DISPLAY_ORDER=1"));
                    Assert.Equal("4", Value("HR_RATING_SCALE_DETAILS_T", "SCALE_LEVEL", "DETAILS_ID", id, "RATING_ID", rating));
                    Assert.Equal(1, Count("HR_RATING_SCALE_DETAILS_T", "RATING_ID", rating));
                }
                finally { Remove("HR_RATING_SCALE_DETAILS_T", "ORG_ID", 1, "RATING_ID", rating); }
            });

            yield return new Case("DBServiceChildRatingScale", http =>
            {
                int rating = 0;
                try
                {
                    // The rating scale is created first so that its number can become the
                    // RATING_ID of the detail saved next.
                    rating = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildRatingScale", "HR_RATING_SCALE_T", new { snofield = "RATING_ID" },
                        "ORG_ID=1", "RATING_ID=", "RATING_NAME=" + Unique("Scale"), "RATING_STATUS=A");
                    int detail = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildRatingDetailsScale", "HR_RATING_SCALE_DETAILS_T", new { snofield = "DETAILS_ID" },
                        "ORG_ID=1", "RATING_ID=" + rating, "DETAILS_ID=", "NAME=Good", "DESCRIPTION=Meets", "SCALE_LEVEL=3", "DISPLAY_ORDER=1");
                    // The scale cannot be deleted while a detail row refers to it. Once the detail
                    // is deleted, the same delete succeeds.
                    Assert.Equal("You cannot delete this Record.", Delete(http, "DBServiceChildRatingScale", "HR_RATING_SCALE_T", "where ORG_ID=1 and RATING_ID=" + rating,
                        "ORG_ID=1", "RATING_ID=" + rating));
                    Assert.Equal(1, Count("HR_RATING_SCALE_T", "ORG_ID", 1, "RATING_ID", rating));
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildRatingDetailsScale", "HR_RATING_SCALE_DETAILS_T",
                        "where ORG_ID=1 and RATING_ID=" + rating + " and DETAILS_ID=" + detail, "ORG_ID=1", "RATING_ID=" + rating, "DETAILS_ID=" + detail));
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildRatingScale", "HR_RATING_SCALE_T", "where ORG_ID=1 and RATING_ID=" + rating,
                        "ORG_ID=1", "RATING_ID=" + rating));
                    Assert.Equal(0, Count("HR_RATING_SCALE_T", "ORG_ID", 1, "RATING_ID", rating));
                }
                finally { Remove("HR_RATING_SCALE_DETAILS_T", "ORG_ID", 1, "RATING_ID", rating); Remove("HR_RATING_SCALE_T", "ORG_ID", 1, "RATING_ID", rating); }
            });

            yield return new Case("DBServiceChildReTakaful", http =>
            {
                string claim = Unique("CLM");
                try
                {
                    string[] row = { "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=13", "CLAIM_NO=" + claim, "CLAIM_YEAR=2026", "TREATY_CODE=T1", "BENEFIT_CODE=1",
                        "SUB_PRODUCT_CODE=1301", "RETAKAFUL_CODE=1", "RI_SHARE=40", "RI_CLAIM_AMOUNT=40000" };
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildReTakaful", "CLAIM_RETAKAFUL_T", null, row));
                    Assert.Equal("40000", Value("CLAIM_RETAKAFUL_T", "RI_CLAIM_AMOUNT", "CLAIM_NO", claim, "TREATY_CODE", "T1"));
                    // The identical row array is saved a second time and refused as a duplicate,
                    // leaving one row for the claim.
                    Assert.Equal("Record already exist", Save(http, "DBServiceChildReTakaful", "CLAIM_RETAKAFUL_T", null, row));
                    Assert.Equal(1, Count("CLAIM_RETAKAFUL_T", "CLAIM_NO", claim));
                }
                finally { Remove("CLAIM_RETAKAFUL_T", "ORG_ID", 1, "CLAIM_NO", claim); }
            });

            yield return new Case("DBServiceChildProposalEntryAttachment", http =>
            {
                // A random number in the range the comment on DocNoAboveProposals describes, used
                // with IlKey's fixed plan and year values.
                string doc = DocNoAboveProposals();
                try
                {
                    int code = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProposalEntryAttachment", "IL_DOC_ATTACH_T", new { snofield = "ATTACHMENT_CODE" },
                        Join(IlKey(doc), "ATTACHMENT_CODE=", "ATTACHMENT_TYPE=1", "ATTACHMENT_DESC=CNIC copy", "FILE_PATH=Uploads/cnic.pdf"));
                    Assert.Equal("Uploads/cnic.pdf", Value("IL_DOC_ATTACH_T", "FILE_PATH", "DOCUMENT_NO", doc, "ATTACHMENT_CODE", code));
                    // An empty FILE_PATH is refused. The expected message keeps its trailing
                    // space.
                    Assert.Equal("Please Attach a File ", Save(http, "DBServiceChildProposalEntryAttachment", "IL_DOC_ATTACH_T", new { snofield = "ATTACHMENT_CODE" },
                        Join(IlKey(doc), "ATTACHMENT_CODE=", "ATTACHMENT_TYPE=1", "ATTACHMENT_DESC=No file", "FILE_PATH=")));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProposalEntryAttachment", "IL_DOC_ATTACH_T",
                        "where DOCUMENT_NO=" + doc + " and ATTACHMENT_CODE=" + code, null,
                        Join(IlKey(doc), "ATTACHMENT_CODE=" + code, "ATTACHMENT_TYPE=1", "ATTACHMENT_DESC=CNIC copy", "FILE_PATH=Uploads/cnic2.pdf")));
                    Assert.Equal("Uploads/cnic2.pdf", Value("IL_DOC_ATTACH_T", "FILE_PATH", "DOCUMENT_NO", doc, "ATTACHMENT_CODE", code));
                    Assert.Equal(1, Count("IL_DOC_ATTACH_T", "DOCUMENT_NO", doc));
                }
                finally { Remove("IL_DOC_ATTACH_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "DOCUMENT_NO", doc); }
            });

            yield return new Case("DBServiceChildProposalInsuranceHistory", http =>
            {
                string doc = DocNoAboveProposals();
                try
                {
                    // The header row for client 77 is saved first so the detail row below belongs
                    // to it.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildProposalInsuranceHistory", "INSURANCE_HISTORY_T", null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "QUESTION_1_STATUS=Y")));
                    Assert.Equal("Record Saved Successfully", SavePlain(http, "INSURANCE_HISTORY_DETAIL_T", new { IncludeAuditCols = false },
                        Join(IlKey(doc), "CLIENT_CODE=77", "COMPANY=Other Takaful", "POLICY_OR_PROPOSAL_NO=X-1", "SUM_ASSURED=100000")));
                    // While a detail row exists, the header's question status cannot be changed.
                    // The value read below is still Y.
                    Assert.Equal("Record found in Insurance Takaful History Detail Tab. Please Delete it first.", Update(http, "DBServiceChildProposalInsuranceHistory",
                        "INSURANCE_HISTORY_T", "where DOCUMENT_NO=" + doc + " and CLIENT_CODE=77", null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "QUESTION_1_STATUS=N")));
                    Assert.Equal("Y", Value("INSURANCE_HISTORY_T", "QUESTION_1_STATUS", "DOCUMENT_NO", doc, "CLIENT_CODE", 77));
                }
                finally { Remove("INSURANCE_HISTORY_DETAIL_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "DOCUMENT_NO", doc); Remove("INSURANCE_HISTORY_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "DOCUMENT_NO", doc); }
            });

            yield return new Case("DBServiceChildProposalPersonDetailFamilyHistory", http =>
            {
                string doc = DocNoAboveProposals();
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildProposalPersonDetailFamilyHistory", "IL_DOC_CLIENT_FAM_HIST_T", null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "PERSON_ID=1", "PERSON_NAME=Self", "RELATION_CODE=15", "AGE=36", "DIED_TAG=N", "STATE_OF_HEALTH=Good")));
                    // Relation 15 is already on the document through PERSON_ID 1, so a second
                    // person with that relation is refused.
                    Assert.Equal("Relation already exists.", Save(http, "DBServiceChildProposalPersonDetailFamilyHistory", "IL_DOC_CLIENT_FAM_HIST_T", null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "PERSON_ID=2", "PERSON_NAME=Self again", "RELATION_CODE=15", "AGE=36", "DIED_TAG=N", "STATE_OF_HEALTH=Good")));
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildProposalPersonDetailFamilyHistory", "IL_DOC_CLIENT_FAM_HIST_T", null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "PERSON_ID=3", "PERSON_NAME=Father", "RELATION_CODE=1", "DIED_TAG=Y", "AGE_AT_DEATH=70", "CAUSE_OF_DEATH=Old age")));
                    // A person marked as died needs both age and cause of death. The empty cause
                    // makes this update fail, so the later update still finds the earlier values.
                    Assert.Equal("Age and Cause of Death must not be Empty.", Update(http, "DBServiceChildProposalPersonDetailFamilyHistory", "IL_DOC_CLIENT_FAM_HIST_T",
                        "where DOCUMENT_NO=" + doc + " and PERSON_ID=3", null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "PERSON_ID=3", "PERSON_NAME=Father", "RELATION_CODE=1", "DIED_TAG=Y", "AGE_AT_DEATH=70", "CAUSE_OF_DEATH=")));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProposalPersonDetailFamilyHistory", "IL_DOC_CLIENT_FAM_HIST_T",
                        "where DOCUMENT_NO=" + doc + " and PERSON_ID=3", null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "PERSON_ID=3", "PERSON_NAME=Father", "RELATION_CODE=1", "DIED_TAG=Y", "AGE_AT_DEATH=72", "CAUSE_OF_DEATH=Heart")));
                    // Value accepts an SQL expression in place of a column. Here two columns are
                    // joined with '|' so one assert checks both.
                    Assert.Equal("72|Heart", Value("IL_DOC_CLIENT_FAM_HIST_T", "AGE_AT_DEATH || '|' || CAUSE_OF_DEATH", "DOCUMENT_NO", doc, "PERSON_ID", 3));
                    // the self row itself is updated: it is no second self entry
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProposalPersonDetailFamilyHistory", "IL_DOC_CLIENT_FAM_HIST_T",
                        "where DOCUMENT_NO=" + doc + " and PERSON_ID=1", null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "PERSON_ID=1", "PERSON_NAME=Self", "RELATION_CODE=15", "AGE=37", "DIED_TAG=N", "STATE_OF_HEALTH=Good")));
                    Assert.Equal("37", Value("IL_DOC_CLIENT_FAM_HIST_T", "AGE", "DOCUMENT_NO", doc, "PERSON_ID", 1));
                    // Two people remain: self and father. The refused second self was never
                    // stored.
                    Assert.Equal(2, Count("IL_DOC_CLIENT_FAM_HIST_T", "DOCUMENT_NO", doc));
                }
                finally { Remove("IL_DOC_CLIENT_FAM_HIST_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "DOCUMENT_NO", doc); }
            });

            yield return new Case("DBServiceChildProposalPersonDetailFamilyHistoryDisease", http =>
            {
                string doc = DocNoAboveProposals();
                try
                {
                    int serial = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProposalPersonDetailFamilyHistoryDisease", "IL_DOC_CLNT_FAM_MED_HIST_T", new { snofield = "MED_SERIAL_NO" },
                        Join(IlKey(doc), "CLIENT_CODE=77", "PERSON_ID=3", "MED_SERIAL_NO=", "DISEASE_CODE=5", "NOTES=since 2010"));
                    // The same disease for the same person is refused. Uniqueness does not depend
                    // on the notes.
                    Assert.Equal("Disease already exists..", Save(http, "DBServiceChildProposalPersonDetailFamilyHistoryDisease", "IL_DOC_CLNT_FAM_MED_HIST_T", new { snofield = "MED_SERIAL_NO" },
                        Join(IlKey(doc), "CLIENT_CODE=77", "PERSON_ID=3", "MED_SERIAL_NO=", "DISEASE_CODE=5", "NOTES=again")));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProposalPersonDetailFamilyHistoryDisease", "IL_DOC_CLNT_FAM_MED_HIST_T",
                        "where DOCUMENT_NO=" + doc + " and MED_SERIAL_NO=" + serial, null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "PERSON_ID=3", "MED_SERIAL_NO=" + serial, "DISEASE_CODE=6", "NOTES=since 2012")));
                    Assert.Equal("6", Value("IL_DOC_CLNT_FAM_MED_HIST_T", "DISEASE_CODE", "DOCUMENT_NO", doc, "MED_SERIAL_NO", serial));
                    // updated again with its disease unchanged: it is no duplicate of itself
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProposalPersonDetailFamilyHistoryDisease", "IL_DOC_CLNT_FAM_MED_HIST_T",
                        "where DOCUMENT_NO=" + doc + " and MED_SERIAL_NO=" + serial, null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "PERSON_ID=3", "MED_SERIAL_NO=" + serial, "DISEASE_CODE=6", "NOTES=since 2013")));
                    Assert.Equal(1, Count("IL_DOC_CLNT_FAM_MED_HIST_T", "DOCUMENT_NO", doc));
                }
                finally { Remove("IL_DOC_CLNT_FAM_MED_HIST_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "DOCUMENT_NO", doc); }
            });

            yield return new Case("DBServiceChildProposalClientSocialAcc", http =>
            {
                string doc = DocNoAboveProposals();
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildProposalClientSocialAcc", "IL_DOC_CLIENT_SOCIAL_ACC_T", null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "ACCOUNT_ID=1", "ACCOUNT_TYPE=1", "ACCOUNT_URL=https://x.example/old")));
                    // A save on endorsement 0 writes no change log.
                    Assert.Equal(0, Count("IL_NON_FINANCIAL_CHANGES_LOGS", "TARGET_DOCUMENT_NO", doc));
                    // the same account on the document's first endorsement with another address: the change is logged
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildProposalClientSocialAcc", "IL_DOC_CLIENT_SOCIAL_ACC_T", null,
                        Join(IlKey(doc, "1"), "CLIENT_CODE=77", "ACCOUNT_ID=1", "ACCOUNT_TYPE=1", "ACCOUNT_URL=https://x.example/new")));
                    // The log row records the new address as NEW_VALUE and the endorsement-0
                    // address as OLD_VALUE, along with a fixed description and sub activity.
                    Assert.Equal("column ACCOUNT_URL changed|https://x.example/new|https://x.example/old|Change in Social Account", Value("IL_NON_FINANCIAL_CHANGES_LOGS",
                        "CHANGE_DESCRIPTION || '|' || NEW_VALUE || '|' || OLD_VALUE || '|' || SUB_ACTIVITY", "TARGET_DOCUMENT_NO", doc, "TARGET_TABLE", "IL_DOC_CLIENT_SOCIAL_ACC_T"));
                    // This update changes only the account type on endorsement 0. The log count
                    // stays at 1, so this update adds no entry.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProposalClientSocialAcc", "IL_DOC_CLIENT_SOCIAL_ACC_T",
                        "where DOCUMENT_NO=" + doc + " and ENDORSEMENT_NO=0 and ACCOUNT_ID=1", null,
                        Join(IlKey(doc), "CLIENT_CODE=77", "ACCOUNT_ID=1", "ACCOUNT_TYPE=2", "ACCOUNT_URL=https://x.example/old")));
                    Assert.Equal("2", Value("IL_DOC_CLIENT_SOCIAL_ACC_T", "ACCOUNT_TYPE", "DOCUMENT_NO", doc, "ENDORSEMENT_NO", "0"));
                    Assert.Equal(1, Count("IL_NON_FINANCIAL_CHANGES_LOGS", "TARGET_DOCUMENT_NO", doc));
                }
                finally
                {
                    // The log rows are removed first, filtered to this document and table.
                    Remove("IL_NON_FINANCIAL_CHANGES_LOGS", "ORG_ID", 1, "TARGET_DOCUMENT_NO", doc, "TARGET_TABLE", "IL_DOC_CLIENT_SOCIAL_ACC_T");
                    Remove("IL_DOC_CLIENT_SOCIAL_ACC_T", "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "DOCUMENT_NO", doc);
                }
            });

            yield return new Case("DBServiceChildProposalNeedAnalysis", http =>
            {
                string doc = DocNoAboveProposals();
                // A Dictionary is used in place of an anonymous object because custom_field2 is
                // replaced between calls, and anonymous-type properties are read-only.
                // custom_field2 holds seven "id-value" priorities, custom_field3 the financial
                // entries, and custom_field4 eight "serial-flag-value" needs. custom_field1
                // becomes SAVING_NEED.
                var na = new Dictionary<string, object> { { "snofield", "NA_CODE" }, { "custom_field1", "Education" },
                    { "custom_field2", "1-1,2-2,3-3,4-4,5-5,6-6,7-7" }, { "custom_field3", "L-1-50000,C-1-60000" },
                    { "custom_field4", "1-Y-100,2-Y-200,3-N-0,4-N-0,5-N-0,6-N-0,7-N-0,8-Y-800" } };
                try
                {
                    int code = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProposalNeedAnalysis", "IL_NEED_ANALYSIS_HD_T", na,
                        Join(IlKey(doc), "NA_CODE=", "LIFE_STAGE_RECOM=Family", "CONSULTANT_NAME=Agent One"));
                    Assert.Equal("Education", Value("IL_NEED_ANALYSIS_HD_T", "SAVING_NEED", "DOCUMENT_NO", doc, "NA_CODE", code.ToString()));
                    // One priority row per comma-separated entry in custom_field2, so seven rows.
                    Assert.Equal(7, Count("IL_NA_FINANCIAL_PRIORITY_T", "DOCUMENT_NO", doc, "NA_CODE", code.ToString()));
                    // The eighth entry in custom_field4, "8-Y-800", becomes the need row with
                    // SERIAL_CODE 8 and value 800.
                    Assert.Equal("800", Value("IL_NA_INSURANCE_NEED_T", "INSURANCE_VALUE", "DOCUMENT_NO", doc, "NA_CODE", code.ToString(), "SERIAL_CODE", 8));
                    // The third part of the expression counts all financial rows of the document
                    // through a correlated subquery.
                    Assert.Equal("50000| |2", Value("IL_NA_FINANCIAL_T", "LAST_YEAR_VALUE || '|' || CURRENT_YEAR_VALUE || '|' || (select count(*) from IL_NA_FINANCIAL_T f where f.DOCUMENT_NO = IL_NA_FINANCIAL_T.DOCUMENT_NO)",
                        "DOCUMENT_NO", doc, "NA_CODE", code.ToString(), "SR_CODE", 1));
                    // Priorities 1 and 2 now both have value 1, which the service refuses on the
                    // update.
                    na["custom_field2"] = "1-1,2-1,3-3,4-4,5-5,6-6,7-7";
                    Assert.Equal("Financial Priority value can not be same for more than one.", Update(http, "DBServiceChildProposalNeedAnalysis", "IL_NEED_ANALYSIS_HD_T",
                        "where DOCUMENT_NO=" + doc + " and NA_CODE=" + code, na,
                        Join(IlKey(doc), "NA_CODE=" + code, "LIFE_STAGE_RECOM=Family", "CONSULTANT_NAME=Agent One")));
                    // An empty CONSULTANT_NAME is refused on save. The header count below confirms
                    // no second header was added.
                    Assert.Equal("Please fill Agent KYC section", Save(http, "DBServiceChildProposalNeedAnalysis", "IL_NEED_ANALYSIS_HD_T", na,
                        Join(IlKey(doc), "NA_CODE=", "LIFE_STAGE_RECOM=Family", "CONSULTANT_NAME=")));
                    Assert.Equal("1", Value("IL_NA_FINANCIAL_PRIORITY_T", "VALUE", "DOCUMENT_NO", doc, "PRIORITY_ID", 1));
                    Assert.Equal(1, Count("IL_NEED_ANALYSIS_HD_T", "DOCUMENT_NO", doc));
                }
                finally
                {
                    // The three child tables are removed before the header.
                    foreach (string t in new[] { "IL_NA_FINANCIAL_PRIORITY_T", "IL_NA_INSURANCE_NEED_T", "IL_NA_FINANCIAL_T", "IL_NEED_ANALYSIS_HD_T" })
                        Remove(t, "ORG_ID", 1, "SUB_PRODUCT_CODE", 1301, "DOCUMENT_NO", doc);
                }
            });

            yield return new Case("DBServiceChildProvisionalReceiptGLHeader", http =>
            {
                int id = 0;
                try
                {
                    // A multi-bank header is created so that a bank line can be attached to it.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProvisionalReceiptGLHeader", "KNOCKOFF_PAYMENTS_HEADER_T", new { snofield = "KNOCKOFF_ID", datefields = "KNOCKOFF_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "KNOCKOFF_ID=", "KNOCKOFF_DATE=14/12/2026", "MULTI_BANK=Y", "INSTRUMENT_TYPE=C", "INSTRUMENT_AMOUNT=5000", "VOUCHER_TYPE=BR");
                    // The bank line is written directly through SavePlain under the header's
                    // KNOCKOFF_ID.
                    Assert.Equal("Record Saved Successfully", SavePlain(http, "KNOCKOFF_BANK_DETAILS", null,
                        "ORG_ID=1", "BRANCH_ID=1", "KNOCKOFF_ID=" + id, "KO_SR_NO=1", "BANK_ACCOUNT_CODE=1", "INSTRUMENT_AMOUNT=5000"));
                    Assert.Equal(1, Count("KNOCKOFF_BANK_DETAILS", "ORG_ID", 1, "BRANCH_ID", 1, "KNOCKOFF_ID", id));
                    // turned into a single-bank receipt: its bank lines go
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProvisionalReceiptGLHeader", "KNOCKOFF_PAYMENTS_HEADER_T",
                        "where ORG_ID=1 and BRANCH_ID=1 and KNOCKOFF_ID=" + id, new { datefields = "KNOCKOFF_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "KNOCKOFF_ID=" + id, "KNOCKOFF_DATE=14/12/2026", "MULTI_BANK=N", "INSTRUMENT_TYPE=C", "INSTRUMENT_AMOUNT=5000", "VOUCHER_TYPE=BR"));
                    Assert.Equal("N", Value("KNOCKOFF_PAYMENTS_HEADER_T", "MULTI_BANK", "ORG_ID", 1, "BRANCH_ID", 1, "KNOCKOFF_ID", id));
                    // Switching the header to single-bank deleted its bank line.
                    Assert.Equal(0, Count("KNOCKOFF_BANK_DETAILS", "ORG_ID", 1, "BRANCH_ID", 1, "KNOCKOFF_ID", id));
                }
                finally { Remove("KNOCKOFF_BANK_DETAILS", "ORG_ID", 1, "BRANCH_ID", 1, "KNOCKOFF_ID", id); Remove("KNOCKOFF_PAYMENTS_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 1, "KNOCKOFF_ID", id); }
            });

            yield return new Case("DBServiceChildProvisionalReceiptHeader", http =>
            {
                int receipt = 0;
                try
                {
                    // No snofield is passed. RECEIPT_NO, PR_YEAR, PR_MONTH and PR_REF_NO are sent
                    // empty and filled by the service, and SaveNumbered still returns the receipt
                    // number.
                    receipt = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProvisionalReceiptHeader", "PROVISIONAL_RECEIPT_HEADER_T", new { datefields = "KNOCKOFF_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "RECEIPT_NO=", "PR_YEAR=", "PR_MONTH=", "PR_REF_NO=", "KNOCKOFF_DATE=14/12/2026", "INSTRUMENT_TYPE=C", "INSTRUMENT_AMOUNT=7000");
                    // A receipt of 0 would mean no number was returned.
                    Assert.NotEqual(0, receipt);
                    // PR_YEAR and PR_MONTH are taken from the knockoff date, so its December date
                    // gives month 12.
                    Assert.Equal("2026|12|7000", Value("PROVISIONAL_RECEIPT_HEADER_T", "PR_YEAR || '|' || PR_MONTH || '|' || INSTRUMENT_AMOUNT", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", receipt));
                    Assert.NotEmpty(Value("PROVISIONAL_RECEIPT_HEADER_T", "PR_REF_NO", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", receipt));
                }
                finally { Remove("PROVISIONAL_RECEIPT_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12"); }
            });

            yield return new Case("DBServiceChildProvisionalReceiptILHeader", http =>
            {
                int receipt = 0;
                try
                {
                    // The same check as the previous case, on the individual-life table, with
                    // APPLICATION_ID 13 as an extra key column.
                    receipt = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProvisionalReceiptILHeader", "IL_PR_HEADER_T", new { datefields = "KNOCKOFF_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=13", "RECEIPT_NO=", "PR_YEAR=", "PR_MONTH=", "PR_REF_NO=", "KNOCKOFF_DATE=14/12/2026", "INSTRUMENT_TYPE=C", "INSTRUMENT_AMOUNT=7000");
                    Assert.NotEqual(0, receipt);
                    Assert.Equal("2026|12|7000", Value("IL_PR_HEADER_T", "PR_YEAR || '|' || PR_MONTH || '|' || INSTRUMENT_AMOUNT", "ORG_ID", 1, "BRANCH_ID", 1, "APPLICATION_ID", "13", "RECEIPT_NO", receipt));
                    Assert.NotEmpty(Value("IL_PR_HEADER_T", "PR_REF_NO", "ORG_ID", 1, "BRANCH_ID", 1, "APPLICATION_ID", "13", "RECEIPT_NO", receipt));
                }
                finally { Remove("IL_PR_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 1, "APPLICATION_ID", "13", "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12"); }
            });

            yield return new Case("DBServiceChildProposalClientSetup", http =>
            {
                // on a proposal, whose client is the organisation's newest: the payer's client number follows it
                var p = Proposal.Make();
                // Unique gives the payer a name found in no other client, so the
                // GLAS_CLIENT_SETUP_T lookup by its code checks this save's own client.
                string name = Unique("Payer ");
                // Both stay null until known, so the finally block deletes only what was actually
                // created.
                string payer = null, serial = null;
                try
                {
                    // CLIENT_CODE is numbered by the service. The returned number is kept as
                    // serial and checked as a client subledger code, separate from the payer's
                    // client code read below.
                    int max = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProposalClientSetup", "IL_DOC_CLIENT_T", new { snofield = "CLIENT_CODE" },
                        Join(p.Columns, "CLIENT_CODE=", "ENTRY_TYPE=PY", "CLIENT_DESC=" + name, "FIRST_NAME=" + name, "RISKY_BORDERS=N"));
                    serial = max.ToString();
                    // the payer becomes a client of its own, named on the document's payer row, and the row's number a client subledger
                    Assert.Equal(1, Count("IL_DOC_CLIENT_T", "DOCUMENT_NO", p.DocNo, "SUB_PRODUCT_CODE", 1301, "ENTRY_TYPE", "PY"));
                    payer = Value("IL_DOC_CLIENT_T", "CLIENT_CODE", "DOCUMENT_NO", p.DocNo, "SUB_PRODUCT_CODE", 1301, "ENTRY_TYPE", "PY");
                    Assert.Equal(name + "|PY|ID", Value("GLAS_CLIENT_SETUP_T", "CLIENT_DESC || '|' || CLIENT_NATURE || '|' || CLIENT_TYPE", "ORG_ID", 1, "CLIENT_CODE", payer));
                    Assert.Equal(1, Count("GL_SUBLEDGER_ACCOUNTS", "ORG_ID", 1, "SL_TYPE", "CL", "SL_CODE", serial));
                    // The where clause is every key pair of the proposal plus the entry type. For
                    // example, it starts "where ORG_ID=" and ends " and ENTRY_TYPE=PY".
                    string where = "where " + string.Join(" and ", p.Columns) + " and ENTRY_TYPE=PY";
                    string[] row = Join(p.Columns, "CLIENT_CODE=" + payer, "ENTRY_TYPE=PY", "CLIENT_DESC=" + name + " Jr", "FIRST_NAME=" + name, "RISKY_BORDERS=Y");
                    // With RISKY_BORDERS set to Y, an empty address is refused. The same row with
                    // an address is then accepted, and it renames the client.
                    Assert.Equal("Please Enter Address", Update(http, "DBServiceChildProposalClientSetup", "IL_DOC_CLIENT_T", where, null, Join(row, "RISKY_BORDERS_ADDRESS=")));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProposalClientSetup", "IL_DOC_CLIENT_T", where, null,
                        Join(row, "RISKY_BORDERS_ADDRESS=Near the border")));
                    Assert.Equal(name + " Jr", Value("GLAS_CLIENT_SETUP_T", "CLIENT_DESC", "ORG_ID", 1, "CLIENT_CODE", payer));
                    // The payer's own client code also has a client subledger.
                    Assert.Equal(1, Count("GL_SUBLEDGER_ACCOUNTS", "ORG_ID", 1, "SL_TYPE", "CL", "SL_CODE", payer));
                }
                finally
                {
                    // The payer's client and subledger are removed only when the payer code was
                    // read, and the serial's subledger only when the save returned one. Then the
                    // proposal itself is cleaned.
                    if (payer != null) { Remove("GLAS_CLIENT_SETUP_T", "ORG_ID", 1, "CLIENT_CODE", payer); Remove("GL_SUBLEDGER_ACCOUNTS", "ORG_ID", 1, "SL_TYPE", "CL", "SL_CODE", payer); }
                    if (serial != null) Remove("GL_SUBLEDGER_ACCOUNTS", "ORG_ID", 1, "SL_TYPE", "CL", "SL_CODE", serial);
                    p.Clean();
                }
            });

            yield return new Case("DBServiceChildProposalClientBank", http =>
            {
                var p = Proposal.Make();
                try
                {
                    // The bank row is tied to the proposal's own client through p.Client.
                    int serial = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProposalClientBank", "IL_DOC_CLIENT_BANK_T", new { snofield = "SERIAL_NO" },
                        Join(p.Columns, "CLIENT_CODE=" + p.Client, "SERIAL_NO=", "BANK_CODE=1", "ACCOUNT_TITLE=Holder", "ACCOUNT_NO=PK00123"));
                    Assert.Equal("PK00123", Value("IL_DOC_CLIENT_BANK_T", "ACCOUNT_NO", "DOCUMENT_NO", p.DocNo, "SUB_PRODUCT_CODE", 1301, "SERIAL_NO", serial));
                    // The same account number on the same bank is refused, even with another
                    // title.
                    Assert.Equal("Account No. for this Bank already exists. Please enter some other Bank Account No.", Save(http, "DBServiceChildProposalClientBank", "IL_DOC_CLIENT_BANK_T",
                        new { snofield = "SERIAL_NO" }, Join(p.Columns, "CLIENT_CODE=" + p.Client, "SERIAL_NO=", "BANK_CODE=1", "ACCOUNT_TITLE=Other", "ACCOUNT_NO=PK00123")));
                    // The row keeps its own account number on update and is accepted, so the
                    // duplicate check leaves the row itself out.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProposalClientBank", "IL_DOC_CLIENT_BANK_T",
                        "where DOCUMENT_NO=" + p.DocNo + " and SUB_PRODUCT_CODE=1301 and SERIAL_NO=" + serial, null,
                        Join(p.Columns, "CLIENT_CODE=" + p.Client, "SERIAL_NO=" + serial, "BANK_CODE=1", "ACCOUNT_TITLE=Holder Two", "ACCOUNT_NO=PK00123")));
                    Assert.Equal("Holder Two", Value("IL_DOC_CLIENT_BANK_T", "ACCOUNT_TITLE", "DOCUMENT_NO", p.DocNo, "SUB_PRODUCT_CODE", 1301, "SERIAL_NO", serial));
                    Assert.Equal(1, Count("IL_DOC_CLIENT_BANK_T", "DOCUMENT_NO", p.DocNo, "SUB_PRODUCT_CODE", 1301));
                }
                finally { p.Clean(); }
            });

            yield return new Case("DBServiceChildProposalDeduction", http =>
            {
                var p = Proposal.Make();
                try
                {
                    // The proposal has nothing paid, so a deduction of 1000 exceeds the paid
                    // amount of 0 and is refused, and no row is stored.
                    Assert.Equal("Total Deduction Amount Is Greater Than Paid Amount 0", Save(http, "DBServiceChildProposalDeduction", "IL_DOC_DEDUCTION_T", new { snofield = "SERIAL_NO" },
                        Join(p.Columns, "SERIAL_NO=", "DEDUCTION_TYPE=1", "CHARGES_TO=1", "DEDUCTION_AMOUNT=1000")));
                    Assert.Equal(0, Count("IL_DOC_DEDUCTION_T", "DOCUMENT_NO", p.DocNo, "SUB_PRODUCT_CODE", 1301));
                    // A deduction of 0 does not exceed the paid amount and is accepted.
                    int serial = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProposalDeduction", "IL_DOC_DEDUCTION_T", new { snofield = "SERIAL_NO" },
                        Join(p.Columns, "SERIAL_NO=", "DEDUCTION_TYPE=1", "CHARGES_TO=2", "DEDUCTION_AMOUNT=0"));
                    Assert.Equal(1, Count("IL_DOC_DEDUCTION_T", "DOCUMENT_NO", p.DocNo, "SUB_PRODUCT_CODE", 1301, "SERIAL_NO", serial));
                    // the header's chargeable amount rewritten from the document's deductions
                    Assert.Equal("0", Value("IL_DOC_HEADER_T", "CHARGEABLE_AMOUNT", "DOC_REFERENCE_KEY", p.Key));
                }
                finally { p.Clean(); }
            });

            yield return new Case("DBServiceChildProposalEntry", http =>
            {
                var p = Proposal.Make();
                string bankRef = Unique("BR");
                try
                {
                    // The where clause is built from the proposal's key pairs. ALTERATION_TYPE is
                    // sent empty alongside the new bank reference.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProposalEntry", "IL_DOC_HEADER_T", "where " + string.Join(" and ", p.Columns), null,
                        Join(p.Columns, "BANK_REF_NO=" + bankRef, "ALTERATION_TYPE=")));
                    Assert.Equal(bankRef, Value("IL_DOC_HEADER_T", "BANK_REF_NO", "DOC_REFERENCE_KEY", p.Key));
                }
                finally { p.Clean(); }
            });

            yield return new Case("DBServiceChildProvisionalReceiptSingleILHeader", http =>
            {
                var p = Proposal.Make();
                int receipt = 0;
                try
                {
                    // The branch is 2 so the receipt matches the proposal's branch, and POLICY
                    // carries the proposal's master reference. The positions in this array matter
                    // because they are overwritten by index below.
                    string[] header = { "ORG_ID=1", "BRANCH_ID=2", "APPLICATION_ID=13", "RECEIPT_NO=", "PR_YEAR=", "PR_MONTH=", "PR_REF_NO=", "KNOCKOFF_DATE=14/12/2026",
                        "INSTRUMENT_TYPE=C", "INSTRUMENT_AMOUNT=52000", "POLICY=" + p.Master };
                    // custom_field1 holds two amounts separated by a comma, and custom_field2
                    // holds the proposal's reference key.
                    receipt = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProvisionalReceiptSingleILHeader", "IL_PR_HEADER_T",
                        new { datefields = "KNOCKOFF_DATE", custom_field1 = "52000,0", custom_field2 = p.Key }, header);
                    Assert.Equal(p.Master, Value("IL_PR_HEADER_T", "POLICY", "ORG_ID", 1, "BRANCH_ID", 2, "APPLICATION_ID", "13", "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12"));
                    // the receipt's line for the proposal, copied from its header
                    Assert.Equal("1|" + p.DocNo + "|" + p.RefNo + "|52000|" + p.Key, Value("IL_PR_DETAIL_T", "S_NO || '|' || DOCUMENT_NO || '|' || GDH_DOC_REFERENCE_NO || '|' || RECEIVED_AMOUNT || '|' || GDH_DOC_REF_NO_KEY",
                        "ORG_ID", 1, "BRANCH_ID", 2, "APPLICATION_ID", "13", "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12"));
                    // The update must carry the receipt's generated key. Positions 3 to 6 are
                    // RECEIPT_NO, PR_YEAR, PR_MONTH and PR_REF_NO in the array above, and
                    // PR_REF_NO is read back from the saved header.
                    header[3] = "RECEIPT_NO=" + receipt; header[4] = "PR_YEAR=2026"; header[5] = "PR_MONTH=12";
                    header[6] = "PR_REF_NO=" + Value("IL_PR_HEADER_T", "PR_REF_NO", "ORG_ID", 1, "BRANCH_ID", 2, "APPLICATION_ID", "13", "RECEIPT_NO", receipt);
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProvisionalReceiptSingleILHeader", "IL_PR_HEADER_T",
                        "where ORG_ID=1 and BRANCH_ID=2 and APPLICATION_ID=13 and RECEIPT_NO=" + receipt + " and PR_YEAR=2026 and PR_MONTH=12",
                        new { datefields = "KNOCKOFF_DATE", custom_field1 = "50000,2000", custom_field2 = p.Key }, header));
                    // The update's "50000,2000" became RECEIVED_AMOUNT 50000 and
                    // RECEIVED_AMOUNT_ADHOC 2000, so the first part of custom_field1 is the
                    // received amount and the second the adhoc amount.
                    Assert.Equal("50000|2000", Value("IL_PR_DETAIL_T", "RECEIVED_AMOUNT || '|' || RECEIVED_AMOUNT_ADHOC",
                        "ORG_ID", 1, "BRANCH_ID", 2, "APPLICATION_ID", "13", "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12"));
                    // The update rewrote the existing line and did not add a second one.
                    Assert.Equal(1, Count("IL_PR_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 2, "APPLICATION_ID", "13", "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12"));
                }
                finally
                {
                    // The detail goes before the header, and then the proposal is cleaned.
                    Remove("IL_PR_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 2, "APPLICATION_ID", "13", "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12");
                    Remove("IL_PR_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 2, "APPLICATION_ID", "13", "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12");
                    p.Clean();
                }
            });

            yield return new Case("DBServiceChildProvisionalReceiptSingleHeader", http =>
            {
                // a group life policy of a sub product of its own, entered as the document entry screen saves it, in today's open period
                string year = DateTime.Today.Year.ToString(), period = DateTime.Today.Month.ToString(), today = DateTime.Today.ToString("dd/MM/yyyy");
                // receipt and other start at 0 so the finally block can run its deletes even when
                // a save never returned a number.
                int sub = FreeKey("GLAS_SUB_PRODUCT_SETUP_T", "SUB_PRODUCT_CODE"), receipt = 0, other = 0;
                // The same object is posted to generate the periods and, in the finally block, to
                // delete them.
                var periods = new { ORG_ID = "1", BRANCH_ID = "1", APPLICATION_ID = "11", FISCAL_YEAR = year, FROM_DATE = "01-Jan-" + year };
                bool generated = false;
                try
                {
                    // Periods are generated only if the fiscal year has none. generated records
                    // whether this case made them, so that only then are they deleted afterwards.
                    if (Count("TK_PERIOD_SETUP_T", "ORG_ID", 1, "BRANCH_ID", 1, "APPLICATION_ID", 11, "FISCAL_YEAR", year) == 0)
                        generated = Host.Message(Host.Post(http, "api/GLASPeriods/GenerateGLASPeriods", periods)) == "Periods for fiscal year generated";
                    // The current month's number selects the period. For example, month 3 gives
                    // "3" as text and 3 as the filter. If its underwriting status is not O, the
                    // period is opened through the period service before the policy is saved.
                    if (Value("TK_PERIOD_SETUP_T", "UNDWT_STATUS", "ORG_ID", 1, "BRANCH_ID", 1, "APPLICATION_ID", 11, "FISCAL_YEAR", year, "PERIOND_NUMBER", Convert.ToInt32(period)) != "O")
                        Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildPeriodGLAS", "TK_PERIOD_SETUP_T",
                            " where ORG_ID=1 and BRANCH_ID=1 and APPLICATION_ID=11 and FISCAL_YEAR=" + year + " and PERIOND_NUMBER=" + period, null,
                            "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=11", "FISCAL_YEAR=" + year, "PERIOND_NUMBER=" + period, "UNDWT_STATUS=O", "CLAIM_STATUS=O",
                            "UNDWT_FREEZE_TAG=N", "UNDWT_FREEZE_DATE=", "CLAIM_FREEZE_TAG=N", "CLAIM_FREEZE_DATE="));
                    // A new sub product under the free code lets the document saved next be found
                    // by its sub-product code alone.
                    Assert.Equal("Record Saved Successfully", SavePlain(http, "GLAS_SUB_PRODUCT_SETUP_T", null, "ORG_ID=1", "APPLICATION_ID=11", "MAIN_PRODUCT_CODE=11",
                        "SUB_PRODUCT_CODE=" + sub, "DESCRIPTION=Receipt test group life " + sub, "SHORT_DESC=PRT", "COST_CENTER_CODE=01", "AGE_BASIS=N", "ACTIVE=Y"));
                    // The document's numbering fields are sent empty for the service to fill.
                    // Expiry is today plus one year minus one day, so a policy starting on a given
                    // day ends the day before that day's next anniversary.
                    string saved = Save(http, "DBServiceChildDocumentEntry", "TK_DOC_HEADER_T", new { datefields = "GDH_ISSUE_DATE,GDH_COMM_DATE,GDH_EXPIRY_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=11", "PRODUCT_CODE=11", "SUB_PRODUCT_CODE=" + sub, "TAKAFUL_TYPE=G", "DOCUMENT_TYPE=P", "RECORD_TYPE=O",
                        "DOCUMENT_NO=", "DOCUMENT_YEAR=", "ISSUE_COUNT=", "ENDORSEMENT_NO=", "GDH_DOC_REFERENCE_NO=", "MASTER_REF_NO=", "COST_CENTER_CODE=",
                        "GDH_ISSUE_DATE=" + today, "GDH_COMM_DATE=" + today, "GDH_EXPIRY_DATE=" + DateTime.Today.AddYears(1).AddDays(-1).ToString("dd/MM/yyyy"),
                        "PPS_PARTY_CODE=9901", "PAYMENT_MODE=A", "GDH_GROSS_PREMIUM=12000");
                    // The new sub product has only this document, so filtering by sub product
                    // alone finds its master reference.
                    string master = Value("TK_DOC_HEADER_T", "MASTER_REF_NO", "ORG_ID", 1, "SUB_PRODUCT_CODE", sub);
                    // The save's message names the reference number the service gave the document.
                    Assert.Equal("Ref No. " + Value("TK_DOC_HEADER_T", "GDH_DOC_REFERENCE_NO", "ORG_ID", 1, "SUB_PRODUCT_CODE", sub) + " Created Successfully", saved);

                    // Positions 2 to 5 of this array are the receipt key fields filled in after
                    // the save, 8 is the amount and 9 is the policy.
                    string[] header = { "ORG_ID=1", "BRANCH_ID=1", "RECEIPT_NO=", "PR_YEAR=", "PR_MONTH=", "PR_REF_NO=", "KNOCKOFF_DATE=14/12/2026", "INSTRUMENT_TYPE=C",
                        "INSTRUMENT_AMOUNT=12000", "POLICY=" + master };
                    receipt = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProvisionalReceiptSingleHeader", "PROVISIONAL_RECEIPT_HEADER_T", new { datefields = "KNOCKOFF_DATE" }, header);
                    // the receipt's line for the policy, copied from its header
                    Assert.Equal("1|" + master + "|P|12000|12000", Value("PROVISIONAL_RECEIPT_DETAIL_T", "S_NO || '|' || MASTER_REF_NO || '|' || DOCUMENT_TYPE || '|' || GDH_GROSS_PREMIUM || '|' || RECEIVED_AMOUNT",
                        "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12"));
                    header[2] = "RECEIPT_NO=" + receipt; header[3] = "PR_YEAR=2026"; header[4] = "PR_MONTH=12";
                    header[5] = "PR_REF_NO=" + Value("PROVISIONAL_RECEIPT_HEADER_T", "PR_REF_NO", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12");
                    // Lowering the instrument amount to 11000 rewrites the line's received amount
                    // to 11000, and the count below stays at 1.
                    header[8] = "INSTRUMENT_AMOUNT=11000";
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProvisionalReceiptSingleHeader", "PROVISIONAL_RECEIPT_HEADER_T",
                        "where ORG_ID=1 and BRANCH_ID=1 and RECEIPT_NO=" + receipt + " and PR_YEAR=2026 and PR_MONTH=12", new { datefields = "KNOCKOFF_DATE" }, header));
                    Assert.Equal("11000", Value("PROVISIONAL_RECEIPT_DETAIL_T", "RECEIVED_AMOUNT", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12"));
                    Assert.Equal(1, Count("PROVISIONAL_RECEIPT_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12"));

                    // a receipt saved for a policy number with no original issue has no line; correcting the policy on update writes it
                    string[] corrected = { "ORG_ID=1", "BRANCH_ID=1", "RECEIPT_NO=", "PR_YEAR=", "PR_MONTH=", "PR_REF_NO=", "KNOCKOFF_DATE=14/12/2026", "INSTRUMENT_TYPE=C",
                        "INSTRUMENT_AMOUNT=12000", "POLICY=" + master + "-X" };
                    // A master reference with "-X" appended names no document, so the receipt is
                    // saved without a line.
                    other = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildProvisionalReceiptSingleHeader", "PROVISIONAL_RECEIPT_HEADER_T", new { datefields = "KNOCKOFF_DATE" }, corrected);
                    Assert.Equal(0, Count("PROVISIONAL_RECEIPT_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", other, "PR_YEAR", "2026", "PR_MONTH", "12"));
                    // The policy at position 9 is set back to the real master reference, and the
                    // update then writes the missing line.
                    corrected[2] = "RECEIPT_NO=" + other; corrected[3] = "PR_YEAR=2026"; corrected[4] = "PR_MONTH=12"; corrected[9] = "POLICY=" + master;
                    corrected[5] = "PR_REF_NO=" + Value("PROVISIONAL_RECEIPT_HEADER_T", "PR_REF_NO", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", other, "PR_YEAR", "2026", "PR_MONTH", "12");
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildProvisionalReceiptSingleHeader", "PROVISIONAL_RECEIPT_HEADER_T",
                        "where ORG_ID=1 and BRANCH_ID=1 and RECEIPT_NO=" + other + " and PR_YEAR=2026 and PR_MONTH=12", new { datefields = "KNOCKOFF_DATE" }, corrected));
                    Assert.Equal(master, Value("PROVISIONAL_RECEIPT_DETAIL_T", "MASTER_REF_NO", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", other, "PR_YEAR", "2026", "PR_MONTH", "12"));
                }
                finally
                {
                    // Each receipt's line goes before its header, and the second receipt is
                    // removed before the first.
                    Remove("PROVISIONAL_RECEIPT_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", other, "PR_YEAR", "2026", "PR_MONTH", "12");
                    Remove("PROVISIONAL_RECEIPT_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", other, "PR_YEAR", "2026", "PR_MONTH", "12");
                    Remove("PROVISIONAL_RECEIPT_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12");
                    Remove("PROVISIONAL_RECEIPT_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 1, "RECEIPT_NO", receipt, "PR_YEAR", "2026", "PR_MONTH", "12");
                    // The policy's rows are removed from the header and its companion tables by
                    // product and sub product. Then the sub product itself is removed.
                    foreach (string table in new[] { "TK_DOC_HEADER_T", "TK_DOC_HEADER_MONTH_T", "GLAS_DOC_BENEFIT_T", "GLAS_DOC_CHARGES_T", "GLAS_DOC_EXCULUSION_MAP_T", "GLAS_DOC_CONDITIONS_MAP_T" })
                        Remove(table, "ORG_ID", 1, "PRODUCT_CODE", "11", "SUB_PRODUCT_CODE", sub);
                    Remove("GLAS_SUB_PRODUCT_SETUP_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", 11, "SUB_PRODUCT_CODE", sub);
                    // The periods are deleted only when this case generated them, so periods that
                    // existed before the case are left alone.
                    if (generated) Host.Post(http, "api/GLASPeriods/DeletePeriods", periods);
                }
            });
        }
    }
}
