/*
 * Code-behind for a WPF page that collects a claim: patient details, medical details, prescribed
 * medicines and prescription uploads, with doctor, clinic, city, ICD10 and medicine lookups. Field
 * initializers run before any constructor body, so every service, image and list below exists
 * before a constructor touches the page. Each constructor stores the token and user profile first,
 * then calls initailBinding before it changes any named control. The two constructors that take a
 * claim id set edit mode, record the id as both text and integer, and then call getData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using SelsaVel.Auxiliary;
using SelsaVel.Models.Database;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using SelsaVel.SqlLiteDB;
using ToastNotifications;
using ToastNotifications.Core;
using Image = System.Windows.Controls.Image;
using SelsaVel.Models.Accounts;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using UserControl = System.Windows.Controls.UserControl;

namespace SelsaVel.Views.MediumResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : System.Windows.Controls.Page
    {
        /// <summary>
        /// Read once per page from the apiEndPoint app setting; if the key is absent, ToString is
        /// called on null and constructing the page throws before any constructor body runs.
        /// </summary>
        private string apiURL = System.Configuration.ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        /// <summary>
        /// These lists start as null here and are not filled by any code in this file.
        /// </summary>
        private List<Doctors> _doctorListData;
        private List<Hospitals> _hospitalListData;
        private List<Drugs> _drugs;
        private List<addMedicineIntoTable> addMedicineGridDataInfo;
        List<countries> _countries;
        List<Cities> _cities;
        /// <summary>
        /// Kept apart from isMedicineLocalId and draftedId; a plain int field starts at 0 until
        /// something assigns it.
        /// </summary>
        private int localDbMedId;
        //Default Image 
        BitmapImage bitmapDefault = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_placeholder@3x.png"));
        /// <summary>
        /// These pack URIs resolve against the SelsaVel assembly's resources, so each image must be
        /// compiled into that assembly or loading it fails.
        /// </summary>
        BitmapImage bitmapAddIconDefault = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_add_white.png"));

        BitmapImage bitmapLiasonGroupLogo = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Liaison-Group-Logo.png"));
        BitmapImage bitmapSmartMedicalCard = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Smart-Medical-Card.png"));
        BitmapImage bitmapMemberNo = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Member-No.png"));
        /// <summary>
        /// Goes three levels above the working directory, for example C:\a\b\c\d gives C:\a\b\c,
        /// then C:\a\b, then C:\a; if any level has no parent, the null-conditional chain makes the
        /// result null.
        /// </summary>
        String projectPath = System.IO.Directory.GetParent(Environment.CurrentDirectory)?.Parent?.Parent?.FullName;
        private string _token = string.Empty;
        RespGetUserProfile respUser = new RespGetUserProfile();
        SelsaVel.Sevices.AccountService _accountservice = new Sevices.AccountService();
        SelsaVel.Sevices.ProfileService _profileService = new Sevices.ProfileService();
        SelsaVel.Sevices.ClaimService _service = new Sevices.ClaimService();
        /// <summary>
        /// The background worker and all nine TypeAssistant fields are declared but not created
        /// here, so each stays null until something assigns it.
        /// </summary>
        BackgroundWorker backgroundWorker;
        private SelsaVel.Sevices.TypeAssistant assistant;
        private SelsaVel.Sevices.TypeAssistant TASearchSmartCard;
        private SelsaVel.Sevices.TypeAssistant TASearchMemberNumber;
        private SelsaVel.Sevices.TypeAssistant TASearchDoctors;
        private SelsaVel.Sevices.TypeAssistant TASearchClinic;
        private SelsaVel.Sevices.TypeAssistant TASearchICD10;
        private SelsaVel.Sevices.TypeAssistant TASearchMedicine;
        private SelsaVel.Sevices.TypeAssistant TASearchClinicCity;
        private SelsaVel.Sevices.TypeAssistant TASearchDoctorCity;
        //DatabaseSyncService
        SelsaVel.Sevices.DatabaseSyncService _dbServices = new SelsaVel.Sevices.DatabaseSyncService();
        /// <summary>
        /// One flag per form section: patient info, medical info, patient verification and
        /// prescription upload; all start false.
        /// </summary>
        private bool isPatientInfoStored = false;
        private bool isMedicalInfoStored = false;
        private bool isVerifyPatient = false;
        private bool isUploadPre = false;
        List<string> _removedDrugIds = new List<string>();


        //Models
        SubscriptionDataService _subscriptionDataService = new SubscriptionDataService();
        SelsaVel.Models.Accounts.respGetCities doctorCities = new SelsaVel.Models.Accounts.respGetCities();
        SelsaVel.Models.Accounts.respGetCities clinicCities = new SelsaVel.Models.Accounts.respGetCities();

        SelsaVel.Sevices.CommonServices _commonService = new SelsaVel.Sevices.CommonServices();
        SelsaVel.Models.Home.respInsuranceList _insuranceList = new SelsaVel.Models.Home.respInsuranceList();

        /// <summary>
        /// Plain dictionary, so adding a key that is already present throws instead of replacing
        /// the value.
        /// </summary>
        Dictionary<string, string>  insuranceSubscription= new Dictionary<string, string>();
        private bool _isEnabledItem;

        private string ClaimId = string.Empty;
        private string patientId = string.Empty;
        private string drugId = string.Empty;
        private string _entityId = string.Empty;
        private string _benificiaryId = string.Empty;
        private string _principalId = string.Empty;
        private string _userId = string.Empty;
        Boolean labelDoctorVisibility = false;
        Boolean labelClincVisibility = false;
        private string _principlePhone = string.Empty;
        private string _insuranceCompanyId = string.Empty;
        private string _doctorId = string.Empty;
        private string _hospitalId = string.Empty;
        /// <summary>
        /// Holds the drafted claim id as a string; the claim-id constructors set it to the same
        /// value stored in draftedId.
        /// </summary>
        ResAddMedicinesWithDB sendOTPRes = new ResAddMedicinesWithDB();
        int draftedId = 0;
        int isMedicineLocalId = 0;

        //Models
        RespGetUserProfile _resUserData = new RespGetUserProfile();
        CustomMessages _customMsz = new CustomMessages();

        //Objects
        List<string> requestDeletedImg = new List<string>();
        private string _medicineName = string.Empty;
        private List<addMeedicineList> _updatesForMedList = new List<addMeedicineList>();
        private CustomMessages _customMessages = new CustomMessages();
        private Common _common = new Common();
        private List<InsuranceBenefits> insuranceBenefitsList = new List<InsuranceBenefits>();
        private Notifier notifier = NotificationService.notifier();
        private bool _isClinicSearch = false;
        private bool _isIDC10Search = false;
        private bool _isInsuranceCompanyCode = false;
        private bool _isEdit = false;
        /// <summary>
        /// Toast options: 24-point text, and the toast stays open while the mouse is over it.
        /// </summary>
        private MessageOptions options = new MessageOptions { FontSize = 24, FreezeOnMouseEnter = true, UnfreezeOnMouseLeave = true };
        private bool _isClinicCitySearch = false;
        private bool _isDoctorCitySearch = false;
        private bool _isMedicineSearch = false;
        /// <summary>
        /// Starts true; both claim-id constructors set it to false.
        /// </summary>
        private bool check = true;
        private double angle = 90;
        private Point start;
        private Point origin;
        private Point OriginalPoints;

        /// <summary>
        /// Plain wrapper over _isEnabledItem with no validation or change notification.
        /// </summary>
        public bool IsEnabledItem
        {
            get => _isEnabledItem;
            set => _isEnabledItem = value;
        }

        public AddClaim()
        {
            // Has to come first, since the following lines set named controls that are assumed to
            // be ready.
            initailBinding();

            //Show Component
            gridProfile.Visibility = Visibility.Visible;


            //Hide Component
            stackPanelMedicalInfo.Visibility = Visibility.Collapsed;
            stackPanelVerifyPatientInfo.Visibility = Visibility.Collapsed;
            stackPanelUploadPrescriptionInfo.Visibility = Visibility.Collapsed;

            // Sets the shared Globals token and this page's token to the same literal.
            SelsaVel.Models.Home.Globals._publicToken = "YOUR_API_TOKEN";
            _token = "YOUR_API_TOKEN";

            // Opens the add-medicine popup as soon as this page is built.
            popupAddMedicine.IsOpen = true;
            _isEdit = false;
        }

        public AddClaim(string token, RespGetUserProfile respUser)
        {
            _token = SelsaVel.Models.Home.Globals._publicToken;
            // Overwrites the value just read from Globals, so the token argument is the one kept.
            _token = token;
            _resUserData = respUser;

            initailBinding();

            //Hide Doctor Component
            stackPanelPharmacyClaimSelection.Visibility = Visibility.Visible;
            stackPanelDoctorClaimSelection.Visibility = Visibility.Collapsed;
            _isEdit = false;
            // A zero-height row takes no space, so whatever sits in row 3 is hidden on the
            // pharmacy path.
            gridProfile.RowDefinitions[3].Height = new GridLength(0);
        }

        /// <summary>
        /// Edit entry point with an int claim id. Any exception in the body is caught and the
        /// constructor returns normally, so steps after the failing one, getData included, are
        /// skipped.
        /// </summary>
        public AddClaim(string token, resEditClaims editData, RespGetUserProfile respUser, string formStepId, int _claimId)
        {
            try
            {
                _token = token;
                _resUserData = respUser;

                initailBinding();

                //Hide Pharmacy Component
                stackPanelPharmacyClaimSelection.Visibility = Visibility.Collapsed;
                stackPanelDoctorClaimSelection.Visibility = Visibility.Visible;
                _isEdit = true;
                check = false;
                documents document = editData.documents;
                lblClaimNumber.Content = "Claim Number : " + _claimId.ToString();
                // The id is kept twice: as a string in sendOTPRes and as an int in draftedId.
                sendOTPRes.drafted_claim_id = Convert.ToString(_claimId);
                draftedId = Convert.ToInt32(_claimId);
                // Auto height with a 140 minimum and a 300 maximum: content needing 80 gets 140,
                // content needing 500 is clipped to 300.
                gridProfile.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Auto);
                gridProfile.RowDefinitions[3].MinHeight = 140;
                gridProfile.RowDefinitions[3].MaxHeight = 300;

                // Runs last, after the ids and edit flags are set.
                getData();
            }
            catch (Exception ex)
            {
             
            }
        }
        /// <summary>
        /// Same as the int-id constructor, but the id arrives as a string.
        /// </summary>
        public AddClaim(string token, RespGetUserProfile respUser, string formStepId, string _claimId)
        {
            try
            {
                _token = token;
                _resUserData = respUser;

                initailBinding();

                //Hide Pharmacy Component
                stackPanelPharmacyClaimSelection.Visibility = Visibility.Collapsed;
                stackPanelDoctorClaimSelection.Visibility = Visibility.Visible;
                _isEdit = true;
                check = false;

                // The label and drafted_claim_id are set before the conversion, so they keep the
                // raw text even when conversion fails.
                lblClaimNumber.Content = "Claim Number : " + _claimId;
                sendOTPRes.drafted_claim_id = _claimId;
                // Convert.ToInt32 gives 0 for null but throws for text such as "12a"; the
                // exception is caught, and the row layout and getData are skipped.
                draftedId = Convert.ToInt32(_claimId);

                gridProfile.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Auto);
                gridProfile.RowDefinitions[3].MinHeight = 140;
                gridProfile.RowDefinitions[3].MaxHeight = 300;

                getData();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
