namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IInspectionDetail : IComponent
    {
    }

    /// <summary>A record kept by a custom inspection detail page.</summary>
    public class InspectionDetail : Component, IInspectionDetail
    {
        [ComponentKey] public int InspectionDetailKey { get; set; }
    }
}
