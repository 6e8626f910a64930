namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>What an at-cost fee is charged for.</summary>
    public enum FeeTypeUsedFor
    {
        None,
        Inspection,
        Review
    }
}
