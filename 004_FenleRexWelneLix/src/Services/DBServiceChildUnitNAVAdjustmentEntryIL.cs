/*
 * Validates a unit NAV adjustment entry and, on update, rewrites its detail rows in
 * IL_NIV_ADJUSTMENT_DTL_T. Save only checks that REQUEST_DATE is not after PROCESS_DATE. Update
 * also builds the header document object, and then InsertUnitNAVAdjustments reads the regular and
 * adhoc detail arrays as JSON from custom_field3 and custom_field4. Each array must sum to its
 * header total, in units or NIV amount depending on ADJUSTMENT_TYPE, before the stored details of
 * that allocation type are deleted and the array is inserted row by row. All statements go through
 * the caller's OracleCommand.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildUnitNAVAdjustmentEntryIL : DBService
    {
        /// <summary>
        /// On first save only the dates are checked, and this hook writes no detail rows.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateDates(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // The document object supplies the WHERE condition that the delete helpers use to find
            // this entry's existing detail rows, so it is built before any detail is replaced.
            UnitNAVAdjustmentEntryILModel unitNAVDocObj = DocHeaderUtilityILAS.GetUnitNavDocObjForDBService(record);
            ValidateDates(record, command);
            InsertUnitNAVAdjustments(record, unitNAVDocObj, command);
        }

        public void ValidateDates(SaveDataModel record, OracleCommand command)
        {
            var processDate = GetColumnValue(record, "PROCESS_DATE");
            var requestDate = GetColumnValue(record, "REQUEST_DATE");


            // Both values are parsed day-first with the pattern dd/MM/yyyy, and .Value assumes the
            // parse produced a date.
            DateTime PROCESS_DATE = processDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime REQUEST_DATE = requestDate.ToDateTime("dd/MM/yyyy").Value;

            // Equal dates pass, and only a process date earlier than the request date is rejected.
            if (PROCESS_DATE < REQUEST_DATE)
            {
                throw new CustomException("Request Date must be Less than or equal to Process Date");
            }

        }
        /// <summary>
        /// Chooses unit mode when ADJUSTMENT_TYPE is "U" and amount mode for any other value. In
        /// each mode a group is processed only when its JSON field is non-empty and its header
        /// total is non-zero, so a group left blank or zero keeps its stored detail rows untouched.
        /// </summary>
        private void InsertUnitNAVAdjustments(SaveDataModel record, UnitNAVAdjustmentEntryILModel doc, OracleCommand command)
        {
            string SysDate = DBSyntax.GetSysdateSyntax();
            List<int> regualrFundInts = new List<int>();
            List<int> fundInts = new List<int>();
            var AdjustmentType = GetColumnValue(record, "ADJUSTMENT_TYPE");
            double totalUnitRegularAdjustments = 0;
            double totalUnitAdhocAdjustments = 0;
            double totalAmountRegularAdjustments = 0;
            double totalAmountAdhocAdjustments = 0;
            DocAllocationService allocationService = new DocAllocationService();

            if (AdjustmentType == "U")
            {
                // At least one of the two header totals must be filled, and an empty header value
                // is treated as 0 below.
                if (string.IsNullOrEmpty(GetColumnValue(record, "NIV_ADJUSTMENT_UNITS_ADHOC")) && string.IsNullOrEmpty(GetColumnValue(record, "NIV_ADJUSTMENT_UNITS_REGULAR")))
                    throw new CustomException("Please Enter either Regular or Adhoc Unit Adjustment");

                double NIV_ADJUSTMENT_UNITS_ADHOC = 0;
                if (!string.IsNullOrEmpty(GetColumnValue(record, "NIV_ADJUSTMENT_UNITS_ADHOC")))
                    NIV_ADJUSTMENT_UNITS_ADHOC = Convert.ToDouble(GetColumnValue(record, "NIV_ADJUSTMENT_UNITS_ADHOC"));

                double NIV_ADJUSTMENT_UNITS_REGULAR = 0;
                if (!string.IsNullOrEmpty(GetColumnValue(record, "NIV_ADJUSTMENT_UNITS_REGULAR")))
                    NIV_ADJUSTMENT_UNITS_REGULAR = Convert.ToDouble(GetColumnValue(record, "NIV_ADJUSTMENT_UNITS_REGULAR"));

                // Regular details come from custom_field3. A header total of 0 skips the whole
                // group, even when the JSON holds rows.
                if (!string.IsNullOrEmpty(record.custom_field3) && NIV_ADJUSTMENT_UNITS_REGULAR != 0)
                {

                    UnitNAVAdjustmentEntryDetailModel[] UnitNavAdjustmentDetailObjRegular = JsonConvert.DeserializeObject<UnitNAVAdjustmentEntryDetailModel[]>(record.custom_field3);

                    foreach (UnitNAVAdjustmentEntryDetailModel item in UnitNavAdjustmentDetailObjRegular)
                    {
                        totalUnitRegularAdjustments = totalUnitRegularAdjustments + item.FUND_UNITS;

                    }

                    // Each FUND_UNITS value is cast to decimal before summing, so details of 0.1
                    // and 0.2 add to exactly 0.3 and match a header of 0.3, which a double sum of
                    // 0.30000000000000004 would not. Any difference, however small, throws before
                    // anything is deleted.
                    if (UnitNavAdjustmentDetailObjRegular.Sum(i => (decimal)i.FUND_UNITS) != (decimal)NIV_ADJUSTMENT_UNITS_REGULAR)
                        throw new CustomException("Regular Unit Adjustment must be equal to Total No. Of Units");

                    //DELETE REGULAR ADJUSTMENTS
                    DeleteUnitNAVRegularAdjustments(doc, command);

                    //INSERT REGULAR ADJUSTMENTS
                    foreach (UnitNAVAdjustmentEntryDetailModel item in UnitNavAdjustmentDetailObjRegular)
                    {
                        // The duplicate check runs during insertion, after the delete, so rows
                        // inserted before the repeated FUND_CODE have already gone through the
                        // command when the exception is thrown. Regular and adhoc use separate
                        // lists, so one fund may appear once in each.
                        if (regualrFundInts.Contains(item.FUND_CODE))
                            throw new CustomException("Duplicate Fund Found");

                        regualrFundInts.Add(item.FUND_CODE);

                        InsertData(item, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);
                    }

                }


                // Adhoc details come from custom_field4 and follow the same rules as the regular
                // group, checked against NIV_ADJUSTMENT_UNITS_ADHOC.
                if (!string.IsNullOrEmpty(record.custom_field4) && NIV_ADJUSTMENT_UNITS_ADHOC != 0)
                {
                    UnitNAVAdjustmentEntryDetailModel[] UnitNavAdjustmentDetailObjAdhoc = JsonConvert.DeserializeObject<UnitNAVAdjustmentEntryDetailModel[]>(record.custom_field4);
                    foreach (UnitNAVAdjustmentEntryDetailModel item in UnitNavAdjustmentDetailObjAdhoc)
                    {
                        totalUnitAdhocAdjustments = totalUnitAdhocAdjustments + item.FUND_UNITS;


                    }

                    if (UnitNavAdjustmentDetailObjAdhoc.Sum(i => (decimal)i.FUND_UNITS) != (decimal)NIV_ADJUSTMENT_UNITS_ADHOC)
                        throw new CustomException("Adhoc Unit Adjustment must be equal to Total No. Of Units");

                    DeleteUnitNAVAdhocAdjustments(doc, command);

                    //INSERT ADHOC ADJUSTMENTS
                    foreach (UnitNAVAdjustmentEntryDetailModel item in UnitNavAdjustmentDetailObjAdhoc)
                    {
                        if (fundInts.Contains(item.FUND_CODE))
                            throw new CustomException("Duplicate Fund Found");

                        fundInts.Add(item.FUND_CODE);
                        InsertData(item, DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, command);
                    }
                }

            }

            else
            {
                // Amount mode mirrors unit mode, but it reads the NIV_ADJUSTMENT_AMOUNT headers
                // and compares them with FUND_NIV instead of FUND_UNITS.
                if (string.IsNullOrEmpty(GetColumnValue(record, "NIV_ADJUSTMENT_AMOUNT_ADHOC")) && string.IsNullOrEmpty(GetColumnValue(record, "NIV_ADJUSTMENT_AMOUNT_REGULAR")))
                    throw new CustomException("Please Enter either Regular or Adhoc Amount Adjustment");

                double NIV_ADJUSTMENT_AMOUNT_ADHOC = 0;
                if (!string.IsNullOrEmpty(GetColumnValue(record, "NIV_ADJUSTMENT_AMOUNT_ADHOC")))
                    NIV_ADJUSTMENT_AMOUNT_ADHOC = Convert.ToDouble(GetColumnValue(record, "NIV_ADJUSTMENT_AMOUNT_ADHOC"));

                double NIV_ADJUSTMENT_AMOUNT_REGULAR = 0;
                if (!string.IsNullOrEmpty(GetColumnValue(record, "NIV_ADJUSTMENT_AMOUNT_REGULAR")))
                    NIV_ADJUSTMENT_AMOUNT_REGULAR = Convert.ToDouble(GetColumnValue(record, "NIV_ADJUSTMENT_AMOUNT_REGULAR"));

                if (!string.IsNullOrEmpty(record.custom_field3) && NIV_ADJUSTMENT_AMOUNT_REGULAR != 0)
                {
                    UnitNAVAdjustmentEntryDetailModel[] UnitNavAdjustmentDetailObjRegular = JsonConvert.DeserializeObject<UnitNAVAdjustmentEntryDetailModel[]>(record.custom_field3);

                    foreach (UnitNAVAdjustmentEntryDetailModel item in UnitNavAdjustmentDetailObjRegular)
                    {

                        totalAmountRegularAdjustments = totalAmountRegularAdjustments + item.FUND_NIV;
                    }

                    // The same decimal comparison is applied to FUND_NIV, so details of 100.25 and
                    // 49.75 match a header of 150.
                    if (UnitNavAdjustmentDetailObjRegular.Sum(i => (decimal)i.FUND_NIV) != (decimal)NIV_ADJUSTMENT_AMOUNT_REGULAR)
                        throw new CustomException("Regular Adjustment Amount must be equal to Total Net Amount (NIV)");

                    DeleteUnitNAVRegularAdjustments(doc, command);

                    //INSERT REGULAR ADJUSTMENTS
                    foreach (UnitNAVAdjustmentEntryDetailModel item in UnitNavAdjustmentDetailObjRegular)
                    {
                        if (regualrFundInts.Contains(item.FUND_CODE))
                            throw new CustomException("Duplicate Fund Found");

                        regualrFundInts.Add(item.FUND_CODE);
                        InsertData(item, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);
                    }
                }

                if (!string.IsNullOrEmpty(record.custom_field4) && NIV_ADJUSTMENT_AMOUNT_ADHOC != 0)
                {

                    UnitNAVAdjustmentEntryDetailModel[] UnitNavAdjustmentDetailObjAdhoc = JsonConvert.DeserializeObject<UnitNAVAdjustmentEntryDetailModel[]>(record.custom_field4);
                    foreach (UnitNAVAdjustmentEntryDetailModel item in UnitNavAdjustmentDetailObjAdhoc)
                    {

                        totalAmountAdhocAdjustments = totalAmountAdhocAdjustments + item.FUND_NIV;
                    }

                    if (UnitNavAdjustmentDetailObjAdhoc.Sum(i => (decimal)i.FUND_NIV) != (decimal)NIV_ADJUSTMENT_AMOUNT_ADHOC)
                        throw new CustomException("Adhoc Adjustment Amount must be equal to Total Net Amount (NIV)");

                    DeleteUnitNAVAdhocAdjustments(doc, command);

                    //INSERT ADHOC ADJUSTMENTS
                    foreach (UnitNAVAdjustmentEntryDetailModel item in UnitNavAdjustmentDetailObjAdhoc)
                    {
                        if (fundInts.Contains(item.FUND_CODE))
                            throw new CustomException("Duplicate Fund Found");

                        fundInts.Add(item.FUND_CODE);
                        InsertData(item, DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, command);
                    }
                }
            }



        }

        /// <summary>
        /// Writes one detail row. ORG_ID, BRANCH_ID and PROCESS_ID come from the detail item
        /// itself, not from the header record, and both NIV_AMOUNT and NIV_UNITS are stored
        /// whichever mode chose the row. CREATION_DATE is the application server's DateTime.Now.
        /// </summary>
        public void InsertData(UnitNAVAdjustmentEntryDetailModel model, int AllocationType, OracleCommand command)
        {
            var paramArray = new[] {
                  new OracleParameter("ORG_ID", model.ORG_ID)
                 ,new OracleParameter("BRANCH_ID", model.BRANCH_ID)
                 ,new OracleParameter("PROCESS_ID", model.PROCESS_ID)
                 ,new OracleParameter("FUND_CODE", model.FUND_CODE)
                 ,new OracleParameter("ALLOCATION_TYPE",AllocationType)
                 ,new OracleParameter("NIV_AMOUNT", model.FUND_NIV)
                 ,new OracleParameter("NIV_UNITS", model.FUND_UNITS)
                 ,new OracleParameter("CREATED_BY", UserGlobals.GetUserName())
                 ,new OracleParameter("CREATION_DATE", DateTime.Now)

            };


            DB.InsertRecord("IL_NIV_ADJUSTMENT_DTL_T", paramArray, command);

        }


        public void DeleteUnitNAVRegularAdjustments(UnitNAVAdjustmentEntryILModel model, OracleCommand command)
        {

            // The appended text starts with " and", so GetWhereCond must yield a WHERE clause that
            // another condition can follow. Only rows with ALLOCATION_TYPE 1 are removed, and
            // adhoc rows of the same entry stay.
            string deleteQry = @"delete from IL_NIV_ADJUSTMENT_DTL_T " + model.GetWhereCond + " and ALLOCATION_TYPE = 1 ";

            DB.ExecuteDML(deleteQry, command);

        }
        public void DeleteUnitNAVAdhocAdjustments(UnitNAVAdjustmentEntryILModel model, OracleCommand command)
        {

            // Works like the regular delete but is limited to ALLOCATION_TYPE 2, so replacing
            // adhoc details leaves the regular ones in place.
            string deleteQry = @"delete from IL_NIV_ADJUSTMENT_DTL_T " + model.GetWhereCond + " and ALLOCATION_TYPE = 2 ";

            DB.ExecuteDML(deleteQry, command);

        }

    }
}
