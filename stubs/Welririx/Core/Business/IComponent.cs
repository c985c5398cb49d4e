// Stand-in for the Welririx application framework (not part of this module): the interfaces shared
// by every business component and collection, and the user context a component carries.
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    /// <summary>The base of every business component and collection.</summary>
    public interface IComponent
    {
        object PrimaryKey { get; set; }
        Result LoadByKey();
        Result Load();
        Result Load(DBOperativeCollection where);
        bool IsLoaded { get; }
        UserInfo UserInfo { get; }
    }

    /// <summary>The members every business collection offers.</summary>
    public interface IComponentCollection : IComponent, System.Collections.IEnumerable
    {
        int Count { get; }
        Result Load(DBOperativeCollection from, DBOperativeCollection where);
        Result Load(DBOperativeCollection from, DBOperativeCollection where, DBOperativeCollection orderBy);
        Result Add(IComponent item);
        Result Clear();
        Result FindByKey<TItem>(object key, ref TItem item);
    }

    public interface IReadOnlyComponent
    {
        Result Clear();
    }

    /// <summary>The user context a component was made with; its provider reaches the database.</summary>
    public class UserInfo
    {
        public UserInfo() : this(null) { }

        public UserInfo(object user)
        {
            User = user;
            UsersDefaultProvider = DBProvider.Default;
        }

        /// <summary>The signed-in user the component works for (may be null).</summary>
        public object User { get; set; }

        public IDBProvider UsersDefaultProvider { get; set; }

        public static UserInfo Default { get { return new UserInfo(); } }
    }
}
