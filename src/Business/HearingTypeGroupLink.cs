/*
 * Ties one hearing type to a filter group, and keeps a collection of such links. Member returns
 * the name of the property that holds the linked type.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IHearingTypeGroupLink : IFilterGroupLink
    {
        ICaseHearingType HearingType { get; set; }
    }

    /// <summary>A hearing type in a hearing type / result filter group.</summary>
    public class HearingTypeGroupLink : FilterGroupLink, IHearingTypeGroupLink
    {
        public ICaseHearingType HearingType { get { return Reference<ICaseHearingType>(); } set { SetReference(value); } }

        /// <summary>
        /// The string matches the HearingType property name above, so the two must be renamed
        /// together.
        /// </summary>
        protected override string Member { get { return "HearingType"; } }
    }

    public interface IHearingTypeGroupLinkCollection : IComponentCollection
    {
        int FilterGroup { get; set; }
    }

    public class HearingTypeGroupLinkCollection : ComponentCollection<HearingTypeGroupLink>, IHearingTypeGroupLinkCollection
    {
        public int FilterGroup { get; set; }
        /// <summary>
        /// Second int filter, on the hearing type. Only the concrete class has it, because the
        /// interface declares FilterGroup alone.
        /// </summary>
        public int HearingType { get; set; }
    }
}
