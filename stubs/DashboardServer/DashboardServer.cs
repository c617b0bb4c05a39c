// Stand-in for the monitoring dashboard's API and for the agent and framework download hosts, on
// 127.0.0.1. It logs each request on its output.
// Usage: DashboardServer.exe PORT INSTALLER_EXE DEVICES_FILE CLIENT_ID...
//   GET  /api/msp/clients/{cid}            the client's JSON (OAuth header required)
//   GET  /certs/{cid}.pfx                  a PKCS#12 made for the client, openssl's old ciphers
//   POST /api/{cid}/devices/preprovision   checks the device, appends it to DEVICES_FILE, empty body;
//                                          404 with an empty body for an unknown client
//   GET  any path ending in .msi, /fwlink/ INSTALLER_EXE (the stand-in installers)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

static class DashboardServer
{
    static string installer, devicesFile;
    static HashSet<string> clients;

    static void Main(string[] args)
    {
        installer = args[1];
        devicesFile = args[2];
        clients = new HashSet<string>(args.Skip(3));
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("Listening on 127.0.0.1:" + args[0]);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            int status = 200;
            byte[] body;
            try
            {
                body = Answer(context.Request, ref status);
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, context.Request.Url.PathAndQuery, status);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    static byte[] Answer(HttpListenerRequest request, ref int status)
    {
        string path = request.Url.AbsolutePath;
        bool get = request.HttpMethod == "GET";
        bool authorized = (request.Headers["Authorization"] ?? "").StartsWith("OAuth ");
        Match client = Regex.Match(path, @"^/api/msp/clients/(\d+)$");
        Match cert = Regex.Match(path, @"^/certs/(\d+)\.pfx$");
        Match device = Regex.Match(path, @"^/api/(\d+)/devices/preprovision$");

        if (get && authorized && client.Success && clients.Contains(client.Groups[1].Value))
        {
            string cid = client.Groups[1].Value, host = "https://" + request.Url.Authority;
            return Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(new
            {
                cid = int.Parse(cid),
                name = "Client " + cid,
                alias = (object)null,
                agent_download_links = new
                {
                    win_without_deps = host + "/agent/" + cid + "/P9Agent.msi",
                    osx = (string)null,
                    linux_cert = host + "/certs/" + cid + ".pfx"
                },
                responsible_users = new object[0],
                template_history = new object[0]
            }));
        }
        if (get && cert.Success && clients.Contains(cert.Groups[1].Value))
        {
            return MakeCertificate(cert.Groups[1].Value);
        }
        if (request.HttpMethod == "POST" && authorized && device.Success)
        {
            if (!clients.Contains(device.Groups[1].Value))
            {
                status = 404;
                return new byte[0];
            }
            string error = Preprovision(device.Groups[1].Value, new StreamReader(request.InputStream).ReadToEnd());
            status = error == "" ? 200 : 400;
            return Encoding.UTF8.GetBytes(error);
        }
        if (get && (path.EndsWith(".msi") || path == "/fwlink/"))
        {
            return File.ReadAllBytes(installer);
        }
        status = 404;
        return Encoding.UTF8.GetBytes("Not found");
    }

    static string Preprovision(string cid, string json)
    {
        Dictionary<string, object> device = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
        object value;
        if (!device.TryGetValue("customer_id", out value) || Convert.ToString(value) != cid)
        {
            return "customer_id does not match the client " + cid;
        }
        foreach (string field in new[] { "account_tag", "name_alias" })
        {
            if (!device.TryGetValue(field, out value) || string.IsNullOrEmpty(value as string))
            {
                return field + " is missing";
            }
        }
        File.AppendAllText(devicesFile, json + "\n");
        Console.WriteLine("Recorded device {0} for client {1}", device["account_tag"], cid);
        return "";
    }

    static byte[] MakeCertificate(string cid)
    {
        string dir = Path.Combine(Path.GetTempPath(), "standin-cert-" + cid);
        Directory.CreateDirectory(dir);
        string key = Path.Combine(dir, "key.pem"), crt = Path.Combine(dir, "cert.pem"), pfx = Path.Combine(dir, "cert.pfx");
        Openssl("req -x509 -newkey rsa:2048 -nodes -days 365 -subj /CN=P9-client-" + cid + " -keyout \"" + key + "\" -out \"" + crt + "\"");
        Openssl("pkcs12 -export -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -passout pass:CERTIFICATE_PASSWORD"
            + " -inkey \"" + key + "\" -in \"" + crt + "\" -out \"" + pfx + "\"");
        return File.ReadAllBytes(pfx);
    }

    static void Openssl(string arguments)
    {
        ProcessStartInfo info = new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardError = true };
        using (Process process = Process.Start(info))
        {
            string error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException("openssl failed: " + error);
            }
        }
    }
}
