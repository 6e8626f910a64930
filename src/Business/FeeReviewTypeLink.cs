/*
 * Links a fee type of a case type to a review type, with a collection that carries a fee type key.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IFeeReviewTypeLink : IComponent
    {
        int FeeReviewTypeLinkKey { get; set; }
        IFeeType FeeType { get; set; }
        IReviewType ReviewType { get; set; }
    }

    /// <summary>Charges an at-cost fee type for a review type.</summary>
    public class FeeReviewTypeLink : Component, IFeeReviewTypeLink
    {
        [ComponentKey] public int FeeReviewTypeLinkKey { get; set; }
        public IFeeType FeeType { get { return Reference<IFeeType>(); } set { SetReference(value); } }
        public IReviewType ReviewType { get { return Reference<IReviewType>(); } set { SetReference(value); } }
    }

    public interface IFeeReviewTypeLinkCollection : IComponentCollection
    {
        /// <summary>
        /// Matches the name in the Children attribute of FeeType.ReviewTypes, which ties these
        /// links to their fee type.
        /// </summary>
        int FeeType { get; set; }
    }

    public class FeeReviewTypeLinkCollection : ComponentCollection<FeeReviewTypeLink>, IFeeReviewTypeLinkCollection
    {
        public int FeeType { get; set; }
    }
}
