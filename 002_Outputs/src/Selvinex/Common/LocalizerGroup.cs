using System;
using System.Xml;
using System.Reflection;
using System.Globalization;
using System.Collections;

namespace Selvinex.Common
{
	/// <summary>
	/// Holds the texts of one enum type in one culture. They come from an embedded XML resource
	/// named after the enum's full name with '+' replaced by '.', e.g. nested enum "A.B+C" reads
	/// "A.B.C.xml". Without the resource the table stays empty, and every lookup falls back to the
	/// entry name.
	/// </summary>
	internal class LocalizerGroup
	{
		/// <summary>
		/// Holds the enum type.
		/// </summary>
		public Type Enumeration
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the culture.
		/// </summary>
		public CultureInfo Culture
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the group hashtable.
		/// </summary>
		public Hashtable Table
		{
			get;
			private set;
		}

		public LocalizerGroup(Type enumeration, CultureInfo culture)
		{
			this.Enumeration = enumeration;
			this.Culture = culture;

			this.Table = new Hashtable();

			// Search for the ressource
			using (var stream = Utils.FindResource(Assembly.GetAssembly(this.Enumeration), this.Enumeration.FullName.Replace('+', '.') + ".xml"))
			{
				// Found?
				if (stream != null)
				{
					var document = new XmlDocument();
					// With no resolver, external resources referenced by the document are not
					// fetched.
					document.XmlResolver = null;
					document.Load(stream);
					stream.Dispose();

					foreach (XmlNode node in document.DocumentElement.ChildNodes)
					{
						if (node.NodeType != XmlNodeType.Element)
							continue;
						// Order of preference is the exact culture name, then the parent for a
						// specific culture (e.g. "de-DE" to "de"), then the first attribute.
						var attribute = node.Attributes[Culture.Name];
						if (attribute == null && !Culture.IsNeutralCulture)
							attribute = node.Attributes[Culture.Parent.Name];
						if (attribute == null && node.Attributes.Count > 0)
							// Get the first attribute always in the list - as the default
							attribute = node.Attributes[0];

						// Elements without attributes get no entry. A repeated element name makes
						// Hashtable.Add throw. The two characters "\n" become a line break.
						if (attribute != null)
							Table.Add(node.Name, attribute.Value.Replace(@"\n", Environment.NewLine));
					}
				}
			}
		}
	}
}
