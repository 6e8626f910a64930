namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface ICaseDetail : IComponent
    {
    }

    /// <summary>A record kept by a custom case detail page.</summary>
    public class CaseDetail : Component, ICaseDetail
    {
        [ComponentKey] public int CaseDetailKey { get; set; }
    }
}
