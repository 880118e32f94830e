/*
 * Builds a small workbook in memory with EPPlus, posts it as a multipart file to the bulk
 * accumulated-leave endpoint for organisation 1, then reads the stored leave rows back and
 * compares them, joined as text, with what each sheet row should become. A random tag starts every
 * employee id, so the query sees only this run's rows and the finally block can delete them
 * whatever the upload did.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using OfficeOpenXml;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// An uploaded workbook read as the OLE DB Excel provider read it (ExcelSheetReader), through the host that
    /// start.sh runs: the bulk accumulated-leave upload stores one leave record per row of Sheet1.
    /// </summary>
    public class ExcelUploadTests
    {
        [Fact]
        public void BulkAccumulatedLeaveUploadStoresTheSheetRows()
        {
            var http = Host.BearerClient();

            // The sheet the leave screen's template has: "Employee Id" and "Accumulated Leave"; a row with no
            // leave is skipped.
            string tag = "xlstest-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "-";
            byte[] workbook;
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("Sheet1");
                sheet.Cells[1, 1].Value = "Employee Id";
                sheet.Cells[1, 2].Value = "Accumulated Leave";
                // Sheet row 2 takes a whole number and row 3 a fraction, so the stored amount is
                // checked in both forms; row 4 has an id but no leave cell.
                sheet.Cells[2, 1].Value = tag + "1"; sheet.Cells[2, 2].Value = 12;
                sheet.Cells[3, 1].Value = tag + "2"; sheet.Cells[3, 2].Value = 7.5;
                sheet.Cells[4, 1].Value = tag + "3";
                workbook = package.GetAsByteArray();
            }

            try
            {
                var form = new MultipartFormDataContent();
                var file = new ByteArrayContent(workbook);
                file.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                form.Add(file, "file", tag + "leaves.xlsx");
                var r = http.PostAsync("api/UploadBulkAL/UploadExcel?OrgId=1", form).Result;
                Assert.True(r.StatusCode == HttpStatusCode.OK, r.StatusCode + ": " + r.Content.ReadAsStringAsync().Result);

                // The LIKE on the tag keeps other data out, and ordering by employee id puts the
                // tag+1 row before tag+2, the order the list comparison below needs.
                var rows = Db.Query("select EMPLOYEE_ID, ACCUMULATED_LEAVE, ABS_TYPE, APROVAL_STATUS, CREATED_BY from LEAVE_REQUEST_T " +
                    "where ORG_ID = 1 and EMPLOYEE_ID like :TAG order by EMPLOYEE_ID", new OracleParameter("TAG", tag + "%")).Rows.Cast<System.Data.DataRow>()
                    .Select(x => string.Join("|", x.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))).ToList();
                // Values are joined by | under the invariant culture, so 7.5 reads 7.5 whatever
                // the machine's culture; the absence of a tag+3 entry is what shows the empty row
                // was skipped.
                Assert.Equal(new[] { tag + "1|12|1|APRV|admin", tag + "2|7.5|1|APRV|admin" }, rows);
            }
            finally
            {
                // All three ids are deleted, the skipped one too, so nothing is left behind even
                // if the upload stored that row.
                foreach (string row in new[] { "1", "2", "3" })
                    Db.Execute("delete from LEAVE_REQUEST_T where ORG_ID = 1 and EMPLOYEE_ID = :ID", new OracleParameter("ID", tag + row));
            }
        }
    }
}
