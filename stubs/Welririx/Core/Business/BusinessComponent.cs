// Stand-in for the Welririx application framework (not part of this module): the base of every
// business component. A component class declares its table with [Table] and its properties with
// [Column], [Reference] and [Children]; this base loads, saves and clears it from that mapping.
using System;
using System.Collections.Generic;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    public abstract class BusinessComponent : IComponent, IReadOnlyComponent
    {
        /// <summary>How many levels of references a fresh component creates.</summary>
        internal const int ConstructDepth = 2;
        /// <summary>How many levels of references a load fills.</summary>
        internal const int LoadDepth = 3;

        [ThreadStatic] static int constructLevel;

        object storedKey;
        UserInfo userInfo;
        /// <summary>The FK values last read, kept for references whose class cannot be made.</summary>
        internal readonly Dictionary<string, object> ForeignKeys = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Creates the reference components (a few levels deep, so that
        /// x.Ref.Ref.Key can be written at once) and the child collections.</summary>
        protected BusinessComponent()
        {
            int level = constructLevel;
            constructLevel = level + 1;
            try { Persistence.CreateNested(this, level < ConstructDepth); }
            finally { constructLevel = level; }
        }

        /// <summary>Creates a component as if it stood at the given reference level.</summary>
        internal static object CreateAt(Type type, int level)
        {
            int saved = constructLevel;
            constructLevel = level;
            try { return Activator.CreateInstance(type); }
            finally { constructLevel = saved; }
        }

        internal EntityMap Map { get { return EntityMap.For(GetType()); } }

        internal object StoredKey { get { return storedKey; } set { storedKey = value; } }

        /// <summary>The key: the [Column] property of the table's key column.</summary>
        public virtual object PrimaryKey
        {
            get
            {
                EntityMap m = Map;
                return m.Key != null ? m.Key.Get(this) : storedKey;
            }
            set
            {
                EntityMap m = Map;
                if (m.Key != null) m.Key.Set(this, DbValue.FromDb(value, m.Key.PropType));
                else storedKey = value;
            }
        }

        /// <summary>True after a load that found the row (or an Add).</summary>
        public bool IsLoaded { get; protected internal set; }

        /// <summary>When true, Add/Update also save the elements of the child collections (and
        /// Delete deletes their rows).</summary>
        public bool ProcessCollectionsRecursively { get; set; }

        public UserInfo UserInfo
        {
            get { return userInfo ?? (userInfo = new UserInfo()); }
            set { userInfo = value; }
        }

        /// <summary>Loads the row of PrimaryKey, its references and its child collections.</summary>
        public virtual Result LoadByKey()
        {
            return Persistence.LoadByKey(this);
        }

        /// <summary>Loads the first row matching every mapped field that holds a non-default value.</summary>
        public virtual Result Load()
        {
            return Persistence.LoadBySetFields(this);
        }

        /// <summary>Loads the first row matching the filter.</summary>
        public virtual Result Load(DBOperativeCollection where)
        {
            return Persistence.LoadWhere(this, where);
        }

        /// <summary>Loads by the natural id ([Table(IdColumn = ...)]).</summary>
        public virtual Result LoadByID()
        {
            return Persistence.LoadByID(this);
        }

        /// <summary>Inserts the row (an integer key of 0 or less is given out by the database).</summary>
        public virtual Result Add()
        {
            return Persistence.Insert(this);
        }

        public virtual Result Update()
        {
            return Persistence.Update(this);
        }

        public virtual Result Delete()
        {
            return Persistence.Delete(this);
        }

        /// <summary>Resets every mapped property (key included) to the value of a fresh instance
        /// ("" for a null string), clears the references and empties the child collections.</summary>
        public virtual Result Clear()
        {
            Persistence.Clear(this, new HashSet<object>());
            return Result.Success;
        }

        public Result BeginTransaction() { return Db.BeginTransaction(null); }
        public Result BeginTransaction(string name) { return Db.BeginTransaction(name); }
        public Result CommitTransaction() { return Db.EndTransaction(null, true); }
        public Result CommitTransaction(string name) { return Db.EndTransaction(name, true); }
        public Result RollBackTransaction() { return Db.EndTransaction(null, false); }
        public Result RollBackTransaction(string name) { return Db.EndTransaction(name, false); }
    }
}
