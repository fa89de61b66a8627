/*
 * Loads the XML file at path and turns every HallList element into a HallInfo, reading its child
 * elements as text or integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using EntitySet.Common;

namespace XML.LINQ
{
    public class XMLAction
    {
        /// <summary>
        /// No instances; callers use only the static method.
        /// </summary>
        private XMLAction() { }
        public static List<HallInfo> GetHallList(string path)
        {
            XDocument doc = XDocument.Load(path);
            // Descendants finds HallList at any depth. A missing child makes Element return null,
            // so .Value throws, and non-numeric text makes Convert.ToInt32 throw FormatException.
            IEnumerable<HallInfo> list = doc.Descendants("HallList").Select(e => new HallInfo
            {
                HallId = Convert.ToInt32(e.Element("HallId").Value),
                HallName = e.Element("HallName").Value,
                GameId = Convert.ToInt32(e.Element("GameId").Value),
                GameDll = e.Element("GameDLL").Value,
                HallDll = e.Element("HallDLL").Value,
                MaxDeskCount = Convert.ToInt32(e.Element("MaxDeskCount").Value),
                MaxPeopleCount = Convert.ToInt32(e.Element("MaxPeopleCount").Value),
                AllowPeopleInDeskCount = Convert.ToInt32(e.Element("AllowPeopleInDeskCount").Value)
            });
            // ToList runs the deferred query here, so parse errors surface inside this method.
            return list.ToList();
        }
    }
}
