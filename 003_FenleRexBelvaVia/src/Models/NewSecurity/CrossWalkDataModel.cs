/*
 * Pairs two codes, Code1 and Code2, as one crosswalk entry.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class CrossWalkDataModel
    {
        public string Code1 { get; set; }
        public string Code2 { get; set; }
    }
}
