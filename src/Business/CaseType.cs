namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using System.Collections;
    using System.Linq;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface ICaseType : IComponent
    {
        int CaseTypeKey { get; set; }
        string CaseType { get; set; }
        string Description { get; set; }
        ICaseTypeCategory CaseTypeCategory { get; set; }
        int BillTypeKey { get; set; }
        DateTime EffectiveDate { get; set; }
        IEventHandler ExpirationDateFormula { get; set; }
        CDRRespAccountHolder RespAccountHolder { get; set; }
        DPLevel DynamicPORTALDisplayLevel { get; set; }
        CDRAccountTypeConfiguration AccountTypeConfiguration { get; set; }

        ICaseProcessStateCollection CaseProcessStates { get; }
        IFeeTypeCollection FeeTypes { get; }
        IInspectionTypeCollection InspectionTypes { get; }
        IReviewTypeCollection ReviewTypes { get; }
        IConditionTypeCollection ConditionTypes { get; }
        ICaseDetailTypeCollection CaseDetailTypes { get; }
        ICaseHearingTypeCollection HearingTypes { get; }
        IConstraintCollection Constraints { get; }
        IStatusCodeLinkCollection StatusCodes { get; }
        ICaseTypeGroupLinkCollection FilterGroupLinks { get; }

        Result ValidateStatusCode(IStatusCode statusCode);
        bool CheckInitialState(ref string initialStateCode);
        Result AddStatusCodes();
        Result AddConstraints();
        Result CloneCaseType(CloningRule rule, ref IComponent clone);
    }

    /// <summary>A code enforcement case type with its milestones, activities, fees and settings.</summary>
    public class CaseType : Component, ICaseType
    {
        public const long InvalidStatusCode = 3993990L;

        [ComponentKey] public int CaseTypeKey { get; set; }
        /// <summary>The case type's code; ICaseType.CaseType (a class may not have a member of its own name).</summary>
        [ComponentID] public string CaseTypeName { get; set; } = "";
        public string Description { get; set; } = "";
        public int BillTypeKey { get; set; }
        public DateTime EffectiveDate { get; set; }
        public CDRRespAccountHolder RespAccountHolder { get; set; }
        public DPLevel DynamicPORTALDisplayLevel { get; set; }
        public CDRAccountTypeConfiguration AccountTypeConfiguration { get; set; }

        string ICaseType.CaseType { get { return CaseTypeName; } set { CaseTypeName = value; } }

        public ICaseTypeCategory CaseTypeCategory { get { return Reference<ICaseTypeCategory>(); } set { SetReference(value); } }
        public IEventHandler ExpirationDateFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }

        #region Children

        [Children("CaseType")] public ICaseProcessStateCollection CaseProcessStates { get { return Children<ICaseProcessStateCollection>(); } set { SetChildren(value); } }
        [Children("CaseType")] public IFeeTypeCollection FeeTypes { get { return Children<IFeeTypeCollection>(); } set { SetChildren(value); } }
        [Children("CaseType")] public IInspectionTypeCollection InspectionTypes { get { return Children<IInspectionTypeCollection>(); } set { SetChildren(value); } }
        [Children("CaseType")] public IReviewTypeCollection ReviewTypes { get { return Children<IReviewTypeCollection>(); } set { SetChildren(value); } }
        [Children("CaseType")] public IConditionTypeCollection ConditionTypes { get { return Children<IConditionTypeCollection>(); } set { SetChildren(value); } }
        [Children("CaseType")] public ICaseDetailTypeCollection CaseDetailTypes { get { return Children<ICaseDetailTypeCollection>(); } set { SetChildren(value); } }
        [Children("CaseType")] public ICaseHearingTypeCollection HearingTypes { get { return Children<ICaseHearingTypeCollection>(); } set { SetChildren(value); } }
        [Children("CaseTypeKey")] public IConstraintCollection Constraints { get { return Children<IConstraintCollection>(); } set { SetChildren(value); } }
        [Children("CaseTypeKey")] public IStatusCodeLinkCollection StatusCodes { get { return Children<IStatusCodeLinkCollection>(); } set { SetChildren(value); } }
        [Children("CaseType")] public ICaseTypeGroupLinkCollection FilterGroupLinks { get { return Children<ICaseTypeGroupLinkCollection>(); } set { SetChildren(value); } }

        #endregion

        #region Fees by class (the fee grids of each class)

        public IEnumerable StandardFeeTypes { get { return FeesOfClass(ApplicationFeeType.STANDARD); } }
        public IEnumerable AtCostFeeTypes { get { return FeesOfClass(ApplicationFeeType.ATCOST); } }
        public IEnumerable InitialDepositFeeTypes { get { return FeesOfClass(ApplicationFeeType.INITIALDEPOSIT); } }
        public IEnumerable AdditionalDepositTypes { get { return FeesOfClass(ApplicationFeeType.ADDITIONALDEPOSIT); } }

        private IEnumerable FeesOfClass(ApplicationFeeType feeClass)
        {
            return FeeTypes.Cast<IFeeType>().Where(fee => fee.FeeClass == feeClass).ToList();
        }

        #endregion

        /// <summary>Success when the status code is one of the case type's own status codes.</summary>
        public Result ValidateStatusCode(IStatusCode statusCode)
        {
            foreach (IStatusCodeLink link in StatusCodes)
            {
                if (string.Equals(link.StatusCode.Code, statusCode.Code, StringComparison.OrdinalIgnoreCase))
                    return Result.Success;
            }
            if (!IsLoaded)
                LoadByKey();
            return new Result(InvalidStatusCode, ResultSeverity.Error, "Status code " + statusCode.Code + " is not a status code of case type " + CaseTypeName + ".");
        }

        /// <summary>True when a milestone of the case type is its initial one; its code is returned.</summary>
        public bool CheckInitialState(ref string initialStateCode)
        {
            foreach (ICaseProcessState state in CaseProcessStates)
            {
                if (state.IsInitialProcessState)
                {
                    initialStateCode = state.Code;
                    return true;
                }
            }
            return false;
        }

        /// <summary>Links every status code to the new case type; the links are saved with it.</summary>
        public Result AddStatusCodes()
        {
            Result result = Result.Success;
            IStatusCodeCollection all = ComponentFactory.Create<IStatusCodeCollection>(CurrentUser);
            all.Load();
            foreach (IStatusCode statusCode in all)
            {
                IStatusCodeLink link = ComponentFactory.Create<IStatusCodeLink>(CurrentUser);
                link.StatusCode = statusCode;
                result += StatusCodes.Add(link);
            }
            return result;
        }

        /// <summary>Adds the case-level constraints with their default settings; saved with the case type.</summary>
        public Result AddConstraints()
        {
            return Constraint.AddDefaults(Constraints, CurrentUser, true);
        }

        public override Result Delete()
        {
            Result result = StatusCodes.Delete() + Constraints.Delete();
            return result.IsSuccess ? base.Delete() : result;
        }

        /// <summary>
        /// Saves a copy of the case type as it is in memory, with the children the rule tree names
        /// (e.g. the unexpired milestones, their status checks and constraints), and points the
        /// copies' repaired references, such as a milestone's DefaultNextState, at the copies. The
        /// copy gets the status codes too, which its milestones need.
        /// </summary>
        public Result CloneCaseType(CloningRule rule, ref IComponent clone)
        {
            CaseType copy = new CaseType();
            copy.CurrentUser = CurrentUser;
            rule.AddChildCloningRule(new CloningRule("StatusCodes"));
            Result result = rule.Clone(this, copy);
            if (result.IsSuccess)
                result += copy.LoadByKey();
            clone = result.IsSuccess ? copy : null;
            return result;
        }
    }

    public interface ICaseTypeCollection : IComponentCollection
    {
        int CaseTypeCategory { get; set; }
    }

    public class CaseTypeCollection : ComponentCollection<CaseType>, ICaseTypeCollection
    {
        public int CaseTypeCategory { get; set; }
    }
}
