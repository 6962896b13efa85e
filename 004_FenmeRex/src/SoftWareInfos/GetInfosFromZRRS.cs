/*
 * Finds installation paths and session state from the registry, the process list, an XML file and
 * the Access database. getZRRSDirectory reads the Library value under HKLM\SOFTWARE\csstax and
 * returns its parent folder, and that folder is the argument the other methods expect.
 * isZRRSLogged and getLoggedUser both scan UserInfos.xml for a user element whose logged child
 * holds "1", and the first also requires a running process named winform. _getETAXDirectory
 * queries T_system_software after setting AccessHelper.Conn, while getETAXDirectory reads a
 * registry value and ignores its argument.
 */
using System;
using System.IO;
using System.Xml;

using Microsoft.Win32;
using System.Diagnostics;

using FenmeRex.RecordUserActions;

namespace FenmeRex.SoftWareInfos
{
    public class GetInfosFromZRRS
    {
         public static string getZRRSDirectory()
        {
            string retStr = string.Empty;

            retStr = getLocalMachineSubKeyValue(@"SOFTWARE\csstax", "Library", string.Empty);
            // An empty result means the key or value is missing. Otherwise the value is treated as
            // a file path and its folder is kept, so a value of C:\A\B\x.dll yields C:\A\B.
            if (!retStr.Equals(string.Empty))
            {
                FileInfo fInfo = new FileInfo(retStr);
                retStr = fInfo.DirectoryName;
            }

            return retStr;
        }

         public static bool isZRRSLogged(string ZRRSDirectory)
         {
             bool retBool = false;

             // Without the process, the XML file is not read at all.
             if (!isZRRSStarted())
             {
                 return false;
             }

             string fileName = ZRRSDirectory + Path.DirectorySeparatorChar + "UserInfos.xml";
             if (System.IO.File.Exists(fileName))
             {
                 XmlDocument xmlDoc = new XmlDocument();
                 // A null resolver stops Load from fetching external resources that the file
                 // references.
                 xmlDoc.XmlResolver = null;
                 xmlDoc.Load(fileName);

                 // The root must be a users element; otherwise xmlNode is null and the next line
                 // throws.
                 XmlNode xmlNode = xmlDoc.SelectSingleNode("users");

                 XmlNodeList nodeList = xmlNode.ChildNodes;
                 foreach (XmlNode userNode in nodeList)
                 {
                     // Every child of users and of each user must be an element, because a comment
                     // or text node makes this cast throw.
                     XmlElement userElem = (XmlElement)userNode;

                     XmlNodeList childNodeList = userElem.ChildNodes;
                     foreach (XmlNode cNode in childNodeList)
                     {
                         XmlElement cElem = (XmlElement)cNode;

                         // The match is case-sensitive and exact, so text such as " 1" does not
                         // count as logged in.
                         if (cElem.Name == "logged" && cElem.InnerText.Equals("1"))
                         {
                             retBool = true;
                             break;
                         }
                     }
                     // Stops at the first logged-in user.
                     if (retBool)
                     {
                         break;
                     }
                 }

             }

             return retBool;
         }

         public static string _getETAXDirectory(string ZRRSDirectory)
         {
             string retStr = string.Empty;

             if (!AccessHelper.accessExists(ref AccessHelper.Conn, ZRRSDirectory))
             {
                 return retStr;
             }

             // Only the first matching row is used, and its spath column holds the path.
             string sql = "select * from T_system_software where sname='Dzsb.Qyd.Shell.exe' and flag='1'";
             System.Data.DataTable dt = AccessHelper.GetDataTable(sql);
             if (dt != null && dt.Rows.Count > 0)
             {
                 retStr = dt.Rows[0]["spath"].ToString();
             }

             return retStr;
         }

         public static string getETAXDirectory(string ZRRSDirectory)
         {
             string retStr = string.Empty;

             try
             {
                 string subkey = "SOFTWARE\\eTax@SH";
                 // Opened read-only. A missing Path value makes GetValue return null, the ToString
                 // call throws, and the inner catch returns an empty string.
                 RegistryKey hk = Registry.LocalMachine.OpenSubKey(subkey, false);

                 if (hk == null)
                 {
                     return string.Empty;
                 }

                 try
                 {
                     retStr = hk.GetValue("Path").ToString();
                     hk.Close();
                 }
                 catch
                 {
                     return string.Empty;
                 }
             }
             catch
             {
             }

             return retStr;
         }

         /// <summary>
         /// Uses the same scan as isZRRSLogged, but with no process check.
         /// </summary>
         public static string getLoggedUser(string ZRRSDirectory)
         {
             string retStr = "";

             string fileName = ZRRSDirectory + Path.DirectorySeparatorChar + "UserInfos.xml";
             if (System.IO.File.Exists(fileName))
             {
                 bool flag=false;

                 XmlDocument xmlDoc = new XmlDocument();
                 xmlDoc.XmlResolver = null;
                 xmlDoc.Load(fileName);

                 XmlNode xmlNode = xmlDoc.SelectSingleNode("users");

                 XmlNodeList nodeList = xmlNode.ChildNodes;
                 foreach (XmlNode userNode in nodeList)
                 {
                     XmlElement userElem = (XmlElement)userNode;

                     XmlNodeList childNodeList = userElem.ChildNodes;
                     foreach (XmlNode cNode in childNodeList)
                     {
                         XmlElement cElem = (XmlElement)cNode;

                         if (cElem.Name == "logged" && cElem.InnerText.Equals("1"))
                         {
                             flag = true;
                             break;
                         }
                     }

                     if (flag)
                     {
                         // A second pass over the same children finds username. If the logged-in
                         // user has none, the result stays empty.
                         foreach (XmlNode cNode in childNodeList)
                         {
                             XmlElement cElem = (XmlElement)cNode;

                             if (cElem.Name == "username")
                             {
                                 retStr = cElem.InnerText;
                                 break;
                             }
                         }
                         // Later users are ignored once a logged-in one is found, even if it has
                         // no username.
                         break;
                     }
                 }

             }

             return retStr;
         }

        public static bool isZRRSStarted()
        {
            bool retBool = false;

            // The name is matched without the .exe extension, and any process with that name
            // counts.
            Process[] pros = Process.GetProcessesByName("winform");
            if (pros.Length > 0)
            {
                retBool = true;
            }

            return retBool;
        }

        public static string getLocalMachineSubKeyValue(string subKey, string name, string defaultValue)
        {
            string retStr = string.Empty;

            RegistryKey hk = Registry.LocalMachine.OpenSubKey(subKey);
            if (hk == null)
            {
                // Returned when the key is missing. A missing value under an existing key also
                // falls back to defaultValue through GetValue.
                return defaultValue;
            }
            retStr = hk.GetValue(name, defaultValue).ToString();

            hk = null;

            return retStr;

        }

    }
}
