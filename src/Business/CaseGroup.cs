namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core.Business;

    public interface ICaseGroup : IComponent
    {
        string Code { get; set; }
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    /// <summary>A case group (work type) a case can belong to.</summary>
    public class CaseGroup : Component, ICaseGroup
    {
        [ComponentKey] public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
    }

    public class CaseGroupCollection : ComponentCollection<CaseGroup>
    {
    }
}
