namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>The kind of a filter group: which type it groups and which codes it lists for them.</summary>
    public enum CDRFilterCodeGroupType
    {
        /// <summary>Case types and the case groups offered for them.</summary>
        CaseGroup = 3,
        /// <summary>Inspection types and the inspection results offered for them.</summary>
        InspectionResult = 5,
        /// <summary>Review types and the review results offered for them.</summary>
        ReviewResult = 6,
        /// <summary>Hearing types and the hearing results offered for them.</summary>
        HearingResult = 7
    }
}
