/*
 * Empty class whose only member is a constructor that does nothing.
 */
namespace FenleRex.WelneLix.Controllers.ILAS
{
    public class PostingControllerILAS
    {
                    
        public PostingControllerILAS()
        {

        }

    }
}
