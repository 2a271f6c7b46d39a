/*
 * Holds the state of a WPF page for entering a claim, including service objects, lookup lists,
 * selected ids and step flags, and sets up the page for one of several starting modes. A new claim
 * from a signed-in user shows the pharmacy selection panel and hides the fourth grid row. An edit
 * opened with a claim id shows the doctor selection panel and stores the id as a draft id. It then
 * lets that row grow between 140 and 300 and calls getData last. Every constructor calls
 * initailBinding before it touches any named control.
 */
using FontAwesome.WPF;
using SelsaVel.Auxiliary;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Database;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using SelsaVel.SqlLiteDB;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Position;

namespace SelsaVel.Views.HighResolution.Home
{
	public partial class AddClaim : Page
	{
		/// <summary>
		/// The app setting is read once, when the field is initialized. If the apiEndPoint key is
		/// missing, the indexer returns null and the ToString call throws, so the page cannot be
		/// constructed.
		/// </summary>
		private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();

		/// <summary>
		/// Pack URIs load these images from resources compiled into the SelsaVel assembly, not from
		/// disk.
		/// </summary>
		private BitmapImage bitmapDefault = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_placeholder@3x.png"));
		private BitmapImage bitmapAddIconDefault = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_add_white.png"));
		private BitmapImage bitmapLiasonGroupLogo = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Liaison-Group-Logo.png"));
		private BitmapImage bitmapSmartMedicalCard = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Smart-Medical-Card.png"));
		private BitmapImage bitmapMemberNo = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/Member-No.png"));
		/// <summary>
		/// Goes three levels above the working directory; for example, C:\a\b\c\d gives C:\a. Each
		/// null-conditional step yields null when the path runs out of parents.
		/// </summary>
		string projectPath = Directory.GetParent(Environment.CurrentDirectory)?.Parent?.Parent?.FullName;
		private String _token = string.Empty;
		bool isPatientInfoStored = false;
		bool isMedicalInfoStored = false;
		bool isVerifyPatient = false;
		bool isUploadPre = false;
		RespGetUserProfile respUser = new RespGetUserProfile();
		AccountService _accountservice = new AccountService();
		ProfileService _profileService = new ProfileService();
		ClaimService _service = new ClaimService();
		DatabaseSyncService _dbServices = new DatabaseSyncService();
		CommonServices _commonService = new CommonServices();
		respInsuranceList _insuranceList = new respInsuranceList();
		List<string> _removedDrugIds = new List<string>();
		respGetCities doctorCities = new respGetCities();
		respGetCities clinicCities = new respGetCities();
		string ClaimId = string.Empty;
		string patientId = string.Empty;
		string drugId = string.Empty;
		string _entityId = string.Empty;
		string _benificiaryId = string.Empty;
		string _principalId = string.Empty;
		string _userId = string.Empty;
		string _principlePhone = string.Empty;
		string _insuranceCompanyId = string.Empty;
		string _doctorId = string.Empty;
		string _hospitalId = string.Empty;
		bool labelDoctorVisibility = false;
		bool labelClincVisibility = false;
		ResAddMedicinesWithDB sendOTPRes = new ResAddMedicinesWithDB();
		/// <summary>
		/// Stays 0 unless an edit constructor parses a claim id into it.
		/// </summary>
		int draftedId = 0;
		int isMedicineLocalId = 0;
		RespGetUserProfile _resUserData = new RespGetUserProfile();
		CustomMessages _customMsz = new CustomMessages();
		List<string> requestDeletedImg = new List<string>();
		string _medicineName = string.Empty;
		List<addMeedicineList> _updatesForMedList = new List<addMeedicineList>();
		CustomMessages _customMessages = new CustomMessages();
		Common _common = new Common();
		List<InsuranceBenefits> insuranceBenefitsList = new List<InsuranceBenefits>();
		Notifier notifier = NotificationService.notifier();
		bool _isClinicSearch = false;
		bool _isIDC10Search = false;
		bool _isInsuranceCompanyCode = false;
		bool _isEdit = false;
		/// <summary>
		/// Toasts shown with these options use 24-point text and stay on screen while the mouse is
		/// over them.
		/// </summary>
		MessageOptions options = new MessageOptions
		{
			FontSize = 24,
			FreezeOnMouseEnter = true,
			UnfreezeOnMouseLeave = true
		};
		List<Doctors> _doctorListData;
		List<Hospitals> _hospitalListData;
		List<Drugs> _drugs;
		List<addMedicineIntoTable> addMedicineGridDataInfo;
		List<countries> _countries;
		List<Cities> _cities;
        bool _isClinicCitySearch = false;
		bool _isDoctorCitySearch = false;
		bool _isMedicineSearch = false;
		bool check = true;
		double angle = 90d;
		int localDbMedId = 0;
		BackgroundWorker backgroundWorker;

