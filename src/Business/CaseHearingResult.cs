namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core.Business;

    public interface ICaseHearingResult : IComponent
    {
        string Code { get; set; }
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    /// <summary>A result a hearing can be given.</summary>
    public class CaseHearingResult : Component, ICaseHearingResult
    {
        [ComponentKey] public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
    }

    public class CaseHearingResultCollection : ComponentCollection<CaseHearingResult>
    {
    }
}
