/*
 * Ties one hearing result to a filter group, and keeps a collection of those links filtered by the
 * group as an int. The linked result goes through Reference and SetReference, and Member returns
 * the name of the property that holds it.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IHearingResultGroupLink : IFilterGroupLink
    {
        ICaseHearingResult HearingResult { get; set; }
    }

    /// <summary>A hearing result offered by a hearing type / result filter group.</summary>
    public class HearingResultGroupLink : FilterGroupLink, IHearingResultGroupLink
    {
        public ICaseHearingResult HearingResult { get { return Reference<ICaseHearingResult>(); } set { SetReference(value); } }

        /// <summary>
        /// The string matches the HearingResult property name above, so renaming one without the
        /// other leaves them out of step.
        /// </summary>
        protected override string Member { get { return "HearingResult"; } }
    }

    public interface IHearingResultGroupLinkCollection : IComponentCollection
    {
        int FilterGroup { get; set; }
    }

    public class HearingResultGroupLinkCollection : ComponentCollection<HearingResultGroupLink>, IHearingResultGroupLinkCollection
    {
        public int FilterGroup { get; set; }
    }
}
