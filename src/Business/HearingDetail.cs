namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IHearingDetail : IComponent
    {
    }

    /// <summary>A record kept by a custom hearing detail page.</summary>
    public class HearingDetail : Component, IHearingDetail
    {
        [ComponentKey] public int HearingDetailKey { get; set; }
    }
}
