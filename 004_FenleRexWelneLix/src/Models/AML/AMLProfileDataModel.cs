/*
 * Flat bag of string properties describing one listed person or entity, mixing several naming sets
 * for the same kinds of data: name, birth, address, identity document, listing and audit details.
 * No member validates, parses or links to any other, so whichever properties a source supplies are
 * the only ones filled and the rest stay null.
 */
namespace FenleRex.WelneLix.Models.AML
{
  public class AMLProfileDataModel
  {
    /// <summary>
    /// Every property is a string, including dates, reference numbers and version numbers, so no
    /// parsing or range check happens on assignment and comparing dates needs explicit conversion.
    /// </summary>
    public string name { get; set; }

    public string schema { get; set; }

    /// <summary>
    /// birth_date here and dob further down both hold a birth date as text; nothing keeps them in
    /// step.
    /// </summary>
    public string birth_date { get; set; }

    public string addresses { get; set; }

    public string identifiers { get; set; }

    public string sanctions { get; set; }

    public string first_seen { get; set; }

    public string last_seen { get; set; }

    public string cnic { get; set; }

    public string district { get; set; }

    public string fathername { get; set; }

    public string province { get; set; }

    /// <summary>
    /// firstName, middleName and lastName are separate from the first_name to fourth_name set
    /// further down; setting one group leaves the other untouched.
    /// </summary>
    public string firstName { get; set; }

    public string middleName { get; set; }

    public string lastName { get; set; }

    /// <summary>
    /// Six numbered name parts are held as fixed properties rather than a collection, so a seventh
    /// part would need a new property.
    /// </summary>
    public string name_1 { get; set; }

    public string name_2 { get; set; }

    public string name_3 { get; set; }

    public string name_4 { get; set; }

    public string name_5 { get; set; }

    public string name_6 { get; set; }

    public string title { get; set; }

    public string name_non_latin_script { get; set; }

    public string non_latin_script_type { get; set; }

    public string non_latin_script_language { get; set; }

    public string dob { get; set; }

    public string town_of_birth { get; set; }

    public string country_of_birth { get; set; }

    public string nationality { get; set; }

    public string passport_number { get; set; }

    public string passport_details { get; set; }

    public string national_identification_number { get; set; }

    public string national_identification_details { get; set; }

    public string position { get; set; }

    /// <summary>
    /// Address lines follow the same fixed six-slot pattern, with post code and country held apart.
    /// </summary>
    public string address_1 { get; set; }

    public string address_2 { get; set; }

    public string address_3 { get; set; }

    public string address_4 { get; set; }

    public string address_5 { get; set; }

    public string address_6 { get; set; }

    public string post_zip_code { get; set; }

    public string country { get; set; }

    public string other_information { get; set; }

    public string group_type { get; set; }

    public string alias_type { get; set; }

    public string alias_quality { get; set; }

    public string regime { get; set; }

    public string listed_on { get; set; }

    public string uk_sanctions_list_date_designated { get; set; }

    public string last_updated { get; set; }

    public string group_id { get; set; }

    public string versionnum { get; set; }

    public string first_name { get; set; }

    public string second_name { get; set; }

    public string third_name { get; set; }

    public string fourth_name { get; set; }

    public string un_list_type { get; set; }

    public string reference_number { get; set; }

    public string name_original_script { get; set; }

    public string gender { get; set; }

    public string comments1 { get; set; }

    public string list_type { get; set; }

    public string sort_key { get; set; }

    public string sort_key_last_mod { get; set; }

    public string submitted_by { get; set; }

    public string created_by { get; set; }

    public string creation_date { get; set; }
  }
}
