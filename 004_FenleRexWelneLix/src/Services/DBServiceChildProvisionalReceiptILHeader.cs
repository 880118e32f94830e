/*
 * Does the same as the GL provisional receipt header but for the IL variant. The model also
 * carries APPLICATION_ID, and numbering uses the IL lookups with the "IL_PR_REFERENCE" key.
 * PR_YEAR and PR_MONTH come from the third and second "/"-separated parts of KNOCKOFF_DATE and
 * must be set before the lookups run.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Models.GLApp;

namespace FenleRex.WelneLix.Services
{
	public class DBServiceChildProvisionalReceiptILHeader : DBService
	{
		public override void BeforeSave(SaveDataModel record, OracleCommand command)
		{

			ProvisionalReceiptILHeaderModel PRH = new ProvisionalReceiptILHeaderModel()
			{
				ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID")),
				BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID")),
				APPLICATION_ID = Convert.ToInt32(GetColumnValue(record, "APPLICATION_ID")),
				KNOCKOFF_DATE = GetColumnValue(record, "KNOCKOFF_DATE"),
			};

			string dt = GetColumnValue(record, "KNOCKOFF_DATE");
			string[] strArr = dt.Split(Convert.ToChar("/"));


			SetColumnValue(record, "PR_YEAR", strArr[2]);
			SetColumnValue(record, "PR_MONTH", strArr[1]);

			PRH.PR_YEAR = strArr[2];
			PRH.PR_MONTH = strArr[1];

			PRH.RECEIPT_NO = Convert.ToInt32(VoucherHeaderUtility.GetNewPRILNo(PRH, command));
			// The new receipt number is also exposed through record.MaxValue, and is then written
			// back to RECEIPT_NO with the reference number.
			record.MaxValue = PRH.RECEIPT_NO;
			PRH.PR_REF_NO = VoucherHeaderUtility.GetPRILRefNo(PRH, "IL_PR_REFERENCE", command);

			SetColumnValue(record, "PR_REF_NO", PRH.PR_REF_NO);

			SetColumnValue(record, "RECEIPT_NO", PRH.RECEIPT_NO.ToString());
		}
	}
}
