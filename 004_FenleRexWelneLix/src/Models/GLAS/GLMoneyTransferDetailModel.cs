/*
 * One source line of a money transfer, giving the document, source, settlement number and type,
 * and the amount taken from it.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class GLMoneyTransferDetailModel
    {
        public string TRANSFER_FROM_DOC_NO { get; set; }
        public string SOURCE { get; set; }
        public int SETT_NO { get; set; }
        public int SETT_TYPE { get; set; }
        public double TRANSFER_FROM_AMOUNT { get; set; }
    }
}
