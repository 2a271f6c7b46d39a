/*
 * Calls the subscription and payment endpoints for the signed-in account, identified by
 * Globals._user_id. Each call goes through a fresh HttpClient that carries Globals._publicToken
 * after CommonServices has had a chance to set it. All four API methods follow the same shape. A
 * success body is deserialized into the response model, a non-success body is read and dropped so
 * the model stays as constructed, and an exception becomes the model's message. DummyListUsingLink
 * makes no request and builds a fixed insurance list from an in-memory table.
 */
using SelsaVel.Auxiliary;
using SelsaVel.Models.Home;
using SelsaVel.Models.Home.Subscription;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace SelsaVel.Sevices
{
    public class SubscriptionDataService
    {
        string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        SelsaVel.Auxiliary.ApiName.APIs api = new SelsaVel.Auxiliary.ApiName.APIs();
        CustomMessages customMessage = new CustomMessages();
        private CommonServices _commonService = new CommonServices();

        public async Task<ResPlatformSubscriptionsModel> GetPlatformSubscriptionsData(ReqPlatformSubscriptionsModel req)
        {
            // Runs outside the try, so its exceptions reach the caller. It comes before the header
            // because the header reads Globals._publicToken.
            _commonService.checkAndSetToken();
            ResPlatformSubscriptionsModel responseObj = new ResPlatformSubscriptionsModel();
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", Globals._publicToken);

                // The account id travels as the pharmacy_id query-string value appended to the
                // full URL.
                HttpResponseMessage response = client.GetAsync(apiURL + api.getPharmacyPlatformAccessData
                    + "?pharmacy_id=" + Globals._user_id).Result;
                if (response.IsSuccessStatusCode)
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                    responseObj = JsonConvert.DeserializeObject<ResPlatformSubscriptionsModel>(resp);
                }
                else
                {
                    // The error body is discarded, so the caller receives the object as
                    // constructed, with no body or message from the server.
                    string resp = response.Content.ReadAsStringAsync().Result;
                }
            }
            catch (Exception ex)
            {
                // .Result wraps network failures in an aggregate whose text includes the inner
                // message in parentheses; only this exact wording becomes the connection hint.
                if (ex.Message == "One or more errors occurred. (No such host is known.)")
                {
                    responseObj.message = "Please check your internet connection.";
                }
                else
                    responseObj.message = ex.Message;
            }
            return responseObj;
        }

        public async Task<ResInsuranceSubscriptionsModel> GetInsurancesSubscriptionsData(ReqInsuranceSubscriptionsModel req)
        {
            _commonService.checkAndSetToken();
            ResInsuranceSubscriptionsModel responseObj = new ResInsuranceSubscriptionsModel();
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", Globals._publicToken);

                // Here the account id is a path segment: the insurance endpoint, then a slash,
                // then the id.
                HttpResponseMessage response = client.GetAsync(apiURL + 
                    api.getPharmacyInsurancesAccessData + "/" + Globals._user_id).Result;
                if (response.IsSuccessStatusCode)
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                    responseObj = JsonConvert.DeserializeObject<ResInsuranceSubscriptionsModel>(resp);
                }
                else
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message == "One or more errors occurred. (No such host is known.)")
                {
                    responseObj.message = "Please check your internet connection.";
                }
                else
                    responseObj.message = ex.Message;
            }
            return responseObj;
        }

        public async Task<ResMPesaPayment> PaySubscriptionAmountUsingMPesa(ReqMPesaPayment req)
        {
            _commonService.checkAndSetToken();
            ResMPesaPayment responseObj = new ResMPesaPayment();
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", Globals._publicToken);

                // The whole payment request is serialized as the JSON body of a PUT.
                HttpResponseMessage response = client.PutAsync(apiURL + api.paySubscriptionFeesusingMPesa,
                    new StringContent(JsonConvert.SerializeObject(req), Encoding.UTF8, "application/json")).Result;
                if (response.IsSuccessStatusCode)
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                    // The parsed reply is returned as is; this method does not wait for the
                    // payment to complete.
                    responseObj = JsonConvert.DeserializeObject<ResMPesaPayment>(resp);
                }
                else
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message == "One or more errors occurred. (No such host is known.)")
                {
                    responseObj.message = "Please check your internet connection.";
                }
                else
                    responseObj.message = ex.Message;
            }
            return responseObj;
        }

        public async Task<ResMPesaPaymentStatus> GetMPesaPaymentStatus(ReqMPesaPaymentStatus req)
        {
            _commonService.checkAndSetToken();
            ResMPesaPaymentStatus responseObj = new ResMPesaPaymentStatus();
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", Globals._publicToken);

                // req.id selects the payment in the path, and the same request object is also sent
                // as the PATCH body.
                HttpResponseMessage response = client.PatchAsync(apiURL + api.getMPesaPaymentStatus + "/" + req.id,
                    new StringContent(JsonConvert.SerializeObject(req), Encoding.UTF8, "application/json")).Result;
                if (response.IsSuccessStatusCode)
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                    responseObj = JsonConvert.DeserializeObject<ResMPesaPaymentStatus>(resp);
                }
                else
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message == "One or more errors occurred. (No such host is known.)")
                {
                    responseObj.message = "Please check your internet connection.";
                }
                else
                    responseObj.message = ex.Message;
            }
            return responseObj;
        }

        /// <summary>
        /// Builds sample data without any network call, returning the same five entries on every
        /// call.
        /// </summary>
        public  ResInsuranceSubscriptionsModel DummyListUsingLink()
        {
            
            ResInsuranceSubscriptionsModel responseObj = new ResInsuranceSubscriptionsModel();
            System.Data.DataTable table = new System.Data.DataTable("Student");
            // The image and amount columns are filled but never copied out; only the company name,
            // status, id and end date reach each list entry.
            table.Columns.Add("image", typeof(BitmapImage));
            table.Columns.Add("insurance_company_id", typeof(String));
            table.Columns.Add("insurance_company", typeof(String));
            table.Columns.Add("amount", typeof(String));
            table.Columns.Add("status", typeof(String));
            table.Columns.Add("end_date", typeof(String));
            table.Rows.Add( new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Liaison-Group-Logo.png")),"9", "Northwind Cover", "10000 KES", "InActive", "2021-02-17");
            table.Rows.Add( new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Liaison-Group-Logo.png")),"11","Contoso Mutual", "10000 KES", "Active", "2021-01-23");
            table.Rows.Add( new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Liaison-Group-Logo.png")), "13","Fabrikam Health", "10000 KES", "Active", "2021-03-08");
            table.Rows.Add( new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Liaison-Group-Logo.png")),"15","Tailspin Care", "10000 KES", "Active", "2020-12-31");
            table.Rows.Add( new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Liaison-Group-Logo.png")), "17","Woodgrove Shield", "10000 KES", "InActive", "2021-06-17");

             var subscriptonBody = new System.Collections.Generic.List<SubscriptionsInsuranceListBody>(); 
         
            // Produces one entry per row in table order, so the first entry has id "9" and status
            // "InActive".
            for (int i = 0; i < table.Rows.Count; i++)
            {
                SubscriptionsInsuranceListBody subscription = new SubscriptionsInsuranceListBody();
                subscription.insurance_company_name = table.Rows[i]["insurance_company"].ToString();
                subscription.status = table.Rows[i]["status"].ToString();
                subscription.insurance_company_id = table.Rows[i]["insurance_company_id"].ToString();
                subscription.end_date = table.Rows[i]["end_date"].ToString();
                subscriptonBody.Add(subscription);
            }
            // Only body is set on the returned object; message is left as constructed.
            responseObj.body = subscriptonBody;
            return responseObj;
        }
    }
}
