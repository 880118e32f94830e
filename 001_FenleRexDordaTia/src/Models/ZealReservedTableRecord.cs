/*
 * Names one table and field together with the list of code strings tied to them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FenleRex.DordaTia.Models
{
    public class ZealReservedTableRecord
    {
        public string TableName { get; set; }
        public string FieldName { get; set; }
        public List<string> Codes { get; set; }
    }
}
