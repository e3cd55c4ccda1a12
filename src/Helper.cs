/*
 * Static helpers that read settings from the running application's appSettings, pull a connection
 * string out of another XML config file, and append timestamped lines to log.txt in the
 * application's base directory.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml;

namespace Book.DAL
{
    public static class Helper
    {
        public static string GetWebconfig(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        public static string GetConn(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            // The XPath matches every add element under any connectionStrings node, and
            // SelectSingleNode returns only the first, so a file with several entries yields the
            // first one listed.
            return doc.SelectSingleNode("//connectionStrings/add/@connectionString").Value;
        }

        public static void WriteLog(string text)
        {
            File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "log.txt", DateTime.Now + " " + text + Environment.NewLine);
        }
    }
}
