/*
 * Links a review result to a filter group. The link holds a reference to the result, and its
 * collection carries the filter group key.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IReviewResultGroupLink : IFilterGroupLink
    {
        IReviewResult ReviewResult { get; set; }
    }

    /// <summary>A review result offered by a review type / result filter group.</summary>
    public class ReviewResultGroupLink : FilterGroupLink, IReviewResultGroupLink
    {
        public IReviewResult ReviewResult { get { return Reference<IReviewResult>(); } set { SetReference(value); } }

        /// <summary>
        /// Returns the same string as the name of the ReviewResult property above, so the two must
        /// be renamed together.
        /// </summary>
        protected override string Member { get { return "ReviewResult"; } }
    }

    public interface IReviewResultGroupLinkCollection : IComponentCollection
    {
        /// <summary>
        /// An int key, not a reference to a filter group.
        /// </summary>
        int FilterGroup { get; set; }
    }

    public class ReviewResultGroupLinkCollection : ComponentCollection<ReviewResultGroupLink>, IReviewResultGroupLinkCollection
    {
        public int FilterGroup { get; set; }
    }
}
