/*
 * Sets up the page for creating a claim or editing an existing one, and holds the state that the
 * page's other handlers share. Each of the three constructors stores the token and user profile,
 * runs initailBinding, and then chooses which claim-selection panel is shown. The new-claim
 * constructor shows the pharmacy selection and gives grid row 3 zero height. The two edit
 * constructors show the doctor selection, record the claim id as the drafted claim, give row 3 a
 * 140–300 pixel range, and call getData last. The fields cache lookup lists, service objects,
 * search assistants, ids and flags that start empty or false until set.
 */
using SelsaVel.Auxiliary;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Database;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using SelsaVel.SqlLiteDB;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ToastNotifications;
using ToastNotifications.Core;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Windows.Media.Animation;
using FontAwesome.WPF;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
     
    public partial class AddClaim : Page
    {
        public bool IsEnabledItem { get { return _isEnabledItem; } set { _isEnabledItem = value; } }
        /// <summary>
        /// Read while fields are initialized, before any constructor body runs. If the
        /// "apiEndPoint" key is missing from app settings, AppSettings returns null and ToString
        /// throws, so the page cannot be constructed.
        /// </summary>
        string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        /// <summary>
        /// Each image is loaded from a pack URI in the SelsaVel assembly, once for each page
        /// instance.
        /// </summary>
        BitmapImage bitmapDefault = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_placeholder@3x.png"));
        BitmapImage bitmapAddIconDefault = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_add_white.png"));
        BitmapImage bitmapLiasonGroupLogo = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Liaison-Group-Logo.png"));
        BitmapImage bitmapSmartMedicalCard = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Smart-Medical-Card.png"));
        BitmapImage bitmapMemberNo = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Member-No.png"));
        /// <summary>
        /// Goes three levels up from the working directory. For example, a\b\c\d gives a. If there
        /// are not enough ancestors, the null-conditional operators make the result null rather
        /// than throwing.
        /// </summary>
        string projectPath = System.IO.Directory.GetParent(
                System.IO.Directory.GetCurrentDirectory())?.Parent?.Parent?.FullName;

        List<SelsaVel.SqlLiteDB.Doctors> _doctorListData;
        List<SelsaVel.SqlLiteDB.Hospitals> _hospitalListData;
        List<SelsaVel.SqlLiteDB.Drugs> _drugs;
        List<SelsaVel.Models.Home.addMedicineIntoTable> addMedicineGridDataInfo;
        

        string _token = string.Empty;
        RespGetUserProfile respUser = new RespGetUserProfile();
        AccountService _accountservice = new AccountService();
        ProfileService _profileService = new ProfileService();
        ClaimService _service = new ClaimService();
        DatabaseSyncService _dbServices = new DatabaseSyncService();
        SubscriptionDataService _subscriptionDataService = new SubscriptionDataService();
        CommonServices _commonService = new CommonServices();

        respInsuranceList _insuranceList = new respInsuranceList();
        reqInsuranceList req1 = new reqInsuranceList();
        reqGetPatientDataByMemberShipId req = new reqGetPatientDataByMemberShipId();
        List<GetPatientDataByMemberShipId> res = new List<GetPatientDataByMemberShipId>();
        List<countries> _countries;

        bool isPatientInfoStored = false;
        bool isMedicalInfoStored = false;
        bool isVerifyPatient = false;
        bool isUploadPre = false;

        List<String> _removedDrugIds = new List<String>();
        List<Cities> _cities;
        respGetCities doctorCities = new respGetCities();
        respGetCities clinicCities = new respGetCities();

        Dictionary<string, string> insuranceSubscription = new Dictionary<string, string>();
        private string ClaimId = string.Empty;
        private String patientId = string.Empty;
        int localDbMedId;
        string drugId = string.Empty;
        private  String _entityId = string.Empty;
        private String _benificiaryId = String.Empty;
        private String _principalId = String.Empty;
        private string _userId = string.Empty;
        private string _principlePhone = string.Empty;
        private string _insuranceCompanyId = string.Empty;
        private string _doctorId = string.Empty;
        private string _hospitalId = string.Empty;
        private Boolean labelDoctorVisibility = false;
        private Boolean labelClincVisibility = false;
        private Boolean _isEnabledItem = false;
        ResAddMedicinesWithDB sendOTPRes = new ResAddMedicinesWithDB();
        /// <summary>
        /// Stays 0 for a new claim. Both edit constructors set it to the claim id.
        /// </summary>
        int draftedId = 0;
        int isMedicineLocalId = 0;
        RespGetUserProfile _resUserData = new RespGetUserProfile();
        CustomMessages _customMsz = new CustomMessages();

        private List<string> requestDeletedImg = new List<string>();
        BackgroundWorker backgroundWorker;
        string _medicineName = String.Empty;
        private List<addMeedicineList> _updatesForMedList = new List<addMeedicineList>();
       
        CustomMessages _customMessages = new CustomMessages();
        Common _common = new Common();

        TypeAssistant assistant;
        TypeAssistant TASearchSmartCard;
        TypeAssistant TASearchMemberNumber;
        TypeAssistant TASearchDoctors;
        TypeAssistant TASearchClinic;
        TypeAssistant TASearchICD10;
        TypeAssistant TASearchMedicine;
        TypeAssistant TASearchClinicCity;
        TypeAssistant TASearchDoctorCity;

        List<InsuranceBenefits> insuranceBenefitsList = new List<InsuranceBenefits>();
        Notifier notifier = NotificationService.notifier();

        #region STOP_FORM_GOTODASH_ON_BACK_PRESSED

        bool _isClinicSearch = false;
        bool _isIDC10Search = false;
        bool _isInsuranceCompanyCode = false;
        bool _isEdit = false;
        /// <summary>
        /// Toast settings: 24-point text, and a toast stays on screen while the mouse is over it.
        /// </summary>
        MessageOptions options = new MessageOptions
        {
            FontSize = 24,
            FreezeOnMouseEnter = true,
            UnfreezeOnMouseLeave = true,
        };

        bool _isClinicCitySearch = false;
        bool _isDoctorCitySearch = false;
        bool _isMedicineSearch = false;
        /// <summary>
        /// Starts true and is set to false only by the edit constructors.
        /// </summary>
        bool check = true;

        Point start;
        Point origin;
        Point OriginalPoints;
        private double angle = 90;

        #endregion

        public AddClaim(string token , RespGetUserProfile respUser)
        {
            string savingLocaDB = Globals._publicToken;
            _token = token;
            _resUserData = respUser;
            // In every constructor this call comes before the panel visibility and grid row
            // changes.
            initailBinding();
            stackPanelPharmacyClaimSelection.Visibility = Visibility.Visible;
            stackPanelDoctorClaimSelection.Visibility = Visibility.Collapsed;
            _isEdit = false;
            // A zero height hides row 3 for a new claim. MinHeight is left at its default, so
            // nothing makes the row grow.
            gridProfile.RowDefinitions[3].Height = new GridLength(0);
        }

        public AddClaim(string token, resEditClaims editData, RespGetUserProfile respUser, string formStepId, int _claimId)
        {
            // Any exception from here to the end of the constructor is swallowed. The page then
            // stays partly set up and no message is shown.
            try
            {
                _token = token;
                _resUserData = respUser;
                initailBinding();
                stackPanelPharmacyClaimSelection.Visibility = Visibility.Collapsed;
                stackPanelDoctorClaimSelection.Visibility = Visibility.Visible;
                _isEdit = true;
                check = false;

                documents uploadedFiles = editData.documents;

                // The label shows the numeric id, for example "Claim Number : 42".
                lblClaimNumber.Content = "Claim Number : " + _claimId.ToString();
                // The id is stored twice, as text on sendOTPRes and as an int in draftedId. For an
                // int argument, Convert.ToInt32 returns the same value.
                sendOTPRes.drafted_claim_id = Convert.ToString(_claimId);
                draftedId = Convert.ToInt32(_claimId);
                // The row is asked for zero pixels, but WPF layout lets MinHeight win over Height.
                // The row is therefore at least 140 pixels tall, and it is capped at 300.
                gridProfile.RowDefinitions[3].Height = new GridLength(0,GridUnitType.Pixel);
                gridProfile.RowDefinitions[3].MinHeight = 140;
                gridProfile.RowDefinitions[3].MaxHeight = 300;
                // Runs last, after the drafted id fields are set.
                getData();
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Same as the editData constructor except that it takes the claim id as a string and has
        /// no resEditClaims.
        /// </summary>
        public AddClaim(string token,  RespGetUserProfile respUser, string formStepId, string _claimId)
        {
            try
            {
                _token = token;
                _resUserData = respUser;
                initailBinding();
                stackPanelPharmacyClaimSelection.Visibility = Visibility.Collapsed;
                stackPanelDoctorClaimSelection.Visibility = Visibility.Visible;
                _isEdit = true;
                check = false;

                // The string is shown as given, so a non-numeric id still appears in the label
                // before the conversion below runs.
                lblClaimNumber.Content = "Claim Number : " + _claimId;
                sendOTPRes.drafted_claim_id = _claimId;
                // "42" becomes 42 and a null string becomes 0. A non-numeric string throws
                // FormatException, which the catch below swallows, so the row settings and getData
                // are skipped. sendOTPRes keeps the raw string.
                draftedId = Convert.ToInt32(_claimId);
                gridProfile.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Pixel);
                gridProfile.RowDefinitions[3].MinHeight = 140;
                gridProfile.RowDefinitions[3].MaxHeight = 300;
                getData();
            }
            catch (Exception)
            {

            }

        }
    }
}
