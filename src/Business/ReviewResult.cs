/*
 * Defines a review result, keyed by its text code, and its collection.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core.Business;

    public interface IReviewResult : IComponent
    {
        string Code { get; set; }
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    /// <summary>A result a review can be given.</summary>
    public class ReviewResult : Component, IReviewResult
    {
        /// <summary>
        /// Code and Description start as empty strings rather than null; the two dates start at
        /// DateTime's default value.
        /// </summary>
        [ComponentKey] public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
    }

    /// <summary>
    /// Implements no collection interface and declares no filter property.
    /// </summary>
    public class ReviewResultCollection : ComponentCollection<ReviewResult>
    {
    }
}
