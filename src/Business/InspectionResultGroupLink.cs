/*
 * Ties one inspection result to a filter group, with a collection of such links filtered by the
 * group as an int. The linked result is kept through Reference and SetReference.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IInspectionResultGroupLink : IFilterGroupLink
    {
        IInspectionResult InspectionResult { get; set; }
    }

    /// <summary>An inspection result offered by an inspection type / result filter group.</summary>
    public class InspectionResultGroupLink : FilterGroupLink, IInspectionResultGroupLink
    {
        public IInspectionResult InspectionResult { get { return Reference<IInspectionResult>(); } set { SetReference(value); } }

        /// <summary>
        /// Returns the name of the InspectionResult property above, so the two must be renamed
        /// together.
        /// </summary>
        protected override string Member { get { return "InspectionResult"; } }
    }

    public interface IInspectionResultGroupLinkCollection : IComponentCollection
    {
        int FilterGroup { get; set; }
    }

    public class InspectionResultGroupLinkCollection : ComponentCollection<InspectionResultGroupLink>, IInspectionResultGroupLinkCollection
    {
        public int FilterGroup { get; set; }
    }
}
