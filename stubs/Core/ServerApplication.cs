// Stand-in for the framework: the server application's static services (component creation, clock, schemas).
namespace Welririx.Core
{
    using System;
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    public static class ServerApplication
    {
        /// <summary>Creates the component named by its moniker for the user; the container argument is not used.</summary>
        public static IComponent NewComponent(string moniker, object container, object user)
        {
            return NewComponent(moniker, user);
        }

        public static IComponent NewComponent(string moniker, object user)
        {
            return ComponentFactory.Create(moniker, user) as IComponent;
        }

        public static DateTime GetDateNow()
        {
            return DateTime.Now;
        }

        public static DateTime GetDateToday()
        {
            return DateTime.Today;
        }

        public static SchemaLoader GetSchemaLoader(DataProvider provider)
        {
            return new SchemaLoader(provider);
        }
    }
}
