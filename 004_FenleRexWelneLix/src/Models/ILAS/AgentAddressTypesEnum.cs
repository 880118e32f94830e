/*
 * Names five agent address kinds, each backed by a fixed int from 1 to 5.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public enum AgentAddressTypesEnum : int
    {
        NRP = 1,
        Residential = 2,
        HeadOffice = 3,
        Correspondence = 4,
        Business = 5
    }
}
