/*
 * Helpers for POS documents. CheckForMandatoryValues rejects an incomplete document header by
 * throwing on the first missing field. SendToQuotation flags a posting record for quotation and
 * passes it to DocHeaderUtility.CreateDocument. GetLoginUser returns the current web user's name.
 */
using System;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class POSService
    {
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so the exception names only
        /// the first missing field. The model itself must not be null.
        /// </summary>
        public void CheckForMandatoryValues(DocumentHeaderModel model)
        {
            if (String.IsNullOrEmpty(model.Org)) { throw new Exception("Org not found"); }
            if (String.IsNullOrEmpty(model.Loc)) { throw new Exception("Loc not found"); }
            if (String.IsNullOrEmpty(model.Dept)) { throw new Exception("Dept not found"); }
            if (String.IsNullOrEmpty(model.BClass)) { throw new Exception("BClass not found"); }
            if (String.IsNullOrEmpty(model.InsuType)) { throw new Exception("InsuType not found"); }
            if (String.IsNullOrEmpty(model.DocType)) { throw new Exception("DocType not found"); }
            if (String.IsNullOrEmpty(model.RecordType)) { throw new Exception("RecordType not found"); }
            if (String.IsNullOrEmpty(model.Year)) { throw new Exception("Year not found"); }
            if (String.IsNullOrEmpty(model.PartyCode)) { throw new Exception("PartyCode not found"); }
            if (String.IsNullOrEmpty(model.IssueDate)) { throw new Exception("IssueDate not found"); }
            if (String.IsNullOrEmpty(model.CommDate)) { throw new Exception("CommDate not found"); }
            if (String.IsNullOrEmpty(model.ExpiryDate)) { throw new Exception("ExpiryDate not found"); }
            // An amount counts as missing only when it is exactly zero, so negative values pass.
            if (model.SumInsured == 0) { throw new Exception("SumInsured not found"); }
            if (model.GrossPremium == 0) { throw new Exception("GrossPremium not found"); }
            if (model.NetPremium == 0) { throw new Exception("NetPremium not found"); }
            if (model.Items == null || model.Items.Length == 0) { throw new Exception("Items not found"); }
            if (model.Product == null || string.IsNullOrEmpty(model.Product.ProductCode)) { throw new Exception("Product not found"); }
            // This line can safely touch Product.ProductDetails because the previous check already
            // threw if model.Product was null.
            if (model.Product.ProductDetails == null || model.Product.ProductDetails.Length == 0) { throw new Exception("Product Details not found"); }
            if (model.PerilsAndOtherItems == null || model.PerilsAndOtherItems.Length == 0) { throw new Exception("PerilaAndOtherItems not found"); }
        }

        /// <summary>
        /// Changes the caller's record, so ConvertToQuotation = true and NEW_DOC_TYPE = "Q" remain
        /// set after the call returns.
        /// </summary>
        public void SendToQuotation(PostingDataModel record)
        {
            record.ConvertToQuotation = true;
            record.NEW_DOC_TYPE = "Q";
            DocHeaderUtility.CreateDocument(record);
        }

        public String GetLoginUser()
        {
            // Relies on HttpContext.Current, which is null outside a web request, so this must be
            // called while a request is being handled.
            return System.Web.HttpContext.Current.User.Identity.Name;
        }
    }
}
