/*
 * Posts, reverses, cancels and deletes insurance-claim records in Oracle tables, and reads the
 * highest ids that already exist for a claim. Each public posting, reversal, cancel or delete
 * entry point puts its SQL in a TransactionBody delegate and passes it to a new
 * TransactionHandler, so every statement in one call runs on the single OracleCommand that handler
 * supplies. Private and helper methods such as UpdatePostingTag, GetUnpostedSettlements and
 * ChangeClaimStatus take that command as a parameter, so they run on it. PostUnPaidSettlements
 * selects eligible annuity settlements and feeds each one to PostSettlement. PostSettlement
 * recomputes the claim status after writing the posting tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.BelvaVia.Utils;
using static FenleRex.DordaTia.Utils.TransactionHandler;
using FenleRex.WelneLix.Models.Claim;

namespace FenleRex.WelneLix.Services.ClaimEntity
{
    public partial class ClaimProcessingService
    {
        /// <summary>
        /// Writes ProjectGlobalValues.CLAIM_CANCEL_TAG into CLAIM_STATUS of the intimation row. The
        /// filter has no APPLICATION_ID, so every row with these org, branch, sub-product, claim
        /// number and year values is updated.
        /// </summary>
        public void CancelClaim(ClaimModel model)
        {
            TransactionHandler TransctionHandler = new TransactionHandler();

            TransactionBody Transaction = delegate (OracleCommand command)
            {
                StringBuilder sqlQuery = new StringBuilder("update tk_claim_intimation_t set CLAIM_STATUS='")
                                       .Append(ProjectGlobalValues.CLAIM_CANCEL_TAG)
                                       .Append("'");

                sqlQuery.Append(" WHERE ORG_ID =:ORG_ID")
                    .Append(" AND BRANCH_ID=:BRANCH_ID")
                    .Append(" AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE")
                    .Append(" AND CLAIM_NO=:CLAIM_NO")
                    .Append(" AND CLAIM_YEAR=:CLAIM_YEAR");

                // The parameters are listed in the same order as their placeholders in the SQL.
                // ODP.NET binds by position unless BindByName is set, so changing either order can
                // put values in the wrong columns.
                OracleParameter[] Param = new OracleParameter[] {
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("CLAIM_NO", model.ClaimNo),
                    new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR)
                };

                // Passing the delegate's command runs the update on the command that
                // ExecuteTransaction supplies.
                DB.ExecuteDML(sqlQuery.ToString(), Param, command);
            };

            TransctionHandler.ExecuteTransaction(Transaction);
        }


        /// <summary>
        /// Posts every settlement in one org, branch and application that meets all of these: its
        /// POST_TAG is not 'P' (a null tag counts as unposted), its benefit has ANNUITY_TAG 'Y',
        /// its assessment has ASSESSMENT_STATUS 'A', and its settlement date is on or before the
        /// frozen-period date. Each row gets its own PostSettlement call with its own handler. An
        /// exception on one row ends the loop, and the rows after it are not processed.
        /// </summary>
        public void PostUnPaidSettlements(int OrgId, int BranchId, int AppId)
        {
            // The sysdate string is cut at its first space, so only the date part goes to
            // GetFreezedPeriodDateClaim. A null command means the lookup runs on no transaction
            // command.
            string PostDate = PeriodSetupService.GetFreezedPeriodDateClaim(OrgId, BranchId, AppId, DBSyntax.GetSysdate().Split(' ')[0], null);


            // PostDate is written into the SQL text and read with to_date in 'dd/mm/yyyy', so
            // GetFreezedPeriodDateClaim must return a date in that form. trunc removes the time
            // from SETTLEMENT_DATE, so a settlement at any hour of the cutoff day still qualifies.
            string SQL = @"SELECT A.* FROM TK_CLAIM_SETTLEMENT_T A
                        INNER JOIN GLAS_BENEFIT_SETUP_T B ON(A.ORG_ID = B.ORG_ID AND A.BENEFIT_CODE = B.BENEFIT_CODE AND A.APPLICATION_ID = B.APPLICATION_ID AND B.ANNUITY_TAG = 'Y')
                        INNER JOIN TK_CLAIM_ASSESSMENT_T C ON(A.ORG_ID = C.ORG_ID AND A.BRANCH_ID = C.BRANCH_ID AND A.SUB_PRODUCT_CODE = C.SUB_PRODUCT_CODE AND
                        A.APPLICATION_ID = C.APPLICATION_ID AND A.CLAIM_NO = C.CLAIM_NO AND A.BENEFIT_CODE = C.BENEFIT_CODE AND A.CLAIM_YEAR = C.CLAIM_YEAR AND A.ASSESSMENT_ID = C.ASSESSMENT_ID
                        AND C.ASSESSMENT_STATUS = 'A')
                        AND NVL(A.POST_TAG,'N')<> 'P' AND trunc(A.SETTLEMENT_DATE) <= to_date('" + PostDate + "','dd/mm/yyyy') "
                        + " AND A.ORG_ID=:ORG_ID AND A.BRANCH_ID=:BRANCH_ID AND A.APPLICATION_ID=:APPLICATION_ID ";

            OracleParameter[] Param = new OracleParameter[] {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("BRANCH_ID", BranchId),
                new OracleParameter("APPLICATION_ID", AppId)
            };
            DataTable dt = DB.ExecuteQuery(SQL, Param, null);
            if (dt.Rows.Count > 0)
            {
                foreach(DataRow dr in dt.Rows)
                {
                    // Only these columns are copied into the model. IsGroupHealth is not set here,
                    // so PostSettlement sees ClaimModel's default value for it.
                    ClaimModel model=new ClaimModel()
                    {
                        OrgId=dr["ORG_ID"].ToString().ToInt32(),
                        BranchId=dr["BRANCH_ID"].ToString().ToInt32(),
                        AppId=dr["APPLICATION_ID"].ToString().ToInt32(),
                        SubProductCode=dr["SUB_PRODUCT_CODE"].ToString(),
                        ClaimNo=dr["CLAIM_NO"].ToString(),
                        SETTLEMENT_ID= dr["SETTLEMENT_ID"].ToString().ToInt32(),
                        BENEFIT_CODE= dr["BENEFIT_CODE"].ToString().ToInt32(),
                        CLAIM_YEAR = dr["CLAIM_YEAR"].ToString(),
                        QUOTA_SHARE_AMOUNT = dr["QUOTA_SHARE_AMOUNT"].ToString().ToDouble(),
                        ASSESSMENT_ID=dr["ASSESSMENT_ID"].ToString().ToInt32()

                    };
                    PostSettlement(model);
                }
            }
        }


        /// <summary>
        /// Marks one settlement row as posted. The row is found by eight key columns: org, branch,
        /// sub-product, claim number, settlement id, benefit, claim year and assessment id.
        /// POST_DATE and SETTLEMENT_DATE both get the frozen-period date with a time added, so
        /// posting moves the settlement date to that date. LAST_UPDATE_DATE instead comes from the
        /// application server clock through DateTime.Now.
        /// </summary>
        private void UpdatePostingTag(ClaimModel model,OracleCommand command)
        {
            // Sysdate and the frozen-period lookup are read through the caller's command, so they
            // run on the same command as the update.
            string PostDate = PeriodSetupService.GetFreezedPeriodDateClaim(model.OrgId, model.BranchId, model.AppId, DBSyntax.GetSysdate(command).Split(' ')[0],command);
            // The string returned here must match "dd/MM/yyyy HH:mm:ss", because the ToDateTime
            // calls below parse it with that pattern.
            PostDate = PeriodSetupService.GetDateWithTime(PostDate);

            List<OracleParameter> Param = new List<OracleParameter>();
            Param.Add(new OracleParameter("ORG_ID",model.OrgId));
            Param.Add(new OracleParameter("BRANCH_ID", model.BranchId));
            Param.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
            Param.Add(new OracleParameter("CLAIM_NO", model.ClaimNo));
            Param.Add(new OracleParameter("SETTLEMENT_ID", model.SETTLEMENT_ID));
            Param.Add(new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE));
            Param.Add(new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR));
            Param.Add(new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID));

            List<OracleParameter> Values = new List<OracleParameter>();
            Values.Add(new OracleParameter("POST_TAG", "P"));
            Values.Add(new OracleParameter("POST_BY",UserGlobals.GetUserName()));
            Values.Add(new OracleParameter("POST_DATE", PostDate.ToDateTime("dd/MM/yyyy HH:mm:ss")));
            Values.Add(new OracleParameter("SETTLEMENT_DATE", PostDate.ToDateTime("dd/MM/yyyy HH:mm:ss")));
            Values.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            Values.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
            // UpdateRecord takes the SET values first and the key parameters second.
            DB.UpdateRecord("TK_CLAIM_SETTLEMENT_T", Values.ToArray(), Param.ToArray(),command);
        }

        /// <summary>
        /// Does the same work as UpdatePostingTag but writes REVERSE_TAG 'Y' with a reverse user
        /// and date. POST_TAG and SETTLEMENT_DATE are left unchanged, so a reversed row still
        /// counts as posted in the POST_TAG checks. GetUnpostedSettlements therefore finds reversed
        /// rows with a second query.
        /// </summary>
        private void UpdateReversalTag(ClaimModel model, OracleCommand command)
        {
            string PostDate = PeriodSetupService.GetFreezedPeriodDateClaim(model.OrgId, model.BranchId, model.AppId, DBSyntax.GetSysdate(command).Split(' ')[0], command);
            PostDate = PeriodSetupService.GetDateWithTime(PostDate);

            List<OracleParameter> Param = new List<OracleParameter>();
            Param.Add(new OracleParameter("ORG_ID", model.OrgId));
            Param.Add(new OracleParameter("BRANCH_ID", model.BranchId));
            Param.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
            Param.Add(new OracleParameter("CLAIM_NO", model.ClaimNo));
            Param.Add(new OracleParameter("SETTLEMENT_ID", model.SETTLEMENT_ID));
            Param.Add(new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE));
            Param.Add(new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR));
            Param.Add(new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID));

            List<OracleParameter> Values = new List<OracleParameter>();
            Values.Add(new OracleParameter("REVERSE_TAG", "Y"));
            Values.Add(new OracleParameter("REVERSE_BY", UserGlobals.GetUserName()));
            Values.Add(new OracleParameter("REVERSE_DATE", PostDate.ToDateTime("dd/MM/yyyy HH:mm:ss")));
            Values.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            Values.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
            DB.UpdateRecord("TK_CLAIM_SETTLEMENT_T", Values.ToArray(), Param.ToArray(), command);
        }

        /// <summary>
        /// Runs in this order: the retakaful check, the posting tag, the claim-matrix event, then
        /// the status update. The status update must come after UpdatePostingTag.
        /// GetUnpostedSettlements counts rows whose POST_TAG is not 'P' on the same command, so if
        /// it ran first, this settlement would still be counted and the claim could not reach "C".
        /// </summary>
        public void PostSettlement(ClaimModel model)
        {
            TransactionHandler TransctionHandler = new TransactionHandler();

            TransactionBody Transaction = delegate (OracleCommand command)
            {
                if(!model.IsGroupHealth)
                {
                    // This runs before any write in this body. The check is skipped for
                    // group-health claims and when QUOTA_SHARE_AMOUNT is exactly zero.
                    if(model.QUOTA_SHARE_AMOUNT != 0) CheckRetakafulExist(model, command);
                }
                UpdatePostingTag(model,command);
                if(!model.IsGroupHealth) claimUtilityService.CallClaimMatrix(model, ProjectGlobalValues.CLAIM_EVENT_SETTLEMENT_POST,command);

                // The status becomes "C" only when both counts are zero. Example: one pending
                // benefit sets "I" without querying settlements. Zero pending benefits but one
                // unposted settlement also sets "I".
                if(GetPendingBenefits(model,command)==0)
                {
                    if(GetUnpostedSettlements(model,command)==0)
                        ChangeClaimStatus(model,command,"C");
                    else
                        ChangeClaimStatus(model, command, "I");
                }
                else
                    ChangeClaimStatus(model, command, "I");

            };

            TransctionHandler.ExecuteTransaction(Transaction);
        }


        /// <summary>
        /// Refuses the reversal when CheckPaymentVoucher returns any row. The throw happens before
        /// any update in this body. CheckPaymentVoucher is called without the command, so its query
        /// is not run on this body's command. After the reversal the claim status is always set to
        /// "I", whatever other settlements exist.
        /// </summary>
        public void ReverseSettlement(ClaimModel model)
        {
            TransactionHandler TransctionHandler = new TransactionHandler();

            TransactionBody Transaction = delegate (OracleCommand command)
            {
                if (CheckPaymentVoucher(model).Rows.Count > 0)
                    throw new CustomException("Payment Voucher created on this Claim. Settlement can't be reversed.");

                UpdateReversalTag(model,command);
                ChangeClaimStatus(model, command, "I");
                if (!model.IsGroupHealth) claimUtilityService.CallClaimMatrix(model, ProjectGlobalValues.CLAIM_EVENT_SETTLEMENT_REVERSE, command);
            };

            TransctionHandler.ExecuteTransaction(Transaction);
        }

        /// <summary>
        /// Returns a non-zero count when the claim still has open settlement work. First it counts
        /// the claim's settlements whose POST_TAG is not 'P', with null counted as unposted. If
        /// that count is non-zero it is returned as is. Otherwise the method returns the number of
        /// reversed settlements whose assessment status is neither 'R' nor 'C'. Example: three
        /// posted settlements, one of them reversed with assessment status 'A', give 0 on the first
        /// query and 1 on the second.
        /// </summary>
        public int GetUnpostedSettlements(ClaimModel model, OracleCommand command)
        {
            StringBuilder sqlQuery = new StringBuilder("select COUNT(*)  ");
            sqlQuery.Append(" FROM TK_CLAIM_SETTLEMENT_T  ");
            sqlQuery.Append(" WHERE ORG_ID=:ORG_ID  ");
            sqlQuery.Append(" aND BRANCH_ID=:BRANCH_ID");
            sqlQuery.Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            sqlQuery.Append(" AND CLAIM_NO=:CLAIM_NO  ");
            sqlQuery.Append(" AND APPLICATION_ID=:APPLICATION_ID");
            sqlQuery.Append(" AND CLAIM_YEAR=:CLAIM_YEAR  ");
            sqlQuery.Append(" AND NVL(POST_TAG,'N') <> 'P' ");
            OracleParameter[] Param = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("CLAIM_NO", model.ClaimNo),
                new OracleParameter("APPLICATION_ID", model.AppId.ToString()),
                new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR)
            };
            // COUNT(*) always returns exactly one row, so Rows[0][0] exists on both queries.
            DataTable dt = DB.ExecuteQuery(sqlQuery.ToString(), Param, command);
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) == 0)
            {
                // The join on the assessment table is there only to read ASSESSMENT_STATUS for
                // each reversed settlement.
                sqlQuery = new StringBuilder("select COUNT(*) FROM TK_CLAIM_SETTLEMENT_T a JOIN TK_CLAIM_ASSESSMENT_T B ON (A.ORG_ID=B.ORG_ID AND A.BRANCH_ID=B.BRANCH_ID AND A.APPLICATION_ID=B.APPLICATION_ID AND A.BENEFIT_CODE=B.BENEFIT_CODE AND");
                sqlQuery.Append(" A.CLAIM_YEAR=B.CLAIM_YEAR AND A.SUB_PRODUCT_CODE=B.SUB_PRODUCT_CODE AND A.CLAIM_NO=B.CLAIM_NO AND A.ASSESSMENT_ID=B.ASSESSMENT_ID )");
                sqlQuery.Append(" WHERE a.ORG_ID=:ORG_ID  ");
                sqlQuery.Append(" aND a.BRANCH_ID=:BRANCH_ID  ");
                sqlQuery.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
                sqlQuery.Append(" AND a.CLAIM_NO=:CLAIM_NO ");
                sqlQuery.Append(" AND a.APPLICATION_ID =:APPLICATION_ID  ");
                sqlQuery.Append(" AND a.CLAIM_YEAR=:CLAIM_YEAR  ");
                sqlQuery.Append(" AND  nvl(A.REVERSE_TAG, 'N') = 'Y'  ");
                sqlQuery.Append(" AND B.ASSESSMENT_STATUS NOT IN('R', 'C') ");

                Param = new OracleParameter[] {
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("CLAIM_NO", model.ClaimNo),
                    new OracleParameter("APPLICATION_ID", model.AppId.ToString()),
                    new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR)
                };
                dt = DB.ExecuteQuery(sqlQuery.ToString(), Param, command);
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            }
            else
                return Convert.ToInt32(dt.Rows[0][0].ToString());
        }

        /// <summary>
        /// Marks one investigator reimbursement as posted. The row is found by org, branch, claim
        /// number, sub-product, assessment id, serial code, benefit, investigator code and claim
        /// year. Unlike settlement posting, this uses no frozen-period date and does not change the
        /// claim status. The claim-matrix event is raised for non-group-health claims only.
        /// </summary>
        public void PostInvestigatorReimbrusement(ClaimModel model)
        {
            TransactionHandler TransctionHandler = new TransactionHandler();

            TransactionBody Transaction = delegate (OracleCommand command)
            {
                string SQL = "update TK_INVEST_Reimbursement_T set";
                SQL += " POST_TAG='P'";
                SQL += ", POST_BY=:POST_BY";
                // DateNow is added to the SQL as text, not as a bound parameter, so it must hold a
                // valid SQL date expression.
                SQL += ", POST_DATE=" + DateNow;
                SQL += " WHERE ORG_ID =:ORG_ID AND BRANCH_ID=:BRANCH_ID"
                       + " AND CLAIM_NO=:CLAIM_NO AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE"
                       + " AND ASSESSMENT_ID=:ASSESSMENT_ID and SERIAL_CODE=:SERIAL_CODE"
                       + " and BENEFIT_CODE=:BENEFIT_CODE AND INVESTIGATOR_CODE=:INVESTIGATOR_CODE"
                       + " AND CLAIM_YEAR=:CLAIM_YEAR";
                // The array order matches the placeholder order in the SQL, which matters when the
                // command binds by position.
                OracleParameter[] Param = new OracleParameter[] {
                    new OracleParameter("POST_BY", UserGlobals.GetUserName()),
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                    new OracleParameter("CLAIM_NO", model.ClaimNo),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID.ToString()),
                    new OracleParameter("SERIAL_CODE", model.SERIAL_CODE),
                    new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE),
                    new OracleParameter("INVESTIGATOR_CODE", model.INVESTIGATOR_CODE),
                    new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR)
                };
                DB.ExecuteDML(SQL, Param, command);
                if (!model.IsGroupHealth) claimUtilityService.CallClaimMatrix(model, ProjectGlobalValues.CLAIM_EVENT_INVESTIGATOR_POST,command);
            };

            TransctionHandler.ExecuteTransaction(Transaction);
        }

        /// <summary>
        /// Refuses when CheckInvestigatorPaymentVoucher returns true. The throw happens before the
        /// update, so nothing in this body has been written. Otherwise the method writes
        /// REVERSE_TAG 'Y' with a user and date, and raises the reverse event for non-group-health
        /// claims.
        /// </summary>
        public void ReverseInvestigatorReimbrusement(ClaimModel model)
        {
            TransactionHandler TransctionHandler = new TransactionHandler();

            TransactionBody Transaction = delegate (OracleCommand command)
            {
                if (CheckInvestigatorPaymentVoucher(model))
                    throw new CustomException("Payment Voucher exists. ");

                string SQL = "update TK_INVEST_Reimbursement_T set";
                SQL += " REVERSE_TAG='Y'";
                SQL += ", REVERSE_BY=:REVERSE_BY";
                SQL += ", REVERSE_DATE=" + DateNow;
                SQL += " WHERE ORG_ID =:ORG_ID AND BRANCH_ID=:BRANCH_ID"
                       + " AND CLAIM_NO=:CLAIM_NO AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE"
                       + " AND ASSESSMENT_ID=:ASSESSMENT_ID and SERIAL_CODE=:SERIAL_CODE"
                       + " and BENEFIT_CODE=:BENEFIT_CODE AND INVESTIGATOR_CODE=:INVESTIGATOR_CODE"
                       + " AND CLAIM_YEAR=:CLAIM_YEAR";
                OracleParameter[] Param = new OracleParameter[] {
                    new OracleParameter("REVERSE_BY", UserGlobals.GetUserName()),
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                    new OracleParameter("CLAIM_NO", model.ClaimNo),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID.ToString()),
                    new OracleParameter("SERIAL_CODE", model.SERIAL_CODE),
                    new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE),
                    new OracleParameter("INVESTIGATOR_CODE", model.INVESTIGATOR_CODE),
                    new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR)
                };
                DB.ExecuteDML(SQL, Param, command);
                if (!model.IsGroupHealth) claimUtilityService.CallClaimMatrix(model, ProjectGlobalValues.CLAIM_EVENT_INVESTIGATOR_REVERSE,command);
            };

            TransctionHandler.ExecuteTransaction(Transaction);
        }

        /// <summary>
        /// Marks one outstanding reserve row as posted, found by claim keys plus RESERVE_ID. The
        /// filter has no claim year or application id. This method raises no claim-matrix event and
        /// does not change the claim status.
        /// </summary>
        public void PostOSReserve(ClaimModel model)
        {
            TransactionHandler TransctionHandler = new TransactionHandler();

            TransactionBody Transaction = delegate (OracleCommand command)
            {
                    string SQL = "update TK_CLAIM_RESERVE_T set";
                    SQL += " POST_TAG='P'";
                    SQL += ", POST_BY=:POST_BY";
                    SQL += ", POST_DATE=" + DateNow;
                    SQL += " WHERE ORG_ID =:ORG_ID AND BRANCH_ID=:BRANCH_ID"
                           + " AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO"
                           + " and RESERVE_ID=:RESERVE_ID";

                    OracleParameter[] Param = new OracleParameter[] {
                        new OracleParameter("POST_BY", UserGlobals.GetUserName()),
                        new OracleParameter("ORG_ID", model.OrgId),
                        new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                        new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                        new OracleParameter("CLAIM_NO", model.ClaimNo),
                        new OracleParameter("RESERVE_ID", model.RESERVE_ID)
                    };

                    DB.ExecuteDML(SQL, Param, command);
            };

            TransctionHandler.ExecuteTransaction(Transaction);
        }

        /// <summary>
        /// Returns the highest SERIAL_CODE among all investigator rows of the claim, across every
        /// benefit and assessment. Example: serial codes 1, 2 and 5 give 5. A claim with no rows
        /// gives 0, because the IsNull wrapper turns the null MAX into 0. An aggregate query always
        /// returns a row, so the else branch is reached only if ExecuteQuery returns an empty
        /// table.
        /// </summary>
        public int GetMaxInvestigatorId(ClaimModel model, OracleCommand command = null)
        {
            StringBuilder sqlQuery = new StringBuilder("select ");
            // DBSyntax.IsNull builds the null-replacement expression for MAX. The trailing
            // Append("") adds nothing.
            sqlQuery.Append(" ").Append(DBSyntax.IsNull("max(SERIAL_CODE)", "0")).Append("");
            sqlQuery.Append(" from TK_CLAIM_INVESTIGATOR_T");
            sqlQuery.Append(" where ORG_ID=:ORG_ID");
            sqlQuery.Append(" and BRANCH_ID=:BRANCH_ID");
            sqlQuery.Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            sqlQuery.Append(" and CLAIM_NO=:CLAIM_NO");
            OracleParameter[] Param = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("CLAIM_NO", model.ClaimNo)
            };
            // When command is null the query runs on no transaction command. Pass the caller's
            // command to read rows that the caller has written but not yet committed.
            DataTable dTable = DB.ExecuteQuery(sqlQuery.ToString(), Param, command);
            if (dTable.Rows.Count > 0)
                return Convert.ToInt32(dTable.Rows[0][0].ToString());
            else
                return 0;
        }

        /// <summary>
        /// Returns the highest ASSESSMENT_ID for the claim, or 0 when there is none. The filter
        /// includes BENEFIT_CODE, so assessment ids are counted per benefit: two benefits of the
        /// same claim can each have an assessment 1.
        /// </summary>
        public int GetMaxAssessmentId(ClaimModel model, OracleCommand command = null)
        {
            StringBuilder sqlQuery = new StringBuilder("select ");
            sqlQuery.Append(" ").Append(DBSyntax.IsNull("max(ASSESSMENT_ID)", "0")).Append("");
            sqlQuery.Append(" from TK_CLAIM_ASSESSMENT_T");
            sqlQuery.Append(" where ORG_ID=:ORG_ID");
            sqlQuery.Append(" and BRANCH_ID=:BRANCH_ID");
            sqlQuery.Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            sqlQuery.Append(" and CLAIM_NO=:CLAIM_NO");
            sqlQuery.Append(" and BENEFIT_CODE=:BENEFIT_CODE");
            OracleParameter[] Param = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("CLAIM_NO", model.ClaimNo),
                new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE)
            };
            DataTable dTable = DB.ExecuteQuery(sqlQuery.ToString(), Param, command);
            if (dTable.Rows.Count > 0)
                return Convert.ToInt32(dTable.Rows[0][0].ToString());
            else
                return 0;

        }

        /// <summary>
        /// Returns the highest SETTLEMENT_ID, or 0 when there is none. Like assessment ids,
        /// settlement ids are scoped to claim and benefit, with no filter on assessment or claim
        /// year.
        /// </summary>
        public int GetMaxSettlementId(ClaimModel model, OracleCommand command = null)
        {
            StringBuilder sqlQuery = new StringBuilder("select ");
            sqlQuery.Append(" ").Append(DBSyntax.IsNull("max(SETTLEMENT_ID)", "0")).Append("");
            sqlQuery.Append(" from TK_CLAIM_SETTLEMENT_T");
            sqlQuery.Append(" where ORG_ID=:ORG_ID");
            sqlQuery.Append(" and BRANCH_ID=:BRANCH_ID");
            sqlQuery.Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            sqlQuery.Append(" and CLAIM_NO=:CLAIM_NO");
            sqlQuery.Append(" and BENEFIT_CODE=:BENEFIT_CODE");
            OracleParameter[] Param = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("CLAIM_NO", model.ClaimNo),
                new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE)
            };
            DataTable dTable = DB.ExecuteQuery(sqlQuery.ToString(), Param, command);
            if (dTable.Rows.Count > 0)
                return Convert.ToInt32(dTable.Rows[0][0].ToString());
            else
                return 0;

        }
        /// <summary>
        /// Returns the highest CODE in the assessment history, or 0 when there is none. It is
        /// scoped to a single assessment of a single benefit, so codes restart for each assessment.
        /// </summary>
        public int GetMaxAssessmentHistoryId(ClaimModel model, OracleCommand command = null)
        {
            StringBuilder sqlQuery = new StringBuilder("select ");
            sqlQuery.Append(" ").Append(DBSyntax.IsNull("max(CODE)", "0")).Append("");
            sqlQuery.Append(" from TK_CLAIM_ASSESSMENT_HISTORY_T");
            sqlQuery.Append(" where ORG_ID=:ORG_ID");
            sqlQuery.Append(" and BRANCH_ID=:BRANCH_ID");
            sqlQuery.Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            sqlQuery.Append(" and CLAIM_NO=:CLAIM_NO");
            sqlQuery.Append(" and BENEFIT_CODE=:BENEFIT_CODE");
            sqlQuery.Append(" AND ASSESSMENT_ID=:ASSESSMENT_ID");
            OracleParameter[] Param = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("CLAIM_NO", model.ClaimNo),
                new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE),
                new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID)
            };
            DataTable dTable = DB.ExecuteQuery(sqlQuery.ToString(), Param, command);
            if (dTable.Rows.Count > 0)
                return Convert.ToInt32(dTable.Rows[0][0].ToString());
            else
                return 0;
        }

        /// <summary>
        /// Deletes one investigator row, found by claim keys plus SERIAL_CODE, benefit and
        /// assessment. The null command means this delete runs on its own, not inside a
        /// TransactionHandler body. The method does not check whether the row was posted or has a
        /// voucher.
        /// </summary>
        public void DeleteInvestigator(ClaimModel model)
        {
            StringBuilder sqlQuery = new StringBuilder("delete from TK_CLAIM_INVESTIGATOR_T ");
            sqlQuery.Append(" where ORG_ID=:ORG_ID ");
            sqlQuery.Append(" and claim_year=:CLAIM_YEAR  ");
            sqlQuery.Append(" and BRANCH_ID=:BRANCH_ID  ");
            sqlQuery.Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            sqlQuery.Append(" and CLAIM_NO=:CLAIM_NO  ");
            sqlQuery.Append(" AND SERIAL_CODE=:SERIAL_CODE  ");
            sqlQuery.Append(" and BENEFIT_CODE=:BENEFIT_CODE  ");
            sqlQuery.Append(" and ASSESSMENT_ID=:ASSESSMENT_ID");
            OracleParameter[] Param = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR),
                new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("CLAIM_NO", model.ClaimNo),
                new OracleParameter("SERIAL_CODE", model.SERIAL_CODE),
                new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE),
                new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID)
            };
            DB.ExecuteDML(sqlQuery.ToString(), Param, null);

        }

        /// <summary>
        /// Refuses to delete an assessment while any internal-audit, committee-decision or
        /// investigator row has the same eight key values. After those checks it deletes the
        /// assessment row and then its history rows on the same command. Example: one matching
        /// investigator row blocks the delete even when the audit and decision tables are empty.
        /// </summary>
        public void DeleteAssessment(ClaimModel model)
        {

            TransactionHandler TransctionHandler = new TransactionHandler();

            TransactionBody Transaction = delegate (OracleCommand command)
            {
                OracleParameter[] Param = new OracleParameter[] {
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("APPLICATION_ID", model.AppId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("CLAIM_NO", model.ClaimNo),
                    new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR),
                    new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE),
                    new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID)
                };

                // GetWhereFromParam builds one WHERE clause from the parameter names. It is reused
                // for all five tables, so each of them must have columns with these eight names.
                string WHERE = DB.GetWhereFromParam(Param);

                StringBuilder sqlQuery = new StringBuilder("select * from TK_CLAIM_INTERNAL_AUDIT_T ").Append(WHERE);
                DataTable dt = DB.ExecuteQuery(sqlQuery.ToString(), Param, command);

                // All three checks run before either delete, so a refusal throws before anything
                // in this body is removed.
                if (dt.Rows.Count > 0)
                    throw new CustomException("Record exist in internal audit. Assessment Can't be deleted.");

                sqlQuery = new StringBuilder("select * from TK_CLAIM_COMMITTE_DECISION_T ").Append(WHERE);
                dt = DB.ExecuteQuery(sqlQuery.ToString(), Param, command);

                if (dt.Rows.Count > 0)
                    throw new CustomException("Record exist in committe decision. Assessment Can't be deleted.");

                sqlQuery = new StringBuilder("select * from TK_CLAIM_INVESTIGATOR_T ").Append(WHERE);
                dt = DB.ExecuteQuery(sqlQuery.ToString(), Param, command);

                if (dt.Rows.Count > 0)
                    throw new CustomException("Record exist in Investigator. Assessment Can't be deleted.");


                sqlQuery = new StringBuilder("delete from TK_CLAIM_ASSESSMENT_T ").Append(WHERE);
                DB.ExecuteDML(sqlQuery.ToString(), Param, command);

                sqlQuery = new StringBuilder("delete from TK_CLAIM_ASSESSMENT_HISTORY_T ").Append(WHERE);
                DB.ExecuteDML(sqlQuery.ToString(), Param, command);
            };

            TransctionHandler.ExecuteTransaction(Transaction);
        }


        /// <summary>
        /// Sets CLAIM_STATUS on the intimation row selected by model.GetWhereParams. It runs on the
        /// caller's command, so the status change runs on the same command as the caller's other
        /// statements. PostSettlement passes "C" or "I", and ReverseSettlement passes "I".
        /// </summary>
        public void ChangeClaimStatus(ClaimModel model,OracleCommand command,string status)
        {
            OracleParameter[] param = new OracleParameter[] {
                    new OracleParameter("CLAIM_STATUS", status)
                };

            DB.UpdateRecord("TK_CLAIM_INTIMATION_T", param, model.GetWhereParams,command);
        }
     

    }
}
