namespace FenleRex.WelneLix.Services
{
    using System;
    using System.Linq;
    using System.Text;
    using FenleRex.DordaTia.Models;
    using FenleRex.DordaTia.Services;
    using FenleRex.DordaTia.Utils;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Data.SqlClient;
    using Oracle.ManagedDataAccess.Client;
    

    /// <summary>
    /// Rejects a category code already mapped to the same org, main product and sub product.
    /// </summary>
    public class DBServiceChildProductMapping : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {

            if (!CheckCategory(record,command))
            {
                throw new CustomException("Duplicate Category Not Allowed ");
            }
            
             
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            if (!CheckCategory(record, command, GetColumnValue(record, "PRODUCT_ID")))
            {
                throw new CustomException("Duplicate Category Not Allowed ");
            }
        }
        /// <summary>
        /// Returns false when a mapping row already exists. All four keys are parsed with
        /// Convert.ToInt32, so an empty or non-numeric value throws before any query runs. The
        /// query runs without the save command. On update the row being edited (its PRODUCT_ID) is
        /// excluded, so it does not find itself.
        /// </summary>
        public bool CheckCategory(SaveDataModel record, OracleCommand command, string productId = null)
        {
            
            int orgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            int mainProduct = Convert.ToInt32(GetColumnValue(record, "MAIN_PRODUCT_CODE"));
            int subProduct = Convert.ToInt32(GetColumnValue(record, "SUB_PRODUCT_CODE"));
            int catCode = Convert.ToInt32(GetColumnValue(record, "CATEGORY_CODE"));
            StringBuilder sb = new StringBuilder("SELECT CATEGORY_CODE FROM IL_PRODUCT_CATEGORIES_MAP_T WHERE ORG_ID = ").Append(orgId).Append(" AND MAIN_PRODUCT_CODE = ").Append(mainProduct).Append(" AND SUB_PRODUCT_CODE = ").Append(subProduct).Append("AND CATEGORY_CODE = ").Append(catCode);
            OracleParameter[] param = null;
            if (!string.IsNullOrEmpty(productId))
            {
                sb.Append(" AND PRODUCT_ID <> :PRODUCT_ID");
                param = new[] { new OracleParameter("PRODUCT_ID", productId) };
            }
            DataTable dtChecks = DB.ExecuteQuery(sb.ToString(), param);
            if (dtChecks.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(dtChecks.Rows[0][0].ToString()))
                {
                    return false;   
                }
            }
            return true;

        }


    }
}
