namespace FenleRex.WelneLix.CalvoVio
{
    /// <summary>
    /// Names given to the lookup tables of a returned DataSet; callers read each table by the
    /// member's name (ToString), so the names must not change.
    /// </summary>
    public enum ZealTableNames
    {
        DataDocType,
        DataMainProduct,
        DataClientType,
        DataClientNature,
        DataClientNatureOfBusiness,
        DataDocumentFor,
        DataCommunicationChannel,
        DataEmploymentClass,
        DataGender,
        DataMaritalStatus,
        DataReligion,
        DataHeightScale,
        DataWeightScale,
        DataHealthType
    }
}
