/*
 * Provides payment-side helpers: a cached timezone lookup that turns the local system zone into a
 * zone name, a serializable game-event record that renders itself as JSON, and a routine that
 * posts one fixed credit-card launch request. The Timezone property tries the abbreviation table
 * first. If that fails, it falls back to the text inside the parentheses of the zone's display
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class PayCenterCall
{
    /// <summary>
    /// Maps timezone abbreviations to IANA zone identifiers, keyed by the local zone's
    /// StandardName. Daylight and standard abbreviations of one region share a value; for example,
    /// both PST and PDT give America/Los_Angeles.
    /// </summary>
    static Dictionary<string, string> timezoneNames = new Dictionary<string, string>()
        {
            {"ADT", "America/Halifax"},
            {"AKDT", "America/Juneau"},
            {"AKST", "America/Juneau"},
            {"ART", "America/Argentina/Buenos_Aires"},
            {"AST", "America/Halifax"},
            {"BDT", "Asia/Dhaka"},
            {"BRST", "America/Sao_Paulo"},
            {"BRT", "America/Sao_Paulo"},
            {"BST", "Europe/London"},
            {"CAT", "Africa/Harare"},
            {"CDT", "America/Chicago"},
            {"CEST", "Europe/Paris"},
            {"CET", "Europe/Paris"},
            {"CLST", "America/Santiago"},
            {"CLT", "America/Santiago"},
            {"COT", "America/Bogota"},
            {"CST", "America/Chicago"},
            {"EAT", "Africa/Addis_Ababa"},
            {"EDT", "America/New_York"},
            {"EEST", "Europe/Istanbul"},
            {"EET", "Europe/Istanbul"},
            {"EST", "America/New_York"},
            {"GMT", "GMT"},
            {"GST", "Asia/Dubai"},
            {"HKT", "Asia/Hong_Kong"},
            {"HST", "Pacific/Honolulu"},
            {"ICT", "Asia/Bangkok"},
            {"IRST", "Asia/Tehran"},
            {"IST", "Asia/Calcutta"},
            {"JST", "Asia/Tokyo"},
            {"KST", "Asia/Seoul"},
            {"MDT", "America/Denver"},
            {"MSD", "Europe/Moscow"},
            {"MSK", "Europe/Moscow"},
            {"MST", "America/Denver"},
            {"NZDT", "Pacific/Auckland"},
            {"NZST", "Pacific/Auckland"},
            {"PDT", "America/Los_Angeles"},
            {"PET", "America/Lima"},
            {"PHT", "Asia/Manila"},
            {"PKT", "Asia/Karachi"},
            {"PST", "America/Los_Angeles"},
            {"SGT", "Asia/Singapore"},
            {"UTC", "UTC"},
            {"WAT", "Africa/Lagos"},
            {"WEST", "Europe/Lisbon"},
            {"WET", "Europe/Lisbon"},
            {"WIT", "Asia/Jakarta"}
        };

    /// <summary>
    /// Filled only by a table hit. The display-name fallback returns its result without storing it,
    /// so that path runs again on every read.
    /// </summary>
    static string timezone;
    static string Timezone
    {
        get
        {
            if (string.IsNullOrEmpty(timezone))
            {
                var local = TimeZoneInfo.Local;
                Debug.Log("def timezone = " + local.StandardName + "/" + local.DisplayName);

                string res;
                if (timezoneNames.TryGetValue(local.StandardName, out res))
                {
                    timezone = res;
                    Debug.Log("use timezone = " + timezone);
                    return timezone;
                }

                var displayName = local.DisplayName;
                // The fallback takes the text between the first '(' and the next ')'. For example,
                // a display name of "(UTC+08:00) Beijing" first becomes "UTC+08:00) Beijing" and
                // then "UTC+08:00".
                int startIndex = displayName.IndexOf("(");
                if (startIndex >= 0)
                {
                    displayName = displayName.Substring(startIndex + 1);
                    startIndex = displayName.IndexOf(")");
                    if (startIndex >= 0)
                    {
                        displayName = displayName.Substring(0, startIndex);
                        Debug.Log("use timezone = " + displayName);
                        return displayName;
                    }
                }
            }
            // Reached with the cached value, or with null or empty when there was no table hit and
            // no parenthesised text.
            return timezone;
        }
    }

    [System.Serializable]
    public class SkillzGameEvent
    {
        public string event_name;
        public string event_id;
        public double event_cost;
        public int event_cost_type;
        public int event_type;

        public string ToJson
        {
            get
            {
                // Passes an anonymous object carrying the five fields to JsonHelper.ToJson, and
                // recomputes the result from the current field values on every read.
                return JsonHelper.ToJson(new { event_name, event_id, event_cost, event_cost_type, event_type });
            }
        }
    }



    /// <summary>
    /// Posts one launch request built from hard-coded order, amount, card, contact, whitelist and
    /// app-data values. The response callback discards its text.
    /// </summary>
    public static void Test()
    {
        NetWorkPayC.LaunchCreditCardRequest request = new NetWorkPayC.LaunchCreditCardRequest((string text) => { });
        request.AddParam("app_order_id", "20220822-092614-0864020-15816918");
        request.AddParam("amount", 4.99);
        request.AddParam("card_numbe", "5123456789012346");
        request.AddParam("callback_url", "https://shop.example");
        request.AddParam("currency", "USD");
        request.AddParam("country", "US");
        request.AddParam("state", "unknown");
        request.AddParam("white_list", "rapyd_credit,fomo_credit_api");
        request.AddParam("email", "player@mail.example");
        request.AddParam("app_data", "{\"today_max\":150,\"history_max\":150,\"total_score\":150,\"game_number\":1}");
        request.AddParam("app_remark", "esf55asdfoi");
        request.Post();
    }
}
