/*
 * Runs DeleteSite.exe as a separate mono process against a temporary COMMERCESERVER_DATA folder
 * that holds a fixed Administration.xml, and feeds it the given arguments and standard input. Run
 * builds the folder, starts the program, waits for it, stores its console text in the output field
 * and returns the site and resource names still in the file, then deletes the folder. Each test
 * checks that returned list and then output, so assertions on output must come after the Run call
 * they describe.
 */
namespace CommerceServerContrib.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Xunit;

    /// <summary>
    /// Runs DeleteSite.exe under mono, the way users start it, against its own Administration.xml.
    /// </summary>
    public class DeleteSiteTests
    {
        /// <summary>
        /// Two sites, where only Shop owns a resource. Global resources carry their site's name in
        /// parentheses, so deleting Shop should remove "Profiles (Shop)" and "Transactions (Shop)"
        /// but keep "Profiles (ShopOutlet)".
        /// </summary>
        private const string Administration =
            "<Administration><Sites>" +
            "<Site name='Shop'><Resource name='Address'><Property name='s_ResourceType'>Address</Property>" +
            "<Property name='s_WebServerMachine'>WEB1;WEB2</Property><Property name='s_WebServerInstance'>1</Property>" +
            "<Property name='s_VirtualRootName'>Shop</Property></Resource></Site>" +
            "<Site name='ShopOutlet' /></Sites><GlobalResources>" +
            "<Resource name='Profiles (Shop)'><Property name='s_ResourceType'>Profiles</Property></Resource>" +
            "<Resource name='Transactions (Shop)'><Property name='s_ResourceType'>Transactions</Property></Resource>" +
            "<Resource name='Profiles (ShopOutlet)'><Property name='s_ResourceType'>Profiles</Property></Resource>" +
            "</GlobalResources></Administration>";

        /// <summary>
        /// Every name attribute in Administration in document order, which is what Run returns when
        /// nothing was deleted.
        /// </summary>
        private static readonly string[] All = { "Shop", "Address", "ShopOutlet", "Profiles (Shop)", "Transactions (Shop)", "Profiles (ShopOutlet)" };

        /// <summary>
        /// Standard output of the latest Run, read by the assertions that follow it.
        /// </summary>
        private string output;

        /// <summary>Runs the program and returns the names (sites and resources) left in Administration.xml.</summary>
        private string[] Run(string args, string input)
        {
            // A new folder per run, so each run starts from the unchanged Administration text.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Administration.xml");
            File.WriteAllText(file, Administration);
            // The program path is quoted so a base directory with spaces stays one argument, while
            // args are appended as given.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeleteSite.exe") + "\" " + args);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["COMMERCESERVER_DATA"] = folder;
            using (Process process = Process.Start(info))
            {
                // Input is written in full and the stream closed, so the program reaches end of
                // input after it; EndOfInput_DeletesNothing depends on this with empty input.
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                // A hung program is killed after 30 seconds, and its output is still read before
                // the failing assertion so it can be inspected.
                bool exited = process.WaitForExit(30000);
                if (!exited)
                {
                    process.Kill();
                }
                output = process.StandardOutput.ReadToEnd();
                Assert.True(exited, "DeleteSite did not end.");
            }
            // Keeps the name attributes of every element except Property, in document order; the
            // Administration, Sites and GlobalResources elements have none and are dropped by the
            // null check.
            string[] names = XDocument.Load(file).Descendants().Where(e => e.Name != "Property").Select(e => (string)e.Attribute("name")).Where(n => n != null).ToArray();
            Directory.Delete(folder, true);
            return names;
        }

        [Fact]
        public void NamedSite_IsDeletedWithItsGlobalResources()
        {
            // Deleting Shop also removes its Address resource and both "(Shop)" global resources,
            // leaving ShopOutlet and its Profiles entry.
            Assert.Equal(new[] { "ShopOutlet", "Profiles (ShopOutlet)" }, Run("Shop", ""));
            Assert.Contains("Unable to delete Application: ", output);
            Assert.Contains("Deleted the global resource Transactions (Shop)", output);
            Assert.Contains("Deleted the site.", output);
        }

        [Fact]
        public void TypedNumber_DeletesThatSite()
        {
            // The list is numbered from 0, so "1" picks ShopOutlet, the second site, and removes
            // it and "Profiles (ShopOutlet)".
            Assert.Equal(new[] { "Shop", "Address", "Profiles (Shop)", "Transactions (Shop)" }, Run("", "1\n"));
            Assert.Contains("Deleting ShopOutlet...", output);
        }

        [Fact]
        public void List_ShowsTheSites_AndAnEmptyLineQuits()
        {
            Assert.Equal(All, Run("", "\n"));
            Assert.Contains("(0) Shop\n(1) ShopOutlet\nSelect a number", output);
        }

        [Fact]
        public void EndOfInput_DeletesNothing()
        {
            Assert.Equal(All, Run("", ""));
        }

        [Fact]
        public void NumberTooLarge_ShowsTheListAgain()
        {
            // 99999 is out of range, so the program reports it and shows the list again, and the
            // following empty line then quits with nothing deleted.
            Assert.Equal(All, Run("", "99999\n\n"));
            Assert.Contains("(99999) does not correspond to a Commerce Site", output);
        }

        [Fact]
        public void UnknownSite_IsReported_AndNothingDeleted()
        {
            // An unknown site name given as an argument is reported and no name is removed.
            Assert.Equal(All, Run("Nope", ""));
            Assert.Contains("There is no site 'Nope'", output);
        }
    }
}
