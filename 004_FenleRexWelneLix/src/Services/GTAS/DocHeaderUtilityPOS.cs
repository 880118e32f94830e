using System;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GTAS;
using Oracle.ManagedDataAccess.Client;
namespace FenleRex.WelneLix.Services.GTAS
{
    public class DocHeaderUtilityPOS
    {
        /// <summary>
        /// The keys are assigned before GetWhereParams is read, because that property supplies both
        /// the WHERE text and the parameter values passed to DB.ExecuteQuery.
        /// </summary>
        public static DocumentHeaderModelPOS GetDocObj(int OrgId, int ProductId,int QuotationId, OracleCommand command)
        {
            DocumentHeaderModelPOS dHead = new DocumentHeaderModelPOS();
            dHead.OrgId = OrgId;
            dHead.ProductId = ProductId;
            dHead.QuotationId = QuotationId;
            StringBuilder strSql = new StringBuilder("select ");
            strSql.Append("ORG_ID,PRODUCT_ID,QUOTATION_ID,HOUSE_NUMBER,POSTAL_CODE,OWN_HOME,COVER_TYPE,PROPERTY_TYPE,NO_OF_BEDROOM,NO_OF_BATHROOM,");
            strSql.Append("NO_OF_OTHR_ROOM,");
            // Oracle converts the dates to text with to_char, so BUILD_DATE, COVER_START_DATE and
            // INSURED_DOB reach the model as strings in DateFormats.DD_MM_YYYY and need no parsing
            // here. Each alias keeps the column name that the mapping below reads.
            strSql.Append("to_char(BUILD_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') BUILD_DATE,");
            strSql.Append("to_char(COVER_START_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') COVER_START_DATE,");
            // INSURED_DOB ends with a space rather than a comma, which is why the next fragment
            // starts with one.
            strSql.Append("to_char(INSURED_DOB,'").Append(DateFormats.DD_MM_YYYY).Append("') INSURED_DOB ");
            strSql.Append(",EXTERNAL_WALL_MADE,ROOF_MADE,ROOF_FLAT_PERCENT,HOME_FLOODED,LAND_SLIPPED,LISTED_BUILDING,NO_OF_PERSON_18_AND_ABOVE,");
            strSql.Append("NO_OF_PERSON_BELOW_18,AT_HOME_TIME,BUSINESS_DONE_AT_HOME,CLAIM_IN_LAST_5YEARS,NO_CLAIM_PERIOD_BUILDING,NO_CLAIM_PERIOD_CONTENT,INSURED_TITLE,INSURED_FIRST_NAME,");
            strSql.Append("INSURED_SUR_NAME,EMPLOYMENT_STATUS,IS_JOINT_POLICY_HOLDER,IS_INTERESTED_PARTY,PAYMENT_MODE,EMAIL_ADDRESS,MOBILE_NUMBER,PROMOTIONAL_CODE,TOTAL_AMOUNT");
            strSql.Append(" from GT_POS_MASTER_T ");
            strSql.Append(DB.GetWhereFromParam(dHead.GetWhereParams));
            var dt = DB.ExecuteQuery(strSql.ToString(), dHead.GetWhereParams, command);
            // Only the first returned row is read. An empty result throws a plain Exception with
            // the text "Document not Found", so callers never get back a model with only its keys
            // filled.
            if (dt.Rows.Count>0)
            {
                var dr = dt.Rows[0];
                dHead.HouseNo = dr["HOUSE_NUMBER"].ToString();
                dHead.PostalCode = dr["POSTAL_CODE"].ToString();
                dHead.OwnHome = dr["OWN_HOME"].ToString();              
                dHead.CoverStartDate = dr["COVER_START_DATE"].ToString();
                dHead.PropertyType = dr["PROPERTY_TYPE"].ToString().ToInt32();
                dHead.NoOfBedRooms = dr["NO_OF_BEDROOM"].ToString().ToInt32();
                dHead.NoOfBathRooms = dr["NO_OF_BATHROOM"].ToString().ToInt32();
                dHead.NoOfOtherRooms = dr["NO_OF_OTHR_ROOM"].ToString().ToInt32();
                dHead.BuildDate = dr["BUILD_DATE"].ToString();
                dHead.ExternalWallMade = dr["EXTERNAL_WALL_MADE"].ToString();
                dHead.RoofMade = dr["ROOF_MADE"].ToString();
                dHead.RoofFlatPercent = dr["ROOF_FLAT_PERCENT"].ToString().ToDouble();
                dHead.HomeFlooded = dr["HOME_FLOODED"].ToString();
                dHead.LandSlipped = dr["LAND_SLIPPED"].ToString();
                dHead.ListedBuilding = dr["LISTED_BUILDING"].ToString();
                dHead.NoOfPersons18AndAbove = dr["NO_OF_PERSON_18_AND_ABOVE"].ToString().ToInt32();
                dHead.NoOfPersonsBelow18 = dr["NO_OF_PERSON_BELOW_18"].ToString().ToInt32();
                dHead.AtHomeTime = dr["AT_HOME_TIME"].ToString().ToInt32();
                dHead.BusinessDoneAtHome = dr["BUSINESS_DONE_AT_HOME"].ToString().ToInt32();
                dHead.ClaimInLast5Years = dr["CLAIM_IN_LAST_5YEARS"].ToString();
                dHead.NoClaimPeriodBuilding = dr["NO_CLAIM_PERIOD_BUILDING"].ToString().ToInt32();
                dHead.NoClaimPeriodContent = dr["NO_CLAIM_PERIOD_CONTENT"].ToString().ToInt32();
                dHead.InsuredTitle = dr["INSURED_TITLE"].ToString().ToInt32();
                dHead.InsuredFirstName = dr["INSURED_FIRST_NAME"].ToString();
                dHead.InsuredLastName = dr["INSURED_SUR_NAME"].ToString();
                dHead.InsuredDOB = dr["INSURED_DOB"].ToString();
                dHead.EmploymentStatus = dr["EMPLOYMENT_STATUS"].ToString();
                dHead.IsJointPolicyHolder = dr["IS_JOINT_POLICY_HOLDER"].ToString();
                dHead.IsInterestedParty = dr["IS_INTERESTED_PARTY"].ToString();
                dHead.PaymentMode = dr["PAYMENT_MODE"].ToString();
                dHead.EmailAddress = dr["EMAIL_ADDRESS"].ToString();
                dHead.MobileNo = dr["MOBILE_NUMBER"].ToString();
                dHead.PromotionalCode = dr["PROMOTIONAL_CODE"].ToString();
                dHead.TotalAmount = dr["TOTAL_AMOUNT"].ToString().ToDouble();
            }
            else
                throw new Exception("Document not Found");
            return dHead;
        }
    }
}
