/*
 * Describes a save or query request against one table: the table name, the column and value
 * arrays, optional paging and many option strings. Five string properties pass through
 * Sanitizer.SanitizeFieldName each time they are read, so a reader gets the cleaned form while the
 * raw text stays in a private field. All the other properties are stored and returned exactly as
 * set.
 */
using FenleRex.DordaTia.Utils;
namespace FenleRex.DordaTia.Models
{
    public class SaveDataModel
    {
        /// <summary>
        /// Backing fields holding raw text as assigned; cleaning happens only in the getters, so
        /// the same raw value is sanitised again on every read.
        /// </summary>
        private string tn = null;
        private string extra_clause = null;
        private string sno_field = null;
        private string sno_field_qei = null;
        private string date_fields = null;
        private string _custom_grid_query = null;
        public PagedData Paging { get; set; }
        /// <summary>
        /// Unlike the five properties below, the table name is returned exactly as set, with no
        /// sanitising.
        /// </summary>
        public string TableName
        {
            get
            {
                return tn;
            }
            set
            {
                tn = value;
            }
        }
           
        /// <summary>
        /// Columns and Values are virtual, so a derived type may supply them differently.
        /// </summary>
        public virtual string[] Columns { get; set; }
        public virtual string[] Values { get; set; }
        public string ExtraClause
        {
            // Passes true as the second argument, like snofield_qei and custom_grid_query;
            // snofield and datefields pass false, and Sanitizer decides what that flag changes.
            get { return FenleRex.DordaTia.Utils.Sanitizer.SanitizeFieldName(extra_clause,true); }
            set { extra_clause = value; }
        }
        public string snofield
        {
            get { return FenleRex.DordaTia.Utils.Sanitizer.SanitizeFieldName(sno_field,false); }
            set { sno_field = value; }
        }
        public string snofield_qei
        {
            get { return FenleRex.DordaTia.Utils.Sanitizer.SanitizeFieldName(sno_field_qei, true); }
            set { sno_field_qei = value; }
        }
        public string datefields
        {
            get { return FenleRex.DordaTia.Utils.Sanitizer.SanitizeFieldName(date_fields, false); }
            set { date_fields = value; }
        }
        public string custom_grid_query
        {
            // The whole custom grid query text, not just one name, goes through the field-name
            // sanitiser with the flag set to true.
            get { return FenleRex.DordaTia.Utils.Sanitizer.SanitizeFieldName(_custom_grid_query,true); }
            set { _custom_grid_query = value; }
        }
        public string child_class { get; set; }
        public string duplicate_name_field { get; set; }
        public string custom_field1 { get; set; }
        public string custom_field2 { get; set; }
        public string custom_field3 { get; set; }
        public string custom_field4 { get; set; }
        public string custom_field5 { get; set; }
        public string unicode_fields { get; set; }
        /// <summary>
        /// Defaults to true, so audit columns are included unless a caller turns them off;
        /// ignore_encoding defaults to false.
        /// </summary>
        public bool IncludeAuditCols { get; set; } = true;
        public bool ignore_encoding { get; set; } = false;
        public string mandatory_check { get; set; }
        public string container_id { get; set; }

        /// <summary>
        /// The three mapping arrays, MaxValue, Message and CustomResponse are plain carriers,
        /// stored and returned as assigned with no checks.
        /// </summary>
        public string[] MappingValues1 { get; set; }
        public string[] MappingValues2 { get; set; }
        public string[] MappingValues3 { get; set; }
        public int MaxValue { get; set; }
        public string Message { get; set; }
        public DBServiceResponseDataModel CustomResponse { get; set; }
    }
}
