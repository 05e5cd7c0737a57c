// Stand-in of the suite's portal (Welririx.Core.Business): an applet's components by id, and the page/business-object pairs.
using System.Collections;
using System.Collections.Generic;

namespace Welririx.Core.Business
{
	/// <summary>The components (and collections) of an applet, kept by id in the order added.</summary>
	public class ComponentList : IEnumerable<object>
	{
		readonly List<string> ids = new List<string>();
		readonly Dictionary<string, object> items = new Dictionary<string, object>();

		/// <summary>The user components made by moniker are made for.</summary>
		public object User { get; set; }

		public int Count { get { return ids.Count; } }

		/// <summary>Makes the component whose class full name is the moniker and keeps it under the id.</summary>
		public Result Add(string moniker, string id)
		{
			object component = ServerApplication.NewComponent(moniker, null, User);
			if (component == null)
				return new Result(-1, ResultSeverity.Error, "No component class " + moniker);
			return Add(component, id);
		}

		/// <summary>Keeps the component under the id (replacing the one there).</summary>
		public Result Add(object component, string id)
		{
			if (!items.ContainsKey(id))
				ids.Add(id);
			items[id] = component;
			return Result.Success;
		}

		/// <summary>The component (or collection) kept under the id; null when there is none.</summary>
		public IComponent GetByID(string id)
		{
			object found;
			return id != null && items.TryGetValue(id, out found) ? found as IComponent : null;
		}

		public T GetById<T>(string id) where T : class
		{
			object found;
			return id != null && items.TryGetValue(id, out found) ? found as T : null;
		}

		public Result Clear()
		{
			ids.Clear();
			items.Clear();
			return Result.Success;
		}

		public IEnumerator<object> GetEnumerator()
		{
			foreach (string id in ids)
				yield return items[id];
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>The pages of an applet and the business object each one shows.</summary>
	public class BusObjPageCollection : ArrayList
	{
	}

	/// <summary>A page file, the moniker of its business object and the component id it binds.</summary>
	public class BusObjPageItem
	{
		public BusObjPageItem(string pageFile, string busObjMoniker, string componentId)
		{
		}
	}
}
