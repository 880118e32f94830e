/*
 * Assigns a new interview number and reference before an interview is saved. BeforeSave builds a
 * RecInterviewModel from the record's ORG_ID and INTERVIEW_ID, replaces INTERVIEW_ID with the
 * number from GetNewInterviewNumber and writes it back. It then stores the reference from
 * GetNewInterviewRef in INTERVIEW_REFERENCE_NO.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services
{
    // DBService class
    public class DBServiceChildRecInterview : DBService
    {
        // BeforeSave
        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String orgId = GetColumnValue(record, "ORG_ID");
            String interviewId = GetColumnValue(record, "INTERVIEW_ID");
            RecInterviewModel model = new RecInterviewModel();
            // Convert.ToInt32 gives 0 for a null ORG_ID but throws FormatException on an empty or
            // non-numeric one.
            model.OrgId = Convert.ToInt32(orgId);
            model.INTERVIEW_ID = interviewId;
            model.INTERVIEW_ID = DocHeaderUtility.GetNewInterviewNumber(model, command);
            SetColumnValue(record, "INTERVIEW_ID", model.INTERVIEW_ID);
            // The reference is requested while the model already holds the new interview number.
            String refNo = DocHeaderUtility.GetNewInterviewRef(model, "INTERVIEW_REF_NO");
            
            SetColumnValue(record, "INTERVIEW_REFERENCE_NO", refNo);
           
        }
        
    }
}
