/*
 * Fills in receipt numbering on a provisional receipt header before its first save; there is no
 * update hook. KNOCKOFF_DATE is split on "/", with the third part stored as PR_YEAR and the second
 * as PR_MONTH. These are set on the model before the receipt number and reference lookups receive
 * it.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Models.GLApp;

namespace FenleRex.WelneLix.Services
{
	public class DBServiceChildProvisionalReceiptHeader : DBService
	{
		public override void BeforeSave(SaveDataModel record, OracleCommand command)
		{

			ProvisionalReceiptHeaderModel PRH = new ProvisionalReceiptHeaderModel()
			{
				ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID")),
				BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID")),
				KNOCKOFF_DATE = GetColumnValue(record, "KNOCKOFF_DATE"),
			};

			string dt = GetColumnValue(record, "KNOCKOFF_DATE");
			// A date with fewer than three slash-separated parts throws IndexOutOfRangeException
			// here, before any numbering is done.
			string[] strArr = dt.Split(Convert.ToChar("/"));
			SetColumnValue(record, "PR_YEAR", strArr[2]);
			SetColumnValue(record, "PR_MONTH", strArr[1]);
			PRH.PR_YEAR = strArr[2];
			PRH.PR_MONTH = strArr[1];
			PRH.RECEIPT_NO = Convert.ToInt32(VoucherHeaderUtility.GetNewPRNo(PRH, command));
			// The new receipt number is also exposed through record.MaxValue, as well as the
			// RECEIPT_NO column.
			record.MaxValue = PRH.RECEIPT_NO;
			PRH.PR_REF_NO = VoucherHeaderUtility.GetPRRefNo(PRH, "PR_REFERENCE", command);

			SetColumnValue(record, "RECEIPT_NO", PRH.RECEIPT_NO.ToString());
			SetColumnValue(record, "PR_REF_NO", PRH.PR_REF_NO);


		}
	

	}
}
