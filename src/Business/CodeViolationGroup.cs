/*
 * Defines the code violation group record and its interface: a component keyed by an integer,
 * identified by its code, with a description.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface ICodeViolationGroup : IComponent
    {
        int CodeViolationGroupKey { get; set; }
        string Code { get; set; }
        string Description { get; set; }
    }

    /// <summary>A group of code violations that case types can belong to.</summary>
    public class CodeViolationGroup : Component, ICodeViolationGroup
    {
        [ComponentKey] public int CodeViolationGroupKey { get; set; }
        /// <summary>
        /// Code and Description start as empty strings, not null, on a new instance.
        /// </summary>
        [ComponentID] public string Code { get; set; } = "";
        public string Description { get; set; } = "";
    }
}
