namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>What a milestone status check tests before a case may leave the milestone.</summary>
    public enum CodeEnforcementProcessStateCheckType
    {
        None,
        AllConditions,
        RequiredApprovedConditions,
        RequiredFees,
        Inspection,
        Review,
        Formula,
        OpenCase,
        Hearing
    }
}
