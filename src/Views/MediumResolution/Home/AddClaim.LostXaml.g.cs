#pragma warning disable 1591

namespace SelsaVel.Views.MediumResolution.Home {
    
    
    /// <summary>
    /// AddClaim
    /// </summary>
    public partial class AddClaim : System.Windows.Controls.Page, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.8.1.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            ((AddClaim)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.update_size);
            
            #line default
            #line hidden
            return;
            case 2:
            this.ServerScroll = ((System.Windows.Controls.ScrollViewer)(target));
            
            #line 44 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.ServerScroll.Loaded += new System.Windows.RoutedEventHandler(this.instScroll_Loaded);
            
            #line default
            #line hidden
            return;
            case 3:
            this.topGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 4:
            this.mainGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 5:
            this.stackPanelPatientInfo = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 6:
            this.gridProfile = ((System.Windows.Controls.Grid)(target));
            return;
            case 7:
            this.stackPanelPharmacyClaimSelection = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 8:
            this.oneSelectedImg = ((System.Windows.Controls.Image)(target));
            return;
            case 9:
            this.lblPatientInformation = ((System.Windows.Controls.Label)(target));
            return;
            case 10:
            this.imgTwoUnselect = ((System.Windows.Controls.Image)(target));
            return;
            case 11:
            this.imgThreeUnselect = ((System.Windows.Controls.Image)(target));
            return;
            case 12:
            this.imgFourUnselect = ((System.Windows.Controls.Image)(target));
            return;
            case 13:
            this.stackPanelDoctorClaimSelection = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 14:
            this.oneSelectedImgDoctorClaim = ((System.Windows.Controls.Image)(target));
            return;
            case 15:
            this.lblPatientInformationDoctorClaim = ((System.Windows.Controls.Label)(target));
            return;
            case 16:
            this.imgTwoUnselectDoctorClaim = ((System.Windows.Controls.Image)(target));
            return;
            case 17:
            this.imgFourUnselectDoctorClaim = ((System.Windows.Controls.Image)(target));
            return;
            case 18:
            this.txtClaimDate = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 19:
            this.bdrinsuranceCompany = ((System.Windows.Controls.Border)(target));
            return;
            case 20:
            this.cmbInsuranceCompany = ((System.Windows.Controls.ComboBox)(target));
            
            #line 239 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cmbInsuranceCompany.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbInsuranceCompany_SelectedIndexChanged);
            
            #line default
            #line hidden
            return;
            case 21:
            this.lblPatientBenefits1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 22:
            this.lblPatientBenefits2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 23:
            this.lblPatientBenefits3 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 24:
            this.stackPanelMoreButton = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 25:
            this.labelCount = ((System.Windows.Controls.Label)(target));
            return;
            case 26:
            this.lblMoreButton = ((System.Windows.Controls.Label)(target));
            return;
            case 27:
            
            #line 278 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.openbenefitpopup_click);
            
            #line default
            #line hidden
            return;
            case 28:
            this.grdRow = ((System.Windows.Controls.Grid)(target));
            return;
            case 29:
            this.stackPanelMemberNobtn = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 30:
            this.RadioButtonMemberNumber = ((System.Windows.Controls.RadioButton)(target));
            
            #line 298 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.RadioButtonMemberNumber.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonMemberNumber_Checked);
            
            #line default
            #line hidden
            return;
            case 31:
            this.MemberNoText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 32:
            this.stackPanelMemberNo = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 33:
            
            #line 317 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.imgMemberNo_Click);
            
            #line default
            #line hidden
            return;
            case 34:
            this.imgMemberNo = ((System.Windows.Controls.Image)(target));
            return;
            case 35:
            this.stackPanelSmartCardbtn = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 36:
            this.RadioButtonSmartCardNumber = ((System.Windows.Controls.RadioButton)(target));
            
            #line 331 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.RadioButtonSmartCardNumber.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonSmartCardNumber_Checked);
            
            #line default
            #line hidden
            return;
            case 37:
            this.SmartCardText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 38:
            this.stackPanelSmartCard = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 39:
            
            #line 350 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.imgSmartCard_Click);
            
            #line default
            #line hidden
            return;
            case 40:
            this.imgSmartCard = ((System.Windows.Controls.Image)(target));
            return;
            case 41:
            this.panelMemberNo = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 42:
            this.lblMemberNo = ((System.Windows.Controls.Label)(target));
            return;
            case 43:
            this.bdrMemberNumber = ((System.Windows.Controls.Border)(target));
            return;
            case 44:
            this.txtMembershipId = ((System.Windows.Controls.TextBox)(target));
            
            #line 375 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtMembershipId.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.MemberNo_TextChanged);
            
            #line default
            #line hidden
            return;
            case 45:
            this.listBoxInsuranceData = ((System.Windows.Controls.ListBox)(target));
            
