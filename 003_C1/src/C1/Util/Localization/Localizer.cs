using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace C1.Util.Localization
{
	/// <summary>
	/// Translates the English texts of the library for the current UI culture. The English text is
	/// the key and also the fallback: a text with no translation is returned as it is. The tables
	/// are the ones LocalizationStrings.FillJapaneseStrings fills; they are filled once per culture
	/// name, on the first lookup made under that culture, so any culture other than Japanese gets
	/// empty tables and keeps the English texts.
	/// </summary>
	internal static class Localizer
	{
		/// <summary>
		/// The four tables of one culture, in the order FillJapaneseStrings takes them.
		/// </summary>
		private class CultureTables
		{
			internal Hashtable Descriptions = new Hashtable();
			internal Hashtable Categories = new Hashtable();
			internal Hashtable Messages = new Hashtable();
			internal Hashtable Forms = new Hashtable();
		}

		// Culture name -> CultureTables. FillJapaneseStrings uses Hashtable.Add and cannot fill the
		// same tables twice, so each culture's tables are made and filled exactly once, under the lock.
		private static Hashtable tablesByCulture = new Hashtable();
		private static object syncRoot = new object();

		private static CultureTables GetTables()
		{
			string cultureName = Thread.CurrentThread.CurrentUICulture.Name;
			lock(syncRoot)
			{
				CultureTables tables = (CultureTables)tablesByCulture[cultureName];
				if(tables == null)
				{
					tables = new CultureTables();
#if DESIGN_STRINGS
					// The designers' assembly has tables of its own, which add keys LocalizationStrings
					// adds too: the two never fill the same tables.
					StringTableLoader.LoadJapaneseStrings(tables.Descriptions, tables.Categories, tables.Messages, tables.Forms, cultureName);
#else
					LocalizationStrings.FillJapaneseStrings(tables.Descriptions, tables.Categories, tables.Messages, tables.Forms, cultureName);
#endif
					tablesByCulture[cultureName] = tables;
				}
				return tables;
			}
		}

		/// <summary>
		/// Returns the translation of a message, or the message itself when it has none. The key is
		/// the full English text, spaces and punctuation included.
		/// </summary>
		internal static string GetString(string text)
		{
			string localized = GetTables().Messages[text] as string;
			return localized != null ? localized : text;
		}

		/// <summary>
		/// The category names the string table of a product (for example "C1Data"). All products
		/// share the one message table, so the key is looked up there like any other message.
		/// </summary>
		internal static string GetString(string category, string key)
		{
			return GetString(key);
		}

		/// <summary>
		/// Returns the translated description stored under key ("TypeName.MemberName"), or null
		/// when there is none; LocalizedDescriptionAttribute then keeps its English text.
		/// </summary>
		internal static string GetDescription(string key)
		{
			return GetTables().Descriptions[key] as string;
		}

		/// <summary>
		/// Returns the translated name of a property category, or null when there is none;
		/// LocalizedCategoryAttribute then keeps the English name.
		/// </summary>
		internal static string GetCategory(string name)
		{
			return GetTables().Categories[name] as string;
		}

		/// <summary>
		/// Translates the texts of a window: the control and all its child controls, their tool bar
		/// buttons, status bar panels and menus, the menus among components, and the extra items
		/// (menus, or lists of strings such as ComboBox.Items). The table is the one stored under
		/// the window's Name; a window with no table keeps its English texts.
		/// </summary>
		internal static void Localize(Control control, IContainer components, params object[] items)
		{
			Hashtable strings = GetTables().Forms[control.Name] as Hashtable;
			if(strings == null)
			{
				return;
			}
			LocalizeControl(control, strings);
			// The designer leaves components null when the window has no components.
			if(components != null)
			{
				foreach(IComponent component in components.Components)
				{
					LocalizeItem(component, strings);
				}
			}
			if(items != null)
			{
				foreach(object item in items)
				{
					LocalizeItem(item, strings);
				}
			}
		}

		private static string Translate(Hashtable strings, string text)
		{
			if(text == null || text.Length == 0)
			{
				return text;
			}
			string localized = strings[text] as string;
			return localized != null ? localized : text;
		}

		private static void LocalizeControl(Control control, Hashtable strings)
		{
			string text = Translate(strings, control.Text);
			// Only a translated text is written back, so controls holding data keep it untouched.
			if(text != control.Text)
			{
				control.Text = text;
			}
			if(control.ContextMenu != null)
			{
				LocalizeItem(control.ContextMenu, strings);
			}
			Form form = control as Form;
			if(form != null && form.Menu != null)
			{
				LocalizeItem(form.Menu, strings);
			}
			ToolBar toolBar = control as ToolBar;
			if(toolBar != null)
			{
				foreach(ToolBarButton button in toolBar.Buttons)
				{
					button.Text = Translate(strings, button.Text);
					button.ToolTipText = Translate(strings, button.ToolTipText);
				}
			}
			StatusBar statusBar = control as StatusBar;
			if(statusBar != null)
			{
				foreach(StatusBarPanel panel in statusBar.Panels)
				{
					panel.Text = Translate(strings, panel.Text);
				}
			}
			foreach(Control child in control.Controls)
			{
				LocalizeControl(child, strings);
			}
		}

		private static void LocalizeItem(object item, Hashtable strings)
		{
			Menu menu = item as Menu;
			if(menu != null)
			{
				foreach(MenuItem menuItem in menu.MenuItems)
				{
					menuItem.Text = Translate(strings, menuItem.Text);
					LocalizeItem(menuItem, strings);
				}
				return;
			}
			IList list = item as IList;
			if(list != null)
			{
				for(int i = 0; i < list.Count; i++)
				{
					string text = list[i] as string;
					string localized = Translate(strings, text);
					if(localized != text)
					{
						list[i] = localized;
					}
				}
			}
		}
	}
}
