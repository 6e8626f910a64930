/*
 * Defines a case type's fee, which wraps a fee library type and adds its own milestones, formulas
 * and dates, with its links to inspection and review types held as child collections. Code,
 * description and class come from the library type rather than from stored columns. LoadByID finds
 * a fee by case type, library type and add-on milestone, resolving the milestone from its code
 * when no key is set. Delete removes the child links before the fee itself.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IFeeType : IComponent
    {
        int FeeTypeKey { get; set; }
        ICaseType CaseType { get; set; }
        /// <summary>
        /// This is the library's IFeeType in Welririx.CDR, a different interface from the IFeeType
        /// declared here.
        /// </summary>
        Welririx.CDR.IFeeType FeeLibraryType { get; set; }
        string FeeCode { get; set; }
        string FeeDescription { get; set; }
        ApplicationFeeType FeeClass { get; }
        FeeTypeUsedFor UsedFor { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
        ICaseProcessState AddOnProcessState { get; set; }
        ICaseProcessState AdditionalDepositMilestone { get; set; }
        ICaseProcessState PayFeeMilestone { get; set; }
        Welririx.CDR.IFeeType InitialDepositFeeLibraryType { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        IEventHandler QuantityFormula { get; set; }
        IEventHandler ValueFormula { get; set; }
        IEventHandler MinimumBalanceFormula { get; set; }

        IFeeInspectionTypeLinkCollection InspectionTypes { get; }
        IFeeReviewTypeLinkCollection ReviewTypes { get; }
    }

    /// <summary>
    /// A fee of a case type (or of one of its milestones): a fee library type with the case
    /// type's own conditions and formulas. Code and description are the library type's.
    /// </summary>
    public class FeeType : Component, IFeeType
    {
        [ComponentKey] public int FeeTypeKey { get; set; }
        public FeeTypeUsedFor UsedFor { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }

        public ICaseType CaseType { get { return Reference<ICaseType>(); } set { SetReference(value); } }
        public Welririx.CDR.IFeeType FeeLibraryType { get { return Reference<Welririx.CDR.IFeeType>(); } set { SetReference(value); } }
        public ICaseProcessState AddOnProcessState { get { return Reference<ICaseProcessState>(); } set { SetReference(value); } }
        public ICaseProcessState AdditionalDepositMilestone { get { return Reference<ICaseProcessState>(); } set { SetReference(value); } }
        public ICaseProcessState PayFeeMilestone { get { return Reference<ICaseProcessState>(); } set { SetReference(value); } }
        public Welririx.CDR.IFeeType InitialDepositFeeLibraryType { get { return Reference<Welririx.CDR.IFeeType>(); } set { SetReference(value); } }
        public IEventHandler AddOnConditionFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        public IEventHandler QuantityFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        public IEventHandler ValueFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        public IEventHandler MinimumBalanceFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }

        [Children("FeeType")] public IFeeInspectionTypeLinkCollection InspectionTypes { get { return Children<IFeeInspectionTypeLinkCollection>(); } set { SetChildren(value); } }
        [Children("FeeType")] public IFeeReviewTypeLinkCollection ReviewTypes { get { return Children<IFeeReviewTypeLinkCollection>(); } set { SetChildren(value); } }

        /// <summary>
        /// Not stored with the fee: reading or setting the code or description goes straight to the
        /// referenced library type.
        /// </summary>
        [NotPersisted] public string FeeCode { get { return FeeLibraryType.FeeCode; } set { FeeLibraryType.FeeCode = value; } }
        [NotPersisted] public string FeeDescription { get { return FeeLibraryType.FeeDescription; } set { FeeLibraryType.FeeDescription = value; } }
        /// <summary>
        /// Read-only; the library type's class is cast to ApplicationFeeType.
        /// </summary>
        public ApplicationFeeType FeeClass { get { return (ApplicationFeeType)FeeLibraryType.FeeClass; } }

        /// <summary>
        /// Loads the fee of this case type for this library type on this add-on milestone (given
        /// by key or by code; none when neither is set).
        /// </summary>
        public override Result LoadByID()
        {
            // Starts from the stored milestone value, which stays in use when the milestone has a
            // key or has neither a key nor a code; a value of 1 or less then matches fees with no
            // add-on milestone.
            object state = ComponentStore.StoredValue(this, "AddOnProcessState");
            if (AddOnProcessState.ProcessStateKey <= 1 && AddOnProcessState.Code.Length > 0)
            {
                // With only a code, loading by code supplies the key: if that gives milestone key
                // 12, the lookup below searches for 12. A failed or empty load is returned as it
                // is.
                Result found = AddOnProcessState.LoadByID();
                if (!found.IsSuccess || found.IsNoDataFound)
                    return found;
                state = AddOnProcessState.ProcessStateKey;
            }
            return ComponentLookup.ReadWhere(this, "CaseType", ComponentStore.StoredValue(this, "CaseType"),
                "FeeLibraryType", ComponentStore.StoredValue(this, "FeeLibraryType"), "AddOnProcessState", state);
        }

        public override Result Delete()
        {
            // Both link collections are deleted first and their results combined; the fee row is
            // deleted only if that combined result is a success.
            Result result = InspectionTypes.Delete() + ReviewTypes.Delete();
            return result.IsSuccess ? base.Delete() : result;
        }
    }

    public interface IFeeTypeCollection : IComponentCollection
    {
        int CaseType { get; set; }
        int AddOnProcessState { get; set; }
        Result Remove(IComponent item);
    }

    public class FeeTypeCollection : ComponentCollection<FeeType>, IFeeTypeCollection
    {
        public int CaseType { get; set; }
        public int AddOnProcessState { get; set; }

        public Result Remove(IComponent item)
        {
            // The item must be a Component, or the cast throws; it is removed by its primary key
            // value.
            return RemoveByKey(((Component)item).PrimaryKeyValue);
        }
    }
}