            #line 394 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.listBoxInsuranceData.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxInsuranceData_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 46:
            this.lblStatus = ((System.Windows.Controls.Label)(target));
            return;
            case 47:
            this.panelSmartCard2 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 48:
            this.lblSmartCard = ((System.Windows.Controls.Label)(target));
            return;
            case 49:
            this.txtSmartCardNumber = ((System.Windows.Controls.TextBox)(target));
            
            #line 428 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtSmartCardNumber.KeyUp += new System.Windows.Input.KeyEventHandler(this.txtSmartCardNumber_TextChanged);
            
            #line default
            #line hidden
            return;
            case 50:
            this.lblSmartCardStatus = ((System.Windows.Controls.Label)(target));
            return;
            case 51:
            this.panelSmartCard1 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 52:
            this.txtEmployerName = ((System.Windows.Controls.TextBox)(target));
            
            #line 447 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtEmployerName.KeyUp += new System.Windows.Input.KeyEventHandler(this.patientSearchTextBox2_TextChanged);
            
            #line default
            #line hidden
            return;
            case 53:
            this.subPanelbtnSearchPatient = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 54:
            this.borderSearchPatient = ((System.Windows.Controls.Border)(target));
            return;
            case 55:
            this.btnSearchPatient = ((System.Windows.Controls.Button)(target));
            
            #line 475 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnSearchPatient.Click += new System.Windows.RoutedEventHandler(this.btnPatientSearch_Click);
            
            #line default
            #line hidden
            return;
            case 56:
            this.grdUserDetail = ((System.Windows.Controls.Grid)(target));
            return;
            case 57:
            this.bdrPatientNewMobileNumber = ((System.Windows.Controls.Border)(target));
            return;
            case 58:
            this.txtPatientNewMobileNumber = ((System.Windows.Controls.TextBox)(target));
            return;
            case 59:
            this.bdrPatientName = ((System.Windows.Controls.Border)(target));
            return;
            case 60:
            this.txtPatientName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 61:
            this.bdrPatientDob = ((System.Windows.Controls.Border)(target));
            return;
            case 62:
            this.txtPatientDob = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 63:
            this.bdrPatientGender = ((System.Windows.Controls.Border)(target));
            return;
            case 64:
            this.cmbPatientGender = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 65:
            this.stackPanelPhone = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 66:
            this.cbPrimaryPhoneNumber = ((System.Windows.Controls.CheckBox)(target));
            
            #line 588 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cbPrimaryPhoneNumber.Checked += new System.Windows.RoutedEventHandler(this.cbPhoneNumberChecked);
            
            #line default
            #line hidden
            
            #line 592 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cbPrimaryPhoneNumber.Unchecked += new System.Windows.RoutedEventHandler(this.cbPhoneNumberUnChecked);
            
            #line default
            #line hidden
            return;
            case 67:
            this.stackPanelImageMessage = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 68:
            this.lblUsePrimaryPhoneNumberMessage = ((System.Windows.Controls.Label)(target));
            return;
            case 69:
            this.grdMemberInformation = ((System.Windows.Controls.Grid)(target));
            return;
            case 70:
            this.subPanelgetImage = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 71:
            
            #line 789 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.getImage_Click);
            
            #line default
            #line hidden
            return;
            case 72:
            this.brdMemebershipCard = ((System.Windows.Controls.Border)(target));
            return;
            case 73:
            this.txthyperimgId = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 74:
            this.hyperimgId = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 831 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.hyperimgId.Click += new System.Windows.RoutedEventHandler(this.showImage_Click);
            
            #line default
            #line hidden
            return;
            case 75:
            this.imgId = ((System.Windows.Controls.Image)(target));
            return;
            case 76:
            this.textBlockImgUploadId = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 77:
            this.hyperImgUploadId = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 856 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.hyperImgUploadId.Click += new System.Windows.RoutedEventHandler(this.UploadPatientImage_Click);
            
            #line default
            #line hidden
            return;
            case 78:
            this.imgMembershipUpload = ((System.Windows.Controls.Image)(target));
            return;
            case 79:
            this.BrdSelfieWithMembershipCard = ((System.Windows.Controls.Border)(target));
            return;
            case 80:
            this.hyperimgId2 = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 872 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.hyperimgId2.Click += new System.Windows.RoutedEventHandler(this.showImage_Click);
            
            #line default
            #line hidden
            return;
            case 81:
            this.imgId2 = ((System.Windows.Controls.Image)(target));
            return;
            case 82:
            this.hyperImgUploadId2 = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 897 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.hyperImgUploadId2.Click += new System.Windows.RoutedEventHandler(this.UploadPatientImage_Click);
            
            #line default
            #line hidden
            return;
            case 83:
            this.imgMembershipUpload2 = ((System.Windows.Controls.Image)(target));
            return;
            case 84:
            this.hyperimgId3 = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 914 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.hyperimgId3.Click += new System.Windows.RoutedEventHandler(this.showImage_Click);
            
            #line default
            #line hidden
            return;
            case 85:
            this.imgId3 = ((System.Windows.Controls.Image)(target));
            return;
            case 86:
            this.hyperImgUploadId3 = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 939 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.hyperImgUploadId3.Click += new System.Windows.RoutedEventHandler(this.UploadPatientImage_Click);
            
