/*
 * Names agent education levels as fixed ints, numbered in no order of level.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public enum AgentEducationTypesEnum : int
    {
        Bachelors = 1,
        Intermediate = 2,
        Masters = 3,
        Matric = 4,
        Certification = 5,
        MS = 6,
        PhD = 7,
 
        /// <summary>
        /// No member has 8, so casting 8 to this enum gives an unnamed value.
        /// </summary>
        OLevel = 9,
        ALevel = 10
        
    }

}
