/*
 * Describes case type categories, each with a key, a name and a parent category held as a
 * component reference, plus a collection of them whose ParentCategory is a plain int key rather
 * than a reference.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface ICaseTypeCategory : IComponent
    {
        int CaseTypeCategoryKey { get; set; }
        string CategoryName { get; set; }
        ICaseTypeCategory ParentCategory { get; set; }
    }

    /// <summary>A folder of case types; key 1 is the root, whose children have ParentCategory 1.</summary>
    public class CaseTypeCategory : Component, ICaseTypeCategory
    {
        [ComponentKey] public int CaseTypeCategoryKey { get; set; }
        [ComponentID] public string CategoryName { get; set; } = "";
        public ICaseTypeCategory ParentCategory { get { return Reference<ICaseTypeCategory>(); } set { SetReference(value); } }
    }

    public interface ICaseTypeCategoryCollection : IComponentCollection
    {
        int ParentCategory { get; set; }
    }

    public class CaseTypeCategoryCollection : ComponentCollection<CaseTypeCategory>, ICaseTypeCategoryCollection
    {
        /// <summary>
        /// Holds a parent category key as an int, whereas each item's own ParentCategory is a
        /// reference.
        /// </summary>
        public int ParentCategory { get; set; }
    }
}
