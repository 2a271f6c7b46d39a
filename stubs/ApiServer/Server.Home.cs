// Stand-in for the SelsaVel backend: dashboard, template count, database lists, medicine sync, subscriptions (MPesa always unpaid).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Server
    {
        void RegisterHome()
        {
            On("GET", "v3/dashboard", Auth.Pharmacy, Dashboard);
            On("PUT", "v3/claims/template-count", Auth.Pharmacy, TemplateCount);
            On("GET", "v3/database", Auth.Pharmacy, DatabaseList);
            On("GET", "v3/database/medicines", Auth.Pharmacy, MedicineSync);
            On("GET", "v3/subscriptions/platform", Auth.Pharmacy, PlatformSubscription);
            On("GET", "v3/subscriptions/insurances/{pharmacyId}", Auth.Pharmacy, InsuranceSubscriptions);
            On("PUT", "v3/subscriptions/mpesa", Auth.Pharmacy, MPesaPay);
            On("PATCH", "v3/subscriptions/mpesa-status/{id}", Auth.Pharmacy, MPesaStatus);
        }

        JToken Dashboard(Call c)
        {
            var sent = store.Claims.Where(x => x.pharmacy_id == c.Pharmacy.Id && !x.is_template).ToList();
            string Count(int status) => sent.Count(x => x.status == status).ToString();
            string Sum(int status) => J.Money(sent.Where(x => status == 0 || x.status == status).Sum(x => J.Dec(x.amount)));
            return new JObject
            {
                ["body"] = new JObject
                {
                    ["total_claims"] = sent.Count.ToString(), ["accepted_claims"] = Count(2),
                    ["review_claims"] = Count(1), ["decline_claims"] = Count(3),
                    ["total_claims_amount"] = Sum(0), ["accepted_claims_amount"] = Sum(2),
                    ["review_claims_amount"] = Sum(1), ["decline_claims_amount"] = Sum(3)
                }
            };
        }

        JToken TemplateCount(Call c)
        {
            var templates = store.Claims.Where(x => x.pharmacy_id == c.Pharmacy.Id && x.is_template).OrderByDescending(x => x.id).ToList();
            return new JObject
            {
                ["code"] = 200,
                ["total"] = templates.Count,
                ["ClaimIDs"] = new JArray(templates.Select(x => x.id.ToString())),
                ["body"] = new JArray(templates.Select(x => new JObject
                {
                    ["Title"] = "Template claim #" + x.id,
                    ["Message"] = "The claim of " + x.patient_name + " is saved as a template and not sent yet.",
                    ["ImgURL"] = J.S(store.Insurer(x.insurance_company_id), "avatar") ?? ""
                }))
            };
        }

        JToken DatabaseList(Call c)
        {
            int.TryParse(Q(c, "list_type"), out var type);
            JArray body;
            switch (type)
            {
                case 1: body = new JArray(InsurersOf(c.Pharmacy)); break;
                case 2: body = (JArray)store.Icd10.DeepClone(); break;
                case 3: body = new JArray(store.Doctors.OfType<JObject>().Select(d => { var r = (JObject)d.DeepClone(); r["text"] = Store.DoctorName(d); return r; })); break;
                case 4: body = (JArray)store.Clinics.DeepClone(); break;
                default: throw new ApiError(400, "Unknown list_type; use 1 insurers, 2 ICD-10 codes, 3 doctors, 4 clinics");
            }
            return new JObject { ["list_type"] = type, ["body"] = body };
        }

        /// <summary>The insurers a pharmacy works with, as InsuranceComapny rows.</summary>
        JObject[] InsurersOf(Pharmacy ph) => store.Insurers.OfType<JObject>()
            .Where(x => ph.InsurerIds.Contains(J.I(x, "id")))
            .Select(x => J.Pick(x, "id", "name", "birthday", "avatar", "integ_app_code", "is_insurance_card", "is_smart_card",
                                   "insurance_card_image", "smart_card_image")).ToArray();

        JToken MedicineSync(Call c)
        {
            var device = Q(c, "device_id") ?? "";
            var key = c.Pharmacy.Id + "|" + device.Trim();
            bool full = Q(c, "want_full_list") != "0" || J.Empty(device) || !store.Devices.ContainsKey(key);
            long since = full ? -1 : store.Devices[key];
            var mine = store.Medicines.Where(m => c.Pharmacy.InsurerIds.Contains(m.InsurerId)).ToList();
            var body = mine.Where(m => !m.Removed && m.Version > since).Select(m => m.Row.DeepClone());
            var removed = full ? Enumerable.Empty<JObject>()
                : mine.Where(m => m.Removed && m.Version > since).Select(m => new JObject { ["drug_id"] = m.DrugId });
            if (!J.Empty(device)) store.Devices[key] = store.MedicineVersion;
            return new JObject { ["body"] = new JArray(body), ["updatedMedicine"] = new JArray(removed) };
        }

        Pharmacy OwnPharmacy(Call c, string id)
        {
            // The client sends Globals._user_id, which may be 0 when not set: then the token's pharmacy is meant.
            if (J.Empty(id) || id.Trim() == "0" || id.Trim() == c.Pharmacy.Id.ToString()) return c.Pharmacy;
            throw new ApiError(int.TryParse(id, out var n) && store.PharmacyById(n) != null ? 403 : 404, "Pharmacy not found");
        }

        JToken PlatformSubscription(Call c)
        {
            var ph = OwnPharmacy(c, Q(c, "pharmacy_id"));
            return new JObject
            {
                ["code"] = 200, ["pharmacy_platform_access_fees"] = "5000", ["status"] = "InActive",
                ["expiry_date"] = DateTime.Today.ToString("yyyy-MM-dd"), ["pharmacy_subscription_id"] = "PS-" + ph.Id,
                ["payment_status"] = "Unpaid"
            };
        }

        JToken InsuranceSubscriptions(Call c)
        {
            var ph = OwnPharmacy(c, Arg(c, "pharmacyId"));
            var body = store.Insurers.OfType<JObject>().Where(x => ph.InsurerIds.Contains(J.I(x, "id"))).Select(x => new JObject
            {
                ["image"] = J.S(x, "avatar") ?? "", ["id"] = ph.Id + "-" + J.S(x, "id"), ["pharmacy_subscription_id"] = "PS-" + ph.Id,
                ["insurance_company_name"] = J.S(x, "name"), ["pharmacy_id"] = ph.Id.ToString(), ["insurance_company_id"] = J.S(x, "id"),
                ["insurance_company_fees"] = J.S(x, "subscription_fees") ?? "0", ["status"] = "InActive", ["trs_id"] = "",
                ["end_date"] = "", ["phone_number"] = J.S(ph.Profile, "phone_code") + J.S(ph.Profile, "phone_number"),
                ["payment_status"] = "Unpaid"
            });
            return new JObject { ["code"] = 200, ["body"] = new JArray(body) };
        }

        JToken MPesaPay(Call c)
        {
            var phone = J.Digits(J.S(c.Body, "phone_number"));
            if (phone.Length < 9) throw new ApiError(400, "Invalid phone number");
            if (J.Dec(J.S(c.Body, "fees")) <= 0) throw new ApiError(400, "Invalid amount");
            var id = (store.NextPaymentId++).ToString();
            var record = (JObject)c.Body.DeepClone();
            record["id"] = id;
            record["pharmacy_id"] = c.Pharmacy.Id;
            record["requested_at"] = DateTime.Now.ToString("s");
            record.Remove("token");
            store.Payments[id] = record;
            return new JObject { ["code"] = 200, ["status"] = "Pending", ["id"] = id };
        }

        JToken MPesaStatus(Call c)
        {
            if (!store.Payments.TryGetValue(Arg(c, "id") ?? "", out var p) || J.I(p, "pharmacy_id") != c.Pharmacy.Id)
                throw new ApiError(404, "Payment not found");
            return new JObject { ["code"] = 200, ["status"] = "Unpaid", ["message"] = "Payment not received" };
        }
    }
}
