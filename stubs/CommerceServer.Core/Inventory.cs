// Stand-in for Commerce Server's inventory API (CommerceServer.Core.Inventory): InventoryContext.ImportXml and
// InventoryImportOptions. ImportXml reads and checks the file on another thread and returns at once; the
// CatalogOperationProgress it returns ends Completed or Failed (see Catalog.cs).
//
// Inventory file format (this stand-in's own; the site's store <site>.Inventory.xml has the same form):
//   <Inventory>
//     <InventoryCatalog name="Main">
//       <Sku productId="P100" variantId="V1" onHand="25" />
//       <Sku productId="P200" onHand="0" />
//     </InventoryCatalog>
//   </Inventory>
// - InventoryCatalog: name required, once per file. Sku: productId required, variantId optional, productId with
//   variantId once per catalog, onHand a whole number (0 or more). Other Sku attributes are new inventory
//   properties, taken only with ImportSchemaChanges. ExportReady is kept but not acted on.
// - Each error carries the file's line number (0 when it belongs to no line); at most ErrorThreshold are kept.
// - Repopulate, Transacted, AbortOnError: with no error each catalog in the file replaces the site's catalog of
//   that name in <site>.Inventory.xml in the data folder (other catalogs stay); with any error nothing is written.
// - With AuthorizationMode.File the policy file must exist and be readable XML, else the import fails; the policy
//   itself is not enforced.
namespace CommerceServer.Core.Inventory
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml;
    using System.Xml.Linq;
    using CommerceServer.Core.Catalog;

    public class InventoryImportOptions
    {
        public ImportMode Mode { get; set; }

        public TransactionMode TransactionMode { get; set; }

        public ImportOperation Operation { get; set; }

        public int ErrorThreshold { get; set; }

        public bool ImportSchemaChanges { get; set; }

        public bool ExportReady { get; set; }
    }

    public class InventoryContext
    {
        private static readonly string[] SkuAttributes = { "productId", "variantId", "onHand" };
        private readonly CatalogSiteAgent agent;
        private readonly string dataFolder;

        internal InventoryContext(CatalogSiteAgent agent, string dataFolder)
        {
            this.agent = agent;
            this.dataFolder = dataFolder;
        }

        public CatalogOperationProgress ImportXml(InventoryImportOptions options, string file)
        {
            var progress = new CatalogOperationProgress();
            new Thread(() => progress.Finish(Import(options, file))).Start();
            return progress;
        }

        private List<CatalogError> Import(InventoryImportOptions options, string file)
        {
            var errors = new List<CatalogError>();
            try
            {
                if (agent.AuthorizationMode == AuthorizationMode.File)
                {
                    try
                    {
                        XDocument.Load(agent.AuthorizationPolicyPath);
                    }
                    catch (Exception e)
                    {
                        errors.Add(new CatalogError(0, "Cannot read the authorization policy file: " + e.Message));
                        return errors;
                    }
                }

                var input = XDocument.Load(file, LoadOptions.SetLineInfo);
                Check(input, options, errors);
                if (errors.Count == 0)
                {
                    Write(input.Root.Elements());
                }
            }
            catch (Exception e)
            {
                var xml = e as XmlException;
                errors.Add(new CatalogError(xml == null ? 0 : xml.LineNumber, e.Message));
            }

            return errors.Take(options.ErrorThreshold > 0 ? options.ErrorThreshold : int.MaxValue).ToList();
        }

        private static void Check(XDocument input, InventoryImportOptions options, List<CatalogError> errors)
        {
            Action<XElement, string> error = (element, message) =>
                errors.Add(new CatalogError(((IXmlLineInfo)element).LineNumber, message));
            if (input.Root.Name != "Inventory")
            {
                error(input.Root, "The root element must be Inventory.");
                return;
            }

            var catalogNames = new HashSet<string>();
            foreach (var catalog in input.Root.Elements())
            {
                string name = (string)catalog.Attribute("name");
                if (catalog.Name != "InventoryCatalog")
                {
                    error(catalog, "Unexpected element " + catalog.Name + "; expected InventoryCatalog.");
                    continue;
                }

                if (string.IsNullOrEmpty(name))
                {
                    error(catalog, "The inventory catalog has no name.");
                }
                else if (!catalogNames.Add(name))
                {
                    error(catalog, "Inventory catalog '" + name + "' appears more than once.");
                }

                var skus = new HashSet<Tuple<string, string>>();
                foreach (var sku in catalog.Elements())
                {
                    string productId = (string)sku.Attribute("productId");
                    int onHand;
                    if (sku.Name != "Sku")
                    {
                        error(sku, "Unexpected element " + sku.Name + "; expected Sku.");
                        continue;
                    }

                    if (string.IsNullOrEmpty(productId))
                    {
                        error(sku, "The SKU has no productId.");
                    }
                    else if (!skus.Add(Tuple.Create(productId, (string)sku.Attribute("variantId"))))
                    {
                        error(sku, "SKU '" + productId + "' appears more than once in catalog '" + name + "'.");
                    }

                    if (!int.TryParse((string)sku.Attribute("onHand"), NumberStyles.None, CultureInfo.InvariantCulture, out onHand))
                    {
                        error(sku, "onHand must be a whole number of 0 or more.");
                    }

                    foreach (var extra in sku.Attributes().Where(a => !options.ImportSchemaChanges && !SkuAttributes.Contains(a.Name.LocalName)))
                    {
                        error(sku, "Unknown inventory property '" + extra.Name + "' (schema changes are not imported).");
                    }
                }
            }
        }

        private void Write(IEnumerable<XElement> catalogs)
        {
            string store = Path.Combine(dataFolder, agent.SiteName + ".Inventory.xml");
            var document = File.Exists(store) ? XDocument.Load(store) : new XDocument(new XElement("Inventory"));
            foreach (var catalog in catalogs)
            {
                document.Root.Elements("InventoryCatalog").Where(c => (string)c.Attribute("name") == (string)catalog.Attribute("name")).Remove();
                document.Root.Add(catalog);
            }

            Directory.CreateDirectory(dataFolder);
            document.Save(store);
        }
    }
}
