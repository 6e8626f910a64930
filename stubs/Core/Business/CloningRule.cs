// Stand-in for the framework: deep copies of components. A cloning rule names a child collection
// (a [Children] property) to copy under each copied row, which of its rows to copy (Filter), and
// which references of the copies must point at the copied rows instead of the originals.
namespace Welririx.Core.Business
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    public class CloningRule
    {
        private readonly List<CloningRule> m_children = new List<CloningRule>();

        /// <summary>Names of the references (or key properties) of a copied row to redirect to copies.</summary>
        public List<string> m_oReferenceRepairItems = new List<string>();

        /// <param name="name">The child collection property to copy; "this" for the component itself.</param>
        public CloningRule(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>Rows for which this returns false are not copied (nor anything under them).</summary>
        public Predicate<IComponent> Filter { get; set; }

        public void AddChildCloningRule(CloningRule rule)
        {
            m_children.Add(rule);
        }

        /// <summary>
        /// Stores a copy of the source as the target (a new component of the same class), then, by
        /// the child rules, copies of the child rows under the copies; finally redirects the repair
        /// items of every copy that point at a copied row.
        /// </summary>
        public Result Clone(IComponent source, IComponent target)
        {
            Dictionary<string, object> copies = new Dictionary<string, object>();
            List<KeyValuePair<CloningRule, Component>> made = new List<KeyValuePair<CloningRule, Component>>();
            Component copy = (Component)target;
            CopyValues((Component)source, copy);
            ComponentStore.Insert(copy);
            Record(copies, (Component)source, copy);
            made.Add(new KeyValuePair<CloningRule, Component>(this, copy));
            CloneChildren((Component)source, copy, copies, made);
            foreach (KeyValuePair<CloningRule, Component> row in made)
            {
                foreach (string name in row.Key.m_oReferenceRepairItems)
                    Repair(row.Value, name, copies);
                ComponentStore.Write(row.Value);
            }
            return Result.Success;
        }

        private void CloneChildren(Component source, Component target, Dictionary<string, object> copies, List<KeyValuePair<CloningRule, Component>> made)
        {
            foreach (CloningRule rule in m_children)
            {
                PropertyInfo property = source.GetType().GetProperty(rule.Name);
                ChildrenAttribute link = property == null ? null : property.GetCustomAttribute<ChildrenAttribute>();
                IComponentCollection rows = property == null ? null : property.GetValue(source, null) as IComponentCollection;
                if (link == null || rows == null)
                    throw new InvalidOperationException(source.GetType().Name + " has no child collection " + rule.Name);
                foreach (Component row in rows.Cast<Component>().ToList())
                {
                    if (rule.Filter != null && !rule.Filter(row))
                        continue;
                    Component copy = (Component)Activator.CreateInstance(row.GetType());
                    copy.CurrentUser = target.CurrentUser;
                    CopyValues(row, copy);
                    PropertyInfo parent = copy.GetType().GetProperty(link.ParentProperty);
                    if (ComponentStore.IsReference(parent))
                        copy.SetReferenceKey(parent, target.PrimaryKeyValue);
                    else
                        parent.SetValue(copy, ComponentStore.Convert(target.PrimaryKeyValue, parent.PropertyType), null);
                    ComponentStore.Insert(copy);
                    Record(copies, row, copy);
                    made.Add(new KeyValuePair<CloningRule, Component>(rule, copy));
                    rule.CloneChildren(row, copy, copies, made);
                }
            }
        }

        /// <summary>Copies the persisted values and reference keys, leaving an integer key unset.</summary>
        private static void CopyValues(Component source, Component target)
        {
            PropertyInfo key = ComponentStore.KeyProperty(source.GetType());
            foreach (PropertyInfo p in ComponentStore.Persisted(source.GetType()))
            {
                if (ComponentStore.IsReference(p))
                    target.SetReferenceKey(p, source.GetReferenceKey(p));
                else if (p.Name != key.Name || p.PropertyType == typeof(string))
                    p.SetValue(target, p.GetValue(source, null), null);
            }
        }

        private static void Record(Dictionary<string, object> copies, Component original, Component copy)
        {
            copies[Id(original.GetType(), original.PrimaryKeyValue)] = copy.PrimaryKeyValue;
        }

        private static string Id(Type type, object key)
        {
            return type.FullName + "|" + Convert.ToString(key, CultureInfo.InvariantCulture);
        }

        /// <summary>A reference is redirected to the copy of the row it names; a scalar repair item
        /// is taken as the key of the copied class whose key property has that name.</summary>
        private static void Repair(Component row, string name, Dictionary<string, object> copies)
        {
            PropertyInfo p = row.GetType().GetProperty(name);
            if (p == null)
                return;
            object copied;
            if (ComponentStore.IsReference(p))
            {
                Type type = ComponentFactory.Implementation(p.PropertyType);
                if (type != null && copies.TryGetValue(Id(type, row.GetReferenceKey(p)), out copied))
                    row.SetReferenceKey(p, copied);
                return;
            }
            foreach (string id in copies.Keys.ToList())
            {
                Type type = ComponentFactory.FindType(id.Substring(0, id.IndexOf('|')));
                if (type != null && ComponentStore.KeyProperty(type).Name == name && copies.TryGetValue(Id(type, p.GetValue(row, null)), out copied))
                {
                    p.SetValue(row, ComponentStore.Convert(copied, p.PropertyType), null);
                    return;
                }
            }
        }
    }
}
