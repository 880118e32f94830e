using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using FenleRex.WelneLix.Services.GLAS;
using System.Data;
using System.Web.Security;
using FenleRex.WelneLix.Models.GLAS;
using System.Data;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using System.Text;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// This utility is business layer of Allocations
    /// Transactions

    /// Activations/SOA   (Funds are allocated against juvenile units)
    /// Changes
    /// --------------
    /// 1) Allocation alteration

    /// Endorsements
    /// -------------
    /// 27) Deposit penalty reversal with charge back
    /// 28) Deposit penalty reversal based on days

    /// Flows
    /// -------
    /// 1) DocAllocationService->AllocateFundsOnSpecificDate
    /// 2) DocAllocationService->AllocateFundsForAllocationInfo
    /// 3) DocAllocationService->AllocateFunds
    /// 4) DocAllocationService->UnitsAllocation
    /// 5) DocAllocationService->InsertInCommissionCycle
    /// </summary>
    /// <remarks>This is one of the main utility in back office life</remarks>
    public partial class DocAllocationService
    {

        /// <summary>
        /// Commission Process Module is calling this to insert data in IL_DOC_COMMISSION_CYCLE_T, same is executed for surrender,mod,reverse etc
        /// </summary>
        /// <param name="docHeader">document header object which is used for calculation of allocation</param>
        /// <seealso cref="InsertInCommissionCycle"/>
        /// <param name="AllocationId">Allocation id against commission break up</param>
        /// <seealso cref="FenleRex.ZealTakaful.Models.ILAS.AllocationDetailDataModel.AllocationId"/>  
        /// <param name="SubSerialNo">Sub serial no against commission break up</param>
        /// <seealso cref="FenleRex.ZealTakaful.Models.ILAS.AllocationDetailDataModel.SubSerialNo"/>        
        /// <param name="InstallmentNo">Installment no against commission break up</param>
        /// <param name="command">oracle command object</param>   
        /// <param name="FromReversal">Operation is done for reversal transactions</param>
        /// <returns>returns void</returns>    
        public void InsertInCommissionCycle(DocumentHeaderModelILAS docHeader, int AllocationId, int SubSerialNo, int InstallmentNo, OracleCommand command, bool FromReversal = false)
        {
            //Delete from cycle
            StringBuilder sbDel = new StringBuilder(" delete from IL_DOC_COMMISSION_CYCLE_T ");
            sbDel.Append(docHeader.GetWhereCond);
            sbDel.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("' ");            
            // On reversal the existing cycle rows are kept. Otherwise every cycle row for this
            // allocation id is deleted first, for all sub serials, so a rerun replaces rows
            // instead of duplicating them.
            if (!FromReversal) DB.ExecuteDML(sbDel.ToString(), command);
                        
            //Get Commission Break up
            StringBuilder sbGetCommBreakUp = new StringBuilder(" select ");
            sbGetCommBreakUp.Append(" SERIAL_NO,AGENCY_TYPE,ALLOCATION_TYPE,BUS_CREDIT_ADHOC,BUS_CREDIT_REGULAR,INSTALLMENT_NO,COMMISSION_AMOUNT ");
            sbGetCommBreakUp.Append(" ,CHANNEL_ID,MODEL_ID,AGENT_ID,DESIGNATION_LEVEL,DESIGNATION_ID,COMMISSION_RATE,COMMISSION_NATURE,GROSS_CONTRIBUTION ");
            sbGetCommBreakUp.Append(" ,to_char(TRANSACTION_DATE,'dd/mm/yyyy') TRANSACTION_DATE ");
            sbGetCommBreakUp.Append(" from IL_DOC_ALLOC_DTL_COMM_T ");
            sbGetCommBreakUp.Append(docHeader.GetWhereCond);
            sbGetCommBreakUp.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("' ");
            sbGetCommBreakUp.Append(" and SUB_SERIAL_NO='").Append(SubSerialNo).Append("' ");
            DataTable tblCommBreakUp = DB.ExecuteQuery(sbGetCommBreakUp.ToString(), command);

            //Found. Proceed to insert commission
            if (tblCommBreakUp.Rows.Count > 0)
            {
                //For generation ID                
                string q = new StringBuilder("SELECT to_number(").Append(DBSyntax.NVL).Append("(MAX(COMMISSION_CYCLE_ID),0)) FROM IL_DOC_COMMISSION_CYCLE_T ").ToString();
                // The next cycle id is taken across the whole org, not only this document. NVL
                // makes an empty table give 0, so the first id is 1. For example, a max of 41 and
                // three break-up rows give ids 42, 43 and 44.
                q = q + " WHERE ORG_ID=" + docHeader.OrgId.ToString();
                DataTable tblMax = DB.ExecuteQuery(q, command);
                int max = int.Parse(tblMax.Rows[0][0].ToString());
                
                foreach (DataRow drCommBreakUp in tblCommBreakUp.Rows)
                {
                    // The id is bumped for every break-up row, including zero-amount rows that are
                    // not inserted. Ids can therefore have gaps.
                    max++;                    
                    string deposidPHIH = DocHeaderUtilityILAS.GetPKColsForInsert();
                    string deposidPHID = DocHeaderUtilityILAS.GetPKValsForInsert(docHeader);
                    string agencyType = drCommBreakUp["AGENCY_TYPE"].ToString();
                    string AllocationType = drCommBreakUp["ALLOCATION_TYPE"].ToString();
                    string AdhocShares = drCommBreakUp["BUS_CREDIT_ADHOC"].ToString();
                    string RegularShares = drCommBreakUp["BUS_CREDIT_REGULAR"].ToString();
                    string InstalmentNumber = drCommBreakUp["INSTALLMENT_NO"].ToString();

                    string Shares = "0";
                    // Allocation type "1" takes the regular business credit and any other type
                    // takes the adhoc credit. The value lands in SHARES.
                    if (AllocationType == "1")
                    {
                        Shares = RegularShares;
                    }
                    else
                    {
                        Shares = AdhocShares;
                    }

                    // A null commission amount counts as 0, so that break-up row is not written to
                    // the cycle.
                    double com_amt = 0;
                    if (drCommBreakUp["COMMISSION_AMOUNT"] != DBNull.Value)
                        com_amt = System.Convert.ToDouble(drCommBreakUp["COMMISSION_AMOUNT"].ToString());

                    if (com_amt == 0)
                    {
                        // do nothing, or we have to remove request object from allocationheader
                    }
                    else
                    {
                        //Insert operation
                        List<OracleParameter> prms = docHeader.GetWhereParams.ToList();
                        prms.Add(new OracleParameter("ALLOCATION_ID", AllocationId));
                        prms.Add(new OracleParameter("SERIAL_NO", drCommBreakUp["SERIAL_NO"].ToString()));
                        prms.Add(new OracleParameter("COMMISSION_CYCLE_ID", max));
                        prms.Add(new OracleParameter("CHANNEL_ID", drCommBreakUp["CHANNEL_ID"].ToString()));
                        prms.Add(new OracleParameter("CHANNEL_MODEL_ID", drCommBreakUp["MODEL_ID"].ToString()));
                        prms.Add(new OracleParameter("AGENT_CODE", drCommBreakUp["AGENT_ID"].ToString()));
                        prms.Add(new OracleParameter("CYCLE_LEVEL", drCommBreakUp["DESIGNATION_LEVEL"].ToString()));
                        prms.Add(new OracleParameter("DESIGNATION", drCommBreakUp["DESIGNATION_ID"].ToString()));
                        prms.Add(new OracleParameter("ALLOCATION_CATEGORY", drCommBreakUp["ALLOCATION_TYPE"].ToString()));  //1-unit,2-premium
                        prms.Add(new OracleParameter("COMMISSION_RATE", drCommBreakUp["COMMISSION_RATE"].ToString()));
                        prms.Add(new OracleParameter("COMMISSION_AMOUNT", drCommBreakUp["COMMISSION_AMOUNT"].ToString()));
                        prms.Add(new OracleParameter("AGENCY_TYPE", drCommBreakUp["AGENCY_TYPE"].ToString()));
                        prms.Add(new OracleParameter("CYCLE_NATURE", drCommBreakUp["COMMISSION_NATURE"].ToString()));
                        prms.Add(new OracleParameter("SHARES", Shares));   
                        prms.Add(new OracleParameter("GROSS_CONTRIBUTION", drCommBreakUp["GROSS_CONTRIBUTION"].ToString()));
                        prms.Add(new OracleParameter("DOC_REFERENCE_NO", docHeader.RefNo));
                        // The whole commission is credited to this row at a 100 percent share.
                        prms.Add(new OracleParameter("COMM_PERCENT_SHARE",100));
                        // Contribution received is recorded as the gross contribution from the
                        // break-up, not as an amount received separately.
                        prms.Add(new OracleParameter("CONTRIBUTION_RECEIVED", drCommBreakUp["GROSS_CONTRIBUTION"].ToString()));
                        prms.Add(new OracleParameter("INSTALLMENT_NO", InstalmentNumber));
                        prms.Add(new OracleParameter("ALLOCATION_TYPE", drCommBreakUp["ALLOCATION_TYPE"].ToString()));
                        // The date was read back as text through to_char 'dd/mm/yyyy'. This parse
                        // format must stay in step with that query.
                        prms.Add(new OracleParameter("TRANSACTION_DATE", drCommBreakUp["TRANSACTION_DATE"].ToString().ToDateTime("dd/MM/yyyy")));  //It should be corresponding to client sop date
                        prms.Add(new OracleParameter("POSTING_TAG", "Y"));
                        // Posting and creation dates come from the database clock through the same
                        // command, not the application server clock.
                        prms.Add(new OracleParameter("POSTED_DATE", GetSysdateObject(command)));
                        prms.Add(new OracleParameter("POSTED_BY", UserGlobals.GetUserName()));
                        prms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        prms.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));      
                        DB.InsertRecord("IL_DOC_COMMISSION_CYCLE_T", prms.ToArray(), command);
                    }
                }
            }
        }

        /// <summary>
        /// This method is called to determine amount to be distributed among commission break up.
        /// Balance Arrears (A) {Total Arrears} - {Installments Paid (B) } - {Tax (Table Fee) (C)} = N
        /// N is then distributed among commission break up [To determine over credit]
        /// </summary>
        /// <param name="model_alloc">allocation header model which in other cases is called as AllocationHeaderModel</param>
        /// <see cref="FenleRex.ZealTakaful.Models.ILAS.AllocationHeaderDataModel"/>  
        /// <param name="command">command object.</param>
        /// <param name="installment">installmentString for spilitting the inallocation id value</param>
        /// <param name="model">  document header object </param>
        /// <seealso cref="FenleRex.ZealTakaful.Models.ILAS.DocumentHeaderModelILAS" />
        /// <param name="ProcessModel"> Generic Process Model object </param>
        /// <seealso cref="FenleRex.ZealTakaful.Models.ILAS.AllocationProcessDataModel" />
        /// <returns>returns void</returns>        
        public void ProcessCommissions(DocumentHeaderModelILAS model, AllocationHeaderDataModel model_alloc, AllocationProcessDataModel ProcessModel, Models.GLAS.DocInstallmentDataModel installment, OracleCommand command)
        {
            // The saved allocation is reloaded from the database, so tags written by earlier runs
            // are seen here.
            List<AllocationHeaderDataModel> myAllocationList = GetSavedAllocationInfo(model, model_alloc.AllocationId, 0, command);

            foreach (AllocationHeaderDataModel cloned in myAllocationList)
            {
                foreach (AllocationDetailDataModel dtls in cloned.AllocationDetails)
                {                    
                    // Only premium details whose commission is not yet processed are handled.
                    // After this block the detail is tagged 'Y', so a second call skips it.
                    if (dtls.TransactionType == TRANSACTION_TYPE_PREMIUM && dtls.CommissionProcessTag=="N")
                    {
                        // Every qualifying detail gets the same total due suspense amount for this
                        // installment. The amount is not split across details.
                        double installmentAmount = model.TotalDueSuspenseAmount(installment, true);
                        dtls.ContributionPaidAmount = installmentAmount;
                        dtls.InstallmentAmount = installmentAmount;

                        List<AllocationDetailCommissionBreakupDataModel> cmBk = GetCommissionBreakUp(model, ProcessModel, dtls, command);                        

                        foreach (AllocationDetailCommissionBreakupDataModel bkUp in cmBk)
                        {
                            // This is the default key for a new break-up row. It is replaced below
                            // when a matching row already exists.
                            bkUp.PKSerialNo = GetMaxSerialNoCommission(model, bkUp.AllocationId, command);                            
                            bkUp.SubSerialNo = dtls.SubSerialNo;
                            bkUp.InstallmentAmount = dtls.InstallmentAmount;
                            // Only the regular path stamps the installment serial on the break-up.
                            // The top-up path leaves InstallmentNo as it came from
                            // GetCommissionBreakUp.
                            bkUp.InstallmentNo = installment.SERIAL_NO;

                            // A result of 0 means no matching break-up row exists yet, so one is
                            // inserted. Any other value is the key of the row to update.
                            int serial_no = CommissionBreakUpFound(model, bkUp, dtls.TransactionType, command);
                            if (serial_no == 0)
                                InsertCommission(model, bkUp, ProcessModel.TransTypes, command);
                            else
                            {
                                bkUp.PKSerialNo = serial_no;
                                UpdateCommission(model, bkUp, command);
                            }
                        }

                        // This must run after the break-ups are saved, because the cycle is
                        // rebuilt by reading those saved break-up rows.
                        ProcessCommissionCycle(model, dtls.AllocationId, dtls.SubSerialNo, model_alloc.InstallmentNo, command);
                                                
                        StringBuilder sqlCopy = new StringBuilder("update IL_DOC_ALLOCATIONDTL_T set ");
                        sqlCopy.Append(" COMM_PROCESSED_TAG='Y' ");
                        sqlCopy.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                        sqlCopy.Append(" ,LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                        sqlCopy.Append(" ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
                        sqlCopy.Append(" and ALLOCATION_ID='").Append(dtls.AllocationId).Append("'");
                        sqlCopy.Append(" and SUB_SERIAL_NO='").Append(dtls.SubSerialNo).Append("'");
                        sqlCopy.Append(" and TRANSACTION_TYPE='").Append(dtls.TransactionType).Append("'");
                        // A null tag counts as unprocessed. Only rows still 'N' are flipped, so
                        // running the update again changes nothing.
                        sqlCopy.Append(" and ").Append(DBSyntax.NVL).Append("(COMM_PROCESSED_TAG,'N') = 'N' ");

                        DB.ExecuteDML(sqlCopy.ToString(), model.GetWhereParams, command);

                    }
                }
            }
        }

        /// <summary>
        /// This method is called for Topup cases where premium is distributed according to prmium fund share
        /// Balance Arrears (A) {Total Arrears} - {Installments Paid (B) } - {Tax (Table Fee) (C)} = N
        /// N is then distributed among commission break up [To determine over credit]
        /// </summary>
        /// <param name="model_alloc">allocation header model which in other cases is called as AllocationHeaderModel</param>
        /// <see cref="FenleRex.ZealTakaful.Models.ILAS.AllocationHeaderDataModel"/>  
        /// <param name="command">command object.</param>
        /// <param name="TopUpAmount">top up amount to be distributed among commission break up</param>
        /// <param name="model">  document header object </param>
        /// <seealso cref="FenleRex.ZealTakaful.Models.ILAS.DocumentHeaderModelILAS" />
        /// <param name="ProcessModel"> Generic Process Model object </param>
        /// <seealso cref="FenleRex.ZealTakaful.Models.ILAS.AllocationProcessDataModel" />
        /// <returns>returns void</returns>  
        public void ProcessCommissionsAdhoc(DocumentHeaderModelILAS model, AllocationHeaderDataModel model_alloc, AllocationProcessDataModel ProcessModel, double TopUpAmount, OracleCommand command)
        {
            List<AllocationHeaderDataModel> myAllocationList = GetSavedAllocationInfo(model, model_alloc.AllocationId, 0, command);

            foreach (AllocationHeaderDataModel cloned in myAllocationList)
            {
                foreach (AllocationDetailDataModel dtls in cloned.AllocationDetails)
                {
                    if (dtls.TransactionType == TRANSACTION_TYPE_PREMIUM && dtls.CommissionProcessTag == "N")
                    {
                        // The top-up amount is used as both the paid and the installment amount,
                        // instead of the installment's due suspense.
                        double installmentAmount = TopUpAmount;
                        dtls.ContributionPaidAmount = installmentAmount;
                        dtls.InstallmentAmount = TopUpAmount;

                        List<AllocationDetailCommissionBreakupDataModel> cmBk = GetCommissionBreakUp(model, ProcessModel, dtls, command);

                        foreach (AllocationDetailCommissionBreakupDataModel bkUp in cmBk)
                        {
                            bkUp.PKSerialNo = GetMaxSerialNoCommission(model, bkUp.AllocationId, command);
                            bkUp.SubSerialNo = dtls.SubSerialNo;
                            bkUp.InstallmentAmount = dtls.InstallmentAmount;                         

                            int serial_no = CommissionBreakUpFound(model, bkUp, dtls.TransactionType, command);
                            if (serial_no == 0)
                                InsertCommission(model, bkUp, ProcessModel.TransTypes, command);
                            else
                            {
                                bkUp.PKSerialNo = serial_no;
                                UpdateCommission(model, bkUp, command);
                            }
                        }

                        // This comes after the break-up insert or update, for the same reason as
                        // in the regular path.
                        ProcessCommissionCycle(model, dtls.AllocationId, dtls.SubSerialNo, model_alloc.InstallmentNo, command);

                        StringBuilder sqlCopy = new StringBuilder("update IL_DOC_ALLOCATIONDTL_T set ");
                        sqlCopy.Append(" COMM_PROCESSED_TAG='Y' ");
                        sqlCopy.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                        sqlCopy.Append(" ,LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                        sqlCopy.Append(" ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
                        sqlCopy.Append(" and ALLOCATION_ID='").Append(dtls.AllocationId).Append("'");
                        sqlCopy.Append(" and SUB_SERIAL_NO='").Append(dtls.SubSerialNo).Append("'");
                        sqlCopy.Append(" and TRANSACTION_TYPE='").Append(dtls.TransactionType).Append("'");
                        sqlCopy.Append(" and ").Append(DBSyntax.NVL).Append("(COMM_PROCESSED_TAG,'N') = 'N' ");
                        DB.ExecuteDML(sqlCopy.ToString(), model.GetWhereParams, command);
                    }
                }
            }
        }

        /// <summary>
        /// To check if any fund is exhausted during unit allocation.
        /// Returns True/False
        /// </summary>
        /// <see cref="FenleRex.ZealTakaful.Models.ILAS.AllocationHeaderDataModel"/>  
        /// <param name="command">command object.</param>
        /// <param name="model">  document header object </param>
        /// <seealso cref="FenleRex.ZealTakaful.Models.ILAS.DocumentHeaderModelILAS" />
        /// <param name="ProcessModel"> Generic Process Model object </param>
        /// <seealso cref="FenleRex.ZealTakaful.Models.ILAS.AllocationProcessDataModel" />
        /// <returns>returns true if any fund is exhausted</returns>
        public bool AnyFundExhausted(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            var funds = DocHeaderUtilityILAS.GetFunds(model, command, false, true);
            // Only funds with a non-zero share are examined. A fund can hold units and still be
            // ignored here once its share is zero.
            List<int> fundCodes = funds.Where(f => f.FundShare != 0).Select(f => f.FundCode).ToList();
            string currentDate = model.CommDate;

            // If a fund change alteration exists, the window starts at that alteration's date
            // instead of the commencement date.
            int revreceNo = AlterationServiceILAS.GetLastAlterationDocNo(model, command, ProjectGlobalValues.ALTERATION_TYPE_FUND_CHANGE, true);

            if (revreceNo > 0)
            {
                //We need to get the current transaction date from the fund change alteration doc, because model.commdate has been
                // modified with its original transaction date
                DocumentHeaderModelILAS revereseModel = DocHeaderUtilityILAS.GetDocCopy(model);
                revereseModel.EndorsementNo = revreceNo.ToString() ?? "";
                revereseModel = DocHeaderUtilityILAS.GetDocObj(revereseModel.ReferenceKey, revereseModel.RecordType,
                  revereseModel.DocType, command, false, true, false, false, null);
                currentDate = revereseModel.AlterationDate;
            }

            // Both dates must parse as dd/MM/yyyy. Reading .Value on an unparsable date throws.
            DateTime fromDate = currentDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime toDate = ProcessModel.TransactionDate.ToDateTime("dd/MM/yyyy").Value;

            // If the transaction falls before the start date, no fund is checked and the result is
            // false.
            if (toDate < fromDate) return false;


            StringBuilder sbSQl = new StringBuilder("select FUND_DESC, a.FUND_CODE ");
            sbSQl.Append(" , a.ALLOCATION_TYPE, d.TYPE_DESC ALLOCATION_TYPE_DESC ");
            sbSQl.Append(" , round(").Append(DBSyntax.NVL).Append("(sum(NO_OF_UNITS),0) ");
            sbSQl.Append(" ,").Append(ProjectGlobalValues.DECIMALS_UNIT).Append(") NO_OF_UNITS,a.REVERSAL_TAG ");
            sbSQl.Append(" from IL_DOC_ALLOC_DTL_BREAKUP_T a, FUND_SETUP_T b, IL_ALLOC_TRANS_TYPE_T c, IL_ALLOC_TYPE_SETUP_T d  ");
            sbSQl.Append(" ").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" ");
            sbSQl.Append(" and a.ORG_ID = b.ORG_ID  ");
            sbSQl.Append(" and a.FUND_CODE = b.FUND_CODE ");
            sbSQl.Append(" and a.ORG_ID = c.ORG_ID ");
            sbSQl.Append(" and a.TRANSACTION_TYPE = c.TYPE_CODE ");
            sbSQl.Append(" and a.ORG_ID = d.ORG_ID ");
            // REVERSAL_TAG is part of the grouping, so the same fund and allocation type can come
            // back in more than one row.
            sbSQl.Append(" and a.ALLOCATION_TYPE = d.TYPE_CODE group by FUND_DESC,a.FUND_CODE, a.ALLOCATION_TYPE, d.TYPE_DESC,a.REVERSAL_TAG ");

            DataTable dt = DB.ExecuteQuery(sbSQl.ToString(), model.GetWhereParams, command);
            List<string> groups = new List<string>();

            foreach (DataRow dr in dt.Rows)
            {
                AllocationDetailFundBreakupDataModel fundClone = new AllocationDetailFundBreakupDataModel();
                fundClone.FundCode = Convert.ToInt32(dr["FUND_CODE"].ToString());
                fundClone.AllocationType = Convert.ToInt32(dr["ALLOCATION_TYPE"].ToString());
                string eachGrp = fundClone.FundCode.ToString() + "-" + fundClone.AllocationType.ToString();

                // Each fund and allocation type pair is checked only once, even though the query
                // can return it several times.
                if (groups.Contains(eachGrp)) continue;
                if (!fundCodes.Contains(fundClone.FundCode)) continue;

                if (funds.First(f => f.FundCode == fundClone.FundCode).FundShare == 0) continue;

                groups.Add(eachGrp);

                // The cash value is computed per fund and allocation type as at the process
                // transaction date.
                CashValueDataModel totalCashVal = GetTotalCashValueForFund(model, ProcessModel.OfferSpread, fundClone.FundCode, null, fundClone.AllocationType, ProcessModel.TransactionDate, "false");
                // A negative value in units, cash value or NIV marks the fund as exhausted. The
                // method returns on the first such pair.
                if (totalCashVal.TotalNoOfUnitsAllocated < 0 || totalCashVal.TotalCashValue < 0 || totalCashVal.TotalNIVAllocated < 0) return true;                
            }
            // An empty result, or no pair with a negative value, means no fund is exhausted.
            return false;
        }

        /// <summary>
        /// This method computes total cash value for all funds in allocation and returns summed up cash value.
        /// </summary>
        /// <param name="model">document header object</param>
        /// <see cref="FenleRex.ZealTakaful.Models.ILAS.DocumentHeaderModelILAS"/>
        /// <param name="ProcessModel"> Generic Process Model object </param>
        /// <seealso cref="FenleRex.ZealTakaful.Models.ILAS.AllocationProcessDataModel" />
        /// <param name="command">command object.</param>
        /// <returns>returns total cash value</returns>
        /// <seealso cref="GetTotalCashValueForFund"/>
        public double GetTotalCashValue(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            double totalCashValue = 0;
            StringBuilder sbSQl = new StringBuilder("select  ");
            sbSQl.Append(" FUND_DESC, a.FUND_CODE, a.ALLOCATION_TYPE, d.TYPE_DESC ALLOCATION_TYPE_DESC ");
            sbSQl.Append(" , round(").Append(DBSyntax.NVL).Append("(sum(NO_OF_UNITS),0),").Append(ProjectGlobalValues.DECIMALS_UNIT).Append(") NO_OF_UNITS ");
            sbSQl.Append(" ,a.REVERSAL_TAG ");
            sbSQl.Append(" from IL_DOC_ALLOC_DTL_BREAKUP_T a, FUND_SETUP_T b, IL_ALLOC_TRANS_TYPE_T c, IL_ALLOC_TYPE_SETUP_T d  ");
            sbSQl.Append(" ").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" ");
            sbSQl.Append(" and a.ORG_ID = b.ORG_ID  ");
            sbSQl.Append(" and a.FUND_CODE = b.FUND_CODE ");
            sbSQl.Append(" and a.ORG_ID = c.ORG_ID ");
            sbSQl.Append(" and a.TRANSACTION_TYPE = c.TYPE_CODE ");
            sbSQl.Append(" and a.ORG_ID = d.ORG_ID ");
            sbSQl.Append(" and a.ALLOCATION_TYPE = d.TYPE_CODE group by FUND_DESC,a.FUND_CODE, a.ALLOCATION_TYPE, d.TYPE_DESC,a.REVERSAL_TAG ");

            DataTable dt = DB.ExecuteQuery(sbSQl.ToString(), model.GetWhereParams, command);
            List<string> groups = new List<string>();

            foreach (DataRow dr in dt.Rows)
            {
                AllocationDetailFundBreakupDataModel fundClone = new AllocationDetailFundBreakupDataModel();
                fundClone.FundCode = Convert.ToInt32(dr["FUND_CODE"].ToString());
                fundClone.AllocationType = Convert.ToInt32(dr["ALLOCATION_TYPE"].ToString());

                double fundSharea = 0;
                // The share is taken from model.Funds. If the same fund code appears twice, the
                // last match wins.
                foreach (IllustrationFundsDataModel fnd in model.Funds)
                {
                    if (fundClone.FundCode == fnd.FundCode)
                        fundSharea = fnd.FundShare;
                }

                // Funds with zero or no share in model.Funds add nothing to the total, even if
                // units exist.
                if (fundSharea == 0) continue;

                string eachGrp = fundClone.FundCode.ToString() + "-" + fundClone.AllocationType.ToString();

                // This skips rows that repeat a pair because of the REVERSAL_TAG grouping, so no
                // fund is counted twice.
                if (groups.Contains(eachGrp))
                {
                    continue;
                }

                groups.Add(eachGrp);

                CashValueDataModel cashvalue = GetTotalCashValueForFund(model, ProcessModel.OfferSpread, fundClone.FundCode, null, fundClone.AllocationType, ProcessModel.TransactionDate, "false");
                // The total is the plain sum of per-fund cash values. With no qualifying rows it
                // stays 0.
                totalCashValue += cashvalue.TotalCashValue;
            }
            return totalCashValue;
        }

        /// <summary>
        /// This method computes difference in months.
        /// </summary>
        /// <param name="dt1">Start Date</param>
        /// <param name="dt2">End Date</param>
        /// <returns>returns difference on months</returns>
        public int GetDiffInMonths(DateTime dt1, DateTime? dt2)
        {
            // dt2 is the earlier date and dt1 the later one. The result is whole months from dt2
            // to dt1, and a null dt2 gives 0.
            if (dt2 == null) return 0;
            DateTime periodFrom = (DateTime)dt2;
            // This is the raw calendar month count. For example, 15 Jan to 14 Mar gives 2 at this
            // point.
            var diff = (dt1.Year - periodFrom.Year) * 12 + dt1.Month - periodFrom.Month;
            // A month that is not yet complete is dropped. 15 Mar falls after 14 Mar, so 2 becomes
            // 1. For 31 Jan to 28 Feb, AddMonths clamps the day to 28, so the count stays 1. If
            // dt1 is earlier than dt2, the result is negative.
            if (periodFrom.AddMonths(diff).Day > dt1.Day)
            {
                diff--;
            }
            return diff;
        }

        /// <summary>
        /// This method computes difference in years.
        /// </summary>
        /// <param name="startDate">start date</param>
        /// <param name="endDate">end date</param>
        /// <returns>returns difference on years</returns>
        public int GetDiffInYears(DateTime? startDate, DateTime endDate)
        {
            // A null start date gives 0 years.
            if (startDate == null) return 0;
            DateTime dob = (DateTime)startDate;
            int age = endDate.Year - dob.Year;

            // A year is dropped when the end date falls before the anniversary. For example, 10
            // Jun 1990 to 9 Jun 2020 gives 29. With a start date of 29 Feb, 28 Feb in a non-leap
            // year still counts as before the anniversary.
            if ((dob.Month == endDate.Month && endDate.Day < dob.Day) || endDate.Month < dob.Month)
            {
                age--;
            }
            return age;
        }

        /// <summary>
        /// This method updates decison on main plan.
        /// </summary>
        /// <param name="model">document header object</param>
        /// <see cref="FenleRex.ZealTakaful.Models.ILAS.DocumentHeaderModelILAS"/>
        /// <param name="command">command object.</param>
        /// <returns>returns void</returns>
        public void UpdateDecisionOnMainPlan(DocumentHeaderModelILAS model, OracleCommand command)
        {
            // The basic benefit code is refreshed from the database first, so the decision is
            // written against the current main plan code and not a stale value on the model.
            model.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(model, command).BENEFIT_CODE;
            // Only the decision is passed for the main plan rider. Remarks are sent as null.
            DocHeaderUtilityILAS.UpdateRiderDecisionOnly(model, new IllustrationRiderDataModel() { RiderCode = model.BasicBenefitCode, DecisionCode = model.DecisionCode.ToString() ?? "", Remarks = null }, command);
        }

    }
}
