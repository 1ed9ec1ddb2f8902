/*
 * Calls ImportInventory's internal static Main through reflection with a site name, an inventory
 * file and an optional policy file, then checks its console text, Environment.ExitCode and the
 * site's inventory store. The constructor writes a data folder with an Administration.xml naming
 * one site, Shop, and a Shop.Inventory.xml holding two catalogs, and points COMMERCESERVER_DATA at
 * it. xUnit builds a new instance for each test, so every test starts from the same store, and
 * Dispose undoes the variable, the exit code and the folder.
 */
namespace CommerceServerContrib.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using Xunit;

    // Runs ImportInventory's Main (internal) with the stand-in data folder in a temp directory. The data folder,
    // the console and the exit code are process-wide, so these tests share one collection.
    public class ImportInventoryTests : IDisposable
    {
        /// <summary>
        /// Two catalogs: an import naming only Main must replace Main's SKUs and keep Other's, and
        /// a failed import must leave this text exactly as written.
        /// </summary>
        private const string Store = "<Inventory>\n  <InventoryCatalog name=\"Main\"><Sku productId=\"OLD\" onHand=\"1\" /></InventoryCatalog>\n  <InventoryCatalog name=\"Other\"><Sku productId=\"KEEP\" onHand=\"2\" /></InventoryCatalog>\n</Inventory>";
        private readonly string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ImportInventoryTests()
        {
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "Administration.xml"), "<Administration><Sites><Site name=\"Shop\" /></Sites></Administration>");
            File.WriteAllText(Path.Combine(data, "Shop.Inventory.xml"), Store);
            // Set after the files exist, so the program run by Run finds both Administration.xml
            // and the store in this folder.
            Environment.SetEnvironmentVariable("COMMERCESERVER_DATA", data);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("COMMERCESERVER_DATA", null);
            // Failing imports set the exit code to 1; resetting it keeps that from reaching the
            // next test or the test process's own exit code.
            Environment.ExitCode = 0;
            Directory.Delete(data, true);
        }

        [Fact]
        public void GoodFileReplacesTheSiteCatalogsItNames()
        {
            // Only Main is named, so OLD goes away, P100 comes in with its variantId, and KEEP in
            // Other stays.
            string output = Run("<Inventory>\n  <InventoryCatalog name=\"Main\">\n    <Sku productId=\"P100\" variantId=\"V1\" onHand=\"25\" />\n  </InventoryCatalog>\n</Inventory>");

            string store = File.ReadAllText(Path.Combine(data, "Shop.Inventory.xml"));
            Assert.Contains("Finished importing inventory catalog...", output);
            Assert.Equal(0, Environment.ExitCode);
            Assert.Contains("<Sku productId=\"P100\" variantId=\"V1\" onHand=\"25\" />", store);
            Assert.DoesNotContain("OLD", store);
            Assert.Contains("KEEP", store);
        }

        [Fact]
        public void BadFilePrintsItsErrorLineFailsAndLeavesTheStore()
        {
            string output = Run("<Inventory>\n  <InventoryCatalog name=\"Main\">\n    <Sku productId=\"P100\" onHand=\"25\" />\n    <Sku productId=\"P200\" onHand=\"many\" />\n  </InventoryCatalog>\n</Inventory>");

            Assert.Contains("Line number: 4 Error message: ", output);
            Assert.DoesNotContain("Finished", output);
            Assert.Equal(1, Environment.ExitCode);
            Assert.Equal(Store, File.ReadAllText(Path.Combine(data, "Shop.Inventory.xml")));
        }

        [Fact]
        public void MissingPolicyFileFailsTheImport()
        {
            // The policy path does not exist; the failure is reported with line number 0 and the
            // store is left unchanged.
            string output = Run("<Inventory><InventoryCatalog name=\"Main\" /></Inventory>", Path.Combine(data, "missing-policy.xml"));

            Assert.Contains("Line number: 0 Error message: ", output);
            Assert.Equal(1, Environment.ExitCode);
            Assert.Equal(Store, File.ReadAllText(Path.Combine(data, "Shop.Inventory.xml")));
        }

        private string Run(string inventory, params string[] policy)
        {
            string file = Path.Combine(data, "inventory.xml");
            File.WriteAllText(file, inventory);
            // Passing true makes a missing type throw at once, and NonPublic with Static is needed
            // because Main is internal.
            var main = Type.GetType("ImportInventory.Program, ImportInventory", true).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var console = Console.Out;
            var output = new StringWriter();
            // Console output is captured in a StringWriter and the original writer is put back in
            // the finally block, even when Main throws.
            Console.SetOut(output);
            try
            {
                var args = new[] { "Shop", file };
                // The policy file is passed as a third argument only when a test supplies one.
                main.Invoke(null, new object[] { policy.Length == 0 ? args : new[] { "Shop", file, policy[0] } });
            }
            finally
            {
                Console.SetOut(console);
            }

            return output.ToString();
        }
    }
}
