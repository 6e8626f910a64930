namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface ICaseGroupGroupLink : IFilterGroupLink
    {
        ICaseGroup CaseGroup { get; set; }
    }

    /// <summary>A case group offered by a case type / case group filter group.</summary>
    public class CaseGroupGroupLink : FilterGroupLink, ICaseGroupGroupLink
    {
        public ICaseGroup CaseGroup { get { return Reference<ICaseGroup>(); } set { SetReference(value); } }

        protected override string Member { get { return "CaseGroup"; } }
    }

    public interface ICaseGroupGroupLinkCollection : IComponentCollection
    {
        int FilterGroup { get; set; }
    }

    public class CaseGroupGroupLinkCollection : ComponentCollection<CaseGroupGroupLink>, ICaseGroupGroupLinkCollection
    {
        public int FilterGroup { get; set; }
    }
}
