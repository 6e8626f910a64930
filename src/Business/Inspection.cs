namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    /// <summary>An inspection held on a case, with the result code it was given.</summary>
    public class Inspection : Component
    {
        [ComponentKey] public int InspectionKey { get; set; }

        /// <summary>The inspection result code.</summary>
        public string Result { get; set; } = "";
    }

    public interface IInspectionCollection : IComponentCollection
    {
    }

    public class InspectionCollection : ComponentCollection<Inspection>, IInspectionCollection
    {
    }
}
