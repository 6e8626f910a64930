/*
 * Ties one inspection type to a filter group, and keeps a collection of such links. Member returns
 * the name of the property holding the type.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IInspectionTypeGroupLink : IFilterGroupLink
    {
        IInspectionType InspectionType { get; set; }
    }

    /// <summary>An inspection type in an inspection type / result filter group.</summary>
    public class InspectionTypeGroupLink : FilterGroupLink, IInspectionTypeGroupLink
    {
        public IInspectionType InspectionType { get { return Reference<IInspectionType>(); } set { SetReference(value); } }

        /// <summary>
        /// The string matches the InspectionType property name above, so the two must be renamed
        /// together.
        /// </summary>
        protected override string Member { get { return "InspectionType"; } }
    }

    public interface IInspectionTypeGroupLinkCollection : IComponentCollection
    {
        int FilterGroup { get; set; }
    }

    public class InspectionTypeGroupLinkCollection : ComponentCollection<InspectionTypeGroupLink>, IInspectionTypeGroupLinkCollection
    {
        public int FilterGroup { get; set; }
        /// <summary>
        /// Name matches the Children attribute on InspectionType.FilterGroupLinks. Unlike
        /// FilterGroup, the interface does not declare it.
        /// </summary>
        public int InspectionType { get; set; }
    }
}
