// Stand-in for Commerce Server's catalog API (CommerceServer.Core, CommerceServer.Core.Catalog): the site agent,
// the catalog context that hands out the inventory context, the import enums and the progress of an import.
// CatalogContext.Create checks that the site exists in Administration.xml in the stand-in data folder (the
// environment variable COMMERCESERVER_DATA, else App_Data under the application's base directory). Of that file
// only the name attribute of Sites/Site is read:
//   <Administration><Sites><Site name="MySite">...</Site></Sites>...</Administration>
namespace CommerceServer.Core
{
    public enum AuthorizationMode
    {
        Default,
        File,
    }
}

namespace CommerceServer.Core.Catalog
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using CommerceServer.Core.Inventory;

    public enum CatalogOperationsStatus
    {
        InProgress,
        Completed,
        Failed,
    }

    public enum ImportMode
    {
        Repopulate,
    }

    public enum TransactionMode
    {
        AbortOnError,
    }

    public enum ImportOperation
    {
        Transacted,
    }

    public class CatalogSiteAgent
    {
        public string SiteName { get; set; }

        public bool IgnoreInventorySystem { get; set; }

        public string AuthorizationPolicyPath { get; set; }

        public AuthorizationMode AuthorizationMode { get; set; }
    }

    public class CatalogContext
    {
        public InventoryContext InventoryContext { get; private set; }

        public static CatalogContext Create(CatalogSiteAgent agent)
        {
            string dataFolder = StandInData.Folder;

            string administration = Path.Combine(dataFolder, "Administration.xml");
            bool known = File.Exists(administration) && XDocument.Load(administration).Root.Elements("Sites").Elements("Site")
                .Any(site => (string)site.Attribute("name") == agent.SiteName);
            if (!known)
            {
                throw new ArgumentException(string.Format("Site '{0}' does not exist in {1}.", agent.SiteName, administration));
            }

            return new CatalogContext
            {
                InventoryContext = agent.IgnoreInventorySystem ? null : new InventoryContext(agent, dataFolder)
            };
        }
    }

    /// <summary>Progress of an import. Status and Errors are a snapshot that only Refresh reloads.</summary>
    public class CatalogOperationProgress
    {
        private readonly object sync = new object();
        private CatalogOperationsStatus status = CatalogOperationsStatus.InProgress;
        private IList<CatalogError> errors = new List<CatalogError>();

        public CatalogOperationProgress()
        {
            Refresh();
        }

        public CatalogOperationsStatus Status { get; private set; }

        public ReadOnlyCollection<CatalogError> Errors { get; private set; }

        public void Refresh()
        {
            lock (sync)
            {
                Status = status;
                Errors = new ReadOnlyCollection<CatalogError>(errors);
            }
        }

        internal void Finish(IList<CatalogError> found)
        {
            lock (sync)
            {
                errors = found;
                status = found.Count == 0 ? CatalogOperationsStatus.Completed : CatalogOperationsStatus.Failed;
            }
        }
    }

    public class CatalogError
    {
        public CatalogError(int lineNumber, string message)
        {
            LineNumber = lineNumber;
            Message = message;
        }

        public int LineNumber { get; private set; }

        public string Message { get; private set; }
    }
}
