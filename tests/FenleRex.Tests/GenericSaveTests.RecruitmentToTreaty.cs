/*
 * Builds a batch of test cases for the generic save services, from recruitment setups through to
 * treaty rates. Each Case pairs a service class name with a lambda that takes the http argument
 * and drives Save, SaveNumbered, Update or Delete against one table. The lambda then reads the
 * stored rows back through Count and Value to check what the service wrote, derived or refused.
 * Keys come from Unique or FreeKey so that the checks and the cleanup match only the rows a case
 * creates, and most cases undo their writes in a finally block even when an assertion fails.
 * Columns travel as "NAME=value" strings, and an empty value marks a column the cases expect the
 * service to fill, such as a serial number, a reference number or the lower bound of a slab.
 */
using System.Collections.Generic;
using Xunit;

namespace FenleRex.Tests
{
    public partial class GenericSaveTests
    {
        /// <summary>
        /// The method is an iterator, so each Case is built only when the caller's enumeration
        /// reaches it, and its lambda runs only when invoked. The first argument of each Case
        /// matches the service name passed to Save in its lambda. Renaming a service therefore
        /// means changing both strings.
        /// </summary>
        static IEnumerable<Case> CasesRecruitmentToTreaty()
        {
            // A category is kept while a question of its assessment uses it (the seed's question P4Q1 of
            // assessment 840401 is under P4CAT1); a category no question uses is deleted.
            yield return new Case("DBServiceChildRecAssQuestionCategory", http =>
            {
                // free is a category id built by Unique from the prefix C, different from P4CAT1;
                // no question of the assessment uses it, so its delete further down is expected to
                // succeed.
                string free = Unique("C");
                try
                {
                    // P4CAT1 is saved first so that the row exists for the refused delete that
                    // follows; the case expects the saved message even though the seed's question
                    // already refers to this category id.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildRecAssQuestionCategory", "REC_QUEST_CATEGORY_T", null,
                        "ORG_ID=1", "ASSESSMENT_ID=840401", "CATEGORY_ID=P4CAT1", "CATEGORY_NAME=Skills", "DISPLAY_ORDER=1", "IS_ACTIVE=Y"));
                    // The where clause and the key columns name the same row; the quoted refusal
                    // is expected because a question of the assessment still uses P4CAT1.
                    Assert.Equal("Question exist for this category. It can't be deleted.", Delete(http, "DBServiceChildRecAssQuestionCategory", "REC_QUEST_CATEGORY_T",
                        "where ORG_ID=1 and ASSESSMENT_ID=840401 and CATEGORY_ID=P4CAT1", "ORG_ID=1", "ASSESSMENT_ID=840401", "CATEGORY_ID=P4CAT1"));
                    // A refused delete must leave the row in place, so exactly one P4CAT1 row is
                    // still counted.
                    Assert.Equal(1, Count("REC_QUEST_CATEGORY_T", "ORG_ID", 1, "ASSESSMENT_ID", 840401, "CATEGORY_ID", "P4CAT1"));
                    // A second category under the same assessment, with display order 2, that no
                    // question refers to.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildRecAssQuestionCategory", "REC_QUEST_CATEGORY_T", null,
                        "ORG_ID=1", "ASSESSMENT_ID=840401", "CATEGORY_ID=" + free, "CATEGORY_NAME=Attitude", "DISPLAY_ORDER=2", "IS_ACTIVE=Y"));
                    // Same service, table and delete path as the refused delete above; only the
                    // category id differs, so the outcome rests on whether a question uses the
                    // category.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildRecAssQuestionCategory", "REC_QUEST_CATEGORY_T",
                        "where ORG_ID=1 and ASSESSMENT_ID=840401 and CATEGORY_ID=" + free, "ORG_ID=1", "ASSESSMENT_ID=840401", "CATEGORY_ID=" + free));
                    // Zero rows confirms the delete removed the unused category rather than only
                    // reporting success.
                    Assert.Equal(0, Count("REC_QUEST_CATEGORY_T", "ORG_ID", 1, "ASSESSMENT_ID", 840401, "CATEGORY_ID", free));
                }
                finally
                {
                    // Runs whether or not an assertion failed and removes the P4CAT1 row that the
                    // case saved at its start.
                    Remove("REC_QUEST_CATEGORY_T", "ORG_ID", 1, "ASSESSMENT_ID", 840401, "CATEGORY_ID", "P4CAT1");
                    // If the case stopped before the delete of free, this removes that category;
                    // after a successful delete it is expected to match nothing.
                    Remove("REC_QUEST_CATEGORY_T", "ORG_ID", 1, "ASSESSMENT_ID", 840401, "CATEGORY_ID", free);
                }
            });

            // The interview reference comes from the reference format INTERVIEW_REF_NO and the new interview number.
            yield return new Case("DBServiceChildRecInterview", http =>
            {
                // Starts at 0 because C# requires the local to be definitely assigned before the
                // finally block reads it; if SaveNumbered throws, the cleanup runs with 0.
                int id = 0;
                try
                {
                    // INTERVIEW_ID and INTERVIEW_REFERENCE_NO are sent empty; snofield names
                    // INTERVIEW_ID as the column to number, and the number SaveNumbered returns
                    // becomes the key for the check and the cleanup.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildRecInterview", "REC_INTERVIEW_T", new { snofield = "INTERVIEW_ID" },
                        "ORG_ID=1", "INTERVIEW_ID=", "INTERVIEW_NAME=" + Unique("Intv"), "INTERVIEW_TYPE=F", "INTERVIEW_REFERENCE_NO=");
                    // The expected reference is "INT-" followed by the id padded with zeros to at
                    // least six digits by the D6 format, so an id of 42 must give "INT-000042".
                    Assert.Equal("INT-" + id.ToString("D6"), Value("REC_INTERVIEW_T", "INTERVIEW_REFERENCE_NO", "ORG_ID", 1, "INTERVIEW_ID", id.ToString()));
                }
                finally { Remove("REC_INTERVIEW_T", "ORG_ID", 1, "INTERVIEW_ID", id.ToString()); }
            });

            // A referral makes its candidate (source R) from the referred person's details.
            yield return new Case("DBServiceChildReferralSetup", http =>
            {
                // Both the first name and the CNIC come from Unique, so the candidate lookup and
                // both removals match only this referral's rows.
                string first = Unique("Ref"), cnic = Unique("35202");
                try
                {
                    // RELATIONSHIP and REFERRED_BY are fixed values that neither check below reads
                    // back.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildReferralSetup", "REC_REFERAL_T", null,
                        "ORG_ID=1", "FIRST_NAME=" + first, "MIDDLE_NAME=Ali", "LAST_NAME=Khan", "EMAIL=ref@example.com", "CNIC=" + cnic,
                        "FATHER_NAME=Aslam", "MOBILE=03001234567", "RELATIONSHIP=F", "REFERRED_BY=1"));
                    // One referral row under the unique first name confirms that the save wrote to
                    // REC_REFERAL_T.
                    Assert.Equal(1, Count("REC_REFERAL_T", "ORG_ID", 1, "FIRST_NAME", first));
                    // The candidate must carry the referral's CNIC, first name, father's name and
                    // mobile in CNIC, FIRSTNAME, FATHER_NAME and PERSNL_CELL, with source R; any
                    // column that differs makes the count 0 rather than raising an error.
                    Assert.Equal(1, Count("CANDIDATE", "ORG_ID", 1, "CNIC", cnic, "FIRSTNAME", first, "FATHER_NAME", "Aslam", "PERSNL_CELL", "03001234567", "CANDIDATE_SOURCE", "R"));
                }
                finally
                {
                    // The candidate is removed by the CNIC it received from the referral, since
                    // that value is unique to this case.
                    Remove("CANDIDATE", "ORG_ID", 1, "CNIC", cnic);
                    // The referral itself is removed by its unique first name.
                    Remove("REC_REFERAL_T", "ORG_ID", 1, "FIRST_NAME", first);
                }
            });

            // One register summary per user and register.
            yield return new Case("DBServiceChildRegisterSetup", http =>
            {
                // FreeKey supplies the register id, and the checks assume no summary for it exists
                // yet. Both the count of 1 and the refusal below depend on that.
                int register = FreeKey("TASK_REGISTER_SUMMARY_T", "REGISTER_ID");
                try
                {
                    // The first summary of the day for this register, under detail 1.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildRegisterSetup", "TASK_REGISTER_SUMMARY_T", null,
                        "ORG_ID=1", "REGISTER_ID=" + register, "DETAIL_ID=1"));
                    // The count also requires CREATED_BY to be filled with admin, so a save that
                    // leaves the creator empty fails here.
                    Assert.Equal(1, Count("TASK_REGISTER_SUMMARY_T", "ORG_ID", 1, "REGISTER_ID", register, "CREATED_BY", "admin"));
                    // A second save for the same register on the same day is refused even though
                    // its DETAIL_ID differs. The refusal therefore does not depend on the detail.
                    Assert.Equal("Only one Register/Task Summary can be saved per day.", Save(http, "DBServiceChildRegisterSetup", "TASK_REGISTER_SUMMARY_T", null,
                        "ORG_ID=1", "REGISTER_ID=" + register, "DETAIL_ID=2"));
                    // the next day (today's summary moved back one day) the user saves the register's summary again
                    Db.Execute("update TASK_REGISTER_SUMMARY_T set CREATION_DATE = CREATION_DATE - 1 where ORG_ID = 1 and REGISTER_ID = :R",
                        new Oracle.ManagedDataAccess.Client.OracleParameter("R", register));
                    // After the creation date moves back one day, the same columns that were just
                    // refused are expected to save. This ties the refusal to the day of the
                    // existing summary.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildRegisterSetup", "TASK_REGISTER_SUMMARY_T", null,
                        "ORG_ID=1", "REGISTER_ID=" + register, "DETAIL_ID=2"));
                    // Two rows now: the summary moved to the previous day and the one saved today.
                    Assert.Equal(2, Count("TASK_REGISTER_SUMMARY_T", "ORG_ID", 1, "REGISTER_ID", register, "CREATED_BY", "admin"));
                }
                finally { Remove("TASK_REGISTER_SUMMARY_T", "ORG_ID", 1, "REGISTER_ID", register); }
            });

            // The reinsurer number comes from the reference format REINSURER_REFERENCE and the new reinsurer code.
            yield return new Case("DBServiceChildReinsurerSetup", http =>
            {
                // Starts at 0 for the same definite-assignment reason as the interview id above.
                int code = 0;
                try
                {
                    // REINSURER_CODE is numbered by the save, and REINSURER_NUMBER is left empty
                    // for the service to build from that code.
                    code = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildReinsurerSetup", "GLAS_REINSURER_SETUP_T", new { snofield = "REINSURER_CODE" },
                        "ORG_ID=1", "REINSURER_CODE=", "DESCRIPTION=" + Unique("Re"), "SHORT_DESC=RE", "ACTIVE=Y", "REINSURER_NUMBER=");
                    // D5 pads to at least five digits without truncating, so code 7 must give
                    // "RI-00007" and code 123456 would give "RI-123456".
                    Assert.Equal("RI-" + code.ToString("D5"), Value("GLAS_REINSURER_SETUP_T", "REINSURER_NUMBER", "ORG_ID", 1, "REINSURER_CODE", code));
                }
                finally { Remove("GLAS_REINSURER_SETUP_T", "ORG_ID", 1, "REINSURER_CODE", code); }
            });

            // Restricted entities are unique per entity type and code, so the same pair saved
            // twice is refused.
            yield return new Case("DBServiceChildRestrictedEntitySetup", http =>
            {
                // A free ENTITY_CODE, so the first save of type C cannot meet an existing pair.
                int entity = FreeKey("RESTRICTED_ENTITY_SETUP_T", "ENTITY_CODE");
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildRestrictedEntitySetup", "RESTRICTED_ENTITY_SETUP_T", null,
                        "ORG_ID=1", "ENTITY_TYPE=C", "ENTITY_CODE=" + entity));
                    // Confirms the row exists before the duplicate is tried, so the refusal that
                    // follows concerns this row.
                    Assert.Equal(1, Count("RESTRICTED_ENTITY_SETUP_T", "ORG_ID", 1, "ENTITY_TYPE", "C", "ENTITY_CODE", entity));
                    // The identical columns are expected to return the duplicate message instead
                    // of the saved message.
                    Assert.Equal("Entity Code already exists against this Entity Type.", Save(http, "DBServiceChildRestrictedEntitySetup", "RESTRICTED_ENTITY_SETUP_T", null,
                        "ORG_ID=1", "ENTITY_TYPE=C", "ENTITY_CODE=" + entity));
                }
                finally { Remove("RESTRICTED_ENTITY_SETUP_T", "ORG_ID", 1, "ENTITY_TYPE", "C", "ENTITY_CODE", entity); }
            });

            // Each age slab starts one above the slab below it; the same slab twice is refused.
            yield return new Case("DBServiceChildSAAgeWiseSlab", http =>
            {
                // A free treaty code keeps the slab chain empty, so the first slab saved is the
                // lowest one.
                int treaty = FreeKey("GLAS_TREATY_BNFT_SA_AGE_RATES", "TREATY_CODE");
                try
                {
                    // SaSlab leaves RATE_SA_CODE empty for numbering and sends no AGE_FROM; this
                    // first slab ends at age 30.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildSAAgeWiseSlab", "GLAS_TREATY_BNFT_SA_AGE_RATES", new { snofield = "RATE_SA_CODE" },
                        SaSlab(treaty, "", "30", "1.5"));
                    // The second slab ends at 60, and its start is left to the service.
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildSAAgeWiseSlab", "GLAS_TREATY_BNFT_SA_AGE_RATES", new { snofield = "RATE_SA_CODE" },
                        SaSlab(treaty, "", "60", "2.5"));
                    // With no slab below it, the first slab starts at 0.
                    Assert.Equal("0", Value("GLAS_TREATY_BNFT_SA_AGE_RATES", "AGE_FROM", "TREATY_CODE", treaty, "RATE_SA_CODE", first.ToString()));
                    // The second slab starts one above the first slab's AGE_TO: 30 + 1 = 31.
                    Assert.Equal("31", Value("GLAS_TREATY_BNFT_SA_AGE_RATES", "AGE_FROM", "TREATY_CODE", treaty, "RATE_SA_CODE", second.ToString()));
                    // the first slab for women under the same rate code starts at 0, not above the men's slab below it
                    string[] female = SaSlab(treaty, "", "40", "1.8");
                    // IndexOf finds the GENDER=M entry wherever SaSlab puts it. If SaSlab stopped
                    // emitting exactly that string, IndexOf would return -1 and the assignment
                    // would throw IndexOutOfRangeException.
                    female[System.Array.IndexOf(female, "GENDER=M")] = "GENDER=F";
                    // Same treaty, benefit and rate code as the male slabs, ending at 40 for
                    // women.
                    int third = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildSAAgeWiseSlab", "GLAS_TREATY_BNFT_SA_AGE_RATES", new { snofield = "RATE_SA_CODE" }, female);
                    Assert.Equal("0", Value("GLAS_TREATY_BNFT_SA_AGE_RATES", "AGE_FROM", "TREATY_CODE", treaty, "RATE_SA_CODE", third.ToString()));
                    // The first slab's columns sent again are refused as a duplicate. The expected
                    // message keeps its trailing space, so a trimmed message would fail
                    // Assert.Equal.
                    Assert.Equal("This Combination already exists ", Save(http, "DBServiceChildSAAgeWiseSlab", "GLAS_TREATY_BNFT_SA_AGE_RATES", new { snofield = "RATE_SA_CODE" },
                        SaSlab(treaty, "", "30", "1.5")));
                    // SaSlab receives the second slab's code here, so RATE_SA_CODE is sent filled
                    // rather than empty, matching the where clause.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildSAAgeWiseSlab", "GLAS_TREATY_BNFT_SA_AGE_RATES",
                        "where TREATY_CODE=" + treaty + " and RATE_SA_CODE=" + second, null, SaSlab(treaty, second.ToString(), "70", "2.5")));
                    // The second slab now ends at 70; its AGE_FROM is not checked again after the
                    // update.
                    Assert.Equal("70", Value("GLAS_TREATY_BNFT_SA_AGE_RATES", "AGE_TO", "TREATY_CODE", treaty, "RATE_SA_CODE", second.ToString()));
                }
                finally { Remove("GLAS_TREATY_BNFT_SA_AGE_RATES", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });

            // Each salary slab starts one above the client's slab before it.
            yield return new Case("DBServiceChildSalarySLab", http =>
            {
                // A free client code, so this client's salary slabs form a fresh chain.
                int client = FreeKey("GLAS_CLIENT_SALARY_SLAB_T", "CLIENT_CODE");
                try
                {
                    // MIN_SALARY is left empty on both slabs; only MAX_SALARY is given, and
                    // SLAB_CODE is numbered.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildSalarySLab", "GLAS_CLIENT_SALARY_SLAB_T", new { snofield = "SLAB_CODE" },
                        "ORG_ID=1", "CLIENT_CODE=" + client, "SLAB_CODE=", "SLAB_DESC=Staff", "MIN_SALARY=", "MAX_SALARY=50000", "ACTIVE=Y");
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildSalarySLab", "GLAS_CLIENT_SALARY_SLAB_T", new { snofield = "SLAB_CODE" },
                        "ORG_ID=1", "CLIENT_CODE=" + client, "SLAB_CODE=", "SLAB_DESC=Officers", "MIN_SALARY=", "MAX_SALARY=100000", "ACTIVE=Y");
                    // The lowest slab starts at 0.
                    Assert.Equal("0", Value("GLAS_CLIENT_SALARY_SLAB_T", "MIN_SALARY", "CLIENT_CODE", client, "SLAB_CODE", first.ToString()));
                    // The second slab starts one above the first slab's maximum: 50000 + 1 =
                    // 50001. Value returns text, so the comparison is on the string form.
                    Assert.Equal("50001", Value("GLAS_CLIENT_SALARY_SLAB_T", "MIN_SALARY", "CLIENT_CODE", client, "SLAB_CODE", second.ToString()));
                }
                finally { Remove("GLAS_CLIENT_SALARY_SLAB_T", "ORG_ID", 1, "CLIENT_CODE", client); }
            });

            // The employee's own appraisal: its objective and competency ratings (custom fields 1 and 2, "id|rating|comment" joined by
            // "/") replace the earlier ones, and the appraisal gets its draft status and history.
            yield return new Case("DBServiceChildSelfAppraisal", http =>
            {
                // The user id is a free UPDATE_PERSON_ID of the history table, turned into a
                // string because every column goes as text. The plan id is unique, so all five
                // tables can be read and cleaned by user and plan.
                string user = FreeKey("HR_APPRAISAL_HISTORY_T", "UPDATE_PERSON_ID").ToString(), plan = Unique("Plan");
                try
                {
                    // custom_field1 holds two objectives separated by "/": objective 1 rated 4 and
                    // objective 2 rated 3. custom_field2 holds one competency, C1 rated 5. Each
                    // entry is id, rating and comment separated by "|".
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildSelfAppraisal", "HR_PLAN_APPRAISAL_HEADER_T",
                        new { custom_field1 = "1|4|On track/2|3|Late", custom_field2 = "C1|5|Team player" },
                        "ORG_ID=1", "USER_ID=" + user, "EMPLOYEE_PLAN_ID=" + plan, "COMMENT_ID=1", "EMPLOYEE_COMMENT=Good year", "EMPLOYEE_OVERALL_RATING=4"));
                    Assert.Equal(1, Count("HR_PLAN_APPRAISAL_HEADER_T", "ORG_ID", 1, "USER_ID", user, "EMPLOYEE_PLAN_ID", plan));
                    // Two objective rows, one for each "/"-separated entry of custom_field1.
                    Assert.Equal(2, Count("HR_OBJECTIVES_APPRAISAL_T", "ORG_ID", 1, "USER_ID", user, "EMPLOYEE_PLAN_ID", plan));
                    Assert.Equal("4", Value("HR_OBJECTIVES_APPRAISAL_T", "RATING", "USER_ID", user, "EMPLOYEE_PLAN_ID", plan, "OBJECTIVE_ID", 1));
                    Assert.Equal("5", Value("HR_COMPETENCY_APPRAISAL_T", "RATING", "USER_ID", user, "EMPLOYEE_PLAN_ID", plan, "COMPETENCY_LIST_ID", "C1"));
                    // A new self appraisal is expected to get status D in the status table.
                    Assert.Equal("D", Value("HR_APPRAISAL_STATUS_T", "STATUS", "ORG_ID", 1, "USER_ID", user, "EMPLOYEE_PLAN_ID", plan));
                    // A history row with CODE 1 carries the same status D.
                    Assert.Equal("D", Value("HR_APPRAISAL_HISTORY_T", "STATUS", "ORG_ID", 1, "USER_ID", user, "EMPLOYEE_PLAN_ID", plan, "CODE", 1));
                    // The update sends only objective 1, whose comment itself contains a "/", with
                    // a new rating for it and for C1.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildSelfAppraisal", "HR_PLAN_APPRAISAL_HEADER_T",
                        "where ORG_ID=1 and USER_ID=" + user + " and EMPLOYEE_PLAN_ID=" + plan, new { custom_field1 = "1|5|Done 50/50", custom_field2 = "C1|4|Helpful" },
                        "ORG_ID=1", "USER_ID=" + user, "EMPLOYEE_PLAN_ID=" + plan, "COMMENT_ID=1", "EMPLOYEE_COMMENT=Better year", "EMPLOYEE_OVERALL_RATING=5"));
                    // Only one objective row remains. Objective 2 from the first save is gone, and
                    // the "/" inside the comment did not produce a second entry.
                    Assert.Equal(1, Count("HR_OBJECTIVES_APPRAISAL_T", "ORG_ID", 1, "USER_ID", user, "EMPLOYEE_PLAN_ID", plan));
                    Assert.Equal("5", Value("HR_OBJECTIVES_APPRAISAL_T", "RATING", "USER_ID", user, "EMPLOYEE_PLAN_ID", plan, "OBJECTIVE_ID", 1));
                    // The comment is stored whole, slash included.
                    Assert.Equal("Done 50/50", Value("HR_OBJECTIVES_APPRAISAL_T", "EMPLOYEE_COMMENT", "USER_ID", user, "EMPLOYEE_PLAN_ID", plan, "OBJECTIVE_ID", 1));
                    Assert.Equal("4", Value("HR_COMPETENCY_APPRAISAL_T", "RATING", "USER_ID", user, "EMPLOYEE_PLAN_ID", plan, "COMPETENCY_LIST_ID", "C1"));
                    // The header's overall rating follows the update as well.
                    Assert.Equal("5", Value("HR_PLAN_APPRAISAL_HEADER_T", "EMPLOYEE_OVERALL_RATING", "USER_ID", user, "EMPLOYEE_PLAN_ID", plan));
                }
                finally
                {
                    // Removes by org, user and plan from the header and the four tables the save
                    // filled.
                    foreach (string t in new[] { "HR_PLAN_APPRAISAL_HEADER_T", "HR_OBJECTIVES_APPRAISAL_T", "HR_COMPETENCY_APPRAISAL_T", "HR_APPRAISAL_STATUS_T", "HR_APPRAISAL_HISTORY_T" })
                        Remove(t, "ORG_ID", 1, "USER_ID", user, "EMPLOYEE_PLAN_ID", plan);
                }
            });

            // A settlement dated before its request is refused before anything is written.
            yield return new Case("DBServiceChildSettlementEntry", http =>
            {
                // The request date is five days after the settlement date, and both columns are
                // named in datefields. There is no try or finally because no row is expected to
                // exist after the refusal.
                Assert.Equal("Request Date must be Less than or equal to Settlement Date", Save(http, "DBServiceChildSettlementEntry", "IL_DOC_SETTLEMENT_HD_T",
                    new { snofield = "SETT_NO", datefields = "REQUEST_DATE,SETT_DATE" },
                    "ORG_ID=1", "BRANCH_ID=1", "SETT_NO=", "REQUEST_DATE=15/01/2027", "SETT_DATE=10/01/2027", "SETT_TYPE=2", "SETT_AMOUNT=1000"));
            });

            // One mandatory (M) or other (O) document of a type per settlement.
            yield return new Case("DBServiceChildSettlementEntryAttachments", http =>
            {
                // A free settlement number for the attachments; code stays 0 until SaveNumbered
                // returns, for the same definite-assignment reason as above.
                int sett = FreeKey("IL_DOC_ATTACH_SETT_T", "SETT_NO"), code = 0;
                try
                {
                    // ATTACHMENT_CODE is numbered by the save; the document is mandatory (M) and
                    // of type CNIC.
                    code = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildSettlementEntryAttachments", "IL_DOC_ATTACH_SETT_T", new { snofield = "ATTACHMENT_CODE" },
                        "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=1", "SETT_NO=" + sett, "ATTACHMENT_CODE=", "DOCUMENT_FOR=M", "ATTACHMENT_TYPE=CNIC", "ATTACHMENT_DESC=Copy of CNIC", "FILE_PATH=cnic.pdf");
                    // Checks that the numbered code and the type sit on the one stored row.
                    Assert.Equal(1, Count("IL_DOC_ATTACH_SETT_T", "SETT_NO", sett, "ATTACHMENT_CODE", code, "ATTACHMENT_TYPE", "CNIC"));
                    // A second mandatory CNIC document for the same settlement is refused even
                    // though its description and file differ.
                    Assert.Equal("Duplicate Document is not allowed on same type.", Save(http, "DBServiceChildSettlementEntryAttachments", "IL_DOC_ATTACH_SETT_T", new { snofield = "ATTACHMENT_CODE" },
                        "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=1", "SETT_NO=" + sett, "ATTACHMENT_CODE=", "DOCUMENT_FOR=M", "ATTACHMENT_TYPE=CNIC", "ATTACHMENT_DESC=Again", "FILE_PATH=cnic2.pdf"));
                    // The update is keyed on settlement and attachment code and changes the stored
                    // document's type to PASSPORT.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildSettlementEntryAttachments", "IL_DOC_ATTACH_SETT_T", "where SETT_NO=" + sett + " and ATTACHMENT_CODE=" + code, null,
                        "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=1", "SETT_NO=" + sett, "ATTACHMENT_CODE=" + code, "DOCUMENT_FOR=M", "ATTACHMENT_TYPE=PASSPORT", "ATTACHMENT_DESC=Passport", "FILE_PATH=passport.pdf"));
                    // Reads the type back to confirm the update was written.
                    Assert.Equal("PASSPORT", Value("IL_DOC_ATTACH_SETT_T", "ATTACHMENT_TYPE", "SETT_NO", sett, "ATTACHMENT_CODE", code));
                }
                finally { Remove("IL_DOC_ATTACH_SETT_T", "ORG_ID", 1, "SETT_NO", sett); }
            });

            // A sub class's factors, clauses and charges (mapping values 1, 2 and 3) are written with it and replaced on update.
            yield return new Case("DBServiceChildSubClassFactorMapping", http =>
            {
                // bclass is the fixed value P4 and sub is unique, so all four tables are filtered
                // by both codes.
                string bclass = "P4", sub = Unique("S");
                try
                {
                    // MappingValues1, 2 and 3 carry two factor codes, one clause code and one
                    // charge code. The charge goes as the string "5" and is counted below as the
                    // number 5.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildSubClassFactorMapping", "TK_SUB_CLASS_SETUP_T",
                        new { MappingValues1 = new[] { "F1", "F2" }, MappingValues2 = new[] { "CL1" }, MappingValues3 = new[] { "5" } },
                        "ORG_ID=1", "B_CLASS_CODE=" + bclass, "SUB_CLASS_CODE=" + sub, "SUB_CLASS_DESC=Fire", "SHORT_DESCRIPTION=FI", "PREMIUM_RATE=2"));
                    Assert.Equal(1, Count("TK_SUB_CLASS_SETUP_T", "ORG_ID", 1, "B_CLASS_CODE", bclass, "SUB_CLASS_CODE", sub));
                    // Two factor rows, one for each entry of MappingValues1.
                    Assert.Equal(2, Count("TK_SUB_CLASS_FACTORS_T", "ORG_ID", 1, "B_CLASS_CODE", bclass, "SUB_CLASS_CODE", sub));
                    Assert.Equal(1, Count("TK_SUB_CLASS_CLAUSES_T", "ORG_ID", 1, "B_CLASS_CODE", bclass, "SUB_CLASS_CODE", sub, "CLAUSE_CODE", "CL1"));
                    Assert.Equal(1, Count("TK_SUB_CLASS_CHARGES_T", "ORG_ID", 1, "B_CLASS_CODE", bclass, "SUB_CLASS_CODE", sub, "CHARGE_CODE", 5));
                    // The update sends only MappingValues1, holding F3, with no clause or charge
                    // values.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildSubClassFactorMapping", "TK_SUB_CLASS_SETUP_T",
                        "where ORG_ID=1 and B_CLASS_CODE=" + bclass + " and SUB_CLASS_CODE=" + sub, new { MappingValues1 = new[] { "F3" } },
                        "ORG_ID=1", "B_CLASS_CODE=" + bclass, "SUB_CLASS_CODE=" + sub, "SUB_CLASS_DESC=Fire", "SHORT_DESCRIPTION=FI", "PREMIUM_RATE=3"));
                    // string_agg returning just "F3" shows that F1 and F2 were replaced, not kept
                    // beside the new factor.
                    Assert.Equal("F3", Value("TK_SUB_CLASS_FACTORS_T", "string_agg(FACTOR_CODE, ',')", "ORG_ID", 1, "B_CLASS_CODE", bclass, "SUB_CLASS_CODE", sub));
                    // No clause rows remain after an update that sent no clause values.
                    Assert.Equal(0, Count("TK_SUB_CLASS_CLAUSES_T", "ORG_ID", 1, "B_CLASS_CODE", bclass, "SUB_CLASS_CODE", sub));
                }
                finally
                {
                    // Charges are not checked after the update, but cleanup still clears all four
                    // tables.
                    foreach (string t in new[] { "TK_SUB_CLASS_SETUP_T", "TK_SUB_CLASS_FACTORS_T", "TK_SUB_CLASS_CLAUSES_T", "TK_SUB_CLASS_CHARGES_T" })
                        Remove(t, "ORG_ID", 1, "B_CLASS_CODE", bclass, "SUB_CLASS_CODE", sub);
                }
            });

            // An advice's sub-ledger lines (foreign amounts from the base amounts and the rate) may not exceed the advice's amount;
            // the advice is saved as its screen saves it.
            yield return new Case("DBServiceChildSubLedger", http =>
            {
                // advice stays null until the header's number is read back. The finally block uses
                // that to skip removing sub-ledger lines it cannot key.
                string description = Unique("p4 advice "), advice = null;
                try
                {
                    // The header goes through the advice header service with an amount of 100. The
                    // refusal further down compares the sub-ledger total against that amount.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildAdviceHeader", "GL_ADVICE_HEADER_T", new { datefields = "ADVICE_DATE" },
                        "ORG_ID=1", "BRANCH_ID=1", "ADVICE_TYPE=JV", "FISCAL_YEAR=2026", "ADVICE_NO=", "ADVICE_DATE=14/12/2026", "ADVICE_AMOUNT=100", "ADVICE_DESCRIPTION=" + description));
                    // ADVICE_NO is filled by the header save, so it is found again through the
                    // unique description.
                    advice = Value("GL_ADVICE_HEADER_T", "ADVICE_NO", "ORG_ID", 1, "ADVICE_TYPE", "JV", "FISCAL_YEAR", "2026", "ADVICE_DESCRIPTION", description);
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildSubLedger", "GL_ADVICE_SUB_LEDGER_T", null, SubLedgerLine("2026", advice, "1", "0", "60")));
                    // The foreign credit is derived from base and rate: 60 × 2 = 120.
                    Assert.Equal("120", Value("GL_ADVICE_SUB_LEDGER_T", "CREDIT_FOREIGN_CURR", "ADVICE_TYPE", "JV", "FISCAL_YEAR", "2026", "ADVICE_NO", advice, "SL_SR_NO", 1));
                    // A second line of 60 would bring the base total to 120, above the header's
                    // 100, and is refused. The message reports both totals.
                    Assert.Equal("Total Advice Subledger Amount(120) is greater than Advice Header Amount(100)", Save(http, "DBServiceChildSubLedger", "GL_ADVICE_SUB_LEDGER_T", null,
                        SubLedgerLine("2026", advice, "2", "0", "60")));
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildSubLedger", "GL_ADVICE_SUB_LEDGER_T",
                        "where ADVICE_TYPE=JV and FISCAL_YEAR=2026 and ADVICE_NO=" + advice + " and SL_SR_NO=1", null, SubLedgerLine("2026", advice, "1", "0", "90")));
                    // The foreign amount is derived again on update: 90 × 2 = 180.
                    Assert.Equal("180", Value("GL_ADVICE_SUB_LEDGER_T", "CREDIT_FOREIGN_CURR", "ADVICE_TYPE", "JV", "FISCAL_YEAR", "2026", "ADVICE_NO", advice, "SL_SR_NO", 1));
                }
                finally
                {
                    // Sub-ledger lines are removed only when the advice number was read. The
                    // header is removed by its description, which works even if that read failed.
                    if (advice != null) Remove("GL_ADVICE_SUB_LEDGER_T", "ORG_ID", 1, "BRANCH_ID", 1, "ADVICE_TYPE", "JV", "FISCAL_YEAR", "2026", "ADVICE_NO", advice);
                    Remove("GL_ADVICE_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 1, "ADVICE_TYPE", "JV", "FISCAL_YEAR", "2026", "ADVICE_DESCRIPTION", description);
                }
            });

            // Saves a sub-ledger line straight through the advice sub-ledger service, with no
            // header saved first in this case.
            yield return new Case("DBServiceChildSubLedgerAdvice", http =>
            {
                // A free SL_SR_NO value serves as the advice number, and the year passed to
                // SubLedgerLine differs from the other sub-ledger case.
                string advice = FreeKey("GL_ADVICE_SUB_LEDGER_T", "SL_SR_NO").ToString();
                try
                {
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildSubLedgerAdvice", "GL_ADVICE_SUB_LEDGER_T", null, SubLedgerLine("2099", advice, "1", "40", "0")));
                    // The base debit must come back exactly as sent.
                    Assert.Equal("40", Value("GL_ADVICE_SUB_LEDGER_T", "DEBIT_BASE_CURR", "ADVICE_TYPE", "JV", "FISCAL_YEAR", "2099", "ADVICE_NO", advice, "SL_SR_NO", 1));
                }
                finally { Remove("GL_ADVICE_SUB_LEDGER_T", "ORG_ID", 1, "ADVICE_TYPE", "JV", "FISCAL_YEAR", "2099", "ADVICE_NO", advice); }
            });

            // A voucher line's sub-ledger: its foreign amounts from the rate, and the voucher line (the save's ExtraClause) flagged as having one.
            yield return new Case("DBServiceChildSubLedgerVoucher", http =>
            {
                // A free sub-ledger serial number doubles as the voucher number in both tables.
                string voucher = FreeKey("GL_SUB_LEDGER_DETAIL_T", "SL_SR_NO").ToString();
                // The clause names the voucher line saved first and is handed to the sub-ledger
                // save as ExtraClause. Its values are quoted, unlike the where clauses passed to
                // Update.
                string line = "where ORG_ID='1' and BRANCH_ID='1' and VOUCHER_TYPE='JV' and FISCAL_YEAR='2099' and VOUCHER_NO='" + voucher + "' and DETAIL_SR_NO='1'";
                try
                {
                    // The voucher line starts with SUBLEDGER_FLAG N, so a Y read later can only
                    // come from the sub-ledger save.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildVoucherDetail", "GL_VOUCHER_DETAIL_T", null,
                        "ORG_ID=1", "BRANCH_ID=1", "VOUCHER_TYPE=JV", "FISCAL_YEAR=2099", "VOUCHER_NO=" + voucher, "DETAIL_SR_NO=1", "COA_CODE=1", "CURRENCY_CODE=PKR",
                        "EXCHANGE_RATE=1", "DEBIT_BASE_CURR=100", "CREDIT_BASE_CURR=0", "DEBIT_FOREIGN_CURR=", "CREDIT_FOREIGN_CURR=", "SUBLEDGER_FLAG=N"));
                    // The sub-ledger line uses an exchange rate of 3 and leaves its foreign
                    // amounts empty.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildSubLedgerVoucher", "GL_SUB_LEDGER_DETAIL_T", new { ExtraClause = line },
                        "ORG_ID=1", "BRANCH_ID=1", "VOUCHER_TYPE=JV", "FISCAL_YEAR=2099", "VOUCHER_NO=" + voucher, "DETAIL_SR_NO=1", "SL_SR_NO=1", "SL_TYPE=C", "SL_CODE=1",
                        "COA_CODE=1", "CURRENCY_CODE=PKR", "EXCHANGE_RATE=3", "DEBIT_BASE_CURR=100", "CREDIT_BASE_CURR=0", "DEBIT_FOREIGN_CURR=", "CREDIT_FOREIGN_CURR="));
                    // Derived foreign debit: 100 × 3 = 300.
                    Assert.Equal("300", Value("GL_SUB_LEDGER_DETAIL_T", "DEBIT_FOREIGN_CURR", "VOUCHER_TYPE", "JV", "VOUCHER_NO", voucher, "SL_SR_NO", 1));
                    // The voucher line named by ExtraClause is now flagged Y.
                    Assert.Equal("Y", Value("GL_VOUCHER_DETAIL_T", "SUBLEDGER_FLAG", "VOUCHER_TYPE", "JV", "FISCAL_YEAR", "2099", "VOUCHER_NO", voucher, "DETAIL_SR_NO", 1));
                    // The update halves the base debit to 50 at the same rate.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildSubLedgerVoucher", "GL_SUB_LEDGER_DETAIL_T",
                        "where VOUCHER_TYPE=JV and FISCAL_YEAR=2099 and VOUCHER_NO=" + voucher + " and SL_SR_NO=1", null,
                        "ORG_ID=1", "BRANCH_ID=1", "VOUCHER_TYPE=JV", "FISCAL_YEAR=2099", "VOUCHER_NO=" + voucher, "DETAIL_SR_NO=1", "SL_SR_NO=1", "SL_TYPE=C", "SL_CODE=1",
                        "COA_CODE=1", "CURRENCY_CODE=PKR", "EXCHANGE_RATE=3", "DEBIT_BASE_CURR=50", "CREDIT_BASE_CURR=0", "DEBIT_FOREIGN_CURR=", "CREDIT_FOREIGN_CURR="));
                    // 50 × 3 = 150, so the foreign amount is recomputed on update as well as on
                    // save.
                    Assert.Equal("150", Value("GL_SUB_LEDGER_DETAIL_T", "DEBIT_FOREIGN_CURR", "VOUCHER_TYPE", "JV", "VOUCHER_NO", voucher, "SL_SR_NO", 1));
                }
                finally
                {
                    // Sub-ledger lines are removed first, then the voucher lines, both by the same
                    // voucher number.
                    Remove("GL_SUB_LEDGER_DETAIL_T", "ORG_ID", 1, "VOUCHER_TYPE", "JV", "FISCAL_YEAR", "2099", "VOUCHER_NO", voucher);
                    Remove("GL_VOUCHER_DETAIL_T", "ORG_ID", 1, "VOUCHER_TYPE", "JV", "FISCAL_YEAR", "2099", "VOUCHER_NO", voucher);
                }
            });

            // Each benefit rate starts one above the slab below it, in sum insured and in age; the same slab twice is refused.
            yield return new Case("DBServiceChildSubProductBenefitRates", http =>
            {
                // A free product code, so the rate chain starts empty.
                int product = FreeKey("GLAS_SUB_PROD_BENEFIT_RATES_T", "MAIN_PRODUCT_CODE");
                // One anonymous object shared by every save and update of the case; it only names
                // RATE_CODE for numbering.
                var numbered = new { snofield = "RATE_CODE" };
                try
                {
                    // The first rate covers sums insured up to 100000 and ages up to 40;
                    // BenefitRate sends both lower bounds empty.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildSubProductBenefitRates", "GLAS_SUB_PROD_BENEFIT_RATES_T", numbered,
                        BenefitRate(product, "", "100000", "40", "1.5"));
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildSubProductBenefitRates", "GLAS_SUB_PROD_BENEFIT_RATES_T", numbered,
                        BenefitRate(product, "", "200000", "60", "2.5"));
                    // Joining the two lower bounds with "|" checks both in one read: the first
                    // rate starts at 0 for sum insured and for age.
                    Assert.Equal("0|0", Value("GLAS_SUB_PROD_BENEFIT_RATES_T", "SUM_INSURED_FROM || '|' || AGE_FROM", "MAIN_PRODUCT_CODE", product, "RATE_CODE", first));
                    // The second rate starts one above the first in each: 100000 + 1 = 100001 and
                    // 40 + 1 = 41.
                    Assert.Equal("100001|41", Value("GLAS_SUB_PROD_BENEFIT_RATES_T", "SUM_INSURED_FROM || '|' || AGE_FROM", "MAIN_PRODUCT_CODE", product, "RATE_CODE", second));
                    // The first rate's columns sent again are refused as a duplicate.
                    Assert.Equal("This Combination already exists ", Save(http, "DBServiceChildSubProductBenefitRates", "GLAS_SUB_PROD_BENEFIT_RATES_T", numbered,
                        BenefitRate(product, "", "100000", "40", "1.5")));
                    // BenefitRate receives the second rate's code, so RATE_CODE is sent filled and
                    // matches the where clause; only RATE changes, to 3.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildSubProductBenefitRates", "GLAS_SUB_PROD_BENEFIT_RATES_T",
                        "where MAIN_PRODUCT_CODE=" + product + " and RATE_CODE=" + second, null, BenefitRate(product, second.ToString(), "200000", "60", "3")));
                    // The new rate reads back as "3".
                    Assert.Equal("3", Value("GLAS_SUB_PROD_BENEFIT_RATES_T", "RATE", "MAIN_PRODUCT_CODE", product, "RATE_CODE", second));
                }
                finally { Remove("GLAS_SUB_PROD_BENEFIT_RATES_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", product); }
            });

            // Each requirement slab starts one day above the slab below it; the same slab twice is refused.
            yield return new Case("DBServiceChildSubProductRequirementMapping", http =>
            {
                // A free product code, so the day slabs start from an empty chain.
                int product = FreeKey("IL_SUB_PROD_REQ_MAP_T", "MAIN_PRODUCT_CODE");
                var numbered = new { snofield = "HD_CODE" };
                try
                {
                    // DAYS_FROM is left empty; the first slab ends at day 30.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildSubProductRequirementMapping", "IL_SUB_PROD_REQ_MAP_T", numbered,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=" + product, "SUB_PRODUCT_CODE=1", "HD_CODE=", "DAYS_FROM=", "DAYS_TO=30", "ACTIVE=Y", "DISPLAY_ORDER=1");
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildSubProductRequirementMapping", "IL_SUB_PROD_REQ_MAP_T", numbered,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=" + product, "SUB_PRODUCT_CODE=1", "HD_CODE=", "DAYS_FROM=", "DAYS_TO=60", "ACTIVE=Y", "DISPLAY_ORDER=2");
                    // Unlike the age and sum slabs, the first day slab starts at 1, not 0.
                    Assert.Equal("1", Value("IL_SUB_PROD_REQ_MAP_T", "DAYS_FROM", "MAIN_PRODUCT_CODE", product, "HD_CODE", first));
                    // The second slab starts one day above the first: 30 + 1 = 31.
                    Assert.Equal("31", Value("IL_SUB_PROD_REQ_MAP_T", "DAYS_FROM", "MAIN_PRODUCT_CODE", product, "HD_CODE", second));
                    // A slab ending at day 30 again is refused even though its DISPLAY_ORDER
                    // differs.
                    Assert.Equal("This Combination already exists ", Save(http, "DBServiceChildSubProductRequirementMapping", "IL_SUB_PROD_REQ_MAP_T", numbered,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=" + product, "SUB_PRODUCT_CODE=1", "HD_CODE=", "DAYS_FROM=", "DAYS_TO=30", "ACTIVE=Y", "DISPLAY_ORDER=3"));
                    // The update sends DAYS_FROM 31 explicitly, the same value that was derived,
                    // and extends the slab to day 90.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildSubProductRequirementMapping", "IL_SUB_PROD_REQ_MAP_T",
                        "where MAIN_PRODUCT_CODE=" + product + " and HD_CODE=" + second, null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=" + product, "SUB_PRODUCT_CODE=1", "HD_CODE=" + second, "DAYS_FROM=31", "DAYS_TO=90", "ACTIVE=Y", "DISPLAY_ORDER=2"));
                    // The new upper bound reads back as "90".
                    Assert.Equal("90", Value("IL_SUB_PROD_REQ_MAP_T", "DAYS_TO", "MAIN_PRODUCT_CODE", product, "HD_CODE", second));
                }
                finally { Remove("IL_SUB_PROD_REQ_MAP_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", product); }
            });

            // One line per requirement (UW_CODE) of a slab.
            yield return new Case("DBServiceChildSubProductRequirementMappingDetail", http =>
            {
                // A free product code for the detail lines.
                int product = FreeKey("IL_SUB_PROD_REQ_DTL_MAP_T", "MAIN_PRODUCT_CODE");
                var numbered = new { snofield = "DTL_CODE" };
                try
                {
                    // One line for requirement UW_CODE 7 under slab HD_CODE 1, numbered through
                    // DTL_CODE.
                    int line = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildSubProductRequirementMappingDetail", "IL_SUB_PROD_REQ_DTL_MAP_T", numbered,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=" + product, "SUB_PRODUCT_CODE=1", "HD_CODE=1", "UW_CODE=7", "DTL_CODE=", "ACTIVE=Y", "DISPLAY_ORDER=1");
                    // Checks that the numbered line carries UW_CODE 7.
                    Assert.Equal(1, Count("IL_SUB_PROD_REQ_DTL_MAP_T", "MAIN_PRODUCT_CODE", product, "DTL_CODE", line.ToString(), "UW_CODE", 7));
                    // The same requirement under the same slab is refused even with another
                    // display order.
                    Assert.Equal("This Combination already exists ", Save(http, "DBServiceChildSubProductRequirementMappingDetail", "IL_SUB_PROD_REQ_DTL_MAP_T", numbered,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=" + product, "SUB_PRODUCT_CODE=1", "HD_CODE=1", "UW_CODE=7", "DTL_CODE=", "ACTIVE=Y", "DISPLAY_ORDER=2"));
                    // The update sends the same combination for the same line and is accepted, so
                    // the duplicate check does not refuse a row against itself; only ACTIVE
                    // changes.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildSubProductRequirementMappingDetail", "IL_SUB_PROD_REQ_DTL_MAP_T",
                        "where MAIN_PRODUCT_CODE=" + product + " and DTL_CODE=" + line, null,
                        "ORG_ID=1", "MAIN_PRODUCT_CODE=" + product, "SUB_PRODUCT_CODE=1", "HD_CODE=1", "UW_CODE=7", "DTL_CODE=" + line, "ACTIVE=N", "DISPLAY_ORDER=1"));
                    // The line is now inactive.
                    Assert.Equal("N", Value("IL_SUB_PROD_REQ_DTL_MAP_T", "ACTIVE", "MAIN_PRODUCT_CODE", product, "DTL_CODE", line.ToString()));
                }
                finally { Remove("IL_SUB_PROD_REQ_DTL_MAP_T", "ORG_ID", 1, "MAIN_PRODUCT_CODE", product); }
            });

            // A user has one current supervisor, never himself; the supervisor can be changed.
            yield return new Case("DBServiceChildSupervisorHierarchy", http =>
            {
                // Three ids from Unique: the user, a first supervisor and a second one. boss and
                // other share the prefix S and are expected to differ.
                string user = Unique("U"), boss = Unique("S"), other = Unique("S");
                // Both effective dates are named in datefields and given day first.
                var dates = new { datefields = "EFFECTIVE_START_DATE,EFFECTIVE_END_DATE" };
                try
                {
                    // A user set as his own supervisor is refused.
                    Assert.Equal("User and Supervisor must be different.", Save(http, "DBServiceChildSupervisorHierarchy", "ZP_SUPERVISOR_HIERARCHY_T", dates,
                        "ORG_ID=1", "USER_ID=" + user, "SUPERVISOR_ID=" + user, "EFFECTIVE_START_DATE=01/01/2026", "EFFECTIVE_END_DATE=31/12/2099"));
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildSupervisorHierarchy", "ZP_SUPERVISOR_HIERARCHY_T", dates,
                        "ORG_ID=1", "USER_ID=" + user, "SUPERVISOR_ID=" + boss, "EFFECTIVE_START_DATE=01/01/2026", "EFFECTIVE_END_DATE=31/12/2099"));
                    // The start date is read through to_char, so the comparison does not depend on
                    // the session's date format.
                    Assert.Equal("2026-01-01", Value("ZP_SUPERVISOR_HIERARCHY_T", "to_char(EFFECTIVE_START_DATE, 'yyyy-mm-dd')", "ORG_ID", 1, "USER_ID", user, "SUPERVISOR_ID", boss));
                    // The update is keyed on org and user only, and it names a new supervisor for
                    // the same row.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildSupervisorHierarchy", "ZP_SUPERVISOR_HIERARCHY_T", "where ORG_ID=1 and USER_ID=" + user, dates,
                        "ORG_ID=1", "USER_ID=" + user, "SUPERVISOR_ID=" + other, "EFFECTIVE_START_DATE=01/01/2026", "EFFECTIVE_END_DATE=31/12/2099"));
                    // The user's row now names the second supervisor.
                    Assert.Equal(other, Value("ZP_SUPERVISOR_HIERARCHY_T", "SUPERVISOR_ID", "ORG_ID", 1, "USER_ID", user));
                }
                finally { Remove("ZP_SUPERVISOR_HIERARCHY_T", "ORG_ID", 1, "USER_ID", user); }
            });

            // A product's rate with its features (mapping values 1); deleting it deletes the features.
            yield return new Case("DBServiceChildTakafulRateSetupProducts", http =>
            {
                // Company and business class are fixed to P4 and only the product is unique, so
                // feature rows are found by all three codes.
                string company = "P4", bclass = "P4", product = Unique("P");
                // Stays 0 until SaveNumbered returns, so the finally block always has a serial to
                // use.
                int serial = 0;
                try
                {
                    // The anonymous object combines numbering of SERIAL_NO with two feature codes
                    // in MappingValues1.
                    serial = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTakafulRateSetupProducts", "TK_B_CLASS_PROD_RATE_T",
                        new { snofield = "SERIAL_NO", MappingValues1 = new[] { "FT1", "FT2" } },
                        "SERIAL_NO=", "COMPANY_CODE=" + company, "B_CLASS_CODE=" + bclass, "PRODUCT_CODE=" + product, "RATE_ACTUAL=5", "RATE_DISCOUNTED=4");
                    // string_agg with order by gives "FT1,FT2" in that order whatever order the
                    // rows were written in.
                    Assert.Equal("FT1,FT2", Value("TK_B_CLASS_PROD_FEAT_MAP_T", "string_agg(FEATURE_CODE, ',' order by FEATURE_CODE)", "COMPANY_CODE", company, "B_CLASS_CODE", bclass, "PRODUCT_CODE", product));
                    // The delete is keyed on the serial number, with company, class and product
                    // sent alongside.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildTakafulRateSetupProducts", "TK_B_CLASS_PROD_RATE_T", "where SERIAL_NO=" + serial,
                        "SERIAL_NO=" + serial, "COMPANY_CODE=" + company, "B_CLASS_CODE=" + bclass, "PRODUCT_CODE=" + product));
                    // The product's feature rows are gone along with the rate.
                    Assert.Equal(0, Count("TK_B_CLASS_PROD_FEAT_MAP_T", "COMPANY_CODE", company, "B_CLASS_CODE", bclass, "PRODUCT_CODE", product));
                    // And the rate row itself.
                    Assert.Equal(0, Count("TK_B_CLASS_PROD_RATE_T", "SERIAL_NO", serial));
                }
                finally
                {
                    // After a successful delete both removals are expected to match nothing; they
                    // matter when the case stops early.
                    Remove("TK_B_CLASS_PROD_FEAT_MAP_T", "COMPANY_CODE", company, "B_CLASS_CODE", bclass, "PRODUCT_CODE", product);
                    Remove("TK_B_CLASS_PROD_RATE_T", "SERIAL_NO", serial);
                }
            });

            // A tariff's title is its own; a tariff with no effective dates is deleted.
            yield return new Case("DBServiceChildTariffSetup", http =>
            {
                // A unique title, so the duplicate check below can only match this case's tariff.
                string title = Unique("Tariff");
                int code = 0;
                try
                {
                    // TARIFF_CODE is numbered by the save.
                    code = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTariffSetup", "TARIFF_SETUP_T", new { snofield = "TARIFF_CODE" },
                        "ORG_ID=1", "TARIFF_CODE=", "TITLE=" + title, "TARIFF_NAME=Hospital tariff", "SP_CODE=1", "ACTIVE=Y");
                    // Confirms the numbered tariff carries the title.
                    Assert.Equal(1, Count("TARIFF_SETUP_T", "ORG_ID", 1, "TARIFF_CODE", code, "TITLE", title));
                    // The same title under a new tariff is refused; the name differs and the title
                    // does not.
                    Assert.Equal("Title already exists. Please enter some other title.", Save(http, "DBServiceChildTariffSetup", "TARIFF_SETUP_T", new { snofield = "TARIFF_CODE" },
                        "ORG_ID=1", "TARIFF_CODE=", "TITLE=" + title, "TARIFF_NAME=Again", "SP_CODE=1", "ACTIVE=Y"));
                    // No effective dates were saved for this tariff, and its delete is expected to
                    // succeed.
                    Assert.Equal("Record Deleted Successfully", Delete(http, "DBServiceChildTariffSetup", "TARIFF_SETUP_T", "where ORG_ID=1 and TARIFF_CODE=" + code,
                        "ORG_ID=1", "TARIFF_CODE=" + code));
                    // Zero rows confirms the tariff was removed.
                    Assert.Equal(0, Count("TARIFF_SETUP_T", "ORG_ID", 1, "TARIFF_CODE", code));
                }
                finally { Remove("TARIFF_SETUP_T", "ORG_ID", 1, "TARIFF_CODE", code); }
            });

            // A task's new stage becomes the task's stage; a second stage waits until the open one is closed.
            yield return new Case("DBServiceChildTaskStage", http =>
            {
                // A free project id keeps the task, its stages and the cleanup apart from other
                // projects. task stays 0 until the task save returns.
                int project = FreeKey("TASK_MANAGER_T", "PROJECT_ID"), task = 0;
                string name = Unique("p4 task ");
                try
                {
                    // Host.Post returns the new task id as a quoted string. Trim('"') strips the
                    // quotes, and int.Parse throws FormatException if anything other than a number
                    // comes back.
                    task = int.Parse(Host.Post(http, "api/UserProject/SaveTask", new
                    {
                        ORG_ID = 1, PROJECT_ID = project, TASK_ID = 0, TASK_NAME = name, TASK_DESC = "stage test", TASK_PRIORITY = "H",
                        TASK_START_DATE = "14/12/2026", TASK_TARGET_DATE = "20/12/2026", TASK_CATEGORY = "D", TASK_STATUS = "IP", TASK_ASSIGNEE = 1, CC_USER = ""
                    }).Trim('"'));
                    // The task's first stage, left open with CLOSE_FLAG N.
                    int stage = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTaskStage", "ZP_TASK_STAGE_MAPPING_T", new { snofield = "TASK_STAGE_ID" },
                        "ORG_ID=1", "PROJECT_ID=" + project, "TASK_ID=" + task, "TASK_STAGE_ID=", "CLOSE_FLAG=N");
                    // The task row's TASK_STAGE_ID must equal the number the stage save returned.
                    Assert.Equal(stage.ToString(), Value("TASK_MANAGER_T", "TASK_STAGE_ID", "ORG_ID", 1, "PROJECT_ID", project, "TASK_ID", task));
                    // While that stage is open, a second stage for the same task is refused.
                    Assert.Equal("Please close the existing task stage. A new stage can only be created when all the stages are closed.", Save(http, "DBServiceChildTaskStage",
                        "ZP_TASK_STAGE_MAPPING_T", new { snofield = "TASK_STAGE_ID" }, "ORG_ID=1", "PROJECT_ID=" + project, "TASK_ID=" + task, "TASK_STAGE_ID=", "CLOSE_FLAG=N"));
                }
                finally
                {
                    // Stages and tasks are removed by project, which covers every row this case
                    // wrote to those tables.
                    Remove("ZP_TASK_STAGE_MAPPING_T", "ORG_ID", 1, "PROJECT_ID", project);
                    Remove("TASK_MANAGER_T", "ORG_ID", 1, "PROJECT_ID", project);
                    // Removes the message whose subject holds this task's number and name. If the
                    // task save failed, task is still 0 and the subject matches only that value.
                    Remove("EMAIL_MESSAGES_T", "SUBJECT", "Task # " + task + " created: " + name);
                }
            });

            // A jurisdiction's name is its own within its regime and tax.
            yield return new Case("DBServiceChildTaxJurisdiction", http =>
            {
                // A free regime, so the name check below can only meet this case's jurisdiction;
                // id stays 0 until numbered.
                int regime = FreeKey("GL_TAX_JURISDICTION_SETUP_T", "REGIME_ID"), id = 0;
                string name = Unique("Punjab");
                try
                {
                    // The jurisdiction is saved under tax 1 with JURISDICTION_ID numbered.
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTaxJurisdiction", "GL_TAX_JURISDICTION_SETUP_T", new { snofield = "JURISDICTION_ID" },
                        "ORG_ID=1", "REGIME_ID=" + regime, "TAX_CODE=1", "JURISDICTION_ID=", "JURISDICTION_DESCRIPTION=" + name, "ACTIVE_TAG=Y");
                    // The duplicate name is sent in lower case with a trailing space and is still
                    // refused.
                    Assert.Equal("A jurisdiction with this name already exists.", Save(http, "DBServiceChildTaxJurisdiction", "GL_TAX_JURISDICTION_SETUP_T", new { snofield = "JURISDICTION_ID" },
                        "ORG_ID=1", "REGIME_ID=" + regime, "TAX_CODE=1", "JURISDICTION_ID=", "JURISDICTION_DESCRIPTION=" + name.ToLower() + " ", "ACTIVE_TAG=Y"));
                    // Updating the row with its own unchanged name is accepted; only ACTIVE_TAG
                    // changes, to N.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildTaxJurisdiction", "GL_TAX_JURISDICTION_SETUP_T", "where JURISDICTION_ID=" + id, null,
                        "ORG_ID=1", "REGIME_ID=" + regime, "TAX_CODE=1", "JURISDICTION_ID=" + id, "JURISDICTION_DESCRIPTION=" + name, "ACTIVE_TAG=N"));
                    // The inactive flag reads back as N.
                    Assert.Equal("N", Value("GL_TAX_JURISDICTION_SETUP_T", "ACTIVE_TAG", "JURISDICTION_ID", id));
                }
                finally { Remove("GL_TAX_JURISDICTION_SETUP_T", "JURISDICTION_ID", id); }
            });

            // A tax's name is its own within its regime.
            yield return new Case("DBServiceChildTaxMaster", http =>
            {
                // A free regime for the tax; code stays 0 until numbered.
                int regime = FreeKey("GL_TAX_SETUP_T", "REGIME_ID"), code = 0;
                string name = Unique("WHT");
                try
                {
                    code = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTaxMaster", "GL_TAX_SETUP_T", new { snofield = "TAX_CODE" },
                        "ORG_ID=1", "REGIME_ID=" + regime, "TAX_CODE=", "TAX_NAME=" + name, "TYPE=P", "ACTIVE=Y");
                    // The same name in lower case under the same regime is refused.
                    Assert.Equal("A tax with this name already exists.", Save(http, "DBServiceChildTaxMaster", "GL_TAX_SETUP_T", new { snofield = "TAX_CODE" },
                        "ORG_ID=1", "REGIME_ID=" + regime, "TAX_CODE=", "TAX_NAME=" + name.ToLower(), "TYPE=P", "ACTIVE=Y"));
                    // The update changes TYPE from P to F under the same name.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildTaxMaster", "GL_TAX_SETUP_T", "where TAX_CODE=" + code, null,
                        "ORG_ID=1", "REGIME_ID=" + regime, "TAX_CODE=" + code, "TAX_NAME=" + name, "TYPE=F", "ACTIVE=Y"));
                    // Reading TYPE and LAST_UPDATED_BY together, "F|admin" shows that the update
                    // also stamped the updating user.
                    Assert.Equal("F|admin", Value("GL_TAX_SETUP_T", "TYPE || '|' || LAST_UPDATED_BY", "TAX_CODE", code));
                }
                finally { Remove("GL_TAX_SETUP_T", "TAX_CODE", code); }
            });

            // A regime is saved with a numbered REGIME_ID and a unique description.
            yield return new Case("DBServiceChildTaxRegime", http =>
            {
                int id = 0;
                string name = Unique("Regime");
                try
                {
                    id = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTaxRegime", "GL_TAX_REGIME_SETUP_T", new { snofield = "REGIME_ID" },
                        "ORG_ID=1", "REGIME_ID=", "DESCRIPTION=" + name, "ACTIVE=Y");
                    // The count also requires LAST_UPDATED_BY to be admin on a newly saved row.
                    Assert.Equal(1, Count("GL_TAX_REGIME_SETUP_T", "ORG_ID", 1, "REGIME_ID", id, "DESCRIPTION", name, "LAST_UPDATED_BY", "admin"));
                }
                finally { Remove("GL_TAX_REGIME_SETUP_T", "REGIME_ID", id); }
            });

            // A tax detail is saved with a start date and a rate, then updated to a fractional
            // rate.
            yield return new Case("DBServiceChildTaxSetupDetail", http =>
            {
                // code stays 0 until numbered; tax is a free TAX_CODE, and the cleanup removes by
                // it.
                int code = 0, tax = FreeKey("GL_TAX_SETUP_DETAIL_T", "TAX_CODE");
                try
                {
                    // The anonymous object names TAX_DETAIL_CODE for numbering and
                    // EFFECTIVE_START_DATE as a date column.
                    code = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTaxSetupDetail", "GL_TAX_SETUP_DETAIL_T", new { snofield = "TAX_DETAIL_CODE", datefields = "EFFECTIVE_START_DATE" },
                        "ORG_ID=1", "REGIME_ID=1", "TAX_CODE=" + tax, "JURISDICTION_ID=1", "TAX_DETAIL_CODE=", "DESCRIPTION=Filer", "RATE=15", "COA_CODE=1", "EFFECTIVE_START_DATE=01/07/2026");
                    // Only RATE changes, to 12.5, and the start date is sent again as a date
                    // field.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildTaxSetupDetail", "GL_TAX_SETUP_DETAIL_T", "where TAX_DETAIL_CODE=" + code, new { datefields = "EFFECTIVE_START_DATE" },
                        "ORG_ID=1", "REGIME_ID=1", "TAX_CODE=" + tax, "JURISDICTION_ID=1", "TAX_DETAIL_CODE=" + code, "DESCRIPTION=Filer", "RATE=12.5", "COA_CODE=1", "EFFECTIVE_START_DATE=01/07/2026"));
                    // The rate must read back as "12.5", so a stored form with padded decimals
                    // would not match.
                    Assert.Equal("12.5", Value("GL_TAX_SETUP_DETAIL_T", "RATE", "TAX_CODE", tax, "TAX_DETAIL_CODE", code));
                }
                finally { Remove("GL_TAX_SETUP_DETAIL_T", "TAX_CODE", tax); }
            });

            // A department that a ticket sub type names stays; one no sub type names is deleted.
            yield return new Case("DBServiceChildTicketResponsibleDepartment", http =>
            {
                // dept and free are separate unique departments. type is a free TURN_AROUND_TIME
                // value converted to text and used as the ticket type id.
                string dept = Unique("D"), free = Unique("D"), type = FreeKey("TICKET_SUB_TYPE_T", "TURN_AROUND_TIME").ToString();
                try
                {
                    // Both departments are saved the same way; only dept is then named by a sub
                    // type.
                    foreach (string d in new[] { dept, free })
                        Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildTicketResponsibleDepartment", "TKT_RESPONSIBLE_DEPT_T", null, "ORG_ID=1", "DEPT_ID=" + d, "DEPT_NAME=Claims " + d));
                    // snofield_qei restricts the numbering of TICKET_SUB_TYPE_ID to sub types of
                    // this ticket type. The sub type names dept as its responsible department.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildTicketSubType", "TICKET_SUB_TYPE_T",
                        new { snofield = "TICKET_SUB_TYPE_ID", snofield_qei = "where ORG_ID=1 and TICKET_TYPE_ID=" + type },
                        "ORG_ID=1", "TICKET_TYPE_ID=" + type, "TICKET_SUB_TYPE_ID=", "TICKET_SUB_TITLE=" + Unique("sub"), "OPERATION_MODE=S", "RESPONSIBLE_DEPT=" + dept, "TURN_AROUND_TIME=3"));
                    // The department a sub type names is refused with the quoted message.
                    Assert.Equal("You can not delete this Responsible Department. This is already being used in Ticket Sub Type. Please delete the reference first.",
                        Delete(http, "DBServiceChildTicketResponsibleDepartment", "TKT_RESPONSIBLE_DEPT_T", "where ORG_ID=1 and DEPT_ID=" + dept, "ORG_ID=1", "DEPT_ID=" + dept));
                    // The department no sub type names is deleted.
                    Assert.Equal("Record Deleted Successfully",
                        Delete(http, "DBServiceChildTicketResponsibleDepartment", "TKT_RESPONSIBLE_DEPT_T", "where ORG_ID=1 and DEPT_ID=" + free, "ORG_ID=1", "DEPT_ID=" + free));
                    // The deleted department is gone.
                    Assert.Equal(0, Count("TKT_RESPONSIBLE_DEPT_T", "ORG_ID", 1, "DEPT_ID", free));
                    // The refused one remains.
                    Assert.Equal(1, Count("TKT_RESPONSIBLE_DEPT_T", "ORG_ID", 1, "DEPT_ID", dept));
                }
                finally
                {
                    // The sub type is removed before both departments.
                    Remove("TICKET_SUB_TYPE_T", "ORG_ID", 1, "TICKET_TYPE_ID", type);
                    Remove("TKT_RESPONSIBLE_DEPT_T", "ORG_ID", 1, "DEPT_ID", dept);
                    Remove("TKT_RESPONSIBLE_DEPT_T", "ORG_ID", 1, "DEPT_ID", free);
                }
            });

            // One mandatory (M) or other (O) document of a type per top-up; a document keeps its own type on update.
            yield return new Case("DBServiceChildTopUpAttachments", http =>
            {
                // A unique top-up id, so the duplicate check only sees this case's documents.
                string topUp = Unique("TU");
                int code = 0;
                try
                {
                    // A mandatory CNIC document for the top-up; ATTACHMENT_CODE is numbered.
                    code = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTopUpAttachments", "IL_DOC_ATTACH_TOP_UP_T", new { snofield = "ATTACHMENT_CODE" },
                        "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=1", "TOP_UP_ID=" + topUp, "ATTACHMENT_CODE=", "DOCUMENT_FOR=M", "ATTACHMENT_TYPE=CNIC", "ATTACHMENT_DESC=Copy of CNIC", "FILE_PATH=cnic.pdf");
                    // A second mandatory CNIC document for the same top-up is refused.
                    Assert.Equal("Duplicate Document is not allowed on same type.", Save(http, "DBServiceChildTopUpAttachments", "IL_DOC_ATTACH_TOP_UP_T", new { snofield = "ATTACHMENT_CODE" },
                        "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=1", "TOP_UP_ID=" + topUp, "ATTACHMENT_CODE=", "DOCUMENT_FOR=M", "ATTACHMENT_TYPE=CNIC", "ATTACHMENT_DESC=Again", "FILE_PATH=cnic2.pdf"));
                    // The update keeps type CNIC on the same row and changes only description and
                    // file. It is accepted, so the duplicate check does not count the row being
                    // updated.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildTopUpAttachments", "IL_DOC_ATTACH_TOP_UP_T", "where TOP_UP_ID=" + topUp + " and ATTACHMENT_CODE=" + code, null,
                        "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=1", "TOP_UP_ID=" + topUp, "ATTACHMENT_CODE=" + code, "DOCUMENT_FOR=M", "ATTACHMENT_TYPE=CNIC", "ATTACHMENT_DESC=Clearer copy", "FILE_PATH=cnic3.pdf"));
                    // The new description reads back.
                    Assert.Equal("Clearer copy", Value("IL_DOC_ATTACH_TOP_UP_T", "ATTACHMENT_DESC", "TOP_UP_ID", topUp, "ATTACHMENT_CODE", code));
                }
                finally { Remove("IL_DOC_ATTACH_TOP_UP_T", "ORG_ID", 1, "TOP_UP_ID", topUp); }
            });

            // A top-up is taken from the policy's top-up suspense: a policy with none is refused before anything is written.
            yield return new Case("DBServiceChildTopupSuspenseAmount", http =>
            {
                // The document number comes from Unique, and the service is expected to refuse the
                // top-up because it finds no suspense amount for the policy. There is nothing to
                // clean up.
                Assert.Equal("Topup Amount not found.", Save(http, "DBServiceChildTopupSuspenseAmount", "IL_TOPUP_SUSPENSE_T", new { snofield = "SERIAL_NO", datefields = "TOPUP_DATE" },
                    "ORG_ID=1", "BRANCH_ID=1", "APPLICATION_ID=13", "MAIN_PRODUCT_CODE=9811", "SUB_PRODUCT_CODE=9811", "TAKAFUL_TYPE=D", "DOCUMENT_TYPE=P", "RECORD_TYPE=O",
                    "DOCUMENT_YEAR=2000", "ISSUE_COUNT=1", "ENDORSEMENT_NO=0", "DOCUMENT_NO=" + Unique("P4"), "SERIAL_NO=", "TOPUP_AMOUNT=1000", "TOPUP_DATE=01/02/2027"));
            });

            // A travel receipt applies its instrument to an invoice (custom fields 1 to 3: the invoice's contribution, payable and
            // remaining amount): the receipt's detail line is written with it and follows its update; more than the remainder is refused.
            yield return new Case("DBServiceChildTravelPaymentReceipt", http =>
            {
                // A free invoice number; pr stays 0 until the receipt is numbered.
                int invoice = FreeKey("TRAVEL_PR_DETAIL_T", "INVOICE_NO"), pr = 0;
                // The same invoice amounts go with the refused save and the accepted one:
                // contribution 5000, payable 4500, remaining 3000.
                var invoiceAmounts = new { snofield = "PR_NO", datefields = "PR_DATE", custom_field1 = "5000", custom_field2 = "4500", custom_field3 = "3000" };
                try
                {
                    // An instrument of 4000 exceeds the remaining 3000 and is refused.
                    Assert.Equal("Instrument Amount can't be greater than Remaining Amount", Save(http, "DBServiceChildTravelPaymentReceipt", "TRAVEL_PR_HEADER_T", invoiceAmounts,
                        "ORG_ID=1", "BRANCH_ID=1", "PR_NO=", "PR_DATE=01/02/2027", "INVOICE_NO=" + invoice, "INSTRUMENT_TYPE=CHQ", "INSTRUMENT_AMOUNT=4000"));
                    // An instrument of 2000 fits within 3000; PR_NO is numbered.
                    pr = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTravelPaymentReceipt", "TRAVEL_PR_HEADER_T", invoiceAmounts,
                        "ORG_ID=1", "BRANCH_ID=1", "PR_NO=", "PR_DATE=01/02/2027", "INVOICE_NO=" + invoice, "INSTRUMENT_TYPE=CHQ", "INSTRUMENT_AMOUNT=2000");
                    // The detail row written with the receipt carries contribution, payable and
                    // instrument amount: 5000, 4500 and 2000.
                    Assert.Equal("5000|4500|2000", Value("TRAVEL_PR_DETAIL_T", "TOTAL_CONTRIBUTION || '|' || TOTAL_PAYABLE || '|' || INSTRUMENT_AMOUNT", "ORG_ID", 1, "BRANCH_ID", 1, "PR_NO", pr, "INVOICE_NO", invoice));
                    // This anonymous object drops snofield because PR_NO is now known. The amount
                    // rises to 2500, still within 3000.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildTravelPaymentReceipt", "TRAVEL_PR_HEADER_T", "where PR_NO=" + pr + " and ORG_ID=1 and BRANCH_ID=1",
                        new { datefields = "PR_DATE", custom_field1 = "5000", custom_field2 = "4500", custom_field3 = "3000" },
                        "ORG_ID=1", "BRANCH_ID=1", "PR_NO=" + pr, "PR_DATE=01/02/2027", "INVOICE_NO=" + invoice, "INSTRUMENT_TYPE=CHQ", "INSTRUMENT_AMOUNT=2500"));
                    // The detail line follows the header's new amount.
                    Assert.Equal("2500", Value("TRAVEL_PR_DETAIL_T", "INSTRUMENT_AMOUNT", "ORG_ID", 1, "BRANCH_ID", 1, "PR_NO", pr));
                    // The header holds the same amount.
                    Assert.Equal("2500", Value("TRAVEL_PR_HEADER_T", "INSTRUMENT_AMOUNT", "ORG_ID", 1, "BRANCH_ID", 1, "PR_NO", pr));
                    // The remaining amount is 2999.75 and the instrument 2500.50; this is accepted
                    // because 2500.50 does not exceed 2999.75.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildTravelPaymentReceipt", "TRAVEL_PR_HEADER_T", "where PR_NO=" + pr + " and ORG_ID=1 and BRANCH_ID=1",
                        new { datefields = "PR_DATE", custom_field1 = "5000", custom_field2 = "4500", custom_field3 = "2999.75" },
                        "ORG_ID=1", "BRANCH_ID=1", "PR_NO=" + pr, "PR_DATE=01/02/2027", "INVOICE_NO=" + invoice, "INSTRUMENT_TYPE=CHQ", "INSTRUMENT_AMOUNT=2500.50"));
                    // to_char with FM99990.00 drops padding and keeps two decimals, so a stored
                    // 2500.5 reads as "2500.50". This shows the cents were kept.
                    Assert.Equal("2500.50", Value("TRAVEL_PR_DETAIL_T", "to_char(INSTRUMENT_AMOUNT, 'FM99990.00')", "ORG_ID", 1, "BRANCH_ID", 1, "PR_NO", pr));
                }
                finally
                {
                    Remove("TRAVEL_PR_DETAIL_T", "ORG_ID", 1, "BRANCH_ID", 1, "INVOICE_NO", invoice);
                    Remove("TRAVEL_PR_HEADER_T", "ORG_ID", 1, "BRANCH_ID", 1, "PR_NO", pr);
                }
            });

            // A travel policy within the agent's authority (saved as the agent authority screen saves it) gets its document and
            // policy numbers and its insured family (custom field 1) and beneficiaries (custom field 2); above it, it is refused.
            yield return new Case("DBServiceChildTravelPolicy", http =>
            {
                // name is unique, so policy rows are found and removed by it. policy stays null
                // until the policy number is read back.
                string name = Unique("Traveller"), policy = null;
                // custom_field1 holds one insured family member as five comma-separated fields,
                // and custom_field2 one beneficiary as name, relation and percentage.
                // custom_field3 is today's date in day/month/year form.
                var family = new { datefields = "START_DATE", custom_field1 = "Ali Khan,AB123456,01/01/1990,M,S", custom_field2 = "Sara Khan,W,100", custom_field3 = System.DateTime.Now.ToString("dd/MM/yyyy") };
                // The lambda builds a policy's columns. An empty number sends empty
                // DOCUMENT_NUMBER and POLICY_NUMBER for a new policy. Otherwise it sends the
                // number and the captured policy variable, read at call time, so the update gets
                // the policy number set earlier. Plan calls FreeKey on every call.
                System.Func<string, string, string[]> columns = (amount, number) => new[] { "ORG_ID=1", "BRANCH_ID=1", "DOCUMENT_NUMBER=" + number, "POLICY_NUMBER=" + (number == "" ? "" : policy),
                    "FULL_NAME=" + name, "Plan=" + FreeKey("TRAVEL_PLAN_T", "TP_ID"), "AGE_AT_ENTRY=35", "AGE_TYPE=Y", "CANCEL_STATUS=", "CONTRIBUTION_AMOUNT=" + amount,
                    "START_DATE=01/02/2027", "NM_OF_DAYS=7", "POLICY_STATUS=N" };
                try
                {
                    // The agent authority for user 1 is saved first, with a maximum of 100000,
                    // because the policy saves below are measured against it.
                    Assert.Equal("Record Saved Successfully", Save(http, "FenleRex.WelneLix.Services.Travel.AgentAuthorityService", "AGENT_AUTHORITY_T", null,
                        "ORG_ID=1", "BRANCH_ID=1", "USER_ID=1", "MAX_AMOUNT=100000", "NUMBER_OF_DAYS=30", "UNLIMITED_CREDIT=N"));
                    // A new policy of 5000, well within the authority.
                    Assert.Equal("Record Saved Successfully", Save(http, "DBServiceChildTravelPolicy", "TRAVLE_POLICY_T", family, columns("5000", "")));
                    // lpad pads the document number, cast to text, to six characters with zeros,
                    // so 12 becomes "000012".
                    string number = Value("TRAVLE_POLICY_T", "lpad(DOCUMENT_NUMBER::text, 6, '0')", "ORG_ID", 1, "BRANCH_ID", 1, "FULL_NAME", name);
                    policy = Value("TRAVLE_POLICY_T", "POLICY_NUMBER", "ORG_ID", 1, "BRANCH_ID", 1, "FULL_NAME", name);
                    // The policy number must be "TRV-" followed by the padded document number.
                    Assert.Equal("TRV-" + number, policy);
                    // Name, passport and date of birth come from the first three fields of
                    // custom_field1; the date is read back through to_char in year-month-day form.
                    Assert.Equal("Ali Khan|AB123456|1990-01-01", Value("TRAVEL_INSURED_FAMILY_INFO_T", "NAME || '|' || PASSPORT_NUMBER || '|' || to_char(DATE_OF_BIRTH, 'yyyy-mm-dd')",
                        "ORG_ID", 1, "BRANCH_ID", 1, "POLICY_NUMBER", policy));
                    // The beneficiary's name, relation and percentage come from custom_field2.
                    Assert.Equal("Sara Khan|W|100", Value("INSURED_BENEFICARY_INFO_T", "NAME || '|' || RELATION || '|' || PERCENTAGE", "ORG_ID", 1, "BRANCH_ID", 1, "POLICY_NUMBER", policy));
                    // The update is keyed on the policy number. It adds a second family member
                    // after a "|" in custom_field1 and raises the amount to 6000.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildTravelPolicy", "TRAVLE_POLICY_T", "where ORG_ID=1 and BRANCH_ID=1 and POLICY_NUMBER=" + policy,
                        new { datefields = "START_DATE", custom_field1 = "Ali Khan,AB123456,01/01/1990,M,S|Omar Khan,CD654321,01/01/2015,M,C", custom_field2 = "Sara Khan,W,100",
                            custom_field3 = System.DateTime.Now.ToString("dd/MM/yyyy") }, columns("6000", number)));
                    // Two family rows, one for each "|"-separated member.
                    Assert.Equal(2, Count("TRAVEL_INSURED_FAMILY_INFO_T", "ORG_ID", 1, "BRANCH_ID", 1, "POLICY_NUMBER", policy));
                    // a new policy counts the agent's policies still in progress (6000): 6000 + 95000 is above the 100000 authority
                    Assert.StartsWith("The maximum allowed amount is 100000", Save(http, "DBServiceChildTravelPolicy", "TRAVLE_POLICY_T", family, columns("95000", "")));
                    // 150000 exceeds the 100000 authority on its own.
                    Assert.StartsWith("The maximum allowed amount is 100000", Save(http, "DBServiceChildTravelPolicy", "TRAVLE_POLICY_T", family, columns("150000", "")));
                }
                finally
                {
                    // Family and beneficiary rows are removed only when the policy number was
                    // read.
                    if (policy != null)
                        foreach (string t in new[] { "TRAVEL_INSURED_FAMILY_INFO_T", "INSURED_BENEFICARY_INFO_T" })
                            Remove(t, "ORG_ID", 1, "BRANCH_ID", 1, "POLICY_NUMBER", policy);
                    // Policy rows are removed by the unique full name, which also covers a policy
                    // whose number was never read.
                    Remove("TRAVLE_POLICY_T", "ORG_ID", 1, "BRANCH_ID", 1, "FULL_NAME", name);
                    // The authority row for user 1 is removed last.
                    Remove("AGENT_AUTHORITY_T", "ORG_ID", 1, "BRANCH_ID", 1, "USER_ID", "1");
                }
            });

            // A parameter value's name and abbreviation are its own within its setup, and one value of a setup is the default.
            yield return new Case("DBServiceChildTreatyRate", http =>
            {
                // A free setup id, so its values and its default form a fresh set.
                int setup = FreeKey("GEN_PARAM_SETUP_DTL_T", "SETUP_ID");
                // snofield_qei restricts the numbering of CODE to values of this setup.
                var numbered = new { snofield = "CODE", snofield_qei = "where ORG_ID=1 and SETUP_ID=" + setup };
                try
                {
                    // The first value of the setup is marked as the default.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTreatyRate", "GEN_PARAM_SETUP_DTL_T", numbered,
                        "ORG_ID=1", "APPLICATION_ID=1", "SETUP_ID=" + setup, "CODE=", "DESCRIPTION=Quota share", "ABBREVIATION=QS", "DEFAULT_TAG=Y", "ACTIVE=Y");
                    // A second default for the same setup is refused.
                    Assert.Equal("Unable to Save/Update, only one value can be set as default.", Save(http, "DBServiceChildTreatyRate", "GEN_PARAM_SETUP_DTL_T", numbered,
                        "ORG_ID=1", "APPLICATION_ID=1", "SETUP_ID=" + setup, "CODE=", "DESCRIPTION=Surplus", "ABBREVIATION=SP", "DEFAULT_TAG=Y", "ACTIVE=Y"));
                    // Still one row, so the refused save wrote nothing.
                    Assert.Equal(1, Count("GEN_PARAM_SETUP_DTL_T", "ORG_ID", 1, "SETUP_ID", setup));
                    // The same description with another abbreviation and no default tag is refused
                    // as a duplicate name.
                    Assert.Equal("The record already exists with the same Name.", Save(http, "DBServiceChildTreatyRate", "GEN_PARAM_SETUP_DTL_T", numbered,
                        "ORG_ID=1", "APPLICATION_ID=1", "SETUP_ID=" + setup, "CODE=", "DESCRIPTION=Quota share", "ABBREVIATION=Q2", "DEFAULT_TAG=N", "ACTIVE=Y"));
                    // Updating the default row itself with DEFAULT_TAG Y is accepted, so the
                    // one-default check does not count the row being updated.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildTreatyRate", "GEN_PARAM_SETUP_DTL_T", "where ORG_ID=1 and SETUP_ID=" + setup + " and CODE=" + first, null,
                        "ORG_ID=1", "APPLICATION_ID=1", "SETUP_ID=" + setup, "CODE=" + first, "DESCRIPTION=Quota share", "ABBREVIATION=QSH", "DEFAULT_TAG=Y", "ACTIVE=Y"));
                    // The new abbreviation reads back.
                    Assert.Equal("QSH", Value("GEN_PARAM_SETUP_DTL_T", "ABBREVIATION", "ORG_ID", 1, "SETUP_ID", setup, "CODE", first));
                }
                finally { Remove("GEN_PARAM_SETUP_DTL_T", "ORG_ID", 1, "SETUP_ID", setup); }
            });

            // Each treaty benefit rate starts one above the sum insured of the slab below it; the same slab twice is refused.
            yield return new Case("DBServiceChildTreatySumInsuredRates", http =>
            {
                // A free RATE_CODE value is turned into text and used as the treaty code, since
                // TreatyRate takes the treaty as a string.
                string treaty = FreeKey("GLAS_TREATY_BENEFIT_RATES_T", "RATE_CODE").ToString();
                var numbered = new { snofield = "RATE_CODE" };
                try
                {
                    // The first rate covers sums insured up to 500000; SUM_INSURED_FROM is sent
                    // empty.
                    int first = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTreatySumInsuredRates", "GLAS_TREATY_BENEFIT_RATES_T", numbered,
                        TreatyRate(treaty, "", "500000", "1.2"));
                    int second = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTreatySumInsuredRates", "GLAS_TREATY_BENEFIT_RATES_T", numbered,
                        TreatyRate(treaty, "", "1000000", "1.4"));
                    // The lowest rate starts at 0.
                    Assert.Equal("0", Value("GLAS_TREATY_BENEFIT_RATES_T", "SUM_INSURED_FROM", "TREATY_CODE", treaty, "RATE_CODE", first));
                    // The second starts one above the first's upper bound: 500000 + 1 = 500001.
                    Assert.Equal("500001", Value("GLAS_TREATY_BENEFIT_RATES_T", "SUM_INSURED_FROM", "TREATY_CODE", treaty, "RATE_CODE", second));
                    // The first rate's columns sent again are refused as a duplicate.
                    Assert.Equal("This Combination already exists ", Save(http, "DBServiceChildTreatySumInsuredRates", "GLAS_TREATY_BENEFIT_RATES_T", numbered,
                        TreatyRate(treaty, "", "500000", "1.2")));
                    // TreatyRate receives the second rate's code so that RATE_CODE matches the
                    // where clause; only RATE changes, to 1.5.
                    Assert.Equal("Record Updated Successfully", Update(http, "DBServiceChildTreatySumInsuredRates", "GLAS_TREATY_BENEFIT_RATES_T",
                        "where TREATY_CODE=" + treaty + " and RATE_CODE=" + second, null, TreatyRate(treaty, second.ToString(), "1000000", "1.5")));
                    // The new rate reads back as "1.5".
                    Assert.Equal("1.5", Value("GLAS_TREATY_BENEFIT_RATES_T", "RATE", "TREATY_CODE", treaty, "RATE_CODE", second));
                    // the first slab of the other gender starts at 0, not above the male slabs
                    var female = TreatyRate(treaty, "", "2000000", "1.6");
                    // Index 8 of TreatyRate's array is the "GENDER=M" entry. Adding or reordering
                    // entries before it in TreatyRate would make this line overwrite another
                    // column.
                    female[8] = "GENDER=F";
                    // A female rate under the same treaty, up to 2000000, numbered like the
                    // others.
                    int third = SaveNumbered(http, "Record Saved Successfully", "DBServiceChildTreatySumInsuredRates", "GLAS_TREATY_BENEFIT_RATES_T", numbered, female);
                    Assert.Equal("0", Value("GLAS_TREATY_BENEFIT_RATES_T", "SUM_INSURED_FROM", "TREATY_CODE", treaty, "RATE_CODE", third));
                }
                finally { Remove("GLAS_TREATY_BENEFIT_RATES_T", "ORG_ID", 1, "TREATY_CODE", treaty); }
            });
        }

        /// <summary>The columns of a sum-assured age slab of a treaty's benefit (rate code 1, male non-smoker, active).</summary>
        static string[] SaSlab(int treaty, string code, string ageTo, string rate)
        {
            // An empty code leaves RATE_SA_CODE for SaveNumbered to fill. AGE_FROM is not sent at
            // all, unlike in BenefitRate, and the slab cases expect it to be derived.
            return new[] { "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "BENEFIT_CODE=1", "RATE_CODE=1", "RATE_SA_CODE=" + code,
                "AGE_TO=" + ageTo, "ACTIVE=Y", "GENDER=M", "SMOKER_TYPE=N", "RATE=" + rate };
        }

        /// <summary>The columns of a sub-ledger line of a journal advice (JV) at rate 2.</summary>
        static string[] SubLedgerLine(string year, string advice, string line, string debit, string credit)
        {
            // Both foreign amounts are empty so the sub-ledger cases can check them as derived
            // from the base amounts at rate 2.
            return new[] { "ORG_ID=1", "BRANCH_ID=1", "ADVICE_TYPE=JV", "FISCAL_YEAR=" + year, "ADVICE_NO=" + advice, "SL_SR_NO=" + line,
                "SL_TYPE=C", "SL_CODE=1", "COA_CODE=1", "CURRENCY_CODE=PKR", "EXCHANGE_RATE=2", "DEBIT_BASE_CURR=" + debit, "CREDIT_BASE_CURR=" + credit,
                "DEBIT_FOREIGN_CURR=", "CREDIT_FOREIGN_CURR=" };
        }

        /// <summary>The columns of a benefit rate of sub product 1, benefit 1 (male non-smoker, active).</summary>
        static string[] BenefitRate(int product, string code, string sumInsuredTo, string ageTo, string rate)
        {
            // SUM_INSURED_FROM and AGE_FROM are sent empty, and the benefit rate case expects both
            // lower bounds to be derived.
            return new[] { "ORG_ID=1", "MAIN_PRODUCT_CODE=" + product, "SUB_PRODUCT_CODE=1", "BENEFIT_CODE=1", "RATE_CODE=" + code, "SUM_INSURED_FROM=",
                "SUM_INSURED_TO=" + sumInsuredTo, "AGE_FROM=", "AGE_TO=" + ageTo, "ACTIVE=Y", "GENDER=M", "SMOKER_TYPE=N", "RATE=" + rate };
        }

        /// <summary>The columns of a rate of treaty detail 1, benefit 1 (male non-smoker, active).</summary>
        static string[] TreatyRate(string treaty, string code, string sumInsuredTo, string rate)
        {
            // The order of this array matters: the treaty rate case overwrites index 8, the GENDER
            // entry, to build a female rate.
            return new[] { "ORG_ID=1", "TREATY_CODE=" + treaty, "TREATY_DETAIL_CODE=1", "BENEFIT_CODE=1", "RATE_CODE=" + code, "SUM_INSURED_FROM=",
                "SUM_INSURED_TO=" + sumInsuredTo, "ACTIVE=Y", "GENDER=M", "SMOKER_TYPE=N", "RATE=" + rate };
        }
    }
}
