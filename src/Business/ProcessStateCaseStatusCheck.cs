/*
 * Describes one accepted case status for an open-case status check, plus a collection of such rows
 * under one check. Each row links its parent check and a status code as objects. The collection is
 * filtered by the parent check as an int.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IProcessStateCaseStatusCheck : IComponent
    {
        int ProcessStateCaseStatusCheckKey { get; set; }
        IProcessStateStatusCheck ProcessStateStatusCheckKey { get; set; }
        IStatusCode CaseInfoStatus { get; set; }
    }

    /// <summary>An open case status check row: a case status the check accepts.</summary>
    public class ProcessStateCaseStatusCheck : Component, IProcessStateCaseStatusCheck
    {
        [ComponentKey] public int ProcessStateCaseStatusCheckKey { get; set; }
        /// <summary>
        /// Despite the Key suffix, this is the parent check as an object. The int of the same name
        /// on the collection is the one named in ProcessStateStatusCheck's Children attribute.
        /// </summary>
        public IProcessStateStatusCheck ProcessStateStatusCheckKey { get { return Reference<IProcessStateStatusCheck>(); } set { SetReference(value); } }
        public IStatusCode CaseInfoStatus { get { return Reference<IStatusCode>(); } set { SetReference(value); } }
    }

    public interface IProcessStateCaseStatusCheckCollection : IComponentCollection
    {
        int ProcessStateStatusCheckKey { get; set; }
    }

    public class ProcessStateCaseStatusCheckCollection : ComponentCollection<ProcessStateCaseStatusCheck>, IProcessStateCaseStatusCheckCollection
    {
        /// <summary>
        /// Named ProcessStateStatusCheckKey, not ProcessStateStatusCheck like its sibling
        /// collections. That is why the parent's Children attribute for these rows uses this name.
        /// </summary>
        public int ProcessStateStatusCheckKey { get; set; }
    }
}