		TypeAssistant assistant;
		TypeAssistant TASearchSmartCard;
		TypeAssistant TASearchMemberNumber;
		TypeAssistant TASearchDoctors;
		TypeAssistant TASearchClinic;
		TypeAssistant TASearchICD10;
		TypeAssistant TASearchMedicine;
		TypeAssistant TASearchClinicCity;
		TypeAssistant TASearchDoctorCity;

		Point start;
		Point origin;
		Point OriginalPoints;

		/// <summary>
		/// Starts at the profile step with the medical, verification and upload panels collapsed,
		/// opens the add-medicine popup, and sets the same token in the global and in this page.
		/// </summary>
		public AddClaim()
		{
			initailBinding();
			gridProfile.Visibility = Visibility.Visible;
			stackPanelMedicalInfo.Visibility = Visibility.Collapsed;
			stackPanelVerifyPatientInfo.Visibility = Visibility.Collapsed;
			stackPanelUploadPrescriptionInfo.Visibility = Visibility.Collapsed;
			
			Globals._publicToken = "<api-token>";
			_token = "<api-token>";
			popupAddMedicine.IsOpen = true;
			_isEdit = false;
		}

		/// <summary>
		/// Creates a new claim, so the pharmacy panel is shown, the doctor panel is hidden and edit
		/// mode is off.
		/// </summary>
		public AddClaim(string token, RespGetUserProfile respUser)
		{
			string testToken = Globals._publicToken;
			this._token = token;
			_resUserData = respUser;
			initailBinding();
			stackPanelPharmacyClaimSelection.Visibility = Visibility.Visible;
			stackPanelDoctorClaimSelection.Visibility = Visibility.Collapsed;
			_isEdit = false;
			// A zero height hides the fourth row (index 3); the edit constructors give it Auto
			// height with bounds instead.
			gridProfile.RowDefinitions[3].Height = new GridLength(0);
		}
		/// <summary>
		/// Edits a claim whose id is an int; the id is written both as a string into
		/// sendOTPRes.drafted_claim_id and as an int into draftedId.
		/// </summary>
		public AddClaim(string token, resEditClaims editData, RespGetUserProfile respUser, string formStepId, int _claimId)
		{
			try
			{
				this._token = token;
				_resUserData = respUser;
				initailBinding();
				stackPanelPharmacyClaimSelection.Visibility = Visibility.Collapsed;
				stackPanelDoctorClaimSelection.Visibility = Visibility.Visible;
				_isEdit = true;
				check = false;
				documents documents = editData.documents;
				lblClaimNumber.Content = "Claim Number : " + _claimId;
				sendOTPRes.drafted_claim_id = Convert.ToString(_claimId);
				draftedId = Convert.ToInt32(_claimId);
				// Auto height lets the row size to its content, but only within the 140 to 300
				// bounds set next.
				gridProfile.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Auto);
				gridProfile.RowDefinitions[3].MinHeight = 140;
				gridProfile.RowDefinitions[3].MaxHeight = 300;
				// Runs after the claim label and both draft id fields have been set.
				getData();
			}
			catch (Exception ex)
			{
			}
		}
		/// <summary>
		/// Edits a claim whose id is a string and takes the same steps as the int overload.
		/// </summary>
		public AddClaim(string token, RespGetUserProfile respUser, string formStepId, string _claimId)
		{
			try
			{
				this._token = token;
				_resUserData = respUser;
				initailBinding();
				stackPanelPharmacyClaimSelection.Visibility = Visibility.Collapsed;
				stackPanelDoctorClaimSelection.Visibility = Visibility.Visible;
				_isEdit = true;
				check = false;
				lblClaimNumber.Content = "Claim Number : " + _claimId;
				sendOTPRes.drafted_claim_id = _claimId;
				// A null id parses to 0. A non-numeric id throws FormatException, so the remaining
				// steps, getData among them, are skipped and draftedId stays 0, while
				// drafted_claim_id already holds the raw string.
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
