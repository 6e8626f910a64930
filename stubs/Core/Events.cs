// Stand-in for the framework: business events and their handlers. A formula is an event handler:
// components keep formula references (HandlerKey/HandlerDisplayName) to handlers of events such as
// CDR.CodeEnforcement / Case / AddOnCondition, and the formula pickers list an event's handlers.
namespace Welririx.Core
{
    using System.Linq;
    using Welririx.Core.Business;

    public interface IWelririxEvent : IComponent
    {
        string ProductFamilyName { get; set; }
        string BusinessObjectName { get; set; }
        string Name { get; set; }
        IEventHandlerCollection AssociatedEvents { get; set; }
    }

    public interface IEventHandler : IComponent
    {
        int HandlerKey { get; set; }
        string HandlerDisplayName { get; set; }
        IWelririxEvent Event { get; set; }
    }

    public interface IEventHandlerCollection : IComponentCollection
    {
    }

    public class WelririxEvent : Component, IWelririxEvent
    {
        [ComponentKey] public int EventKey { get; set; }
        public string ProductFamilyName { get; set; }
        public string BusinessObjectName { get; set; }
        [ComponentID] public string Name { get; set; }

        [Children("Event")]
        public IEventHandlerCollection AssociatedEvents { get { return Children<IEventHandlerCollection>(); } set { SetChildren(value); } }

        public override Result Load()
        {
            return LoadByID();
        }

        /// <summary>Finds the event by product family, business object and name.</summary>
        public override Result LoadByID()
        {
            WelririxEvent found = ComponentStore.Keys(typeof(WelririxEvent)).Select(Read).FirstOrDefault(e =>
                string.Equals(e.ProductFamilyName, ProductFamilyName, System.StringComparison.OrdinalIgnoreCase)
                && string.Equals(e.BusinessObjectName, BusinessObjectName, System.StringComparison.OrdinalIgnoreCase)
                && string.Equals(e.Name, Name, System.StringComparison.OrdinalIgnoreCase));
            return found == null ? Result.NoDataFound : LoadByKey(found.EventKey);
        }

        internal static WelririxEvent Read(object key)
        {
            WelririxEvent e = new WelririxEvent();
            ComponentStore.Read(e, key);
            return e;
        }

        private Result LoadByKey(int key)
        {
            EventKey = key;
            return LoadByKey();
        }
    }

    /// <summary>A formula: one handler of an event.</summary>
    public class WelririxEventHandler : Component, IEventHandler
    {
        [ComponentKey] public int HandlerKey { get; set; }
        [ComponentID] public string HandlerDisplayName { get; set; } = "";
        public IWelririxEvent Event { get { return Reference<IWelririxEvent>(); } set { SetReference(value); } }

        /// <summary>Finds the handler by display name, within its event when the event is known.</summary>
        public override Result LoadByID()
        {
            int eventKey = Converter.CastToInt(ComponentStore.StoredValue(this, "Event"));
            foreach (object key in ComponentStore.Keys(typeof(WelririxEventHandler)))
            {
                WelririxEventHandler handler = new WelririxEventHandler();
                ComponentStore.Read(handler, key);
                if (string.Equals(handler.HandlerDisplayName, HandlerDisplayName, System.StringComparison.OrdinalIgnoreCase)
                    && (eventKey <= 1 || Converter.CastToInt(ComponentStore.StoredValue(handler, "Event")) == eventKey))
                {
                    HandlerKey = handler.HandlerKey;
                    return LoadByKey();
                }
            }
            return Result.NoDataFound;
        }
    }

    public class EventHandlerCollection : ComponentCollection<WelririxEventHandler>, IEventHandlerCollection
    {
        public int Event { get; set; }
    }
}
