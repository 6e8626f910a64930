/*
 * Defines the review detail type, the detail page of a review type, and its collection. Its
 * references to the review type and the add-on milestone are read and written through Reference
 * and SetReference rather than backing fields. The other interface members, such as Description
 * and ClassName, must come from DetailType, since this class does not declare them.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.Core.Business;

    public interface IReviewDetailType : IComponent
    {
        int ReviewDetailTypeKey { get; set; }
        string Description { get; set; }
        string ClassName { get; set; }
        IReviewType ReviewType { get; set; }
        ICaseProcessState AddOnProcessState { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        IAccessItem AccessItem { get; set; }
    }

    /// <summary>A detail page of the reviews of a review type.</summary>
    public class ReviewDetailType : DetailType, IReviewDetailType
    {
        [ComponentKey] public int ReviewDetailTypeKey { get; set; }
        /// <summary>
        /// The getter and setter take the type from the property, so IReviewType is the only
        /// reference this property reads or writes.
        /// </summary>
        public IReviewType ReviewType { get { return Reference<IReviewType>(); } set { SetReference(value); } }
        public ICaseProcessState AddOnProcessState { get { return Reference<ICaseProcessState>(); } set { SetReference(value); } }
    }

    public interface IReviewDetailTypeCollection : IComponentCollection
    {
    }

    public class ReviewDetailTypeCollection : ComponentCollection<ReviewDetailType>, IReviewDetailTypeCollection
    {
        /// <summary>
        /// This is an int, not the IReviewType reference each item carries; its name matches the
        /// Children("ReviewType") attribute on ReviewType.ReviewDetailTypes.
        /// </summary>
        public int ReviewType { get; set; }
    }
}
