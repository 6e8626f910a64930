// Stand-in for the Resources module: time schedules (the recurrence of hearings and other bookings).
namespace Welririx.Resources
{
    using Welririx.Core.Business;

    public interface ITimeSchedule : IComponent
    {
        int TimeScheduleKey { get; set; }
    }

    public class TimeSchedule : Component, ITimeSchedule
    {
        [ComponentKey] public int TimeScheduleKey { get; set; }
    }
}
