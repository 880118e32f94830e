/*
 * Maintains general-ledger advices in an Oracle database: status changes on the header (verify,
 * approve or reject, cancel, exclude), the detail and sub-ledger lines under it, attachments,
 * duplication into a new advice, and the read queries behind lookups, grids and PDF reports. Each
 * writing method puts its statements in a delegate handed to
 * TransactionHandler.ExecuteTransaction, so all statements of one call share the OracleCommand it
 * supplies. The static helpers take that command as a parameter so they can run inside a caller's
 * transaction. Serial numbers for history, attachment, detail and sub-ledger rows are the current
 * maximum plus one, read inside that same transaction. Each header status change is paired with a
 * row in GL_ADVICE_APPROVAL_HISTORY_T, and offset sub-ledger rows point back to their originating
 * line through REFRENCE_SR_NO so the delete helpers can remove them together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLApp;


namespace FenleRex.WelneLix.Services.GLApp
{
	/// <summary>
	/// Description of GLAdviceService.
	/// </summary>
	public class GLAdviceService
	{
		
		/// <summary>
		/// Holds the database's own current-date expression as SQL text, not a value. It is spliced
		/// unquoted into statements, so the timestamp is taken by the database when each statement
		/// runs, not when this instance was created.
		/// </summary>
		string DateNow = DBSyntax.GetSysdateSyntax();
		
		/// <summary>
		/// Writes the status in ADIVCE_STATUS and stamps the current user and database time as
		/// verifier, then appends one history row describing the action. Both statements go through
		/// the same command, so the status change and its history entry belong to one transaction.
		/// </summary>
		public void UpdateAdviceVerifyStatus(AdviceHeaderModel recoord)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			// The body runs only when ExecuteTransaction calls it; every DML and query inside uses
			// the command passed in, which keeps the header update and history insert together.
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{
				
				

				StringBuilder strBuilder = new StringBuilder("Update GL_ADVICE_HEADER_T  ");
				strBuilder.Append("  set ADVICE_STATUS='").Append(recoord.ADIVCE_STATUS).Append("',");
				strBuilder.Append("  VERIFIED_BY='").Append(UserGlobals.GetUserName()).Append("',");
				strBuilder.Append("  VERIFIED_DATE=").Append(DateNow).Append("");
				// GetWhereCond is appended straight after the date expression with no separator,
				// so the text it returns has to begin with its own leading space and WHERE
				// keyword; the same holds everywhere it is appended in this class.
				strBuilder.Append(recoord.GetWhereCond);				
				DB.ExecuteDML(strBuilder.ToString(), command);
				
				// NVL turns the missing maximum of an advice with no history into 0, so the first
				// entry gets S_NO 1. Example: an advice whose history holds S_NO 1, 2 and 3 gets 4
				// for the new row.
				string sql="select "+DBSyntax.NVL+ "(max(S_NO),0) S_NO from GL_ADVICE_APPROVAL_HISTORY_T";
				sql+=recoord.GetWhereCond;
				DataTable dt= DB.ExecuteQuery( sql,command);
				
				// The aggregate query always returns exactly one row and NVL keeps S_NO non-null,
				// so reading row 0 and parsing it cannot fail on an empty result.
				int RecordId= int.Parse(dt.Rows[0]["S_NO"].ToString())+1;
				
				StringBuilder insertString = new StringBuilder(" Insert into GL_ADVICE_APPROVAL_HISTORY_T (ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO, S_NO, ACTION_TYPE, ACTION, ACTION_BY, ACTION_DATE, ACTION_COMMENTS)");
				// ORG_ID and BRANCH_ID go in without quotes and so must hold numeric text; the
				// other key fields are quoted. Only ACTION_COMMENTS passes through SqlText.Literal
				// before being quoted, because it is free text typed by a user.
				insertString.Append(" Values (")
					.Append(recoord.ORG_ID).Append(",").Append(recoord.BRANCH_ID).Append(",'").Append(recoord.ADVICE_TYPE).Append("','").
					Append(recoord.FISCAL_YEAR).Append("','").Append(recoord.ADVICE_NO).Append("',").Append(RecordId).Append(",'").
					Append(recoord.ACTION_TYPE).Append("','").Append(recoord.ACTION).Append("','").
					Append(UserGlobals.GetUserName()).Append("',").Append(DateNow).Append(",'").Append(SqlText.Literal(recoord.ACTION_COMMENTS)).Append("')");
				DB.ExecuteDML(insertString.ToString(), command);
				
				
				
			};
			// Nothing in the body above runs until this call hands the delegate to
			// ExecuteTransaction.
			zealTrans.ExecuteTransaction(transactionBody);
			
		}
		
		/// <summary>
		/// Verifies many advices at once in two passes. The first pass only reads: it sums debits
		/// and credits of each listed advice across detail and sub-ledger rows. Only when every
		/// advice balances does the second pass set status 'V' and write a 'Bulk Verify' history
		/// row for each. A single imbalance throws before any update is issued, so no header in the
		/// batch changes.
		/// </summary>
		public void UpdateBulkAdviceVerifyStatus(AdviceHeaderModel record)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{
				
				// Flag for the first pass: stays 0 while every advice balances and becomes 1 as
				// soon as one does not; the second pass runs only on 0.
				int valid=0;
				double debitAmount = 0;
				double creditAmount = 0;
				// Only element 0 is ever used; it accumulates "TYPE-NO , " for each unbalanced
				// advice. Example: two failing advices JV-12 and PV-7 leave "JV-12 , PV-7 , " for
				// the exception message.
				string[] errorMsg= new string[record.Details.Length];
				// Local copy of the sysdate expression; it shadows the field of the same name and
				// yields the same text.
				string DateNow= DBSyntax.GetSysdateSyntax();
				for (int i = 0; i < record.Details.Length; i++) {
					string strSql="";
						 
						 
						 // Builds one query per advice that unions its detail and sub-ledger rows
						 // and sums both columns, with NVL so a null amount counts as 0. Example:
						 // detail debit 100 plus sub-ledger credit 100 gives debit_sum 100 and
						 // credit_sum 100, which balances.
						 strSql="select  sum("+DBSyntax.NVL+"(debit_base_curr,0)) debit_sum , sum("+DBSyntax.NVL+"(credit_base_curr,0)) credit_sum from ";
						 strSql += " ( select debit_base_curr ,credit_base_curr from GL_ADVICE_DETAIL_T ";
						 strSql += "where ORG_ID='"+record.Details[i].ORG_ID+"'"; 
						 strSql += " and BRANCH_ID='"+record.Details[i].BRANCH_ID+"'"; 
						 strSql += " and ADVICE_TYPE='"+record.Details[i].ADVICE_TYPE+"'"; 
						 strSql += " and FISCAL_YEAR='"+record.Details[i].FISCAL_YEAR+"'"; 
						 strSql += " and ADVICE_NO='"+record.Details[i].ADVICE_NO+"' "; 
						 strSql += "union all select debit_base_curr , credit_base_curr from GL_ADVICE_SUB_LEDGER_T ";
						 strSql += "where ORG_ID='"+record.Details[i].ORG_ID+"'"; 
						 strSql += " and BRANCH_ID='"+record.Details[i].BRANCH_ID+"'"; 
						 strSql += " and ADVICE_TYPE='"+record.Details[i].ADVICE_TYPE+"'"; 
						 strSql += " and FISCAL_YEAR='"+record.Details[i].FISCAL_YEAR+"'"; 
						 strSql += " and ADVICE_NO='"+record.Details[i].ADVICE_NO+"') "; 
					
					 
					// SUM over an empty union returns null, so the returned row can carry DBNull
					// when the advice has no rows in either table.
					DataTable dt =DB.ExecuteQuery(strSql, command);
					// Assigns the sums only when both are non-null; the null test above means the
					// ?? fallbacks inside never take effect.
					if(!(dt.Rows[0]["debit_sum"] is DBNull) && !(dt.Rows[0]["credit_sum"] is DBNull))
					{
						
						debitAmount = Convert.ToDouble(dt.Rows[0]["debit_sum"] ?? 0);
						creditAmount = Convert.ToDouble(dt.Rows[0]["credit_sum"] ?? 0);
					}
					
					// Compares the two totals as doubles with exact equality, so the advice passes
					// only when debit and credit sums match to the last digit.
					if(creditAmount != debitAmount)
					{
						valid=1;
						errorMsg[0]= errorMsg[0]	+record.Details[i].ADVICE_TYPE
							+"-"+record.Details[i].ADVICE_NO + " , ";
					}
				}
				
				// Second pass, reached only when all advices balanced; headers are updated and
				// history rows written in the same order as Details.
				if(valid==0){
					for (int i = 0; i < record.Details.Length; i++) {
						StringBuilder strBuilder = new StringBuilder("Update GL_ADVICE_HEADER_T  ");
						// The status is fixed at 'V' here, whatever ADIVCE_STATUS holds in the
						// incoming record.
						strBuilder.Append("  set ADVICE_STATUS='V'").Append(",");
						
						
						// VERIFIED_BY comes from the record when the caller supplies one;
						// otherwise the logged-in user is recorded.
						if(string.IsNullOrEmpty(record.VERIFIED_BY))
						{
							strBuilder.Append(" VERIFIED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
						}
						else{
							
							strBuilder.Append(" VERIFIED_BY='").Append(record.VERIFIED_BY).Append("' ");
						}
						
						strBuilder.Append("  , VERIFIED_DATE=").Append(DateNow).Append("");
						strBuilder.Append("  WHERE ORG_ID='").Append(record.Details[i].ORG_ID).Append("'");
						strBuilder.Append("  and BRANCH_ID='").Append(record.Details[i].BRANCH_ID).Append("'");
						strBuilder.Append("  and ADVICE_TYPE='").Append(record.Details[i].ADVICE_TYPE).Append("'");
						strBuilder.Append("  and FISCAL_YEAR='").Append(record.Details[i].FISCAL_YEAR).Append("'");
						strBuilder.Append("  and ADVICE_NO='").Append(record.Details[i].ADVICE_NO).Append("'");
						DB.ExecuteDML(strBuilder.ToString(), command);
						
						// Same max-plus-one numbering as the single-advice path, but the key is
						// spelled out from the detail entry because the bulk record has no single
						// advice key of its own.
						string sql="select "+DBSyntax.NVL+
							"(max(S_NO),0) S_NO from GL_ADVICE_APPROVAL_HISTORY_T " +
							"where ORG_ID='"+record.Details[i].ORG_ID+"' and BRANCH_ID='"+record.Details[i].BRANCH_ID+
							"' and ADVICE_TYPE='"+record.Details[i].ADVICE_TYPE+"' and FISCAL_YEAR='"+record.Details[i].FISCAL_YEAR+
							"' and ADVICE_NO='"+record.Details[i].ADVICE_NO+"'";
						DataTable dt= DB.ExecuteQuery( sql.ToString(),command);
						
						int RecordId= int.Parse(dt.Rows[0]["S_NO"].ToString())+1;
						
						StringBuilder insertString = new StringBuilder(" Insert into GL_ADVICE_APPROVAL_HISTORY_T (ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO, S_NO, ACTION_TYPE, ACTION, ACTION_BY, ACTION_DATE, ACTION_COMMENTS)");
						// ACTION_TYPE, ACTION and ACTION_COMMENTS are fixed literals for bulk
						// verification ('Verified ' with its trailing space, 'V', 'Bulk Verify');
						// only the advice key, serial, user and time vary.
						insertString.Append(" Values ("+ record.Details[i].ORG_ID + ","+ record.Details[i].BRANCH_ID + ",'"+ record.Details[i].ADVICE_TYPE +"','"+ record.Details[i].FISCAL_YEAR +"','"+ record.Details[i].ADVICE_NO 
						                    +"'," + RecordId.ToString() + ",'Verified ','V','"+ UserGlobals.GetUserName() +"'," + DateNow + ",'Bulk Verify')");
						DB.ExecuteDML(insertString.ToString(), command);}
				} else {
					// Thrown before the second pass, so no header in the batch has been updated;
					// the message lists every unbalanced advice gathered in errorMsg[0].
					throw new CustomException("Total Debit Amount not equal to Total Credit Amount..Advices : "+ errorMsg[0]+ " ");
				}
			};
			
			zealTrans.ExecuteTransaction(transactionBody);
		}
		
		/// <summary>
		/// Overwrites the ten analysis dimensions (business unit, endorsement, claim, policy,
		/// policy year, line of business, location, employee, channel, agent) of one advice detail
		/// row with the values in the record; each value is quoted as given.
		/// </summary>
		public void AddAdviceDetailDimensions(AdviceDetailModel record)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{							
				StringBuilder strBuilder = new StringBuilder("Update GL_ADVICE_DETAIL_T  ");
				strBuilder.Append("  set BU='").Append(record.BU).Append("',");
				strBuilder.Append("  ENDORSEMENT_NO='").Append(record.ENDORSEMENT_NO).Append("',");
				strBuilder.Append("  CLAIM_NO='").Append(record.CLAIM_NO).Append("',");
				strBuilder.Append("  POLICY_NO='").Append(record.POLICY_NO).Append("',");
				strBuilder.Append("  POLICY_YEAR='").Append(record.POLICY_YEAR).Append("',");
				strBuilder.Append("  LOB='").Append(record.LOB).Append("',");
				strBuilder.Append("  LOCATION='").Append(record.LOCATION).Append("'");
				strBuilder.Append("  ,EMPLOYEE='").Append(record.EMPLOYEE).Append("'");
				strBuilder.Append("  ,CHANNEL='").Append(record.CHANNEL).Append("'");
				strBuilder.Append("  ,AGENT='").Append(record.AGENT).Append("'");
				// The advice key from GetWhereCond is narrowed to one line by the DETAIL_SR_NO
				// condition added next.
				strBuilder.Append(record.GetWhereCond);
				
				// DETAIL_SR_NO is appended unquoted, so it must hold numeric text for the
				// statement to parse.
				strBuilder.Append(" AND DETAIL_SR_NO=").Append(record.DETAIL_SR_NO);	
				DB.ExecuteDML(strBuilder.ToString(), command);
			};
			zealTrans.ExecuteTransaction(transactionBody);
		}
		
		/// <summary>
		/// Same dimension overwrite as for detail rows, applied to one sub-ledger row chosen by the
		/// advice key plus SL_SR_NO.
		/// </summary>
		public void AddSubLedgerDimension(AdviceDetailModel record)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{							
				StringBuilder strBuilder = new StringBuilder("Update GL_ADVICE_SUB_LEDGER_T  ");
				strBuilder.Append("  set BU='").Append(record.BU).Append("',");
				strBuilder.Append("  ENDORSEMENT_NO='").Append(record.ENDORSEMENT_NO).Append("',");
				strBuilder.Append("  CLAIM_NO='").Append(record.CLAIM_NO).Append("',");
				strBuilder.Append("  POLICY_NO='").Append(record.POLICY_NO).Append("',");
				strBuilder.Append("  POLICY_YEAR='").Append(record.POLICY_YEAR).Append("',");
				strBuilder.Append("  LOB='").Append(record.LOB).Append("',");
				strBuilder.Append("  LOCATION='").Append(record.LOCATION).Append("',");
				strBuilder.Append("  EMPLOYEE='").Append(record.EMPLOYEE).Append("',");
				strBuilder.Append("  CHANNEL='").Append(record.CHANNEL).Append("',");
				strBuilder.Append("  AGENT='").Append(record.AGENT).Append("'");
				strBuilder.Append(record.GetWhereCond);
				strBuilder.Append(" and SL_SR_NO=").Append(record.SL_SR_NO);		
				DB.ExecuteDML(strBuilder.ToString(), command);
			};
			zealTrans.ExecuteTransaction(transactionBody);
		}
		/// <summary>
		/// Approves or rejects one advice. A rejection clears both the verification and the
		/// approval stamps, so the advice has to be verified again before it can be approved; an
		/// approval stamps the approver and database time. A history row follows, and on approval a
		/// voucher is created through AdviceHeaderUtility using the same command, so status,
		/// history and voucher stand or fall together.
		/// </summary>
		public void UpdateAdviceHeaderApproval(AdviceHeaderModel recoord)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			// Declared outside the delegate and rebuilt inside it before use, so the list always
			// holds only the history parameters of this call.
			List<OracleParameter> query_params = new List<OracleParameter>();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{
				
				StringBuilder strBuilder = new StringBuilder("Update GL_ADVICE_HEADER_T  ");
				strBuilder.Append("  set ADVICE_STATUS='").Append(recoord.ADIVCE_STATUS).Append("',");
				
				// IsRejected decides which stamps are written; ADVICE_STATUS itself always comes
				// from ADIVCE_STATUS in either case.
				if(recoord.IsRejected)
				{
					strBuilder.Append("  VERIFIED_BY=NULL").Append(",");
					strBuilder.Append("  VERIFIED_DATE=NULL").Append(",");
					strBuilder.Append("  APPROVED_BY=NULL").Append(",");
					strBuilder.Append("  APPROVAL_DATE=NULL").Append("");				
				}
				else{
					// Approval keeps the existing VERIFIED_BY and VERIFIED_DATE and only adds
					// approver and approval date.
					strBuilder.Append("  APPROVED_BY='").Append(UserGlobals.GetUserName()).Append("',");
					strBuilder.Append("  APPROVAL_DATE=").Append(DateNow).Append("");

				}
				
				strBuilder.Append(recoord.GetWhereCond);
				
				DB.ExecuteDML(strBuilder.ToString(), command);
				

				// Next history serial for this advice, numbered the same way as in the verify
				// path.
				string sql="select "+DBSyntax.NVL+ "(max(S_NO),0) S_NO from GL_ADVICE_APPROVAL_HISTORY_T";
				sql+=recoord.GetWhereCond;
				DataTable dt= DB.ExecuteQuery( sql,command);
				
				int RecordId= int.Parse(dt.Rows[0]["S_NO"].ToString())+1;
				
				query_params = new List<OracleParameter>();
				
				// Parameter names equal the history table's column names, since they are handed to
				// InsertRecord together with the table name.
				query_params.Add(new OracleParameter("ORG_ID",recoord.ORG_ID));
				query_params.Add(new OracleParameter("BRANCH_ID",recoord.BRANCH_ID));
				query_params.Add(new OracleParameter("ADVICE_TYPE",recoord.ADVICE_TYPE));
				query_params.Add(new OracleParameter("FISCAL_YEAR",recoord.FISCAL_YEAR));
				query_params.Add(new OracleParameter("ADVICE_NO",recoord.ADVICE_NO));
				query_params.Add(new OracleParameter("S_NO",RecordId));
				query_params.Add(new OracleParameter("ACTION_TYPE",recoord.ACTION_TYPE));
				query_params.Add(new OracleParameter("ACTION",recoord.ACTION));
				query_params.Add(new OracleParameter("ACTION_BY",UserGlobals.GetUserName()));
				// Unlike the other history inserts, which use the database clock through DateNow,
				// this row is stamped with the application server's clock.
				query_params.Add(new OracleParameter("ACTION_DATE", DateTime.Now));
				query_params.Add(new OracleParameter("ACTION_COMMENTS",recoord.ACTION_COMMENTS));
				
				DB.InsertRecord("GL_ADVICE_APPROVAL_HISTORY_T",query_params.ToArray(),command);
				
				// Voucher creation runs on the same command after the history insert, so an
				// exception from it comes out of the same transaction body as the status change.
				if(recoord.IsApproved)
					AdviceHeaderUtility.CreateVoucherAdviceApproval(recoord, command, false);
				
			};
			
			zealTrans.ExecuteTransaction(transactionBody);
		}
		
		/// <summary>
		/// Approves or rejects every advice listed in Details with one status taken from the header
		/// record. For each advice it updates the header, writes a history row, and on approval
		/// creates a voucher. All advices share one transaction body, processed in list order.
		/// </summary>
		public void BulksUpdateAdviceApproval(AdviceHeaderModel recoord)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{				
				
				for (int i = 0; i < recoord.Details.Length; i++) {
					
					
					StringBuilder strBuilder = new StringBuilder("Update GL_ADVICE_HEADER_T  ");
					// One status value from the header record is applied to every advice in the
					// batch.
					strBuilder.Append("  set ADVICE_STATUS='").Append(recoord.ADIVCE_STATUS).Append("',");
					if(recoord.IsRejected)
					{
						strBuilder.Append("  VERIFIED_BY=NULL").Append(",");
						strBuilder.Append("  VERIFIED_DATE=NULL").Append(",");
						strBuilder.Append("  APPROVED_BY=NULL").Append(",");
						strBuilder.Append("  APPROVAL_DATE=NULL").Append("");				
					}
					else{
						strBuilder.Append("  APPROVED_BY='").Append(UserGlobals.GetUserName()).Append("',");
						strBuilder.Append("  APPROVAL_DATE=").Append(DateNow).Append("");
						
					}
					// The key of each updated header comes from the detail entry, not from the
					// header record itself.
					strBuilder.Append("  WHERE ORG_ID='").Append(recoord.Details[i].ORG_ID).Append("'");
					strBuilder.Append("  and BRANCH_ID='").Append(recoord.Details[i].BRANCH_ID).Append("'");
					strBuilder.Append("  and ADVICE_TYPE='").Append(recoord.Details[i].ADVICE_TYPE).Append("'");
					strBuilder.Append("  and FISCAL_YEAR='").Append(recoord.Details[i].FISCAL_YEAR).Append("'");
					strBuilder.Append("  and ADVICE_NO='").Append(recoord.Details[i].ADVICE_NO).Append("'");
					DB.ExecuteDML(strBuilder.ToString(), command);
					
					// Next history serial per advice, computed from the entry's own key so each
					// advice numbers its history independently.
					StringBuilder sql= new StringBuilder ("select "+DBSyntax.NVL+"(max(S_NO),0) S_NO from GL_ADVICE_APPROVAL_HISTORY_T where ORG_ID='")
						.Append(recoord.Details[i].ORG_ID)
						.Append("' and BRANCH_ID='").Append(recoord.Details[i].BRANCH_ID).Append("' and ADVICE_TYPE='")
						.Append(recoord.Details[i].ADVICE_TYPE).Append("' and FISCAL_YEAR='").Append(recoord.Details[i].FISCAL_YEAR)
						.Append("' and ADVICE_NO='").Append(recoord.Details[i].ADVICE_NO).Append("'");
					DataTable dt= DB.ExecuteQuery( sql.ToString(),command);
					
					int RecordId= int.Parse(dt.Rows[0]["S_NO"].ToString())+1;
					
					StringBuilder insertString = new StringBuilder(" Insert into GL_ADVICE_APPROVAL_HISTORY_T (ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO, S_NO, ACTION_TYPE, ACTION, ACTION_BY, ACTION_DATE, ACTION_COMMENTS)");
					// History values for bulk approval are fixed literals ('Approved ', 'A', 'Bulk
					// Approval'), written for every entry regardless of the IsRejected branch
					// taken above.
					insertString.Append(" Values (")
						.Append(recoord.Details[i].ORG_ID).Append(",").Append(recoord.Details[i].BRANCH_ID).Append(",'").Append(recoord.Details[i].ADVICE_TYPE)
						.Append("','").Append(recoord.Details[i].FISCAL_YEAR).Append("','").Append(recoord.Details[i].ADVICE_NO)
						.Append("',").Append(RecordId).Append(",'Approved ','A','").Append(UserGlobals.GetUserName()).Append("',")
						.Append(DateNow).Append(",'Bulk Approval')");
					DB.ExecuteDML(insertString.ToString(), command);

					// Checked per entry, but IsApproved belongs to the shared header record, so it
					// is the same for every advice in the batch.
					if(recoord.IsApproved)
					{
						// The shared record is overwritten with each entry's date, type, number
						// and fiscal year before voucher creation; ORG_ID and BRANCH_ID keep the
						// header record's values. After the loop the caller's record holds the
						// last approved advice's identity.
						recoord.ADVICE_DATE=recoord.Details[i].ADVICE_DATE;
						recoord.ADVICE_TYPE=recoord.Details[i].ADVICE_TYPE;
						recoord.ADVICE_NO=recoord.Details[i].ADVICE_NO;
						recoord.FISCAL_YEAR=recoord.Details[i].FISCAL_YEAR;
						AdviceHeaderUtility.CreateVoucherAdviceApproval(recoord,command, false);
					}
					
					
				}
			};
			
			zealTrans.ExecuteTransaction(transactionBody);
		}
		
		/// <summary>
		/// Saves one attachment for an advice. A positive attachment_no updates that attachment's
		/// description and file path; zero or a negative number inserts a new attachment numbered
		/// max plus one for the advice. int.Parse throws when attachment_no is null or not a
		/// number, before any statement runs.
		/// </summary>
		public void SaveAdviceAttachment(AdviceHeaderModel model, string attachment_no, string file_path)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{
				// Example: with attachments 1 and 2 stored, "2" updates attachment 2 and "0"
				// inserts attachment 3.
				if(int.Parse(attachment_no)>0){
					StringBuilder strBuilder = new StringBuilder("Update GL_ADVICE_ATTACHMENT_T  ");
					// Description and path are free text and pass through SqlText.Literal before
					// being quoted.
					strBuilder.Append("  set DESCRIPTION='").Append(SqlText.Literal(model.ADVICE_DESCRIPTION)).Append("',");
					strBuilder.Append("  ATTACHMENT='").Append(SqlText.Literal(file_path)).Append("',");					
					strBuilder.Append("  LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("',");
					strBuilder.Append("  LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax());
					// ATTACHMENT_NO is compared as quoted text after the advice key from
					// GetWhereCond.
					strBuilder.Append(model.GetWhereCond).Append(" and ATTACHMENT_NO='").Append(attachment_no).Append("'");
					 DB.ExecuteDML(strBuilder.ToString(), command);
				}else{
					
					// NVL yields 0 for an advice with no attachments, so the first one gets number
					// 1.
					string sql="select "+DBSyntax.NVL+ "(max(ATTACHMENT_NO),0) ATTACHMENT_NO from GL_ADVICE_ATTACHMENT_T";
					sql+=model.GetWhereCond;
					DataTable dt= DB.ExecuteQuery( sql,command);
					
					int RecordId= int.Parse(dt.Rows[0]["ATTACHMENT_NO"].ToString())+1;
					
					StringBuilder insertString = new StringBuilder(" Insert into GL_ADVICE_ATTACHMENT_T (ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO,ATTACHMENT_NO, DESCRIPTION, ATTACHMENT, CREATED_BY, CREATION_DATE )");
					insertString.Append(" Values (")
						.Append(model.ORG_ID).Append(",").Append(model.BRANCH_ID).Append(",'").Append(model.ADVICE_TYPE).Append("','").Append(model.FISCAL_YEAR).Append("','").Append(model.ADVICE_NO)
						.Append("',").Append(RecordId).Append(",'").Append(SqlText.Literal(model.ADVICE_DESCRIPTION)).Append("','").Append(SqlText.Literal(file_path)).Append("','").Append(UserGlobals.GetUserName())
						.Append("',").Append(DateNow).Append(")");
					DB.ExecuteDML(insertString.ToString(), command);
				}
			};
			zealTrans.ExecuteTransaction(transactionBody);
		}
		
		/// <summary>
		/// Deletes one attachment row for the advice; only the database row is removed, and nothing
		/// here touches the file named in ATTACHMENT.
		/// </summary>
		public void DeleteAdviceAttachment(AdviceHeaderModel model,string Attachment_no)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{
				string query= "delete from GL_ADVICE_ATTACHMENT_T "+ model.GetWhereCond + " and ATTACHMENT_NO='"+ SqlText.Literal(Attachment_no) + "'";				
				DB.ExecuteDML(query, command);
				
			};
			zealTrans.ExecuteTransaction(transactionBody);
		}
		
		/// <summary>
		/// Creates a voucher from an advice inside a transaction and returns it. The result is
		/// captured from the delegate through the NewVoucher variable, which holds whatever
		/// AdviceHeaderUtility returned once ExecuteTransaction finishes.
		/// </summary>
		public VoucherHeaderModel CreateVoucherOnAdvice(AdviceHeaderModel record)
		{
			VoucherHeaderModel NewVoucher=null;
			
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{
				
				NewVoucher= AdviceHeaderUtility.CreateVoucherOnAdvice(record,command, false);
				
			};
			zealTrans.ExecuteTransaction(transactionBody);
			return NewVoucher;
		}
		
		/// <summary>
		/// Looks up the chart-of-account code of the bank account for an organisation, bank and
		/// bank branch, using the caller's command so it reads inside the caller's transaction.
		/// Throws "Bank Account Not Found" when no row matches; when several match, the first row
		/// returned is used.
		/// </summary>
		public string GetBankAccountGLCode(string OrgId, string BankCode, string BankBranchCode, OracleCommand command)
		{
			
			String strSql= " select COA_CODE from GL_BANK_ACCOUNT_T where ORG_ID= '"+OrgId+"' and BANK_CODE= '"+BankCode+"' and BRANCH_CODE= '"+BankBranchCode +"'";				
			DataTable dt =DB.ExecuteQuery(strSql, command);
			
			if(dt.Rows.Count == 0)
			{
				throw new CustomException("Bank Account Not Found");
			}
			
			return dt.Rows[0][0].ToString();
			
		}
		
		/// <summary>
		/// Copies an advice into a new advice of type "RA" within one transaction: a new header
		/// with status 'A' and a fresh number from GetNewDocNo, then every detail line renumbered
		/// from 1, then every sub-ledger line numbered after an offset, and finally the source
		/// header's VOUCHER_REF_NO is set to point at the copy.
		/// </summary>
		public void DuplicateAdvice(AdviceHeaderModel record)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{
				// The copy's advice type is always "RA", whatever the type of the source advice.
				string adviceType="RA";
				AdviceHeaderModel advice = new AdviceHeaderModel
				{
					ORG_ID = record.ORG_ID,
					BRANCH_ID = record.BRANCH_ID,
					ADVICE_TYPE = adviceType,
					FISCAL_YEAR = record.FISCAL_YEAR,
					ADVICE_DATE = record.ADVICE_DATE,
					ADVICE_AMOUNT = record.ADVICE_AMOUNT,
					ADVICE_DESCRIPTION = record.ADVICE_DESCRIPTION
				};
				
				//To ADD the Advice header ROW
				advice.ADVICE_NO = AdviceHeaderUtility.GetNewDocNo(advice,command);
				
				StringBuilder strBuilder = new StringBuilder(" Insert into GL_ADVICE_HEADER_T (ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO, ADVICE_DATE, ADVICE_AMOUNT, ADVICE_DESCRIPTION, ADVICE_STATUS,CREATED_BY, CREATION_DATE)");
				// ADVICE_DATE is quoted as the model holds it; FISCAL_YEAR is trimmed and throws
				// if null. The description is written without SqlText.Literal, unlike the detail
				// row descriptions below.
				strBuilder.Append("Values (").Append(advice.ORG_ID).Append(",").Append(advice.BRANCH_ID).Append(",'").Append(advice.ADVICE_TYPE).Append("',")
					.Append("'").Append(advice.FISCAL_YEAR.Trim()).Append("','").Append(advice.ADVICE_NO).Append("','").Append(advice.ADVICE_DATE).Append("',")
					.Append(advice.ADVICE_AMOUNT).Append(",'").Append(advice.ADVICE_DESCRIPTION).Append("','A'")
					.Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DateNow).Append(")");
				DB.ExecuteDML(strBuilder.ToString(), command);
				//ADVICE HEADER INSERTED
				
				
				string getDetail = "select DETAIL_SR_NO, COST_CENTER_CODE, ROW_DESCRIPTION, COA_CODE , DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR   "
					+" from GL_ADVICE_DETAIL_T  ";
				// Source detail lines are read with the original record's type and number; the
				// copy's type and number are used only when writing.
				getDetail +=  "  where ADVICE_TYPE='" + record.ADVICE_TYPE + "'"
					+" And Branch_Id=" + record.BRANCH_ID.ToString() +" " 
					+" and Org_id =" + record.ORG_ID.ToString() +"   " 
					+" and ADVICE_NO='" + record.ADVICE_NO + "'"
					+" and FISCAL_YEAR='" + record.FISCAL_YEAR.Trim() + "'";
				
				DataTable detailRows = DB.ExecuteQuery(getDetail, command);
				int[] newSerialDet=new int[detailRows.Rows.Count];
				int[] oldSerialDet=new int[detailRows.Rows.Count];
				
				for (int i = 0; i < detailRows.Rows.Count; i++)
				{
					DataRow row = detailRows.Rows[i];

					
					int detailSr = i + 1;
					newSerialDet[i]    = detailSr;
					oldSerialDet[i]  = int.Parse(row["DETAIL_SR_NO"].ToString());
					// Each copied line keeps the source cost centre, account, currency and amounts
					// and gets the new advice's type and number. decimal.Parse on each amount
					// throws if the source column is null, since ToString of DBNull is an empty
					// string.
					strBuilder = new StringBuilder("Insert into GL_ADVICE_DETAIL_T(ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR,"
					                               + "ADVICE_NO, DETAIL_SR_NO,"

				                +"COST_CENTER_CODE, ROW_DESCRIPTION, COA_CODE ,"
				                +"DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, "
				                +" CREATED_BY, CREATION_DATE)  "
				                +"values (" + record.ORG_ID + "," + record.BRANCH_ID + ",'"+ advice.ADVICE_TYPE +"','"+ record.FISCAL_YEAR.Trim() +"',"
				                +"'"+ advice.ADVICE_NO +"'," 
				                + detailSr +",'"+ row["COST_CENTER_CODE"].ToString() +"','"+SqlText.Literal(row["ROW_DESCRIPTION"]) +"','"
				                + row["COA_CODE"] +"'"
				                +"," + decimal.Parse(row["DEBIT_BASE_CURR"].ToString()) + ","+ decimal.Parse(row["CREDIT_BASE_CURR"].ToString())
				                +",'"  +row["CURRENCY_CODE"].ToString()+"',"+ decimal.Parse(row["EXCHANGE_RATE"].ToString()) +"," 
				                +decimal.Parse(row["DEBIT_FOREIGN_CURR"].ToString())+","+ decimal.Parse(row["CREDIT_FOREIGN_CURR"].ToString())+",'" 
				                + UserGlobals.GetUserName()  +"'," + DateNow + ")");
					DB.ExecuteDML(strBuilder.ToString(), command);
				}
				
				// ADVICE DETAIL INSERTED
				
				getDetail = "select ORG_ID,  BRANCH_ID , ADVICE_TYPE, FISCAL_YEAR, COST_CENTER_CODE, COA_CODE, SL_TYPE, SL_CODE, SL_DESCRIPTION, DEBIT_BASE_CURR,";
				
				getDetail += " CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, DOCUMENT_REFERENCE,  CREATED_BY, CREATION_DATE, LEDGER_DESCRIPTION  from GL_ADVICE_SUB_LEDGER_T "  ;
				
				// Source sub-ledger rows are selected by the original advice key, as for the
				// detail lines above.
				getDetail+= "   where Advice_Type='" + record.ADVICE_TYPE + "'" +" " 
					+" And Branch_Id=" + record.BRANCH_ID.ToString() + "and Org_id =" + record.ORG_ID.ToString() +" " 
					+" and ADVICE_NO='" + record.ADVICE_NO +"'"
					+" and FISCAL_YEAR='" + record.FISCAL_YEAR.Trim() + "'";
				DataTable subLedgerRows = DB.ExecuteQuery(getDetail, command);
				// oldSerialDet.Length always equals the detail row count, so the offset is twice
				// the number of copied detail lines. Example: 3 detail lines give offset 6, so the
				// first copied sub-ledger line gets SL_SR_NO 7.
				int subLedgerMaxSrialNo = oldSerialDet.Length + detailRows.Rows.Count;
				int[] newSerialLed = new int[subLedgerRows.Rows.Count];
				for (int i = 0; i < subLedgerRows.Rows.Count; i++)
				{
					DataRow row = subLedgerRows.Rows[i];
					// Sub-ledger serials run consecutively from offset plus 1; REFRENCE_SR_NO is
					// not copied, so no copied row points back at a line.
					int slSrSerialNo = subLedgerMaxSrialNo + i + 1;
					
					// CREDIT_FOREIGN_CURR is listed before DEBIT_FOREIGN_CURR here, and the values
					// below are appended in the same order, so each column gets its own source
					// value.
					strBuilder = new StringBuilder("Insert into GL_ADVICE_SUB_LEDGER_T (ORG_ID,  BRANCH_ID , ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO"
					                               + ", SL_SR_NO,"

				                + "  COST_CENTER_CODE, COA_CODE,"
				                +"SL_TYPE, SL_CODE, SL_DESCRIPTION, DEBIT_BASE_CURR,"
				                +"CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, CREDIT_FOREIGN_CURR, DEBIT_FOREIGN_CURR, DOCUMENT_REFERENCE,  CREATED_BY, CREATION_DATE)"
				                +"values (" + record.ORG_ID + "," + record.BRANCH_ID + ",'"+ advice.ADVICE_TYPE +"','"+ record.FISCAL_YEAR.Trim()  +"','"
				                +"" +advice.ADVICE_NO + "'," 
				                + slSrSerialNo +",'"+ row["COST_CENTER_CODE"].ToString() +"','"
				                + row["COA_CODE"].ToString() + "',"
				                +"'"+ row["SL_TYPE"].ToString() +"','" + row["SL_CODE"].ToString() +"','" + row["SL_DESCRIPTION"].ToString()+"'," 
				                +decimal.Parse(row["DEBIT_BASE_CURR"].ToString())
				                +"," + decimal.Parse(row["CREDIT_BASE_CURR"].ToString())
				                +",'" + row["CURRENCY_CODE"].ToString()
				                +"'," + decimal.Parse(row["EXCHANGE_RATE"].ToString()) + ","+ decimal.Parse(row["CREDIT_FOREIGN_CURR"].ToString()) + "," 
				                +decimal.Parse(row["DEBIT_FOREIGN_CURR"].ToString())+",'" + row["DOCUMENT_REFERENCE"].ToString()+"','"
				                + UserGlobals.GetUserName()  +"'," + DateNow + ")");
					DB.ExecuteDML(strBuilder.ToString(), command);
					
				}
				
				// ADVICE SL DETAIL INSERTED
				
				StringBuilder orHeader = new StringBuilder("Update GL_ADVICE_HEADER_T ");
				// Example: copy number 15 for fiscal year FY gives the source advice
				// VOUCHER_REF_NO 'RA-FY-15', built from the trimmed fiscal year.
				orHeader.Append(" set VOUCHER_REF_NO =  '"+ advice.ADVICE_TYPE + "-" + record.FISCAL_YEAR.Trim()+ "-" 
				                + advice.ADVICE_NO +"'" );
				// This update targets the source advice through record.GetWhereCond, not the new
				// copy.
				orHeader.Append(record.GetWhereCond );
				DB.ExecuteDML(orHeader.ToString(), command);
				
			};
			
			zealTrans.ExecuteTransaction(transactionBody);
		}
		/// <summary>
		/// Cancels an advice: writes the status from ADIVCE_STATUS, stamps canceller and database
		/// time, then appends a history row with the next serial, all on one command.
		/// </summary>
		public void UpdateVoucherCancelSatus(AdviceHeaderModel recoord)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{
				
				StringBuilder strBuilder = new StringBuilder("Update GL_ADVICE_HEADER_T  ");
				strBuilder.Append("  set ADVICE_STATUS='").Append(recoord.ADIVCE_STATUS).Append("',");
				strBuilder.Append("  CANCELED_BY='").Append(UserGlobals.GetUserName()).Append("',");
				strBuilder.Append("  CANCEL_DATE=").Append(DateNow).Append("");
				strBuilder.Append(recoord.GetWhereCond);
				
				DB.ExecuteDML(strBuilder.ToString(), command);
				
				// Same max-plus-one history numbering as the verify and approve paths.
				string sql="select "+DBSyntax.NVL+ "(max(S_NO),0) S_NO from GL_ADVICE_APPROVAL_HISTORY_T";
				sql+=recoord.GetWhereCond;
				DataTable dt= DB.ExecuteQuery( sql,command);
				
				int RecordId= int.Parse(dt.Rows[0]["S_NO"].ToString())+1;
				
				StringBuilder insertString = new StringBuilder(" Insert into GL_ADVICE_APPROVAL_HISTORY_T (ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO, S_NO, ACTION_TYPE, ACTION, ACTION_BY, ACTION_DATE, ACTION_COMMENTS)");
				insertString.Append(" Values (")
					.Append(recoord.ORG_ID).Append(",").Append(recoord.BRANCH_ID).Append(",'").Append(recoord.ADVICE_TYPE).Append("','")
					.Append(recoord.FISCAL_YEAR).Append("','").Append(recoord.ADVICE_NO).Append("',").Append(RecordId).Append(",'")
					.Append(recoord.ACTION_TYPE).Append("','").Append(recoord.ACTION).Append("','")
					.Append(UserGlobals.GetUserName()).Append("',").Append(DateNow).Append(",'").Append(recoord.ACTION_COMMENTS).Append("')");
				DB.ExecuteDML(insertString.ToString(), command);
			};
			zealTrans.ExecuteTransaction(transactionBody);
			
		}
		/// <summary>
		/// Sets the exclude flag in one of two modes. When Details is present, every header of the
		/// organisation, branch and fiscal year taken from the first entry whose status equals
		/// ADIVCE_STATUS is reset to 'N'. Otherwise the single advice identified by the record gets
		/// the record's EXCLUDE_TAG.
		/// </summary>
		public void ExcludeAdvice(AdviceHeaderModel recoord)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{				
				// A non-null but empty Details array reaches Details[0] and throws
				// IndexOutOfRangeException before any update.
				if(recoord.Details !=null){
					StringBuilder strBuilder = new StringBuilder("Update GL_ADVICE_HEADER_T  ");
					strBuilder.Append("  Set EXCLUDE_TAG='N'");
					strBuilder.Append("  where ORG_ID='").Append(recoord.Details[0].ORG_ID).Append("'");
					strBuilder.Append("  and BRANCH_ID='").Append(recoord.Details[0].BRANCH_ID).Append("'");
					strBuilder.Append("  and FISCAL_YEAR='").Append(recoord.Details[0].FISCAL_YEAR).Append("'");
					strBuilder.Append("  and ADVICE_STATUS='").Append(recoord.ADIVCE_STATUS).Append("'");
					DB.ExecuteDML(strBuilder.ToString(), command);}
				else{
					StringBuilder strBuilder = new StringBuilder("Update GL_ADVICE_HEADER_T  ");
					strBuilder.Append("  Set EXCLUDE_TAG='").Append(recoord.EXCLUDE_TAG).Append("'");
					strBuilder.Append("  where ORG_ID='").Append(recoord.ORG_ID).Append("'");
					strBuilder.Append("  and BRANCH_ID='").Append(recoord.BRANCH_ID).Append("'");
					strBuilder.Append("  and ADVICE_NO='").Append(recoord.ADVICE_NO).Append("'");
					strBuilder.Append("  and FISCAL_YEAR='").Append(recoord.FISCAL_YEAR).Append("'");
					strBuilder.Append("  and ADVICE_TYPE='").Append(recoord.ADVICE_TYPE).Append("'");
					DB.ExecuteDML(strBuilder.ToString(), command);
				}
			};
			zealTrans.ExecuteTransaction(transactionBody);
		}
		
		/// <summary>
		/// Builds report data for one advice or a bulk inquiry: a UNION of detail rows (marked 0)
		/// and sub-ledger rows (marked 1), each joined to status, type, cost-centre, account and
		/// dimension lookups, wrapped as the derived table QueryData and joined to organisation and
		/// branch names. Returns both the SQL text and the result, read without a transaction.
		/// </summary>
		public GLReportDataModel GetPDFDataForBulkInquiry(AdviceHeaderModel AdviceModel, int AppId)
		{
			
			// Agent codes are shown as 'AGT-' plus the code left-padded with zeros to seven
			// characters. Example: agent 123 appears as AGT-0000123. The constant 0 column marks
			// these rows as advice detail.
			String MainTable = " ( select WHT.BU,WHT.LOB,WHT.LOCATION,WHT.EMPLOYEE,WHT.POLICY_NO,WHT.POLICY_YEAR,WHT.ENDORSEMENT_NO,DC.CHANNEL_SHORT_CODE CHANNEL,case when WHT.AGENT is not null then 'AGT-'||LPAD(WHT.AGENT,7,'0') else NULL END  AGENT,WHT.CLAIM_NO"
				+ ",WHT.ORG_ID,WHT.BRANCH_ID,WHT.FISCAL_YEAR"
				+ ",0 ADV1CE_DETAIL_TYPE"
				+ ",  det1.DESCRIPTION SUBLEDGER_DESC"
				+ ",det3.SL_DESC SL_DESCRIPTION " 
				+ ", wht.COa_COde"
				+ ", ADT.ADVICE_DESCRIPTION, WHT.DETAIL_SR_NO SR_NO,"
				+ " VH.ADVICE_TYPE, VH.APPROVED_BY, VH.CREATED_BY, VH.VERIFIED_BY, "
				+ " VH.ADVICE_DESCRIPTION ADVICEDESC, to_char(VH.ADVICE_DATE,'"+DateFormats.DD_MM_YYYY+"') ADVICE_DATE, det2.DESCRIPTION ADVICE_STATUS,"
				+" VH.ADVICE_NO, WHT.COST_CENTER_CODE, STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION, COA.COA_DESC, ROW_DESCRIPTION DETIAL_NARRATION,   "
				+" DEBIT_BASE_CURR, CREDIT_BASE_CURR "
				+"  ,case WHEN WHT.sl_type='AGT' AND WHT.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(WHT.SL_CODE,7,'0')  ELSE WHT.SL_CODE END SL_CODE  "
				+"  	,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,A.AGENT_NAME,det4.SL_DESC"
				+"   FROM  GL_ADVICE_DETAIL_T   WHT "
				+" Inner join GL_ADVICE_HEADER_T VH  on WHT.ORG_ID = VH.ORG_ID and VH.BRANCH_ID = WHT.BRANCH_ID " 
				+" and VH.ADVICE_TYPE = WHT.ADVICE_TYPE and VH.FISCAL_YEAR = WHT.FISCAL_YEAR "
				+" and VH.ADVICE_NO = WHT.ADVICE_NO "
				+" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE";
			
			// Inner joins drop any detail line whose account, cost centre, advice type or status
			// lookup is missing; the dimension lookups further down are left joins and only leave
			// names empty.
			MainTable += " Inner join CHART_OF_ACCOUNT_GL_T coa on  COA.ORG_ID = WHT.ORG_ID and coa.coa_code = wht.COa_COde ";
			// The status description comes from the parameter setup named 'ADVICE STATUS' for the
			// given AppId; a status with no matching setup row removes the line from the report.
			MainTable += " Inner join GEN_PARAM_SETUPHD_T STH2 on STH2.ORG_ID = WHT.ORG_ID and STH2.Application_id =" +AppId.ToString()+ " and STH2.SETUP_NAME = 'ADVICE STATUS'";
			MainTable += " Inner join  GEN_PARAM_SETUP_DTL_T  det2 on DET2.ORG_ID = STH2.ORG_ID AND DET2.Application_id = STH2.Application_id  and det2.SETUP_ID = sth2.SETUP_ID  and det2.ABBREVIATION = vh.ADVICE_STATUS   ";
			MainTable += " Inner join GL_ADVICE_TYPE_T ADT on ADT.ORG_ID = WHT.ORG_ID and ADT.ADVICE_TYPE = WHT.ADVICE_TYPE  ";
			// In the detail half the 'SUBLEDGER TYPE' setup is a left join, while the sub-ledger
			// half below uses an inner join, so sub-ledger lines need that setup for AppId to
			// appear.
			MainTable += " left outer join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = "+AppId.ToString()+ " and STH.SETUP_NAME = 'SUBLEDGER TYPE' ";
			
			MainTable += " left outer join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id = sth.Application_id and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = WHT.SL_TYPE ";
			// det3 resolves the employee dimension to its name from the 'EMP' accounts; det4
			// resolves the line's own sub-ledger type and code.
			MainTable += " left outer join  GL_SUBLEDGER_ACCOUNTS  det3 on det3.ORG_ID = wht.ORG_ID and  det3.SL_TYPE ='EMP' and   det3.SL_CODE = WHT.EMPLOYEE " ;

			MainTable += " left outer join  GL_SUBLEDGER_ACCOUNTS  det4 on det4.ORG_ID = wht.ORG_ID and  det4.SL_TYPE =wht.SL_TYPE and   det4.SL_CODE = WHT.SL_CODE";

			MainTable += " LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU";
			MainTable += " LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB";
			MainTable += " left outer join  GL_SUBLEDGER_ACCOUNTS  BS on BS.ORG_ID = wht.ORG_ID and  BS.SL_TYPE ='LOC' and   BS.SL_CODE = WHT.LOCATION ";
			MainTable += " LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL";
			MainTable += " LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ";
			
			
			// The advice filter is applied on the header alias inside each half and again outside
			// on QueryData, with the same model.
			MainTable += AdviceModel.GetWhereCondWithAlias("VH");
			
			MainTable+="and vh.ADVICE_no = wht.ADVICE_NO";
			
			// UNION rather than UNION ALL drops rows identical in every column; the type marker
			// and serial number keep detail and sub-ledger lines apart.
			MainTable += " Union ";
			// Second half: sub-ledger lines, marked 1, with the same columns in the same order so
			// the union lines up; the narration comes from LEDGER_DESCRIPTION.
			MainTable += " select WHT.BU,WHT.LOB,WHT.LOCATION,WHT.EMPLOYEE,WHT.POLICY_NO,WHT.POLICY_YEAR,WHT.ENDORSEMENT_NO,DC.CHANNEL_SHORT_CODE CHANNEL,case when WHT.AGENT is not null then 'AGT-'||LPAD(WHT.AGENT,7,'0') else NULL END  AGENT,WHT.CLAIM_NO"
				+ ", WHT.ORG_ID,WHT.BRANCH_ID,WHT.FISCAL_YEAR"
				+ ",1 ADV1CE_DETAIL_TYPE, det1.DESCRIPTION SUBLEDGER_DESC"
				+ ",det3.SL_DESC SL_DESCRIPTION " 
				+ ", wht.COa_COde, ADT.ADVICE_DESCRIPTION, WHT.SL_SR_NO SR_NO,"
				+ " VH.ADVICE_TYPE, VH.APPROVED_BY, VH.CREATED_BY, VH.VERIFIED_BY, "
				+ " VH.ADVICE_DESCRIPTION ADVICEDESC, to_char(VH.ADVICE_DATE,'"+DateFormats.DD_MM_YYYY+"') ADVICE_DATE, det2.DESCRIPTION ADVICE_STATUS,"
				+" VH.ADVICE_NO, WHT.COST_CENTER_CODE, STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION, COA.COA_DESC,WHT.LEDGER_DESCRIPTION DETIAL_NARRATION,   "
				+"  DEBIT_BASE_CURR, CREDIT_BASE_CURR"
				+",case WHEN WHT.sl_type='AGT' AND WHT.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(WHT.SL_CODE,7,'0')  ELSE WHT.SL_CODE END SL_CODE   ";
			MainTable += " ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,A.AGENT_NAME,det4.SL_DESC";
			MainTable += "   FROM  GL_ADVICE_SUB_LEDGER_T   WHT "
				+" Inner join GL_ADVICE_HEADER_T VH  on WHT.ORG_ID = VH.ORG_ID and VH.BRANCH_ID = WHT.BRANCH_ID " 
				+" and VH.ADVICE_TYPE = WHT.ADVICE_TYPE and VH.FISCAL_YEAR = WHT.FISCAL_YEAR "
				+" and VH.ADVICE_NO = WHT.ADVICE_NO";
			MainTable += " Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE";
			MainTable += " Inner join CHART_OF_ACCOUNT_GL_T coa on  COA.ORG_ID = WHT.ORG_ID and  coa.coa_code = wht.COa_COde ";
			MainTable += " Inner join GEN_PARAM_SETUPHD_T STH2 on STH2.ORG_ID = WHT.ORG_ID and STH2.Application_id =" +AppId.ToString()+ " and STH2.SETUP_NAME = 'ADVICE STATUS'";
			MainTable += " Inner join  GEN_PARAM_SETUP_DTL_T  det2 on DET2.ORG_ID = STH2.ORG_ID AND DET2.Application_id = STH2.Application_id  and det2.SETUP_ID = sth2.SETUP_ID  and det2.ABBREVIATION = vh.ADVICE_STATUS   ";
			MainTable += " Inner join GL_ADVICE_TYPE_T ADT on ADT.ORG_ID = WHT.ORG_ID and ADT.ADVICE_TYPE = WHT.ADVICE_TYPE  ";
			MainTable += " Inner join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = "+AppId.ToString()+ " and STH.SETUP_NAME = 'SUBLEDGER TYPE' ";
			MainTable += " LEFT join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id = sth.Application_id and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = WHT.SL_TYPE ";
			MainTable += " left join  GL_SUBLEDGER_ACCOUNTS  det3 on det3.ORG_ID = wht.ORG_ID and  det3.SL_TYPE ='EMP' and   det3.SL_CODE = WHT.EMPLOYEE";
			MainTable += " left outer join  GL_SUBLEDGER_ACCOUNTS  det4 on det4.ORG_ID = wht.ORG_ID and  det4.SL_TYPE =wht.SL_TYPE and   det4.SL_CODE = WHT.SL_CODE";
			MainTable += " LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU";
			MainTable += " LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB";
			MainTable += " left outer join  GL_SUBLEDGER_ACCOUNTS  BS on BS.ORG_ID = wht.ORG_ID and  BS.SL_TYPE ='LOC' and   BS.SL_CODE = WHT.LOCATION ";
			MainTable += " LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL";
			MainTable += " LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ";
			
			MainTable += AdviceModel.GetWhereCondWithAlias("VH");
			
			MainTable+="and vh.ADVICE_no = wht.ADVICE_NO";
			
			MainTable +=" )";
			
			// Despite its name this holds the alias for the derived table, the organisation and
			// branch joins, the filter and the ordering, appended after "from ( ... )".
			String whereCond= "QueryData INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = QueryData.org_id) INNER JOIN tk_branch_setup_t br ON (br.ORG_ID = QueryData.org_id AND "
				+ "   br.BRANCH_ID = QueryData.BRANCH_ID) ";
			
			whereCond += AdviceModel.GetWhereCondWithAlias("QueryData");
			
			// Orders only by the marker, so detail lines come before sub-ledger lines and the
			// order within each group is whatever the database returns.
			whereCond += "order by ADV1CE_DETAIL_TYPE ASC ";
			
			
			// The CASE turns the 0/1 marker into the labels 'Advice Detail' and 'Sub Ledger
			// Detail'.
			String selectString = "br.branch_desc,org.ORG_DESC,ADVICE_NO, ADVICE_DESCRIPTION, CASE WHEN ADV1CE_DETAIL_TYPE = 0 THEN 'Advice Detail' ELSE 'Sub Ledger Detail' END ADV1CE_DETAIL_TYPE, SR_NO,SUBLEDGER_DESC, SL_DESCRIPTION, COA_CODE,ADVICE_TYPE,ADVICEDESC, ADVICE_DATE, ADVICE_STATUS, ADVICE_NO, COST_CENTER_CODE, "
				+" COSTCENTERDESCRIPTION,"
				+"COA_DESC,  DETIAL_NARRATION,   "
				+" DEBIT_BASE_CURR, CREDIT_BASE_CURR, APPROVED_BY, QUERYDATA.CREATED_BY, VERIFIED_BY,QUERYDATA.SL_CODE,QUERYDATA.SL_DESC ";
			selectString +=",QueryData.BU,QueryData.LOB,QueryData.LOCATION,QueryData.EMPLOYEE,QueryData.POLICY_NO,QueryData.POLICY_YEAR,QueryData.ENDORSEMENT_NO,QueryData.CHANNEL,QueryData.AGENT,QueryData.CLAIM_NO"
				+",QueryData.BU_NAME,QueryData.LOB_NAME,QueryData.BRANCH_DESC,QueryData.CHANNEL_NAME,QueryData.AGENT_NAME";
			
			
			
			String query = new StringBuilder("select ").Append(selectString.ToString())
				.Append(" from " ).Append(MainTable.ToString()).Append(" " ).Append(whereCond.ToString()).ToString();
			
			GLReportDataModel model = new GLReportDataModel();
			// The SQL text is returned with the data, so a caller can see the exact statement
			// behind the report.
			model.query = query.ToString();
			model.data = DB.ExecuteQuery(query.ToString());
			
			return model;
		}
		
		
		/// <summary>
		/// Report data for advice entry: detail lines only, joined to header, cost centre, advice
		/// type, account, organisation, branch and status description, ordered by DETAIL_SR_NO.
		/// Every join is inner, so a line missing any of these lookups is left out.
		/// </summary>
		public GLReportDataModel GetPDFDataForEntry(AdviceHeaderModel AdviceModel, int AppId)
		{

			String MainTable = " GL_ADVICE_DETAIL_T   WHT ";

			MainTable += " Inner join GL_ADVICE_HEADER_T VH  on WHT.ORG_ID = VH.ORG_ID and VH.BRANCH_ID = WHT.BRANCH_ID " ; 
			MainTable += " and VH.ADVICE_TYPE = WHT.ADVICE_TYPE and VH.FISCAL_YEAR = WHT.FISCAL_YEAR ";
			MainTable += " and wht.ADVICE_NO= vh.ADVICE_NO ";
			MainTable += " Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE";
			MainTable += " Inner join GL_ADVICE_TYPE_T STH1 on STH1.ORG_ID = WHT.ORG_ID ";
			MainTable += "	and STH1.ADVICE_TYPE = WHT.ADVICE_TYPE ";


			MainTable += " Inner join CHART_OF_ACCOUNT_GL_T coa on  coa.ORG_ID = WHT.ORG_ID and coa.coa_code = wht.COa_COde ";
			MainTable += " INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = wht.org_id) ";
			MainTable += " INNER JOIN tk_branch_setup_t br ON (br.ORG_ID = wht.org_id AND br.BRANCH_ID = wht.BRANCH_ID) ";
			// AppId is spliced in as a number to pick the 'ADVICE STATUS' setup of the calling
			// application.
			MainTable += " Inner join GEN_PARAM_SETUPHD_T STH2 on STH2.ORG_ID = WHT.ORG_ID and STH2.Application_id =" +AppId.ToString()+ " and STH2.SETUP_NAME = 'ADVICE STATUS'";
			MainTable += " Inner join  GEN_PARAM_SETUP_DTL_T  det2 on DET2.ORG_ID = STH2.ORG_ID and det2.Application_id = STH2.Application_id  and det2.SETUP_ID = sth2.SETUP_ID  and det2.ABBREVIATION = vh.ADVICE_STATUS   ";

			// The only filter is the model's advice condition on the header alias; the ORDER BY is
			// appended after it.
			String whereCond=AdviceModel.GetWhereCondWithAlias("VH");
			whereCond += " order by WHT.DETAIL_SR_NO";
			String selectString ="br.branch_desc,org.ORG_DESC,WHT.ORG_ID,VH.ADVICE_DESCRIPTION, COA_DESC, to_char(VH.ADVICE_DATE,'"+DateFormats.DD_MM_YYYY+"') ADVICE_DATE, WHT.BRANCH_ID, WHT.ADVICE_TYPE, WHT.FISCAL_YEAR, WHT.ADVICE_NO,WHT.DETAIL_SR_NO, VH.CREATED_BY,  VH.VERIFIED_BY, VH.APPROVED_BY, VH.VERIFIED_BY,  det2.DESCRIPTION ADVICE_STATUS_DESC, ";
			selectString+=" WHT.ROW_DESCRIPTION,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION ,STH1.ADVICE_DESCRIPTION ADVICE_TYPE_DESCRIPTION,   wht.COST_CENTER_CODe,    wht.COA_CODE, wht.DEBIT_BASE_CURR,   wht.CREDIT_BASE_CURR, wht.CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, WHT.INSTRUMENT_TYPE,  CREDIT_FOREIGN_CURR, WHT.DETAIL_SR_NO  "
				 ;
			
			
			String query = new StringBuilder("select ").Append(selectString.ToString())
				.Append(" from " ).Append(MainTable.ToString()).Append(" " ).Append(whereCond.ToString()).ToString();
			
			GLReportDataModel model = new GLReportDataModel();
			model.query = query.ToString();
			model.data = DB.ExecuteQuery(query.ToString());
			
			return model;
		}
		
		
		/// <summary>
		/// Same union report as the bulk inquiry, built with StringBuilder; here the location name
		/// is exposed as LOCATION_DESC and each half also returns ROW_DESCRIPTION. In the
		/// sub-ledger half the narration comes from SL_DESCRIPTION.
		/// </summary>
		public GLReportDataModel GetPDFData(AdviceHeaderModel AdviceModel, int AppId)
		{
			StringBuilder MainTable = new StringBuilder(" (select WHT.BU,WHT.LOB,WHT.LOCATION,WHT.EMPLOYEE,WHT.POLICY_NO,WHT.POLICY_YEAR,WHT.ENDORSEMENT_NO,DC.CHANNEL_SHORT_CODE CHANNEL,case when WHT.AGENT is not null then 'AGT-'||LPAD(WHT.AGENT,7,'0') else NULL END AGENT,WHT.CLAIM_NO"
			                + ",WHT.ORG_ID,WHT.BRANCH_ID,WHT.FISCAL_YEAR"
			                + ",0 ADV1CE_DETAIL_TYPE"
			                + ",  det1.DESCRIPTION SUBLEDGER_DESC"
			                + ",det3.SL_DESC SL_DESCRIPTION " 
			                + ", wht.COa_COde"
			                + ", ADT.ADVICE_DESCRIPTION, WHT.DETAIL_SR_NO SR_NO,"
			                + " VH.ADVICE_TYPE, VH.APPROVED_BY, VH.CREATED_BY, VH.VERIFIED_BY, "
			                + " VH.ADVICE_DESCRIPTION ADVICEDESC, to_char(VH.ADVICE_DATE,'"+DateFormats.DD_MM_YYYY+"') ADVICE_DATE, det2.DESCRIPTION ADVICE_STATUS,"
			                +" VH.ADVICE_NO, WHT.COST_CENTER_CODE, STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION, COA.COA_DESC, ROW_DESCRIPTION DETIAL_NARRATION,   "
			                +" DEBIT_BASE_CURR, CREDIT_BASE_CURR "
			                +"  ,case WHEN WHT.sl_type='AGT' AND WHT.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(WHT.SL_CODE,7,'0')  ELSE WHT.SL_CODE END SL_CODE  ");
			// Extra detail-half columns; their count and order must match the extra
			// sub-ledger-half columns appended further down for the UNION to be valid.
			MainTable.Append(" ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC LOCATION_DESC,DC.CHANNEL_NAME,A.AGENT_NAME,det4.SL_DESC,WHT.ROW_DESCRIPTION")
			                .Append("   FROM  GL_ADVICE_DETAIL_T   WHT ")
			                .Append(" Inner join GL_ADVICE_HEADER_T VH  on WHT.ORG_ID = VH.ORG_ID and VH.BRANCH_ID = WHT.BRANCH_ID " ) 
			                .Append(" and VH.ADVICE_TYPE = WHT.ADVICE_TYPE and VH.FISCAL_YEAR = WHT.FISCAL_YEAR ")
			                .Append(" and VH.ADVICE_NO = WHT.ADVICE_NO ")
			                .Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE")
			                .Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on  COA.ORG_ID = WHT.ORG_ID and coa.coa_code = wht.COa_COde ")
			                .Append(" Inner join GEN_PARAM_SETUPHD_T STH2 on STH2.ORG_ID = WHT.ORG_ID and STH2.Application_id =").Append(AppId).Append(" and STH2.SETUP_NAME = 'ADVICE STATUS'")
			                .Append(" Inner join  GEN_PARAM_SETUP_DTL_T  det2 on DET2.ORG_ID = STH2.ORG_ID AND DET2.Application_id = STH2.Application_id  and det2.SETUP_ID = sth2.SETUP_ID  and det2.ABBREVIATION = vh.ADVICE_STATUS   ")
			                .Append(" Inner join GL_ADVICE_TYPE_T ADT on ADT.ORG_ID = WHT.ORG_ID and ADT.ADVICE_TYPE = WHT.ADVICE_TYPE  ")
			                .Append(" left outer join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = ").Append(AppId).Append(" and STH.SETUP_NAME = 'SUBLEDGER TYPE' ")
			                .Append(" left outer join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id = sth.Application_id and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = WHT.SL_TYPE ")
			                .Append(" left outer join  GL_SUBLEDGER_ACCOUNTS  det3 on det3.ORG_ID = wht.ORG_ID and  det3.SL_TYPE ='EMP' and   det3.SL_CODE = WHT.EMPLOYEE " )
			                .Append(" left outer join  GL_SUBLEDGER_ACCOUNTS  det4 on det4.ORG_ID = wht.ORG_ID and  det4.SL_TYPE =wht.SL_TYPE and   det4.SL_CODE = WHT.SL_CODE")
			                .Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU")
			                .Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB")
			                .Append(" left outer join  GL_SUBLEDGER_ACCOUNTS  BS on BS.ORG_ID = wht.ORG_ID and  BS.SL_TYPE ='LOC' and   BS.SL_CODE = WHT.LOCATION ")
			                .Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL")
			                .Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ")
			                .Append(AdviceModel.GetWhereCondWithAlias("VH"))
			                .Append("and vh.ADVICE_no = wht.ADVICE_NO")
			                .Append(" Union ")
			                .Append(" select WHT.BU,WHT.LOB,WHT.LOCATION,WHT.EMPLOYEE,WHT.POLICY_NO,WHT.POLICY_YEAR,WHT.ENDORSEMENT_NO,DC.CHANNEL_SHORT_CODE CHANNEL,case when WHT.AGENT is not null then 'AGT-'||LPAD(WHT.AGENT,7,'0') else NULL END  AGENT,WHT.CLAIM_NO"
			                + ", WHT.ORG_ID,WHT.BRANCH_ID,WHT.FISCAL_YEAR"
			                + ",1 ADV1CE_DETAIL_TYPE, det1.DESCRIPTION SUBLEDGER_DESC"
			                + ",det3.SL_DESC SL_DESCRIPTION " 
			                + ", wht.COa_COde, ADT.ADVICE_DESCRIPTION, WHT.SL_SR_NO SR_NO,"
			                + " VH.ADVICE_TYPE, VH.APPROVED_BY, VH.CREATED_BY, VH.VERIFIED_BY, "
			                + " VH.ADVICE_DESCRIPTION ADVICEDESC, to_char(VH.ADVICE_DATE,'"+DateFormats.DD_MM_YYYY+"') ADVICE_DATE, det2.DESCRIPTION ADVICE_STATUS,"
			                +" VH.ADVICE_NO, WHT.COST_CENTER_CODE, STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION, COA.COA_DESC,WHT.SL_DESCRIPTION DETIAL_NARRATION,   "
			                +"  DEBIT_BASE_CURR, CREDIT_BASE_CURR"
			                +" ,case WHEN WHT.sl_type='AGT' AND WHT.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(WHT.SL_CODE,7,'0')  ELSE WHT.SL_CODE END SL_CODE   ");
			// SL_DESCRIPTION is aliased ROW_DESCRIPTION so it lines up with the detail half's
			// ROW_DESCRIPTION column.
			MainTable.Append(" ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC LOCATION_DESC,DC.CHANNEL_NAME,A.AGENT_NAME,det4.SL_DESC,WHT.SL_DESCRIPTION AS ROW_DESCRIPTION")
			                .Append("   FROM  GL_ADVICE_SUB_LEDGER_T   WHT ")
			                .Append(" Inner join GL_ADVICE_HEADER_T VH  on WHT.ORG_ID = VH.ORG_ID and VH.BRANCH_ID = WHT.BRANCH_ID" )
			                .Append(" and VH.ADVICE_TYPE = WHT.ADVICE_TYPE and VH.FISCAL_YEAR = WHT.FISCAL_YEAR ")
			                .Append(" and VH.ADVICE_NO = WHT.ADVICE_NO")
			                .Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE")
			                .Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on  COA.ORG_ID = WHT.ORG_ID and  coa.coa_code = wht.COa_COde ")
			                .Append(" Inner join GEN_PARAM_SETUPHD_T STH2 on STH2.ORG_ID = WHT.ORG_ID and STH2.Application_id =").Append(AppId).Append(" and STH2.SETUP_NAME = 'ADVICE STATUS'")
			                .Append(" Inner join  GEN_PARAM_SETUP_DTL_T  det2 on DET2.ORG_ID = STH2.ORG_ID AND DET2.Application_id = STH2.Application_id  and det2.SETUP_ID = sth2.SETUP_ID  and det2.ABBREVIATION = vh.ADVICE_STATUS   ")
			                .Append(" Inner join GL_ADVICE_TYPE_T ADT on ADT.ORG_ID = WHT.ORG_ID and ADT.ADVICE_TYPE = WHT.ADVICE_TYPE  ")
			                .Append(" Inner join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = ").Append(AppId).Append(" and STH.SETUP_NAME = 'SUBLEDGER TYPE' ")
			                .Append(" LEFT join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id = sth.Application_id and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = WHT.SL_TYPE ")
			                .Append(" left join  GL_SUBLEDGER_ACCOUNTS  det3 on det3.ORG_ID = wht.ORG_ID and  det3.SL_TYPE ='EMP' and   det3.SL_CODE = WHT.EMPLOYEE")
			                .Append(" left outer join  GL_SUBLEDGER_ACCOUNTS  det4 on det4.ORG_ID = wht.ORG_ID and  det4.SL_TYPE =wht.SL_TYPE and   det4.SL_CODE = WHT.SL_CODE")
			                .Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU")
			                .Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB")
			                .Append(" left outer join  GL_SUBLEDGER_ACCOUNTS  BS on BS.ORG_ID = wht.ORG_ID and  BS.SL_TYPE ='LOC' and   BS.SL_CODE = WHT.LOCATION ")
			                .Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL")
			                .Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ")
			                .Append(AdviceModel.GetWhereCondWithAlias("VH"))
			                .Append("and vh.ADVICE_no = wht.ADVICE_NO");
			
			// Closes the derived table that the outer select reads as QueryData.
			MainTable.Append(")");
			StringBuilder whereCond= new StringBuilder("QueryData INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = QueryData.org_id) INNER JOIN tk_branch_setup_t br ON (br.ORG_ID = QueryData.org_id AND "
			                                           + "   br.BRANCH_ID = QueryData.BRANCH_ID)");
			whereCond.Append(AdviceModel.GetWhereCondWithAlias("QueryData"));
			whereCond.Append("order by ADV1CE_DETAIL_TYPE ASC ");
			
			
			StringBuilder selectString = new StringBuilder("br.branch_desc,org.ORG_DESC,ADVICE_NO, ADVICE_DESCRIPTION, CASE WHEN ADV1CE_DETAIL_TYPE = 0 THEN 'Advice Detail' ELSE 'Sub Ledger Detail' END ADV1CE_DETAIL_TYPE, SR_NO,SUBLEDGER_DESC, SL_DESCRIPTION, COA_CODE,ADVICE_TYPE,ADVICEDESC, ADVICE_DATE, ADVICE_STATUS, ADVICE_NO, COST_CENTER_CODE, "
			                               +" COSTCENTERDESCRIPTION,"
			                               +"COA_DESC,  DETIAL_NARRATION,   "
			                               +" DEBIT_BASE_CURR, CREDIT_BASE_CURR, APPROVED_BY, QUERYDATA.CREATED_BY, VERIFIED_BY,QUERYDATA.SL_CODE,QUERYDATA.SL_DESC ");
			// The outer select reads LOCATION_DESC and ROW_DESCRIPTION, names that exist only in
			// this method's inner query.
			selectString.Append(",QueryData.BU,QueryData.LOB,QueryData.LOCATION,QueryData.EMPLOYEE,QueryData.POLICY_NO,QueryData.POLICY_YEAR,QueryData.ENDORSEMENT_NO,QueryData.CHANNEL,QueryData.AGENT,QueryData.CLAIM_NO")
				.Append(",QueryData.BU_NAME,QueryData.LOB_NAME,QueryData.LOCATION_DESC,QueryData.CHANNEL_NAME,QueryData.AGENT_NAME,QueryData.ROW_DESCRIPTION");
			
			String query = new StringBuilder("select ").Append(selectString.ToString())
				.Append(" from " ).Append(MainTable.ToString()).Append(" " ).Append(whereCond.ToString()).ToString();
			
			GLReportDataModel model = new GLReportDataModel();
			model.query = query.ToString();
			model.data = DB.ExecuteQuery(query.ToString());
			
			return model;
		}


		/// <summary>
		/// Report data for a posted voucher identified by VOUCHER_REF_NO. The left join to
		/// sub-ledger detail yields one row per sub-ledger entry of a line, and NVL picks the
		/// sub-ledger amounts when they exist, else the line's own. Example: a detail line of debit
		/// 300 split into sub-ledger entries of 100 and 200 gives two rows of 100 and 200; a line
		/// without entries gives one row of 300.
		/// </summary>
		public GLReportDataModel GetPDFDataVoucher(AdviceHeaderModel AdviceModel, int AppId, string VOUCHER_REF_NO)
		{
			StringBuilder MainTable = new StringBuilder("GL_VOUCHER_DETAIL_T   WHT ");

			MainTable.Append(" Inner join GL_VOUCHER_HEADER_T VH  on vh.ORG_ID = wht.ORG_ID and VH.BRANCH_ID = WHT.BRANCH_ID " )
			                .Append(" and VH.VOUCHER_TYPE = WHT.VOUCHER_TYPE and VH.FISCAL_YEAR = WHT.FISCAL_YEAR ")
			                .Append("and vh.VOUCHER_NO=wht.VOUCHER_NO ");
			//Multiple rows from one sub ledger detail
			MainTable.Append(" left outer join GL_SUB_LEDGER_DETAIL_T sd  on sd.ORG_ID = wht.ORG_ID and sd.BRANCH_ID = WHT.BRANCH_ID " )
			                .Append(" and sd.VOUCHER_TYPE = WHT.VOUCHER_TYPE and sd.FISCAL_YEAR = WHT.FISCAL_YEAR ")
			                .Append("and sd.VOUCHER_NO=wht.VOUCHER_NO and sd.DETAIL_SR_NO=wht.DETAIL_SR_NO ");
			// Cost centre, account, status and dimension lookups are left joins here, so a voucher
			// line still appears when a lookup is missing; only the voucher type join is inner.
			MainTable.Append(" left outer join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE")
			                .Append(" Inner join GL_VOUCHER_TYPE_T STH1 on STH1.ORG_ID = WHT.ORG_ID AND STH1.VOUCHER_TYPE = WHT.VOUCHER_TYPE")
			                .Append(" left outer join CHART_OF_ACCOUNT_GL_T coa on  coa.ORG_ID = VH.ORG_ID and coa.coa_code = wht.COa_COde ")
			                .Append(" left outer join GEN_PARAM_SETUPHD_T STH2 on STH2.ORG_ID = WHT.ORG_ID and STH2.Application_id =").Append(AppId).Append(" and STH2.SETUP_NAME = 'VOUCHER STATUS'")
			                .Append(" left outer join  GEN_PARAM_SETUP_DTL_T  det2 on DET2.ORG_ID = STH2.ORG_ID and det2.Application_id =STH2.Application_id  and det2.SETUP_ID = sth2.SETUP_ID   and det2.ABBREVIATION = vh.VOUCHER_STATUS   ")
			                .Append(" INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = wht.org_id) ")
			                .Append(" left outer join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = ").Append(AppId).Append(" and STH.SETUP_NAME = 'SUBLEDGER TYPE' ")
			                .Append(" left outer join GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id = sth.Application_id and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = sd.SL_TYPE ")
			                .Append(" left outer join GL_SUBLEDGER_ACCOUNTS  det3 on det3.ORG_ID = wht.ORG_ID and  det3.SL_TYPE = 'EMP' and   det3.SL_CODE = WHT.EMPLOYEE")
			                .Append(" left outer join GL_SUBLEDGER_ACCOUNTS  det4 on det4.ORG_ID = sd.ORG_ID and  det4.SL_TYPE = sd.SL_TYPE and   det4.SL_CODE = sd.SL_CODE")
			                .Append(" left outer join GL_SUBLEDGER_ACCOUNTS  BS on BS.ORG_ID = WHT.ORG_ID and  BS.SL_TYPE = 'LOC' and   BS.SL_CODE = WHT.LOCATION")
			                .Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU")
			                .Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB")
			                .Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL")
			                .Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ")
							.Append("  ,tk_branch_setup_t br ");
			
			
			
			
			// The reference number is the only caller-typed text in the filter and passes through
			// SqlText.Literal.
			StringBuilder whereCond= new StringBuilder("Where VH.VOUCHER_REF_NO='").Append(SqlText.Literal(VOUCHER_REF_NO)).Append("'");
			whereCond.Append(" and br.branch_id= " ).Append(AdviceModel.BranchId).Append("");
			whereCond.Append(" and br.org_id= " ).Append(AdviceModel.OrgId).Append("");
			whereCond.Append(" order by WHT.DETAIL_SR_NO");
			
			
			
			
			// MANUAL_TAG defaults to 'Y' and PRINT_AUDIT_TRAIL to 'N' when the stored value is
			// null; the voucher date uses a different format constant from the advice reports.
			StringBuilder selectString = new StringBuilder("br.branch_desc,org.ORG_DESC,WHT.ORG_ID,VH.VOUCHER_REF_NO, VH.VOUCHER_DESCRIPTION, COA_DESC, to_char(VH.VOUCHER_DATE,'"+DateFormats.DD_MON_YYYY_DASH+"') VOUCHER_DATE, WHT.BRANCH_ID, WHT.VOUCHER_TYPE, WHT.FISCAL_YEAR,WHT.DETAIL_SR_NO, "
			                               + DBSyntax.NVL+"(WHT.MANUAL_TAG,'Y') MANUAL_TAG," +DBSyntax.NVL+"(sth1.PRINT_AUDIT_TRAIL, 'N') PRINT_AUDIT_TRAIL, VH.CREATED_BY,  VH.VERIFIED_BY, VH.APPROVED_BY, VH.VERIFIED_BY,  det2.DESCRIPTION VOUCHER_STATUS_DESC,sd.SL_CODE,det4.SL_DESC, ");
			selectString.Append(" det1.DESCRIPTION SUBLEDGER_TYPE_DESC,det3.SL_DESC SL_DESCRIPTION , WHT.ROW_DESCRIPTION,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION ,STH1.VOUCHER_DESCRIPTION VOUCHER_TYPE_DESCRIPTION,   wht.COST_CENTER_CODe,    wht.COA_CODE, "
			                               + DBSyntax.NVL+"(sd.DEBIT_BASE_CURR, wht.DEBIT_BASE_CURR) DEBIT_BASE_CURR,   "
			                               + DBSyntax.NVL+"(sd.CREDIT_BASE_CURR,wht.CREDIT_BASE_CURR) CREDIT_BASE_CURR, "
			                               + DBSyntax.NVL+"(sd.DEBIT_FOREIGN_CURR,wht.DEBIT_FOREIGN_CURR) DEBIT_FOREIGN_CURR," 
			                               +DBSyntax.NVL+"(sd.CREDIT_FOREIGN_CURR,wht.CREDIT_FOREIGN_CURR) CREDIT_FOREIGN_CURR , wht.CURRENCY_CODE, wht.EXCHANGE_RATE, WHT.INSTRUMENT_TYPE,   WHT.DETAIL_SR_NO  ");
			selectString.Append(",WHT.BU,WHT.LOB,WHT.LOCATION,WHT.EMPLOYEE,WHT.POLICY_NO,WHT.POLICY_YEAR,WHT.ENDORSEMENT_NO,WHT.CHANNEL,WHT.AGENT,WHT.CLAIM_NO")
				.Append(" ,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC LOCATION_NAME,DC.CHANNEL_NAME,A.AGENT_NAME");
			
			
			
			String query = new StringBuilder("select ").Append(selectString.ToString())
				.Append(" from " ).Append(MainTable.ToString()).Append(" " ).Append(whereCond.ToString()).ToString();
			
			GLReportDataModel model = new GLReportDataModel();
			model.query = query.ToString();
			model.data = DB.ExecuteQuery(query.ToString());
			
			return model;
		}
		
		/// <summary>
		/// Search list of advice headers for an organisation and branch, built entirely with bind
		/// variables. Each optional filter is added only when its field is set, and dimension
		/// filters become an EXISTS over the advice's detail and sub-ledger lines. Each row carries
		/// its status and type descriptions and the linked voucher reference, newest advice date
		/// first.
		/// </summary>
		public DataTable GetLookUp(CommonParamsDataModel model)
		{
			StringBuilder strSql = new StringBuilder();
			List<OracleParameter> queryParams = new List<OracleParameter>();
			
			strSql = new StringBuilder("select  WHT.ORG_ID,to_char(WHT.APPROVAL_DATE, '"+DateFormats.DD_MM_YYYY+"') APPROVAL_DATE, WHT.BRANCH_ID,WHT.ADVICE_TYPE, WHT.FISCAL_YEAR,   WHT.ADVICE_NO, WHT.ADVICE_AMOUNT,to_char(WHT.ADVICE_DATE, '"+DateFormats.DD_MM_YYYY+"') ADVICE_DATE, to_char(WHT.ADVICE_DATE, 'yyyy/mm/dd') ADVICE_DATE_Display, det1.DESCRIPTION  TYPEDESCRIPTION,  WHT.ADVICE_DESCRIPTION ADVICE_DESCRIPTION, STH1.ADVICE_DESCRIPTION ADVICE_STATUS_DESC, WHT.ADVICE_STATUS, "+DBSyntax.NVL+"(vh.VOUCHER_REF_NO,'-') VOUCHER_REF_NO, WHT.CREATED_BY,to_char( WHT.CREATION_DATE, 'DD-Mon-YYYY HH24:MI:SS')  CREATION_DATE,"+DBSyntax.NVL+"(STH1.AUTO_TAG,'N') AUTO_TAG, "+DBSyntax.NVL+"( WHT.REVERSED_TAG, 'N') REVERSED_TAG,"+DBSyntax.NVL+"(WHT.VOUCHER_REF_NO,'-') VOUCHER_REF_NO_ADVICE");
			                        strSql.Append(" from GL_ADVICE_HEADER_T WHT ");
			                        strSql.Append(" Inner join GEN_PARAM_SETUPHD_T STH1 on STH1.ORG_ID = WHT.ORG_ID and STH1.Application_id = :app_id and STH1.SETUP_NAME = 'ADVICE STATUS'");
			                        // The application id is bound as a string.
			                        queryParams.Add(new OracleParameter("app_id", Convert.ToString(model.AppId)));
			                        strSql.Append(" Inner join  GEN_PARAM_SETUP_DTL_T  det1 on  DET1.ORG_ID = STH1.ORG_ID and DET1.Application_id = STH1.Application_id and det1.SETUP_ID = sth1.SETUP_ID  and det1.ABBREVIATION = WHT.ADVICE_STATUS  ");
			                        strSql.Append(" Inner join GL_ADVICE_TYPE_T STH1 on STH1.ORG_ID = WHT.ORG_ID  and STH1.ADVICE_TYPE = WHT.ADVICE_TYPE ");
			
			// The voucher header is matched by rebuilding its reference as type-year-number and
			// comparing with the advice's VOUCHER_REF_NO. Example: type JV, year FY, number 42
			// matches 'JV-FY-42'; without a match VOUCHER_REF_NO shows '-'.
			strSql.Append(" left join GL_VOUCHER_HEADER_T vh on vh.ORG_ID = wht.ORG_ID " +
			              " and vh.branch_id=wht.branch_id " +
			              "and wht.VOUCHER_REF_NO = (vh.VOUCHER_TYPE ||'-'|| vh.FISCAL_YEAR ||'-'||  vh.VOUCHER_NO) ");
			
			strSql.Append(" where WHT.ORG_ID =:org_id AND  WHT.BRANCH_ID=:branch_id");
			queryParams.Add(new OracleParameter("org_id", model.OrgId));
			queryParams.Add(new OracleParameter("branch_id", model.BranchId));
			
			// A fiscal year of 0 means no fiscal-year filter.
			if(model.FiscalYear != 0)
			{
				strSql.Append(" AND  WHT.FISCAL_YEAR= :fiscal_year");
				queryParams.Add(new OracleParameter("fiscal_year", Convert.ToString(model.FiscalYear)));
			}
			
			// VoucherType on the search model carries the advice type to filter on.
			if(!string.IsNullOrEmpty(model.VoucherType))
			{
				strSql.Append(" AND  WHT.ADVICE_TYPE= :advice_type");
				queryParams.Add(new OracleParameter("advice_type", model.VoucherType));
			}



                    // Each entry pairs a column name with a search value; only fields that are set
                    // are added, and a ChannelId of 0 means no channel filter.
                    List<string[]> searchFilters = new List<string[]>();
						 if(!string.IsNullOrEmpty(model.COACodeFrom)) searchFilters.Add(new string[] { "COA_CODE", model.COACodeFrom });
						 if(!string.IsNullOrEmpty(model.EmployeeIDStr)) searchFilters.Add(new string[] { "EMPLOYEE", model.EmployeeIDStr });
						 if(!string.IsNullOrEmpty(model.PolicyNoFrom)) searchFilters.Add(new string[] { "POLICY_NO", model.PolicyNoFrom });
						 if(!string.IsNullOrEmpty(model.LocationStr)) searchFilters.Add(new string[] { "LOCATION", model.LocationStr });
						 if(model.ChannelId != 0) searchFilters.Add(new string[] { "CHANNEL", Convert.ToString(model.ChannelId) });
						 if(!string.IsNullOrEmpty(model.AgentId)) searchFilters.Add(new string[] { "AGENT", model.AgentId });
						 if(!string.IsNullOrEmpty(model.ClaimNo)) searchFilters.Add(new string[] { "CLAIM_NO", model.ClaimNo });
						 if(!string.IsNullOrEmpty(model.SubledgerType)) searchFilters.Add(new string[] { "SL_TYPE", model.SubledgerType });
						 if(!string.IsNullOrEmpty(model.SubledgerAccountCode)) searchFilters.Add(new string[] { "SL_CODE", model.SubledgerAccountCode });
						 // The EXISTS holds when at least one detail line or at least one
						 // sub-ledger line of the advice matches every filter at once. Example:
						 // with an account and a claim number both set, one single line must carry
						 // both.
						 if(searchFilters.Count > 0)
						 {
						 	strSql.Append("	AND EXISTS ( ");
						 	strSql.Append("	SELECT 'y' FROM GL_ADVICE_DETAIL_T GADT WHERE GADT.ORG_ID = WHT.ORG_ID AND GADT.BRANCH_ID = WHT.BRANCH_ID AND GADT.ADVICE_TYPE = WHT.ADVICE_TYPE AND GADT.ADVICE_NO = WHT.ADVICE_NO AND GADT.FISCAL_YEAR = WHT.FISCAL_YEAR ");
						 	// Separate prefixes keep bind names distinct between the two halves,
						 	// giving dt_search_0 and sl_search_0; each filter value is therefore
						 	// added to the parameter list twice.
						 	AppendSearchFilters(strSql, searchFilters, "dt", queryParams);
						 	strSql.Append("	union SELECT 'y' FROM GL_ADVICE_SUB_LEDGER_T GADT WHERE GADT.ORG_ID = WHT.ORG_ID AND GADT.BRANCH_ID = WHT.BRANCH_ID AND GADT.ADVICE_TYPE = WHT.ADVICE_TYPE AND GADT.ADVICE_NO = WHT.ADVICE_NO AND GADT.FISCAL_YEAR = WHT.FISCAL_YEAR ");
						 	AppendSearchFilters(strSql, searchFilters, "sl", queryParams);
						 	strSql.Append(" ) ");
						 }
			
			// A status of "0" is treated like no status, meaning all statuses.
			if(!string.IsNullOrEmpty(model.Status) && model.Status != "0")
			{
				strSql.Append(" AND det1.ABBREVIATION=:status ");
				queryParams.Add(new OracleParameter("status", model.Status));
			}
			
			if(!string.IsNullOrEmpty(model.CREATED_BY))
			{
				strSql.Append(" AND  WHT.Created_By= :created_by");
				queryParams.Add(new OracleParameter("created_by", model.CREATED_BY));
			}
			
			// The date range applies only when both ends are given; trunc drops the time part, and
			// BETWEEN includes both end dates.
			if (!string.IsNullOrEmpty(model.DateFrom) && !string.IsNullOrEmpty(model.DateTo))
			{
				strSql.Append(" AND trunc(WHT.ADVICE_DATE)  between  TO_DATE(:date_from, '"+DateFormats.DD_MM_YYYY+"') and TO_DATE(:date_to, '"+DateFormats.DD_MM_YYYY+"')  ");
				queryParams.Add(new OracleParameter("date_from", model.DateFrom));
				queryParams.Add(new OracleParameter("date_to", model.DateTo));
			}
			
			
			// The advice number range also needs both ends and includes both bounds.
			if (!string.IsNullOrEmpty(model.AdviceNoFrom) && !string.IsNullOrEmpty(model.AdviceNoTo))
			{
				strSql.Append(" AND WHT.ADVICE_NO between :advice_no_from and :advice_no_to ");
				queryParams.Add(new OracleParameter("advice_no_from", model.AdviceNoFrom));
				queryParams.Add(new OracleParameter("advice_no_to", model.AdviceNoTo));
			}
			
			
			// VoucherNature "N" keeps only manual advice types and "Y" only automatic ones, with a
			// null AUTO_TAG counted as 'N'; any other value adds no filter.
			if(model.VoucherNature =="N")
				strSql.Append(" AND "+DBSyntax.NVL+"(STH1.AUTO_TAG,'N') = 'N' ");
			if(model.VoucherNature =="Y")
				strSql.Append(" AND "+DBSyntax.NVL+"(STH1.AUTO_TAG,'N') = 'Y' ");

			if(!string.IsNullOrEmpty(model.VoucherRefNo))
			{
				strSql.Append(" AND WHT.VOUCHER_REF_NO = :voucher_ref_no");
				queryParams.Add(new OracleParameter("voucher_ref_no", model.VoucherRefNo));
			}
			

			// ADVICE_NO*1 sorts advice numbers by numeric value rather than as text. Example:
			// numbers 2, 9 and 10 sort 10, 9, 2 descending, where text order would give 9, 2, 10.
			// An advice number that is not numeric makes Oracle raise an invalid-number error.
			strSql.Append(" order by WHT.ADVICE_DATE desc,WHT.ADVICE_TYPE, WHT.ADVICE_NO*1 desc ");
			
			
			return DB.ExecuteQuery(strSql.ToString(), queryParams.ToArray());
		}
		
		/// <summary>
		/// Appends one equality condition per filter on the GADT alias. The column name from
		/// filters[i][0] is inserted as SQL text, while the value is bound under the name
		/// prefix_search_i, so callers must only supply fixed column names, as GetLookUp does.
		/// </summary>
		private static void AppendSearchFilters(StringBuilder strSql, List<string[]> filters, string prefix, List<OracleParameter> queryParams)
		{
			for (int i = 0; i < filters.Count; i++)
			{
				string paramName = prefix + "_search_" + i;
				strSql.Append(" AND  GADT.").Append(filters[i][0]).Append("= :").Append(paramName);
				queryParams.Add(new OracleParameter(paramName, filters[i][1]));
			}
		}
		
		
		/// <summary>
		/// Saves one line of an advice. An edit is done as delete-then-insert: the old detail or
		/// sub-ledger line and the offset rows pointing at it are removed first. Foreign-currency
		/// values are then set, the amount is checked against the header, dimensions are validated,
		/// and the line is inserted by one of four paths chosen by the advice type's payment
		/// nature. All of it runs in one transaction, and the same record instance is returned.
		/// </summary>
		public AdviceDetailModel AddAdviceDetail(AdviceDetailModel record)
			
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{
				// A DETAIL_SR_NO that is empty or holds the text "null" means a new line, so
				// nothing is deleted.
				if(!string.IsNullOrEmpty(record.DETAIL_SR_NO) && record.DETAIL_SR_NO!="null")
					DeleteInAdviceDetail(record,command);
				
				// Any non-zero SL_SR_NO means an existing sub-ledger line being replaced.
				if(record.SL_SR_NO!=0)
					DeleteInSubLedger(record,command);
				
				//set foreign currency values
				AdviceHeaderUtility.SetForeignCurrencyValues(record, command);
				
				//Check Header amount and detail amount is correct ot not
				ValidateHeaderAndDetailAmount(record, command);
				
				string OrgId = record.ORG_ID;
				string COACode = record.COA_CODE;
				// Returns 'P', 'R' or another code from the advice type table, with null stored
				// values read as 'N'; the branches below act only on 'P' and 'R'.
				string AdvicePaymentType = GetAdvicePaymentType(record.ADVICE_TYPE, command);
				
				// Only these four dimensions are passed to the account and mandatory-dimension
				// checks below.
				Dictionary<string, string> Dimensions = new Dictionary<string, string>();
				Dimensions.Add("BU",record.BU);
				Dimensions.Add("LOCATION",record.LOCATION);
				Dimensions.Add("LOB",record.LOB);
				Dimensions.Add("EMPLOYEE",record.EMPLOYEE);
				
				// Both dimension checks run before any insert, after the deletes and the amount
				// check.
				AdviceHeaderUtility.ValidateCOADimensions(OrgId, COACode, Dimensions, command);
				
				AdviceHeaderUtility.ValidateMandatoryDimensions(OrgId, Dimensions, command);

				//validate mandatory fields in detail based on Advice Payment Type - Not in Payment and Receipt
				
				if(((AdvicePaymentType == "P" && record.DEBIT_BASE_CURR>0) || (AdvicePaymentType == "R" && record.CREDIT_BASE_CURR>0)) && string.IsNullOrEmpty(record.OFFSET_COA_CODE) && string.IsNullOrEmpty(record.SL_CODE)  )
				{
					// Main side of a payment type (debit on 'P', credit on 'R') with no offset
					// account and no sub-ledger code: a single plain detail line is written.
					InsertInAdviceDetail(record, command);
				}
				else if(((AdvicePaymentType == "P" && record.DEBIT_BASE_CURR>0) || (AdvicePaymentType == "R" && record.CREDIT_BASE_CURR>0)) && (!string.IsNullOrEmpty(record.OFFSET_SL_CODE) && string.IsNullOrEmpty(record.SL_CODE) ) && !string.IsNullOrEmpty(record.OFFSET_COA_CODE))
				{
					// Main side with an offset account and offset sub-ledger code but no
					// sub-ledger code of its own: a detail line plus a mirrored offset sub-ledger
					// row whose REFRENCE_SR_NO is the new DETAIL_SR_NO. Example: detail 3 with
					// debit 500 gets an offset row with credit 500 pointing at 3.
					int refd= InsertInAdviceDetail(record, command);
					
					InsertInOtherSubLedger(record, refd, command);
				}
				else if(((AdvicePaymentType == "P" && record.DEBIT_BASE_CURR>0) || (AdvicePaymentType == "R" && record.CREDIT_BASE_CURR>0)) && (!string.IsNullOrEmpty(record.OFFSET_SL_CODE) && !string.IsNullOrEmpty(record.SL_CODE) ) && !string.IsNullOrEmpty(record.OFFSET_COA_CODE))
				{
					// Main side with both its own sub-ledger code and an offset: the line goes to
					// the sub-ledger table, and the offset row references the new SL_SR_NO instead
					// of a detail serial.
					int maxSerialNo = InsertInSubLedger(record, command);
					InsertInOtherSubLedger(record, maxSerialNo, command);
				}else
				{
					// Every other case, including lines on the opposite side of a 'P' or 'R' type
					// and any other payment type, is stored as a single sub-ledger line.
					InsertInSubLedger(record, command);
				}
				
				
			};
			zealTrans.ExecuteTransaction(transactionBody);
			
			return record;
		}
		
		/// <summary>
		/// Returns every detail line of the advice key in the record, read through the caller's
		/// command so it sees uncommitted changes of the same transaction.
		/// </summary>
		public DataTable CheckRecordFoundInAdviceDetail(AdviceDetailModel record, OracleCommand command)
		{
			StringBuilder strSql = new StringBuilder("SELECT ORG_ID,BRANCH_ID,ADVICE_NO,FISCAL_YEAR,ADVICE_TYPE,DETAIL_SR_NO ,SL_TYPE,SL_CODE FROM GL_ADVICE_DETAIL_T");
			strSql.Append(" WHERE ORG_ID = '").Append(record.ORG_ID).Append("' AND BRANCH_ID = '").Append(record.BRANCH_ID).Append("' AND  ADVICE_NO ='").Append(record.ADVICE_NO).Append("' AND FISCAL_YEAR ='").Append(record.FISCAL_YEAR).Append("' AND ADVICE_TYPE ='").Append(record.ADVICE_TYPE).Append("'");
			
			DataTable dt = DB.ExecuteQuery(strSql.ToString(), command);
			return dt;
		}
		
		/// <summary>
		/// Returns every sub-ledger line of the advice key in the record, through the caller's
		/// command.
		/// </summary>
		public DataTable CheckRecordFoundInAdviceSubLedger(AdviceDetailModel record, OracleCommand command)
		{
			StringBuilder strSql = new StringBuilder("SELECT ORG_ID,BRANCH_ID,ADVICE_NO,FISCAL_YEAR,ADVICE_TYPE,SL_TYPE,SL_CODE FROM GL_ADVICE_SUB_LEDGER_T");
			strSql.Append(" WHERE ORG_ID = '").Append(record.ORG_ID).Append("' AND BRANCH_ID = '").Append(record.BRANCH_ID).Append("' AND  ADVICE_NO ='").Append(record.ADVICE_NO).Append("' AND FISCAL_YEAR ='").Append(record.FISCAL_YEAR).Append("' AND ADVICE_TYPE ='").Append(record.ADVICE_TYPE).Append("'");
			
			DataTable dt = DB.ExecuteQuery(strSql.ToString(), command);
			return dt;
		}
		
		/// <summary>
		/// Deletes one line and the offset rows pointing at it in its own transaction. Unlike
		/// AddAdviceDetail, a sub-ledger line is removed only for SL_SR_NO greater than 0.
		/// </summary>
		public AdviceDetailModel DeleteAdviceDetail(AdviceDetailModel record)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{
				if(!string.IsNullOrEmpty(record.DETAIL_SR_NO) && record.DETAIL_SR_NO!="null")
					DeleteInAdviceDetail(record, command);
				
				
				if(record.SL_SR_NO>0)
					DeleteInSubLedger(record, command);
				
			};
			zealTrans.ExecuteTransaction(transactionBody);
			return record;
		}
		/// <summary>
		/// Deletes several lines in one transaction, applying the same rules as DeleteAdviceDetail
		/// to each; returns true once ExecuteTransaction returns without an exception.
		/// </summary>
		public bool DeleteSelectedAdviceDetail(AdviceDetailModel[] record)
		{
			TransactionHandler zealTrans = new TransactionHandler();
			
			TransactionHandler.TransactionBody transactionBody =  delegate(OracleCommand command)
			{
				foreach (AdviceDetailModel model in record) {
					
					if(!string.IsNullOrEmpty(model.DETAIL_SR_NO) && model.DETAIL_SR_NO!="null")
						DeleteInAdviceDetail(model, command);
					
					
					if(model.SL_SR_NO>0)
						DeleteInSubLedger(model, command);
				}
				
			};
			zealTrans.ExecuteTransaction(transactionBody);
			return true;
		}
		
		/// <summary>
		/// Checks that the header amount still covers all detail lines once the incoming line is
		/// added. Debit and credit of each row are summed together, and only the detail table is
		/// counted, not the sub-ledger. A missing header skips the check; a total above the header
		/// throws with both numbers, while an equal total passes. Example: header 1000, detail sum
		/// 800, new debit 300 gives 1100 and throws.
		/// </summary>
		public static void ValidateHeaderAndDetailAmount(AdviceDetailModel record, OracleCommand command)
		{
			string strSql = "select ADVICE_AMOUNT from GL_ADVICE_HEADER_T ";
			strSql += "WHERE ORG_ID='" + record.ORG_ID + "' AND BRANCH_ID='" + record.BRANCH_ID
				+ "' AND ADVICE_TYPE = '" + record.ADVICE_TYPE + "' AND ADVICE_NO = '" + record.ADVICE_NO
				+ "' AND FISCAL_YEAR = '" + record.FISCAL_YEAR + "'";
			
			DataTable dtHeader = DB.ExecuteQuery(strSql,command);
			
			// No header row for the key means the check is skipped.
			if (dtHeader.Rows.Count > 0)
			{
				
				
				// NVL gives 0 when the advice has no detail lines yet, so the first line is
				// compared against the header alone.
				strSql = "select "+DBSyntax.NVL+"(sum(DEBIT_BASE_CURR+CREDIT_BASE_CURR),0) AS Total from GL_ADVICE_DETAIL_T ";
				strSql += "WHERE ORG_ID='" + record.ORG_ID + "' AND BRANCH_ID='" + record.BRANCH_ID
					+ "' AND ADVICE_TYPE = '" + record.ADVICE_TYPE + "' AND ADVICE_NO = '" + record.ADVICE_NO
					+ "' AND FISCAL_YEAR = '" + record.FISCAL_YEAR + "'";
				
				DataTable dtDetail = DB.ExecuteQuery(strSql,command);
				
				if (dtDetail.Rows.Count > 0)
				{
					double DetailAmount = Convert.ToDouble(dtDetail.Rows[0][0]);
					double HeaderAmount = Convert.ToDouble(dtHeader.Rows[0][0]);
					
					// Despite its name this holds credit plus debit of the incoming line, matching
					// how the stored lines are summed.
					double CreditAmount = Convert.ToDouble(record.CREDIT_BASE_CURR) + Convert.ToDouble(record.DEBIT_BASE_CURR);
					
					double TotalAmountAfterRowInsert = DetailAmount + CreditAmount;
					
					if (TotalAmountAfterRowInsert > HeaderAmount)
					{
						throw new CustomException("Total Advice Detail Amount(" + TotalAmountAfterRowInsert.ToString()
						                        + ") is greater than Advice Header Amount(" + HeaderAmount.ToString() + ")");
					}
				}
				
			}
			
		}
		
		public static int InsertInAdviceDetail(AdviceDetailModel record, OracleCommand command)
		{
			
			string DateNow = DBSyntax.GetSysdateSyntax();
			
			// The +1 is done in SQL, and NVL makes it 1 when the advice has no lines.
			String strSql= "select "+DBSyntax.NVL+"(max(DETAIL_SR_NO),0)+1 from GL_ADVICE_DETAIL_T where ORG_ID='" + record.ORG_ID + "' and BRANCH_ID='" + record.BRANCH_ID + "' and ADVICE_NO='" + record.ADVICE_NO + "' and  ADVICE_TYPE='" + record.ADVICE_TYPE + "' ";
			int maxSerialNo = Convert.ToInt32(DB.ExecuteQuery(strSql,command).Rows[0][0].ToString());
			
			
			strSql = "insert into GL_ADVICE_DETAIL_T (";
			strSql += "DETAIL_SR_NO"
				+ ",ORG_ID"
				+ ", BRANCH_ID"
				+ ", ADVICE_NO"
				+ ", ADVICE_TYPE"
				+ ", FISCAL_YEAR"
				+ ", DEBIT_BASE_CURR"
				+ ", CREDIT_BASE_CURR"
				+ ", CURRENCY_CODE"
				+ ", DEBIT_FOREIGN_CURR"
				+ ", CREDIT_FOREIGN_CURR"
				+ ", CREATED_BY"
				+ ", CREATION_DATE"
				+ ", BU"
				+ ", LOB"
				+ ", LOCATION"
				+ ", EMPLOYEE"
				+ ", COA_CODE"
				+ ", COST_CENTER_CODE"
				+ ", EXCHANGE_RATE"
				+ ", ROW_DESCRIPTION"
				+ ", OFFSET_COA_CODE"
				+ ", OFFSET_SL_CODE"
				+ ", OFFSET_SL_TYPE"
				+ ") values (";
			strSql = strSql + " '" + maxSerialNo.ToString() + "'";
			strSql = strSql + ", '" + record.ORG_ID + "'";
			strSql = strSql + ", '" + record.BRANCH_ID + "'";
			strSql = strSql + ", '" + record.ADVICE_NO + "'";
			strSql = strSql + ", '" + record.ADVICE_TYPE + "'";
			strSql = strSql + ", '" + record.FISCAL_YEAR + "'";
			strSql = strSql + ", '" + record.DEBIT_BASE_CURR .ToString()+ "'";
			strSql = strSql + ", '" + record.CREDIT_BASE_CURR.ToString() + "'";
			strSql = strSql + ", '" + record.CURRENCY_CODE  + "'";
			strSql = strSql + ", '" + record.DEBIT_FOREIGN_CURR.ToString() + "'";
			strSql = strSql + ", '" + record.CREDIT_FOREIGN_CURR.ToString() + "'";
			strSql = strSql + ", '" + UserGlobals.GetUserName() + "'";

			
			// The creation date is the database's current date expression, so it is not quoted.
			strSql = strSql + ", " + DateNow + " ";
			if (string.IsNullOrEmpty(record.BU) && record.BU=="null")
			{
				strSql +=" ,NULL ";
			}else
			{
				strSql = strSql + ", '" + record.BU + "'";
			}
			
			if (string.IsNullOrEmpty(record.LOB) && record.LOB=="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.LOB + "'";
			}
			
			if (string.IsNullOrEmpty(record.LOCATION) && record.LOCATION=="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.LOCATION + "'";
			}
			
			if (string.IsNullOrEmpty(record.EMPLOYEE) && record.EMPLOYEE=="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.EMPLOYEE + "'";
			}
			
			// Account, cost centre, exchange rate, description and the three offset fields pass
			// through SqlText.Literal before quoting.
			strSql = strSql + ", '" + SqlText.Literal(record.COA_CODE)  + "'";
			
			strSql = strSql + ", '" + SqlText.Literal(record.COST_CENTER_CODE) + "'";
			strSql = strSql + ", '" + SqlText.Literal(record.EXCHANGE_RATE)  + "'";
			//Setting value of ROW DESCRIPTION because on detail edit in verifiyed advice was giving error since
			//non nullable column update was being done in sp
			strSql = strSql + ", '" + SqlText.Literal(record.ROW_DESCRIPTION) + "'";
			
			strSql = strSql + ", '" + SqlText.Literal(record.OFFSET_COA_CODE) + "'";
			strSql = strSql + ", '" + SqlText.Literal(record.OFFSET_SL_CODE) + "'";
			strSql = strSql + ", '" + SqlText.Literal(record.OFFSET_SL_TYPE) + "'";
			strSql += ") ";
			
			DB.ExecuteDML(strSql, command);
			
			
			return maxSerialNo;
		}
		/// <summary>
		/// Inserts the mirror of the record as a detail line: debit and credit (base and foreign)
		/// are swapped, and the COA_CODE column receives OFFSET_COA_CODE. Example: a record with
		/// debit 500 and credit 0 is written as debit 0 and credit 500 on the offset account.
		/// Numbered like InsertInAdviceDetail.
		/// </summary>
		public static void InsertInOtherAdviceDetail(AdviceDetailModel record, OracleCommand command)
		{
			
			string DateNow = DBSyntax.GetSysdateSyntax();
			
			String strSql= "select "+DBSyntax.NVL+"(max(DETAIL_SR_NO),0)+1 from GL_ADVICE_DETAIL_T where ORG_ID='" + record.ORG_ID + "' and BRANCH_ID='" + record.BRANCH_ID + "' and ADVICE_NO='" + record.ADVICE_NO + "' and  ADVICE_TYPE='" + record.ADVICE_TYPE + "' ";
			int maxSerialNo = Convert.ToInt32(DB.ExecuteQuery(strSql,command).Rows[0][0].ToString());
			
			
			strSql = "insert into GL_ADVICE_DETAIL_T (";
			strSql += "DETAIL_SR_NO"
				+ ",ORG_ID"
				+ ", BRANCH_ID"
				+ ", ADVICE_NO"
				+ ", ADVICE_TYPE"
				+ ", FISCAL_YEAR"
				+ ", DEBIT_BASE_CURR"
				+ ", CREDIT_BASE_CURR"
				+ ", CURRENCY_CODE"
				+ ", DEBIT_FOREIGN_CURR"
				+ ", CREDIT_FOREIGN_CURR"
				+ ", CREATED_BY"
				+ ", CREATION_DATE"
				+ ", BU"
				+ ", LOB"
				+ ", LOCATION"
				+ ", EMPLOYEE"
				+ ", COST_CENTER_CODE"
				+ ", EXCHANGE_RATE"
				+ ", ROW_DESCRIPTION"
				+ ", COA_CODE"
				+ ") values (";
			strSql = strSql + " '" + maxSerialNo.ToString() + "'";
			strSql = strSql + ", '" + record.ORG_ID + "'";
			strSql = strSql + ", '" + record.BRANCH_ID + "'";
			strSql = strSql + ", '" + record.ADVICE_NO + "'";
			strSql = strSql + ", '" + record.ADVICE_TYPE + "'";
			strSql = strSql + ", '" + record.FISCAL_YEAR + "'";
			// Credit value goes into the DEBIT_BASE_CURR column and debit into CREDIT_BASE_CURR;
			// the foreign amounts below are swapped the same way.
			strSql = strSql + ", '" + record.CREDIT_BASE_CURR .ToString()+ "'";
			strSql = strSql + ", '" + record.DEBIT_BASE_CURR.ToString() + "'";
			strSql = strSql + ", '" + record.CURRENCY_CODE  + "'";
			strSql = strSql + ", '" + record.CREDIT_FOREIGN_CURR.ToString() + "'";
			strSql = strSql + ", '" + record.DEBIT_FOREIGN_CURR.ToString() + "'";
			strSql = strSql + ", '" + UserGlobals.GetUserName() + "'";
			
			strSql = strSql + ", " + DateNow + " ";
			if (string.IsNullOrEmpty(record.BU) && record.BU=="null")
			{
				strSql +=" ,NULL ";
			}else
			{
				strSql = strSql + ", '" + record.BU + "'";
			}
			
			if (string.IsNullOrEmpty(record.LOB) && record.LOB=="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.LOB + "'";
			}
			
			if (string.IsNullOrEmpty(record.LOCATION) && record.LOCATION=="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.LOCATION + "'";
			}
			
			if (string.IsNullOrEmpty(record.EMPLOYEE) && record.EMPLOYEE=="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.EMPLOYEE + "'";
			}
			strSql = strSql + ", '" + record.COST_CENTER_CODE + "'";
			strSql = strSql + ", '" + record.EXCHANGE_RATE  + "'";
			//Setting value of ROW DESCRIPTION because on detail edit in verifiyed advice was giving error since
			//non nullable column update was being done in sp
			strSql = strSql + ", '" + SqlText.Literal(record.ROW_DESCRIPTION) + "'";
			
			// Last column of the list is COA_CODE, so the offset account is stored as this line's
			// own account.
			strSql = strSql + ", '" + record.OFFSET_COA_CODE + "'";
			strSql += ") ";
			
			DB.ExecuteDML(strSql, command);
			
			
		}
		
		/// <summary>
		/// Inserts one sub-ledger line numbered one past the highest SL_SR_NO of the organisation,
		/// branch, advice number and type, and returns that number so an offset row can reference
		/// it. The row description is stored in SL_DESCRIPTION.
		/// </summary>
		public static int InsertInSubLedger(AdviceDetailModel record, OracleCommand command)
		{
			
			// NVL makes the first sub-ledger line of an advice number 1.
			string strSql=" select "+DBSyntax.NVL+"(max(SL_SR_NO),0)+1 from GL_ADVICE_SUB_LEDGER_T ";
			strSql = strSql + "where ORG_ID = '" + record.ORG_ID + "' and BRANCH_ID = '" + record.BRANCH_ID + "' and ADVICE_NO = '" + record.ADVICE_NO + "' and ADVICE_TYPE = '" + record.ADVICE_TYPE + "' ";
			int maxSerialNo = Convert.ToInt32(DB.ExecuteQuery(strSql,command).Rows[0][0].ToString());
			
			
			strSql = "insert into GL_ADVICE_SUB_LEDGER_T (";
			strSql += "ORG_ID"
				+ ",SL_SR_NO"
				+ ", BRANCH_ID"
				+ ", ADVICE_TYPE"
				+ ", FISCAL_YEAR"
				+ ", ADVICE_NO"
				+ ", COST_CENTER_CODE"
				+ ", COA_CODE"
				+ ", DEBIT_BASE_CURR"
				+ ", CREDIT_BASE_CURR"
				+ ", CURRENCY_CODE"
				+ ", EXCHANGE_RATE"
				+ ", DEBIT_FOREIGN_CURR"
				+ ", CREDIT_FOREIGN_CURR"
				+ ", SL_DESCRIPTION"
				+ ", BU"
				+ ", LOB"
				+ ", LOCATION"
				+ ", EMPLOYEE"
				+ ", SL_TYPE"
				+ ", SL_CODE"
				+ ", OFFSET_COA_CODE"
				+ ", OFFSET_SL_TYPE"
				+ ", OFFSET_SL_CODE"
				+ ") values (";
			strSql = strSql + " '" + record.ORG_ID  + "'";
			strSql = strSql + ", '" + maxSerialNo.ToString() + "'";
			strSql = strSql + ", '" + record.BRANCH_ID + "'";
			strSql = strSql + ", '" + record.ADVICE_TYPE + "'";
			strSql = strSql + ", '" + record.FISCAL_YEAR + "'";
			strSql = strSql + ", '" + record.ADVICE_NO + "'";
			strSql = strSql + ", '" + record.COST_CENTER_CODE + "'";
			strSql = strSql + ", '" + record.COA_CODE + "'";
			strSql = strSql + ", '" + record.DEBIT_BASE_CURR .ToString()+ "'";
			strSql = strSql + ", '" + record.CREDIT_BASE_CURR.ToString() + "'";
			strSql = strSql + ", '" + record.CURRENCY_CODE  + "'";
			strSql = strSql + ", '" + record.EXCHANGE_RATE + "'";
			strSql = strSql + ", '" + record.DEBIT_FOREIGN_CURR.ToString() + "'";
			strSql = strSql + ", '" + record.CREDIT_FOREIGN_CURR.ToString() + "'";
			strSql = strSql + ", '" + SqlText.Literal(record.ROW_DESCRIPTION) + "'";
			strSql = strSql + ", '" + record.BU   + "'";
			if (string.IsNullOrEmpty(record.LOB) && record.LOB!="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.LOB + "'";
			}
			
			if (string.IsNullOrEmpty(record.LOCATION) && record.LOCATION!="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.LOCATION + "'";
			}
			
			if (string.IsNullOrEmpty(record.EMPLOYEE) && record.EMPLOYEE!="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.EMPLOYEE + "'";
			}
			
			
			// An empty sub-ledger type, code or offset field is written as SQL NULL rather than as
			// an empty quoted value.
			if (string.IsNullOrEmpty(record.SL_TYPE))
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.SL_TYPE + "'";
			}
			
			if (string.IsNullOrEmpty(record.SL_CODE))
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.SL_CODE + "'";
			}
			
			if (string.IsNullOrEmpty(record.OFFSET_COA_CODE))
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.OFFSET_COA_CODE + "'";
			}
			
			if (string.IsNullOrEmpty(record.OFFSET_SL_TYPE))
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.OFFSET_SL_TYPE + "'";
			}
			
			if (string.IsNullOrEmpty(record.OFFSET_SL_CODE))
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.OFFSET_SL_CODE + "'";
			}
			
			strSql += ") ";
			
			DB.ExecuteDML(strSql, command);
			return maxSerialNo;
		}
		
		/// <summary>
		/// Inserts the offset row for a line as a sub-ledger entry: the account is OFFSET_COA_CODE,
		/// debit and credit are swapped, the sub-ledger type and code come from the offset fields,
		/// and REFRENCE_SR_NO stores RefSerialNo. That reference is what DeleteInAdviceDetail and
		/// DeleteInSubLedger use to remove the offset together with its line.
		/// </summary>
		public static void InsertInOtherSubLedger(AdviceDetailModel record, int RefSerialNo,OracleCommand command)
		{
			
			string strSql=" select "+DBSyntax.NVL+"(max(SL_SR_NO),0)+1 from GL_ADVICE_SUB_LEDGER_T ";
			strSql = strSql + "where ORG_ID = '" + record.ORG_ID + "' and BRANCH_ID = '" + record.BRANCH_ID + "' and ADVICE_NO = '" + record.ADVICE_NO + "' and ADVICE_TYPE = '" + record.ADVICE_TYPE + "' ";
			int maxSerialNo = Convert.ToInt32(DB.ExecuteQuery(strSql,command).Rows[0][0].ToString());
			
			
			strSql = "insert into GL_ADVICE_SUB_LEDGER_T (";
			strSql += "ORG_ID"
				+ ",SL_SR_NO"
				+ ", BRANCH_ID"
				+ ", ADVICE_TYPE"
				+ ", FISCAL_YEAR"
				+ ", ADVICE_NO"
				+ ", COST_CENTER_CODE"
				+ ", COA_CODE"
				+ ", DEBIT_BASE_CURR"
				+ ", CREDIT_BASE_CURR"
				+ ", CURRENCY_CODE"
				+ ", EXCHANGE_RATE"
				+ ", DEBIT_FOREIGN_CURR"
				+ ", CREDIT_FOREIGN_CURR"
				+ ", SL_DESCRIPTION"
				+ ", BU"
				+ ", LOB"
				+ ", LOCATION"
				+ ", EMPLOYEE"
				+ ", SL_TYPE"
				+ ", SL_CODE"
				+ ", REFRENCE_SR_NO"
				+ ") values (";
			strSql = strSql + " '" + record.ORG_ID  + "'";
			strSql = strSql + ", '" + maxSerialNo.ToString() + "'";
			strSql = strSql + ", '" + record.BRANCH_ID + "'";
			strSql = strSql + ", '" + record.ADVICE_TYPE + "'";
			strSql = strSql + ", '" + record.FISCAL_YEAR + "'";
			strSql = strSql + ", '" + record.ADVICE_NO + "'";
			strSql = strSql + ", '" + record.COST_CENTER_CODE + "'";
			strSql = strSql + ", '" + record.OFFSET_COA_CODE + "'";
			// Credit goes to the debit column and debit to the credit column, so the offset
			// exactly reverses the originating line.
			strSql = strSql + ", '" + record.CREDIT_BASE_CURR .ToString()+ "'";
			strSql = strSql + ", '" + record.DEBIT_BASE_CURR.ToString() + "'";
			strSql = strSql + ", '" + record.CURRENCY_CODE  + "'";
			strSql = strSql + ", '" + record.EXCHANGE_RATE + "'";
			strSql = strSql + ", '" + record.CREDIT_FOREIGN_CURR.ToString() + "'";
			strSql = strSql + ", '" + record.DEBIT_FOREIGN_CURR.ToString() + "'";
			strSql = strSql + ", '" + SqlText.Literal(record.ROW_DESCRIPTION) + "'";
			strSql = strSql + ", '" + record.BU   + "'";
			if (record.LOB=="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.LOB + "'";
			}
			
			if (string.IsNullOrEmpty(record.LOCATION) && record.LOCATION!="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.LOCATION + "'";
			}
			
			if (string.IsNullOrEmpty(record.EMPLOYEE) && record.EMPLOYEE!="null")
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.EMPLOYEE + "'";
			}
			
			
			// SL_TYPE and SL_CODE of the offset row are taken from the offset fields, written as
			// NULL when empty.
			if (string.IsNullOrEmpty(record.OFFSET_SL_TYPE))
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.OFFSET_SL_TYPE + "'";
			}
			
			if (string.IsNullOrEmpty(record.OFFSET_SL_CODE))
			{
				strSql +=" ,  NULL ";
			}else
			{
				strSql = strSql + ", '" + record.OFFSET_SL_CODE + "'";
			}
			
			
			
			// Links this row to the serial of the line it offsets, either a detail serial or a
			// sub-ledger serial depending on the caller.
			strSql = strSql + ", '" + RefSerialNo.ToString() + "'";
			strSql += ") ";
			
			DB.ExecuteDML(strSql, command);
		}
		
		/// <summary>
		/// Deletes one detail line by DETAIL_SR_NO and then every sub-ledger row whose
		/// REFRENCE_SR_NO equals that serial, removing the offset rows created with it. Example:
		/// deleting detail 3 also removes the offset row that references 3. DETAIL_SR_NO is
		/// appended unquoted and must be numeric text.
		/// </summary>
		public static void DeleteInAdviceDetail(AdviceDetailModel record,OracleCommand command)
		{
			
			StringBuilder strSql = new StringBuilder("DELETE FROM GL_ADVICE_DETAIL_T");
			strSql.Append(" WHERE ORG_ID = '").Append(record.ORG_ID).Append("' AND BRANCH_ID = '").Append(record.BRANCH_ID).Append("' AND  ADVICE_NO ='").Append(record.ADVICE_NO).Append("' AND FISCAL_YEAR ='").Append(record.FISCAL_YEAR).Append("' AND ADVICE_TYPE ='").Append(record.ADVICE_TYPE).Append("' AND DETAIL_SR_NO=").Append(record.DETAIL_SR_NO);
			DB.ExecuteDML(strSql.ToString(),command);
			
			
			strSql = new StringBuilder("DELETE FROM GL_ADVICE_SUB_LEDGER_T");
			strSql.Append(" WHERE ORG_ID = '").Append(record.ORG_ID).Append("' AND BRANCH_ID = '").Append(record.BRANCH_ID).Append("' AND  ADVICE_NO ='").Append(record.ADVICE_NO).Append("' AND FISCAL_YEAR ='").Append(record.FISCAL_YEAR).Append("' AND ADVICE_TYPE ='").Append(record.ADVICE_TYPE);
			strSql.Append("' AND REFRENCE_SR_NO=").Append(record.DETAIL_SR_NO);
			DB.ExecuteDML(strSql.ToString(),command);
			
			
			
		}
		/// <summary>
		/// Deletes one sub-ledger line by SL_SR_NO and then every sub-ledger row whose
		/// REFRENCE_SR_NO equals that number, so an offset created for the line goes with it.
		/// </summary>
		public static void DeleteInSubLedger(AdviceDetailModel record,OracleCommand command)
		{
			
			StringBuilder strSql = new StringBuilder("DELETE FROM GL_ADVICE_SUB_LEDGER_T");
			strSql.Append(" WHERE ORG_ID = '").Append(record.ORG_ID).Append("' AND BRANCH_ID = '").Append(record.BRANCH_ID).Append("' AND  ADVICE_NO ='").Append(record.ADVICE_NO).Append("' AND FISCAL_YEAR ='").Append(record.FISCAL_YEAR).Append("' AND ADVICE_TYPE ='").Append(record.ADVICE_TYPE);
			strSql.Append("' AND SL_SR_NO=").Append(record.SL_SR_NO);
			DB.ExecuteDML(strSql.ToString(),command);
			
			strSql = new StringBuilder("DELETE FROM GL_ADVICE_SUB_LEDGER_T");
			strSql.Append(" WHERE ORG_ID = '").Append(record.ORG_ID).Append("' AND BRANCH_ID = '").Append(record.BRANCH_ID).Append("' AND  ADVICE_NO ='").Append(record.ADVICE_NO).Append("' AND FISCAL_YEAR ='").Append(record.FISCAL_YEAR).Append("' AND ADVICE_TYPE ='").Append(record.ADVICE_TYPE);
			strSql.Append("' AND REFRENCE_SR_NO=").Append(record.SL_SR_NO);
			DB.ExecuteDML(strSql.ToString(),command);
			
			
			
		}
		
		
		
		/// <summary>
		/// Reads one advice header by its full key, with the advice date formatted by the
		/// DD_MM_YYYY constant; runs outside any transaction.
		/// </summary>
		public DataTable GetAdviceHeader(AdviceHeaderModel model)
		{
			StringBuilder strSql = new StringBuilder("select ORG_ID,BRANCH_ID,ADVICE_TYPE,FISCAL_YEAR,ADVICE_NO,to_char(ADVICE_DATE, '"+DateFormats.DD_MM_YYYY+"') ADVICE_DATE,ADVICE_AMOUNT,ADVICE_DESCRIPTION,ADVICE_STATUS ");
			strSql.Append(" from GL_ADVICE_HEADER_T");
			strSql.Append(" WHERE ORG_ID = '").Append(model.ORG_ID).Append("' AND BRANCH_ID = '")
				.Append(model.BRANCH_ID).Append("' AND ADVICE_NO ='").Append(model.ADVICE_NO)
				.Append("' AND ADVICE_TYPE = '").Append(model.ADVICE_TYPE).Append("' AND FISCAL_YEAR = '").Append(model.FISCAL_YEAR).Append("'");
			
			return DB.ExecuteQuery(strSql.ToString());
		}
		
		
		/// <summary>
		/// Reads the dimension columns of one sub-ledger line of the advice, matched by SL_SR_NO
		/// after the model's own WHERE clause.
		/// </summary>
		public DataTable GetSavedDimensions(AdviceHeaderModel model, int SLSerialNo)
		{
			string strSql="SELECT POLICY_YEAR,POLICY_NO,ENDORSEMENT_NO,CLAIM_NO,BU,LOB,LOCATION,EMPLOYEE,CHANNEL,AGENT FROM GL_ADVICE_SUB_LEDGER_T "+model.GetWhereCond;
			strSql+=" and SL_SR_NO='"+SLSerialNo+"'";
			return DB.ExecuteQuery(strSql.ToString());
		}
		/// <summary>
		/// Same dimension read for a detail line; the SLSerialNo argument is compared with
		/// DETAIL_SR_NO here.
		/// </summary>
		public DataTable GetSavedDimensionsFromDetail(AdviceHeaderModel model, int SLSerialNo)
		{
			string strSql="SELECT POLICY_YEAR,POLICY_NO,ENDORSEMENT_NO,CLAIM_NO,BU,LOB,LOCATION,EMPLOYEE,CHANNEL,AGENT FROM GL_ADVICE_DETAIL_T "+model.GetWhereCond;
			strSql+=" and DETAIL_SR_NO='"+SLSerialNo+"'";
			return DB.ExecuteQuery(strSql.ToString());
		}
		
		/// <summary>
		/// Returns all lines of one advice for the entry grid as a UNION ALL of detail and
		/// sub-ledger rows. Each row carries either DETAIL_SR_NO or SL_SR_NO, with the other NULL,
		/// plus REFRENCE_SR_NO for sub-ledger rows. Inner joins to cost centre, currency and
		/// account drop any line lacking them. Column names come from the first half, so the
		/// sub-ledger description aliased LEDGER_DESCRIPTION appears under ROW_DESCRIPTION.
		/// </summary>
		public DataTable GetAdviceDetail(AdviceHeaderModel model)
		{
			// ROWNUM on the outer query numbers the combined rows 1 to n in the order they are
			// fetched, exposed as SERIAL_NUMBER.
			StringBuilder strSql = new StringBuilder("SELECT ROWNUM AS SERIAL_NUMBER, t.* FROM ( ");
			strSql.Append(" SELECT WHT.POLICY_YEAR, WHT.POLICY_NO, WHT.ENDORSEMENT_NO, WHT.CLAIM_NO, SA.SL_DESC EMP_DESC, WHT.BU, WHT.LOB, BU.BU_NAME, LOB.LOB_NAME, WHT.LOCATION, WHT.EMPLOYEE, " );
			strSql.Append(" WHT.CHANNEL, WHT.AGENT, BS.SL_DESC BRANCH_DESC, DC.CHANNEL_NAME, A.AGENT_NAME, WHT.ORG_ID, WHT.BRANCH_ID, WHT.ADVICE_TYPE, WHT.FISCAL_YEAR, WHT.ADVICE_NO,");
			strSql.Append(" WHT.DETAIL_SR_NO, NULL AS SL_SR_NO, NULL AS REFRENCE_SR_NO,");
			strSql.Append(" wht.COA_CODE, coa.COA_DESC COA_CODE_DESC, nvl(WHT.SL_TYPE, '') SL_TYPE, nvl(WHT.SL_CODE, '') SL_CODE, SL.SL_DESC, WHT.OFFSET_COA_CODE, OFCOA.COA_DESC OFFSET_COA_CODE_DESC,");
			strSql.Append(" WHT.OFFSET_SL_TYPE, WHT.OFFSET_SL_CODE, OFSL.SL_DESC OFF_SL_DESC, WHT.ROW_DESCRIPTION, wht.COST_CENTER_CODE, STH.COST_CENTER_DESCRIPTION COST_CENTER_DESCRIPTION, wht.DEBIT_BASE_CURR, wht.CREDIT_BASE_CURR, wht.CURRENCY_CODE,");
			strSql.Append(" WHT.EXCHANGE_RATE, WHT.DEBIT_FOREIGN_CURR, WHT.CREDIT_FOREIGN_CURR, CURRENCY_NAME,  AHT.ADVICE_STATUS");
			strSql.Append(" from GL_ADVICE_DETAIL_T WHT");
			strSql.Append(" INNER JOIN GL_ADVICE_HEADER_T AHT ON AHT.ORG_ID =WHT .ORG_ID  AND AHT.BRANCH_ID =WHT.BRANCH_ID  AND AHT.ADVICE_TYPE =WHT.ADVICE_TYPE AND AHT.FISCAL_YEAR =WHT.FISCAL_YEAR AND AHT.ADVICE_NO =WHT.ADVICE_NO");
			strSql.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE");
			strSql.Append(" Inner join CURRENCY_SETUP_T CST on CST.CURRENCY_CODE = WHT.CURRENCY_CODE");
			strSql.Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on  coa.coa_code = wht.COa_COde AND coa.ORG_ID = wht.ORG_ID");
			strSql.Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU");
			strSql.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID = WHT.ORG_ID AND LOB.LOB_REF = WHT.LOB");
			strSql.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL");
			strSql.Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=WHT.ORG_ID AND BS.SL_CODE=WHT.LOCATION and BS.SL_TYPE='LOC'");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=WHT.ORG_ID AND SA.SL_CODE=WHT.EMPLOYEE and SA.SL_TYPE='EMP'");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SL ON WHT.ORG_ID = SL.ORG_ID AND WHT.SL_CODE = SL.SL_CODE AND WHT.SL_TYPE = SL.SL_TYPE");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS OFSL ON WHT.ORG_ID = OFSL.ORG_ID AND WHT.OFFSET_SL_CODE = OFSL.SL_CODE AND WHT.OFFSET_SL_TYPE = OFSL.SL_TYPE");
			strSql.Append(" LEFT JOIN CHART_OF_ACCOUNT_GL_T OFCOA ON WHT.ORG_ID = OFCOA.ORG_ID AND WHT.OFFSET_COA_CODE = OFCOA.COA_CODE");
			strSql.Append(" WHERE WHT.ORG_ID = '").Append(model.ORG_ID).Append("' AND WHT.BRANCH_ID = '").Append(model.BRANCH_ID).Append("' AND WHT.ADVICE_NO ='").Append(model.ADVICE_NO).Append("' AND WHT.ADVICE_TYPE = '").Append(model.ADVICE_TYPE).Append("' AND WHT.FISCAL_YEAR = '").Append(model.FISCAL_YEAR).Append("'");
			strSql.Append(" UNION ALL");
			// Sub-ledger half: same columns in the same positions as the detail half, with NULL
			// standing in for DETAIL_SR_NO.
			strSql.Append(" select ASLT.POLICY_YEAR, ASLT.POLICY_NO, ASLT.ENDORSEMENT_NO, ASLT.CLAIM_NO, SA.SL_DESC EMP_DESC, ASLT.BU, ASLT.LOB, BU.BU_NAME, LOB.LOB_NAME, ASLT.LOCATION, ASLT.EMPLOYEE, ASLT.CHANNEL, ASLT.AGENT, BS.SL_DESC BRANCH_DESC, DC.CHANNEL_NAME, A.AGENT_NAME, ASLT.ORG_ID, ASLT.BRANCH_ID, ASLT.ADVICE_TYPE, ASLT.FISCAL_YEAR, ASLT.ADVICE_NO, NULL AS DETAIL_SR_NO, ASLT.SL_SR_NO, ASLT.REFRENCE_SR_NO, nvl(ASLT.COA_CODE, '') COA_CODE, coa.COA_DESC COA_DESC, nvl(ASLT.SL_TYPE, '') SL_TYPE, nvl(ASLT.SL_CODE , '') SL_CODE, SL.SL_DESC, ASLT.OFFSET_COA_CODE, OFCOA.COA_DESC OFFSET_COA_CODE_DESC, ASLT.OFFSET_SL_TYPE, ASLT.OFFSET_SL_CODE, OFSL.SL_DESC OFF_SL_DESC, ASLT.SL_DESCRIPTION LEDGER_DESCRIPTION, ASLT.COST_CENTER_CODE, STH.COST_CENTER_DESCRIPTION COST_CENTER_DESCRIPTION, ASLT.DEBIT_BASE_CURR, ASLT.CREDIT_BASE_CURR, ASLT.CURRENCY_CODE, ASLT.EXCHANGE_RATE, ASLT.DEBIT_FOREIGN_CURR, ASLT.CREDIT_FOREIGN_CURR, CURRENCY_NAME, AHT.ADVICE_STATUS");
			strSql.Append(" from GL_ADVICE_SUB_LEDGER_T ASLT");
			strSql.Append(" INNER JOIN GL_ADVICE_HEADER_T AHT ON AHT.ORG_ID =ASLT.ORG_ID  AND AHT.BRANCH_ID =ASLT.BRANCH_ID  AND AHT.ADVICE_TYPE =ASLT.ADVICE_TYPE AND AHT.FISCAL_YEAR =ASLT.FISCAL_YEAR AND AHT.ADVICE_NO =ASLT.ADVICE_NO");
			strSql.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = ASLT.ORG_ID AND STH.COST_CENTER_CODE = ASLT.COST_CENTER_CODE");
			strSql.Append(" Inner join CURRENCY_SETUP_T CST on CST.CURRENCY_CODE = ASLT.CURRENCY_CODE");
			strSql.Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on  coa.coa_code = ASLT.COa_COde AND coa.ORG_ID = ASLT.ORG_ID");
			strSql.Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=ASLT.ORG_ID AND BU.BU_REF=ASLT.BU");
			strSql.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID = ASLT.ORG_ID AND LOB.LOB_REF = ASLT.LOB");
			strSql.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=ASLT.ORG_ID AND DC.CHANNEL_ID=ASLT.CHANNEL");
			strSql.Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=ASLT.ORG_ID AND A.AGENT_ID=ASLT.AGENT");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=ASLT.ORG_ID AND BS.SL_CODE=ASLT.LOCATION and BS.SL_TYPE='LOC'");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=ASLT.ORG_ID AND SA.SL_CODE=ASLT.EMPLOYEE and SA.SL_TYPE='EMP'");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SL ON ASLT.ORG_ID = SL.ORG_ID AND ASLT.SL_CODE = SL.SL_CODE AND ASLT.SL_TYPE = SL.SL_TYPE");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS OFSL ON ASLT.ORG_ID = OFSL.ORG_ID AND ASLT.OFFSET_SL_CODE = OFSL.SL_CODE AND ASLT.OFFSET_SL_TYPE = OFSL.SL_TYPE");
			strSql.Append(" LEFT JOIN CHART_OF_ACCOUNT_GL_T OFCOA ON ASLT.ORG_ID = OFCOA.ORG_ID AND ASLT.OFFSET_COA_CODE = OFCOA.COA_CODE");
			strSql.Append(" WHERE ASLT.ORG_ID = '").Append(model.ORG_ID).Append("' AND ASLT.BRANCH_ID = '").Append(model.BRANCH_ID).Append("' AND ASLT.ADVICE_NO ='").Append(model.ADVICE_NO).Append("' AND ASLT.ADVICE_TYPE = '").Append(model.ADVICE_TYPE).Append("' AND ASLT.FISCAL_YEAR = '").Append(model.FISCAL_YEAR).Append("'");
			strSql.Append(" ) T WHERE t.ORG_ID = '").Append(model.ORG_ID).Append("' AND t.BRANCH_ID = '").Append(model.BRANCH_ID).Append("' AND t.ADVICE_NO ='").Append(model.ADVICE_NO).Append("' AND t.ADVICE_TYPE = '").Append(model.ADVICE_TYPE).Append("' AND t.FISCAL_YEAR = '").Append(model.FISCAL_YEAR).Append("' ORDER BY ROWNUM");
			return DB.ExecuteQuery(strSql.ToString());
		}
		
		/// <summary>
		/// Lists the attachments of one advice with number, description and stored file path;
		/// ADVICE_TYPE is selected twice.
		/// </summary>
		public DataTable GetOtherAttachmentFiling(AdviceHeaderModel model)
		{
			StringBuilder strSql = new StringBuilder("SELECT a.ATTACHMENT_NO,a.DESCRIPTION,a.ATTACHMENT,a.ORG_ID,a.BRANCH_ID,a.ADVICE_TYPE,a.ADVICE_TYPE,FISCAL_YEAR, ADVICE_NO ");
			strSql.Append(" from GL_ADVICE_ATTACHMENT_T a");
			strSql.Append(" where a.ORG_ID= '").Append(model.ORG_ID).Append("' AND a.BRANCH_ID = '")
				.Append(model.BRANCH_ID).Append("' AND a.ADVICE_NO ='").Append(model.ADVICE_NO)
				.Append("' AND a.ADVICE_TYPE = '").Append(model.ADVICE_TYPE).Append("' AND a.FISCAL_YEAR = '")
				.Append(model.FISCAL_YEAR).Append("' ");
			
			return DB.ExecuteQuery(strSql.ToString());
		}
		
		/// <summary>
		/// Detail lines of an advice for display, filtered by the model's parameter list. The WHERE
		/// text and the bound values come from the same GetWhereParams array, so they must be
		/// passed together for the bind names to match. Ordered by DETAIL_SR_NO.
		/// </summary>
		public DataTable GetSavedDetails(AdviceHeaderModel model)
		{
			StringBuilder strSql= new StringBuilder("select WHT.POLICY_YEAR,WHT.POLICY_NO,WHT.ENDORSEMENT_NO,WHT.CLAIM_NO,SA.SL_DESC,WHT.BU,WHT.LOB,BU.BU_NAME,LOB.LOB_NAME,WHT.LOCATION,WHT.EMPLOYEE,WHT.CHANNEL,WHT.AGENT,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,A.AGENT_NAME, " +
			                     "WHT.ORG_ID, WHT.BRANCH_ID, WHT.ADVICE_TYPE, WHT.FISCAL_YEAR, WHT.ADVICE_NO,WHT.DETAIL_SR_NO, wht.COA_CODE, coa.COA_DESC COACODEDESC,  ");
			
			strSql.Append(" WHT.ROW_DESCRIPTION,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION, coa.COA_DESC,  wht.COST_CENTER_CODE,    wht.COA_CODE, wht.DEBIT_BASE_CURR, "
			              + "wht.CREDIT_BASE_CURR, wht.CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, CURRENCY_NAME  ");
			
			
			strSql.Append(" from GL_ADVICE_DETAIL_T  WHT ");
			
			strSql.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE");
			
			strSql.Append(" Inner join CURRENCY_SETUP_T CST on CST.CURRENCY_CODE = WHT.CURRENCY_CODE");
			
			        strSql.Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on  coa.coa_code = wht.COa_COde AND coa.ORG_ID = wht.ORG_ID ");
			strSql.Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU");
			strSql.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB");
			strSql.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL");
			strSql.Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=WHT.ORG_ID AND BS.SL_CODE=WHT.LOCATION and BS.SL_TYPE='LOC' ");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=WHT.ORG_ID AND SA.SL_CODE=WHT.EMPLOYEE and SA.SL_TYPE='EMP' ");
			
			strSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "WHT"));
			
			strSql.Append(" order by DETAIL_SR_NO ");
			
			
			return DB.ExecuteQuery(strSql.ToString(), model.GetWhereParams);
		}
		
		/// <summary>
		/// Lists manual advice headers (AUTO_TAG null or 'N') of the model's organisation and
		/// branch, newest created first, with status descriptions taken from the 'VOUCHER STATUS'
		/// setup for the model's application.
		/// </summary>
		public DataTable GetSavedHeader(BaseDTO model)
		{
			string strSql= "select  WHT.ORG_ID, WHT.BRANCH_ID,WHT.ADVICE_TYPE, WHT.FISCAL_YEAR, STH.ADVICE_DESCRIPTION AdviceType ,wht.ADVICE_STATUS, WHT.ADVICE_NO, WHT.ADVICE_AMOUNT, det1.Description ADVICE_STATUS_DESC,  to_char(WHT.ADVICE_DATE, '"+DateFormats.DD_MM_YYYY+"') ADVICE_DATE, to_char(WHT.ADVICE_DATE, 'yyyy/mm/dd') ADVICE_DATE_Display,  WHT.ADVICE_DESCRIPTION ADVICE_DESCRIPTION,  nvl(VOUCHER_REF_NO,'-') VOUCHER_REF_NO,NVL(STH.AUTO_TAG,'N') AUTO_TAG  ";
			strSql +=" from GL_ADVICE_HEADER_T WHT ";
			strSql +=" Inner join GL_ADVICE_TYPE_T STH on STH.ORG_ID = WHT.ORG_ID and  STH.ADVICE_TYPE = WHT.ADVICE_TYPE   ";
			strSql += " Inner join GEN_PARAM_SETUPHD_T STH1 on STH1.ORG_ID = WHT.ORG_ID and STH1.Application_id = "+model.AppId+ "and STH1.SETUP_NAME = 'VOUCHER STATUS'";
			strSql += " Inner join  GEN_PARAM_SETUP_DTL_T  det1 on DET1.ORG_ID = STH1.ORG_ID and det1.APPLICATION_ID = STH1.APPLICATION_ID  and det1.SETUP_ID = STH1.SETUP_ID and det1.ABBREVIATION = WHT.ADVICE_STATUS   ";
			strSql += " where NVL(STH.AUTO_TAG,'N')='N' AND WHT.ORG_ID = "+model.OrgId+ "AND  WHT.BRANCH_ID="+model.BranchId + " order by WHT.CREATION_DATE desc ";
			
			return DB.ExecuteQuery(strSql.ToString());
		}
		
		/// <summary>
		/// Sub-ledger lines of an advice with type description, cost centre and account
		/// description. The inner join to GL_SUBLEDGER_ACCOUNTS leaves out a line whose type and
		/// code have no account record; the account join is a left join.
		/// </summary>
		public DataTable GetSavedDetailsSubledger(Models.GLApp.AdviceHeaderModel model, int AppId)
		{
			StringBuilder strSql = new StringBuilder("select WHT.SL_DESCRIPTION LEDGER_DESCRIPTION,");
			
			strSql.Append("WHT.POLICY_YEAR,WHT.POLICY_NO,WHT.ENDORSEMENT_NO,WHT.CLAIM_NO,WHT.BU,WHT.LOB ,WHT.LOCATION,WHT.EMPLOYEE,WHT.CHANNEL,WHT.AGENT,"
			              + " WHT.ORG_ID, WHT.BRANCH_ID, WHT.ADVICE_TYPE, WHT.FISCAL_YEAR, WHT.ADVICE_NO,  WHT.SL_SR_NO, WHT.COST_CENTER_CODE, COA_DESC,  STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION,   "
			              + " WHT.COA_CODE, WHT.DEBIT_BASE_CURR,  det1.DESCRIPTION SUBLEDGER_DESC, WHT.SL_TYPE, wht.SL_CODE,WHT.SL_DESCRIPTION SL_DESCRIPTION ,  "
			              + " WHT.CREDIT_BASE_CURR, DEBIT_BASE_CURR, WHT.CURRENCY_CODE, WHT.EXCHANGE_RATE, WHT.DEBIT_FOREIGN_CURR, WHT.CREDIT_FOREIGN_CURR,SL_DESC");
			
			strSql.Append(" from GL_ADVICE_SUB_LEDGER_T   WHT ");
			
			strSql.Append(" Inner join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = "+AppId+" and STH.SETUP_NAME = 'SUBLEDGER TYPE' ");
			strSql.Append("  Inner join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.Application_id = sth.Application_id and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = WHT.SL_TYPE ");
			
			strSql.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE");
			
			strSql.Append(" Inner join  GL_SUBLEDGER_ACCOUNTS  det3 on  det3.ORG_ID = wht.ORG_ID and   det3.SL_TYPE = WHT.SL_TYPE and   det3.SL_CODE = WHT.SL_CODE");
			
			strSql.Append(" LEFT join CHART_OF_ACCOUNT_GL_T coa on coa.ORG_ID = WHT.ORG_ID and  coa.coa_code = wht.COa_COde ");
			
			strSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "WHT"));
			
			return DB.ExecuteQuery(strSql.ToString(), model.GetWhereParams);
		}
		
		/// <summary>
		/// Detail lines for inquiry screens: the same joins as GetSavedDetails with names only for
		/// the dimensions, ordered by DETAIL_SR_NO.
		/// </summary>
		public DataTable GetSavedDetailsInquiry(Models.GLApp.AdviceHeaderModel model)
		{
			StringBuilder strSql= new StringBuilder("select WHT.POLICY_YEAR,WHT.POLICY_NO,WHT.ENDORSEMENT_NO,WHT.CLAIM_NO,SA.SL_DESC,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,A.AGENT_NAME,WHT.ORG_ID,WHT.BRANCH_ID, WHT.ADVICE_TYPE, WHT.FISCAL_YEAR, WHT.ADVICE_NO,WHT.DETAIL_SR_NO, wht.COA_CODE, coa.COA_DESC COACODEDESC,  ");
			strSql.Append(" WHT.ROW_DESCRIPTION,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION, coa.COA_DESC,  wht.COST_CENTER_CODE,    wht.COA_CODE, wht.DEBIT_BASE_CURR, "
			              + "wht.CREDIT_BASE_CURR, wht.CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, CURRENCY_NAME  ");
			strSql.Append(" from GL_ADVICE_DETAIL_T  WHT ");
			strSql.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE");
			strSql.Append(" Inner join CURRENCY_SETUP_T CST on CST.CURRENCY_CODE = WHT.CURRENCY_CODE");
			strSql.Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on  coa.coa_code = wht.COa_COde AND coa.ORG_ID = wht.ORG_ID ");
			strSql.Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU");
			strSql.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB");
			strSql.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL");
			strSql.Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON  SA.ORG_ID=WHT.ORG_ID AND SA.SL_CODE=WHT.EMPLOYEE and SA.SL_TYPE='EMP' ");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=WHT.ORG_ID AND BS.SL_CODE=WHT.LOCATION and BS.SL_TYPE='LOC' ");
			strSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "WHT"));
			
			strSql.Append(" order by DETAIL_SR_NO ");
			
			
			return DB.ExecuteQuery(strSql.ToString(), model.GetWhereParams);
		}
		
		/// <summary>
		/// Sub-ledger lines for inquiry screens, ordered by SL_SR_NO. The sub-ledger type setup is
		/// read with a fixed application id, and the type and account joins are inner, so unmatched
		/// lines are left out.
		/// </summary>
		public DataTable GetSavedDetailsSubledgerInquiry(Models.GLApp.AdviceHeaderModel model)
		{
			StringBuilder strSql = new StringBuilder("select WHT.POLICY_YEAR,WHT.POLICY_NO,WHT.ENDORSEMENT_NO,WHT.CLAIM_NO,SA.SL_DESC,BU.BU_NAME,LOB.LOB_NAME,BS.SL_DESC BRANCH_DESC,DC.CHANNEL_NAME,A.AGENT_NAME,WHT.ORG_ID, WHT.BRANCH_ID, WHT.SL_SR_NO SL_SR_NO,"
			                               + " WHT.ADVICE_TYPE, WHT.FISCAL_YEAR, CST.CURRENCY_NAME, WHT.ADVICE_NO,  WHT.SL_SR_NO, WHT.COST_CENTER_CODE, STH.COST_CENTER_DESCRIPTION COST_CENTER, COA.COA_DESC,  ");
			strSql.Append(" det1.DESCRIPTION SL_TYPEDESC, det3.SL_DESC SLACCOUNT, WHT.COA_CODE, WHT.DEBIT_BASE_CURR,  det1.DESCRIPTION SUBLEDGER_DESC, "
			              + "WHT.SL_TYPE, WHT.SL_CODE,  det3.SL_DESC SL_DESCRIPTION , WHT.CREDIT_BASE_CURR, DEBIT_BASE_CURR, WHT.CURRENCY_CODE, WHT.EXCHANGE_RATE,"
			              + " WHT.DEBIT_FOREIGN_CURR, WHT.CREDIT_FOREIGN_CURR ");
			
			strSql.Append(" from GL_ADVICE_SUB_LEDGER_T  WHT ");
			
			strSql.Append(" Inner join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = 8 and STH.SETUP_NAME = 'SUBLEDGER TYPE' ");
			strSql.Append("  Inner join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.SETUP_ID = sth.SETUP_ID  and det1.ABBREVIATION = WHT.SL_TYPE ");
			strSql.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = WHT.COST_CENTER_CODE");
			strSql.Append(" Inner join CURRENCY_SETUP_T CST on CST.CURRENCY_CODE = WHT.CURRENCY_CODE");
			strSql.Append(" Inner join  GL_SUBLEDGER_ACCOUNTS  det3 on det3.org_id=wht.org_id and  det3.SL_CODE = wht.SL_CODE  and det3.SL_TYPE = wht.SL_TYPE");
			strSql.Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on  coa.coa_code = wht.COa_COde AND WHT.ORG_ID = coa.ORG_ID");
			strSql.Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU");
			strSql.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB");
			strSql.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL");
			strSql.Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=WHT.ORG_ID AND SA.SL_CODE=WHT.EMPLOYEE and SA.SL_TYPE='EMP' ");
			strSql.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=WHT.ORG_ID AND BS.SL_CODE=WHT.LOCATION and BS.SL_TYPE='LOC' ");
			
			strSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "WHT"));
			
			strSql.Append(" order by WHT.SL_SR_NO ");
			
			
			return DB.ExecuteQuery(strSql.ToString(), model.GetWhereParams);
		}
		
		/// <summary>
		/// Lists the distinct advice types of an organisation that are active and not automatic,
		/// with their payment type.
		/// </summary>
		public DataTable GetAdviceTypes(BaseDTO model)
		{
			StringBuilder strSql = new StringBuilder("SELECT distinct ADVICE_DESCRIPTION, ADVICE_TYPE,ADVICE_PAYMENT_TYPE ");
			strSql.Append(" from GL_ADVICE_TYPE_T ");
			strSql.Append(" where ORG_ID= '").Append(model.OrgId).Append("' and NVL(AUTO_TAG,'N')<>'Y' and NVL(ACTIVE,'N')='Y' ");
			
			return DB.ExecuteQuery(strSql.ToString());
		}
		
		
		/// <summary>
		/// Attachment list using the model's parameter list for both the WHERE text and the bound
		/// values.
		/// </summary>
		public DataTable NAIGetOtherAttachmentFiling(AdviceHeaderModel model)
		{
			StringBuilder strSql = new StringBuilder("SELECT a.ATTACHMENT_NO,a.DESCRIPTION,a.ATTACHMENT,a.ORG_ID,a.BRANCH_ID,a.ADVICE_TYPE,a.ADVICE_TYPE,FISCAL_YEAR, ADVICE_NO ");
			strSql.Append(" from GL_ADVICE_ATTACHMENT_T a");
			
			strSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams,"a"));
			
			return DB.ExecuteQuery(strSql.ToString(),model.GetWhereParams);
		}
		/// <summary>
		/// Debit and credit totals of an advice's detail lines; with no lines the single returned
		/// row holds nulls.
		/// </summary>
		public DataTable GetVoucherDetailSum(Models.GLApp.AdviceHeaderModel model)
		{
			StringBuilder strSql = new StringBuilder("select sum(nvl(debit_base_curr,0)) debit_sum , sum(nvl(credit_base_curr,0)) credit_sum from GL_ADVICE_DETAIL_T  ");
			strSql.Append(DB.GetWhereFromParam(model.GetWhereParams));
			
			return DB.ExecuteQuery(strSql.ToString(), model.GetWhereParams);
		}
		
		
		/// <summary>
		/// Debit and credit totals of an advice's sub-ledger lines. GROUP BY returns one row per
		/// advice number, so an advice without sub-ledger lines yields no row at all rather than a
		/// row of nulls.
		/// </summary>
		public System.Data.DataTable GetLedgerCheck(Models.GLApp.AdviceHeaderModel model)
		{
			StringBuilder strSql = new StringBuilder("select sum(nvl(vd.debit_base_curr,0)) sl_debit_sum , sum(nvl(vd.credit_base_curr,0)) sl_credit_sum from GL_ADVICE_SUB_LEDGER_T  vd  ");
			strSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams,"vd"));
			strSql.Append(" group by vd.Advice_no ");
			
			return DB.ExecuteQuery(strSql.ToString(), model.GetWhereParams);
		}
		
		/// <summary>
		/// Number of sub-ledger lines matching the model's parameters; always one row.
		/// </summary>
		public System.Data.DataTable GetVoucherRows(Models.GLApp.AdviceHeaderModel model)
		{
			StringBuilder strSql = new StringBuilder("select count(*) COUNTER from GL_ADVICE_SUB_LEDGER_T ");
			strSql.Append(DB.GetWhereFromParam(model.GetWhereParams));
			
			return DB.ExecuteQuery(strSql.ToString(), model.GetWhereParams);
		}
		
		/// <summary>
		/// Totals debit and credit per value of one dimension column across detail and sub-ledger
		/// lines, leaving out lines where it is null. The Dimension argument is inserted as a
		/// column name. Example: LOB 'A' with a detail debit of 100 and a sub-ledger credit of 100
		/// gives one row: 100, 100, 'A'.
		/// </summary>
		public System.Data.DataTable GetDimensionBasisSum(Models.GLApp.AdviceHeaderModel model, string Dimension)
		{
			StringBuilder strSql = new StringBuilder("select sum(nvl(debit_base_curr,0)) debit_sum , sum(nvl(credit_base_curr,0)) credit_sum ,DimensionValue ");
			strSql.Append(" from ( select "+Dimension+" as DimensionValue, debit_base_curr , credit_base_curr from GL_ADVICE_DETAIL_T ");
			strSql.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and "+Dimension+" is not Null");
			strSql.Append(" union all select "+Dimension+" as DimensionValue, debit_base_curr , credit_base_curr from GL_ADVICE_SUB_LEDGER_T ");
			strSql.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and "+Dimension+" is not Null");
			
			strSql.Append(" ) group by DimensionValue ");
			
			return DB.ExecuteQuery(strSql.ToString(), model.GetWhereParams);
		}
		/// <summary>
		/// Detail debit and credit totals for the model's parameters, without grouping, so one row
		/// is always returned.
		/// </summary>
		public System.Data.DataTable LoadVoucherDetailSum(Models.GLApp.AdviceHeaderModel model)
		{
			StringBuilder strSql = new StringBuilder("select sum(nvl(debit_base_curr,0)) debit_sum , sum(nvl(credit_base_curr,0)) credit_sum  ");
			strSql.Append(" from GL_ADVICE_DETAIL_T ");
			
			strSql.Append(DB.GetWhereFromParam(model.GetWhereParams));
			
			return DB.ExecuteQuery(strSql.ToString(), model.GetWhereParams);
		}
		
		/// <summary>
		/// Sub-ledger debit and credit totals without grouping, so one row is returned even when no
		/// lines exist.
		/// </summary>
		public System.Data.DataTable LoadLedgerCheck(Models.GLApp.AdviceHeaderModel model)
		{
			StringBuilder strSql = new StringBuilder("select sum(nvl(debit_base_curr,0)) sl_debit_sum , sum(nvl(credit_base_curr,0)) sl_credit_sum  ");
			strSql.Append(" from GL_ADVICE_SUB_LEDGER_T    ");
			strSql.Append(DB.GetWhereFromParam(model.GetWhereParams));
			
			return DB.ExecuteQuery(strSql.ToString(), model.GetWhereParams);
		}

		
		/// <summary>
		/// Detail totals of one advice from a search model, fully bound. AdviceNoFrom is the advice
		/// number, and trim on fiscal_year lets stored values with padding match the bound year.
		/// </summary>
		public System.Data.DataTable NAILoadVoucherDetailSum(CommonParamsDataModel model)
		{
			OracleParameter[] Param1 = new OracleParameter []{
				new OracleParameter("org_id",model.OrgId),
				new OracleParameter("branch_id",model.BranchId),
				new OracleParameter("advice_type",model.AdviceType),
				new OracleParameter("fiscal_year",model.FiscalYear),
				new OracleParameter("advice_no",model.AdviceNoFrom)
			};
			
			StringBuilder strSql = new StringBuilder("select sum(nvl(debit_base_curr, 0)) debit_sum, sum(nvl(credit_base_curr, 0)) credit_sum  ");
			strSql.Append(" from GL_ADVICE_DETAIL_T ");
			
			strSql.Append("where org_id =:org_id and branch_id =:branch_id and advice_type=:advice_type AND trim(fiscal_year)=:fiscal_year and advice_no=:advice_no ");
			
			return DB.ExecuteQuery(strSql.ToString(), Param1);
		}
		
		/// <summary>
		/// Bound sub-ledger totals for one advice; the GROUP BY means no row is returned when the
		/// advice has no sub-ledger lines.
		/// </summary>
		public System.Data.DataTable NAILoadLedgerCheck(CommonParamsDataModel model)
		{
			OracleParameter[] Param1 = new OracleParameter []{
				new OracleParameter("org_id",model.OrgId),
				new OracleParameter("branch_id",model.BranchId),
				new OracleParameter("advice_type",model.AdviceType),
				new OracleParameter("fiscal_year",model.FiscalYear),
				new OracleParameter("advice_no",model.AdviceNoFrom)
			};
			
			StringBuilder strSql = new StringBuilder(" Select sum(nvl(vd.debit_base_curr,0)) sl_debit_sum , sum(nvl(vd.credit_base_curr,0)) sl_credit_sum  ");
			strSql.Append(" from GL_ADVICE_SUB_LEDGER_T  vd  ");
			strSql.Append("where vd.org_id =:org_id and vd.branch_id =:branch_id and vd.advice_type=:advice_type AND trim(vd.fiscal_year)=:fiscal_year and vd.advice_no=:advice_no ");
			strSql.Append("  group by vd.Advice_no   ");
			
			return DB.ExecuteQuery(strSql.ToString(), Param1);
		}
		
		/// <summary>
		/// Bound count of sub-ledger lines for one advice; always one row.
		/// </summary>
		public System.Data.DataTable NAILoadVoucherRows(CommonParamsDataModel model)
		{
			OracleParameter[] Param1 = new OracleParameter []{
				new OracleParameter("org_id",model.OrgId),
				new OracleParameter("branch_id",model.BranchId),
				new OracleParameter("advice_type",model.AdviceType),
				new OracleParameter("fiscal_year",model.FiscalYear),
				new OracleParameter("advice_no",model.AdviceNoFrom)
			};
			
			StringBuilder strSql = new StringBuilder("select count(*) COUNTER ");
			strSql.Append(" From GL_ADVICE_SUB_LEDGER_T ");
			strSql.Append("where org_id =:org_id and branch_id =:branch_id and advice_type=:advice_type AND trim(fiscal_year)=:fiscal_year and advice_no=:advice_no ");
			
			return DB.ExecuteQuery(strSql.ToString(), Param1);
		}
		/// <summary>
		/// Approval history of an advice with each action's description from the 'ACTION TYPE'
		/// setup; the date is returned both formatted and raw, and no ordering is applied.
		/// </summary>
		public System.Data.DataTable GetVoucherHeaderHistory(Models.GLApp.AdviceHeaderModel model)
		{
			StringBuilder strSql = new StringBuilder(" select Hist.S_NO, ACTION_TYPE, ACTION_BY, to_char(ACTION_DATE, 'DD-Mon-YY HH24:MI:SS') ACTION_DATE, Action_Date, ACTION_COMMENTS, det1.Description VOUCHERSTATUS ");
			strSql.Append(" from GL_ADVICE_APPROVAL_HISTORY_T Hist");
			strSql.Append(" Inner join  GEN_PARAM_SETUPHD_T  STH on STH.ORG_ID = Hist.ORG_ID and STH.Setup_Name='ACTION TYPE'");
			strSql.Append(" Inner join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det1.APPLICATION_ID = STH.APPLICATION_ID And det1.Setup_Id = STH.Setup_ID and det1.ABBREVIATION = Hist.ACTION ");
			
			strSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "Hist"));
			
			return DB.ExecuteQuery(strSql.ToString(), model.GetWhereParams);
		}
		
		/// <summary>
		/// Dispatches on SetupName: only "GetAdviceTypes" is recognised, and any other name throws
		/// a CustomException naming it.
		/// </summary>
		public DataTable GetOrgParameterNew(BaseDTO model)
		{
			
			switch (model.SetupName)
			{
				case "GetAdviceTypes":
					return GetAdviceTypes(model);
					
				default:
					throw new CustomException("Not a valid Parameter Type: " + model.SetupName);
			}
			
		}
		
		/// <summary>
		/// Returns the payment type of an advice type, with a null stored value read as 'N', or an
		/// empty string when no type is given. The lookup matches ADVICE_TYPE alone, so with
		/// several matching rows the first returned is used, and Rows[0] throws when the type does
		/// not exist.
		/// </summary>
		public string GetAdvicePaymentType(string AdviceType, OracleCommand command)
		{
			
			string AdvicePaymentType = string.Empty;
			
			if(!string.IsNullOrEmpty(AdviceType))
			{
				
				StringBuilder strSql = new StringBuilder("SELECT NVL(ADVICE_PAYMENT_TYPE,'N') AS ADVICE_PAYMENT_TYPE FROM GL_ADVICE_TYPE_T WHERE ADVICE_TYPE='");
				strSql.Append(AdviceType).Append("'");
				
				AdvicePaymentType = DB.ExecuteQuery(strSql.ToString(), command).Rows[0][0].ToString();
				
			}
			
			return AdvicePaymentType;
		}
	}
}
