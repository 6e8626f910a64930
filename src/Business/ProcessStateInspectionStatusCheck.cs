/*
 * Describes one inspection requirement of a milestone status check, plus a collection of such
 * rows. A row links its parent check, an inspection type and an inspection result.
 * InspectionType.CheckCollectionConstraints searches these rows to see whether an inspection type
 * is still in use.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IProcessStateInspectionStatusCheck : IComponent
    {
        int ProcessStateInspectionStatusCheckKey { get; set; }
        IProcessStateStatusCheck ProcessStateStatusCheck { get; set; }
        IInspectionType InspectionType { get; set; }
        IInspectionResult InspectionResult { get; set; }
    }

    /// <summary>An inspection status check row: the case needs an inspection of this type (with this result, when one is given).</summary>
    public class ProcessStateInspectionStatusCheck : Component, IProcessStateInspectionStatusCheck
    {
        [ComponentKey] public int ProcessStateInspectionStatusCheckKey { get; set; }
        public IProcessStateStatusCheck ProcessStateStatusCheck { get { return Reference<IProcessStateStatusCheck>(); } set { SetReference(value); } }
        /// <summary>
        /// The name of this property is the member that InspectionType.CheckCollectionConstraints
        /// passes to UsedBy.
        /// </summary>
        public IInspectionType InspectionType { get { return Reference<IInspectionType>(); } set { SetReference(value); } }
        /// <summary>
        /// No code here checks whether the result is filled in.
        /// </summary>
        public IInspectionResult InspectionResult { get { return Reference<IInspectionResult>(); } set { SetReference(value); } }
    }

    public interface IProcessStateInspectionStatusCheckCollection : IComponentCollection
    {
        int ProcessStateStatusCheck { get; set; }
    }

    public class ProcessStateInspectionStatusCheckCollection : ComponentCollection<ProcessStateInspectionStatusCheck>, IProcessStateInspectionStatusCheckCollection
    {
        /// <summary>
        /// Name matches the Children attribute on
        /// ProcessStateStatusCheck.ProcessStateInspStatusChecks.
        /// </summary>
        public int ProcessStateStatusCheck { get; set; }
    }
}
