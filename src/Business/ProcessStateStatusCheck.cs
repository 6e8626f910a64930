/*
 * Describes a milestone status check and a collection of such checks per process state. A check
 * holds its type, formula link and effective and expire dates. It owns six child row lists:
 * condition, fee, inspection, review, case status and hearing. Delete first removes all six lists
 * and removes the check itself only if the combined child result reports success.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IProcessStateStatusCheck : IComponent
    {
        int ProcessStateStatusCheckKey { get; set; }
        ICaseProcessState ProcessState { get; set; }
        CodeEnforcementProcessStateCheckType CheckType { get; set; }
        IEventHandler CheckFormula { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }

        /// <summary>
        /// The interface exposes the child lists get-only. The class also has setters, reachable
        /// only through the concrete type.
        /// </summary>
        IProcessStateConditionStatusCheckCollection ProcessStateConditionStatusChecks { get; }
        IProcessStateFeeStatusCheckCollection ProcessStateFeeStatusChecks { get; }
        IProcessStateInspectionStatusCheckCollection ProcessStateInspStatusChecks { get; }
        IProcessStateReviewStatusCheckCollection ProcessStateReviewStatusChecks { get; }
        IProcessStateCaseStatusCheckCollection ProcessStateCaseStatusCheckStatus { get; }
        IProcessStateHearingStatusCheckCollection ProcessStateHearingStatusChecks { get; }
    }

    /// <summary>
    /// A test a case must pass to leave a milestone; its check type says which of its row lists
    /// (conditions, fees, inspections, ...) or which formula applies.
    /// </summary>
    public class ProcessStateStatusCheck : Component, IProcessStateStatusCheck
    {
        [ComponentKey] public int ProcessStateStatusCheckKey { get; set; }
        public CodeEnforcementProcessStateCheckType CheckType { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }

        public ICaseProcessState ProcessState { get { return Reference<ICaseProcessState>(); } set { SetReference(value); } }
        public IEventHandler CheckFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }

        #region Children

        /// <summary>
        /// Each Children string names the int filter property on that child collection. It is
        /// "ProcessStateStatusCheck" everywhere except the case-status list.
        /// </summary>
        [Children("ProcessStateStatusCheck")] public IProcessStateConditionStatusCheckCollection ProcessStateConditionStatusChecks { get { return Children<IProcessStateConditionStatusCheckCollection>(); } set { SetChildren(value); } }
        [Children("ProcessStateStatusCheck")] public IProcessStateFeeStatusCheckCollection ProcessStateFeeStatusChecks { get { return Children<IProcessStateFeeStatusCheckCollection>(); } set { SetChildren(value); } }
        [Children("ProcessStateStatusCheck")] public IProcessStateInspectionStatusCheckCollection ProcessStateInspStatusChecks { get { return Children<IProcessStateInspectionStatusCheckCollection>(); } set { SetChildren(value); } }
        [Children("ProcessStateStatusCheck")] public IProcessStateReviewStatusCheckCollection ProcessStateReviewStatusChecks { get { return Children<IProcessStateReviewStatusCheckCollection>(); } set { SetChildren(value); } }
        /// <summary>
        /// Uses "ProcessStateStatusCheckKey" because ProcessStateCaseStatusCheckCollection names
        /// its parent filter that way.
        /// </summary>
        [Children("ProcessStateStatusCheckKey")] public IProcessStateCaseStatusCheckCollection ProcessStateCaseStatusCheckStatus { get { return Children<IProcessStateCaseStatusCheckCollection>(); } set { SetChildren(value); } }
        [Children("ProcessStateStatusCheck")] public IProcessStateHearingStatusCheckCollection ProcessStateHearingStatusChecks { get { return Children<IProcessStateHearingStatusCheckCollection>(); } set { SetChildren(value); } }

        #endregion

        /// <summary>Takes its rows along.</summary>
        public override Result Delete()
        {
            // + does not short-circuit, so all six child lists are deleted, left to right, even
            // after one fails. The results are merged by Result's + operator.
            Result result = ProcessStateConditionStatusChecks.Delete() + ProcessStateFeeStatusChecks.Delete()
                + ProcessStateInspStatusChecks.Delete() + ProcessStateReviewStatusChecks.Delete()
                + ProcessStateCaseStatusCheckStatus.Delete() + ProcessStateHearingStatusChecks.Delete();
            // Children go first. If their combined result fails, the check is left in place and
            // that result is returned.
            return result.IsSuccess ? base.Delete() : result;
        }
    }

    public interface IProcessStateStatusCheckCollection : IComponentCollection
    {
        int ProcessState { get; set; }
    }

    public class ProcessStateStatusCheckCollection : ComponentCollection<ProcessStateStatusCheck>, IProcessStateStatusCheckCollection
    {
        /// <summary>
        /// Int filter on the milestone, matching the ProcessState link of each check.
        /// </summary>
        public int ProcessState { get; set; }
    }
}
