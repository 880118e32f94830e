/*
 * After a feedback record is saved or updated with FEEDBACK_STATUS "S", sets the record's Message
 * to a submission notice. Any other status leaves Message unchanged.
 */
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildEmployeeFinalFeedback : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            if (GetColumnValue(record, "FEEDBACK_STATUS") == "S")
            {
                record.Message = "Feedback submitted successfuly.";
            }
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            // Applies the same rule as the after-save hook, so both insert and update report the
            // submission.
            if (GetColumnValue(record, "FEEDBACK_STATUS") == "S")
            {
                record.Message = "Feedback submitted successfuly.";
            }
        }
    }
}
