// Stand-in for the portal web service: reading requests as the app's HttpHelper sends them (values in the query
// string, culture-formatted dates and decimals, some values URL-encoded twice) and writing JSON answers.
global using LantaZa.Business.Models;
global using static LantaZa.PortalService.Req;
using System.Globalization;
using System.Net;

namespace LantaZa.PortalService;

public static class Req
{
    public const string P = "/api/PPService/";

    private static readonly CultureInfo[] Cultures =
        { CultureInfo.GetCultureInfo("en-US"), CultureInfo.InvariantCulture, CultureInfo.GetCultureInfo("de-DE"), CultureInfo.GetCultureInfo("en-GB"), CultureInfo.GetCultureInfo("fr-FR") };

    public static string S(this HttpContext c, string name) => c.Request.Query[name].ToString() is { Length: > 0 } v ? v : null;

    /// <summary>A value the app URL-encodes before HttpHelper encodes it again.</summary>
    public static string Twice(this HttpContext c, string name) => c.S(name) is string v ? WebUtility.UrlDecode(v) : null;

    public static long L(this HttpContext c, string name) => long.TryParse(c.S(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;

    public static int I(this HttpContext c, string name) => (int)c.L(name);

    public static bool? B(this HttpContext c, string name) => bool.TryParse(c.S(name), out var v) ? v : null;

    public static DateTime? D(this HttpContext c, string name) => Date(c.S(name));

    public static decimal M(this HttpContext c, string name) => Dec(c.S(name));

    /// <summary>Any of the device cultures' date forms (with U+202F before PM), "yyyy/MM/dd" or ISO.</summary>
    public static DateTime? Date(string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return null;
        text = text.Replace('\u202F', ' ').Replace('\u00A0', ' ').Trim();
        if (text.Contains('%')) text = WebUtility.UrlDecode(text);
        // "10.11.2026" is day first wherever dots separate the parts.
        var cultures = System.Text.RegularExpressions.Regex.IsMatch(text, @"^\d{1,2}\.\d{1,2}\.") ? Cultures.Skip(2) : Cultures;
        foreach (var culture in cultures)
        {
            if (DateTime.TryParse(text, culture, DateTimeStyles.AllowWhiteSpaces, out var d)) return d;
        }
        return null;
    }

    /// <summary>"12.5", "12,5", "1,234.50" or "1.234,50".</summary>
    public static decimal Dec(string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return 0;
        text = text.Replace("$", "").Replace(" ", "").Replace('\u00A0', ' ').Trim();
        int dot = text.LastIndexOf('.'), comma = text.LastIndexOf(',');
        if (comma > dot) text = text.Replace(".", "").Replace(',', '.');
        else text = text.Replace(",", "");
        return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var v) ? v : 0;
    }

    /// <summary>A JSON answer (a string result must go out quoted).</summary>
    public static IResult J(object value) => Results.Json(value);

    public static string Money(decimal value) => value.ToString("C2", CultureInfo.GetCultureInfo("en-US"));

    public static string Day(DateTime? value) => value?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) ?? "";

    public static string Mask(string number) => number?.Length > 4 ? new string('X', number.Length - 4) + number[^4..] : number;
}
