namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface ICaseTypeGroupLink : IFilterGroupLink
    {
        ICaseType CaseType { get; set; }
    }

    /// <summary>A case type in a case type / case group filter group.</summary>
    public class CaseTypeGroupLink : FilterGroupLink, ICaseTypeGroupLink
    {
        public ICaseType CaseType { get { return Reference<ICaseType>(); } set { SetReference(value); } }

        protected override string Member { get { return "CaseType"; } }

        /// <summary>Adds the link; a case type given only by its name is looked up by it first.</summary>
        public override Result Add()
        {
            if (CaseType.CaseTypeKey <= 1)
                CaseType.LoadByID();
            return base.Add();
        }
    }

    public interface ICaseTypeGroupLinkCollection : IComponentCollection
    {
        int FilterGroup { get; set; }
    }

    public class CaseTypeGroupLinkCollection : ComponentCollection<CaseTypeGroupLink>, ICaseTypeGroupLinkCollection
    {
        public int FilterGroup { get; set; }
        public int CaseType { get; set; }
    }
}
