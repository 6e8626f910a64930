/*
 * Describes an inspection type of a case type and a collection of such types. A type holds its
 * key, four formula links and two fee-type links, and it owns two child lists: its detail types
 * and its filter group links. Delete removes both lists before the type itself.
 * CheckCollectionConstraints reports which records still point at the type. ValidateInspectionType
 * and GetDistinctInspectionTypes pass straight to inherited members. Code, Description,
 * ExpireDate, CaseType, AddOnProcessState and AddOnConditionFormula are inherited through
 * CaseTypeItem.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IInspectionType : IComponent
    {
        int CaseInspTypeKey { get; set; }
        string Code { get; set; }
        string Description { get; set; }
        DateTime ExpireDate { get; set; }
        ICaseType CaseType { get; set; }
        ICaseProcessState AddOnProcessState { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        IEventHandler MaximumInspectionFormula { get; set; }
        IEventHandler FollowUpInspectionFeeFormula { get; set; }
        IEventHandler ScheduleConditionFormula { get; set; }
        IEventHandler AssignmentGroupFormula { get; set; }
        IFeeType MaximumInspectionFee { get; set; }
        IFeeType FollowUpInspectionFee { get; set; }
        IInspectionDetailTypeCollection InspectionDetailTypes { get; set; }
        string CheckCollectionConstraints();
        Result ValidateInspectionType();
        Result GetDistinctInspectionTypes(ref DataSet types, string code, int processStateKey);
    }

    /// <summary>An inspection type of a case type.</summary>
    public class InspectionType : CaseTypeItem, IInspectionType
    {
        [ComponentKey] public int CaseInspTypeKey { get; set; }
        public IEventHandler MaximumInspectionFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        public IEventHandler FollowUpInspectionFeeFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        public IEventHandler ScheduleConditionFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        public IEventHandler AssignmentGroupFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        public IFeeType MaximumInspectionFee { get { return Reference<IFeeType>(); } set { SetReference(value); } }
        public IFeeType FollowUpInspectionFee { get { return Reference<IFeeType>(); } set { SetReference(value); } }
        /// <summary>
        /// "InspectionType" in the Children attribute matches the int InspectionType property that
        /// both InspectionDetailTypeCollection and InspectionTypeGroupLinkCollection carry.
        /// </summary>
        [Children("InspectionType")] public IInspectionDetailTypeCollection InspectionDetailTypes { get { return Children<IInspectionDetailTypeCollection>(); } set { SetChildren(value); } }
        /// <summary>
        /// Not declared on IInspectionType, so only code holding the concrete class can reach the
        /// group links.
        /// </summary>
        [Children("InspectionType")] public IInspectionTypeGroupLinkCollection FilterGroupLinks { get { return Children<IInspectionTypeGroupLinkCollection>(); } set { SetChildren(value); } }

        /// <summary>What still refers to this type (milestone checks, fee types); "" when nothing does.</summary>
        public string CheckCollectionConstraints()
        {
            // The label is built from Code: a Code of "RI" gives "Inspection type RI". The member
            // name "InspectionType" matches the property through which
            // ProcessStateInspectionStatusCheck refers to a type.
            return UsedBy("Inspection type " + Code, CaseInspTypeKey, "InspectionType",
                typeof(ProcessStateInspectionStatusCheck), typeof(FeeInspectionTypeLink));
        }

        /// <summary>Deletes the type with its detail types and filter group links.</summary>
        public override Result Delete()
        {
            // The + operator does not short-circuit, so both child lists are deleted and then
            // base.Delete runs, left to right, whatever the child results were. The three Results
            // are combined by Result's + operator.
            return InspectionDetailTypes.Delete() + FilterGroupLinks.Delete() + base.Delete();
        }

        public Result ValidateInspectionType()
        {
            return Validate();
        }

        public Result GetDistinctInspectionTypes(ref DataSet types, string code, int processStateKey)
        {
            // types is passed by ref, so GetDistinct can fill it or hand back a different DataSet.
            // code and processStateKey go through unchanged.
            return GetDistinct(ref types, code, processStateKey);
        }
    }

    public interface IInspectionTypeCollection : IComponentCollection
    {
        int CaseType { get; set; }
        int AddOnProcessState { get; set; }
        int MaximumInspectionFee { get; set; }
    }

    public class InspectionTypeCollection : ComponentCollection<InspectionType>, IInspectionTypeCollection
    {
        public int CaseType { get; set; }
        public int AddOnProcessState { get; set; }
        /// <summary>
        /// Three int filters named after the CaseType, AddOnProcessState and MaximumInspectionFee
        /// links of InspectionType. All three are also declared on IInspectionTypeCollection.
        /// </summary>
        public int MaximumInspectionFee { get; set; }
    }
}
