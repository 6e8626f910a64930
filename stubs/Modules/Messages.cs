// Stand-in for the message catalogue: ids of the Code Enforcement texts (label, parameter and
// description of a formula picker come in pairs of consecutive ids).
namespace Welririx.Messages
{
    public enum CodeEnforcement
    {
        Pair1867 = 1867,
        Pair1868 = 1868,
        Pair1869 = 1869,
        Pair29010 = 29010,
        Pair29011 = 29011,
        Pair29012 = 29012
    }
}
