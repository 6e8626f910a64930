/*
 * Links a review type to a filter group, in the same way ReviewResultGroupLink links a result. Its
 * collection can be scoped by filter group and by review type.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IReviewTypeGroupLink : IFilterGroupLink
    {
        IReviewType ReviewType { get; set; }
    }

    /// <summary>A review type in a review type / result filter group.</summary>
    public class ReviewTypeGroupLink : FilterGroupLink, IReviewTypeGroupLink
    {
        public IReviewType ReviewType { get { return Reference<IReviewType>(); } set { SetReference(value); } }

        /// <summary>
        /// Returns the same string as the name of the ReviewType property above, so the two must be
        /// renamed together.
        /// </summary>
        protected override string Member { get { return "ReviewType"; } }
    }

    public interface IReviewTypeGroupLinkCollection : IComponentCollection
    {
        int FilterGroup { get; set; }
    }

    public class ReviewTypeGroupLinkCollection : ComponentCollection<ReviewTypeGroupLink>, IReviewTypeGroupLinkCollection
    {
        public int FilterGroup { get; set; }
        /// <summary>
        /// This is not on IReviewTypeGroupLinkCollection. Its name matches the
        /// Children("ReviewType") attribute on ReviewType.FilterGroupLinks.
        /// </summary>
        public int ReviewType { get; set; }
    }
}