            #line default
            #line hidden
            return;
            case 87:
            this.imgMembershipUpload3 = ((System.Windows.Controls.Image)(target));
            return;
            case 88:
            this.hyperimgId4 = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 954 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.hyperimgId4.Click += new System.Windows.RoutedEventHandler(this.showImage_Click);
            
            #line default
            #line hidden
            return;
            case 89:
            this.imgId4 = ((System.Windows.Controls.Image)(target));
            return;
            case 90:
            this.hyperImgUploadId4 = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 979 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.hyperImgUploadId4.Click += new System.Windows.RoutedEventHandler(this.UploadPatientImage_Click);
            
            #line default
            #line hidden
            return;
            case 91:
            this.imgMembershipUpload4 = ((System.Windows.Controls.Image)(target));
            return;
            case 92:
            this.cbMemberConfirmation = ((System.Windows.Controls.CheckBox)(target));
            
            #line 1003 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cbMemberConfirmation.Checked += new System.Windows.RoutedEventHandler(this.cbMemberConfirmationChecked);
            
            #line default
            #line hidden
            
            #line 1007 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cbMemberConfirmation.Unchecked += new System.Windows.RoutedEventHandler(this.cbMemberConfirmationUnchecked);
            
            #line default
            #line hidden
            return;
            case 93:
            this.btnProceed = ((System.Windows.Controls.Button)(target));
            
            #line 1022 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnProceed.Click += new System.Windows.RoutedEventHandler(this.btnProceed_Click);
            
            #line default
            #line hidden
            return;
            case 94:
            this.stackPanelMedicalInfo = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 95:
            this.gridMedicine = ((System.Windows.Controls.Grid)(target));
            return;
            case 96:
            this.stackPanelMedicalInfoPharmacyClaimSelection = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 97:
            
            #line 1235 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.goToPatientInfoSection_Click);
            
            #line default
            #line hidden
            return;
            case 98:
            this.imgOneSelectedMedi = ((System.Windows.Controls.Image)(target));
            return;
            case 99:
            
            #line 1255 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.goToPatientInfoSection_Click);
            
            #line default
            #line hidden
            return;
            case 100:
            this.imgTwoSelectMedi = ((System.Windows.Controls.Image)(target));
            return;
            case 101:
            this.lblMedicalInfo = ((System.Windows.Controls.Label)(target));
            return;
            case 102:
            this.imgThreeUnselectMedi = ((System.Windows.Controls.Image)(target));
            return;
            case 103:
            this.imgFourUnselectMedi = ((System.Windows.Controls.Image)(target));
            return;
            case 104:
            this.stackPanelMedicalInfoDoctorClaimSelection = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 105:
            
            #line 1345 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.goToPatientInfoSection_Click);
            
            #line default
            #line hidden
            return;
            case 106:
            this.imgOneSelectedMedicalInfo = ((System.Windows.Controls.Image)(target));
            return;
            case 107:
            
            #line 1365 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.goToPatientInfoSection_Click);
            
            #line default
            #line hidden
            return;
            case 108:
            this.imgTwoSelectMedicine = ((System.Windows.Controls.Image)(target));
            return;
            case 109:
            this.lblMedicalInfoDoctorClaim = ((System.Windows.Controls.Label)(target));
            return;
            case 110:
            this.imgFourMedicalInfoUnselectDoctorClaim = ((System.Windows.Controls.Image)(target));
            return;
            case 111:
            this.txtDoctorName = ((System.Windows.Controls.TextBox)(target));
            
            #line 1445 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtDoctorName.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtDoctorName_TextChanged);
            
            #line default
            #line hidden
            return;
            case 112:
            this.bdrlistBoxDoctor = ((System.Windows.Controls.Border)(target));
            return;
            case 113:
            this.listBoxDoctor = ((System.Windows.Controls.ListBox)(target));
            
            #line 1461 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.listBoxDoctor.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxDoctor_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 114:
            this.borderDoctor = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 115:
            
            #line 1485 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.btnAddDoctor_Click);
            
            #line default
            #line hidden
            return;
            case 116:
            this.txtDoctorPhoneCode = ((System.Windows.Controls.Label)(target));
            return;
            case 117:
            this.txtDoctorPhoneNumber = ((System.Windows.Controls.Label)(target));
            return;
            case 118:
            this.lblDoctor = ((System.Windows.Controls.Label)(target));
            return;
            case 119:
            this.stackPanelClinc = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 120:
            this.txtClinicName = ((System.Windows.Controls.TextBox)(target));
            
            #line 1531 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtClinicName.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtClinicName_TextChanged);
            
            #line default
            #line hidden
            return;
            case 121:
            this.bdrlistBoxClinc = ((System.Windows.Controls.Border)(target));
            return;
            case 122:
            this.listBoxClinc = ((System.Windows.Controls.ListBox)(target));
            
