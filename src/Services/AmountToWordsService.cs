/*
 * Spells a currency amount out the way a check's written line reads: whole dollars in English
 * words, cents as a two-digit fraction over 100. Convert rounds and splits the amount. The long
 * overload of ToWords breaks the dollars into billion, million and thousand groups, and the int
 * overload spells each group under one thousand.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CheckManagementPelviTor.Services
{
    public static class AmountToWordsService
    {
        private static readonly string[] Ones = {
            "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine",
            "ten", "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen"
        };

        private static readonly string[] Tens = {
            "", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety"
        };

        public static string Convert(decimal amount)
        {
            // Rounding first keeps cents to two digits: 12.345 becomes 12.35 because midpoints go
            // away from zero, giving "twelve and 35/100 dollars".
            amount = decimal.Round(amount, 2, MidpointRounding.AwayFromZero);
            long dollars = (long)decimal.Truncate(amount);
            int cents = (int)((amount - dollars) * 100);
            return string.Format("{0} and {1:00}/100 dollars", ToWords(dollars), cents);
        }

        private static string ToWords(long number)
        {
            if (number == 0)
            {
                return "zero";
            }

            var parts = new List<string>();
            // Each scale takes the count above it and the remainder moves on, so 1234567 yields
            // "one million", then "two hundred thirty-four thousand", then "five hundred
            // sixty-seven".
            AddScale(parts, number / 1000000000, "billion");
            number %= 1000000000;
            AddScale(parts, number / 1000000, "million");
            number %= 1000000;
            AddScale(parts, number / 1000, "thousand");
            number %= 1000;
            if (number > 0)
            {
                // The cast picks the int overload, which spells the final group below one
                // thousand.
                parts.Add(ToWords((int)number));
            }

            return string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));
        }

        private static void AddScale(List<string> parts, long value, string unit)
        {
            if (value > 0)
            {
                parts.Add(ToWords((int)value) + " " + unit);
            }
        }

        private static string ToWords(int number)
        {
            var words = new List<string>();
            if (number >= 100)
            {
                words.Add(Ones[number / 100] + " hundred");
                number %= 100;
            }

            if (number >= 20)
            {
                string ten = Tens[number / 10];
                int rem = number % 10;
                words.Add(rem == 0 ? ten : ten + "-" + Ones[rem]);
            }
            else if (number > 0)
            {
                words.Add(Ones[number]);
            }

            return string.Join(" ", words);
        }
    }
}
