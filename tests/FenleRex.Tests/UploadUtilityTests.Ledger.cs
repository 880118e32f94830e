/*
 * Supplies the ledger upload cases: each Setup pairs a sheet name with its header row and one data
 * row, and its Row call names the table and the column values by which the uploaded row is looked
 * for afterwards.
 */
using System.Collections.Generic;

namespace FenleRex.Tests
{
    public partial class UploadUtilityTests
    {
        /// <summary>Setups of ZealUploadUtilityService.cs.</summary>
        static IEnumerable<Setup> SetupsOfLedger()
        {
            yield return new Setup("Voucher Type", R("Description", "Type", "Payment type", "Auto tag", "Active"), R("Upload test voucher", "UTV", "N", "N", "Y"))
                .Row("GL_VOUCHER_TYPE_T", "ORG_ID", 1, "VOUCHER_TYPE", "UTV");
            yield return new Setup("Cost Center Setup", R("Code", "Description", "Auto tag", "Active"), R("9901", "Upload test cost center", "N", "Y"))
                .Row("TK_COST_CENTER_SETUP_T", "ORG_ID", 1, "COST_CENTER_CODE", "9901");
        }
    }
}
