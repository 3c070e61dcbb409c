using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace IntelligentOrderInquiries
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }

        // Mono's System.Web sets no SynchronizationContext, so after an await HttpContext.Current
        // would be null and MVC could not find the view: this context runs what follows an await
        // with the request's HttpContext.
        protected void Application_BeginRequest()
        {
            SynchronizationContext.SetSynchronizationContext(new RequestSynchronizationContext(HttpContext.Current));
        }

        class RequestSynchronizationContext : SynchronizationContext
        {
            readonly HttpContext context;

            public RequestSynchronizationContext(HttpContext context)
            {
                this.context = context;
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                HttpContext.Current = context;
                d(state);
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                ThreadPool.QueueUserWorkItem(_ => Send(d, state));
            }
        }
    }
}
