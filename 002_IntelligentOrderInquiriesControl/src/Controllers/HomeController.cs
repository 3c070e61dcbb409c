/*
 * Answers a free-text order inquiry. The search text is sent to a LUIS endpoint named in app
 * settings, and the recognized first-name, last-name and order-number entities are copied into a
 * query model. The order number is then matched against order ids in the database to read a
 * status. Index drives this flow, while QueryLuis only fetches and deserializes the LUIS reply.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Configuration;
using System.Web.Mvc;
using Newtonsoft.Json;

namespace IntelligentOrderInquiries.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// A null searchString renders the empty model. Any exception is added as a model error,
        /// and whatever fields were already filled are still rendered.
        /// </summary>
        public async Task<ActionResult> Index(string searchString)
        {
            JSONUtils.Query Return = new JSONUtils.Query();
            Models.Model1 db = new Models.Model1();
            try
            {
                if (searchString != null)
                {
                    JSONUtils.Luis objLuisResult = await QueryLuis(searchString);
                    // If several entities share a type, the last one seen overwrites the earlier
                    // ones.
                    foreach (JSONUtils.Entity EntItem in objLuisResult.entities)
                    {
                        if (EntItem.type == "Name::First Name")
                        {
                            Return.FirstName = EntItem.entity;
                        }
                        if (EntItem.type == "Name::Last Name")
                        {
                            Return.LastName = EntItem.entity;
                        }
                        if (EntItem.type == "Order Number")
                        {
                            Return.OrderNumber = EntItem.entity;
                        }
                    }
                    // Ids are compared as strings. When no order number was recognized or no id
                    // matches, OrderStatus gets its default value.
                    Return.OrderStatus = db.Orders.Where(x => x.Id.ToString() == Return.OrderNumber).Select(y => y.OrderStatus).FirstOrDefault();
                }
                return View(Return);
            }
            catch (Exception ex)
            {
                ModelState.AddModelError(string.Empty, "Error: " + ex);
                return View(Return);
            }
            finally
            {
                // Runs on both the success and error paths, so the context is released either way.
                db.Dispose();
            }
        }

        /// <summary>
        /// On a non-success status, the freshly constructed Luis object is returned instead of
        /// throwing.
        /// </summary>
        private static async Task<JSONUtils.Luis> QueryLuis(string query)
        {
            var luisResult = new JSONUtils.Luis();
            // Escaping keeps spaces or ampersands in the query from breaking the q parameter.
            string luisQuery = Uri.EscapeDataString(query);
            using (HttpClient client = new HttpClient())
            {
                string luisUrl = WebConfigurationManager.AppSettings["LUIS_Url"];
                string luisSubscriptionKey = WebConfigurationManager.AppSettings["LUIS_Subscription_Key"];
                string requestUri = string.Format("{0}?subscription-key={1}&q={2}", luisUrl, luisSubscriptionKey, luisQuery);
                HttpResponseMessage msg = await client.GetAsync(requestUri);
                if (msg.IsSuccessStatusCode)
                {
                    string jsonDataResponse = await msg.Content.ReadAsStringAsync();
                    luisResult = JsonConvert.DeserializeObject<JSONUtils.Luis>(jsonDataResponse);
                }
            }
            return luisResult;
        }
    }
}
