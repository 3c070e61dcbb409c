using System.Collections.Generic;

namespace IntelligentOrderInquiries.JSONUtils
{
    // The language service's answer; the lower-case names match its JSON.
    public class Luis
    {
        public List<Entity> entities { get; set; } = new List<Entity>();
    }

    public class Entity
    {
        public string entity { get; set; }
        public string type { get; set; }
    }

    // What the page shows.
    public class Query
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string OrderNumber { get; set; }
        public string OrderStatus { get; set; }
    }
}
