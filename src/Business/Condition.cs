namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    /// <summary>A condition placed on a case, of one of the case type's condition types.</summary>
    public class Condition : Component
    {
        [ComponentKey] public int ConditionKey { get; set; }
        public IConditionType ConditionType { get { return Reference<IConditionType>(); } set { SetReference(value); } }
    }

    public interface IConditionCollection : IComponentCollection
    {
        int ConditionType { get; set; }
    }

    public class ConditionCollection : ComponentCollection<Condition>, IConditionCollection
    {
        public int ConditionType { get; set; }
    }
}
