// Stand-in for the framework: access control. Access groups form a tree (CDR/Code Enforcement/...);
// each group holds access items, among them its own item named like the group. Template groups are
// copied under new groups to give new types their rights.
namespace Welririx.Core.AccessControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IAccessGroup : IComponent
    {
        int AccessGroupKey { get; set; }
        string AccessGroupName { get; set; }
        IAccessGroup AccessGroupParent { get; set; }
        int SourceGroupKey { get; set; }
        bool Display { get; set; }
        Result addAccessGrp(ref int accessId);
        Result DeleteAccessGrp(int accessGroupKey);
        Result UpdateAccessGroup();
    }

    public interface IAccessItem : IComponent
    {
        int AccessId { get; set; }
        string AccessName { get; set; }
        int AccessNameColumnLength { get; }
        IAccessGroup AccessGroup { get; set; }
    }

    public interface IAccessGroupCollection : IComponentCollection
    {
        Result CopyGroups(int sourceGroupKey, int targetGroupKey, ref int count);
    }

    public class AccessGroup : Component, IAccessGroup
    {
        [ComponentKey] public int AccessGroupKey { get; set; }
        [ComponentID] public string AccessGroupName { get; set; }
        public IAccessGroup AccessGroupParent { get { return Reference<IAccessGroup>(); } set { SetReference(value); } }
        /// <summary>The template group the new group was made from.</summary>
        public int SourceGroupKey { get; set; }
        public bool Display { get; set; }

        /// <summary>Adds the group under its parent together with its own access item, whose id is returned.</summary>
        public Result addAccessGrp(ref int accessId)
        {
            Result result = Add();
            AccessItem item = new AccessItem { CurrentUser = CurrentUser, AccessName = AccessGroupName, AccessGroup = this };
            result += item.Add();
            accessId = item.AccessId;
            return result;
        }

        public Result UpdateAccessGroup()
        {
            return Update();
        }

        /// <summary>Deletes the group with its items and everything below it.</summary>
        public Result DeleteAccessGrp(int accessGroupKey)
        {
            if (!ComponentStore.Exists(typeof(AccessGroup), accessGroupKey))
                return Result.NoDataFound;
            foreach (AccessGroup child in AccessTree.SubGroups(accessGroupKey))
                DeleteAccessGrp(child.AccessGroupKey);
            foreach (AccessItem item in AccessTree.Items(accessGroupKey))
                ComponentStore.Remove(typeof(AccessItem), item.AccessId);
            ComponentStore.Remove(typeof(AccessGroup), accessGroupKey);
            return Result.Success;
        }

        public override Result Delete()
        {
            return DeleteAccessGrp(AccessGroupKey);
        }
    }

    public class AccessItem : Component, IAccessItem
    {
        [ComponentKey] public int AccessId { get; set; }
        [ComponentID] public string AccessName { get; set; }
        /// <summary>The longest access name the store takes.</summary>
        public int AccessNameColumnLength { get { return 50; } }
        public IAccessGroup AccessGroup { get { return Reference<IAccessGroup>(); } set { SetReference(value); } }
    }

    /// <summary>Makes a user a member of a group: the user holds every item in and below it.</summary>
    public class AccessGroupUser : Component
    {
        [ComponentKey] public int AccessGroupUserKey { get; set; }
        public string UserName { get; set; }
        public int AccessGroupKey { get; set; }
    }

    public class AccessGroupCollection : ComponentCollection<AccessGroup>, IAccessGroupCollection
    {
        /// <summary>
        /// Copies the items and subgroups of the source group into the target group. The source's
        /// own item (named like the source) becomes the target's own item; names already in the
        /// target are kept. The count is the number of items and groups added.
        /// </summary>
        public Result CopyGroups(int sourceGroupKey, int targetGroupKey, ref int count)
        {
            AccessGroup source = AccessTree.Group(sourceGroupKey);
            AccessGroup target = AccessTree.Group(targetGroupKey);
            if (source == null || target == null)
                return new Result(ApplicationUser.AccessPathNotFound, ResultSeverity.Error, "No access group " + (source == null ? sourceGroupKey : targetGroupKey));
            List<AccessItem> items = AccessTree.Items(targetGroupKey).ToList();
            foreach (AccessItem item in AccessTree.Items(sourceGroupKey))
            {
                string name = item.AccessName == source.AccessGroupName ? target.AccessGroupName : item.AccessName;
                if (items.Any(i => i.AccessName == name))
                    continue;
                AccessItem copy = new AccessItem { CurrentUser = CurrentUser, AccessName = name, AccessGroup = target };
                copy.Add();
                count++;
            }
            foreach (AccessGroup group in AccessTree.SubGroups(sourceGroupKey))
            {
                AccessGroup copy = AccessTree.SubGroups(targetGroupKey).FirstOrDefault(g => g.AccessGroupName == group.AccessGroupName);
                if (copy == null)
                {
                    copy = new AccessGroup { CurrentUser = CurrentUser, AccessGroupName = group.AccessGroupName, Display = group.Display, SourceGroupKey = group.AccessGroupKey, AccessGroupParent = target };
                    copy.Add();
                    count++;
                }
                CopyGroups(group.AccessGroupKey, copy.AccessGroupKey, ref count);
            }
            return Result.Success;
        }
    }

    /// <summary>The framework's well-known template groups.</summary>
    public static class DefaultAccessGroups
    {
        public static readonly DefaultAccessGroup NEW_CASE_DETAIL_TYPE = new DefaultAccessGroup(2301);
    }

    public sealed class DefaultAccessGroup
    {
        public DefaultAccessGroup(int key)
        {
            Key = key;
        }

        public int Key { get; private set; }
    }

    /// <summary>Reads the access tree from the store.</summary>
    internal static class AccessTree
    {
        internal static IEnumerable<T> All<T>() where T : Component, new()
        {
            foreach (object key in ComponentStore.Keys(typeof(T)))
            {
                T row = new T();
                if (ComponentStore.Read(row, key))
                    yield return row;
            }
        }

        internal static int GroupKey(AccessItem item)
        {
            return Converter.CastToInt(ComponentStore.StoredValue(item, "AccessGroup"));
        }

        private static int ParentKey(AccessGroup group)
        {
            return Converter.CastToInt(ComponentStore.StoredValue(group, "AccessGroupParent"));
        }

        internal static AccessGroup Group(int key)
        {
            AccessGroup group = new AccessGroup();
            return ComponentStore.Read(group, key) ? group : null;
        }

        internal static AccessItem Item(int accessId)
        {
            AccessItem item = new AccessItem();
            return ComponentStore.Read(item, accessId) ? item : null;
        }

        internal static IEnumerable<AccessGroup> SubGroups(int parentKey)
        {
            return All<AccessGroup>().Where(g => ParentKey(g) == parentKey);
        }

        internal static IEnumerable<AccessItem> Items(int groupKey)
        {
            return All<AccessItem>().Where(i => GroupKey(i) == groupKey);
        }

        /// <summary>The group and the groups above it, from the top down.</summary>
        internal static List<AccessGroup> Groups(int groupKey)
        {
            List<AccessGroup> chain = new List<AccessGroup>();
            for (AccessGroup group = Group(groupKey); group != null; group = Group(ParentKey(group)))
                chain.Insert(0, group);
            return chain;
        }

        /// <summary>The group at the path of group names; top groups have no parent.</summary>
        internal static AccessGroup FindGroup(IList<string> names)
        {
            List<AccessGroup> groups = All<AccessGroup>().ToList();
            AccessGroup found = null;
            foreach (string name in names)
            {
                int parent = found == null ? 1 : found.AccessGroupKey;
                found = groups.FirstOrDefault(g => Math.Max(ParentKey(g), 1) == parent
                    && string.Equals(g.AccessGroupName, name.Trim(), StringComparison.OrdinalIgnoreCase));
                if (found == null)
                    return null;
            }
            return found;
        }

        /// <summary>The item named by the last element, in the group named by the elements before it.</summary>
        internal static AccessItem FindItem(IList<string> path)
        {
            if (path.Count < 2)
                return null;
            AccessGroup group = FindGroup(path.Take(path.Count - 1).ToList());
            string name = path[path.Count - 1].Trim();
            return group == null ? null : Items(group.AccessGroupKey)
                .FirstOrDefault(i => string.Equals(i.AccessName, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
