// Stand-in for Commerce Server Foundation's request template store: the templates the service adapter
// runs, read from RequestTemplates.xml in the data folder (COMMERCESERVER_DATA, else App_Data under the
// application's base directory), read again when the file changes.
//
// RequestTemplates.xml:
//   <RequestTemplates>
//     <RequestTemplate Id="CategoryItems" Group="Foundation - All" Model="CatalogItem" Sensitive="false" Description="...">
//       <Parameter Key="CategoryName" />           a property of the model the request may filter or sort on
//       <Parameter Key="Status" Value="Active" />  a fixed filter unless the request gives the key a value
//     </RequestTemplate>
//   </RequestTemplates>
namespace CommerceServer.Foundation.RequestTemplates
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    public static class RequestTemplateStore
    {
        private static readonly object SyncRoot = new object();
        private static string _loadedPath;
        private static DateTime _loadedTime;
        private static List<RequestTemplate> _templates;

        /// <summary>All templates of the file; an empty list when there is no file.</summary>
        public static List<RequestTemplate> Templates
        {
            get
            {
                string path = Path.Combine(StandInData.Folder, "RequestTemplates.xml");
                DateTime time = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
                lock (SyncRoot)
                {
                    if (_templates == null || path != _loadedPath || time != _loadedTime)
                    {
                        _templates = time == DateTime.MinValue ? new List<RequestTemplate>() : Load(path);
                        _loadedPath = path;
                        _loadedTime = time;
                    }

                    return _templates;
                }
            }
        }

        /// <summary>The template with the id (ignoring case), or null.</summary>
        public static RequestTemplate Find(string templateId)
        {
            return Templates.FirstOrDefault(t => string.Equals(t.Id, templateId, StringComparison.OrdinalIgnoreCase));
        }

        private static List<RequestTemplate> Load(string path)
        {
            return XDocument.Load(path).Root.Elements("RequestTemplate").Select(e =>
            {
                var template = new RequestTemplate
                {
                    Id = (string)e.Attribute("Id"),
                    GroupName = (string)e.Attribute("Group"),
                    Description = (string)e.Attribute("Description"),
                    ModelName = (string)e.Attribute("Model"),
                    ContainsSensitiveData = (bool?)e.Attribute("Sensitive"),
                    Parameters = new RequestTemplateParameterCollection(),
                };
                foreach (XElement parameter in e.Elements("Parameter"))
                {
                    template.Parameters.Add(new RequestTemplateParameter((string)parameter.Attribute("Key"), (string)parameter.Attribute("Value")));
                }

                return template;
            }).ToList();
        }
    }
}
