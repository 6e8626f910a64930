namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>Who is the responsible account holder of a case.</summary>
    public enum CDRRespAccountHolder
    {
        None,
        Owner,
        Occupant
    }
}
