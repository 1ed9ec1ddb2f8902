// The folder every Commerce Server stand-in keeps its data in: the environment variable COMMERCESERVER_DATA,
// else App_Data under the application's base directory.
namespace CommerceServer
{
    using System;
    using System.IO;

    internal static class StandInData
    {
        internal static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("COMMERCESERVER_DATA");
                return string.IsNullOrEmpty(folder) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data") : folder;
            }
        }
    }
}
