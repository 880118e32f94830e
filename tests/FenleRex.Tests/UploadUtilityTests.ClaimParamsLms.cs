/*
 * Lists the upload setups for loss types, tariffs, claim reasons, LMS courses and quizzes, expense
 * and loading setups, exclusions, conditions, rate types, riders and reinsurers. The codes for
 * these setups are generated, so most checked rows are found by a title or description that
 * carries the "Upload test 4" marker. The LMS setups instead take their parent course, quiz and
 * question ids from ExtraUploadValues or from an id cell, and those ids are checked. Cells may be
 * numbers or null as well as text, because R takes them as objects.
 */
using System.Collections.Generic;

namespace FenleRex.Tests
{
    public partial class UploadUtilityTests
    {
        /// <summary>Setups of ZealUploadUtilityService.LossTypesAndLMS.cs and ZealUploadUtilityService.RidersAndRates.cs (claim parameters, GLAS setups, LMS). Their codes are
        /// generated (MAX + 1), so each row is keyed by its own text. Accounting Matrix Setup is left out: its code
        /// takes to_number(MAX(MATRIX_ID)) over the matrices' text ids (ULIP_STAMP_DUTY ...) and stops there.</summary>
        static IEnumerable<Setup> SetupsOfClaimParamsLms()
        {
            // The extra value "30" is the application the loss type is filed under, and it is
            // checked as APPLICATION_ID.
            yield return new Setup("Loss Type Setup", R("Title", "Abbreviation", "Short Name", "Loss Nature", "Remarks"),
                    R("Upload test 4 loss type", "UT4", "UT4 loss", "N", "Upload test 4"))
                .With("ExtraUploadValues", "30")
                .Row("GP_LOSS_TYPE_SETUP_T", "ORG_ID", 1, "APPLICATION_ID", "30", "TITLE", "Upload test 4 loss type");
            // Only the title is checked. The contact and email cells are uploaded as they are.
            yield return new Setup("Tariff Setup", R("Title", "Short Name", "Address", "Telephone", "Contact Person", "Email", "Active", "Remarks"),
                    R("Upload test 4 tariff", "UT4 tariff", "1 Test Street", "0300-9400000", "Upload test 4 contact", "ut4@example.com", "Y", "Upload test 4"))
                .Row("TARIFF_SETUP_T", "ORG_ID", 1, "TITLE", "Upload test 4 tariff");
            // The display order is given as the number 94 instead of as text. That number also
            // marks the other display and print orders of this group.
            yield return new Setup("Claim Reopen Setup", R("Title", "Short Name", "Display Order", "Active", "Description"),
                    R("Upload test 4 reopen", "UT4 reopen", 94, "Y", "Upload test 4"))
                .Row("CLAIM_REOPEN_REASON_SETUP_T", "ORG_ID", 1, "TITLE", "Upload test 4 reopen");
            // The person id comes from the data row and the course id comes from the extra value.
            // Both are 9401, and both are checked.
            yield return new Setup("Course Team", R("Person Id", "Person Name", "Designation", "Teacher"),
                    R(9401, "Upload test 4 person", "Trainer", "Y"))
                .With("ExtraUploadValues", "9401")
                .Row("LMS_COURSE_TEAM_T", "ORG_ID", 1, "COURSE_ID", 9401, "PERSON_ID", 9401);
            // The two extra values are the course and the quiz, in that order. The question itself
            // is found by its text.
            yield return new Setup("Quizz Question", R("Question", "Question Type", "Score", "Order"),
                    R("Upload test 4 question", "MCQ", 5, 1))
                .With("ExtraUploadValues", "9401,9401")
                .Row("LMS_QUIZZ_QUESTION_T", "ORG_ID", 1, "COURSE_ID", 9401, "QUIZZ_ID", 9401, "QUEST_DESCRIPTION", "Upload test 4 question");
            // The question id comes from the data row and the course and quiz come from the extra
            // values. All three are 9401, so the answer lands under the question of the quiz
            // above.
            yield return new Setup("Question Answers", R("Question Id", "Answer", "Is Correct"),
                    R(9401, "Upload test 4 answer", "Y"))
                .With("ExtraUploadValues", "9401,9401")
                .Row("LMS_QUESTION_ANSWER_T", "ORG_ID", 1, "COURSE_ID", 9401, "QUIZZ_ID", 9401, "QUESTION_ID", 9401, "ANSWER_DESCRIPTION", "Upload test 4 answer");
            // The Course cell is left blank: a course id must exist in LMS_COURSE_T (ValidateCourse), and no course is seeded.
            yield return new Setup("Question Bank Questions", R("Question", "Question Type", "Score", "Order", "Course"),
                    R("Upload test 4 bank question", "MCQ", 5, 1, null))
                .Row("LMS_QUESTION_BANK_T", "ORG_ID", 1, "QUEST_DESCRIPTION", "Upload test 4 bank question");
            // Unlike the quiz answers, no extra values are passed. The question id 9401 in the
            // data row is the only parent key checked.
            yield return new Setup("Question Bank Answers", R("Question Id", "Answer", "Is Correct"),
                    R(9401, "Upload test 4 bank answer", "Y"))
                .Row("LMS_QUESTION_BANK_ANSWER_T", "ORG_ID", 1, "QUESTION_ID", 9401, "ANSWER_DESCRIPTION", "Upload test 4 bank answer");

            // The row is found by title, like the reopen reason above, with the same five columns.
            yield return new Setup("Claim Cancallation Reason Setup", R("Title", "Short Name", "Display Order", "Active", "Description"),
                    R("Upload test 4 cancellation", "UT4 cancel", 94, "Y", "Upload test 4"))
                .Row("CLAIM_CANCE_REASONS_SETUP_T", "ORG_ID", 1, "TITLE", "Upload test 4 cancellation");
            // With only three columns, no display order or active flag is uploaded.
            yield return new Setup("Claim Reporting Channel Setup", R("Title", "Short Name", "Description"),
                    R("Upload test 4 channel", "UT4 channel", "Upload test 4"))
                .Row("CLAIM_REPORTING_CHANNEL_T", "ORG_ID", 1, "TITLE", "Upload test 4 channel");
            // This setup uses the same column layout and display order 94 as the claim reopen and
            // cancellation setups.
            yield return new Setup("Medical Expense Setup", R("Title", "Short Name", "Display Order", "Active", "Description"),
                    R("Upload test 4 medical expense", "UT4 med", 94, "Y", "Upload test 4"))
                .Row("MED_EXPENSE_CODE_SETUP_T", "ORG_ID", 1, "TITLE", "Upload test 4 medical expense");
            // The loading percent is given as the number 9.4. Only the description is checked.
            yield return new Setup("Expense Margin Setup", R("Margin Description", "Loading Percent", "Active"),
                    R("Upload test 4 margin", 9.4, "Y"))
                .Row("GLAS_EXPENSE_MARGIN_SETUP_T", "ORG_ID", 1, "MARGIN_DESC", "Upload test 4 margin");
            // The payment mode "U4" is both the uploaded key and the check. The rate of 9.4 and
            // the flat amount of 94 are not checked.
            yield return new Setup("Payment Mode Loading Setup", R("Payment Mode", "Loading Rate", "Flat Amount"),
                    R("U4", 9.4, 94))
                .Row("GLAS_PAYMENT_MODE_LOAD_T", "ORG_ID", 1, "PAYMENT_MODE", "U4");
            // The exclusion and condition setups below share one layout: a description, the active
            // flag, quotation and policy texts, and print order 94.
            yield return new Setup("Exclusion Setup", R("Exclusion Description", "Active", "Exclusion Text Quotation", "Exclusion Text Policy", "Print Order"),
                    R("Upload test 4 exclusion", "Y", "Upload test 4 quotation text", "Upload test 4 policy text", 94))
                .Row("TK_EXCLUSION_SETUP_T", "ORG_ID", 1, "EX_DESC", "Upload test 4 exclusion");
            yield return new Setup("Condition Setup", R("Condition Description", "Active", "Condition Text Quotation", "Condition Text Policy", "Print Order"),
                    R("Upload test 4 condition", "Y", "Upload test 4 quotation text", "Upload test 4 policy text", 94))
                .Row("TK_CONDITION_SETUP_T", "ORG_ID", 1, "CN_DESC", "Upload test 4 condition");
            // The code stores the second column as TYPE_DESC (the first is read and not used), so both hold the description.
            yield return new Setup("Rate Type Setup", R("Type Description", "Mortality Rate Active", "Active"),
                    R("Upload test 4 rate type", "Upload test 4 rate type", "Y"))
                .Row("TK_RATE_TYPE_SETUP_T", "ORG_ID", 1, "TYPE_DESC", "Upload test 4 rate type");
            // The rate header spans one year, from 01/01/2026 to 31/12/2026. It is found by its
            // name.
            yield return new Setup("Mortality Rate Setup", R("Rate Name", "Effective Start Date", "Effective End Date"),
                    R("Upload test 4 mortality rate", "01/01/2026", "31/12/2026"))
                .Row("TK_MORTALITY_RATE_HD_T", "ORG_ID", 1, "RATE_NAME", "Upload test 4 mortality rate");
            // The rider code cell, "9401", is uploaded but not checked. The row is found by its
            // description.
            yield return new Setup("Rider Setup", R("Rider Code", "Rider Description", "Rate", "Rate Type", "Active"),
                    R("9401", "Upload test 4 rider", 9.4, "P", "Y"))
                .Row("TK_RIDER_SETUP_T", "ORG_ID", 1, "DESCRIPTION", "Upload test 4 rider");
            // The last setup of this group is found by description, like most of the
            // generated-code setups above.
            yield return new Setup("Reinsurer Setup", R("Description", "Short Description", "Active"),
                    R("Upload test 4 reinsurer", "UT4 reins", "Y"))
                .Row("GLAS_REINSURER_SETUP_T", "ORG_ID", 1, "DESCRIPTION", "Upload test 4 reinsurer");
        }
    }
}
