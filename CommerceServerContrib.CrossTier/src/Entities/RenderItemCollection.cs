/*
 * Keeps render items in a dictionary keyed by a name taken from each item through a delegate. A
 * second delegate picks the value copied into plain dictionaries. Both Add overloads and both
 * CopyTo methods follow one overwrite rule: when overwrite is false, an item whose name is already
 * present is skipped, so the item already kept wins. The two subclasses fix the delegates for
 * parameters and for extension objects.
 */
namespace CommerceServerContrib.CrossTier.Entities
{
    using System;
    using System.Collections.Generic;

    /// <summary> Render items keyed by name; adding without overwrite keeps an item already there. </summary>
    public abstract class RenderItemCollection<T>
    {
        private readonly Dictionary<string, T> _items = new Dictionary<string, T>();
        private readonly Func<T, string> _name;
        private readonly Func<T, object> _value;

        protected RenderItemCollection(Func<T, string> name, Func<T, object> value)
        {
            _name = name;
            _value = value;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public IEnumerable<T> Items
        {
            get { return _items.Values; }
        }

        public void Add(params T[] items)
        {
            // This overload always overwrites, so when one call holds duplicate names, the last
            // item wins.
            AddItems(true, items);
        }

        public void Add(T item, bool overwrite)
        {
            AddItems(overwrite, new[] { item });
        }

        public void CopyTo(RenderItemCollection<T> target, bool overwrite)
        {
            foreach (T item in _items.Values)
            {
                target.Add(item, overwrite);
            }
        }

        public void CopyTo(Dictionary<string, object> target, bool overwrite)
        {
            foreach (T item in _items.Values)
            {
                // The target gets the value, not the item: Value for parameters, Extension for
                // extension objects.
                if (overwrite || !target.ContainsKey(_name(item)))
                {
                    target[_name(item)] = _value(item);
                }
            }
        }

        private void AddItems(bool overwrite, T[] items)
        {
            foreach (T item in items)
            {
                // A null name makes the dictionary throw before anything is stored.
                if (overwrite || !_items.ContainsKey(_name(item)))
                {
                    _items[_name(item)] = item;
                }
            }
        }
    }

    /// <summary> Render parameters keyed by name. </summary>
    public class RenderParameters : RenderItemCollection<RenderParameter>
    {
        public RenderParameters()
            : base(x => x.Name, x => x.Value)
        {
        }
    }

    /// <summary> Render extension objects keyed by name. </summary>
    public class RenderExtensionObjects : RenderItemCollection<RenderExtensionObject>
    {
        public RenderExtensionObjects()
            : base(x => x.Name, x => x.Extension)
        {
        }
    }
}
