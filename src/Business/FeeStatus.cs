namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>The state a required fee must have reached for a fee status check to pass.</summary>
    public enum FeeStatus
    {
        None,
        Due,
        Paid
    }
}
