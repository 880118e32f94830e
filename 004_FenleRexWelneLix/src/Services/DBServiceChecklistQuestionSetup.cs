/*
 * Blocks saving or updating a checklist question that has CHILD_QUESTION_ON set to "Y" but no
 * CHILD_QUESTION_ID, by throwing a CustomException from the before-save and before-update hooks.
 * Both hooks repeat the same check, so a change to the rule must be made in both.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChecklistQuestionSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)

        {
            string childQOn = GetColumnValue(record, "CHILD_QUESTION_ON");
            string chQID = GetColumnValue(record, "CHILD_QUESTION_ID");
            // Only the exact value "Y" triggers the check; "y", "N", empty or null skip it and the
            // dependent question may stay blank.
            if (!string.IsNullOrEmpty(childQOn) && childQOn == "Y")
            {
                if (string.IsNullOrEmpty(chQID))
                {
                    throw new CustomException("Please Enter Dependent Question");
                }
            }
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string childQOn = GetColumnValue(record, "CHILD_QUESTION_ON");
            string chQID = GetColumnValue(record, "CHILD_QUESTION_ID");
            if (!string.IsNullOrEmpty(childQOn) && childQOn == "Y")
            {
                if (string.IsNullOrEmpty(chQID))
                {
                    throw new CustomException("Please Enter Dependent Question");
                }
            }
        }
    }
}
