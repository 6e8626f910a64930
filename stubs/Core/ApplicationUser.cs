// Stand-in for the framework: the signed-in user, its access rights and its licences.
namespace Welririx.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using Welririx.Core.AccessControl;
    using Welririx.Core.Data;

    /// <summary>Who the user is and which data provider serves the user.</summary>
    public class UserInfo
    {
        public UserInfo(string userName)
        {
            UserName = userName;
            UsersDefaultProvider = new DataProvider();
        }

        public string UserName { get; private set; }
        public DataProvider UsersDefaultProvider { get; private set; }
    }

    /// <summary>
    /// The user of an applet. Access items are found by path ("CDR/Code Enforcement/Case Types/X/X"),
    /// and the user holds an item when one of the item's groups, or a group above it, lists the user
    /// as a member (AccessGroupUser rows).
    /// </summary>
    public class ApplicationUser
    {
        public const long AccessPathNotFound = 2934001L;
        public const long AccessElementsNotFound = 2934002L;

        public ApplicationUser(string userName)
        {
            UserInfo = new UserInfo(userName);
        }

        public UserInfo UserInfo { get; private set; }

        public DataProvider GetProvider()
        {
            return UserInfo.UsersDefaultProvider;
        }

        /// <summary>The server licences bought; none is bought on this server.</summary>
        public bool HasPurchasedServerLicense(string licence)
        {
            return false;
        }

        #region Access ids

        /// <summary>The id of the access item at the path (groups then item, '/'-separated); 0 when there is none.</summary>
        public int GetAccessId(string path, ref Result result)
        {
            return FindAccessId(path.Split('/'), AccessPathNotFound, ref result);
        }

        public int GetAccessId(string[] path, ref Result result)
        {
            return FindAccessId(path, AccessElementsNotFound, ref result);
        }

        private static int FindAccessId(IList<string> path, long notFoundCode, ref Result result)
        {
            AccessItem item = AccessTree.FindItem(path);
            result = item != null ? Result.Success
                : new Result(notFoundCode, ResultSeverity.Information, "No access item " + string.Join("/", path));
            return item == null ? 0 : item.AccessId;
        }

        /// <summary>The key of the access group at the path; fails when there is none.</summary>
        public int GetGroupId(string path, ref Result result)
        {
            AccessGroup group = AccessTree.FindGroup(path.Split('/'));
            result = group != null ? Result.Success
                : new Result(AccessPathNotFound, ResultSeverity.Error, "No access group " + path);
            return group == null ? 0 : group.AccessGroupKey;
        }

        /// <summary>The group names from the top down and the item name of an access item.</summary>
        public Result GetAccessPath(int accessId, ref IList<string> path)
        {
            AccessItem item = AccessTree.Item(accessId);
            if (item == null)
                return new Result(AccessPathNotFound, ResultSeverity.Error, "No access item " + accessId);
            path = AccessTree.Groups(AccessTree.GroupKey(item)).Select(g => g.AccessGroupName).ToList();
            path.Add(item.AccessName);
            return Result.Success;
        }

        #endregion

        #region Rights

        public bool HasAccess(int accessId)
        {
            return Holds(AccessTree.Item(accessId));
        }

        public bool HasAccess(IList<string> path)
        {
            return Holds(AccessTree.FindItem(path));
        }

        private bool Holds(AccessItem item)
        {
            if (item == null)
                return false;
            HashSet<int> member = new HashSet<int>(AccessTree.All<AccessGroupUser>()
                .Where(u => string.Equals(u.UserName, UserInfo.UserName, System.StringComparison.OrdinalIgnoreCase))
                .Select(u => u.AccessGroupKey));
            return AccessTree.Groups(AccessTree.GroupKey(item)).Any(g => member.Contains(g.AccessGroupKey));
        }

        #endregion
    }
}
