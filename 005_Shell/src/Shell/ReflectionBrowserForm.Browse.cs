using System;
using System.Collections;
using System.Reflection;
using Infralution.Controls.VirtualTree;

namespace Shell
{
	/// <summary>
	/// The tree of the reflection browser: the modules of the loaded assemblies, their namespaces,
	/// types and methods (constructors and property accessors included). The filter text keeps the
	/// rows whose name path holds it; a namespace or type that only leads to matching members is
	/// shown grey. A double-click hands the picked name to PathCallback.
	/// </summary>
	public partial class ReflectionBrowserForm
	{
		private ArrayList assemblyItems;

		public ReflectionBrowserForm()
		{
			InitializeComponent();
			loadedAssemblies = new ArrayList();
			assemblyItems = new ArrayList();
			Comparer = new RowComparer();
			virtualTree.ShowRootRow = false;
			virtualTree.GetChildren += new GetChildrenHandler(this.virtualTree_GetChildren);
			virtualTree.GetCellData += new GetCellDataHandler(this.virtualTree_GetCellData);
			virtualTree.GetBinding += new GetBindingHandler(this.virtualTree_GetBinding);
			toolStripFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FilterKeyDown);
			virtualTree.DataSource = assemblyItems;
		}

		/// <summary>
		/// Loads the assembly at the path and adds its modules to the tree. A path that does not
		/// load leaves the tree as it was.
		/// </summary>
		public void LoadAssembly(string path)
		{
			try
			{
				if (path == null || path.Trim().Length == 0)
				{
					return;
				}
				Assembly assembly = Assembly.LoadFrom(path);
				assemblyString = path;
				AddAssembly(assembly, ref loadedAssemblies);
				virtualTree.DataSource = assemblyItems;
			}
			catch (Exception ex)
			{
				MainForm.LogException(ex);
			}
		}

		/// <summary>
		/// Adds the assemblies the given one references, each found by its name or beside the given
		/// assembly; a reference that cannot be loaded is skipped.
		/// </summary>
		public void AddReferencedAssemblies(Assembly assembly, ref ArrayList assemblies)
		{
			AddAssembly(assembly, ref assemblies);
			string folder = System.IO.Path.GetDirectoryName(assembly.Location);
			foreach (AssemblyName name in assembly.GetReferencedAssemblies())
			{
				try
				{
					string local = System.IO.Path.Combine(folder, name.Name + ".dll");
					AddAssembly(System.IO.File.Exists(local) ? Assembly.LoadFrom(local) : Assembly.Load(name), ref assemblies);
				}
				catch (Exception ex)
				{
					MainForm.LogException(ex);
				}
			}
		}

		private void AddAssembly(Assembly assembly, ref ArrayList assemblies)
		{
			if (!assemblies.Contains(assembly))
			{
				assemblies.Add(assembly);
			}
			foreach (Module module in assembly.GetModules())
			{
				if (!assemblyItems.Contains(module))
				{
					assemblyItems.Add(module);
				}
			}
		}

		/// <summary>
		/// The picked row's name goes to PathCallback and the browser closes: from the trigger
		/// pages only a method can be picked, from the filter pages a namespace or type as well.
		/// </summary>
		private void virtualTree_DoubleClick(object sender, System.EventArgs e)
		{
			object item = virtualTree.SelectedItem;
			Row row = virtualTree.SelectedRow;
			if (item == null || item is Module || (fromTrigger && !(item is MethodBase)))
			{
				return;
			}
			if (PathCallback != null)
			{
				PathCallback(PathOf(row));
			}
			Close();
		}

		/// <summary>
		/// The dotted name path of a row below its module, e.g. "System.IO.File.Exists" for a
		/// method, "System.IO.File" for a type and "System.IO" for a namespace.
		/// </summary>
		public static string PathOf(Row row)
		{
			object item = row.Item;
			if (item is MethodBase)
			{
				return PathOf(row.ParentRow) + "." + ((MethodBase)item).Name;
			}
			if (item is Type)
			{
				return ((Type)item).FullName.Replace('+', '.');
			}
			return item as string ?? "";
		}

		/// <summary>
		/// The name a row shows: a module's file name, a namespace ("" for none), a type's name or
		/// a method's signature.
		/// </summary>
		private static string NameOf(object item)
		{
			if (item is Module)
			{
				return ((Module)item).Name;
			}
			if (item is Type)
			{
				return ((Type)item).Name;
			}
			return item.ToString();
		}

		private string FilterText
		{
			get
			{
				string text = toolStripFilter.Text.Trim();
				return text.Length == 0 ? null : text;
			}
		}

		private static bool Holds(string name, string filter)
		{
			return filter == null || name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		private static Type[] TypesOf(Module module)
		{
			try
			{
				return module.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				ArrayList types = new ArrayList();
				foreach (Type type in ex.Types)
				{
					if (type != null)
					{
						types.Add(type);
					}
				}
				return (Type[])types.ToArray(typeof(Type));
			}
		}

		private static MethodBase[] MethodsOf(Type type)
		{
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
			ArrayList methods = new ArrayList(type.GetConstructors(flags));
			methods.AddRange(type.GetMethods(flags));
			return (MethodBase[])methods.ToArray(typeof(MethodBase));
		}

		private static string NamespaceOf(Type type)
		{
			return type.Namespace ?? "";
		}

		private bool TypeMatches(Type type, string filter)
		{
			if (Holds(type.FullName, filter))
			{
				return true;
			}
			foreach (MethodBase method in MethodsOf(type))
			{
				if (Holds(type.FullName + "." + method.Name, filter))
				{
					return true;
				}
			}
			return false;
		}

		private void virtualTree_GetChildren(object sender, GetChildrenEventArgs e)
		{
			object item = e.Row.Item;
			string filter = FilterText;
			ArrayList children = new ArrayList();
			if (item is Module)
			{
				foreach (Type type in TypesOf((Module)item))
				{
					string ns = NamespaceOf(type);
					if (!children.Contains(ns) && TypeMatches(type, filter))
					{
						children.Add(ns);
					}
				}
			}
			else if (item is string)
			{
				foreach (Type type in TypesOf((Module)e.Row.ParentRow.Item))
				{
					if (NamespaceOf(type) == (string)item && TypeMatches(type, filter))
					{
						children.Add(type);
					}
				}
			}
			else if (item is Type)
			{
				Type type = (Type)item;
				foreach (MethodBase method in MethodsOf(type))
				{
					if (Holds(type.FullName, filter) || Holds(type.FullName + "." + method.Name, filter))
					{
						children.Add(method);
					}
				}
			}
			else
			{
				return;
			}
			children.Sort(Comparer);
			e.Children = children;
		}

		private void virtualTree_GetCellData(object sender, GetCellDataEventArgs e)
		{
			object item = e.Row.Item;
			if ((item is Module && e.Column == columnModules)
				|| (item is string && e.Column == columnNamespaces)
				|| (item is Type && e.Column == columnTypes)
				|| (item is MethodBase && e.Column == columnMethods))
			{
				e.CellData.Value = NameOf(item);
			}
			else if (item is Module || e.Column != virtualTree.MainColumn)
			{
				e.CellData.Value = "";
			}
		}

		/// <summary>
		/// A namespace or type shown only for a matching member it holds is drawn grey.
		/// </summary>
		private void virtualTree_GetBinding(object sender, GetBindingEventArgs e)
		{
			string filter = FilterText;
			object item = e.Row.Item;
			if (filter != null && (item is string || item is Type) && !Holds(PathOf(e.Row), filter))
			{
				e.RowBinding = objectRowBindingWeakVisible;
			}
		}
	}
}
