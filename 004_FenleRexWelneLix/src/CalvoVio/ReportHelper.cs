/*
 * Feeds RDLC reports to a Web Forms ReportViewer. The GetDataSet overloads wrap tables as named
 * report data sources. ExecuteReport builds a report model from form fields through a class named
 * by the reports service. PrepareReport either binds that model to the viewer for on-page display
 * or renders it to PDF bytes returned as JSON. The error output and the PDF output both write JSON
 * and then end the request early, so no page markup follows it.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Hosting;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;

namespace FenleRex.WelneLix.CalvoVio
{
    public class ReportHelper
    {
        /// <summary>
        /// Gives the table and the data source the same name, which must match the dataset name in
        /// the RDLC file. The caller's table is renamed and its pending changes are accepted.
        /// </summary>
        public static ReportDataSource GetDataSet(DataTable dt, String TableName)
        {
            dt.TableName = TableName;
            dt.AcceptChanges();
            var ds = new ReportDataSource();
            ds.Name = TableName;
            ds.Value = dt;

            return ds;
        }

        /// <summary>
        /// Runs the Oracle query through DB.ExecuteQuery. Unlike the first overload, the report
        /// dataset name and the table name can differ.
        /// </summary>
        public static ReportDataSource GetDataSet(string query, OracleParameter[] params_arr, String DataSetName, String DataTableName)
        {
            DataTable dt = DB.ExecuteQuery(query, params_arr);
            dt.TableName = DataTableName;
            dt.AcceptChanges();
            var ds = new ReportDataSource();
            ds.Name = DataSetName;
            ds.Value = dt;
            return ds;
        }
        /// <summary>
        /// Writes a JSON error and ends the request. Only the text of a CustomException reaches
        /// the client; other errors get a generic message.
        /// </summary>
        public static void WriteError(HttpResponse Response, Exception ex)
        {


            ZealRestApiResponseDataModel msg = new ZealRestApiResponseDataModel();
            LogHelper.WriteError(ex);
            msg.status = "error";
            if (ex is CustomException)
                msg.message = ex.Message;
            else
                msg.message = "Unable to Open Report, Please Refer logs";


            var result = JsonConvert.SerializeObject(msg);
            Response.ContentType = "application/json";
            Response.Write(result);
            // Flush, SuppressContent and CompleteRequest together send the JSON, drop any later
            // page output and skip to the end of the request without aborting the thread.
            HttpContext.Current.Response.Flush();
            HttpContext.Current.Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }
        public static ReportPDFFile GetPDFOnly(RdlcReportModel model, ReportViewer ReportViewer1)
        {
            ReportPDFFile pdfFile = new ReportPDFFile();
            pdfFile.FileByte = PrepareReportPdfByte(model, ReportViewer1);
            // Keeps the file name up to its first dot, so a report path ending in
            // Sales.Summary.rdlc yields Sales.
            pdfFile.FileName = Path.GetFileName(model.ReportPath).Split(new char[] { '.' })[0];
            pdfFile.FileExtension = ".pdf";



            model.ReportPdfByte = pdfFile.FileByte;

            return pdfFile;
        }
        public static void ExecuteReport(String ReportPath, NameValueCollection Form, ReportViewer ReportViewer1, HttpResponse Response)
        {
            try
            {
                // GetRDLCPath maps the OrgId form value and the report path to a JSON file path
                // and a type name. The type is created by reflection, so it needs a parameterless
                // constructor and must derive from ReportDataModelForWebForm, or the cast fails.
                var rptProp = ReportsService.GetRDLCPath(Form["OrgId"].ToString().ToInt32(), ReportPath);
                string jsonFilepath = rptProp.Item1;
                String classType = rptProp.Item2;
                ReportDataModelForWebForm report = (ReportDataModelForWebForm)Activator.CreateInstance(Type.GetType(classType));
                report.PrepareModel(Form, HostingEnvironment.MapPath(jsonFilepath));
                PrepareReport(report.ReportModel, ReportViewer1, Response);
            }
            catch(Exception ex)
            {
                LogHelper.WriteError(ex);
                WriteError(Response, ex);
            }
        }


        public static void PrepareReport(RdlcReportModel model, ReportViewer ReportViewer1, HttpResponse Response = null)
        {
            // The PDF branch writes to Response, so callers that set RenderPDFOnly must pass a
            // Response even though the parameter defaults to null.
            if (model.RenderPDFOnly)
            {
                ReportPDFFile pdfFile = GetPDFOnly(model, ReportViewer1);
                Response.ContentType = "application/json";
                Response.Write(JsonConvert.SerializeObject(pdfFile));
                HttpContext.Current.Response.Flush();
                HttpContext.Current.Response.SuppressContent = true;
                HttpContext.Current.ApplicationInstance.CompleteRequest();

            }
            else
            {
                // Renders synchronously without session keep-alive. Data sources are replaced only
                // when the model supplies some; otherwise those already on the viewer stay.
                ReportViewer1.KeepSessionAlive = false;
                ReportViewer1.AsyncRendering = false;

                if (!string.IsNullOrEmpty(model.ReportPath))
                    ReportViewer1.LocalReport.ReportPath = model.ReportPath;

                if (model.DataSources.Count > 0)
                {
                    ReportViewer1.LocalReport.DataSources.Clear();
                    foreach (var item in model.DataSources)
                    {
                        ReportViewer1.LocalReport.DataSources.Add(item);
                    }
                }

                if (model.ReportParameters != null)
                    ReportViewer1.LocalReport.SetParameters(model.ReportParameters);

                ReportViewer1.Visible = true;
            }
        }

        public static byte[] PrepareReportPdfByte(RdlcReportModel _RdlcModel, ReportViewer _ReportViewer)
        {
            try
            {
                // Repeats the viewer setup from PrepareReport, so a change to how paths, data
                // sources or parameters are applied belongs in both places.
                if (!string.IsNullOrEmpty(_RdlcModel.ReportPath))
                    _ReportViewer.LocalReport.ReportPath = _RdlcModel.ReportPath;

                if (_RdlcModel.DataSources.Count > 0)
                {
                    _ReportViewer.LocalReport.DataSources.Clear();
                    foreach (var item in _RdlcModel.DataSources)
                    {
                        _ReportViewer.LocalReport.DataSources.Add(item);
                    }
                }

                if (_RdlcModel.ReportParameters != null)
                    _ReportViewer.LocalReport.SetParameters(_RdlcModel.ReportParameters);

                var pdfBtyeArray = _ReportViewer.LocalReport.Render("PDF", "");
                return pdfBtyeArray;
            }
            catch (Exception e)
            {
                // Only the message is logged; throw rethrows the original exception with its stack
                // trace for the caller.
                LogHelper.WriteError(e.Message);
                throw;
            }

        }
    }
}
