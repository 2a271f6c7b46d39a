// Stand-in for the SelsaVel backend: insurers, patients, ICD-10/medicine search, the add-claim wizard, claim lists, doctors and clinics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Server
    {
        static readonly string[] PatientImageKinds = { "insurance_company_member_card", "insurance_company_selfie", "photo_id_number_frontend", "photo_id_number_backend" };
        static readonly string[] DrugFields = { "type", "drug_id", "drug_name", "dosage", "price", "pharmacy_quantity", "duration", "form", "food_instruction", "frequency", "supplying_frequency", "repetition_cycle" };

        void RegisterClaims()
        {
            On("POST", "v3/insurance-companies", Auth.Pharmacy, c => new JObject { ["body"] = new JArray(InsurersOf(c.Pharmacy)) });
            On("POST", "v3/insurance-card/{kind}", Auth.Pharmacy, InsuranceCard);
            On("POST", "v3/patients/search", Auth.Pharmacy, SearchPatients);
            On("POST", "v3/patients/smart-card", Auth.Pharmacy, SearchSmartCards);
            On("POST", "v3/patients/images", Auth.Pharmacy, GetPatientImages);
            On("PUT", "v3/patients/images", Auth.Pharmacy, PutPatientImages);
            On("POST", "v3/patients/images/notify", Auth.Pharmacy, NotifyPatient);
            On("POST", "v3/patients/verify-phone", Auth.Pharmacy, VerifyPatientPhone);
            On("POST", "v3/medicines/search", Auth.Pharmacy, SearchMedicineWords);
            On("POST", "v3/icd10/search", Auth.Pharmacy, SearchIcd10);
            On("POST", "v3/claims/patient-info", Auth.Pharmacy, ClaimPatientInfo);
            On("PUT", "v3/claims/medicines/{id}", Auth.Pharmacy, ClaimMedicines);
            On("POST", "v3/claims/verify-otp/{id}", Auth.Pharmacy, ClaimVerifyOtp);
            On("POST", "v3/claims/documents", Auth.Pharmacy, ClaimDocuments);
            On("POST", "v3/claims/documents/delete", Auth.Pharmacy, ClaimDeleteDocument);
            On("POST", "v3/claims/list", Auth.Pharmacy, c => ListClaims(c, false));
            On("POST", "v3/claims/templates/list", Auth.Pharmacy, c => ListClaims(c, true));
            On("POST", "v3/claims/detail", Auth.Pharmacy, c => Detail(J.S(c.Body, "is_draft_claim") == "1" ? Template(c, J.S(c.Body, "id")) : SentClaim(c, J.S(c.Body, "id"))));
            On("GET", "v3/claims/templates/{id}", Auth.Pharmacy, c => Detail(Template(c, Arg(c, "id"))));
            On("DELETE", "v3/claims/templates/{id}", Auth.Pharmacy, DeleteTemplate);
            On("POST", "v3/doctors", Auth.Pharmacy, AddDoctor);
            On("POST", "v3/clinics", Auth.Pharmacy, AddClinic);
            On("POST", "v3/doctors/search", Auth.Pharmacy, SearchDoctors);
            On("POST", "v3/clinics/search", Auth.Pharmacy, SearchClinics);
        }

        // ---------------------------------------------------------------- patients

        JObject ImagesOf(string entityId, int insurerId)
        {
            var key = entityId + "|" + insurerId;
            if (!store.PatientImages.TryGetValue(key, out var img))
            {
                img = new JObject();
                foreach (var k in PatientImageKinds) img[k] = "";
                store.PatientImages[key] = img;
            }
            return img;
        }

        JObject PatientRow(JObject p)
        {
            var r = J.Pick(p, "user_id", "entity_id", "beneficiary_name", "dob", "phone", "sex", "policy_holder_name", "principle_phone",
                "ent_dep_parent_on_policy", "is_principle", "employee_number", "employer_name",
                "insurance_company_id", "insurance_company_name");
            var img = ImagesOf(J.S(p, "entity_id"), J.I(p, "insurance_company_id"));
            r["photo_id_number_frontend"] = img["photo_id_number_frontend"];
            r["photo_id_number_backend"] = img["photo_id_number_backend"];
            return r;
        }

        IEnumerable<JObject> PatientsOf(int insurerId) =>
            store.Patients.OfType<JObject>().Where(p => insurerId == 0 || J.I(p, "insurance_company_id") == insurerId);

        JToken InsuranceCard(Call c)
        {
            var kind = Arg(c, "kind");
            if (kind != "patient_insurance_company_md" && kind != "get_benefits_with_entity") throw new ApiError(404, "No such endpoint: " + kind);
            string userId = J.S(c.Body, "user_Id"), entityId = J.S(c.Body, "entity_id");
            var found = store.Patients.OfType<JObject>().Where(p => kind == "patient_insurance_company_md" && !J.Empty(userId)
                ? J.S(p, "user_id") == userId.Trim()
                : !J.Empty(entityId) && J.S(p, "entity_id") == entityId.Trim());
            return new JObject
            {
                ["body"] = new JArray(found.Select(p =>
                {
                    var img = ImagesOf(J.S(p, "entity_id"), J.I(p, "insurance_company_id"));
                    return new JObject
                    {
                        ["id"] = J.I(p, "insurance_company_id"),
                        ["insurance_company_member_card"] = img["insurance_company_member_card"],
                        ["insurance_company_selfie"] = img["insurance_company_selfie"],
                        ["benefits"] = p["benefits"]?.DeepClone() ?? new JArray(),
                        ["policy_status"] = J.S(p, "policy_status") ?? "1",
                        ["amount"] = J.S(p, "amount") ?? "0"
                    };
                }))
            };
        }

        JToken SearchPatients(Call c)
        {
            var search = J.S(c.Body, "search")?.Trim();
            bool bySmartCard = J.S(c.Body, "is_search_by_smartcard") == "1";
            var rows = J.Empty(search) ? Enumerable.Empty<JObject>() : PatientsOf(J.I(c.Body, "insurance_company_id"))
                .Where(p => bySmartCard ? J.Same(J.S(p, "employee_number"), search)
                    : J.Same(J.S(p, "entity_id"), search) || J.Same(J.S(p, "ent_dep_parent_on_policy"), search));
            return new JObject { ["body"] = new JArray(rows.Select(PatientRow)) };
        }

        JToken SearchSmartCards(Call c)
        {
            var search = J.S(c.Body, "search")?.Trim();
            var provider = WebUtility.UrlDecode(J.S(c.Body, "smartcard_provider_name") ?? "").Trim();
            var rows = J.Empty(search) ? Enumerable.Empty<JObject>() : PatientsOf(J.I(c.Body, "insurance_company_id"))
                .Where(p => !J.Empty(J.S(p, "employee_number"))
                            && (J.Has(J.S(p, "employee_number"), search) || J.Has(J.S(p, "beneficiary_name"), search))
                            && (provider.Length == 0 || J.Has(J.S(p, "employer_name"), provider)));
            return new JObject { ["body"] = new JArray(rows.Select(PatientRow)) };
        }

        JToken GetPatientImages(Call c)
        {
            var img = ImagesOf(J.S(c.Body, "entity_id"), J.I(c.Body, "insurance_company_id"));
            return new JObject { ["body"] = img.DeepClone(), ["messages"] = new JArray("Success") };
        }

        JToken PutPatientImages(Call c)
        {
            var entity = J.S(c.Body, "entity_id");
            if (J.Empty(entity)) throw new ApiError(400, "entity_id is required");
            var img = ImagesOf(entity, J.I(c.Body, "insurance_company_id"));
            foreach (var k in PatientImageKinds)
            {
                var path = StoredPath(J.S(c.Body, k));
                if (!J.Empty(path)) img[k] = path;
            }
            return J.Msg("Images uploaded successfully");
        }

        JToken NotifyPatient(Call c)
        {
            Template(c, J.S(c.Body, "claim_id"));
            var type = J.S(c.Body, "image_type");
            if (!PatientImageKinds.Contains(type)) throw new ApiError(400, "Unknown image_type");
            // The patient's phone is a device: no push notification goes out.
            return J.Msg("Notification sent successfully");
        }

        JToken VerifyPatientPhone(Call c)
        {
            var phone = (J.S(c.Body, "full_phone_number") ?? "").Trim().TrimStart('+');
            bool ok = phone.Length == 12 && phone.All(char.IsDigit);
            return new JObject { ["code"] = ok ? "200" : "400", ["messages"] = new JArray(ok ? "Success" : "Invalid phone number") };
        }

        // ---------------------------------------------------------------- searches

        JToken SearchMedicineWords(Call c)
        {
            var search = J.S(c.Body, "search")?.Trim();
            var words = J.Empty(search) ? new string[0] : store.Medicines
                .Where(m => !m.Removed && c.Pharmacy.InsurerIds.Contains(m.InsurerId)
                            && (J.Has(J.S(m.Row, "name"), search) || J.Has(J.S(m.Row, "brand_name"), search)))
                .SelectMany(m => Regex.Split(J.S(m.Row, "name") + " " + J.S(m.Row, "brand_name"), @"[^\p{L}\p{N}]+"))
                .Select(w => w.ToLowerInvariant()).Where(w => w.Length > 1).Distinct().ToArray();
            return new JObject { ["body"] = new JArray(words), ["messages"] = new JArray("Success") };
        }

        JToken SearchIcd10(Call c)
        {
            var text = J.S(c.Body, "code")?.Trim() ?? "";
            int limit = J.I(c.Body, "limit"), offset = Math.Max(0, J.I(c.Body, "offset"));
            var rows = store.Icd10.OfType<JObject>().Where(x => J.Has(J.S(x, "code"), text) || J.Has(J.S(x, "code_description"), text)).Skip(offset);
            if (limit > 0) rows = rows.Take(limit);
            return new JObject { ["body"] = new JArray(rows.Select(x => J.Pick(x, "code", "code_description"))) };
        }

        // ---------------------------------------------------------------- the add-claim wizard

        Claim FindClaim(Call c, string id, bool template)
        {
            int.TryParse(id?.Trim(), out var n);
            return store.Claims.FirstOrDefault(x => x.id == n && x.pharmacy_id == c.Pharmacy.Id && x.is_template == template)
                   ?? throw new ApiError(404, template ? "Template claim not found" : "Claim not found");
        }

        Claim Template(Call c, string id) => FindClaim(c, id, true);
        Claim SentClaim(Call c, string id) => FindClaim(c, id, false);

        /// <summary>A path as stored: uploads are referred to relative to the prefix.</summary>
        string StoredPath(string p)
        {
            if (J.Empty(p)) return p;
            p = p.Trim();
            return p.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase) ? p.Substring(Prefix.Length) : p.TrimStart('/');
        }

        JToken ClaimPatientInfo(Call c)
        {
            var b = c.Body;
            int insurer = J.I(b, "insurance_company_id");
            if (store.Insurer(insurer) == null || !c.Pharmacy.InsurerIds.Contains(insurer)) throw new ApiError(400, "Unknown insurance company");
            string entity = J.S(b, "entity_id"), beneficiary = J.Empty(J.S(b, "beneficiary_id")) ? entity : J.S(b, "beneficiary_id");
            var patient = store.Patient(beneficiary) ?? store.Patient(entity);
            if (patient != null && J.I(patient, "insurance_company_id") != insurer)
                throw new ApiError(400, "The patient is not a member of this insurance company");
            var name = J.Empty(J.S(b, "patient_name")) ? J.S(patient, "beneficiary_name") : J.S(b, "patient_name");
            if (J.Empty(name)) throw new ApiError(400, "Patient name is required");
            var phone = J.Digits(J.S(b, "full_phone_number"));
            if (phone.Length == 0) phone = J.Digits(J.S(patient, "phone"));
            if (phone.Length == 0) phone = J.Digits(J.S(patient, "principle_phone"));
            if (phone.Length != 12) throw new ApiError(400, "Invalid phone number");
            bool smart = J.S(b, "is_search_by_smartcard") == "1";
            string Or(string a, string z) => J.Empty(a) ? z : a.Trim();
            var date = DateTimeOffset.TryParse(J.S(b, "claim_date"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.LocalDateTime : DateTime.Now;
            var claim = new Claim
            {
                id = store.NextClaimId++, pharmacy_id = c.Pharmacy.Id, is_template = true, status = 0, form_step = "1",
                insurance_company_id = insurer, entity_id = Or(entity, beneficiary), beneficiary_id = beneficiary,
                user_id = patient != null ? J.S(patient, "user_id") : J.S(b, "user_id"),
                patient_name = name.Trim(), gender = Or(J.S(b, "gender"), J.S(patient, "sex")), dob = Or(J.S(b, "dob"), J.S(patient, "dob")),
                phone_code = phone.Substring(0, 3), phone_number = phone.Substring(3), is_search_by_smartcard = smart ? "1" : "0",
                employee_number = Or(J.S(b, "employee_number"), smart ? J.S(patient, "employee_number") : null),
                claim_date = date
            };
            store.Claims.Add(claim);
            return new JObject
            {
                ["drafted_claim_id"] = claim.id.ToString(), ["user_id"] = claim.user_id ?? "",
                ["phone_code"] = claim.phone_code, ["phone_number"] = claim.phone_number, ["messages"] = new JArray("Success")
            };
        }

        JToken ClaimMedicines(Call c)
        {
            var claim = Template(c, Arg(c, "id"));
            var b = c.Body;
            string doctorId = J.S(b, "doctor_id")?.Trim(), hospitalId = J.S(b, "hospital_id")?.Trim();
            var doctor = store.Doctor(doctorId);
            if (!J.Empty(doctorId) && doctor == null) throw new ApiError(400, "Unknown doctor");
            if (!J.Empty(hospitalId) && hospitalId != "0" && store.Clinic(hospitalId) == null) throw new ApiError(400, "Unknown clinic");
            var removed = J.Strings(b, "removedDrugIds");
            var drugs = claim.drugs.Where(x => !removed.Contains(J.S(x, "drug_id"))).ToList();
            var sent = (b["drugs"] as JArray ?? new JArray()).OfType<JObject>().Select(x => J.Pick(x, DrugFields)).ToList();
            foreach (var row in sent)
            {
                var id = J.S(row, "drug_id");
                if (!J.Empty(id)) drugs.RemoveAll(x => J.S(x, "drug_id") == id);
                drugs.Add(row);
            }
            if (drugs.Count == 0) throw new ApiError(400, "Add at least one medicine");

            // A price that differs from the stored one becomes the stored price; the changed rows go back to the client.
            var newPrices = new JArray();
            foreach (var row in sent)
            {
                var m = J.Empty(J.S(row, "drug_id")) ? null : store.MedicineOf(J.S(row, "drug_id"), claim.insurance_company_id);
                var price = J.S(row, "price");
                if (m == null || J.Empty(price) || J.Dec(price) == J.Dec(J.S(m.Row, "pharmacy_price"))) continue;
                m.Row["pharmacy_price"] = J.Money(J.Dec(price));
                store.Touch(m);
                newPrices.Add(m.Row.DeepClone());
            }
            claim.drugs = drugs;
            var amount = J.S(b, "amount");
            claim.amount = J.Money(J.Empty(amount)
                ? drugs.Sum(x => J.Dec(J.S(x, "price")) * J.Dec(J.S(x, "pharmacy_quantity")))
                : J.Dec(amount));
            claim.doctor_id = doctorId;
            claim.hospital_id = hospitalId;
            claim.private_practice = J.Same(J.S(b, "private_practice"), "true") ? "True" : "False";
            claim.icd10_code = J.Empty(J.S(b, "icd10_code")) ? J.S(b, "primary_diagnosis_icd10_code") : J.S(b, "icd10_code");
            claim.icd10_code_description = J.Empty(J.S(b, "icd10_code_description"))
                ? J.S(store.Icd10.FirstOrDefault(x => J.Same(J.S(x, "code"), claim.icd10_code)), "code_description")
                : J.S(b, "icd10_code_description");
            if (!J.Empty(J.S(b, "employee_number"))) claim.employee_number = J.S(b, "employee_number").Trim();
            claim.type_id = J.B(doctor, "doctor_claim") ? "2" : "1";
            // A doctor claim needs no patient OTP; any other claim must be (re)verified after its medicines change.
            claim.otp_verified = claim.type_id == "2";
            claim.form_step = claim.type_id == "2" ? "3" : "2";
            // This step sends the patient the OTP (reqAddClaimSendOtp); the client only asks again to resend it.
            if (claim.type_id != "2") store.NewOtp(claim.phone_code + claim.phone_number);
            return new JObject
            {
                ["drafted_claim_id"] = claim.id.ToString(), ["type_id"] = claim.type_id,
                ["is_price_updated"] = newPrices.Count > 0 ? "True" : "False", ["drugs_new_prices"] = newPrices,
                ["phone_code"] = claim.phone_code, ["phone_number"] = claim.phone_number, ["messages"] = new JArray("Success")
            };
        }

        JToken ClaimVerifyOtp(Call c)
        {
            var claim = Template(c, Arg(c, "id"));
            var code = J.S(c.Body, "auth_code");
            var phones = new[] { claim.phone_code + claim.phone_number, J.Digits(J.S(c.Body, "full_phone_number")) }.Where(x => x.Length > 0).Distinct();
            if (!phones.Any(p => store.TakeOtp(p, code)))
                return new JObject { ["code"] = "1400", ["messages"] = new JArray("Invalid OTP") };
            claim.otp_verified = true;
            claim.form_step = "3";
            return new JObject { ["code"] = "200", ["messages"] = new JArray("Verified") };
        }

        JToken ClaimDocuments(Call c)
        {
            var b = c.Body;
            var claim = Template(c, J.S(b, "claim_id"));
            int submit = J.I(b, "submit_type");
            var forms = J.Strings(b, "claim_arr").Select(StoredPath).ToList();
            var prescriptions = J.Strings(b, "prescription_arr").Select(StoredPath).ToList();
            if (submit != 1 && submit != 2) throw new ApiError(400, "submit_type must be 1 (save as template) or 2 (submit)");
            if (forms.Count > 5 || prescriptions.Count > 5) throw new ApiError(400, "At most 5 claim form and 5 prescription images");
            if (submit == 2)
            {
                if (claim.drugs.Count == 0) throw new ApiError(400, "Add the medicines before submitting the claim");
                if (claim.type_id != "2" && !claim.otp_verified) throw new ApiError(400, "The patient's phone is not verified");
                if (claim.type_id != "2" && (forms.Count == 0 || prescriptions.Count == 0))
                    throw new ApiError(400, "Add at least one claim form image and one prescription image");
            }
            claim.claim_documents = forms;
            claim.prescription = prescriptions;
            if (submit == 1) return new JObject { ["drafted_claim_id"] = claim.id.ToString(), ["messages"] = new JArray("Saved") };
            claim.is_template = false;
            claim.id = store.NextClaimId++;
            claim.status = 1;
            claim.form_step = "4";
            return new JObject { ["final_claim_id"] = claim.id.ToString(), ["messages"] = new JArray("Claim sent") };
        }

        JToken ClaimDeleteDocument(Call c)
        {
            var claim = Template(c, J.S(c.Body, "claim_id"));
            var path = StoredPath(J.S(c.Body, "image_path"));
            bool removed = claim.claim_documents.Remove(path) | claim.prescription.Remove(path);
            if (!removed) throw new ApiError(404, "This image is not on the claim");
            return J.Msg("Deleted");
        }

        JToken DeleteTemplate(Call c)
        {
            int.TryParse(Arg(c, "id"), out var id);
            var claim = store.Claims.FirstOrDefault(x => x.id == id && x.pharmacy_id == c.Pharmacy.Id && x.is_template);
            if (claim == null) throw new ApiError(404, "Template claim not found", new JObject { ["code"] = 404 });
            store.Claims.Remove(claim);
            return new JObject { ["code"] = 200, ["messages"] = new JArray("Template claim deleted") };
        }

        // ---------------------------------------------------------------- lists and details

        static DateTime? Day(string s) =>
            DateTime.TryParseExact(s?.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d
            : DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : (DateTime?)null;

        string HospitalName(Claim x) => J.S(store.Clinic(x.hospital_id), "hospital_name") ?? "";
        string DoctorName(Claim x) => Store.DoctorName(store.Doctor(x.doctor_id));

        JToken ListClaims(Call c, bool templates)
        {
            var b = c.Body;
            int limit = J.I(b, "limit"), offset = Math.Max(0, J.I(b, "offset")), status = J.I(b, "status"), insurer = J.I(b, "insurance_company_id");
            DateTime? from = Day(J.S(b, "claim_start_date")), to = Day(J.S(b, "claim_end_date"));
            string search = J.S(b, "search")?.Trim(), hospital = J.S(b, "hospital_name")?.Trim();
            var q = store.Claims.Where(x => x.pharmacy_id == c.Pharmacy.Id && x.is_template == templates);
            if (!templates && status != 0) q = q.Where(x => x.status == status);   // templates have no status
            if (insurer != 0) q = q.Where(x => x.insurance_company_id == insurer);
            if (from != null) q = q.Where(x => x.claim_date >= from.Value);
            if (to != null) q = q.Where(x => x.claim_date < to.Value);
            if (!J.Empty(search))
                q = q.Where(x => x.id.ToString().Contains(search) || J.Has(x.patient_name, search) || J.Has(DoctorName(x), search) || J.Has(HospitalName(x), search));
            if (!J.Empty(hospital) && !J.Same(hospital, search)) q = q.Where(x => J.Has(HospitalName(x), hospital));
            var all = q.OrderByDescending(x => x.claim_date).ThenByDescending(x => x.id).ToList();
            var page = all.Skip(offset);
            if (limit > 0) page = page.Take(limit);
            return new JObject
            {
                ["count"] = all.Count.ToString(),
                ["body"] = new JArray(page.Select(x =>
                {
                    var ins = store.Insurer(x.insurance_company_id);
                    return new JObject
                    {
                        ["id"] = x.id.ToString(), ["status"] = x.status.ToString(), ["hospital_name"] = HospitalName(x),
                        ["doctor_name"] = DoctorName(x), ["type_id"] = int.TryParse(x.type_id, out var t) ? t : 1,
                        ["patient_name"] = x.patient_name, ["user_name"] = x.patient_name, ["claim_date"] = x.claim_date.ToString("yyyy-MM-dd HH:mm:ss"),
                        ["amount"] = x.amount, ["pharmacy_claim_amount"] = x.amount, ["insurance_company_id"] = x.insurance_company_id,
                        ["insurance_name"] = J.S(ins, "name"), ["insurance_avatar"] = J.S(ins, "avatar"), ["form_step"] = x.form_step
                    };
                })),
                ["insurance_company_list"] = new JArray(store.Insurers.OfType<JObject>().Where(x => c.Pharmacy.InsurerIds.Contains(J.I(x, "id")))
                    .Select(x => new JObject { ["id"] = J.I(x, "id"), ["name"] = J.S(x, "name"), ["country_id"] = J.S(x, "country_id"), ["country_name"] = J.S(x, "country_name") }))
            };
        }

        /// <summary>respGetClaim of a claim or template.</summary>
        JObject Detail(Claim x)
        {
            var ins = store.Insurer(x.insurance_company_id);
            var doctor = store.Doctor(x.doctor_id);
            var clinic = store.Clinic(x.hospital_id);
            var patient = store.Patient(x.beneficiary_id) ?? store.Patient(x.entity_id);
            string doctorCode = J.S(doctor, "phone_code") ?? "", doctorNumber = J.S(doctor, "phone_number") ?? "";
            return new JObject
            {
                ["id"] = x.id.ToString(), ["status"] = x.status.ToString(), ["form_step"] = x.form_step, ["type_id"] = x.type_id,
                ["entity_id"] = x.entity_id, ["user_id"] = x.user_id ?? "", ["user_name"] = x.patient_name, ["user_gender"] = x.gender,
                ["user_phone"] = x.phone_code + x.phone_number, ["user_phone_code"] = x.phone_code, ["user_phone_number"] = x.phone_number,
                ["user_date_birth"] = x.dob, ["user_avatar"] = "",
                ["insurance_company_id"] = x.insurance_company_id.ToString(), ["insurance_name"] = J.S(ins, "name"),
                ["insurance_avatar"] = J.S(ins, "avatar") ?? "", ["insurance_country_id"] = J.S(ins, "country_id"), ["policy_id"] = x.employee_number,
                ["claim_date"] = x.claim_date.ToString("yyyy-MM-dd HH:mm:ss"),
                ["doctor_id"] = x.doctor_id ?? "", ["doctor_name"] = Store.DoctorName(doctor), ["doctor_phone"] = doctorCode + doctorNumber,
                ["doctor_phone_code"] = doctorCode, ["doctor_phone_number"] = doctorNumber,
                ["hospital_id"] = x.hospital_id ?? "", ["hospital_name"] = J.S(clinic, "hospital_name") ?? "",
                ["phone_list"] = (J.S(clinic, "phone_code") ?? "") + (J.S(clinic, "phone_number") ?? ""),
                ["pharmacy_claim_amount"] = x.amount, ["icd10_code"] = x.icd10_code ?? "", ["icd10_code_description"] = x.icd10_code_description ?? "",
                ["private_practice"] = x.private_practice, ["is_smart_used"] = x.is_search_by_smartcard,
                ["is_smart_card"] = J.S(ins, "is_smart_card"), ["is_insurance_card"] = J.S(ins, "is_insurance_card"),
                ["beneficiary"] = new JObject
                {
                    ["entity_id"] = x.beneficiary_id, ["userId"] = J.S(patient, "user_id") ?? x.user_id ?? "",
                    ["beneficiary_name"] = J.S(patient, "beneficiary_name") ?? x.patient_name, ["date_of_birth"] = J.S(patient, "dob") ?? x.dob,
                    ["gender"] = J.S(patient, "sex") ?? x.gender, ["policy_holder_name"] = J.S(patient, "policy_holder_name") ?? x.patient_name,
                    ["employee_number"] = x.employee_number ?? "", ["avatar"] = ""
                },
                ["documents"] = new JObject { ["prescription"] = new JArray(x.prescription), ["claim"] = new JArray(x.claim_documents) },
                ["medicine_information"] = new JArray(x.drugs.Select(d => new JObject
                {
                    ["drug_id"] = d["drug_id"], ["drug_name"] = d["drug_name"], ["dosage"] = d["dosage"], ["price"] = d["price"],
                    ["quantity"] = d["pharmacy_quantity"], ["duration"] = d["duration"], ["form"] = d["form"],
                    ["food_instruction"] = d["food_instruction"], ["frequency"] = d["frequency"],
                    ["repetition_cycle"] = d["repetition_cycle"], ["supplying_frequency"] = d["supplying_frequency"]
                }))
            };
        }

        // ---------------------------------------------------------------- doctors and clinics

        static JObject Added(string id, string msg) => new JObject { ["body"] = id == null ? new JObject { ["msg"] = msg } : new JObject { ["id"] = id, ["msg"] = msg } };

        JToken AddDoctor(Call c)
        {
            var b = c.Body;
            if (J.Empty(J.S(b, "first_name")) || J.Empty(J.S(b, "last_name"))) return Added(null, "First name and last name are required");
            var city = store.City(J.I(b, "city_id"));
            if (city == null) return Added(null, "Please select a city");
            string code = J.Digits(J.S(b, "phone_code")), number = J.Digits(J.S(b, "phone_number"));
            if (number.Length > 0 && store.Doctors.Any(d => J.S(d, "phone_code") + J.S(d, "phone_number") == code + number))
                return Added(null, "A doctor with this phone number already exists");
            var id = (store.NextDoctorId++).ToString();
            store.Doctors.Add(new JObject
            {
                ["id"] = id, ["name_prefix"] = J.S(b, "name_prefix")?.Trim() ?? "", ["first_name"] = J.S(b, "first_name").Trim(),
                ["last_name"] = J.S(b, "last_name").Trim(), ["country"] = J.Empty(J.S(b, "country")) ? J.S(city, "country_code") : J.S(b, "country"),
                ["phone_code"] = code, ["phone_number"] = number, ["city_id"] = J.I(city, "id"), ["doctor_claim"] = false
            });
            return Added(id, "Doctor added");
        }

        JToken AddClinic(Call c)
        {
            var b = c.Body;
            if (J.Empty(J.S(b, "hospital_name"))) return Added(null, "Clinic name is required");
            var city = store.City(J.I(b, "city_id"));
            if (city == null) return Added(null, "Please select a city");
            if (store.Clinics.Any(x => J.Same(J.S(x, "hospital_name"), J.S(b, "hospital_name")) && J.I(x, "city_id") == J.I(city, "id")))
                return Added(null, "This clinic already exists");
            var id = (store.NextClinicId++).ToString();
            store.Clinics.Add(new JObject
            {
                ["id"] = id, ["hospital_name"] = J.S(b, "hospital_name").Trim(), ["address"] = J.S(b, "address") ?? "",
                ["country"] = J.Empty(J.S(b, "country")) ? J.S(city, "country_code") : J.S(b, "country"),
                ["phone_code"] = J.Digits(J.S(b, "phone_code")), ["phone_number"] = J.Digits(J.S(b, "phone_number")), ["city_id"] = J.I(city, "id")
            });
            return Added(id, "Clinic added");
        }

        JToken SearchDoctors(Call c)
        {
            var s = J.S(c.Body, "search")?.Trim() ?? "";
            return new JObject
            {
                ["body"] = new JArray(store.Doctors.OfType<JObject>()
                    .Where(d => J.Has(Store.DoctorName(d), s) || J.Has(J.S(d, "phone_number"), s))
                    .Select(d => new JObject { ["id"] = J.S(d, "id"), ["text"] = Store.DoctorName(d), ["phone_code"] = J.S(d, "phone_code"), ["phone_number"] = J.S(d, "phone_number") }))
            };
        }

        JToken SearchClinics(Call c)
        {
            var s = J.S(c.Body, "search")?.Trim() ?? "";
            return new JObject
            {
                ["body"] = new JArray(store.Clinics.OfType<JObject>()
                    .Where(x => J.Has(J.S(x, "hospital_name"), s) || J.Has(J.S(x, "address"), s))
                    .Select(x => new JObject { ["id"] = J.S(x, "id"), ["text"] = J.S(x, "hospital_name"), ["phone"] = J.S(x, "phone_code") + J.S(x, "phone_number") }))
            };
        }
    }
}
