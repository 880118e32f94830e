/*
 * Guards the benefit rows of a document before insert: a document may hold one basic benefit
 * (BENEFIT_TYPE 'B'), and riders ('R') are accepted only once that basic benefit exists.
 * BeforeSave looks up any existing 'B' row in GLAS_DOC_BENEFIT_T for the document and throws a
 * CustomException to stop the save when either rule is broken.
 */
using System.Data;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceDocBenefitChild : DBService
    {
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            //Selecting Basic Benefit
            string sql = "Select  BENEFIT_TYPE from GLAS_DOC_BENEFIT_T ";
            sql += " where ";
            // PMDService.GetDocPK supplies the condition that limits the lookup to the current
            // document.
            sql += PMDService.GetDocPK(record);
            sql += " AND BENEFIT_TYPE='B'";
            DataTable dt = DB.ExecuteQuery(sql);

            //Basic Benefit Once Selected , Cannot be selected again
            if (dt.Rows.Count > 0)
            {
                // Example: one 'B' row exists and the new row is 'B', so it is rejected; a new 'R'
                // row with that 'B' present passes.
                if (GetColumnValue(record, "BENEFIT_TYPE") == "B")
                {
                    throw new CustomException("Basic Benefit already Exists in current document");
                }
            }

            //Basic Benefit Should Not Null if Rider is false
            if (dt.Rows.Count == 0)
            {
                // With no basic row, an 'R' is rejected while a 'B' passes; any other type value
                // passes both checks.
                if (GetColumnValue(record, "BENEFIT_TYPE") == "R")
                {
                    throw new CustomException("First select Basic Benefit in current document then you can add Rider.");
                }
            }
        }

        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            string sql = "Select  * from GLAS_DOC_INSURED_BENEFIT_T ";
            sql += " where ";
            sql += PMDService.GetDocPK(record);
            sql += "AND BENEFIT_CODE =" + GetColumnValue(record, "BENEFIT_CODE");
        } 
    }
}
