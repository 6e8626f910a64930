namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>How a constrained field of a case is offered on the case pages.</summary>
    public enum CDRConstraintsEnum
    {
        Default,
        Available,
        Required,
        DisplayOnly,
        NotPresent
    }
}
