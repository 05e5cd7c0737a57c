// Stand-in of the suite's portal (Welririx.Core.Business): reflection metadata of business components ([Table], [Column], [Children]).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	/// <summary>A property mapped to a column: a value, or a related component whose primary key the column holds.</summary>
	public sealed class FieldMap
	{
		/// <summary>The property name (for an explicit interface property, the name after the last dot).</summary>
		public string Name;
		public PropertyInfo Property;
		public string Column;
		public bool PrimaryKey;
		public bool NaturalKey;
		/// <summary>The class of the related component (null for a value).</summary>
		public Type RelatedClass;
		public bool IsRelated { get { return RelatedClass != null; } }
	}

	/// <summary>A child collection: the child's foreign-key column holds the owner's primary key.</summary>
	public sealed class ChildMap
	{
		public string Name;
		public PropertyInfo Property;
		public string ForeignKey;
		public Type CollectionClass;
		public Type ItemClass;
	}

	/// <summary>The mapping of one component class, made once by reflection.</summary>
	public sealed class ComponentMap
	{
		static readonly Dictionary<Type, ComponentMap> maps = new Dictionary<Type, ComponentMap>();
		static readonly Dictionary<Type, Type> implementations = new Dictionary<Type, Type>();
		[ThreadStatic] static int creating;

		public Type Type { get; private set; }
		public string Table { get; private set; }
		public FieldMap Key { get; private set; }
		public List<FieldMap> Fields { get; private set; }
		public List<ChildMap> Children { get; private set; }

		/// <summary>The mapping of a component class (or of the class that implements an interface).</summary>
		public static ComponentMap Of(Type type)
		{
			type = ImplementationOf(type) ?? type;
			lock (maps)
			{
				ComponentMap map;
				if (!maps.TryGetValue(type, out map))
				{
					map = new ComponentMap(type);
					maps[type] = map;
				}
				return map;
			}
		}

		ComponentMap(Type type)
		{
			Type = type;
			TableAttribute table = (TableAttribute)Attribute.GetCustomAttribute(type, typeof(TableAttribute), true);
			Table = table != null ? table.Name : type.Name.ToUpperInvariant();
			Fields = new List<FieldMap>();
			Children = new List<ChildMap>();
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				string name = p.Name.Substring(p.Name.LastIndexOf('.') + 1);
				ColumnAttribute column = (ColumnAttribute)Attribute.GetCustomAttribute(p, typeof(ColumnAttribute), true);
				if (column != null)
				{
					FieldMap f = new FieldMap { Name = name, Property = p, Column = column.Name, PrimaryKey = column.PrimaryKey, NaturalKey = column.NaturalKey };
					if (typeof(IComponent).IsAssignableFrom(p.PropertyType))
						f.RelatedClass = ImplementationOf(p.PropertyType);
					Fields.Add(f);
					if (f.PrimaryKey)
						Key = f;
					continue;
				}
				ChildrenAttribute children = (ChildrenAttribute)Attribute.GetCustomAttribute(p, typeof(ChildrenAttribute), true);
				if (children != null)
				{
					Type collection = ImplementationOf(p.PropertyType);
					Children.Add(new ChildMap { Name = name, Property = p, ForeignKey = children.ForeignKeyColumn, CollectionClass = collection, ItemClass = ImplementationOf(ItemTypeOf(collection)) });
				}
			}
		}

		/// <summary>The mapped value or related property of that name (null when there is none).</summary>
		public FieldMap Find(string propertyName)
		{
			foreach (FieldMap f in Fields)
				if (f.Name == propertyName)
					return f;
			return null;
		}

		/// <summary>The child collection property of that name (null when there is none).</summary>
		public ChildMap FindChild(string propertyName)
		{
			foreach (ChildMap c in Children)
				if (c.Name == propertyName)
					return c;
			return null;
		}

		/// <summary>The natural key fields.</summary>
		public List<FieldMap> NaturalKeys
		{
			get { return Fields.FindAll(f => f.NaturalKey); }
		}

		/// <summary>The concrete class for a type: itself when it is a concrete class, else the (only) class in the loaded assemblies that implements it.</summary>
		public static Type ImplementationOf(Type type)
		{
			if (type == null)
				return null;
			if (type.IsClass && !type.IsAbstract)
				return type;
			lock (implementations)
			{
				Type found;
				if (implementations.TryGetValue(type, out found))
					return found;
				// The class named like the interface (IReview: Review) wins over other implementations.
				string name = type.IsInterface && type.Name.StartsWith("I") ? type.Name.Substring(1) : type.Name;
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					string assemblyName = assembly.GetName().Name;
					if (assembly.IsDynamic || assemblyName == "mscorlib" || assemblyName.StartsWith("System") || assemblyName.StartsWith("Microsoft") || assemblyName.StartsWith("Mono"))
						continue;
					Type[] types;
					try { types = assembly.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					catch (Exception) { continue; }
					foreach (Type t in types)
					{
						if (t != null && t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && type.IsAssignableFrom(t) && (found == null || t.Name == name))
							found = t;
					}
				}
				if (found != null)
					implementations[type] = found;
				return found;
			}
		}

		/// <summary>The item type T of a ComponentCollection&lt;T&gt; class.</summary>
		public static Type ItemTypeOf(Type collectionClass)
		{
			for (Type t = collectionClass; t != null; t = t.BaseType)
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ComponentCollection<>))
					return t.GetGenericArguments()[0];
			return null;
		}

		/// <summary>Gives a new component its defaults: strings "" (mapped ones and public ones), related components created (blank), an integer key 1 (no record), other values their default.</summary>
		public static void InitNew(object component)
		{
			ComponentMap map = Of(component.GetType());
			foreach (PropertyInfo p in component.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (p.PropertyType == typeof(string) && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null)
					p.SetValue(component, "", null);
			creating++;
			try
			{
				foreach (FieldMap f in map.Fields)
				{
					if (f.IsRelated)
					{
						// A chain of related components deeper than this is left null (it would be a cycle).
						object related = creating < 8 && f.RelatedClass != null ? Activator.CreateInstance(f.RelatedClass) : null;
						if (related is IUserOwned && component is IUserOwned)
							((IUserOwned)related).User = ((IUserOwned)component).User;
						f.Property.SetValue(component, related, null);
					}
					else if (f.Property.CanWrite)
					{
						f.Property.SetValue(component, f.PrimaryKey && f.Property.PropertyType == typeof(int) ? 1 : DefaultOf(f.Property.PropertyType), null);
					}
				}
			}
			finally
			{
				creating--;
			}
		}

		/// <summary>Hands the user on to the related components.</summary>
		public static void SetUserOfRelated(object component, object user)
		{
			foreach (FieldMap f in Of(component.GetType()).Fields)
			{
				IUserOwned related = f.IsRelated ? f.Property.GetValue(component, null) as IUserOwned : null;
				if (related != null && related.User != user)
					related.User = user;
			}
		}

		public static object GetPrimaryKey(object component)
		{
			ComponentMap map = Of(component.GetType());
			return map.Key.Property.GetValue(component, null);
		}

		public static void SetPrimaryKey(object component, object value)
		{
			ComponentMap map = Of(component.GetType());
			map.Key.Property.SetValue(component, ConvertTo(value, map.Key.Property.PropertyType), null);
		}

		/// <summary>Two keys are equal when they are stored alike (5 and "5", an enum and its number).</summary>
		public static bool KeysEqual(object a, object b)
		{
			object x = Database.ToDbValue(a), y = Database.ToDbValue(b);
			return Convert.ToString(x, CultureInfo.InvariantCulture) == Convert.ToString(y, CultureInfo.InvariantCulture);
		}

		/// <summary>A key is set when it is not null, not blank and, for an integer, above 1.</summary>
		public static bool IsKeySet(object key)
		{
			if (key == null)
				return false;
			if (key is string)
				return ((string)key).Trim().Length > 0;
			if (key is int)
				return (int)key > 1;
			return true;
		}

		public static object DefaultOf(Type type)
		{
			if (type == typeof(string))
				return "";
			return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
		}

		/// <summary>Converts a stored or given value to the property type (NULL to the default, text dates to DateTime, numbers to enums).</summary>
		public static object ConvertTo(object value, Type type)
		{
			if (value == null || value == DBNull.Value)
				return DefaultOf(type);
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (target.IsInstanceOfType(value))
				return value;
			if (target == typeof(string))
			{
				if (value is DateTime)
					return ((DateTime)value).ToString(Database.DateFormat, CultureInfo.InvariantCulture);
				if (value is Enum)
					return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			if (value is string && ((string)value).Trim().Length == 0)
				return DefaultOf(type);
			if (target.IsEnum)
			{
				if (value is string)
				{
					long n;
					if (long.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
						return Enum.ToObject(target, n);
					return Enum.Parse(target, (string)value, true);
				}
				return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			if (target == typeof(DateTime))
			{
				if (value is string)
				{
					DateTime d;
					string s = ((string)value).Trim();
					if (DateTime.TryParseExact(s, new[] { Database.DateFormat, "yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
						return d;
					return DateTime.Parse(s, CultureInfo.InvariantCulture);
				}
				return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
			}
			if (target == typeof(bool))
			{
				if (value is string)
				{
					string s = ((string)value).Trim();
					return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("Y", StringComparison.OrdinalIgnoreCase);
				}
				return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
			}
			return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}
	}
}
