// Stand-in for the service broker's Web API module contract (BxServiceBrokerWebAPIBase): the host program that loads
// a Web API module can't be had, so this holds the members that ZalraDor implements and calls, and nothing more.
using System.Collections.Generic;
using Unity;

namespace BxServiceBrokerWebAPIBase
{
    /// <summary>
    /// What the broker calls on a module after loading it: Initialize, then SetPorts, then SetConnectionManager.
    /// </summary>
    public interface IWebAPIModuleBase
    {
        void Initialize(IUnityContainer unity, string serializedDatabaseEntries);
        void SetPorts(int port, int sslPort);
        void SetConnectionManager(IWebAPIConnectionManager connectionManager);
        IWebAPIConnectionManager ConnectionManager { get; }
    }

    /// <summary>
    /// What the broker asks a module before it runs an action of the module.
    /// </summary>
    public interface IWebAPIModuleAccessChecker
    {
        bool CheckCompany(IActionTaskInfoAccess pageTask);
        bool CheckAccess(IActionTaskInfoAccess pageTask);
        Dictionary<string, int> GetMaxConcurrentConnections(string company);
        string GetModule(IActionTaskInfoAccess pageTask);
    }

    /// <summary>
    /// The request being checked: company database, page ("Controller.Action" without the "Controller" suffix) and client.
    /// </summary>
    public interface IActionTaskInfoAccess
    {
        string Company { get; }
        string Page { get; }
        string Username { get; }
        string ClientAddress { get; }
        string ClientDeviceID { get; }
    }

    /// <summary>
    /// The broker's view of the connected clients.
    /// </summary>
    public interface IWebAPIConnectionManager
    {
        bool QuitClient(string database, string accessToken);
    }
}
