/*
 * Sends requests in memory through the host's HTTP configuration, which is built from the module
 * assembly's path and a one-entry JSON database list pointing at the fixture database. Default
 * headers choose that database and a user for each request, so one page can be checked answering
 * and another being refused.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Requests through the host's configuration (module loaded as a plug-in, route, request properties, access check):
    /// an unlicensed page answers, a licensed page is refused by the licence check.
    /// </summary>
    public class HostTests : IClassFixture<CompanyDatabase>
    {
        private readonly HttpClient myClient;

        public HostTests(CompanyDatabase db)
        {
            // A JSON array with one database entry, filled from the fixture's connection values.
            string databases = "[ { \"Server\": \"127.0.0.1\", \"Port\": " + CompanyDatabase.Port + ", \"SQLVersion\": \"HANADB\", \"DatabaseName\": \""
                + db.Name + "\", \"Language\": \"3\", \"SQLUser\": \"" + CompanyDatabase.User + "\", \"SQLPassword\": \"" + CompanyDatabase.Password + "\" } ]";
            myClient = new HttpClient(new HttpServer(Host.Program.CreateConfiguration(typeof(ZalraDor.ZalraDor).Assembly.Location, databases, 0)));
            // Both headers go with every request; the database header must match the name in the
            // list above.
            myClient.DefaultRequestHeaders.Add("BX_DATABASE", db.Name);
            myClient.DefaultRequestHeaders.Add("BX_USER", "7");
        }

        [Fact]
        public void UnlicensedPageAnswersAndLicensedPageIsRefused()
        {
            HttpResponseMessage time = myClient.GetAsync("http://localhost/api/BXPPSMobilePDCCommon?serverTime=true").Result;
            Assert.Equal(HttpStatusCode.OK, time.StatusCode);
            Assert.NotNull(JObject.Parse(time.Content.ReadAsStringAsync().Result)["Value"]);

            HttpResponseMessage journal = myClient.GetAsync("http://localhost/api/BXPPSMobilePDCWCJ").Result;
            Assert.Equal(HttpStatusCode.Forbidden, journal.StatusCode);
            // The refusal body names the method that was checked.
            Assert.Contains("BXPPSMobilePDCWCJ.QueryWCJItems", journal.Content.ReadAsStringAsync().Result);
        }
    }
}
