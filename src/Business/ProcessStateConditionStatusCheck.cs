/*
 * Describes one condition requirement of a milestone status check, plus a collection of such rows.
 * A row links its parent check, a condition type and an approval status code, each kept through
 * Reference and SetReference. The collection can be filtered by the parent check and by the
 * condition type.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IProcessStateConditionStatusCheck : IComponent
    {
        int ProcessStateConditionStatusCheckKey { get; set; }
        IProcessStateStatusCheck ProcessStateStatusCheck { get; set; }
        IConditionType ConditionType { get; set; }
        IStatusCode ApprovalCode { get; set; }
    }

    /// <summary>A condition status check row: the case needs a condition of this type (with this approval code, when one is given).</summary>
    public class ProcessStateConditionStatusCheck : Component, IProcessStateConditionStatusCheck
    {
        [ComponentKey] public int ProcessStateConditionStatusCheckKey { get; set; }
        public IProcessStateStatusCheck ProcessStateStatusCheck { get { return Reference<IProcessStateStatusCheck>(); } set { SetReference(value); } }
        public IConditionType ConditionType { get { return Reference<IConditionType>(); } set { SetReference(value); } }
        /// <summary>
        /// No code here checks whether the approval code is filled in.
        /// </summary>
        public IStatusCode ApprovalCode { get { return Reference<IStatusCode>(); } set { SetReference(value); } }
    }

    public interface IProcessStateConditionStatusCheckCollection : IComponentCollection
    {
        int ProcessStateStatusCheck { get; set; }
        int ConditionType { get; set; }
    }

    public class ProcessStateConditionStatusCheckCollection : ComponentCollection<ProcessStateConditionStatusCheck>, IProcessStateConditionStatusCheckCollection
    {
        public int ProcessStateStatusCheck { get; set; }
        /// <summary>
        /// Second int filter, on the condition type. Both filters are declared on the interface as
        /// well.
        /// </summary>
        public int ConditionType { get; set; }
    }
}
