/*
 * Writes a claim's approved amount into the settlement table as one or more instalment rows, and
 * appends rows to the assessment history. SaveClaimSettlement reads the highest existing
 * settlement id for the claim and benefit, and the event date and policy holder from the
 * intimation table. It then splits the approved sum by instalment type and calls CreateSettlement
 * once per instalment. CreateSettlement inserts one row and returns the id it used, which the
 * caller passes back in, so ids and voucher numbers keep rising within one run. Every query and
 * insert goes through the caller's OracleCommand, and the model is updated in place with
 * PolicyHolderId and the last SETTLEMENT_ID.
 */
using System;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.Services.GLAS;
using System.Collections.Generic;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using System.Text;

namespace FenleRex.WelneLix.Services.ClaimEntity
{
    public partial class ClaimProcessingService
    {
        /// <summary>
        /// Nothing is written when INSTALLMENT_TYPE is null or empty. sum_approved is split into
        /// equal rounded shares. Each share's retention and quota share are its proportion of
        /// RETENTION_SA and QUOTA_SHARE_SA over SumInsuredAmount, and the excess is what remains of
        /// the share after both.
        /// </summary>
        public void SaveClaimSettlement(ClaimModel model, double sum_approved, OracleCommand command)
        {
            // Number passed to the Round(rndamt) calls below, looked up by organisation, sub
            // product and application.
            int rndamt = claimUtilityService.GetClaimAmountRounding(model.OrgId, Convert.ToInt32(model.SubProductCode), model.AppId);
            double SettlementAmount = 0;
            double RetentionAmount = 0;
            double QuotaShare = 0;
            double ExcessAmount = 0;
            OracleParameter[] settlementParams = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("CLAIM_NO", model.ClaimNo),
                new OracleParameter("APPLICATION_ID", model.AppId),
                new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE)
            };
            // The aggregate always yields one row and NVL turns an empty result into 0, so
            // Rows[0][0] is safe to read. New rows continue from this highest id for the claim and
            // benefit, so a later run appends after earlier rows.
            StringBuilder sbSql = new StringBuilder("select ")
                .Append(DBSyntax.NVL)
                .Append("(max(SETTLEMENT_ID),0) ");
            sbSql.Append(" FROM TK_CLAIM_SETTLEMENT_T ").Append(DB.GetWhereFromParam(settlementParams));
            int version = Convert.ToInt32(DB.ExecuteQuery(sbSql.ToString(), settlementParams, command).Rows[0][0].ToString());
            DateTime SettlementDate = default(DateTime);
            string VoucherNo = "";
            // The event date is fetched as dd/MM/yyyy text and parsed back with the same pattern,
            // which leaves it without a time part.
            sbSql = new StringBuilder("select TO_CHAR(EVENT_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("'),POLICY_HOLDER ");
            sbSql.Append(" FROM TK_CLAIM_INTIMATION_T ").Append(DB.GetWhereFromParam(model.GetWhereParams));
            DataTable dtb = DB.ExecuteQuery(sbSql.ToString(), model.GetWhereParams, command);
            // With no intimation row, or a null event date, SettlementDate stays at DateTime's
            // default and the first instalment is dated 01/02/0001. PolicyHolderId then keeps
            // whatever value the model already held.
            if (dtb.Rows.Count > 0)
            {
                DataRow dr = dtb.Rows[0];
                if (dr[0] != DBNull.Value)
                    SettlementDate = dr[0].ToString().ToDateTime("dd/MM/yyyy").Value;
                if (dr[1] != DBNull.Value)
                    model.PolicyHolderId = dr[1].ToString().ToInt32();
            }
            // Instalments start on the first day of the month after the event, so an event on
            // 15/03 gives a first settlement date of 01/04.
            SettlementDate = new DateTime(SettlementDate.Year, SettlementDate.Month, 1).AddMonths(1);
            VoucherNo = "";
            if (!string.IsNullOrEmpty(model.INSTALLMENT_TYPE))
            {
                if (model.INSTALLMENT_TYPE == "M") // Monthly installment
                {
                    // A null or zero PAYCON_NO writes no rows at all, and it also keeps the
                    // division below from using zero.
                    if (model.PAYCON_NO != null && model.PAYCON_NO != 0)
                    {
                        SettlementAmount = (Convert.ToDouble(sum_approved) / Convert.ToDouble(model.PAYCON_NO)).Round(rndamt);
                        RetentionAmount = (SettlementAmount * Convert.ToDouble(model.RETENTION_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                        QuotaShare = (SettlementAmount * Convert.ToDouble(model.QUOTA_SHARE_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                        ExcessAmount = (SettlementAmount - RetentionAmount - QuotaShare).Round(0);
                        for (int i = 1; i <= model.PAYCON_NO; i++)
                        {
                            // The voucher carries the id before CreateSettlement adds one. With no
                            // earlier settlements, the first row gets SETTLEMENT_ID 1 and a
                            // voucher ending V-0, and the second gets id 2 and V-1.
                            VoucherNo = "C-" + model.ClaimNo + "V-" + version.ToString();
                            // The last instalment absorbs the rounding loss, so the rows add up to
                            // sum_approved. For 1000 over 3 months, if each share rounds to
                            // 333.33, the last is 333.33 + (1000 − 999.99) = 333.34. Its
                            // retention, quota share and excess are then recomputed from that
                            // amount.
                            if (model.PAYCON_NO == i)
                            {
                                SettlementAmount = (SettlementAmount + (Convert.ToDouble(sum_approved) - Convert.ToDouble(model.PAYCON_NO) * SettlementAmount)).Round(rndamt);
                                RetentionAmount = (SettlementAmount * Convert.ToDouble(model.RETENTION_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                                QuotaShare = (SettlementAmount * Convert.ToDouble(model.QUOTA_SHARE_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                                ExcessAmount = (SettlementAmount - RetentionAmount - QuotaShare).Round(rndamt);
                            }
                            //Maintain Settlement            
                            version = CreateSettlement(model, SettlementDate.ToString("dd/MM/yyyy"), VoucherNo, version, SettlementAmount, ExcessAmount, RetentionAmount, QuotaShare, model.PolicyHolderId, command);

                            // SettlementDate is always the 1st of a month here, so adding that
                            // month's day count lands on the 1st of the next month: 01/02/2023
                            // plus 28 days is 01/03/2023.
                            SettlementDate = SettlementDate.AddDays(DateTime.DaysInMonth(SettlementDate.Year, SettlementDate.Month));
                            // After the loop, SETTLEMENT_ID holds the id of the last row written.
                            model.SETTLEMENT_ID = version;
                        }
                    }

                }
                else if (model.INSTALLMENT_TYPE == "Q") //Quarterly Installments
                {
                    // Quarterly instalments round to whole units rather than rndamt, and their
                    // retention uses RETENTION_SA without rounding, unlike the last
                    // quarter.
                    SettlementAmount = (Convert.ToDouble(sum_approved) / 4).Round(0);
                    RetentionAmount = SettlementAmount * Convert.ToDouble(model.RETENTION_SA) / Convert.ToDouble(model.SumInsuredAmount);
                    QuotaShare = SettlementAmount * Convert.ToDouble(model.QUOTA_SHARE_SA) / Convert.ToDouble(model.SumInsuredAmount);
                    ExcessAmount = (SettlementAmount - RetentionAmount - QuotaShare);
                    // Four rows three months apart. The fourth takes sum_approved minus three
                    // quarters: for 1001, if a quarter rounds to 250, the last is 250 + (1001 −
                    // 1000) = 251.
                    for (int i = 1; i <= 4; i++)
                    {
                        VoucherNo = "C-" + model.ClaimNo + "V-" + version.ToString();
                        if (4 == i)
                        {
                            SettlementAmount = (SettlementAmount + (Convert.ToDouble(sum_approved) - 4 * SettlementAmount)).Round(rndamt);
                            RetentionAmount = (SettlementAmount * Convert.ToDouble(model.RETENTION_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                            QuotaShare = (SettlementAmount * Convert.ToDouble(model.QUOTA_SHARE_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                            ExcessAmount = (SettlementAmount - RetentionAmount - QuotaShare).Round(rndamt);
                        }

                        //Maintain Settlement            
                        version = CreateSettlement(model, SettlementDate.ToString("dd/MM/yyyy"), VoucherNo, version, SettlementAmount, ExcessAmount, RetentionAmount, QuotaShare, model.PolicyHolderId, command);

                        SettlementDate = SettlementDate.AddMonths(3);
                        model.SETTLEMENT_ID = version;
                    }
                }
                else if (model.INSTALLMENT_TYPE == "H") //halfYearly installment
                {
                    // Two rows six months apart, with the second carrying the remainder as in the
                    // monthly case.
                    SettlementAmount = (Convert.ToDouble(sum_approved) / 2).Round(rndamt);
                    RetentionAmount = (SettlementAmount * Convert.ToDouble(model.RETENTION_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                    QuotaShare = (SettlementAmount * Convert.ToDouble(model.QUOTA_SHARE_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                    ExcessAmount = (SettlementAmount - RetentionAmount - QuotaShare).Round(rndamt);
                    for (int i = 1; i <= 2; i++)
                    {
                        VoucherNo = "C-" + model.ClaimNo + "V-" + version.ToString();
                        if (i == 2)
                        {
                            SettlementAmount = (SettlementAmount + (Convert.ToDouble(sum_approved) - 2 * SettlementAmount)).Round(rndamt);
                            RetentionAmount = (SettlementAmount * Convert.ToDouble(model.RETENTION_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                            QuotaShare = (SettlementAmount * Convert.ToDouble(model.QUOTA_SHARE_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                            ExcessAmount = (SettlementAmount - RetentionAmount - QuotaShare).Round(rndamt);
                        }

                        //Maintain Settlement            
                        version = CreateSettlement(model, SettlementDate.ToString("dd/MM/yyyy"), VoucherNo, version, SettlementAmount, ExcessAmount, RetentionAmount, QuotaShare, model.PolicyHolderId, command);
                        SettlementDate = SettlementDate.AddMonths(6);
                        model.SETTLEMENT_ID = version;
                    }
                }
                else//on claim approved  type installment
                {
                    // A single row for the full rounded sum, dated with today's date rather than
                    // the month after the event.
                    SettlementAmount = Convert.ToDouble(sum_approved).Round(rndamt);
                    RetentionAmount = (SettlementAmount * Convert.ToDouble(model.RETENTION_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                    QuotaShare = (SettlementAmount * Convert.ToDouble(model.QUOTA_SHARE_SA) / Convert.ToDouble(model.SumInsuredAmount)).Round(rndamt);
                    ExcessAmount = (SettlementAmount - RetentionAmount - QuotaShare).Round(rndamt);

                    /*NaN handle*/
                    RetentionAmount = Double.IsNaN(RetentionAmount) ? 0 : RetentionAmount;
                    QuotaShare = Double.IsNaN(QuotaShare) ? 0 : QuotaShare;
                    ExcessAmount = Double.IsNaN(ExcessAmount) ? 0 : ExcessAmount;

                    VoucherNo = "C-" + model.ClaimNo + "V-" + version.ToString();
                    //Maintain Settlement            
                    version = CreateSettlement(model, DateTime.Now.ToString("dd/MM/yyyy"), VoucherNo, version, SettlementAmount, ExcessAmount, RetentionAmount, QuotaShare, model.PolicyHolderId, command);
                    model.SETTLEMENT_ID = version;
                }
            }
        }

        /// <summary>
        /// Inserts one system-generated, full-and-final settlement row paid to the policy holder,
        /// and returns settlementId + 1, the id it stored. Callers must pass the highest id used so
        /// far and keep the returned value for the next call.
        /// </summary>
        public int CreateSettlement(ClaimModel model, string SettlementDate, string VoucerhNO, int settlementId,
            double SettlementAmount, double ExcessAmount, double RetentionAmount, double QuotaShareAmount, int PolicyHolderId, OracleCommand command)
        {
            // The date string goes through PeriodSetupService.GetDateWithTime and is then parsed
            // as dd/MM/yyyy HH:mm:ss, so the string it returns must match that pattern.
            SettlementDate = PeriodSetupService.GetDateWithTime(SettlementDate);
            List<OracleParameter> input_parameters = new List<OracleParameter>();
            input_parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            input_parameters.Add(new OracleParameter("BRANCH_ID", model.BranchId));
            input_parameters.Add(new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR));
            input_parameters.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
            input_parameters.Add(new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID));
            input_parameters.Add(new OracleParameter("CLAIM_NO", model.ClaimNo));
            // The increment happens inside the argument, so the id stored and the id returned are
            // the same.
            input_parameters.Add(new OracleParameter("SETTLEMENT_ID", settlementId = settlementId + 1));
            input_parameters.Add(new OracleParameter("VOUCHER_NO", VoucerhNO));
            input_parameters.Add(new OracleParameter("SETTLEMENT_AMOUNT", SettlementAmount));
            input_parameters.Add(new OracleParameter("SETTLEMENT_DATE", SettlementDate.ToDateTime("dd/MM/yyyy HH:mm:ss")));
            input_parameters.Add(new OracleParameter("APPLICATION_ID", model.AppId));
            input_parameters.Add(new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE));
            input_parameters.Add(new OracleParameter("SYSTEM_GENERATED", "Y"));
            input_parameters.Add(new OracleParameter("EXGRATIA_TAG", "N"));
            input_parameters.Add(new OracleParameter("EXCESS_AMOUNT", ExcessAmount));
            input_parameters.Add(new OracleParameter("RETENTION_CLAIM_AMOUNT", RetentionAmount));
            input_parameters.Add(new OracleParameter("QUOTA_SHARE_AMOUNT", QuotaShareAmount));
            input_parameters.Add(new OracleParameter("FULL_AND_FINAL_TAG", "Y"));
            input_parameters.Add(new OracleParameter("PAYEE_TYPE", "P"));
            input_parameters.Add(new OracleParameter("POLICY_HOLDER_PAYEE", PolicyHolderId));
            input_parameters.Add(new OracleParameter("BRANCH_TYPE", "H"));
            input_parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            // The creation date is taken from DBSyntax.GetSysdateObject on the same command, not
            // from DateTime.Now as the single-payment settlement date is.
            input_parameters.Add(new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject(command)));
            DB.InsertRecord("TK_CLAIM_SETTLEMENT_T", input_parameters.ToArray(), command);
            return settlementId;
        }

        /// <summary>
        /// Appends one row to the assessment history for the model's assessment, recording its
        /// current status and description. CODE is one above the value returned by
        /// GetMaxAssessmentHistoryId, which is read on the same command just before the insert.
        /// </summary>
        public void MaintainAssessmentHistory(ClaimModel model, OracleCommand command)
        {
            List<OracleParameter> input_parameters = new List<OracleParameter>();
            input_parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            input_parameters.Add(new OracleParameter("BRANCH_ID", model.BranchId));
            input_parameters.Add(new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR));
            input_parameters.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
            input_parameters.Add(new OracleParameter("CLAIM_NO", model.ClaimNo));
            input_parameters.Add(new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID));
            input_parameters.Add(new OracleParameter("ASSESSMENT_STATUS", model.ASSESSMENT_STATUS));
            input_parameters.Add(new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE));
            input_parameters.Add(new OracleParameter("CODE", GetMaxAssessmentHistoryId(model, command) + 1));
            input_parameters.Add(new OracleParameter("APPLICATION_ID", model.AppId));
            input_parameters.Add(new OracleParameter("DESCRIPTION", model.AssessmentDescription));
            input_parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            input_parameters.Add(new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject(command)));
            DB.InsertRecord("TK_CLAIM_ASSESSMENT_HISTORY_T", input_parameters.ToArray(), command);
        }
    }
}
