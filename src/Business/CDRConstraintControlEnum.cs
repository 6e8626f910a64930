namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>The case field a constraint governs.</summary>
    public enum CDRConstraintControlEnum
    {
        CaseDescription,
        DescriptionOrDefaultText,
        BillingAccounts
    }
}
