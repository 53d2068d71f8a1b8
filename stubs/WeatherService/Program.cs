// Stand-in for the weather servers (data.weatherservice.example, api.weatherservice.example) and
// the city search (api.openweathermap.org). It listens on 127.0.0.1 as an HTTP proxy: on
// CONNECT host:443 it serves TLS for that host with a certificate of its own CA, and answers the
// request inside from places.json. Started by weather.sh: argument 1 is a folder where it writes
// its CA (ca.pem) and then its port (port).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace WeatherService
{
    public static class Program
    {
        private static X509Certificate2 ca;
        private static readonly Dictionary<string, X509Certificate2> certificates = new Dictionary<string, X509Certificate2>();

        public static void Main(string[] args)
        {
            var request = new CertificateRequest("CN=Weather stand-in CA", ECDsa.Create(ECCurve.NamedCurves.nistP256), HashAlgorithmName.SHA256);
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
            ca = request.CreateSelfSigned(DateTimeOffset.Now.AddHours(-1), DateTimeOffset.Now.AddDays(2));
            File.WriteAllText(Path.Combine(args[0], "ca.pem"), ca.ExportCertificatePem());

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            File.WriteAllText(Path.Combine(args[0], "port.tmp"), ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            File.Move(Path.Combine(args[0], "port.tmp"), Path.Combine(args[0], "port"));
            while (true)
            {
                var client = listener.AcceptTcpClient();
                Task.Run(() => Serve(client));
            }
        }

        private static async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var connect = ReadHead(stream).Split(' ');
                    if (connect[0] != "CONNECT")
                    {
                        await Answer(stream, 404, "text/plain", "");
                        return;
                    }
                    var host = connect[1].Split(':')[0];
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                    using var tls = new SslStream(stream);
                    await tls.AuthenticateAsServerAsync(CertificateFor(host));
                    var target = new Uri("https://" + host + ReadHead(tls).Split(' ')[1]);
                    await Reply(tls, target);
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        private static Task Reply(Stream stream, Uri target)
        {
            var query = HttpUtility.ParseQueryString(target.Query);
            switch (target.Host + target.AbsolutePath)
            {
                case "data.weatherservice.example/default.xml":
                    var station = Place.Load().First(p => p.Station != null).Station;
                    var values = new Dictionary<string, string>(station)
                    {
                        ["outsideTempF"] = Fahrenheit(station["outsideTemp"]),
                        ["windchillF"] = Fahrenheit(station["windchill"])
                    };
                    return Answer(stream, 200, "text/xml", "<weather>" + Tags(values) + "</weather>");
                case "api.weatherservice.example/precip_forecast_api.php":
                case "api.weatherservice.example/weather_provider_api":
                    var place = AtLocation(query["location"]);
                    if (place == null)
                        return Answer(stream, 400, "text/plain", "bad location");
                    if (target.AbsolutePath.EndsWith(".php"))
                        return Answer(stream, 200, "text/plain", "[" + string.Join(",", place.Rain.Select(v => v.ToString(CultureInfo.InvariantCulture))) + "]");
                    var days = place.Days.Select((day, i) => "<day><date>" + DateTime.Today.AddDays(i).ToString("yyyy-MM-dd") + "</date>" + Tags(day) + "</day>");
                    return Answer(stream, 200, "text/xml", "<weather><current>" + Tags(place.Current) + "</current><forecast>" + string.Concat(days) + "</forecast></weather>");
                // The city search here matches only whole names, ignoring case, and reads no query
                // parameter but q, so a request without an API key is answered; the public
                // OpenWeatherMap find call refuses a request that lacks a valid appid with status
                // 401.
                case "api.openweathermap.org/data/2.5/find":
                    var cities = Place.Load().Select((p, id) => (p, id)).Where(c => string.Equals(c.p.Name, query["q"], StringComparison.OrdinalIgnoreCase))
                        .Select(c => string.Format(CultureInfo.InvariantCulture, "<item><city id=\"{0}\" name=\"{1}\"><coord lon=\"{2}\" lat=\"{3}\"/><country>{4}</country></city></item>",
                            c.id + 1, SecurityElement.Escape(c.p.Name), c.p.Lon, c.p.Lat, c.p.Country)).ToList();
                    return Answer(stream, 200, "text/xml", "<cities><count>" + cities.Count + "</count><list>" + string.Concat(cities) + "</list></cities>");
                default:
                    return Answer(stream, 404, "text/plain", "not found");
            }
        }

        private static Place AtLocation(string location)
        {
            var parts = (location ?? "").Split(',');
            if (parts.Length != 2
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                return null;
            return Place.Nearest(latitude, longitude);
        }

        private static string Fahrenheit(string celsius)
        {
            return Math.Round(double.Parse(celsius, CultureInfo.InvariantCulture) * 9 / 5 + 32, 1).ToString(CultureInfo.InvariantCulture);
        }

        private static string Tags(Dictionary<string, string> values)
        {
            return string.Concat(values.Select(v => "<" + v.Key + ">" + SecurityElement.Escape(v.Value) + "</" + v.Key + ">"));
        }

        private static async Task Answer(Stream stream, int status, string type, string body)
        {
            var content = Encoding.UTF8.GetBytes(body);
            var head = "HTTP/1.1 " + status + " " + (HttpStatusCode)status + "\r\nContent-Type: " + type + "; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
            await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
            await stream.WriteAsync(content);
        }

        /// <summary>Reads a request's head up to its blank line, byte by byte so that nothing after it is taken; gives its first line.</summary>
        private static string ReadHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                var b = stream.ReadByte();
                if (b < 0)
                    throw new IOException("connection closed");
                head.Append((char)b);
            }
            return head.ToString().Split("\r\n")[0];
        }

        private static X509Certificate2 CertificateFor(string host)
        {
            lock (certificates)
            {
                if (!certificates.TryGetValue(host, out var certificate))
                {
                    var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
                    var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256);
                    var names = new SubjectAlternativeNameBuilder();
                    names.AddDnsName(host);
                    request.CertificateExtensions.Add(names.Build());
                    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                    var serial = RandomNumberGenerator.GetBytes(8);
                    certificate = request.Create(ca, DateTimeOffset.Now.AddHours(-1), ca.NotAfter, serial).CopyWithPrivateKey(key);
                    certificates[host] = certificate;
                }
                return certificate;
            }
        }
    }
}
