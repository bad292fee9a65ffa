/*
 * Describes one licence: its key, type, expiry, organisation, user cap and the lists of modules
 * and countries it enables.
 */
using System;
using System.Collections.Generic;

namespace EVNONEX.BIM.AI.Desktop.Models
{
    public class LicenceInfo
    {
        public string LicenceKey { get; set; } = "";
        public string LicenceType { get; set; } = "Trial";
        /// <summary>
        /// An unset expiry stays DateTime.MinValue, and IsValid is a plain settable flag that
        /// nothing here derives from this date.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        public string Organisation { get; set; } = "";
        public int MaxUsers { get; set; } = 1;
        public List<string> EnabledModules { get; set; } = new();
        public List<string> EnabledCountries { get; set; } = new();
        public bool IsValid { get; set; }
    }
}
