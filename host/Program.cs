// Example host: does the service broker's part for one Web API module and no more. It loads the module assembly
// named in App.config, initializes it with the databases file, routes api/{controller}, sets the request
// properties from the request headers, checks company and access for each action and serves on 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dependencies;
using System.Web.Http.Filters;
using BxServiceBrokerWebAPIBase;
using Unity;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Fewer than two arguments ends the program with exit code 2 before anything is
            // loaded.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: mono Host.exe <port> <databases file>");
                return 2;
            }
            // A port that is not a number throws here, before the module is loaded or the listener
            // started.
            int port = int.Parse(args[0]);
            // The module path comes from the ModulePath app setting and is taken relative to the
            // program folder; a rooted setting is used as it stands, because Path.Combine then
            // keeps only the second part.
            string modulePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["ModulePath"]);
            // The whole databases file is read as one string and handed unchanged to the module's
            // Initialize.
            HttpConfiguration config = CreateConfiguration(modulePath, File.ReadAllText(args[1]), port);

            // The invoker owns the HttpServer (second argument true), so disposing the invoker
            // would dispose the server and its configuration.
            var invoker = new HttpMessageInvoker(new HttpServer(config), true);
            var listener = new HttpListener();
            // Only the loopback address is bound, so only clients on this machine reach the
            // module.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
            while (listener.IsListening)
            {
                // GetContext blocks until a request arrives; each request then runs on the thread
                // pool so the loop can accept the next one.
                var context = listener.GetContext();
                // The task is not awaited: Handle catches and logs its own exceptions.
                Task.Run(() => Handle(context, invoker));
            }
            return 0;
        }

        /// <summary>
        /// The broker's part for one module: loads it, hands it the databases text, the ports and the connection
        /// manager, and routes api/{controller} through the access check.
        /// </summary>
        public static HttpConfiguration CreateConfiguration(string modulePath, string databasesText, int port)
        {
            var config = new HttpConfiguration();
            var unity = new UnityContainer();
            var connections = new ConnectionManager();

            if (File.Exists(modulePath))
            {
                var assembly = Assembly.LoadFrom(modulePath);
                // First throws when the assembly has no concrete type that implements
                // IWebAPIModuleBase, and CreateInstance needs that type to have a public
                // parameterless constructor.
                var moduleType = assembly.GetTypes().First(t => typeof(IWebAPIModuleBase).IsAssignableFrom(t) && !t.IsAbstract);
                var module = (IWebAPIModuleBase)Activator.CreateInstance(moduleType);
                module.Initialize(unity, databasesText);
                // Zero is passed as the SSL port because only plain HTTP is served.
                module.SetPorts(port, 0);
                module.SetConnectionManager(connections);
                // The filter is global, so it runs before every action of every controller.
                config.Filters.Add(new AccessFilter(module as IWebAPIModuleAccessChecker));
                Console.WriteLine("module " + moduleType.FullName + " loaded");
            }
            else
            {
                // Without a module the configuration is still built, with no access filter and no
                // module registrations in the container.
                Console.WriteLine("module not found: " + modulePath);
            }

            // Controllers are created through the Unity container that the module filled in
            // Initialize.
            config.DependencyResolver = new UnityResolver(unity);
            // Message handlers run before routing and filters, so the BX_ request properties
            // already exist when AccessFilter reads them.
            config.MessageHandlers.Add(new RequestPropertiesHandler(connections));
            // The template has no {action}, so Web API picks the action by HTTP method: GET
            // api/Orders goes to the Get action of OrdersController.
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}");
            config.EnsureInitialized();
            return config;
        }

        /// <summary>
        /// These headers belong to HttpContent; HttpRequestHeaders refuses them, so Handle puts
        /// them on the request content instead.
        /// </summary>
        private static readonly HashSet<string> ContentHeaders = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Content-Type", "Content-Length", "Content-Encoding", "Content-Language", "Content-MD5", "Content-Range", "Expires", "Last-Modified"
        };

        private static async Task Handle(HttpListenerContext context, HttpMessageInvoker invoker)
        {
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url);
                var body = new MemoryStream();
                if (context.Request.HasEntityBody)
                    await context.Request.InputStream.CopyToAsync(body);
                // Content is set even for an empty body, so that content headers such as
                // Content-Type always have a place to go.
                request.Content = new ByteArrayContent(body.ToArray());
                foreach (string name in context.Request.Headers.AllKeys)
                {
                    if (ContentHeaders.Contains(name))
                        request.Content.Headers.TryAddWithoutValidation(name, context.Request.Headers.GetValues(name));
                    else
                        request.Headers.TryAddWithoutValidation(name, context.Request.Headers.GetValues(name));
                }
                // AccessFilter reads this property for the client address.
                request.Properties["MS_ClientAddress"] = context.Request.RemoteEndPoint.Address.ToString();

                // The response is disposed once its body has been copied into the listener
                // response.
                using (var response = await invoker.SendAsync(request, CancellationToken.None))
                {
                    context.Response.StatusCode = (int)response.StatusCode;
                    // A response without content is sent as an empty body with length 0.
                    byte[] content = response.Content == null ? new byte[0] : await response.Content.ReadAsByteArrayAsync();
                    // Of the response headers only Content-Type is copied; the others are not
                    // passed on to the client.
                    if (response.Content != null && response.Content.Headers.ContentType != null)
                        context.Response.ContentType = response.Content.Headers.ContentType.ToString();
                    context.Response.ContentLength64 = content.Length;
                    await context.Response.OutputStream.WriteAsync(content, 0, content.Length);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                // The exception is written to the error stream and the client receives status 500.
                context.Response.StatusCode = 500;
            }
            // Close sends the response and frees the listener context, on success and after an
            // error alike.
            context.Response.Close();
        }
    }

    /// <summary>
    /// Copies the broker's request headers into the request properties the module reads, and registers the client.
    /// </summary>
    public class RequestPropertiesHandler : DelegatingHandler
    {
        private readonly ConnectionManager myConnections;

        public RequestPropertiesHandler(ConnectionManager connections)
        {
            myConnections = connections;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // A missing header becomes "", so the string casts in AccessFilter find every key, and
            // a repeated header keeps only its first value.
            foreach (var name in new[] { "BX_DATABASE", "BX_ACCESSTOKEN", "BX_USER", "BX_DEVICEID" })
            {
                IEnumerable<string> values;
                request.Properties[name] = request.Headers.TryGetValues(name, out values) ? values.First() : "";
            }
            // Every request registers its client before routing; ConnectionManager skips the call
            // when the database or the token is empty.
            myConnections.Connect((string)request.Properties["BX_DATABASE"], (string)request.Properties["BX_ACCESSTOKEN"]);
            return base.SendAsync(request, cancellationToken);
        }
    }

    /// <summary>
    /// Before each action: the module checks the company, then the access to the page "Controller.Action"; 403 if refused.
    /// </summary>
    public class AccessFilter : AuthorizationFilterAttribute
    {
        private readonly IWebAPIModuleAccessChecker myChecker;

        public AccessFilter(IWebAPIModuleAccessChecker checker)
        {
            myChecker = checker;
        }

        public override void OnAuthorization(HttpActionContext actionContext)
        {
            var request = actionContext.Request;
            // ControllerName has no "Controller" suffix, so the Get action of OrdersController
            // gives the page "Orders.Get".
            var task = new ActionTaskInfo
            {
                Company = (string)request.Properties["BX_DATABASE"],
                Page = actionContext.ControllerContext.ControllerDescriptor.ControllerName + "." + actionContext.ActionDescriptor.ActionName,
                Username = (string)request.Properties["BX_USER"],
                ClientAddress = request.Properties.ContainsKey("MS_ClientAddress") ? (string)request.Properties["MS_ClientAddress"] : "",
                ClientDeviceID = (string)request.Properties["BX_DEVICEID"]
            };
            string refusal = null;
            try
            {
                // The || short-circuits: CheckAccess runs only when CheckCompany has accepted the
                // company.
                if (!myChecker.CheckCompany(task) || !myChecker.CheckAccess(task))
                    refusal = "access to " + task.Page + " refused";
            }
            catch (Exception e)
            {
                // An exception thrown by the checker becomes the refusal text, so a failing check
                // gives 403 with its message instead of 500.
                refusal = e.Message;
            }
            if (refusal != null)
                actionContext.Response = request.CreateErrorResponse(HttpStatusCode.Forbidden, refusal);
        }
    }

    public class ActionTaskInfo : IActionTaskInfoAccess
    {
        public string Company { get; set; }
        public string Page { get; set; }
        public string Username { get; set; }
        public string ClientAddress { get; set; }
        public string ClientDeviceID { get; set; }
    }

    /// <summary>
    /// The clients seen per database and access token; QuitClient ends one.
    /// </summary>
    public class ConnectionManager : IWebAPIConnectionManager
    {
        /// <summary>
        /// The key is database, backslash, access token, and the value is the last time that client
        /// was seen: database "DB1" and token "t9" give the key "DB1\t9".
        /// </summary>
        private readonly ConcurrentDictionary<string, DateTime> myClients = new ConcurrentDictionary<string, DateTime>();

        public void Connect(string database, string accessToken)
        {
            if (!string.IsNullOrEmpty(database) && !string.IsNullOrEmpty(accessToken))
                myClients[database + "\\" + accessToken] = DateTime.Now;
        }

        public bool QuitClient(string database, string accessToken)
        {
            DateTime since;
            // False when the pair was never registered or was already removed.
            return myClients.TryRemove(database + "\\" + accessToken, out since);
        }
    }

    public class UnityResolver : IDependencyResolver
    {
        private readonly IUnityContainer myContainer;

        public UnityResolver(IUnityContainer container)
        {
            myContainer = container;
        }

        public object GetService(Type serviceType)
        {
            try
            {
                return myContainer.Resolve(serviceType);
            }
            catch (ResolutionFailedException)
            {
                // Returning null lets Web API use its own default for a type the container cannot
                // build.
                return null;
            }
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            try
            {
                return myContainer.ResolveAll(serviceType);
            }
            catch (ResolutionFailedException)
            {
                return new List<object>();
            }
        }

        public IDependencyScope BeginScope()
        {
            // Each request scope gets a child container, so registrations and disposal within the
            // scope stay in the child.
            return new UnityResolver(myContainer.CreateChildContainer());
        }

        public void Dispose()
        {
            // For the root resolver this disposes the module's whole container.
            myContainer.Dispose();
        }
    }
}
