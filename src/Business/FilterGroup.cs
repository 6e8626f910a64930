namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IFilterGroup : IComponent
    {
        int FilterGroupKey { get; set; }
        string Name { get; set; }
        CDRFilterCodeGroupType GroupType { get; set; }
        bool ShowAllCode { get; set; }
    }

    /// <summary>
    /// A named group that ties types (case, hearing, inspection or review types) to the codes
    /// offered for them (case groups or results). With ShowAllCode every code is offered.
    /// </summary>
    public class FilterGroup : Component, IFilterGroup
    {
        private static readonly string[] s_linkCollections =
        {
            "CaseTypeGroupLinkCollection", "CaseGroupGroupLinkCollection", "HearingTypeGroupLinkCollection",
            "HearingResultGroupLinkCollection", "InspectionTypeGroupLinkCollection", "InspectionResultGroupLinkCollection",
            "ReviewTypeGroupLinkCollection", "ReviewResultGroupLinkCollection"
        };

        [ComponentKey] public int FilterGroupKey { get; set; }
        [ComponentID] public string Name { get; set; } = "";
        public CDRFilterCodeGroupType GroupType { get; set; }
        public bool ShowAllCode { get; set; }
        [Children("FilterGroup")] public ICaseTypeGroupLinkCollection CaseTypeLinks { get { return Children<ICaseTypeGroupLinkCollection>(); } set { SetChildren(value); } }
        [Children("FilterGroup")] public IHearingTypeGroupLinkCollection HearingTypeLinks { get { return Children<IHearingTypeGroupLinkCollection>(); } set { SetChildren(value); } }
        [Children("FilterGroup")] public IInspectionTypeGroupLinkCollection InspectionTypeLinks { get { return Children<IInspectionTypeGroupLinkCollection>(); } set { SetChildren(value); } }
        [Children("FilterGroup")] public IReviewTypeGroupLinkCollection ReviewTypeLinks { get { return Children<IReviewTypeGroupLinkCollection>(); } set { SetChildren(value); } }

        /// <summary>Deletes the group with all its links.</summary>
        public override Result Delete()
        {
            Result result = Result.Success;
            foreach (string name in s_linkCollections)
            {
                IComponentCollection links = (IComponentCollection)ComponentFactory.Create(GetType().Namespace + "." + name, CurrentUser);
                links.SetProperty("FilterGroup", FilterGroupKey);
                links.Load();
                result += links.Delete();
            }
            return result + base.Delete();
        }
    }

    public interface IFilterGroupCollection : IComponentCollection
    {
    }

    public class FilterGroupCollection : ComponentCollection<FilterGroup>, IFilterGroupCollection
    {
    }

    /// <summary>What every filter group link has: its group.</summary>
    public interface IFilterGroupLink : IComponent
    {
        IFilterGroup FilterGroup { get; set; }
    }

    /// <summary>
    /// Base of the links between a filter group and one member (a type or a code). A link without
    /// its own key is found by its group and its member.
    /// </summary>
    public abstract class FilterGroupLink : Component, IFilterGroupLink
    {
        [ComponentKey] public int GroupLinkKey { get; set; }
        public IFilterGroup FilterGroup { get { return Reference<IFilterGroup>(); } set { SetReference(value); } }

        /// <summary>The name of the property that holds the member.</summary>
        protected abstract string Member { get; }

        public override Result LoadByKey()
        {
            if (GroupLinkKey > 1)
                return base.LoadByKey();
            return ComponentLookup.ReadWhere(this, "FilterGroup", ComponentStore.StoredValue(this, "FilterGroup"), Member, ComponentStore.StoredValue(this, Member));
        }
    }
}
