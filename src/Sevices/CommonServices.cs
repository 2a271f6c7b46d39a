/*
 * Shared helpers: base64 conversion of images, picking a JPEG from disk, reading a network card's
 * hardware address, keeping the API access token fresh, and checking email and phone text. The
 * token methods share state through Globals. getRefreshToken writes new tokens and their issue
 * time, and checkAndSetToken reads that time to decide whether to call it. So services call
 * checkAndSetToken before reading Globals._publicToken.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;
using SelsaVel.Auxiliary.ApiName;
using Newtonsoft.Json;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Home;
using SelsaVel.Auxiliary;

namespace SelsaVel.Sevices
{
    public class CommonServices
    {
        /// <summary>
        /// Read from the apiEndPoint app setting at construction; a missing key makes ToString
        /// throw, so no instance can be created.
        /// </summary>
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        private APIs api = new APIs();

        public string ImageToBase64(BitmapImage bitmapImage)
        {
            byte[] binaryData;

            // Re-encodes as JPEG whatever the source format, so the result is a lossy JPEG, not
            // the original bytes.
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                encoder.Save(ms);
                binaryData = ms.ToArray();
            };

            string base64String = Convert.ToBase64String(binaryData);

            return base64String;
        }

        public System.Drawing.Image Base64ToImage(string base64String)
        {
            // Convert byte[] to System.Drawing.Image
            byte[] byteBuffer = Convert.FromBase64String(base64String);
            MemoryStream memoryStream = new MemoryStream(byteBuffer, 0, byteBuffer.Length);
            memoryStream.Write(byteBuffer, 0, byteBuffer.Length);
            System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream, true);

            return image;
        }

        public BitmapImage uploadImageFromLocal()
        {
            // If the dialog is cancelled, this BitmapImage is returned uninitialised and with no
            // source, so callers should check UriSource.
            BitmapImage src = new BitmapImage();
            var dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*";
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = dialog.FileName;
                src.BeginInit();
                src.UriSource = new Uri(fileName);
                src.EndInit();
            }

            return src;
        }

        public string GetMACAddress()
        {
            string macAddresses = string.Empty;

            // Takes the first Up interface in system order and stops; PhysicalAddress.ToString
            // gives hex digits without separators, and the result stays empty when no interface is
            // up.
            foreach (System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    macAddresses += nic.GetPhysicalAddress().ToString();
                    break;
                }
            }

            return macAddresses;
        }

        public void getRefreshToken()
        {
            respGetTokenFromRefreshToken responseObj = new respGetTokenFromRefreshToken();
            reqGetTokenFromRefreshToken request = new reqGetTokenFromRefreshToken();
            try
            {
                request.os_type = 3;
                request.phone_code = Globals._phone_code;
                request.phone_id = Globals._phone_id;
                request.phone_number = Globals._phone_number;
                request.refresh_token = Globals._refresh_token;

                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-APIVersion", "3.0");
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage response = client.PutAsync(apiURL + api.putRefreshTokenAPI, new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json")).Result;
                if (response.IsSuccessStatusCode)
                {
                    var resp = response.Content.ReadAsStringAsync().Result;
                    responseObj = JsonConvert.DeserializeObject<respGetTokenFromRefreshToken>(resp);
                    // Both tokens and the issue time are replaced together, and checkAndSetToken
                    // measures from that time; a failing status or any exception leaves all three
                    // unchanged.
                    Globals._refresh_token = responseObj.refresh_token;
                    Globals._publicToken = responseObj.access_token;

                    Globals._token_Time = DateTime.Now;
                }
                else { }
            }
            catch (System.Exception ex)
            {

            }
        }

        public void checkAndSetToken()
        {
            try
            {
                DateTime dt_t1 = DateTime.Now;
                DateTime dt_t2 = Globals._token_Time;
                // Round-trips the time through current-culture text, which drops fractional
                // seconds.
                dt_t2 = Convert.ToDateTime(dt_t2.ToString().Clone());
                double totalHoureDiffe = dt_t1.Subtract(dt_t2).TotalMinutes;
                // The difference is in minutes: a token stamped at 10:00 is refreshed from 11:31
                // on (91 > 90), and a time still at DateTime.MinValue triggers a refresh.
                if (totalHoureDiffe > 90)
                {
                    getRefreshToken();
                }
            }
            catch (Exception ex)
            { }
        }

        public bool EmailValidate(string emailAddress)
        {
            string pattern = @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
            bool isEmailIdValid = Regex.IsMatch(emailAddress, pattern, RegexOptions.IgnoreCase);
            return isEmailIdValid;
        }

        public bool ContactNumberValidate(string contactNumber)
        {
            // Only one or more ASCII digits pass, so +12345, 07 123 and an empty string all fail.
            string pattern = @"\A[0-9]+\z";
            bool isContactNumber = Regex.IsMatch(contactNumber, pattern, RegexOptions.IgnoreCase);
            return isContactNumber;
        }
    }
}
