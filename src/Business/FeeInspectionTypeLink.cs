/*
 * Links a fee type of a case type to an inspection type, with a collection that carries a fee type
 * key.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IFeeInspectionTypeLink : IComponent
    {
        int FeeInspectionTypeLinkKey { get; set; }
        IFeeType FeeType { get; set; }
        IInspectionType InspectionType { get; set; }
    }

    /// <summary>Charges an at-cost fee type for an inspection type.</summary>
    public class FeeInspectionTypeLink : Component, IFeeInspectionTypeLink
    {
        [ComponentKey] public int FeeInspectionTypeLinkKey { get; set; }
        public IFeeType FeeType { get { return Reference<IFeeType>(); } set { SetReference(value); } }
        public IInspectionType InspectionType { get { return Reference<IInspectionType>(); } set { SetReference(value); } }
    }

    public interface IFeeInspectionTypeLinkCollection : IComponentCollection
    {
        /// <summary>
        /// Matches the name in the Children attribute of FeeType.InspectionTypes, which ties these
        /// links to their fee type.
        /// </summary>
        int FeeType { get; set; }
    }

    public class FeeInspectionTypeLinkCollection : ComponentCollection<FeeInspectionTypeLink>, IFeeInspectionTypeLinkCollection
    {
        public int FeeType { get; set; }
    }
}