            #line 1547 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.listBoxClinc.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxClinc_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 123:
            this.borderClinc = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 124:
            
            #line 1572 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.openAddHospitalPopup_Click);
            
            #line default
            #line hidden
            return;
            case 125:
            this.txtClincPhoneCode = ((System.Windows.Controls.Label)(target));
            return;
            case 126:
            this.lblClinc = ((System.Windows.Controls.Label)(target));
            return;
            case 127:
            this.cbPrivatePractice = ((System.Windows.Controls.CheckBox)(target));
            
            #line 1593 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cbPrivatePractice.Checked += new System.Windows.RoutedEventHandler(this.cbPrivatepracticeChecked);
            
            #line default
            #line hidden
            
            #line 1597 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cbPrivatePractice.Unchecked += new System.Windows.RoutedEventHandler(this.cbPrivatepracticeUnChecked);
            
            #line default
            #line hidden
            return;
            case 128:
            this.txtICD10 = ((System.Windows.Controls.TextBox)(target));
            
            #line 1621 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtICD10.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtICD10_TextChanged);
            
            #line default
            #line hidden
            return;
            case 129:
            this.listBoxICD10 = ((System.Windows.Controls.ListBox)(target));
            
            #line 1632 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.listBoxICD10.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxICD10_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 130:
            this.totalAmount = ((System.Windows.Controls.Label)(target));
            return;
            case 131:
            this.txticd10Des = ((System.Windows.Controls.Label)(target));
            return;
            case 132:
            this.bdrAddNewMedicine = ((System.Windows.Controls.Border)(target));
            return;
            case 133:
            this.btnAddNewMedicine = ((System.Windows.Controls.Button)(target));
            
            #line 1670 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnAddNewMedicine.Click += new System.Windows.RoutedEventHandler(this.btnAddMedicine_Click);
            
            #line default
            #line hidden
            return;
            case 134:
            this.Border = ((System.Windows.Controls.Border)(target));
            return;
            case 135:
            this.listMedicine = ((System.Windows.Controls.ListView)(target));
            return;
            case 138:
            this.btnProceedMedicine = ((System.Windows.Controls.Button)(target));
            
            #line 1814 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnProceedMedicine.Click += new System.Windows.RoutedEventHandler(this.btnProceedMedicine_Click);
            
            #line default
            #line hidden
            return;
            case 139:
            this.stackPanelVerifyPatientInfo = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 140:
            this.gridVerifyPatient = ((System.Windows.Controls.Grid)(target));
            return;
            case 141:
            this.stackPanelVerifyPatientInfoPharmacyClaimsSelection = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 142:
            
            #line 1933 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.goToPatientInfoSection_Click);
            
            #line default
            #line hidden
            return;
            case 143:
            this.imgOneSelectedVP = ((System.Windows.Controls.Image)(target));
            return;
            case 144:
            
            #line 1953 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.goToMedicalInfoSection_Click);
            
            #line default
            #line hidden
            return;
            case 145:
            this.imgTwoSelectVP = ((System.Windows.Controls.Image)(target));
            return;
            case 146:
            this.imgThreeSelectVP = ((System.Windows.Controls.Image)(target));
            return;
            case 147:
            this.lblVerifyPatientInfo = ((System.Windows.Controls.Label)(target));
            return;
            case 148:
            this.imgFourUnselectVP = ((System.Windows.Controls.Image)(target));
            return;
            case 149:
            this.PanelAfterVerification = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 150:
            this.SubPanelPhoneNumber = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 151:
            this.lblotpVerification = ((System.Windows.Controls.Label)(target));
            return;
            case 152:
            this.lblPhoneNumber = ((System.Windows.Controls.Label)(target));
            return;
            case 153:
            this.SubPanelOTPCell = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 154:
            this.txtOtp1 = ((System.Windows.Controls.TextBox)(target));
            
            #line 2057 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtOtp1.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtOtp1_TextChanged);
            
            #line default
            #line hidden
            return;
            case 155:
            this.txtOtp2 = ((System.Windows.Controls.TextBox)(target));
            
            #line 2069 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtOtp2.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtOtp2_TextChanged);
            
            #line default
            #line hidden
            return;
            case 156:
            this.txtOtp3 = ((System.Windows.Controls.TextBox)(target));
            
            #line 2081 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtOtp3.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtOtp3_TextChanged);
            
            #line default
            #line hidden
            return;
            case 157:
            this.txtOtp4 = ((System.Windows.Controls.TextBox)(target));
            
            #line 2093 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtOtp4.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtOtp4_TextChanged);
            
            #line default
            #line hidden
            return;
            case 158:
            this.SubPanelSendOTP = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 159:
            this.btnSendOTP = ((System.Windows.Controls.Button)(target));
            
            #line 2119 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnSendOTP.Click += new System.Windows.RoutedEventHandler(this.btnProceedMedicine_Click);
            
