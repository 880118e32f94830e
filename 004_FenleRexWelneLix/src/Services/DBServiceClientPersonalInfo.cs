/*
 * Hooks for client personal info records. After any save or update, a change made under an
 * endorsement is logged as a non-financial change for gender or age. After an update, the related
 * document is also refreshed when it is a non-financial alteration with no financial activity.
 */
using System;
using System.Collections.Generic;
using FenleRex.DordaTia.Models;

using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Enums;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceClientPersonalInfo : FenleRex.DordaTia.Services.DBService
    {
        /// <summary>
        /// Rebuilds the document header from the record, then reloads it by reference key, record
        /// type and doc type. Personal info is pushed into the document only for a non-financial
        /// alteration that has no financial activity.
        /// </summary>
        public void UpdateIllustration(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModelILAS documentHeader = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            // The object built from the record supplies only the lookup keys; the reloaded header
            // carries the alteration flags tested next.
            documentHeader = DocHeaderUtilityILAS.GetDocObj(documentHeader.ReferenceKey, documentHeader.RecordType, documentHeader.DocType, command);
            if (documentHeader.IsAlteration && documentHeader.IsAlterationTypeNonFinancialChange && !DocHeaderUtilityILAS.IsFinancialActivity(documentHeader, command))
            {
                DocHeaderUtilityILAS.UpdatePersonalInfoInDoc(documentHeader, command, false);
            }
        }
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            LogNonFinancialChange(record, command);
        }
        /// <summary>
        /// The document is refreshed before the change is logged, so both steps see the same
        /// updated record.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            UpdateIllustration(record, command);
            LogNonFinancialChange(record, command);
        }
        public void LogNonFinancialChange(SaveDataModel record, OracleCommand command)
        {
            string endorsementNo = GetColumnValue(record, "ENDORSEMENT_NO");
            // Logging happens only for a positive endorsement number; Convert.ToInt32 treats null
            // as 0 and throws on non-numeric text.
            if (Convert.ToInt32(endorsementNo) > 0)
            {
                ILNonFinancialLoggerService oILNonFinancialLogger = new ILNonFinancialLoggerService();
                string nonFinancialSubActivty = GetColumnValue(record, "NON_FINANCIAL_SUB_ACTIVITY");
                Dictionary<string, string> dcPkFields = new Dictionary<string, string>();
                dcPkFields.Add("PkField", "INFO_ID");
                dcPkFields.Add("PkValue", GetColumnValue(record, "INFO_ID"));
                string nonFinancialActivity = NonFinancialEnum.NonFinancialSubActivitTableNameEnum.IlPersonalInfoTable.GetEnumDescription();
                // Sub-activity "11" logs against the Age column; "10" and any other code fall back
                // to Gender.
                string nonFincialColumn = NonFinancialEnum.NonFinancialSubActivityEnum.Gender.GetEnumDescription(); ;
                if (nonFinancialSubActivty == "10")
                {
                    nonFincialColumn = NonFinancialEnum.NonFinancialSubActivityEnum.Gender.GetEnumDescription();
                }
                else if (nonFinancialSubActivty == "11")
                {
                    nonFincialColumn = NonFinancialEnum.NonFinancialSubActivityEnum.Age.GetEnumDescription();
                }
                oILNonFinancialLogger.CompareDocumentsAndLogNonFinancialChangeIntoDb(nonFinancialActivity, nonFincialColumn, dcPkFields, record, command);
            }


        }
    }


}
