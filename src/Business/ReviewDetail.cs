namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IReviewDetail : IComponent
    {
    }

    /// <summary>A record kept by a custom review detail page.</summary>
    public class ReviewDetail : Component, IReviewDetail
    {
        [ComponentKey] public int ReviewDetailKey { get; set; }
    }
}
