// Stand-in for the Welririx application framework (not part of this module): the base of every
// business collection. Its elements are components of class T; [Column] properties of the collection
// class are parent-key filters on T's table. A collection owned by a component through [Children]
// remembers its parent, so Load() re-reads the parent's elements.
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    public abstract class BusinessCollection<T> : IComponentCollection, IReadOnlyComponent, IChildCollection
        where T : BusinessComponent, new()
    {
        readonly List<IComponent> items = new List<IComponent>();
        UserInfo userInfo;
        BusinessComponent parent;
        string parentFkColumn;
        bool pending;

        /// <summary>The number of elements (a collection owned by a reference loads on first use).</summary>
        public int Count { get { EnsureLoaded(); return items.Count; } }

        public object this[int index] { get { EnsureLoaded(); return items[index]; } }

        /// <summary>A parent key to filter on when no filter property is set.</summary>
        public virtual object PrimaryKey { get; set; }

        public bool IsLoaded { get; protected set; }

        public UserInfo UserInfo
        {
            get { return userInfo ?? (userInfo = new UserInfo()); }
            set { userInfo = value; }
        }

        /// <summary>Loads by the filter properties that hold a non-default value, else by the owning
        /// component's key, else every row.</summary>
        public virtual Result Load()
        {
            return LoadByFilters(0);
        }

        public virtual Result LoadByKey()
        {
            return Load();
        }

        public virtual Result Load(DBOperativeCollection where)
        {
            return Persistence.LoadCollection(this, typeof(T), where, null, null, 0);
        }

        /// <summary>from names the physical table (IDOperative); where may hold raw SQL (IDOpFreeForm).</summary>
        public virtual Result Load(DBOperativeCollection from, DBOperativeCollection where)
        {
            return Persistence.LoadCollection(this, typeof(T), where, null, null, 0);
        }

        public virtual Result Load(DBOperativeCollection from, DBOperativeCollection where, DBOperativeCollection orderBy)
        {
            return Persistence.LoadCollection(this, typeof(T), where, orderBy, null, 0);
        }

        /// <summary>Adds an element in memory (nothing is written).</summary>
        public virtual Result Add(IComponent item)
        {
            if (item == null) return Result.Fail("No component to add.");
            EnsureLoaded();
            items.Add(item);
            return Result.Success;
        }

        /// <summary>Removes an element in memory (nothing is written).</summary>
        public virtual Result Remove(IComponent item)
        {
            EnsureLoaded();
            return items.Remove(item) ? Result.Success : Result.NoDataFound;
        }

        /// <summary>Empties the list in memory; the filters are kept.</summary>
        public virtual Result Clear()
        {
            items.Clear();
            pending = false;
            IsLoaded = false;
            return Result.Success;
        }

        /// <summary>Sets item to the element whose key equals key (5 and "5" are equal), or to null.</summary>
        public Result FindByKey<TItem>(object key, ref TItem item)
        {
            EnsureLoaded();
            item = default(TItem);
            foreach (IComponent c in items)
            {
                if (c is TItem && DbValue.KeysEqual(c.PrimaryKey, key))
                {
                    item = (TItem)(object)c;
                    return Result.Success;
                }
            }
            return Result.NoDataFound;
        }

        public IEnumerator GetEnumerator()
        {
            EnsureLoaded();
            return items.ToArray().GetEnumerator();
        }

        void EnsureLoaded()
        {
            if (!pending) return;
            pending = false;
            // Loaded on first use, the elements are filled as by a call of their own.
            LoadFromParent(0);
        }

        /// <summary>Loads the elements of the owning component (by its current key).</summary>
        Result LoadFromParent(int level)
        {
            if (parent == null || parentFkColumn == null) return LoadByFilters(level);
            pending = false;
            List<KeyValuePair<string, object>> byParent = new List<KeyValuePair<string, object>>();
            byParent.Add(new KeyValuePair<string, object>(parentFkColumn, parent.PrimaryKey));
            return Persistence.LoadCollection(this, typeof(T), null, null, byParent, level);
        }

        Result LoadByFilters(int level)
        {
            pending = false;
            EntityMap own = EntityMap.For(GetType());
            List<KeyValuePair<string, object>> columnFilters = new List<KeyValuePair<string, object>>();
            foreach (FieldMap f in own.Columns)
            {
                object v = f.Get(this);
                if (!Persistence.IsDefault(v, null)) columnFilters.Add(new KeyValuePair<string, object>(f.Column, v));
            }
            if (columnFilters.Count == 0)
            {
                string fk = parentFkColumn;
                if (fk == null)
                    foreach (FieldMap f in own.Columns) { fk = f.Column; break; }
                if (parent != null && parentFkColumn != null)
                    columnFilters.Add(new KeyValuePair<string, object>(parentFkColumn, parent.PrimaryKey));
                else if (fk != null && !Persistence.IsDefault(PrimaryKey, null))
                    columnFilters.Add(new KeyValuePair<string, object>(fk, PrimaryKey));
            }
            return Persistence.LoadCollection(this, typeof(T), null, null, columnFilters, level);
        }

        // IChildCollection: how the owning component drives its collection.

        void IChildCollection.AttachParent(BusinessComponent owner, string fkColumn)
        {
            parent = owner;
            parentFkColumn = fkColumn;
        }

        Result IChildCollection.LoadForParent(int level) { return LoadFromParent(level); }

        void IChildCollection.MarkPending(int level)
        {
            items.Clear();
            IsLoaded = false;
            pending = true;
        }

        void IChildCollection.ReplaceItems(IEnumerable<IComponent> loaded)
        {
            items.Clear();
            items.AddRange(loaded);
            pending = false;
            IsLoaded = true;
        }

        IList<IComponent> IChildCollection.Items { get { return items; } }

        Type IChildCollection.ElementType { get { return typeof(T); } }
    }

    /// <summary>What the data layer needs of any BusinessCollection&lt;T&gt;.</summary>
    internal interface IChildCollection
    {
        void AttachParent(BusinessComponent owner, string fkColumn);
        Result LoadForParent(int level);
        void MarkPending(int level);
        void ReplaceItems(IEnumerable<IComponent> loaded);
        IList<IComponent> Items { get; }
        Type ElementType { get; }
        Result Clear();
    }
}
