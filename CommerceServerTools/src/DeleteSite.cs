namespace CommerceServerTools
{
	using System;
	using CommerceServer.Core.Interop.Configuration;
	using System.Diagnostics;
	using System.Security.Principal;
	using System.DirectoryServices;
	using System.Security.AccessControl;
	using System.Data.OleDb;
	using System.Data;
	using System.Data.SqlClient;
	using System.Collections;
	using System.IO;
	using System.Data.Common;
	using System.Security.Policy;
	using System.Security.Permissions;

	/// <summary>
	/// Removes a Commerce Server site with its databases, applications and resources.
	/// </summary>
	internal class DeleteSite
	{
		static ArrayList CSSites;
		private GlobalConfigFreeThreaded oGlbCfg = new GlobalConfigFreeThreaded();
		private SiteConfigReadOnlyFreeThreaded SiteCfg = new SiteConfigReadOnlyFreeThreaded();
		private SiteConfigFreeThreaded siteConfig = new SiteConfigFreeThreaded();
		private ArrayList connectionsStr;
		private string sitename;

		private ArrayList databases;

		[STAThread]
		private static void Main(string[] args)
		{			
			// With no arguments the sites are listed and the user picks one by number; with an
			// argument, args[0] is taken as the site name and the program exits after one attempt.
			string SiteSelection = null;
			if (args.Length==0)
			{
				DeleteSite.DisplaySites();
				SiteSelection = Console.ReadLine();
			}
			else
			{
				SiteSelection = args[0];
				if (SiteSelection != null)
				{
					try
					{				
						DeleteSite cSite = new DeleteSite(SiteSelection);
						cSite.RemoveCSSite();	
					}
					catch (Exception exp)
					{
						Console.WriteLine(exp.Message);
					}
				}
				return;
			}
			// An empty line ends the loop. A non-numeric entry throws FormatException and shows
			// the list again.
			while(!string.IsNullOrEmpty(SiteSelection))
			{
				try
				{
					// Clearing SiteSelection after the parse means a valid number, or an index
					// outside CSSites, ends the loop after one attempt.
					int siteIndex = Convert.ToInt16(SiteSelection);
					SiteSelection = "";
					Console.WriteLine();
					Console.WriteLine("Deleting " + DeleteSite.CSSites[siteIndex].ToString() + "...");
					try
					{				
						DeleteSite cSite = new DeleteSite(DeleteSite.CSSites[siteIndex].ToString());
						cSite.RemoveCSSite();	
					}
					catch (Exception exp)
					{
					Console.WriteLine(exp.Message);
					}
				}
				catch(Exception exp) when (exp is FormatException || exp is OverflowException)
				{
						Console.WriteLine("\n(" + SiteSelection + ") does not correspond to a Commerce Site\n");
						DeleteSite.DisplaySites();
						SiteSelection = Console.ReadLine();
				}
				catch (Exception exp)
				{
					Console.WriteLine(exp.Message);
				}
			}
		}

		/// <summary>
		/// Rebuilds CSSites on every call, so the shown numbers always match the current list.
		/// </summary>
		private static void DisplaySites()
		{
			CSSites = new ArrayList();
			/// Get all the sites and put them in an array
			GlobalConfig2FreeThreaded oGlbCfg = new GlobalConfig2FreeThreaded();
			oGlbCfg.Initialize("");
			ADODB.Recordset oRec = (ADODB.Recordset) oGlbCfg.Sites();
			int siteCounter = 0;
			foreach (ADODB.Field o in oRec.Fields)
			{
				// ArrayList.Add returns the new item's index, so numbering starts at 0 and the
				// typed number indexes CSSites directly.
				siteCounter = CSSites.Add(o.Value.ToString());
				Console.WriteLine("(" + siteCounter.ToString() +  ") " + o.Value.ToString());
			}
			Console.Write("Select a number for corresponding Commerce Site (or enter to quit): ");
		}
		
		public DeleteSite(string siteName)
		{
			databases = new ArrayList();
			sitename = siteName;
			connectionsStr = new ArrayList();
			oGlbCfg.Initialize(null);
			SiteCfg.Initialize(sitename);
			siteConfig.Initialize(sitename);
		}

		/// <summary>
		/// Drop the databases and remove the CS site.
		/// </summary>
		public void RemoveCSSite()
		{
			// get the connection to the Databaase
			ArrayList connectionStrings = this.GetConnectionStrings();
			foreach (string conStr in connectionStrings)
			{
				// using this connection string get database and server name
				string dbName;
				string dbServer;
				this.GetDatabase(conStr, out dbName, out dbServer);
				// Delete the databases.
				this.DropCSDatabases(dbServer, dbName);
			}
			// Remove the applications
			this.DeleteApplications();
			// Remove the GlobalResource
			this.DeleteGlobalResources();
			// Remove the local resources
			this.DeleteLocalResources();
			// delete the site
			this.DeleteCSSite();
			// release COM obects
			ReleaseCOMObject(oGlbCfg);
			ReleaseCOMObject(this.SiteCfg);
			ReleaseCOMObject(this.siteConfig);
		}

		/// <summary>
		/// Get all the connection strings associated with a site
		/// </summary>
		/// <returns>Arraylist of connection strings</returns>
		private ArrayList GetConnectionStrings()
		{
			// The list is kept sorted because BinarySearch is used for duplicate detection, and it
			// needs a sorted list.
			ArrayList dbConnStr = new ArrayList();
			string lastMatch = null;
			string lastConnectionString = null;

			foreach (ADODB.Field field in this.SiteCfg.Fields)
			{
				lastConnectionString = field.Name;
				ADODB.Recordset rec = field.Value as ADODB.Recordset;
				if (rec != null)
				{
					foreach (ADODB.Field subField in rec.Fields)
					{
						// Look for database connnection strings.
						if (subField.Name.IndexOf("connstr_db",0)==0 || 
							subField.Name.IndexOf("s_BizDataStoreConnectionString")==0)
						{
							string conStr = subField.Value.ToString();
							// skip the rest of the loop this connection does not point to a database.
							string db, dbServ;
							this.GetDatabase(conStr, out db, out dbServ);							
							// Entries with no Initial Catalog yield an empty database name and are
							// skipped.
							if (db == "") 
								continue;
							// Must add security info to connection because SiteConfig strips the Security out.
							conStr = "Provider=SQLOLEDB.1;Integrated Security=SSPI;Persist Security Info=True;Initial Catalog=" + db + ";Data Source=" + dbServ + ";";
							// Stop here if this string already exists
							if (dbConnStr.BinarySearch(conStr,Comparer.Default) >= 0 || conStr == "") 
								continue;
							
							// keep track of all connection strings
							dbConnStr.Add(conStr);
							// The sort runs after every Add to keep the BinarySearch precondition.
							dbConnStr.Sort();
							lastMatch = lastConnectionString;
						}
					}
				}
			}	

			Console.WriteLine("Retrieved all connection strings.");
			return dbConnStr;
		}

		/// <summary>
		/// Get The specific database info such as names and server. 
		/// </summary>
		/// <param name="ConStr">A connection strinng</param>
		/// <param name="dbName">the retreived database name</param>
		/// <param name="dbServer">The retreived database server</param>
		private void GetDatabase(string ConStr, out string dbName, out string dbServer)
		{
			// The connection is never opened. Database and DataSource are read from the parsed
			// Initial Catalog and Data Source keywords, and are empty when those keywords are
			// absent.
			System.Data.OleDb.OleDbConnection oConn = new OleDbConnection();
			oConn.ConnectionString = ConStr;
			dbName = oConn.Database;
			dbServer = oConn.DataSource;
		}

		/// <summary>
		/// Drops a commerce server db
		/// </summary>
		/// <param name="dbServer">The server where the database resides</param>
		/// <param name="dbName">the database's name</param>
		private void DropCSDatabases(string dbServer, string dbName)
		{	
			// if the database is not any of these then cotinue.
			// don't remove the directmailer or predictor databases you are likely to delete databases that are shared among other sites. 
			if (dbName == "DirectMailer" || dbName == "Predictor")
				return;
			SqlConnection cn = null;			
			SqlCommand cm = null;
			// Any "]" in the name is doubled so it stays inside the brackets; "a]b" becomes
			// [a]]b].
			string dbDelStr = "DROP DATABASE [" + (dbName ?? "").Replace("]", "]]") + "]";
			// This connects to master so it is not itself one of the connections to the target
			// database that get killed.
			cn = new SqlConnection("Data Source=" + dbServer + ";Initial Catalog=master;Integrated Security=SSPI");			
			cn.Open();

			//Kill the active connection.
			this.KillActiveDBConnections(dbServer, dbName);
			try
			{
			cm = new SqlCommand(dbDelStr,cn);
			cm.CommandType = CommandType.Text;
			SqlDataReader regDbReader = cm.ExecuteReader();
			Console.WriteLine("\nDeleted the database " + dbName + ".");
			}
			catch (Exception exp)
			{
				Console.WriteLine(exp.Message);
			}
			finally
			{
				cn.Close();
			}
		}

		/// <summary>
		/// Delete the IIS applications
		/// </summary>
		private void DeleteApplications()
		{
			// A single try covers the loop, so one failing application stops the remaining ones.
			try
			{
				Console.WriteLine("\nDeleting the site's Applications...\n");
				foreach (ADODB.Field field in siteConfig.Fields)
				{
					ADODB.Recordset rec = field.Value as ADODB.Recordset;
					
					if (rec != null)
					{
						// Only "Address" resources describe IIS applications. Only the first
						// server and instance in each list are used.
						if (rec.Fields["s_ResourceType"].Value.ToString() == "Address")
						{
							Array servers = (Array)siteConfig.MakeArrayFromString(rec.Fields["s_WebServerMachine"].Value.ToString());
							Array iisInstances = (Array)siteConfig.MakeArrayFromString(rec.Fields["s_WebServerInstance"].Value.ToString());
							string virtualRootName = rec.Fields["s_VirtualRootName"].Value.ToString();				
							this.DeleteWebSite(servers.GetValue(0).ToString(), iisInstances.GetValue(0).ToString(), virtualRootName);					
						}
					}
				}
			}
			catch(Exception exp)
			{
				Console.WriteLine("Unable to delete Application: " + exp.Message);
			}
		}

		/// <summary>
		/// Remove the IIS virtual directory folders and files.
		/// </summary>
		/// <param name="Server">The Web server</param>
		/// <param name="IISInstance">the IIS instance name, usually the default</param>
		/// <param name="sPath">The path to the IIS Web application</param>
		private void DeleteWebSite(string Server, string IISInstance, string sPath)
		{
			bool isRoot = false;
			string defaultIIsPath = "IIS://" + Server + "/W3SVC/" + IISInstance + "/Root";
			// This is built before sPath is changed, so IIS receives the virtual root name as
			// stored in the site configuration.
			object[] deleteVDirArray = new object[2]{"IISWebVirtualDir",sPath};
			// "/" is the site root. Its files are left alone because deleting them would remove
			// the whole web root.
			if (sPath == "/")
			{
				sPath = "";
				isRoot = true;
			}
			else
			{
				sPath = @"\" + sPath;
			}
			this.IISReset(Server);
			DirectoryEntry iisEntry = new DirectoryEntry(defaultIIsPath);			
			DirectoryInfo appDir = new DirectoryInfo(iisEntry.Properties["Path"].Value.ToString() + sPath);
			if (isRoot)
			{
				Console.WriteLine("Directory is root of IIS you must manually delete all files and folders...");
				return;
			}
			else
			{
				iisEntry.Invoke("Delete",deleteVDirArray);
				
				try
				{
					// Access rules for BUILTIN\Users are removed from the folder's ACL before the
					// recursive delete.
					DirectorySecurity security = System.IO.Directory.GetAccessControl(appDir.FullName);
					// Build a SID
					System.Security.Principal.SecurityIdentifier identity = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
					// Set all access rules to remove.        
					security.PurgeAccessRules(identity);
					//Set the new access settings.        
					System.IO.Directory.SetAccessControl(appDir.FullName, security);
					Console.WriteLine("deleting (" + iisEntry.Properties["Path"].Value.ToString() + sPath + ") directory and it's files");    
					// A failure here is reported and the run continues with the next application.
					appDir.Delete(true);	
				}
				catch(Exception ex)
				{
					Console.ForegroundColor = ConsoleColor.Red;
					Console.WriteLine("Problem deleting " + appDir.FullName + " and its children :" + ex.Message);
					Console.WriteLine("Continuing on, but you should investigate this and try to remove the directory yourself.");
					Console.ForegroundColor = ConsoleColor.Gray;
				}
			}
		}

		/// <summary>
		/// Delete the site's local resources.
		/// </summary>
		private void DeleteLocalResources()
		{
			try
			{
				Console.WriteLine("\nDeleting the site's local resources...\n");
				foreach (ADODB.Field o in siteConfig.Fields)
				{
					// Only fields whose value is a COM object, meaning a resource recordset, are
					// treated as component configurations. Errors on each one are ignored.
					if (o.Value.GetType().IsCOMObject)
					{
						try
						{
							this.siteConfig.DeleteComponentConfig(o.Name);
							Console.WriteLine("Deleted resource " + o.Name);
						}
						catch{}
					}
				}
			
			}
			catch(Exception exp)
			{
				Console.WriteLine("Unable to delete local resources: " + exp.Message);
			}
		}

		/// <summary>
		/// Delete the site's global resources
		/// </summary>
		private void DeleteGlobalResources()
		{
			try
			{
				Console.WriteLine("\nDeleting the site's global resources...\n");
				GlobalConfig2FreeThreaded config = new GlobalConfig2FreeThreaded();
				config.Initialize("");
				ADODB._Recordset rsResources = config.GetGlobalResources();				
				ADODB.Fields fields = config.Fields;
				foreach (ADODB.Field o in fields)
				{
					// A global resource belongs to the site when its name ends with the site name in
					// parentheses, as in "Profiles (Shop)". Listing goes through a separate object, and
					// deletion goes through oGlbCfg.
					if (o.Name.EndsWith(" (" + sitename + ")"))
					{
						string gbName = o.Name;
						try
						{
							this.oGlbCfg.DeleteServiceConfig(gbName);
							Console.WriteLine("Deleted the global resource " + gbName);
						}
						catch(Exception exp)
						{
							Console.ForegroundColor = ConsoleColor.Red;
							Console.WriteLine("Problem deleting global resource " + gbName + " the issue was " + exp.Message);
							Console.ForegroundColor = ConsoleColor.Gray;
						}
					}
				}
			}
			catch(Exception exp)
			{
				Console.WriteLine("Unable to delete global resources: " + exp.Message);
			}
		}

		/// <summary>
		/// Delete the site
		/// </summary>
		private void DeleteCSSite()
		{
			try
			{
				Console.WriteLine("Deleting the site...\n");
				this.oGlbCfg.DeleteSiteConfig(sitename);
				Console.WriteLine("Deleted the site.");
			}
			catch(Exception exp)
			{
				Console.WriteLine("Unable to delete the site: " + exp.Message);
			}
		}

		/// <summary>
		/// Restarts all IIS dervices after config changes.
		/// </summary>
		private void IISReset(string Server)
		{
			Process runIISReset;
			ProcessStartInfo si = new ProcessStartInfo("iisreset.exe");
			si.Arguments = Server;
			si.RedirectStandardOutput = true;
			si.UseShellExecute = false;
			runIISReset = System.Diagnostics.Process.Start(si);	
			// Standard output is read fully before WaitForExit, so a full pipe cannot block the
			// child while this process waits on it.
			Console.Write( runIISReset.StandardOutput.ReadToEnd() );	
			runIISReset.WaitForExit();
		}

		/// <summary>
		/// Kill all active database connection to a database
		/// </summary>
		private void KillActiveDBConnections(string datasource, string DbName)
		{	
			SqlConnection cn = null;			
			SqlCommand cm = null;
			SqlDataReader reader = null;
			// A second connection is needed because cn is busy with the open spid reader while
			// each kill runs.
			SqlConnection cn2 = null;			
			SqlDataReader regDbReader = null;
			// Connections made by this tool are to master, so they are not in this result and are
			// not killed.
			string activeConnectionsQuery = "SELECT  spid FROM master.dbo.sysprocesses WHERE DB_NAME(dbid) = @dbName";
			try
			{
				cn = new SqlConnection("Data Source=" + datasource + ";Initial Catalog=master;Integrated Security=SSPI");
				cn2 = new SqlConnection("Data Source=" + datasource + ";Initial Catalog=master;Integrated Security=SSPI");
				cn.Open();
				cn2.Open();
				cm = new SqlCommand(activeConnectionsQuery,cn);
				cm.CommandType = CommandType.Text;
				cm.Parameters.AddWithValue("@dbName", (object)DbName ?? DBNull.Value);
				reader = cm.ExecuteReader();
				while(reader.Read())
				{
					try
					{
						cm = new SqlCommand("kill "+ reader.GetValue(0),cn2);
						regDbReader = cm.ExecuteReader();
					}
					catch(Exception exp)
					{
						Console.WriteLine(exp.Message);
					}
					finally
					{
						if (regDbReader != null)
							regDbReader.Close();
					}
				}
			}
			catch(Exception exp)
			{
				Console.WriteLine(exp.Message);
			}
			finally
			{
				if (reader != null)
					reader.Close();
				if (cn != null)
					cn.Close();
				if (cn2 != null)
					cn2.Close();
			}
			Console.WriteLine("killed all active connection to Data Source=" + datasource + " Initial Catalog=" + DbName);
		}

		private static void ReleaseCOMObject(object COMObject)
		{
			if (COMObject != null)
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(COMObject);
				GC.SuppressFinalize(COMObject);
			}
			// This only clears the local parameter; the caller's reference is unchanged.
			COMObject = null;
		}
	}
}
