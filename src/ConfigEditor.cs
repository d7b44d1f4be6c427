/*
 * Reads, writes and removes entries in the appSettings section of an XML config file. Every public
 * call reloads the file through loadConfigDocument, which gets its path from getConfigFilePath.
 * Nothing is cached, so a write shows in the next read, and each write is saved to the path
 * resolved during that call.
 */
using System;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace minermoleGUIcs
{
    public class ConfigEditor
    {
        /// <summary>
        /// Returns the value attribute of the matching add element, or null when no entry has that
        /// key.
        /// </summary>
        public static string ReadSetting(string key)
		{
			XmlDocument xmlDoc = loadConfigDocument();
			XmlNode node = xmlDoc.SelectSingleNode("//appSettings");
			// The XPath is relative, so only appSettings is searched. A key containing a single
			// quote breaks the query.
			XmlElement elem = (XmlElement)node.SelectSingleNode(string.Format("add[@key='{0}']", key));
			if (elem != null) {
				return elem.GetAttribute("value");
			}
			return null;
		}
		
		public static int ReadSettingInt(string key)
		{
			// Stays -1 when the key is missing or its value is not an integer: "42" gives 42,
			// while "abc" or an absent key gives -1, so a stored -1 looks the same as a failure.
			int result = -1;
			XmlDocument xmlDoc = loadConfigDocument();
			XmlNode node = xmlDoc.SelectSingleNode("//appSettings");
			XmlElement elem = (XmlElement)node.SelectSingleNode(string.Format("add[@key='{0}']", key));
			if (elem != null)
			{
				try{
				  string value = elem.GetAttribute("value");
				  result = int.Parse(value);
				}catch
				{}
			}
			return result;
		}

		public static void WriteSetting(string key, string value)
		{
			XmlDocument xmlDoc = loadConfigDocument();
			XmlNode node = xmlDoc.SelectSingleNode("//appSettings");
			
			if (node == null)
				throw new InvalidOperationException("appSettings section not found in "+"config file.");
			try
			{
			     XmlElement elem = (XmlElement)node.SelectSingleNode(string.Format("add[@key='{0}']", key));
				 
				 if (elem != null)
				 {
					elem.SetAttribute("value", value);
				 }
			     else
				 {
					// A key that is not there is appended as a new add element, so WriteSetting
					// both updates and creates entries.
					XmlElement newElem = xmlDoc.CreateElement("add");
					newElem.SetAttribute("key", key);
					newElem.SetAttribute("value", value);
					node.AppendChild(newElem);
				 }
				xmlDoc.Save(getConfigFilePath());
			}
			catch{ throw;}
		}

		public static void RemoveSetting(string key)
		{
			XmlDocument xmlDoc = loadConfigDocument();
			XmlNode node = xmlDoc.SelectSingleNode("//appSettings");
			try
			{
				if (node == null)
					throw new InvalidOperationException("appSettings section not found in "+"config file.");
				
			    node.RemoveChild(node.SelectSingleNode(string.Format("add[@key='{0}']", key)));
				xmlDoc.Save(getConfigFilePath());
			}
			catch(NullReferenceException e)
			{
				// Any NullReferenceException from the lookup or the removal is rethrown as an
				// exception that names the key.
				throw new Exception(string.Format("The key {0} does not exist.", key), e);
			}
		}
		private static XmlDocument loadConfigDocument()
		{
			XmlDocument doc = null;
			try
			{
				doc = new XmlDocument();
				doc.Load(getConfigFilePath());
				return doc;
			}
			catch(System.IO.FileNotFoundException e)
			{
				// Only a missing file is rewrapped; other load errors, such as malformed XML, pass
				// up unchanged.
				throw new Exception("No configuration file found.", e);
			}
		}
		
		private static string getConfigFilePath()
		{
			string cfile = Assembly.GetExecutingAssembly().Location + ".config";
			// A config file next to the executing assembly comes first; otherwise the path becomes
			// MinerMole\minermole.exe.config under the roaming application data folder, unchecked,
			// so a missing file there becomes loadConfigDocument's error.
			if(!File.Exists(cfile)) {
			   cfile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+Path.DirectorySeparatorChar+"MinerMole\\minermole.exe.config";
			  }
			return cfile;
		}
    }
}
