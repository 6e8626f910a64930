namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>How the billing accounts of a case type are configured.</summary>
    public enum CDRAccountTypeConfiguration
    {
        None,
        Licensing
    }
}
