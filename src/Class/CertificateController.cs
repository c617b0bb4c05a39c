/*
 * Installs a client certificate into the local machine's personal store and signals the agent's
 * Windows services around the install. InstallCertAsync drives the chain: it removes earlier
 * certificates tagged with ClientCertificatePrefix, fetches the client record, downloads from the
 * record's link over plain http, and passes the bytes to InstallCertificateAsync. That method
 * brackets the store write with the AgentWillConfigure and AgentDidConfigure commands. Every stage
 * logs and swallows its own failures, so callers must read the log to learn the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;

namespace SolroRix.Class
{
    public class CertificateController
    {

        /// <summary>
        /// Custom command codes for ServiceController.ExecuteCommand. Windows accepts custom codes
        /// from 128 to 255, and all of these fall in that range.
        /// </summary>
        public const int AgentWillUpdate = 201;
        public const int AgentDidUpdate = 202;
        public const int AgentWillConfigure = 203;
        public const int AgentDidConfigure = 204;
        public const int CertificateWillInstall = 205;
        public const int CertificateDidInstall = 206;

        /// <summary>
        /// The command goes to both services in turn. A failure on the first is logged inside
        /// SignalCertificateUpdateToService, so the second is still tried.
        /// </summary>
        public static void SignalCertificateUpdateToAgent(int command)
        {
            try
            {
                SignalCertificateUpdateToService("Solbevio Agent", command);
                SignalCertificateUpdateToService("Solbevio Agent Updater", command);
            }
            catch (Exception e)
            {
                logmanager.Log("SignalCertificateUpdateToAgent failed - " + e.Message, "ERROR");
            }
        }

        private static void SignalCertificateUpdateToService(string serviceName, int command)
        {
            try
            {
                // A service that doesn't exist surfaces as InvalidOperationException and an access
                // problem as Win32Exception. Both are logged and swallowed.
                using (ServiceController serviceController = new ServiceController(serviceName))
                {
                    // Only a running service gets the command; any other state is skipped with
                    // nothing logged.
                    if (serviceController.Status == ServiceControllerStatus.Running)
                    {
                        serviceController.ExecuteCommand(command);
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                logmanager.Log("SignalCertificateUpdateToAgent failed - " + ex.Message, "ERROR");
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                logmanager.Log("SignalCertificateUpdateToAgent failed - " + ex.Message, "ERROR");
            }
        }

        /// <summary>
        /// Marker placed in every installed certificate's friendly name. RemoveCerts deletes
        /// anything whose friendly name contains it, so each install replaces the earlier ones.
        /// </summary>
        public const string ClientCertificatePrefix = "P9 ClientCert";
        public const string GeneralCertificateSerialNumber = "01f4";

        public static void RemoveCerts()
        {
            try
            {
                X509Store localStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                localStore.Open(OpenFlags.ReadWrite);
                // Matching is by substring, which finds the timestamped names written by
                // PlaceCertInStoreAsync.
                IEnumerable<X509Certificate2> certs = from X509Certificate2 cert in localStore.Certificates
                                                      where cert.FriendlyName.Contains(ClientCertificatePrefix)
                                                      select cert;
                foreach (X509Certificate2 cert in certs)
                {
                    try
                    {
                        localStore.Remove(cert);
                    }
                    catch (Exception e)
                    {
                        logmanager.Log("Agent is misconfigured " + e.Message, "ERROR");
                    }
                }

                localStore.Close();
            }
            catch (Exception)
            {
                // A failure opening the store ends removal with only this log line, and
                // installation still goes ahead.
                logmanager.Log("Cannot delete certificate before possibly installing new certificate.", "ERROR");
            }
        }

        public static async Task InstallCertAsync(int cid)
        {
            try
            {
                // Old certificates are removed before the download, so a failed download leaves no
                // client certificate rather than a stale one.
                RemoveCerts();

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // If the response has no agent_download_links, that property stays null and the
                // next line throws into the outer catch.
                client obj = serializer.Deserialize<client>(await QueryApi.getClient(cid.ToString()));

                logmanager.Log("Downloading Cert from " + ParseUrlforhttp(obj.agent_download_links.linux_cert), "INFO");

                logmanager.Log("Downloading Certificate for dashboard", "INFO");

                // Caps the download at 30 seconds. The HttpClient's own 29-second timeout normally
                // fires first, and either way LoadCertificateAsync logs a TaskCanceledException.
                CancellationTokenSource cancellationTokenSource =
                    new CancellationTokenSource(TimeSpan.FromSeconds(30));

                // After a failed or timed-out download the result is null, and it is still passed
                // on to installation.
                byte[] cert = await LoadCertificateAsync(ParseUrlforhttp(obj.agent_download_links.linux_cert), cancellationTokenSource.Token).ConfigureAwait(continueOnCapturedContext: false);

                logmanager.Log("Certificate download completed, will now install.", "INFO");

                await InstallCertificateAsync(cert).ConfigureAwait(continueOnCapturedContext: false);

            }
            catch (Exception ex)
            {
                logmanager.Log("Could not get certificate data - " + ex.Message, "ERROR");
            }

        }

        /// <summary>
        /// Swaps only the scheme and keeps host, port, path, query and fragment. A link using https
        /// on port 8443 keeps its explicit port. With the default port 443, Authority carries no
        /// port, so the http link goes to port 80. A relative URL makes new Uri throw.
        /// </summary>
        public static string ParseUrlforhttp(String url)
        {
            Uri uri = new Uri(url);
            return "http://" + uri.Authority + uri.AbsolutePath + uri.Query + uri.Fragment;
        }

        private static async Task<byte[]> LoadCertificateAsync(string certificateUrl, CancellationToken cancellationToken)
        {
            byte[] rawData = null;

            try
            {
                using (HttpClient httpClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(29) })
                using (HttpResponseMessage response = await httpClient.GetAsync(certificateUrl, cancellationToken).ConfigureAwait(false))
                {
                    // A non-success status throws HttpRequestException, which the catch below
                    // turns into a log line and a null result.
                    response.EnsureSuccessStatusCode();
                    rawData = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                }
            }
            catch (HttpRequestException e)
            {
                logmanager.Log("Could not download certificate - " + e.Message, "ERROR");
            }
            catch (TaskCanceledException e)
            {
                logmanager.Log("Certificate download timed out - " + e.Message, "ERROR");
            }

            return rawData;
        }

        private static async Task InstallCertificateAsync(byte[] cert)
        {
            try
            {

                // AgentDidConfigure is sent even when the store write failed, because
                // PlaceCertInStoreAsync logs its errors instead of throwing.
                SignalCertificateUpdateToAgent(AgentWillConfigure);
                await PlaceCertInStoreAsync(cert).ConfigureAwait(continueOnCapturedContext: false);
                SignalCertificateUpdateToAgent(AgentDidConfigure);


            }
            catch (Exception e)
            {
                logmanager.Log("Could not send install certificate commands to agent - " + e.Message, "ERROR");
            }
        }

        private static async Task PlaceCertInStoreAsync(byte[] certificate)
        {
            await Task.Run(delegate
            {
                try
                {
                    using (X509Store localMachineRootStore = new X509Store(StoreName.My, StoreLocation.LocalMachine))
                    {
                        localMachineRootStore.Open(OpenFlags.ReadWrite);
                        // PersistKeySet keeps the key after this process exits. The store here is
                        // always LocalMachine, so the condition always picks MachineKeySet.
                        X509KeyStorageFlags keyStorageFlags = X509KeyStorageFlags.PersistKeySet |
                                                              (localMachineRootStore.Location == StoreLocation.CurrentUser
                                                                 ? X509KeyStorageFlags.UserKeySet
                                                                 : X509KeyStorageFlags.MachineKeySet);

                        // The bytes are read as a password-protected container using a fixed
                        // password. Data that can't be opened this way throws, and the catch below
                        // logs it.
                        using (X509Certificate2 caCert = new X509Certificate2(certificate, "CERTIFICATE_PASSWORD", keyStorageFlags))
                        {
                            // The name follows the "{0} ({1})" pattern, with
                            // ClientCertificatePrefix first and the local install time second;
                            // this is what lets RemoveCerts find it next time.
                            caCert.FriendlyName = "{0} ({1})".FormatWith(ClientCertificatePrefix, DateTime.Now.ToString("d/M/yyyy H:mm"));
                            localMachineRootStore.Add(caCert);
                            logmanager.Log("Certificate Installed", "INFO");
                        }

                        localMachineRootStore.Close();
                    }
                }
                catch (Exception e)
                {
                    logmanager.Log("Could not install certificate - " + e.Message, "ERROR");
                }
            }).ConfigureAwait(continueOnCapturedContext: false);
        }

      
    }

}