            #line default
            #line hidden
            return;
            case 160:
            this.SubPanelResndOTP = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 161:
            this.label1 = ((System.Windows.Controls.Label)(target));
            return;
            case 162:
            
            #line 2140 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.btnResnedOtp_Click);
            
            #line default
            #line hidden
            return;
            case 163:
            this.SubPanelVerifyOTP = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 164:
            this.btnVerifyOTP = ((System.Windows.Controls.Button)(target));
            
            #line 2155 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnVerifyOTP.Click += new System.Windows.RoutedEventHandler(this.btnProccedOtp_Click);
            
            #line default
            #line hidden
            
            #line 2157 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnVerifyOTP.KeyDown += new System.Windows.Input.KeyEventHandler(this.btnProccedOtp_KeyDown);
            
            #line default
            #line hidden
            return;
            case 165:
            this.lblVerfyOtpMessage = ((System.Windows.Controls.Label)(target));
            return;
            case 166:
            this.stackPanellabel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 167:
            this.lblContent = ((System.Windows.Controls.Label)(target));
            return;
            case 168:
            this.stackPanelUploadPrescriptionInfo = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 169:
            this.gridUploadPrescription = ((System.Windows.Controls.Grid)(target));
            return;
            case 170:
            this.stackPanelUploadDocumentsPharmacyClaimSelection = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 171:
            this.imgOneSelectedPrescription = ((System.Windows.Controls.Image)(target));
            return;
            case 172:
            this.imgTwoSelectPrescription = ((System.Windows.Controls.Image)(target));
            return;
            case 173:
            this.imgThreeSelectPrescription = ((System.Windows.Controls.Image)(target));
            return;
            case 174:
            this.imgFourSelectPrescription = ((System.Windows.Controls.Image)(target));
            return;
            case 175:
            this.lblUploadPrescriptionInfo = ((System.Windows.Controls.Label)(target));
            return;
            case 176:
            this.stackPanelUploadDocumentsDoctorClaimSelection = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 177:
            this.imgOneSelectedPrescriptionDoctorClaims = ((System.Windows.Controls.Image)(target));
            return;
            case 178:
            this.imgTwoUploadDocuments = ((System.Windows.Controls.Image)(target));
            return;
            case 179:
            this.lblUploadDocumentsDoctorClaim = ((System.Windows.Controls.Label)(target));
            return;
            case 180:
            this.imgFourUploadDocumentsUnselectDoctorClaim = ((System.Windows.Controls.Image)(target));
            return;
            case 181:
            this.lblUploadPrescriptionInfoDoctorClaims = ((System.Windows.Controls.Label)(target));
            return;
            case 182:
            this.lblClaimNumber = ((System.Windows.Controls.Label)(target));
            return;
            case 183:
            this.bdrSyncData = ((System.Windows.Controls.Border)(target));
            return;
            case 184:
            
            #line 2241 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.sync_Click);
            
            #line default
            #line hidden
            return;
            case 185:
            this.stackPaneluploadDocuments = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 186:
            
            #line 2262 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.imgUploadPrescription_Click);
            
            #line default
            #line hidden
            return;
            case 187:
            this.imgUploadPrescription = ((System.Windows.Controls.Image)(target));
            return;
            case 188:
            this.imgThumbPresExpression1 = ((System.Windows.Controls.Image)(target));
            return;
            case 189:
            this.btnPress1 = ((System.Windows.Controls.Button)(target));
            
            #line 2301 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnPress1.Click += new System.Windows.RoutedEventHandler(this.CancelPresImage_Click);
            
            #line default
            #line hidden
            return;
            case 190:
            this.imgThumbPresExpression2 = ((System.Windows.Controls.Image)(target));
            return;
            case 191:
            this.btnPress2 = ((System.Windows.Controls.Button)(target));
            
            #line 2336 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnPress2.Click += new System.Windows.RoutedEventHandler(this.CancelPresImage_Click);
            
            #line default
            #line hidden
            return;
            case 192:
            this.imgThumbPresExpression3 = ((System.Windows.Controls.Image)(target));
            return;
            case 193:
            this.btnPress3 = ((System.Windows.Controls.Button)(target));
            
            #line 2371 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnPress3.Click += new System.Windows.RoutedEventHandler(this.CancelPresImage_Click);
            
            #line default
            #line hidden
            return;
            case 194:
            this.imgThumbPresExpression4 = ((System.Windows.Controls.Image)(target));
            return;
            case 195:
            this.btnPress4 = ((System.Windows.Controls.Button)(target));
            
            #line 2406 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnPress4.Click += new System.Windows.RoutedEventHandler(this.CancelPresImage_Click);
            
            #line default
            #line hidden
            return;
            case 196:
            this.imgThumbPresExpression5 = ((System.Windows.Controls.Image)(target));
            return;
            case 197:
            this.btnPress5 = ((System.Windows.Controls.Button)(target));
            
            #line 2441 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnPress5.Click += new System.Windows.RoutedEventHandler(this.CancelPresImage_Click);
            
