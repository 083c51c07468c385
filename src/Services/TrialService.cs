/*
 * Tracks a fixed-length trial counted from a first-run date kept in registry storage. GetStatus
 * reads that date, or creates it, then computes elapsed and remaining whole days and whether the
 * trial has ended.
 */
using System;
using System.Globalization;
using CheckManagementPelviTor.Models;

namespace CheckManagementPelviTor.Services
{
    public sealed class TrialService
    {
        public const int TrialPeriodDays = 14;
        private const string DateFormat = "yyyy-MM-dd";

        private readonly RegistryStorageService registryStorage;

        public TrialService(RegistryStorageService registryStorageService)
        {
            registryStorage = registryStorageService;
        }

        public TrialStatus GetStatus()
        {
            DateTime today = DateTime.Today;
            DateTime firstRunDate = GetOrCreateFirstRunDate(today);
            // A stored date later than today counts as zero elapsed days. With a first run ten
            // days ago, elapsed is 10 and remaining is 4; at 14 or more days, remaining is 0 and
            // the trial is expired.
            int elapsedDays = Math.Max((today - firstRunDate).Days, 0);
            int remainingDays = Math.Max(TrialPeriodDays - elapsedDays, 0);
            bool isExpired = elapsedDays >= TrialPeriodDays;

            return new TrialStatus
            {
                FirstRunDate = firstRunDate,
                RemainingTrialDays = remainingDays,
                IsExpired = isExpired,
                StatusMessage = isExpired
                    ? a.w.푶풓()
                    : string.Format(a.w.푶푲(), remainingDays)
            };
        }

        /// <summary>
        /// A missing or unparsable stored value is replaced with today's date, which restarts the
        /// count from today. Parsing expects exactly the yyyy-MM-dd pattern in the invariant
        /// culture, and a parsed value is truncated to its date part.
        /// </summary>
        private DateTime GetOrCreateFirstRunDate(DateTime today)
        {
            DateTime storedDate;
            if (DateTime.TryParseExact(
                registryStorage.GetString(a.w.푶풉(), string.Empty),
                DateFormat,
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out storedDate))
            {
                return storedDate.Date;
            }

            registryStorage.SetString(a.w.푶풉(), today.ToString(DateFormat));
            return today;
        }
    }
}
