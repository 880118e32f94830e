/*
 * Runs a caller-supplied delegate against an OracleCommand on a new connection and transaction.
 * Depending on the outcome and on testing mode, it then commits, rolls back or rethrows. Callers
 * build a TransactionBody that issues its statements through the given command and pass it to
 * ExecuteTransaction. ExecuteTransactionWithRollBack runs the same kind of body but never keeps
 * its changes.
 */
using System;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.DordaTia.Utils
{
    public class TransactionHandler {

        /// <summary>
        /// Overwritten on every Execute call, so concurrent calls on one instance share this field.
        /// </summary>
        OracleCommand command;

        /// <summary>
        /// When true, testing mode still commits instead of rolling back.
        /// </summary>
        public bool CommitInTestingMode = false;
        /// <summary>
        /// Set once when the handler is created; error logging is on only when PelnoLor.GetFromWeb
        /// returns false.
        /// </summary>
        public bool PrintTransactionErrorLog = !PelnoLor.GetFromWeb();

        public void ExecuteTransaction(TransactionBody _TransactionBody)
        {
            string ConnectionString = PelnoLor.GetConnectionString();

            using (OracleConnection connection = new OracleConnection(ConnectionString ))
            {
                connection.Open();

                command = connection.CreateCommand();

                var Transaction = connection.BeginTransaction();
                try
                {
                    _TransactionBody(command);
                    // In testing mode the body's work is rolled back unless CommitInTestingMode is
                    // set, so callers see success while nothing persists.
                    if (PelnoLor.GetTestingMode() && !CommitInTestingMode)
                    {
                        LogHelper.WriteToLog("Testing Mode is on, so Transaction is Rollback" ,false);
                        Transaction.Rollback();
                    }
                    else
                        Transaction.Commit();

                }
                catch (CustomExceptionYesNo ex1)
                {
                    try { Transaction.Rollback(); }
                    catch (Exception ex2) { }

                    if (PrintTransactionErrorLog)
                        LogHelper.WriteError(ex1);
                    // The first three handlers make a best-effort rollback, optionally log, and
                    // then rethrow the original exception with its type and stack.
                    throw;
                }
                catch (CustomException ex1)
                {
                    try { Transaction.Rollback(); }
                    catch (Exception ex2) { }

                    if (PrintTransactionErrorLog)
                        LogHelper.WriteError(ex1);
                    throw;
                }
                catch (OracleException oex)
                {
                    try { Transaction.Rollback(); }
                    catch (Exception ex2) { }

                    if (PrintTransactionErrorLog)
                        LogHelper.WriteError(oex);

                    throw;
                }
                catch (Exception ex)
                {
                    try { Transaction.Rollback(); }
                    catch (Exception ex2) { }

                    if (PrintTransactionErrorLog)
                        LogHelper.WriteError(ex);

                    // Any other exception is replaced by a plain Exception carrying the text from
                    // PelnoLor.GetGeneralErrorMessage, so callers no longer see its original type.
                    throw new Exception(  PelnoLor.GetGeneralErrorMessage(ex));
                }
                finally
                {
                    
                    // Runs after every path. The rollback attempt is wrapped, so a transaction
                    // that has already been committed or rolled back raises nothing further here.
                    try
                    {
                        Transaction.Rollback();
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }



        /// <summary>
        /// Runs the body and always rolls back, even on success, so statements can run and be
        /// checked without persisting. Failures are handled as in ExecuteTransaction, except that
        /// there is no separate OracleException branch.
        /// </summary>
        public void ExecuteTransactionWithRollBack(TransactionBody _TransactionBody)
        {
            string ConnectionString = PelnoLor.GetConnectionString();

            using (OracleConnection connection = new OracleConnection(ConnectionString))
            {
                connection.Open();

                command = connection.CreateCommand();

                var Transaction = connection.BeginTransaction();
                try
                {
                    _TransactionBody(command);
                    Transaction.Rollback();
                    
                }
                catch (CustomException ex1)
                {
                    try { Transaction.Rollback(); }
                    catch (Exception ex2) { }

                    if (PrintTransactionErrorLog)
                        LogHelper.WriteError(ex1);
                    throw;
                }
                catch (Exception ex)
                {
                    try { Transaction.Rollback(); }
                    catch (Exception ex2) { }

                    if (PrintTransactionErrorLog)
                        LogHelper.WriteError(ex);

                    throw new Exception(PelnoLor.GetGeneralErrorMessage(ex));
                }
                finally
                {

                    try
                    {
                        Transaction.Rollback();
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The body receives the command that was created on the handler's open connection.
        /// </summary>
        public delegate void TransactionBody(OracleCommand command); 
        
    }
}
