namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>The class of a fee library type; the fee pages accept only library types of their own class.</summary>
    public enum ApplicationFeeType
    {
        BLANK,
        STANDARD,
        ATCOST,
        INITIALDEPOSIT,
        ADDITIONALDEPOSIT
    }
}
