/*
 * Data classes for pharmacy subscriptions: platform access fees, subscriptions per insurance
 * company, and an M-Pesa payment with a separate status check. Amounts, dates, ids and status
 * codes are all strings. The two list-item classes also hold WPF display values, BitmapImage and
 * Visibility, so they mix fields from the reply with state used only for display.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;

namespace SelsaVel.Models.Home.Subscription
{
    #region Platform Subscriptions
    public class ReqPlatformSubscriptionsModel
    {
        public string token { get; set; }
    }
    public class ResPlatformSubscriptionsModel
    {
        public string message { get; set; }
        public string code { get; set; }
        public string pharmacy_platform_access_fees { get; set; }
        public string status { get; set; }
        public string expiry_date { get; set; }
        public string pharmacy_subscription_id { get; set; }
        public string payment_status { get; set; }

    }

    public class ReqInsuranceSubscriptionsModel
    {
        public string token { get; set; }
        public string id { get; set; }
    }
    public class ResInsuranceSubscriptionsModel
    {
        public string message { get; set; }
        public List<SubscriptionsInsuranceListBody> body { get; set; }
        public string code { get; set; }
    }
    public class SubscriptionsPlatformListBody
    {
        /// <summary>
        /// A WPF image object, where SubscriptionsInsuranceListBody keeps its image field as a
        /// string.
        /// </summary>
        public BitmapImage image { get; set; }
        public string insurance_company { get; set; }
        public string amount { get; set; }
        public string status { get; set; }
        public string valid_date { get; set; }
    }

    public class SubscriptionsInsuranceListBody
    {
        /// <summary>
        /// image holds text while ImageInsurance holds a BitmapImage, and nothing in this class
        /// fills one from the other.
        /// </summary>
        public String image { get; set; }
        public String id { get; set; }
        public string pharmacy_subscription_id { get; set; }
        public string insurance_company_name { get; set; }
        public string pharmacy_id { get; set; }
        public string insurance_company_id { get; set; }
        public string insurance_company_fees { get; set; }
        public string status { get; set; }
        public string trs_id { get; set; }
        public string end_date { get; set; }
        public string phone_number { get; set; }
        public string payment_status { get; set; }
        public BitmapImage ImageInsurance { get; set; }
        /// <summary>
        /// A WPF Visibility whose default is Visible, because Visible is that enum's zero value.
        /// </summary>
        public Visibility IsButtonVisible { get; set; }

    }

    public class ReqMPesaPayment
    {
        public string token { get; set; }
        public string id { get; set; }
        public string pharmacy_id { get; set; }
        public string insurance_company_id { get; set; }
        /// <summary>
        /// fees is a string, so the amount is sent as text.
        /// </summary>
        public string fees { get; set; }
        public string type { get; set; }
        public string phone_number { get; set; }
    }
    public class ResMPesaPayment
    {
        public string message { get; set; }
        public string code { get; set; }
        public string status { get; set; }
        public string id { get; set; }
    }

    public class ReqMPesaPaymentStatus
    {
        public string  token { get; set; }
        /// <summary>
        /// Sends only the token and an id string.
        /// </summary>
        public string id { get; set; }
    }

    public class ResMPesaPaymentStatus
    {
        public string message { get; set; }
        public string status { get; set; }
        public string code { get; set; }
    }
    #endregion
}
