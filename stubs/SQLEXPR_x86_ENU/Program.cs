// Stands in for the SQL Server 2012 Express installer (SQLEXPR_x86_ENU.exe) that a release
// embeds in the setup wizard. It installs nothing: from /INSTANCENAME=<name> it registers the
// keys that the wizard reads after the run, and it ignores every other argument.
using System;
using Microsoft.Win32;

namespace SQLEXPR_x86_ENU
{
    internal static class Program
    {
        private const string InstanceNameArgument = "/INSTANCENAME=";

        private static int Main(string[] args)
        {
            foreach (string arg in args)
            {
                if (arg.StartsWith(InstanceNameArgument, StringComparison.OrdinalIgnoreCase) && arg.Length > InstanceNameArgument.Length)
                {
                    string instanceName = arg.Substring(InstanceNameArgument.Length);
                    Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\" + instanceName).Close();
                    Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\110\SQLServer2012").Close();
                    return 0;
                }
            }

            Console.Error.WriteLine("No instance name given: " + InstanceNameArgument + "<name> is required.");
            return 1;
        }
    }
}