            #line default
            #line hidden
            return;
            case 198:
            this.lbluploadPreErrorMessage = ((System.Windows.Controls.Label)(target));
            return;
            case 199:
            
            #line 2499 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.imgUploadClaimForm_Click);
            
            #line default
            #line hidden
            return;
            case 200:
            this.imgUploadClaimForm = ((System.Windows.Controls.Image)(target));
            return;
            case 201:
            this.imgThumbClaimExpression1 = ((System.Windows.Controls.Image)(target));
            return;
            case 202:
            this.cancelTCEImg1 = ((System.Windows.Controls.Button)(target));
            
            #line 2538 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cancelTCEImg1.Click += new System.Windows.RoutedEventHandler(this.CancelClaimImage_Click);
            
            #line default
            #line hidden
            return;
            case 203:
            this.imgThumbClaimExpression2 = ((System.Windows.Controls.Image)(target));
            return;
            case 204:
            this.cancelTCEImg2 = ((System.Windows.Controls.Button)(target));
            
            #line 2573 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cancelTCEImg2.Click += new System.Windows.RoutedEventHandler(this.CancelClaimImage_Click);
            
            #line default
            #line hidden
            return;
            case 205:
            this.imgThumbClaimExpression3 = ((System.Windows.Controls.Image)(target));
            return;
            case 206:
            this.cancelTCEImg3 = ((System.Windows.Controls.Button)(target));
            
            #line 2608 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cancelTCEImg3.Click += new System.Windows.RoutedEventHandler(this.CancelClaimImage_Click);
            
            #line default
            #line hidden
            return;
            case 207:
            this.imgThumbClaimExpression4 = ((System.Windows.Controls.Image)(target));
            return;
            case 208:
            this.cancelTCEImg4 = ((System.Windows.Controls.Button)(target));
            
            #line 2643 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cancelTCEImg4.Click += new System.Windows.RoutedEventHandler(this.CancelClaimImage_Click);
            
            #line default
            #line hidden
            return;
            case 209:
            this.imgThumbClaimExpression5 = ((System.Windows.Controls.Image)(target));
            return;
            case 210:
            this.cancelTCEImg5 = ((System.Windows.Controls.Button)(target));
            
            #line 2678 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cancelTCEImg5.Click += new System.Windows.RoutedEventHandler(this.CancelClaimImage_Click);
            
            #line default
            #line hidden
            return;
            case 211:
            this.lbluploadclaimErrorMessage = ((System.Windows.Controls.Label)(target));
            return;
            case 212:
            this.stackPanelDoctorClaimInstructions = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 213:
            this.btnSaveClaimDraft = ((System.Windows.Controls.Button)(target));
            
            #line 2804 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnSaveClaimDraft.Click += new System.Windows.RoutedEventHandler(this.saveClaimLocally_Click);
            
            #line default
            #line hidden
            return;
            case 214:
            this.saveClaimOnLive = ((System.Windows.Controls.Button)(target));
            
            #line 2815 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.saveClaimOnLive.Click += new System.Windows.RoutedEventHandler(this.saveClaimOnLive_Click);
            
            #line default
            #line hidden
            return;
            case 215:
            this.popupAddMedicine = ((MaterialDesignThemes.Wpf.DialogHost)(target));
            return;
            case 216:
            this.lblMedicineHeader = ((System.Windows.Controls.Label)(target));
            return;
            case 217:
            
            #line 2851 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.closePopup_click);
            
            #line default
            #line hidden
            return;
            case 218:
            this.closeAddMedicine = ((System.Windows.Controls.Image)(target));
            return;
            case 219:
            this.txtMedicineName = ((System.Windows.Controls.TextBox)(target));
            
            #line 2890 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtMedicineName.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtMedicineName_TextChanged);
            
            #line default
            #line hidden
            return;
            case 220:
            this.listBoxMedicineName = ((System.Windows.Controls.ListBox)(target));
            
            #line 2901 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.listBoxMedicineName.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxMedicineName_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 221:
            this.cmbFormulation = ((System.Windows.Controls.ComboBox)(target));
            
            #line 2924 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cmbFormulation.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbFormulations_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 222:
            this.txtDosage = ((System.Windows.Controls.TextBox)(target));
            
            #line 2946 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtDosage.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtDosage_TextChanged);
            
            #line default
            #line hidden
            return;
            case 223:
            this.cmbFrequency = ((System.Windows.Controls.ComboBox)(target));
            
            #line 2967 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cmbFrequency.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbFrequency_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 224:
            this.cmbDuration = ((System.Windows.Controls.ComboBox)(target));
            
            #line 2990 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cmbDuration.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbDuration_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 225:
            this.cmbFoodInstructions = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 226:
            this.stckPanelSupplyingfrequency = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 227:
            this.cmbSupplyingfrequency = ((System.Windows.Controls.ComboBox)(target));
            
            #line 3042 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cmbSupplyingfrequency.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbSupplyingfrequency_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 228:
            this.stckPanelRepetitioncycle = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 229:
            this.cmbRepetitioncycle = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 230:
            this.txtTotalMedicineQuantity = ((System.Windows.Controls.TextBox)(target));
            
