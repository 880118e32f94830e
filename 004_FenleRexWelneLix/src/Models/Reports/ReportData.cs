/*
 * A hand-written typed DataSet that the reports receive alongside their query data. Its single
 * QRCode table has one byte[] Image column and returns strongly typed QRCodeRow objects.
 */
using System;
using System.Data;

namespace FenleRex.WelneLix.Models.Reports
{
    /// <summary>
    /// Dataset handed to the policy schedule reports beside their query results; its QRCode table
    /// carries the rendered QR image of the report link.
    /// </summary>
    public class ReportData : DataSet
    {
        public ReportData()
        {
            DataSetName = "ReportData";
            QRCode = new QRCodeDataTable();
            Tables.Add(QRCode);
        }

        /// <summary>
        /// Created and added to Tables in the constructor, so it is never null.
        /// </summary>
        public QRCodeDataTable QRCode { get; private set; }

        public class QRCodeDataTable : DataTable
        {
            public QRCodeDataTable() : base("QRCode")
            {
                Columns.Add("Image", typeof(byte[]));
            }

            /// <summary>
            /// The cast holds because GetRowType and NewRowFromBuilder make NewRow build QRCodeRow
            /// instances.
            /// </summary>
            public QRCodeRow NewQRCodeRow()
            {
                return (QRCodeRow)NewRow();
            }

            public void AddQRCodeRow(QRCodeRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(QRCodeRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new QRCodeRow(builder);
            }
        }

        public class QRCodeRow : DataRow
        {
            internal QRCodeRow(DataRowBuilder builder) : base(builder)
            {
            }

            public byte[] Image
            {
                get { return this["Image"] == DBNull.Value ? null : (byte[])this["Image"]; }
                // Null is stored as DBNull.Value and read back as null, so callers never see
                // DBNull.
                set { this["Image"] = (object)value ?? DBNull.Value; }
            }
        }
    }
}
