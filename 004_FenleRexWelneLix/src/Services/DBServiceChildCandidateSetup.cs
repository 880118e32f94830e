/*
 * Rejects a candidate save when the candidate table already holds a row with the same ORG_ID and
 * CNIC. BeforeSave reads both values from the record, counts matching rows with a bound-parameter
 * query inside the caller's command, and throws CustomException when the count is above zero.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services
{
    // DBService class
    public class DBServiceChildCandidateSetup : DBService
    {
        
        // BeforeSave
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            String cnic = GetColumnValue(record, "CNIC");
            String orgId = GetColumnValue(record, "ORG_ID");


            String cnicExistingCandidate = "select count(*) from candidate a ";
            cnicExistingCandidate = cnicExistingCandidate + "WHERE a.ORG_ID=:ORG_ID ";
            cnicExistingCandidate = cnicExistingCandidate + " and a.CNIC=:CNIC ";

            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", orgId),
                new OracleParameter("CNIC", cnic)
            };

            // count(*) always returns exactly one row, so Rows[0][0] is always present. Any
            // existing candidate with this ORG_ID and CNIC blocks the save, whichever record it
            // belongs to.
            Int32 countCnic= Convert.ToInt32(DB.ExecuteQuery(cnicExistingCandidate, parameters, command).Rows[0][0]);
            if (countCnic > 0)
            {
                throw new CustomException("Candidate already exists with same CNIC");
            }
            



        }


        
        
    }
}
