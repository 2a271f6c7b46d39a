// Stand-in for the SelsaVel backend: account endpoints (OTP login, sign-up, tokens, settings, cities, uploads, profile).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Server
    {
        static readonly string[] EditableProfileFields =
        {
            "avatar", "email", "latitude", "longitude", "admin_name", "business_permit", "id_number", "license_of_pharmacy",
            "name_prefix", "pharmacy_name", "physical_address", "pin_certificate", "practice_certificate", "sex",
            "tax_compliance", "cr_12", "is_dob_confirmed", "os_type", "app_version"
        };

        void RegisterAccount()
        {
            On("POST", "v3/auth/send-otp", Auth.None, SendOtp);
            On("POST", "v3/auth/verify-otp", Auth.None, VerifyOtp);
            On("POST", "v3/auth/signup", Auth.Any, Signup);
            On("PUT", "v3/auth/refresh-token", Auth.None, RefreshToken);
            On("GET", "v3/settings", Auth.None, c => new JObject { ["list_of_countries"] = store.Countries, ["list_of_currency"] = store.Currencies });
            // Cities are public reference data, like settings: the sign-up page asks before a pharmacy token exists.
            On("GET", "v3/cities/search", Auth.None, SearchCities);
            On("POST", "v3/cities", Auth.None, CitiesOfCountry);
            On("PUT", "v3/profile/city", Auth.Pharmacy, SetCity);
            On("POST", "v3/upload/image", Auth.Any, Upload);
            On("POST", "v3/upload/document", Auth.Any, Upload);
            On("PUT", "v3/profile/phone", Auth.Pharmacy, UpdatePhone);
            On("GET", "v3/profile", Auth.Pharmacy, c => (JObject)c.Pharmacy.Profile.DeepClone());
            On("PATCH", "v3/profile", Auth.Pharmacy, UpdateProfile);
            On("GET", "v3/work-time/{userId}", Auth.Pharmacy, WorkTime);
        }

        static (string code, string number) PhoneOf(JObject body)
        {
            string code = J.Digits(J.S(body, "phone_code")), number = J.Digits(J.S(body, "phone_number"));
            if (code.Length == 0 || number.Length == 0) throw new ApiError(400, "Phone code and phone number are required");
            return (code, number);
        }

        JToken SendOtp(Call c)
        {
            var (code, number) = PhoneOf(c.Body);
            if (J.I(c.Body, "is_claim_verification") == 1)
            {
                // The OTP goes to the patient's phone; only a logged-in pharmacy may ask for it.
                Authenticate(c, Auth.Pharmacy);
                store.NewOtp(code + number);
                return new JObject { ["user_status"] = 1 };
            }
            var country = store.CountryByPhone(code);
            if (country == null) throw new ApiError(400, "This country is not supported");
            if (number.Length != J.I(country, "digits_phone_number")) throw new ApiError(400, "Invalid phone number");
            store.NewOtp(code + number);
            return new JObject { ["user_status"] = store.PharmacyByPhone(code + number) != null ? 1 : 6 };
        }

        JToken VerifyOtp(Call c)
        {
            var (code, number) = PhoneOf(c.Body);
            if (!store.TakeOtp(code + number, J.S(c.Body, "auth_code"))) throw new ApiError(400, "Wrong phone or verification code");
            var ph = store.PharmacyByPhone(code + number);
            if (ph == null)
                return new JObject { ["user_status"] = 6, ["access_token"] = store.Issue(0, code, number).Token };
            var s = store.Issue(ph.Id, code, number);
            if (!J.Empty(J.S(c.Body, "app_version"))) ph.Profile["app_version"] = J.S(c.Body, "app_version");
            return new JObject { ["user_status"] = 1, ["access_token"] = s.Token, ["refresh_token"] = s.Refresh, ["token"] = s.Token };
        }

        JToken Signup(Call c)
        {
            if (c.Pharmacy != null) throw new ApiError(400, "This phone is already registered");
            var phone = c.Session.PhoneCode + c.Session.PhoneNumber;
            if (store.PharmacyByPhone(phone) != null) throw new ApiError(400, "This phone is already registered");
            var b = c.Body;
            if (J.Empty(J.S(b, "pharmacy_name"))) throw new ApiError(400, "Pharmacy name is required");
            if (J.Empty(J.S(b, "admin_name"))) throw new ApiError(400, "Admin name is required");
            var country = store.Country(J.S(b, "country_code")) ?? store.CountryByPhone(c.Session.PhoneCode);
            string F(string n) => J.S(b, n) ?? "";
            var id = store.NextPharmacyId++;
            var profile = new JObject
            {
                ["id"] = id, ["avatar"] = F("avatar"), ["email"] = F("email"),
                ["phone_code"] = c.Session.PhoneCode, ["phone_number"] = c.Session.PhoneNumber, ["online"] = 1,
                ["latitude"] = F("latitude"), ["longitude"] = F("longitude"), ["user_status"] = "1",
                ["country_code"] = J.S(country, "country_code") ?? "", ["is_dob_confirmed"] = "0",
                ["country_id"] = J.S(country, "id") ?? "", ["country_name"] = J.S(country, "name") ?? "",
                ["was_registered"] = "1", ["city_id"] = "", ["city_name"] = "", ["role_name"] = "pharmacy",
                ["os_type"] = "3", ["app_version"] = "", ["admin_name"] = F("admin_name"),
                ["business_permit"] = F("business_permit"), ["id_number"] = F("id_number"),
                ["license_of_pharmacy"] = F("license_of_pharmacy"), ["name_prefix"] = F("name_prefix"),
                ["pharmacy_name"] = F("pharmacy_name"), ["physical_address"] = F("physical_address"),
                ["pin_certificate"] = F("pin_certificate"), ["practice_certificate"] = F("practice_certificate"),
                ["sex"] = "", ["tax_compliance"] = F("tax_compliance"), ["cr_12"] = F("cr_12")
            };
            var hours = new JArray(Enumerable.Range(1, 6).Select(d => new JObject
            {
                ["start_work"] = "08:00:00", ["end_work"] = d == 6 ? "13:00:00" : "18:00:00",
                ["start_lunch"] = d == 6 ? "00:00:00" : "13:00:00", ["end_lunch"] = d == 6 ? "00:00:00" : "14:00:00",
                ["day_in_week"] = d, ["day_type"] = 1
            }));
            store.Pharmacies.Add(new Pharmacy { Profile = profile, WorkingHours = hours, InsurerIds = store.Insurers.Select(x => J.I(x, "id")).ToList() });
            // The sign-up token becomes the new pharmacy's session: the client enters the home window with it.
            c.Session.PharmacyId = id;
            var names = F("admin_name").Trim().Split(new[] { ' ' }, 2);
            var r = new JObject { ["messages"] = new JArray("Registered successfully") };
            foreach (var n in new[] { "physical_address", "admin_name", "country_code", "email", "id_number", "latitude", "license_of_pharmacy",
                                      "longitude", "name_prefix", "business_permit", "pin_certificate" })
                r[n] = profile[n] ?? F(n);
            r["user_role"] = J.I(b, "user_role");
            r["first_name"] = names[0];
            r["last_name"] = names.Length > 1 ? names[1] : "";
            r["id"] = id.ToString();
            r["was_registered"] = 1;
            r["user_status"] = "1";
            r["online"] = "1";
            return r;
        }

        JToken RefreshToken(Call c)
        {
            var phone = J.Digits(J.S(c.Body, "phone_code")) + J.Digits(J.S(c.Body, "phone_number"));
            var s = store.Refresh(J.S(c.Body, "refresh_token"), phone) ?? throw new ApiError(401, AuthError);
            return new JObject { ["user_status"] = 1, ["access_token"] = s.Token, ["refresh_token"] = s.Refresh };
        }

        JToken SearchCities(Call c)
        {
            string search = Q(c, "search") ?? "", code = Q(c, "country_code"), countryId = Q(c, "country_id");
            var country = store.Country(code);
            if (country != null && !J.Empty(countryId) && J.S(country, "id") != countryId.Trim()) country = null;
            var list = country == null ? new JObject[0] : store.Cities.OfType<JObject>()
                .Where(x => J.Same(J.S(x, "country_code"), code) && J.Has(J.S(x, "name"), search.Trim()))
                .Select(x => J.Pick(x, "id", "name")).ToArray();
            return new JObject { ["body"] = list.Length == 0 ? null : new JArray(list) };
        }

        JToken CitiesOfCountry(Call c)
        {
            var code = J.S(c.Body, "SelsaVel_country");
            int limit = J.I(c.Body, "limit"), offset = Math.Max(0, J.I(c.Body, "offset"));
            var list = store.Cities.OfType<JObject>().Where(x => J.Same(J.S(x, "country_code"), code)).Skip(offset);
            if (limit > 0) list = list.Take(limit);
            return new JObject { ["body"] = new JArray(list.Select(x => J.Pick(x, "id", "name"))) };
        }

        JToken SetCity(Call c)
        {
            var city = store.City(J.I(c.Body, "city_id")) ?? throw new ApiError(400, "Unknown city");
            c.Pharmacy.Profile["city_id"] = J.S(city, "id");
            c.Pharmacy.Profile["city_name"] = J.S(city, "name");
            return new JObject { ["id"] = c.Pharmacy.Id.ToString(), ["messages"] = new JArray("City updated"), ["code"] = 200 };
        }

        JToken Upload(Call c)
        {
            var data = J.S(c.Body, "image");
            if (J.Empty(data)) throw new ApiError(400, "No file was sent");
            var comma = data.IndexOf(',');
            if (data.StartsWith("data:") && comma > 0) data = data.Substring(comma + 1);
            byte[] bytes;
            try { bytes = Convert.FromBase64String(data.Trim()); }
            catch (FormatException) { throw new ApiError(400, "The file is not valid base64"); }
            if (bytes.Length == 0) throw new ApiError(400, "The file is empty");
            if (bytes.Length > 10000000) throw new ApiError(400, "The file is larger than 10 MB");
            return new JObject { ["image"] = store.SaveUpload(bytes) };
        }

        JToken UpdatePhone(Call c)
        {
            var (code, number) = PhoneOf(c.Body);
            var other = store.PharmacyByPhone(code + number);
            if (other != null && other != c.Pharmacy) throw new ApiError(400, "This phone is already registered");
            if (!store.TakeOtp(code + number, J.S(c.Body, "auth_code"))) throw new ApiError(400, "Wrong phone or verification code");
            c.Pharmacy.Profile["phone_code"] = code;
            c.Pharmacy.Profile["phone_number"] = number;
            var s = store.Issue(c.Pharmacy.Id, code, number);
            return new JObject { ["user_status"] = 1, ["access_token"] = s.Token, ["refresh_token"] = s.Refresh, ["token"] = s.Token };
        }

        JToken UpdateProfile(Call c)
        {
            var p = c.Pharmacy.Profile;
            var b = c.Body;
            // Null or empty means "unchanged"; the phone changes only through v3/profile/phone (with an OTP).
            var cityId = J.S(b, "city_id");
            JObject city = null;
            if (!J.Empty(cityId) && (city = store.City(J.I(b, "city_id"))) == null) throw new ApiError(400, "Unknown city");
            var countryCode = J.S(b, "country_code");
            JObject country = null;
            if (!J.Empty(countryCode) && (country = store.Country(countryCode)) == null) throw new ApiError(400, "Unknown country");
            foreach (var n in EditableProfileFields)
            {
                var v = J.S(b, n);
                if (!J.Empty(v)) p[n] = v;
            }
            if (country != null)
            {
                p["country_code"] = J.S(country, "country_code");
                p["country_id"] = J.S(country, "id");
                p["country_name"] = J.S(country, "name");
            }
            if (city != null) { p["city_id"] = J.S(city, "id"); p["city_name"] = J.S(city, "name"); }
            return (JObject)p.DeepClone();
        }

        JToken WorkTime(Call c)
        {
            var ph = int.TryParse(Arg(c, "userId"), out var id) ? store.PharmacyById(id) : null;
            if (ph == null) throw new ApiError(404, "User not found");
            return new JObject { ["body"] = ph.WorkingHours.DeepClone(), ["messages"] = new JArray("Success") };
        }
    }
}
