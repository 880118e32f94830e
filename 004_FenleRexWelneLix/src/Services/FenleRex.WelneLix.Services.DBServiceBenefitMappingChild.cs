/*
 * Before a benefit mapping row is saved, rejects it when it is itself a basic benefit
 * (MAPPING_TYPE "B") and GLAS_SUB_PROD_BENEFIT_MAP_T already has a "B" row for the same ORG_ID,
 * MAIN_PRODUCT_CODE and SUB_PRODUCT_CODE. Rows of any other mapping type pass without limit.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceBenefitMappingChild : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string orgID = GetColumnValue(record, "ORG_ID")?.Replace("'", "''");
            string mainProdCode = GetColumnValue(record, "MAIN_PRODUCT_CODE")?.Replace("'", "''");
            string subProdCode = GetColumnValue(record, "SUB_PRODUCT_CODE")?.Replace("'", "''");
            string querycount = "Select  MAPPING_TYPE from GLAS_SUB_PROD_BENEFIT_MAP_T ";
            querycount = querycount + " where ORG_ID='" + orgID + "' and MAIN_PRODUCT_CODE='" + mainProdCode + "' and SUB_PRODUCT_CODE='" + subProdCode + "' ";
            querycount += " AND MAPPING_TYPE='B'";
            DataTable dt = DB.ExecuteQuery(querycount);
            // The lookup always runs, but its result only matters when the incoming row is type
            // "B"; it does not go through the passed command.
            if (dt.Rows.Count > 0 && GetColumnValue(record, "MAPPING_TYPE") == "B")
            {
                throw new CustomException("Basic Benefit already Exists in current document");
            }
            
        }
    }
}