            #line 3071 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtTotalMedicineQuantity.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtTotalMedicineQuantity_TextChanged);
            
            #line default
            #line hidden
            return;
            case 231:
            this.lblmlsinfo = ((System.Windows.Controls.Label)(target));
            return;
            case 232:
            this.txtAddPrice = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 233:
            this.txtTotalPrice = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 234:
            this.txtLblDrugId = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 235:
            this.lblError = ((System.Windows.Controls.Label)(target));
            return;
            case 236:
            this.btnClearMedicine = ((System.Windows.Controls.Button)(target));
            
            #line 3136 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnClearMedicine.Click += new System.Windows.RoutedEventHandler(this.btnClearMedicine_Click);
            
            #line default
            #line hidden
            return;
            case 237:
            this.stackPanelAddMedicineBtn = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 238:
            this.btnAddMedicine = ((System.Windows.Controls.Button)(target));
            
            #line 3147 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnAddMedicine.Click += new System.Windows.RoutedEventHandler(this.btnAddMedicineToTable_Click);
            
            #line default
            #line hidden
            return;
            case 239:
            this.stackPanelUpdateMedicineBtn = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 240:
            this.btnCancelMedicine = ((System.Windows.Controls.Button)(target));
            
            #line 3170 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnCancelMedicine.Click += new System.Windows.RoutedEventHandler(this.btnCancelMedicine_Click);
            
            #line default
            #line hidden
            return;
            case 241:
            this.popupAddDoctor = ((MaterialDesignThemes.Wpf.DialogHost)(target));
            return;
            case 242:
            this.cmbNamePrefix = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 243:
            this.txtDoctorFirstName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 244:
            this.txtDoctorLastName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 245:
            this.cmbCountry = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 246:
            this.txtDoctorCity = ((System.Windows.Controls.TextBox)(target));
            
            #line 3243 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtDoctorCity.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtDoctorCity_TextChanged);
            
            #line default
            #line hidden
            return;
            case 247:
            this.listBoxDoctorCity = ((System.Windows.Controls.ListBox)(target));
            
            #line 3280 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.listBoxDoctorCity.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxDoctorCity_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 248:
            this.txtAddDoctorPhoneNumber = ((System.Windows.Controls.TextBox)(target));
            return;
            case 249:
            this.doctorError = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 250:
            this.btnCancelDoctor = ((System.Windows.Controls.Button)(target));
            
            #line 3309 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnCancelDoctor.Click += new System.Windows.RoutedEventHandler(this.btnCancelDoctoronDB_Click);
            
            #line default
            #line hidden
            return;
            case 251:
            this.btnAddDoctor = ((System.Windows.Controls.Button)(target));
            
            #line 3322 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnAddDoctor.Click += new System.Windows.RoutedEventHandler(this.btnAddDoctoronDB_Click);
            
            #line default
            #line hidden
            return;
            case 252:
            this.cmbAddDoctorPhoneCode = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 253:
            this.popupAddHospital = ((MaterialDesignThemes.Wpf.DialogHost)(target));
            return;
            case 254:
            this.txtAddHospitalClinicName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 255:
            this.txtAddClinicPhoneNumber = ((System.Windows.Controls.TextBox)(target));
            return;
            case 256:
            this.cmbHospitalCountry = ((System.Windows.Controls.ComboBox)(target));
            
            #line 3470 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.cmbHospitalCountry.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbHospitalCountry_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 257:
            this.txtClinicCity = ((System.Windows.Controls.TextBox)(target));
            
            #line 3490 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtClinicCity.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtClinicCity_TextChanged);
            
            #line default
            #line hidden
            return;
            case 258:
            this.listBoxClinicCity = ((System.Windows.Controls.ListBox)(target));
            
            #line 3527 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.listBoxClinicCity.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxClinicCity_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 259:
            this.txtHospitalAddress = ((System.Windows.Controls.TextBox)(target));
            return;
            case 260:
            this.hospitalError = ((System.Windows.Controls.Label)(target));
            return;
            case 261:
            this.btnCancelHospital = ((System.Windows.Controls.Button)(target));
            
            #line 3556 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnCancelHospital.Click += new System.Windows.RoutedEventHandler(this.btnCancelCliniconDB_Click);
            
            #line default
            #line hidden
            return;
            case 262:
            this.btnAddHospital = ((System.Windows.Controls.Button)(target));
            
            #line 3569 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnAddHospital.Click += new System.Windows.RoutedEventHandler(this.btnAddCliniconDB_Click);
            
            #line default
            #line hidden
            return;
            case 263:
            this.cmbAddHospitalPhoneCode = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 264:
            this.popupShowImage = ((MaterialDesignThemes.Wpf.DialogHost)(target));
            return;
            case 265:
            
            #line 3632 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.imgButtonOk_Click);
            
