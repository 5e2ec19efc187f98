using System;
using System.Net.Http;
using System.Web.Http;
using Unity;

namespace Tests
{
    /// <summary>
    /// A company database with the Mobile PDC module on it, joined as the host joins it: ZalraDor initialized with a
    /// databases text for this database, its controllers resolved from the Unity container, the request properties set
    /// as the host sets them from the request headers.
    /// </summary>
    public class MobilePDCModule : CompanyDatabase
    {
        public readonly IUnityContainer Unity = new UnityContainer();
        public readonly ZalraDor.ZalraDor Module = new ZalraDor.ZalraDor();

        public MobilePDCModule()
        {
            Module.Initialize(Unity, DatabasesText());
            Module.SetPorts(0, 0);
        }

        /// <summary>The host's databases text with this company database (SQLVersion HANADB, MariaDB on its port).</summary>
        public string DatabasesText()
        {
            return "[ { \"Server\": \"127.0.0.1\", \"Port\": " + Port + ", \"SQLVersion\": \"HANADB\", \"DatabaseName\": \"" + Name
                + "\", \"SAPUsername\": \"manager\", \"SAPPassword\": \"\", \"Language\": \"3\", \"SQLUser\": \"" + User
                + "\", \"SQLPassword\": \"" + Password + "\" } ]";
        }

        /// <summary>A controller of the module with a request whose BX_DATABASE and BX_ACCESSTOKEN are set.</summary>
        public T Controller<T>(string accessToken = "token") where T : ApiController
        {
            T controller = Unity.Resolve<T>();
            controller.Request = new HttpRequestMessage();
            controller.Request.Properties["BX_DATABASE"] = Name;
            controller.Request.Properties["BX_ACCESSTOKEN"] = accessToken;
            return controller;
        }
    }
}
