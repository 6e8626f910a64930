/*
 * Describes a detail page tied to one hearing type, plus a collection of such pages. The class
 * adds only its key and the hearing-type link. Description, ClassName, AddOnConditionFormula and
 * AccessItem, which the interface asks for, are inherited through DetailType.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.Core.Business;

    public interface IHearingDetailType : IComponent
    {
        int HearingDetailTypeKey { get; set; }
        string Description { get; set; }
        string ClassName { get; set; }
        ICaseHearingType HearingType { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        IAccessItem AccessItem { get; set; }
    }

    /// <summary>A detail page of the hearings of a hearing type.</summary>
    public class HearingDetailType : DetailType, IHearingDetailType
    {
        [ComponentKey] public int HearingDetailTypeKey { get; set; }
        /// <summary>
        /// The hearing type is held as an object through the base Reference and SetReference calls,
        /// not as a raw key.
        /// </summary>
        public ICaseHearingType HearingType { get { return Reference<ICaseHearingType>(); } set { SetReference(value); } }
    }

    public interface IHearingDetailTypeCollection : IComponentCollection
    {
    }

    public class HearingDetailTypeCollection : ComponentCollection<HearingDetailType>, IHearingDetailTypeCollection
    {
        /// <summary>
        /// Int filter on the hearing type. IHearingDetailTypeCollection does not declare it, so
        /// callers need the concrete class to set it.
        /// </summary>
        public int HearingType { get; set; }
    }
}
