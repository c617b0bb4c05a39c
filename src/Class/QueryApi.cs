/*
 * Talks to a remote REST API through one shared HttpClient, fetching a client record by id and
 * preprovisioning this machine as a device for a customer. updateDevice builds a Device from form
 * inputs and a hashed machine id, serializes it with JavaScriptSerializer and posts it through
 * CallApiPost, while getClient goes through CallApi. Both request helpers rewrite the shared
 * client's default Authorization and Accept headers before each attempt, because they use
 * different keys on the same instance. Remaining helpers parse birthdates, build random strings
 * and write files under the user's roaming application data folder.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using SolroRix.Class;


namespace SolroRix.Class
{
    class QueryApi
    {

        private static readonly string apiKey = "YOUR_API_KEY";
        private static readonly string agentKey = "YOUR_AGENT_KEY";
        private static readonly string baseURI = Properties.Settings.Default.ApiBaseUri;
        /// <summary>
        /// Shared by every request method here, each of which sets its own default headers on it
        /// before sending.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Returns the response body, or null once CallApi has used up its retries.
        /// </summary>
        public static async Task<string> getClient(string cid)
        {
            return await CallApi("/msp/clients/" + cid);
        }
        /// <summary>
        /// Returns false instead of throwing. A non-numeric cid makes Int32.Parse throw, and a
        /// birthdate that ParseExact rejects throws too; the catch logs either case and returns
        /// false.
        /// </summary>
        public static async Task<bool> updateDevice(string cid, string mail = "", string username = "", string phone = "", string birthdate = "", string postcode = "")
        {
            try
            {
                logmanager.Log($"Starting Device PrePosition", "INFO");
                Device d = new Device();
                d.customer_id = Int32.Parse(cid);

                // GetDeviceID returns an empty string on failure, and in that case device_id stays
                // unset.
                if (GetDeviceID() != "")
                {
                    d.device_id = GetDeviceID();
                }

                // The literal text "Email *" counts as no email.
                if (mail == "Email *")
                {
                    mail = "";
                }

                // Without an email, the host name becomes both tag and alias, and the optional
                // profile fields are dropped even if they were supplied.
                if (mail.IsNullOrEmptyOrWhitespace())
                {
                    d.account_tag = System.Net.Dns.GetHostName();
                    d.name_alias = System.Net.Dns.GetHostName();
                }
                else
                {
                    d.account_tag = mail;
                    d.name_alias = mail;

                    // Optional fields - only set if provided
                    if (!birthdate.IsNullOrEmptyOrWhitespace())
                    {
                        // Example: "31.12.1990" becomes "31/12/1990" and then a Unix timestamp in
                        // seconds.
                        d.intercom_birthdate = DateStringToTimestamp(RemoveInvalidChars(birthdate));
                    }
                    if (!postcode.IsNullOrEmptyOrWhitespace())
                        d.intercom_postcode = postcode;

                    if (!phone.IsNullOrEmptyOrWhitespace())
                        d.intercom_phone = phone;

                    if (!username.IsNullOrEmptyOrWhitespace())
                        d.intercom_username = username;
                }

                logmanager.Log($"Device ID: " + d.device_id, "INFO");
                logmanager.Log($"Device AccountTag: " + d.account_tag, "INFO");
                logmanager.Log($"Device Alias: " + d.account_tag, "INFO");

                string json_postData = Serialize(d);
                // The path is relative to baseURI, and success requires a success status with an
                // empty body.
                bool success = CallApiPost(Encoding.UTF8.GetBytes(json_postData), $"/{cid}/devices/preprovision");


                logmanager.Log($"Device PrePosition Result: " + success.ToString(), "INFO");

                return success;
            }
            catch (Exception ex)
            {
                logmanager.Log($"updateDevice failed - " + ex.Message, "ERROR");
                return false;
            }
        }

        /// <summary>
        /// Example: "01-02-2000 " becomes "01/02/2000". Separators are normalized first, then every
        /// character that is not a digit or slash is removed, so day and month order is left as
        /// typed.
        /// </summary>
        public static string RemoveInvalidChars(string birthdate)
        {
            // Replace misuse chars with "/"
            birthdate = birthdate.Replace('.', '/');
            birthdate = birthdate.Replace('-', '/');

            // Define a regex to keep only digits and "/"
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(@"[^0-9/]");

            // Remove anything that is not a digit or "/"
            return re.Replace(birthdate, "");
        }

        /// <summary>
        /// Draws one random byte at a time and discards values of 248 and above. 248 is the largest
        /// multiple of 62 below 256, so an accepted byte modulo 62 picks each of the 62 characters
        /// with equal chance. A length of zero returns an empty string, and a negative length
        /// throws from the StringBuilder constructor.
        /// </summary>
        public static string GenerateRandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            StringBuilder stringBuilder = new StringBuilder(length);

            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[1];
                while (stringBuilder.Length < length)
                {
                    random.GetBytes(buffer);
                    if (buffer[0] < 248)
                        stringBuilder.Append(chars[buffer[0] % chars.Length]);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Overwrites the named file in a fixed subfolder of the roaming ApplicationData folder,
        /// creating the folder first. Errors are only written to the console.
        /// </summary>
        public static void writeFile(string filename, string content)
        {
            try
            {
                // Get the ApplicationData folder path
                string mmApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\MediaMarkt IntelliGuard\";

                // Check if the folder exists
                if (!Directory.Exists(mmApplicationData))
                {
                    Directory.CreateDirectory(mmApplicationData);
                }

                // Combine the folder path and filename
                string filePath = Path.Combine(mmApplicationData, filename);

                // Write content to the file
                File.WriteAllText(filePath, content);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Creates a new serializer on each call, and malformed JSON throws to the caller.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Deserialize<T>(json);
        }

        public static string Serialize<T>(T obj)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(obj);
        }

        /// <summary>
        /// The date is read as midnight UTC, so "01/01/1970" gives 0 in any time zone. Seconds are
        /// truncated to an int, which covers roughly 1901 to 2038.
        /// </summary>
        public static int DateStringToTimestamp(string dateString)
        {
            // Throws FormatException when the text doesn't match dd/MM/yyyy; updateDevice catches
            // it.
            DateTime date = DateTime.ParseExact(dateString, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
            TimeSpan timeSpan = date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Example: 01/01/2000 gives 946684800.
            return (int)timeSpan.TotalSeconds;
        }

        /// <summary>
        /// Makes up to 10 attempts, each with a 30 s timeout, logging every failure and pausing 5 s
        /// after it, and returns null if all attempts fail. A non-success status throws from
        /// EnsureSuccessStatusCode and counts as a failure, as does a timeout cancellation.
        /// </summary>
        private static async Task<string> CallApi(string method)
        {
            int maxRetries = 10;
            int retry = 0;
            
            while (retry < maxRetries)
            {
                try
                {
                    // Set again on every attempt because CallApiPost puts a different key on the
                    // same client.
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("OAuth", apiKey);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/vnd.panorama9.com+json"));

                    using (var cancellationTokenSource = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(30)))
                    {
                        HttpResponseMessage response = await httpClient.GetAsync(baseURI + method, cancellationTokenSource.Token);
                        response.EnsureSuccessStatusCode();
                        return await response.Content.ReadAsStringAsync();
                    }
                }
                catch (HttpRequestException ex)
                {
                    logmanager.Log($"HttpRequestException in CallApi (retry {retry + 1}): {ex.Message}", "ERROR");
                }
                catch (Exception ex)
                {
                    logmanager.Log($"Exception in CallApi (retry {retry + 1}): {ex.Message}", "ERROR");
                }
                
                await Task.Delay(5000);
                retry++;
            }
            
            return null;
        }
        /// <summary>
        /// Synchronous GET of an absolute URL that doesn't set Authorization, so whatever key the
        /// last call set is still sent. Returns the body, or the string "1" after 10 failed
        /// attempts, sleeping 5 s between them.
        /// </summary>
        private static string GetUrl(string URL)
        {
            int retries = 10;

            for (int retry = 0; retry < retries; retry++)
            {
                try
                {
                    httpClient.DefaultRequestHeaders.Accept.Clear();

                    // Blocks the calling thread. ConfigureAwait(false) keeps the continuation off
                    // any captured synchronization context, so blocking from a UI thread doesn't
                    // deadlock.
                    HttpResponseMessage response = httpClient.GetAsync(URL).ConfigureAwait(false).GetAwaiter().GetResult();
                    try
                    {
                        response.EnsureSuccessStatusCode();
                        return response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();

                    }
                    catch (HttpRequestException requestError)
                    {
                        // Only the last attempt logs and returns; earlier failures fall through to
                        // the sleep and retry.
                        if (retry == retries - 1)
                        {
                            logmanager.Log($"Request failed with status code in CallApi (retry {retry + 1}): {response.StatusCode}", "ERROR");
                            logmanager.Log(requestError.ToString(), "ERROR");
                            return "1";
                        }
                    }
                }
                catch (Exception error)
                {
                    if (retry == retries - 1)
                    {
                        logmanager.Log($"Call for method {URL} failed with error - {error.Message} (retry {retry + 1})", "ERROR");
                        logmanager.Log(error.InnerException?.ToString() ?? "No inner exception", "ERROR");
                        return "1";
                    }
                }

                Thread.Sleep(5000);
            }

            return "1";
        }
        /// <summary>
        /// Success means a success status code with an empty response body. Any other answer retries
        /// at once without a pause, and exceptions pause 5 s except on the last attempt. Every path
        /// that doesn't return sets failed, so finishing the loop yields false.
        /// </summary>
        private static bool CallApiPost(byte[] byteArray, string method)
        {
            // Variables
            int retries = 10;
            bool failed = false;

            for (int retry = 0; retry < retries; retry++)
            {
                try
                {
                    // Switches the shared client to the agent key; CallApi switches it back on its
                    // next attempt.
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("OAuth", agentKey);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/vnd.panorama9.com+json"));

                    HttpContent content = new ByteArrayContent(byteArray);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                    // Blocking on Result wraps transport errors and timeouts in an
                    // AggregateException, which is why the catch below also logs the inner
                    // exception.
                    HttpResponseMessage response = httpClient.PostAsync(baseURI + method, content).Result;
                    logmanager.Log($"StatusCode: {response.StatusCode}", "INFO");

                    string result = response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();

                    // Check if status is success and result is empty - This means succesful
                    if (response.IsSuccessStatusCode && string.IsNullOrEmpty(result))
                    {
                        return true;
                    }
                    else
                    {
                        failed = true;
                        logmanager.Log($"Response Stream: {result} (retry {retry + 1})", "INFO");
                    }
                }
                catch (Exception error)
                {
                    failed = true;

                    if (retry < retries - 1)
                    {
                        Thread.Sleep(5000);
                    }
                    else
                    {
						logmanager.Log("Call for method " + method + " failed with error - " + error.Message, "ERROR");
						logmanager.Log(error.InnerException?.ToString() ?? "No inner exception", "ERROR");
                    }
                }
            }

            return (!failed);
        }

        /// <summary>
        /// Builds the id from the current user's SID with its last dash-separated part (the
        /// relative id) removed, joined to the machine name and hashed with SHA-1 into 40 lowercase
        /// hex characters. Example: S-1-5-21-1-2-3-1001 becomes S-1-5-21-1-2-3, so accounts sharing
        /// that prefix on one machine get the same id. Returns an empty string on any failure.
        /// </summary>
        private static string GetDeviceID()
        {
            try
            {
                WindowsIdentity windowsID = WindowsIdentity.GetCurrent();
                string windowsSid = windowsID.User.Value;
                windowsSid = windowsSid.Substring(0, windowsSid.LastIndexOf('-'));

                string machinename = Environment.MachineName;
                machinename = machinename.Replace(@"\", "");

                string unhashed_deviceid = @windowsSid + @machinename;
                byte[] unhashed_deviceid_bytes = Encoding.UTF8.GetBytes(unhashed_deviceid);

                SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
                // BitConverter produces text like "AB-CD-…", so removing dashes and lowercasing
                // leaves plain hex.
                return BitConverter.ToString(sha1.ComputeHash(unhashed_deviceid_bytes)).Replace("-", "").ToLower();
            }
            catch (Exception ex)
            {
                logmanager.Log("Could not generate DeviceID.", "ERROR");
                logmanager.Log(ex.Message, "ERROR");
                return "";
            }
        }
    }
}
