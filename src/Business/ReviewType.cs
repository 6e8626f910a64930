/*
 * Defines the review type of a case type, its two child collections (detail types and filter group
 * links), and its collection. Delete removes the children before the type itself, and
 * CheckCollectionConstraints reports what still refers to the type. ReviewTypeCollection's
 * CaseType and AddOnProcessState are the property names CasePickerPopupApplet.OpenPicker sets on a
 * collection it lists.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IReviewType : IComponent
    {
        int ReviewTypeKey { get; set; }
        string Code { get; set; }
        string Description { get; set; }
        DateTime ExpireDate { get; set; }
        ICaseType CaseType { get; set; }
        ICaseProcessState AddOnProcessState { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        IEventHandler AssignmentGroupFormula { get; set; }
        IReviewDetailTypeCollection ReviewDetailTypes { get; set; }
        string CheckCollectionConstraints();
        Result ValidateReviewType();
    }

    /// <summary>A review type of a case type.</summary>
    public class ReviewType : CaseTypeItem, IReviewType
    {
        [ComponentKey] public int ReviewTypeKey { get; set; }
        public IEventHandler AssignmentGroupFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        /// <summary>
        /// The "ReviewType" in Children matches the int ReviewType property of
        /// ReviewDetailTypeCollection.
        /// </summary>
        [Children("ReviewType")] public IReviewDetailTypeCollection ReviewDetailTypes { get { return Children<IReviewDetailTypeCollection>(); } set { SetChildren(value); } }
        /// <summary>
        /// The "ReviewType" in Children matches the int ReviewType property of
        /// ReviewTypeGroupLinkCollection.
        /// </summary>
        [Children("ReviewType")] public IReviewTypeGroupLinkCollection FilterGroupLinks { get { return Children<IReviewTypeGroupLinkCollection>(); } set { SetChildren(value); } }

        /// <summary>What still refers to this type (milestone checks, fee types); "" when nothing does.</summary>
        public string CheckCollectionConstraints()
        {
            // The label starts with "Review type " and the code, and the key and "ReviewType"
            // member are checked in the two referring types.
            return UsedBy("Review type " + Code, ReviewTypeKey, "ReviewType",
                typeof(ProcessStateReviewStatusCheck), typeof(FeeReviewTypeLink));
        }

        /// <summary>Deletes the type with its detail types and filter group links.</summary>
        public override Result Delete()
        {
            // C# evaluates all three operands left to right before adding them, so base.Delete
            // runs even when a child delete fails; the combined Result carries all three outcomes.
            return ReviewDetailTypes.Delete() + FilterGroupLinks.Delete() + base.Delete();
        }

        public Result ValidateReviewType()
        {
            // Exposes the inherited Validate through IReviewTypeCollection's item type.
            return Validate();
        }
    }

    public interface IReviewTypeCollection : IComponentCollection
    {
        int CaseType { get; set; }
        int AddOnProcessState { get; set; }
        /// <summary>
        /// new hides the indexer of IComponentCollection, so callers get IReviewType without a
        /// cast.
        /// </summary>
        new IReviewType this[int index] { get; }
    }

    public class ReviewTypeCollection : ComponentCollection<ReviewType>, IReviewTypeCollection
    {
        public int CaseType { get; set; }
        public int AddOnProcessState { get; set; }

        /// <summary>
        /// An explicit implementation that returns the base's typed ReviewType item through the
        /// interface.
        /// </summary>
        IReviewType IReviewTypeCollection.this[int index] { get { return this[index]; } }
    }
}
