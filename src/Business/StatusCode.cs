/*
 * Defines a case status code, with an integer key and a text code, and its collection.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IStatusCode : IComponent
    {
        int StatusCodeKey { get; set; }
        string Code { get; set; }
        string Description { get; set; }
    }

    /// <summary>A case status code; case types offer the ones linked to them.</summary>
    public class StatusCode : Component, IStatusCode
    {
        [ComponentKey] public int StatusCodeKey { get; set; }
        /// <summary>
        /// StatusCodeLink.AddStatusLink falls back to LoadByID on a status code whose key is 1 or
        /// less, so Code is what such a load has to work from.
        /// </summary>
        [ComponentID] public string Code { get; set; } = "";
        public string Description { get; set; } = "";
    }

    public interface IStatusCodeCollection : IComponentCollection
    {
    }

    public class StatusCodeCollection : ComponentCollection<StatusCode>, IStatusCodeCollection
    {
    }
}
