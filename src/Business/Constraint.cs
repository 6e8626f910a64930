/*
 * Stores how one case field is offered, and seeds an unsaved case type or milestone with a default
 * constraint for each field. AddDefaults walks every CDRConstraintControlEnum value, names it
 * through DisplayName and adds it to the given collection. The forCaseType flag decides which of
 * the two references is set to key 1, meaning none.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IConstraint : IComponent
    {
        int ConstraintKey { get; set; }
        string ConstraintName { get; set; }
        ICaseType CaseTypeKey { get; set; }
        ICaseProcessState Milestone { get; set; }
        CDRConstraintsEnum Setting { get; set; }
        CDRConstraintControlEnum ConstraintControlType { get; set; }
    }

    /// <summary>
    /// How one case field is offered, either for a whole case type (Milestone 1) or from a
    /// milestone on (CaseTypeKey 1).
    /// </summary>
    public class Constraint : Component, IConstraint
    {
        [ComponentKey] public int ConstraintKey { get; set; }
        public string ConstraintName { get; set; } = "";
        public CDRConstraintsEnum Setting { get; set; }
        public CDRConstraintControlEnum ConstraintControlType { get; set; }

        public ICaseType CaseTypeKey { get { return Reference<ICaseType>(); } set { SetReference(value); } }
        public ICaseProcessState Milestone { get { return Reference<ICaseProcessState>(); } set { SetReference(value); } }

        /// <summary>Adds to the (unsaved) owner's constraints one of each field, set to Default.</summary>
        internal static Result AddDefaults(IConstraintCollection constraints, object user, bool forCaseType)
        {
            Result result = Result.Success;
            // Each enum value yields one constraint, so the collection gains as many items as the
            // enum has values.
            foreach (CDRConstraintControlEnum field in Enum.GetValues(typeof(CDRConstraintControlEnum)))
            {
                IConstraint constraint = ComponentFactory.Create<IConstraint>(user);
                constraint.ConstraintControlType = field;
                constraint.ConstraintName = DisplayName(field);
                constraint.Setting = CDRConstraintsEnum.Default;
                // Only one of the two references is set to key 1 here; the other is left as the
                // factory created it.
                if (forCaseType)
                    constraint.Milestone.ProcessStateKey = 1;
                else
                    constraint.CaseTypeKey.CaseTypeKey = 1;
                // Results are summed with Result's + operator, and the loop goes on after a failed
                // add, so every field is tried.
                result += constraints.Add(constraint);
            }
            return result;
        }

        private static string DisplayName(CDRConstraintControlEnum field)
        {
            switch (field)
            {
                case CDRConstraintControlEnum.CaseDescription:
                    return "Case Description";
                case CDRConstraintControlEnum.DescriptionOrDefaultText:
                    return "Description or Default Text";
                default:
                    // Every value other than the two named above gets this name.
                    return "Billing Accounts";
            }
        }
    }

    public interface IConstraintCollection : IComponentCollection
    {
        int CaseTypeKey { get; set; }
        int Milestone { get; set; }
    }

    public class ConstraintCollection : ComponentCollection<Constraint>, IConstraintCollection
    {
        public int CaseTypeKey { get; set; }
        public int Milestone { get; set; }
    }
}
