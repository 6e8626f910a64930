namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>The level at which a case type is shown on the public portal.</summary>
    public enum DPLevel
    {
        None,
        Level1
    }
}
