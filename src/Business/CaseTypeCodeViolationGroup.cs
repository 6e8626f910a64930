/*
 * Links a case type to a code violation group between an effective and an expire date. LoadByID
 * finds the link from its two references rather than from its own key, and loads the group by its
 * identifying code first when the group's key is not yet known.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface ICaseTypeCodeViolationGroup : IComponent
    {
        int CaseTypeCodeViolationGroupKey { get; set; }
        ICaseType CaseType { get; set; }
        ICodeViolationGroup CodeViolationGroup { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    /// <summary>Puts a case type into a code violation group for a period.</summary>
    public class CaseTypeCodeViolationGroup : Component, ICaseTypeCodeViolationGroup
    {
        [ComponentKey] public int CaseTypeCodeViolationGroupKey { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public ICaseType CaseType { get { return Reference<ICaseType>(); } set { SetReference(value); } }
        public ICodeViolationGroup CodeViolationGroup { get { return Reference<ICodeViolationGroup>(); } set { SetReference(value); } }

        /// <summary>Loads the link of this case type to the group with this code.</summary>
        public override Result LoadByID()
        {
            // A group key above 1 counts as already known; a key of 1 or less means the group must
            // first be loaded by its own ID.
            Result result = CodeViolationGroup.CodeViolationGroupKey > 1 ? Result.Success : CodeViolationGroup.LoadByID();
            if (!result.IsSuccess || result.IsNoDataFound)
                return result;
            // Matches the stored case type and the group key; under ComponentLookup's rule a key
            // of 1 or less counts as none, so an unset case type matches only links whose case
            // type is unset too.
            return ComponentLookup.ReadWhere(this, "CaseType", ComponentStore.StoredValue(this, "CaseType"), "CodeViolationGroup", CodeViolationGroup.CodeViolationGroupKey);
        }
    }

    public interface ICaseTypeCodeViolationGroupCollection : IComponentCollection
    {
        int CaseType { get; set; }
    }

    public class CaseTypeCodeViolationGroupCollection : ComponentCollection<CaseTypeCodeViolationGroup>, ICaseTypeCodeViolationGroupCollection
    {
        public int CaseType { get; set; }
    }
}
