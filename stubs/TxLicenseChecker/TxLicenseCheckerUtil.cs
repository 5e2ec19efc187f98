// Stand-in for the licence server: it holds no licence data and refuses every check (no module licence, no automatic
// terminal registration, no licence counts). Nothing lets a check pass: no key, setting or start option.
using System;
using System.Collections.Generic;
using BxDALInterfaces;

namespace TxExtensionModulesBoImpl
{
    public class TxLicenseCheckerUtil
    {
        /// <summary>The checker of one company database (option: the caller's flag); the stand-in reads neither.</summary>
        public TxLicenseCheckerUtil(BxDBConnectionParams dbConnectionParams, bool option)
        {
        }

        /// <summary>May new terminals be registered automatically (they never are: LicensingAutoAddTerminal refuses).</summary>
        public bool AutoAddTerminalsEnabled { get; set; }

        /// <summary>The licence server would load the licences of this machine here; the stand-in has none to load.</summary>
        public void LicensingInitializeAndLoadDataForMachineHardware()
        {
        }

        /// <summary>Is the employee on this terminal licensed for the module (basic or server token)? Always refused.</summary>
        public bool LicensingCheckModuleTagForEmployeeTerminalServer(string moduleToken, string moduleTokenServer, int employeeId, string clientAddress)
        {
            return false;
        }

        /// <summary>Registers the terminal for the module; always refused, nothing is registered.</summary>
        public bool LicensingAutoAddTerminal(string moduleToken, string moduleTokenServer, int employeeId, string clientAddress, string description)
        {
            return false;
        }

        /// <summary>The licensed modules (code, connections, concurrent connections): none.</summary>
        public List<Tuple<string, int, int>> LicensingGetModuleLicenseCounts()
        {
            return new List<Tuple<string, int, int>>();
        }
    }
}
