/*
 * Makes condition types a concrete CaseTypeItem with their own key, and exposes the base class's
 * validation and distinct-code lookup under condition-type names.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IConditionType : IComponent
    {
        int CaseConditionTypeKey { get; set; }
        string Code { get; set; }
        string Description { get; set; }
        DateTime ExpireDate { get; set; }
        ICaseType CaseType { get; set; }
        ICaseProcessState AddOnProcessState { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        Result ValidateConditionType();
        Result GetDistinctConditionTypes(ref DataSet types, string code, int processStateKey);
    }

    /// <summary>A condition type of a case type.</summary>
    public class ConditionType : CaseTypeItem, IConditionType
    {
        [ComponentKey] public int CaseConditionTypeKey { get; set; }

        public Result ValidateConditionType()
        {
            // Succeeds only when a row with this code and case type is effective, and then sets
            // this component's key to that row's key; otherwise returns NoDataFound.
            return Validate();
        }

        public Result GetDistinctConditionTypes(ref DataSet types, string code, int processStateKey)
        {
            // For example, code "AB" with a process state key of 1 or less lists, once per code
            // ignoring case, each condition type of any case type whose code starts with "AB".
            return GetDistinct(ref types, code, processStateKey);
        }
    }

    public interface IConditionTypeCollection : IComponentCollection
    {
        int CaseType { get; set; }
        int AddOnProcessState { get; set; }
    }

    public class ConditionTypeCollection : ComponentCollection<ConditionType>, IConditionTypeCollection
    {
        public int CaseType { get; set; }
        public int AddOnProcessState { get; set; }
    }
}
