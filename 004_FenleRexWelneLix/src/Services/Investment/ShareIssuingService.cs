/*
 * Reads a company's addresses from INV_ShareIssuingAddress_T, matched on organization, application
 * and company code from the ShareIssuing model, with each value quoted through SqlText.
 */
using System;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.Investment;

namespace FenleRex.WelneLix.Services.Investment
{
    public class ShareIssuingService
    {
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        public DataTable GetShareIssuingAddress(ShareIssuing model)
        {
            // Address_Type 'O' and 'R' become labels in AddressType; any other code, including
            // null, yields ''.
            string SQL = "Select ORG_ID,Application_ID,Company_Code,Serial_No,Address, COUNTRY_CODE,STATE_CODE, CITY_CODE, CASE WHEN Address_Type='O' THEN 'Office' WHEN  Address_Type='R' THEN 'Residental' ELSE '' END AddressType from INV_ShareIssuingAddress_T where ORG_ID='" + SqlText(model.ORG_ID) + "' and Application_ID='" + SqlText(model.APPLICATION_ID) + "' and Company_Code='" + SqlText(model.CompanyCode) + "'";
            return DB.ExecuteQuery(SQL);
        }

    }
}