            #line default
            #line hidden
            return;
            case 266:
            this.border = ((System.Windows.Controls.Border)(target));
            return;
            case 267:
            this.imgFullImage = ((System.Windows.Controls.Image)(target));
            
            #line 3664 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.imgFullImage.MouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.image_MouseWheel);
            
            #line default
            #line hidden
            
            #line 3664 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.imgFullImage.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.image_MouseLeftButtonUp);
            
            #line default
            #line hidden
            
            #line 3664 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.imgFullImage.MouseMove += new System.Windows.Input.MouseEventHandler(this.image_MouseMove);
            
            #line default
            #line hidden
            
            #line 3664 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.imgFullImage.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.image_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 268:
            this.Rotator = ((System.Windows.Media.RotateTransform)(target));
            return;
            case 269:
            this.Scale = ((System.Windows.Media.ScaleTransform)(target));
            return;
            case 270:
            this.Translate = ((System.Windows.Media.TranslateTransform)(target));
            return;
            case 271:
            this.imgName = ((System.Windows.Controls.Label)(target));
            return;
            case 272:
            
            #line 3711 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.ZoomInButton_Click);
            
            #line default
            #line hidden
            return;
            case 273:
            this.ZoomInButton = ((System.Windows.Controls.Image)(target));
            return;
            case 274:
            
            #line 3747 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.ZoomOutButton_Click);
            
            #line default
            #line hidden
            return;
            case 275:
            this.ZoomOutButton = ((System.Windows.Controls.Image)(target));
            return;
            case 276:
            
            #line 3768 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.RotateButton_Click);
            
            #line default
            #line hidden
            return;
            case 277:
            this.rotate = ((System.Windows.Controls.Image)(target));
            return;
            case 278:
            this.popupShowBenefits = ((MaterialDesignThemes.Wpf.DialogHost)(target));
            return;
            case 279:
            
            #line 3880 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.imgButtonBenefitsOk_Click);
            
            #line default
            #line hidden
            return;
            case 280:
            this.lstboxBenefits = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 281:
            this.lstboxBenefits2 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 282:
            this.lstboxBenefits3 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 283:
            this.popupEmployer = ((MaterialDesignThemes.Wpf.DialogHost)(target));
            return;
            case 284:
            this.txtEmployerName2 = ((System.Windows.Controls.TextBox)(target));
            
            #line 3958 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtEmployerName2.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.patientSearchTextBox_TextChanged);
            
            #line default
            #line hidden
            return;
            case 285:
            this.listBoxPatient = ((System.Windows.Controls.ListBox)(target));
            
            #line 3998 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.listBoxPatient.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxPatient_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 286:
            this.errorLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 287:
            this.btnClose = ((System.Windows.Controls.Button)(target));
            
            #line 4034 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnClose.Click += new System.Windows.RoutedEventHandler(this.btnClosePopup_Click);
            
            #line default
            #line hidden
            return;
            case 288:
            this.popupSmartCard = ((MaterialDesignThemes.Wpf.DialogHost)(target));
            return;
            case 289:
            this.txtSearchSmartCard = ((System.Windows.Controls.TextBox)(target));
            
            #line 4074 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.txtSearchSmartCard.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtSearchSmartCard_TextChanged);
            
            #line default
            #line hidden
            return;
            case 290:
            this.listBoxSmartCard = ((System.Windows.Controls.ListBox)(target));
            
            #line 4109 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.listBoxSmartCard.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxSmartCard_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 291:
            this.errorLabel1 = ((System.Windows.Controls.Label)(target));
            return;
            case 292:
            this.btnCloseSmartCard = ((System.Windows.Controls.Button)(target));
            
            #line 4145 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnCloseSmartCard.Click += new System.Windows.RoutedEventHandler(this.btnSmartCardClosePopup_Click);
            
            #line default
            #line hidden
            return;
            case 293:
            this.popupImageSelection = ((MaterialDesignThemes.Wpf.DialogHost)(target));
            return;
            case 294:
            this.btnCancelImageUploading = ((System.Windows.Controls.Button)(target));
            
            #line 4175 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.btnCancelImageUploading.Click += new System.Windows.RoutedEventHandler(this.btnCancelImageUploading_Click);
            
            #line default
            #line hidden
            return;
            case 295:
            this.imgLabelName = ((System.Windows.Controls.Label)(target));
            return;
            case 296:
            this.RadioButtonViaLocal = ((System.Windows.Controls.RadioButton)(target));
            
            #line 4192 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.RadioButtonViaLocal.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonUploadViaDesktop_Checked);
            
            #line default
            #line hidden
            return;
            case 297:
            this.RadioButtonViaMobileApp = ((System.Windows.Controls.RadioButton)(target));
            
            #line 4202 "..\..\..\Views\MediumResolution\Home\AddClaim.xaml"
            this.RadioButtonViaMobileApp.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonUploadViaMobileApp_Checked);
            
            #line default
            #line hidden
            return;
            case 298:
            this.loader = ((FontAwesome.WPF.ImageAwesome)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
