// A stand-in for the LUIS language service, which can't be had here. It listens on 127.0.0.1 on the
// port given as its first argument (5050 when none is given) and answers every GET, whatever its path,
// with {"query": q, "entities": [...]}, found in the q parameter by plain rules:
// - "Order Number": the first run of digits;
// - "Name::First Name" and "Name::Last Name": the first two adjacent words that each start with a
//   capital letter followed by lower-case letters.
// What isn't found is left out; no q gives no entities.
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{(args.Length > 0 ? args[0] : "5050")}/");
listener.Start();
while (true)
{
    var context = listener.GetContext();
    var q = context.Request.QueryString["q"] ?? "";
    var entities = new List<object>();
    var name = Regex.Match(q, @"\b([A-Z][a-z]+)\s+([A-Z][a-z]+)\b");
    if (name.Success)
    {
        entities.Add(new { entity = name.Groups[1].Value, type = "Name::First Name" });
        entities.Add(new { entity = name.Groups[2].Value, type = "Name::Last Name" });
    }
    var number = Regex.Match(q, @"\d+");
    if (number.Success)
        entities.Add(new { entity = number.Value, type = "Order Number" });
    var body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { query = q, entities }));
    context.Response.ContentType = "application/json";
    context.Response.OutputStream.Write(body);
    context.Response.Close();
}
