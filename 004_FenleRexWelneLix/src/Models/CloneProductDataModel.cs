/*
 * Carries what a product clone needs: Oracle parameter arrays for the old and new product,
 * primary-key columns and values as strings, and a list of columns to ignore.
 */
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;

namespace FenleRex.WelneLix.Models
{
    /// <summary>
    /// CloneProductModel Class
    /// </summary>
    public class CloneProductDataModel
    {
        public OracleParameter[] OldProductParam { get; set; }
        public OracleParameter[] NewProductParam { get; set; }
        public string PKCols { get; set; }
        public string PKVals { get; set; }
        public List<string> IgnoredCols { get; set; }
    }
}
