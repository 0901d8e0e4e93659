/*
 * Country entry with two display strings, each made of two fields joined by one space, so
 * dial_code "+44" and name "United Kingdom" give "+44 United Kingdom".
 */
namespace Synelin.Data.Base
{
    public class CountryModel
    {
        public string name { get; set; }
        public string flag { get; set; }
        public string code { get; set; }
        public string dial_code { get; set; }
        public string CustNameForXaml { get => $"{flag} {dial_code}"; }
        public string CustName { get => $"{dial_code} {name}"; }
    }
}
