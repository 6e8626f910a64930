namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface ICaseProcessState : IComponent
    {
        int ProcessStateKey { get; set; }
        string Code { get; set; }
        ICaseType CaseType { get; set; }
        ICaseProcessState DefaultNextState { get; set; }
        IEventHandler NextStateFormula { get; set; }
        IStatusCode CaseInfoStatus { get; set; }
        bool IsInitialProcessState { get; set; }
        bool IsCompletedProcessState { get; set; }
        int DisplayOrder { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }

        IProcessStateStatusCheckCollection ProcessStateStatusChecks { get; }
        IConstraintCollection Constraints { get; }
        ICaseHearingTypeCollection HearingTypes { get; }
        IInspectionTypeCollection InspectionTypes { get; }
        IReviewTypeCollection ReviewTypes { get; }

        Result AddConstraints();
    }

    /// <summary>A milestone of a case type; its code is unique within the case type.</summary>
    public class CaseProcessState : Component, ICaseProcessState
    {
        /// <summary>The delete result while another milestone has this one as its default next milestone.</summary>
        public const long UsedAsDefaultNextState = 6012L;

        [ComponentKey] public int ProcessStateKey { get; set; }
        [ComponentID] public string Code { get; set; } = "";
        public bool IsInitialProcessState { get; set; }
        public bool IsCompletedProcessState { get; set; }
        public int DisplayOrder { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }

        public ICaseType CaseType { get { return Reference<ICaseType>(); } set { SetReference(value); } }
        public ICaseProcessState DefaultNextState { get { return Reference<ICaseProcessState>(); } set { SetReference(value); } }
        public IEventHandler NextStateFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        public IStatusCode CaseInfoStatus { get { return Reference<IStatusCode>(); } set { SetReference(value); } }

        [Children("ProcessState")] public IProcessStateStatusCheckCollection ProcessStateStatusChecks { get { return Children<IProcessStateStatusCheckCollection>(); } set { SetChildren(value); } }
        [Children("Milestone")] public IConstraintCollection Constraints { get { return Children<IConstraintCollection>(); } set { SetChildren(value); } }
        [Children("AddOnProcessState")] public ICaseHearingTypeCollection HearingTypes { get { return Children<ICaseHearingTypeCollection>(); } set { SetChildren(value); } }
        [Children("AddOnProcessState")] public IInspectionTypeCollection InspectionTypes { get { return Children<IInspectionTypeCollection>(); } set { SetChildren(value); } }
        [Children("AddOnProcessState")] public IReviewTypeCollection ReviewTypes { get { return Children<IReviewTypeCollection>(); } set { SetChildren(value); } }

        /// <summary>Loads the milestone with this code in this case type.</summary>
        public override Result LoadByID()
        {
            return ComponentLookup.ReadWhere(this, "Code", Code, "CaseType", ComponentStore.StoredValue(this, "CaseType"));
        }

        /// <summary>Adds the milestone's constraints with their default settings; saved with the milestone.</summary>
        public Result AddConstraints()
        {
            return Constraint.AddDefaults(Constraints, CurrentUser, false);
        }

        /// <summary>Refused while another milestone follows on to this one; takes its status checks and constraints along.</summary>
        public override Result Delete()
        {
            if (ProcessStateKey > 1 && ComponentLookup.FindKeys(GetType(), "DefaultNextState", ProcessStateKey).Count > 0)
                return new Result(UsedAsDefaultNextState, ResultSeverity.Error, "Milestone " + Code + " is the default next milestone of another milestone.");
            Result result = ProcessStateStatusChecks.Delete() + Constraints.Delete();
            return result.IsSuccess ? base.Delete() : result;
        }
    }

    public interface ICaseProcessStateCollection : IComponentCollection
    {
        int CaseType { get; set; }
    }

    public class CaseProcessStateCollection : ComponentCollection<CaseProcessState>, ICaseProcessStateCollection
    {
        public int CaseType { get; set; }
    }
}
