namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Formula popup of the inspection result editor (follow-up inspection condition and schedule
    /// date). It is called like the fee formula popup and hands back the same grid state: the
    /// selected key is the handler key.
    /// </summary>
    public class CaseReInspectionFrmlaPopupApplet : CaseFeeSetupCalcIDPopupApplet
    {
    }
}
