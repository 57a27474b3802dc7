using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace IXVEVO.Client.Common
{
	public class XMLHelper
	{

		public static void _RemoveNodesFromDoc(XmlDocument doc, string xPath, out int numNodesRemoved)
		{
			numNodesRemoved = 0;
			XmlNodeList nodes = doc.SelectNodes(xPath);
			if (nodes == null)
			{
				return;
			}

			// Removing nodes while iterating works because SelectNodes returns a list that does
			// not track later changes; a match with no parent, such as the document node, would
			// throw.
			foreach (XmlNode node in nodes)
			{
				node.ParentNode.RemoveChild(node);
				numNodesRemoved += 1;
			}
		}

		/// <summary>
		/// Loads an xml file into an XmlDocument.
		/// </summary>
		/// <param name="fileSpec">Spec of the xml file</param>
		/// <param name="xml">XmlDocument to load</param>
		/// <param name="error">Error information</param>
		/// <returns>Returns true when succeeded, otherwise returns false with error information.</returns>
		public static bool LoadXmlFile(string fileSpec, out XmlDocument xml, out string error)
		{
			error = string.Empty;
			xml = new XmlDocument();

			try
			{
				// Buffered file read to improve direct XML load performance.
				string xmlContent = string.Empty;
				// A read failure returns false with the error from IOFileHelper, and xml is then
				// an empty document, not null.
				if (false == IOFileHelper.ReadFile(fileSpec, out xmlContent, out error)) { return false; }
				xml.LoadXml(xmlContent);
				return true;
			}
			catch (Exception ex)
			{
				error = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Gets a list of inner text of the nodes given an xml doc and an xpath.
		/// </summary>
		/// <param name="fileSpec">Spec of the xml file</param>
		/// <param name="xPath">The xpath for nodes</param>
		/// <param name="error">Error information</param>
		/// <returns>Returns the list of inner text when succeeded, otherwise returns an empty list with error information.</returns>
		public static List<string> GetListOfInnerText(string fileSpec, string xPath, out string error, bool distinct)
		{
			error = string.Empty;
			List<string> ls = new List<string>();

			try
			{
				XmlDocument xml = new XmlDocument();
				xml.Load(fileSpec);

				foreach (XmlNode childNode in xml.DocumentElement.SelectNodes(xPath))
				{
					if (distinct)
					{
						// Contains does a linear scan, so distinct mode is quadratic in the number
						// of matches.
						if (!ls.Contains(childNode.InnerText))
						{
							ls.Add(childNode.InnerText);
						}
					}
					else
					{
						ls.Add(childNode.InnerText);
					}
				}

				return ls;
			}
			catch (Exception ex)
			{
				error = ex.Message;
				// On failure the list may already hold some items, so check error rather than the
				// count.
				return ls;
			}
		}

		/// <summary>
		/// Gets all the children node names and inner text as pairs given an xml doc and an xpath to the parent node and the
		/// position
		/// </summary>
		/// <param name="fileSpec"></param>
		/// <param name="xPath"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public static string[,] GetChildNodeNameValues(string fileSpec, string xPath, out string error)
		{
			error = string.Empty;

			try
			{
				XmlDocument xml = new XmlDocument();
				xml.Load(fileSpec);

				XmlNode node = xml.DocumentElement.SelectSingleNode(xPath);

				if (null == node) { return null; }
				if (!node.HasChildNodes) { return null; }

				// Row 0 holds the child names and row 1 their inner text, with one column per
				// child; text and comment nodes are included too.
				string[,] childContentPairs = new string[2, node.ChildNodes.Count];

				int i = 0;

				foreach (XmlNode childNode in node.ChildNodes)
				{
					childContentPairs[0, i] = childNode.Name;
					childContentPairs[1, i] = childNode.InnerText;
					++i;
				}

				return childContentPairs;
			}
			catch (Exception ex)
			{
				error = ex.Message;
				return null;
			}
		}

		/// <summary>
		/// Gets all the values of specified child nodes, for example given an xml doc and all the child nodes values given the parent
		/// nodes'
		/// names
		/// </summary>
		/// <param name="fileSpec"></param>
		/// <param name="xPath"></param>
		/// <param name="childNodeNameList"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public static List<string[]> GetAllChildNodeValues(string fileSpec, string xPath, string[] childNodeNameList, out string error)
		{
			error = string.Empty;

			try
			{
				XmlDocument xml = new XmlDocument();
				xml.Load(fileSpec);

				XmlNodeList nodes = xml.DocumentElement.SelectNodes(xPath);

				if (0 == nodes.Count)
				{
					error = "Invalid input (no node satisfying the XPath)";
					return null;
				}

				// GetLength(0) on a one-dimensional array equals Length, so an empty name list is
				// rejected here.
				if (0 == childNodeNameList.GetLength(0))
				{
					error = "Invalid input (no names of child nodes are specified to get values)";
					return null;
				}

				List<string[]> childValues = new List<string[]>(nodes.Count);

				foreach (XmlNode node in nodes)
				{
					string[] childValue = new string[childNodeNameList.Length];
					int index = 0;
					foreach (string childNodeName in childNodeNameList)
					{
						// A node missing any named child gives null and throws, which makes the
						// whole call return null.
						childValue[index] = node[childNodeName].InnerText;
						++index;
					}
					childValues.Add(childValue);
				}

				return childValues;
			}
			catch (Exception ex)
			{
				error = ex.Message;
				return null;
			}
		}

		/// <summary>
		/// Adds one row per node matching the xpath to the table: the key attribute's value (when
		/// includeKeyColumn) and the inner text of each child element, in columns named after
		/// them. Missing columns are added.
		/// </summary>
		/// <returns>Returns true when succeeded, otherwise returns false with error information.</returns>
		public static bool GetParentIdAttributeAndChildNodeNameValues(string fileSpec, string xPath, ref DataTable table, out string error, string keyAttributeName, bool includeKeyColumn)
		{
			error = string.Empty;

			try
			{
				XmlDocument xml = new XmlDocument();
				xml.Load(fileSpec);

				foreach (XmlNode node in xml.DocumentElement.SelectNodes(xPath))
				{
					if (includeKeyColumn && !table.Columns.Contains(keyAttributeName))
					{
						table.Columns.Add(keyAttributeName, typeof(string));
					}
					foreach (XmlNode childNode in node.ChildNodes)
					{
						if (childNode.NodeType == XmlNodeType.Element && !table.Columns.Contains(childNode.Name))
						{
							table.Columns.Add(childNode.Name, typeof(string));
						}
					}

					DataRow row = table.NewRow();
					if (includeKeyColumn)
					{
						row[keyAttributeName] = node.Attributes[keyAttributeName]?.Value;
					}
					foreach (XmlNode childNode in node.ChildNodes)
					{
						if (childNode.NodeType == XmlNodeType.Element)
						{
							row[childNode.Name] = childNode.InnerText;
						}
					}
					table.Rows.Add(row);
				}

				return true;
			}
			catch (Exception ex)
			{
				error = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Gets the values of the named attributes of every node matching the xpath, one array
		/// per node in the order of attributeNames; a missing attribute gives null.
		/// </summary>
		/// <returns>Returns the list, empty with error information on failure; never null.</returns>
		public static List<string[]> GetAllNodeAttributes(string fileSpec, string xPath, string[] attributeNames, out string error)
		{
			error = string.Empty;
			List<string[]> values = new List<string[]>();

			try
			{
				XmlDocument xml = new XmlDocument();
				xml.Load(fileSpec);

				foreach (XmlNode node in xml.DocumentElement.SelectNodes(xPath))
				{
					values.Add(Array.ConvertAll(attributeNames, name => node.Attributes[name]?.Value));
				}
			}
			catch (Exception ex)
			{
				error = ex.Message;
			}

			return values;
		}

		/// <summary>
		/// return all child nodes from xml in a data set.  (actually preferable to string pair idea since major hotfix has 3 values for
		/// each
		/// child node)
		/// </summary>
		/// <returns></returns>
		public static DataSet GetNodeContentToDataSet(string fileSpec, string xPath, out string error)
		{
			error = string.Empty;

			try
			{
				// get xml doc as dataset
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(fileSpec);

				XmlNode node = xmlDoc.DocumentElement.SelectSingleNode(xPath);

				if (node == null) { return null; }
				// Parses the selected node as a fragment so the DataSet infers its schema from
				// that node alone.
				XmlTextReader reader = new XmlTextReader(node.OuterXml, XmlNodeType.Element, null);

				DataSet ds = new DataSet();
				ds.ReadXml(reader);

				return ds;
			}
			catch (Exception ex)
			{
				error = ex.Message;
				return null;
			}
		}

		/// <summary>
		/// Gets a dictionary of (Name, OSId) of the repository Softpaq nodes given an xml doc and an xpath.
		/// </summary>
		/// <param name="fileSpec">Spec of the xml file</param>
		/// <param name="xPath">The xpath for nodes</param>
		/// <param name="error">Error information</param>
		/// <returns>Returns the (Name, OSId) dictionary when succeeded, otherwise returns an empty dictionary with error information.</returns>
		public static Dictionary<string, string> GetDictionaryOfInnerText(string fileSpec, string xPath, out string error, bool distinct)
		{
			error = string.Empty;
			Dictionary<string, string> dc = new Dictionary<string, string>();

			try
			{
				XmlDocument xml = new XmlDocument();
				xml.Load(fileSpec);

				foreach (XmlNode childNode in xml.DocumentElement.SelectNodes(xPath))
				{
					string osId;
					// OSId is not defined for the SoftPaq node for Firmware or Driver
					if (childNode["OSId"] == null)
					{
						osId = string.Empty;
					}
					else
					{
						osId = childNode["OSId"].InnerText;
					}

					if (distinct)
					{
						if (!dc.ContainsKey(childNode["Name"].InnerText))
						{
							dc.Add(childNode["Name"].InnerText, osId);
						}
					}
					else
					{
						// In non-distinct mode a repeated Name throws from Add, and the method
						// returns the entries added so far along with the error.
						dc.Add(childNode["Name"].InnerText, osId);
					}
				}

				return dc;
			}
			catch (Exception ex)
			{
				error = ex.Message;
				return dc;
			}
		}

		/// <summary>
		/// Checks the signature of a signed xml file (a task sequence template).
		/// </summary>
		/// <param name="fileSpec">Spec of the xml file</param>
		/// <returns>True only when the file is signed by IXVEVO and unchanged since.</returns>
		public static bool ValidateXmlFileSignature(string fileSpec)
		{
			return IXVEVO.Common.Utilities.DigitalSignature.XmlFileSignature.ValidSignedByHp(fileSpec);
		}
	}
}
