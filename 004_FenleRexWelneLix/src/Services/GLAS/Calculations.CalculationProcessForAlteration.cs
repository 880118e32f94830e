/*
 * Recalculates an alteration document inside the caller's Oracle command, starting from its
 * operational header ("O"), which must not already be posted. The item data is cleared, and the
 * insured persons and document benefits are then read. The AlterationType decides the branch that
 * follows. FINANCIAL builds two operational copies with record types "D" and "A": each updated
 * item is copied from the permanent ("P") record into "D" for refund values and into "A" for
 * addition values. ALT_ADD computes a sum insured per person and benefit, while ALT_MODIFY,
 * ALT_INC and ALT_PRO compute refunds for deleted items. Every type then refreshes contributions,
 * wakala fees, charges and the special discount, and the addition and modification types also
 * rebuild installments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
        public void CalculationProcessForAlteration(RunCalculationDataModel RunCalculationModel, OracleCommand command)
        {
              int     ORG_ID = RunCalculationModel.Org;
              int     BRANCH_ID = RunCalculationModel.BranchId;
              string  REF_NO=RunCalculationModel.RefNo;
              string  Class = RunCalculationModel.Occupational_Class;
                // CalcMode is an instance field, so it keeps the mode of the last run started on
                // this object.
                CalcMode = RunCalculationModel.CalcMode;

            DocumentHeaderModel p_doc = new InsuredItemsUploadService().GetDocObj(ORG_ID, BRANCH_ID, REF_NO, "O", command, false, RunCalculationModel.ApplicationId);
            string whereCond = p_doc.GetWhereCond;
            string whereCondWithAlias = p_doc.GetWhereCondWithAlias("ii", false);
            int itemNo = 0;
            DateTime dob;
            DateTime policy_start_date;
            double sum_insured = 0;
            double premium = 0;

            DocHeaderUtility.CheckForPosted(p_doc, command);
            // Old item data is deleted first so that a rerun starts empty. For a credit shield
            // addition, the monthly items are copied into the insured items before the insured
            // persons are read on the next line.
            DeleteAllItemData(p_doc, command);if (p_doc.IsCreditSheildProduct && p_doc.AlterationType == "ALT_ADD") { CopyMonthlyItemsToInsuredItem(p_doc, whereCondWithAlias, command); }
            DataTable dtItemPersonData = GetInsuredPersons(p_doc, whereCondWithAlias, command);
            int rows = dtItemPersonData.Rows.Count;
            // The instance field holds the count of insured person rows, for example 12 rows gives
            // 12 lives.
            No_Of_Lives = rows;
            BenefitDataModel[] benDm = GetDocBenefits(p_doc, whereCond, Class, command);
            

            #region FINANCIAL
            //======================================
            // ADDITION OR REDUCTION OF INSURED ITEMS
            //======================================
            if (p_doc.AlterationType == "FINANCIAL")
            { 
                // The permanent copy is the source for refunds, and the two operational copies
                // load the same key with RecordType then changed to "D" and "A", so each one
                // addresses its own set of rows apart from p_doc.
                DocumentHeaderModel docPermanent = new InsuredItemsUploadService().GetDocObj(p_doc.OrgId, p_doc.BranchId, p_doc.RefNo, "P", command, false, RunCalculationModel.ApplicationId);
                DocumentHeaderModel docOperational = new InsuredItemsUploadService().GetDocObj(p_doc.OrgId, p_doc.BranchId, p_doc.RefNo, "O", command, false, RunCalculationModel.ApplicationId);
                docOperational.RecordType = "D";
                DocumentHeaderModel docOperational1 = new InsuredItemsUploadService().GetDocObj(p_doc.OrgId, p_doc.BranchId, p_doc.RefNo, "O", command, false, RunCalculationModel.ApplicationId);
                    docOperational1.RecordType = "A";
                    // A blank extra filter means the header and benefit copies below take the
                    // whole document, not one item.
                    string whereCond_Copy = " ";
                    // The key column list handed to every copy is extended with the two audit
                    // columns.
                    List<string> strPkCols = DocHeaderUtility.GetPKCols();
                    strPkCols.Add("CREATED_BY");
                    strPkCols.Add("CREATION_DATE");
                try
                {
                    // Any exception from these copies, including one raised because a "D" header
                    // already exists from an earlier run, is written to the console and
                    // calculation goes on.
                    DocHeaderUtility.CopyRecordInternal("TK_DOC_HEADER_T", whereCond_Copy, strPkCols, p_doc, docOperational, command);
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_BENEFIT_T", whereCond_Copy, strPkCols, p_doc, docOperational, command);
                }catch(Exception ex){ Console.WriteLine("  record already found for record_type= D ", ex.Message);}

                // Both copies lose their item data and insured item rows before any item is copied
                // back, so repeated runs do not stack rows.
                DeleteAllItemData(docOperational, command);
                DeleteAllItemData(docOperational1, command);
                string sql = "delete from GLAS_DOC_INSURED_ITEMS_T " + docOperational.GetWhereCond;
                DB.ExecuteDML(sql, command);

                sql = "delete from GLAS_DOC_INSURED_ITEMS_T " + docOperational1.GetWhereCond;
                DB.ExecuteDML(sql, command);
                try
                {
                    DocHeaderUtility.CopyRecordInternal("TK_DOC_HEADER_T", whereCond_Copy, strPkCols, p_doc, docOperational1, command);
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_BENEFIT_T", whereCond_Copy, strPkCols, p_doc, docOperational1, command);
                }catch(Exception ex){Console.WriteLine(" record already found for record_type= A ", ex.Message);}
                   
                // Each updated item is processed in turn: it is copied into "D" from the permanent
                // record and refunded, then copied into "A" from the operational record and priced
                // as an addition.
                DataTable dt_Items = GetUpdatedItems(p_doc, whereCondWithAlias, command);
                string policy_item = "N";
                foreach (DataRow row in dt_Items.Rows)
                {
                string item_No = row["ITEM_NO"].ToString();
                DateTime effectiveDate= row["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;
                policy_item = row["POLICY_ITEM"].ToString();
                    // Quotes in the item number are doubled for the SQL literal, so item A'1 gives
                    // " AND ITEM_NO ='A''1' ".
                    whereCond_Copy = " AND ITEM_NO ='" + item_No.Replace("'", "''") + "' ";
                    ValidateEffectiveDate(item_No, effectiveDate, p_doc);
                    // The item, its benefits and its underwriting benefits are copied before the
                    // refund is computed, so the refund reads the permanent values.
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_ITEMS_T", whereCond_Copy, strPkCols, docPermanent, docOperational, command);
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_T", whereCond_Copy, strPkCols, docPermanent, docOperational, command);
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_BENEFIT_UW_T", whereCond_Copy, strPkCols, docPermanent, docOperational, command);
                    CalculateRefundValuesForItem(item_No, effectiveDate, policy_item, p_doc, docOperational, docPermanent, benDm, command);
                    DocHeaderUtility.CopyRecordInternal("GLAS_DOC_INSURED_ITEMS_T", whereCond_Copy, strPkCols, p_doc, docOperational1, command);
                    CalculateAdditionValuesForItem(p_doc, docOperational1, benDm, row, command);
                }
                // Installments are built only after all items exist, first for "D" and then for
                // "A", each rolled up from item to item branch to document.
                insertItemwiseInstallments(docOperational, command);
                insertItemBranchwiseInstallments(docOperational, command);
                insertDocumentInstallments(docOperational, command);
                insertItemwiseInstallments(docOperational1, command);
                insertItemBranchwiseInstallments(docOperational1, command);
                insertDocumentInstallments(docOperational1, command);
                updateDatainOrignalRecord(docOperational1, command);

            } 
            // These three types skip all per-item work here and go straight to the contribution
            // updates below.
            if (p_doc.AlterationType != "ALT_PRO_NR" && p_doc.AlterationType != "ALT_ADD_BF" && p_doc.AlterationType != "ALT_UNDWT")
            { if (p_doc.AlterationType == "ALT_ADD")
                {
                    #region ADDITION-ITEM

                    // This stays 0 and is passed as is to the net rate update.
                    double newBasicContribution = 0;
                    double temp_si = 0;
                    // Age and free cover are declared outside the loops, so each non-basic benefit
                    // reuses the values set by the last basic benefit that was processed.
                    double age = 0, freeSumInsured = 0;
                    foreach (DataRow row in dtItemPersonData.Rows)
                    {
                        dob = row["DATE_OF_BIRTH"].ToString().ToDateTime("dd/MM/yyyy").Value;
                        policy_start_date = row["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;
                        string underwrite = row["UW_MANDATORY"].ToString();                    
                        itemNo = Convert.ToInt32(row["ITEM_NO"].ToString());
                        List<string> list_policy_benefit_codes = new List<string>();

                        foreach (var benDmItem in benDm)
                        {
                            // The basic benefit sets temp_si, which later benefits use as the base
                            // for their own sum insured, so results depend on the basic benefit
                            // coming before the others in benDm.
                            if (benDmItem.IsBasic)
                            {
                                sum_insured = CalculateSumAssured(p_doc, benDmItem, row, 0, command);
                                // An item with mandatory underwriting gets no free cover, and any
                                // other item gets the benefit's FREE_COVER_LIMIT.
                                if (underwrite == "Y") { freeSumInsured = 0; }
                                else
                                {
                                    freeSumInsured = benDmItem.FREE_COVER_LIMIT;
                                }
                                if (p_doc.IsCreditSheildProduct == true)
                                {
                                    // Credit shield items take the age stored on the row, and all
                                    // other items derive it from birth date and effective date
                                    // using the benefit's age rules.
                                    age = Convert.ToInt32(row["age"].ToString());
                                }
                                else
                                {
                                    age = GetItemAge(dob, policy_start_date, benDmItem.TREATY_AGE_BASIS, benDmItem.CALCULATION_AGE_TYPE);
                                }
                                temp_si = sum_insured;
                                UpdateItem(p_doc, whereCond, sum_insured, itemNo, command, benDmItem.AGE_TO, benDmItem.AGE_FROM, int.Parse(age.ToString()), freeSumInsured);
                            }
                            else
                            {
                                sum_insured = CalculateSumAssured(p_doc, benDmItem, row, temp_si, command);
                            }

                            // The premium written for every benefit is the benefit's NET_RATE, not
                            // a value computed per person.
                            premium = benDmItem.NET_RATE;
                            InsertItemBenefit(itemNo, benDmItem, sum_insured, premium, p_doc, command, row["ITEM_BRANCH_ID"].ToString(), age, freeSumInsured, list_policy_benefit_codes, temp_si, policy_start_date);
                        }
                    }
                    // After all items are written, net rates are updated once using the expense
                    // and margin loading, and the free cover value passed is the one from the last
                    // basic benefit that was processed.
                    double expense_and_margin_loading = GetExpenseMarginLoading(p_doc, command);
                    UpdateNetRateOnBenefit(p_doc, command, benDm, newBasicContribution, expense_and_margin_loading, freeSumInsured);
                    #endregion ADDITION-ITEM
                }
                else if (p_doc.AlterationType == "ALT_UPD_BF" || p_doc.AlterationType == "ALT_NF")
                {
                }//end of UPD_BF

                else if (p_doc.AlterationType == "ALT_MODIFY" || p_doc.AlterationType == "ALT_INC" || p_doc.AlterationType == "ALT_PRO" || p_doc.AlterationType == "ALT_PRO_NR")
                { DocumentHeaderModel docPermanent = new InsuredItemsUploadService().GetDocObj(ORG_ID, BRANCH_ID, p_doc.RefNo, "P", command);
                    // Deleted items are refunded against the permanent record, using the same
                    // extended key list as the financial branch.
                    List<string> strPkCols = DocHeaderUtility.GetPKCols();
                    strPkCols.Add("CREATED_BY");
                    strPkCols.Add("CREATION_DATE");
                    DataTable dt_Items = GetDeletedItems(p_doc, whereCondWithAlias, command);
                    foreach (DataRow row in dt_Items.Rows)
                    {
                        string item_No = row["ITEM_NO"].ToString();
                        DateTime effectiveDate = row["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;
                        ValidateEffectiveDate(item_No, effectiveDate, p_doc);
                        CalculateRefundValuesForDeletedItem(item_No, effectiveDate, strPkCols, p_doc, docPermanent, benDm, command);

                    }
                }//End of  ME, IR Alteration
            }
            #endregion FINANCIAL
            // The blank filter lets the contribution update cover all items of the document.
            string whereCond1 = " ";
            // Item contributions are updated before the gross contribution is read, and both the
            // wakala fee and the charges are then computed from that gross total.
            UpdateItemsContribution(p_doc, whereCond1, command);
            double grosscontribution = GetGrossContribution(p_doc, command);
            UpdateWakalaFees(p_doc, command,grosscontribution);
            UpdateCharges(p_doc, command, grosscontribution);
            UpdateSpecialDiscount(p_doc, command);
            #region CALCULATE INSTALLMENTS
            if (p_doc.AlterationType == "ALT_ADD")
            {
              
                    // Each added item gets installments for every document benefit, for example 3
                    // items and 2 benefits give 6 calls, and totals are then rolled up.
                    foreach (DataRow row in dtItemPersonData.Rows)
                    {
                        itemNo = Convert.ToInt32(row["ITEM_NO"].ToString());
                        policy_start_date = row["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;
                        foreach (BenefitDataModel item in benDm)
                        {

                            CreateBenefitInstallmentsforAdditionItems(p_doc, itemNo, item.BENEFIT_CODE, policy_start_date, command);
                        }
                    }
                    insertItemwiseInstallments(p_doc, command);
                    insertItemBranchwiseInstallments(p_doc, command);
                    insertDocumentInstallments(p_doc, command);
            }
          
            else if (p_doc.AlterationType == "ALT_MODIFY" || p_doc.AlterationType == "ALT_INC" || p_doc.AlterationType == "ALT_PRO")
            {
                DataTable dt_Items = GetDeletedItems(p_doc, whereCondWithAlias, command);
                string policy_item = "N";
                foreach (DataRow row in dt_Items.Rows)
                {
                    itemNo = Convert.ToInt32(row["ITEM_NO"].ToString());
                    policy_start_date = row["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;
                    policy_item = row["POLICY_ITEM"].ToString();
                    foreach (BenefitDataModel item in benDm)
                    {
                        // Deleted items marked as policy items take installments built from the
                        // document's gross contribution, and all other deleted items use the
                        // addition routine.
                        if (policy_item == "Y")
                            CreateItemBenefitInstallments(p_doc, itemNo, item.BENEFIT_CODE, grosscontribution, 0, policy_start_date, command);
                        else
                            CreateBenefitInstallmentsforAdditionItems(p_doc, itemNo, item.BENEFIT_CODE, policy_start_date,command);
                    }
                }
                insertItemwiseInstallments(p_doc, command);
                insertItemBranchwiseInstallments(p_doc, command);
                insertDocumentInstallments(p_doc, command);
            }
            #endregion CALCULATE INSTALLMENTS     
        }
    }
}
