// Stand-in for Commerce Server's configuration objects (CommerceServer.Core.Interop.Configuration):
// GlobalConfigFreeThreaded, GlobalConfig2FreeThreaded, SiteConfigReadOnlyFreeThreaded and
// SiteConfigFreeThreaded. They work on Administration.xml in the stand-in data folder (the environment
// variable COMMERCESERVER_DATA, else App_Data under the application's base directory):
//
//   <Administration>
//     <Sites>
//       <Site name="Shop">                                    a site and its local resources
//         <Resource name="Address">
//           <Property name="s_ResourceType">Address</Property>
//           <Property name="s_WebServerMachine">WEB1;WEB2</Property>   several values: ';' between them
//           <Property name="s_Note"/>                         no text: no value (DBNull.Value)
//         </Resource>
//       </Site>
//     </Sites>
//     <GlobalResources>
//       <Resource name="Profiles (Shop)">...</Resource>      same shape as a site's resources
//     </GlobalResources>
//   </Administration>
//
// Fields hold a field per resource (its name), whose value is a recordset with a field per property.
// Initialize reads the file and Fields come from what it read. Each delete re-reads the file, makes its one
// change and writes it back, so that several objects do not undo each other's deletions.
namespace CommerceServer.Core.Interop.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using ADODB;

    internal static class AdministrationFile
    {
        internal static string Path
        {
            get
            {
                return System.IO.Path.Combine(StandInData.Folder, "Administration.xml");
            }
        }

        internal static XDocument Load()
        {
            return XDocument.Load(Path);
        }

        internal static void Change(Action<XDocument> change)
        {
            XDocument document = Load();
            change(document);
            document.Save(Path);
        }

        internal static XElement Site(XDocument document, string name)
        {
            return Find(document.Root.Elements("Sites").Elements("Site"), name, "site");
        }

        internal static XElement Find(IEnumerable<XElement> elements, string name, string what)
        {
            XElement element = elements.FirstOrDefault(e => (string)e.Attribute("name") == name);
            if (element == null)
            {
                throw new ArgumentException(string.Format("There is no {0} '{1}' in {2}.", what, name, Path));
            }
            return element;
        }

        internal static Fields ResourceFields(IEnumerable<XElement> resources)
        {
            return new Fields(resources.Select(r => new Field((string)r.Attribute("name"), new Recordset(new Fields(
                r.Elements("Property").Select(p => new Field((string)p.Attribute("name"), p.IsEmpty ? (object)DBNull.Value : p.Value)))))));
        }
    }

    public class GlobalConfigFreeThreaded
    {
        public void Initialize(string siteName)
        {
            AdministrationFile.Load();
        }

        public void DeleteServiceConfig(string resourceName)
        {
            AdministrationFile.Change(d => AdministrationFile.Find(d.Root.Elements("GlobalResources").Elements("Resource"), resourceName, "global resource").Remove());
        }

        public void DeleteSiteConfig(string siteName)
        {
            AdministrationFile.Change(d => AdministrationFile.Site(d, siteName).Remove());
        }
    }

    public class GlobalConfig2FreeThreaded
    {
        private XDocument document;

        public void Initialize(string siteName)
        {
            document = AdministrationFile.Load();
        }

        /// <summary>A recordset with a field per site; name and value are the site's name.</summary>
        public object Sites()
        {
            return new Recordset(new Fields(document.Root.Elements("Sites").Elements("Site").Select(s => new Field((string)s.Attribute("name"), (string)s.Attribute("name")))));
        }

        public _Recordset GetGlobalResources()
        {
            return new Recordset(AdministrationFile.ResourceFields(AdministrationFile.Load().Root.Elements("GlobalResources").Elements("Resource")));
        }

        public Fields Fields
        {
            get { return AdministrationFile.ResourceFields(document.Root.Elements("GlobalResources").Elements("Resource")); }
        }
    }

    public class SiteConfigReadOnlyFreeThreaded
    {
        protected string siteName;
        private XElement site;

        public void Initialize(string siteName)
        {
            site = AdministrationFile.Site(AdministrationFile.Load(), siteName);
            this.siteName = siteName;
        }

        public Fields Fields
        {
            get { return AdministrationFile.ResourceFields(site.Elements("Resource")); }
        }
    }

    public class SiteConfigFreeThreaded : SiteConfigReadOnlyFreeThreaded
    {
        public object MakeArrayFromString(object values)
        {
            return Convert.ToString(values).Split(';');
        }

        public void DeleteComponentConfig(string resourceName)
        {
            AdministrationFile.Change(d => AdministrationFile.Find(AdministrationFile.Site(d, siteName).Elements("Resource"), resourceName, "resource").Remove());
        }
    }
}
