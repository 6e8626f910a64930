/*
 * Describes a detail page tied to one inspection type, plus a collection of such pages. The class
 * adds only its key and the inspection-type link. Description, ClassName, AddOnConditionFormula
 * and AccessItem from the interface are inherited through DetailType.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.Core.Business;

    public interface IInspectionDetailType : IComponent
    {
        int InspectionDetailTypeKey { get; set; }
        string Description { get; set; }
        string ClassName { get; set; }
        IInspectionType InspectionType { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        IAccessItem AccessItem { get; set; }
    }

    /// <summary>A detail page of the inspections of an inspection type.</summary>
    public class InspectionDetailType : DetailType, IInspectionDetailType
    {
        [ComponentKey] public int InspectionDetailTypeKey { get; set; }
        /// <summary>
        /// Held as an object through Reference and SetReference.
        /// InspectionType.InspectionDetailTypes reaches these rows as children.
        /// </summary>
        public IInspectionType InspectionType { get { return Reference<IInspectionType>(); } set { SetReference(value); } }
    }

    public interface IInspectionDetailTypeCollection : IComponentCollection
    {
    }

    public class InspectionDetailTypeCollection : ComponentCollection<InspectionDetailType>, IInspectionDetailTypeCollection
    {
        /// <summary>
        /// Int filter whose name matches the "InspectionType" given in the Children attribute on
        /// InspectionType.InspectionDetailTypes. IInspectionDetailTypeCollection does not declare
        /// it.
        /// </summary>
        public int InspectionType { get; set; }
    }
}
