// Small working replacement of the web server's CustomersDomainService: plain HTTP on the loopback address given,
// answering the two queries from northwind.json beside it.
using System.Net;
using System.Text.Json;

namespace EditItemsWithDetails_RIA.Web
{
    public static class CustomersDomainService
    {
        private const string Service = "/EditItemsWithDetails_RIA-Web-CustomersDomainService.svc/";

        // CustomersDomainService <address>, for one: http://127.0.0.1:5080/
        private static void Main(string[] args)
        {
            Start(args[0]);
            Console.WriteLine($"CustomersDomainService listening on {args[0]}");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix)
        {
            JsonElement data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "northwind.json"))).RootElement;
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    Answer(await listener.GetContextAsync(), data);
                }
            });
            return listener;
        }

        // GetCustomers: every customer; GetOrders: the orders by OrderID; both apply $take. Anything else is 404.
        private static void Answer(HttpListenerContext context, JsonElement data)
        {
            string path = context.Request.Url.AbsolutePath;
            int service = path.IndexOf(Service);
            IEnumerable<JsonElement> result = (context.Request.HttpMethod, service < 0 ? null : path[(service + Service.Length)..]) switch
            {
                ("GET", "GetCustomers") => data.GetProperty("Customers").EnumerateArray(),
                ("GET", "GetOrders") => data.GetProperty("Orders").EnumerateArray().OrderBy(order => order.GetProperty("OrderID").GetInt32()),
                _ => null,
            };
            using HttpListenerResponse response = context.Response;
            if (result == null)
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
                return;
            }
            if (int.TryParse(context.Request.QueryString["$take"], out int take))
            {
                result = result.Take(take);
            }
            response.ContentType = "application/json";
            response.OutputStream.Write(JsonSerializer.SerializeToUtf8Bytes(result));
        }
    }
}
