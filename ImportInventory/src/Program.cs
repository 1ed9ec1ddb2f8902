/*
 * Imports an inventory catalog from an XML file into a site from the command line, using the site
 * name, the file path and an optional authorization policy file path as arguments. Main configures
 * a site agent, builds a catalog context and hands its inventory context to
 * ImportInventoryCatalog. That method starts the import, polls until it finishes, and on failure
 * sets the process exit code and prints each error. Main then reads that exit code to choose its
 * final message.
 */
using System;
using System.IO;
using System.Security.Principal;
using CommerceServer.Core;
using CommerceServer.Core.Catalog;
using CommerceServer.Core.Inventory;

namespace ImportInventory
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            CatalogSiteAgent catalogAgent = new CatalogSiteAgent();

            Console.WriteLine(string.Format("Importing inventory for site {0} using file {1}", args[0], args[1]));

            catalogAgent.SiteName = args[0];
            catalogAgent.IgnoreInventorySystem = false;

            // A third argument switches authorization to file mode with that path as the policy.
            if(args.Length >= 3)
            {
                Console.WriteLine(string.Format("AzMan file provided {0}", args[2]));

                catalogAgent.AuthorizationPolicyPath = args[2];
                catalogAgent.AuthorizationMode = AuthorizationMode.File;
            }

            var catalogContext = CatalogContext.Create(catalogAgent);

            ImportInventoryCatalog(catalogContext.InventoryContext, args[1]);

            // ImportInventoryCatalog sets ExitCode to 1 only on a failed import, so it reports the
            // outcome here and is also the process exit code.
            Console.WriteLine(Environment.ExitCode == 0 ? "Finished importing inventory catalog..." : "Inventory import failed.");
            
        }

        public static void ImportInventoryCatalog(InventoryContext inventoryContext, string inventoryFile)
        {
            // initialize the general inventory catalog import options object

            var importOptions = new InventoryImportOptions
            {
                Mode = ImportMode.Repopulate,
                TransactionMode = TransactionMode.AbortOnError,
                Operation = ImportOperation.Transacted,
                ErrorThreshold = 100,
                ImportSchemaChanges = true,
                ExportReady = true
            };

            //Starting the inventory catalog import
            var importProgress = inventoryContext.ImportXml(importOptions, inventoryFile);

            // ImportXml returns a progress object, which is refreshed every three seconds until
            // its status is no longer InProgress.
            while( importProgress.Status == CatalogOperationsStatus.InProgress)
            {
                System.Threading.Thread.Sleep(3000);
                importProgress.Refresh();
            }

            // Only a Failed status counts as an error, and any other final status leaves the exit
            // code unchanged.
            if (importProgress.Status == CatalogOperationsStatus.Failed)
            {
                Environment.ExitCode = 1;
                foreach (var err in importProgress.Errors)
                {
                    Console.WriteLine(string.Format("Line number: {0} Error message: {1}", err.LineNumber, err.Message));
                }
            }
        }
    }
}
