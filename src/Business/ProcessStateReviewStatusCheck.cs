/*
 * Describes one review requirement of a milestone status check, plus a collection of such rows. A
 * row links its parent check, a review type and a review result, all kept through Reference and
 * SetReference. The collection is filtered by the parent check as an int.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IProcessStateReviewStatusCheck : IComponent
    {
        int ProcessStateReviewStatusCheckKey { get; set; }
        IProcessStateStatusCheck ProcessStateStatusCheck { get; set; }
        IReviewType ReviewType { get; set; }
        IReviewResult ReviewResult { get; set; }
    }

    /// <summary>A review status check row: the case needs a review of this type (with this result, when one is given).</summary>
    public class ProcessStateReviewStatusCheck : Component, IProcessStateReviewStatusCheck
    {
        [ComponentKey] public int ProcessStateReviewStatusCheckKey { get; set; }
        public IProcessStateStatusCheck ProcessStateStatusCheck { get { return Reference<IProcessStateStatusCheck>(); } set { SetReference(value); } }
        public IReviewType ReviewType { get { return Reference<IReviewType>(); } set { SetReference(value); } }
        /// <summary>
        /// No code here checks whether the result is filled in.
        /// </summary>
        public IReviewResult ReviewResult { get { return Reference<IReviewResult>(); } set { SetReference(value); } }
    }

    public interface IProcessStateReviewStatusCheckCollection : IComponentCollection
    {
        int ProcessStateStatusCheck { get; set; }
    }

    public class ProcessStateReviewStatusCheckCollection : ComponentCollection<ProcessStateReviewStatusCheck>, IProcessStateReviewStatusCheckCollection
    {
        /// <summary>
        /// Name matches the "ProcessStateStatusCheck" in the Children attribute on the parent's
        /// ProcessStateReviewStatusChecks.
        /// </summary>
        public int ProcessStateStatusCheck { get; set; }
    }
}
