/*
 * Links a status code to a case type. AddStatusLink confirms that the status code can be loaded
 * before saving the link, and turns a not-found load into an InvalidStatusCode error. The
 * collection removes items by their primary key value.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IStatusCodeLink : IComponent
    {
        int StatusCodeLinkKey { get; set; }
        ICaseType CaseTypeKey { get; set; }
        IStatusCode StatusCode { get; set; }
        Result AddStatusLink();
        Result DeleteStatusLink();
    }

    /// <summary>Makes a status code available to a case type.</summary>
    public class StatusCodeLink : Component, IStatusCodeLink
    {
        [ComponentKey] public int StatusCodeLinkKey { get; set; }
        public ICaseType CaseTypeKey { get { return Reference<ICaseType>(); } set { SetReference(value); } }
        public IStatusCode StatusCode { get { return Reference<IStatusCode>(); } set { SetReference(value); } }

        /// <summary>Saves the link; the status code is looked up by its code when it has no key yet.</summary>
        public Result AddStatusLink()
        {
            // Any key above 1 counts as already loaded; a key of 1 or less triggers LoadByID. For
            // example, key 0 with code "X" and no such row gives IsNoDataFound.
            Result result = StatusCode.StatusCodeKey > 1 ? Result.Success : StatusCode.LoadByID();
            if (result.IsNoDataFound)
                return new Result(CaseType.InvalidStatusCode, ResultSeverity.Error, "Status code " + StatusCode.Code + " does not exist.");
            // Add runs only on success; any other failed load is returned unchanged.
            return result.IsSuccess ? Add() : result;
        }

        public Result DeleteStatusLink()
        {
            return Delete();
        }
    }

    public interface IStatusCodeLinkCollection : IComponentCollection
    {
        int CaseTypeKey { get; set; }
        Result Remove(IComponent item);
    }

    public class StatusCodeLinkCollection : ComponentCollection<StatusCodeLink>, IStatusCodeLinkCollection
    {
        public int CaseTypeKey { get; set; }

        public Result Remove(IComponent item)
        {
            // The item is cast to Component to read PrimaryKeyValue, so an item that is not a
            // Component throws InvalidCastException.
            return RemoveByKey(((Component)item).PrimaryKeyValue);
        }
    }
}
