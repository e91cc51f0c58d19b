using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Selvinex.Common
{
	/// <summary>
	/// Common application settings class. The purpose of using this class is to provide a simple and consistent interface for persisting application settings
	/// between application sessions. Its intention is to permit the automated saving and loading application settings on demand. At the moment is supports saving and loading in XML files, the Windows registry and from the command line. It does not specifically support
	/// user or system scoped settings. These must be dealt with by the user, e.g. choosing the file or registry key to load and save from.
	/// </summary>
	internal class AppSettings
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AppSettings()
		{
			table = new Hashtable();
		}

		/// <summary>
		/// Indexer for direct access to the properties held in the setting.
		/// </summary>
		public string this[string key]
		{
			get { return table[key] as string; }
            set { if (table.ContainsKey(key))
                {
                    this.table[key] = value; return;
                }
                table.Add(key, value);
            }
		}

		/// <summary>
		/// Number of items stored in the underlying hash table.
		/// </summary>
		public int Count
		{
			get { return table.Count; }
		}

		/// <summary>
		/// Determines if the table contains a value for the specified key string.
		/// </summary>
		/// <param name="key"></param>
		/// <returns>True if the the table contains the specified key.</returns>
		public bool Contains(string key)
		{
			return table.Contains(key);
		}

		/// <summary>
		/// Clears the contents of table.
		/// </summary>
		public void Clear()
		{
			this.table.Clear();
		}

		/// <summary>
		/// Loads setttings from an input stream containing an application settings XML file.
		/// </summary>
		/// <param name="stream">The stream to load from.</param>
		public bool LoadFromXml(Stream stream)
		{
			bool retVal = false;
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(stream);
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				this[node.Name] = node.InnerText;
				retVal = true;
			}
			return retVal;
		}

		/// <summary>
		/// Loads settings from the specified application settings XML file.
		/// </summary>
		/// <param name="file">The file path of the source XML file.</param>
		public bool LoadFromXml(string file)
		{
			if (File.Exists(file))
			{
				using (Stream stream = File.OpenRead(file))
				{
					return LoadFromXml(stream);
				}
			}
			return false;
		}

		/// <summary>
		/// Saves settings to an XML file using the specified file path.
		/// Each key is embedded in XML as an element.
		/// The KEY and VALUE of the application settings are respectively written as the tag and data values for that tag.
		/// </summary>
		/// <param name="file">The file path to save the settings to.</param>
		/// <example>
		/// This sample shows how to save the settings to a file.
		/// <code>
		/// appSettings.SaveToXml("myapp.xml");
		/// 
		/// // The myapp.xml file will be created with a following layout:
		/// 
		/// <code>
		///  &lt;?xml version="1.0" encoding="utf-8" ?&gt;
		///  &lt;AppSettings&gt;
		///    &lt;Form1.ClientSize&gt;400; 400&lt;/Form1.ClientSize&gt;
		///    &lt;Form1.Text&gt;Form1&lt;/Form1.Text&gt;
		///  &lt;/AppSettings&gt;
		/// </code>
		/// </code>
		/// </example>
		public void SaveToXml(string file)
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration(@"1.0", @"utf-8", null));
			doc.AppendChild(doc.CreateElement(this.GetType().Name));
			foreach (DictionaryEntry entry in table)
			{
				XmlNode node = doc.CreateElement(entry.Key as string);
				node.AppendChild(doc.CreateTextNode(entry.Value as string));
				doc.DocumentElement.AppendChild(node);
			}
			doc.Save(file);
		}

		/// <summary>
		/// Adds settings to AppSettings from registry.
		/// Each value assigned to parameter object in registry is added to AppSettings.
		/// </summary>
		/// <remarks>Any existing items with the same symbol key values in the source will be replaced.</remarks>
		public bool LoadFromRegistry(RegistryKey key)
		{
			bool retVal = false;
			if (key != null)
			{
				foreach (string valuename in key.GetValueNames())
				{
					this[valuename] = key.GetValue(valuename) as string;
					retVal = true;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Saves settings to the specified registry key.
		/// </summary>
		public void SaveToRegistry(RegistryKey key)
		{
			foreach (DictionaryEntry entry in table)
			{
				key.SetValue(entry.Key as string, entry.Value as string);
			}
		}

		/// <summary>
		/// Adds settings to AppSettings from command line arguments.
		/// Each value assigned to parameter application settings is added to AppSettings.
		/// </summary>
		/// <remarks>Any existing items with the same symbol key values in the source will be replaced.</remarks>
		public bool LoadFromArguments()
		{
			bool retVal = false;
			foreach (string str in Environment.GetCommandLineArgs())
			{
				if (str.StartsWith(@"-"))
				{
					string[] parts = str.Substring(1).Split(new char[] { ':' }, 2);
					if (parts.Length > 0)
					{
						this[parts[0]] = parts.Length == 2 ? parts[1] : string.Empty;
						retVal = true;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// A Dictionary of property keys and values.
		/// </summary>
		protected Hashtable table;
	}
}
