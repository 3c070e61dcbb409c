using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;

namespace IntelligentOrderInquiries.Models
{
    public class Model1 : DbContext
    {
        public Model1() : base("name=Model1") { }

        public virtual DbSet<Order> Orders { get; set; }
    }

    public class Order
    {
        public int Id { get; set; }
        public string OrderStatus { get; set; }
    }

    // Under Mono a SQLiteConnection reports no provider factory, so EF is given it here; other
    // connections, EF's own among them, keep theirs.
    public class Model1Configuration : DbConfiguration
    {
        public Model1Configuration()
        {
            SetProviderFactoryResolver(new FactoryResolver());
        }

        class FactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                return connection is SQLiteConnection ? SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
            }
        }
    }
}
