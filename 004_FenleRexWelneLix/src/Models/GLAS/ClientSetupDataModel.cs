/*
 * Pairs a client code and description with a PersonalInfoVM holding personal details.
 */
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services;

using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.GLAS
{
    public class ClientSetupDataModel
    {
        public int CLIENT_CODE { get; set; }
        public string CLIENT_DESC { get; set; }

        public PersonalInfoVM PersonalInfo { get; set; }


    }
}
