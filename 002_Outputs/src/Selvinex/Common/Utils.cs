using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Selvinex.Wrapping;
using System.Globalization;

namespace Selvinex.Common
{
    /// <summary>
    /// Collection of common utilities.
    /// </summary>
    static class Utils
    {
        /// <summary>
        /// Gets a string that can be used as application caption.
        /// </summary>
        /// <returns>The application caption.</returns>
        public static string GetAppCaption()
        {
            return Strings.WordSequence(
                System.Windows.Forms.Application.ProductName,
                System.Windows.Forms.Application.ProductVersion);
        }

        /// <summary>
        /// Gets a string that can be used as application caption.
        /// </summary>
        /// <param name="additional">Additional text to append to the caption.</param>
        /// <returns>The application caption.</returns>
        public static string GetAppCaption(string additional)
        {
            return Strings.WordSequence(GetAppCaption(), '-', additional);
        }

        /// <summary>
        /// Gets a string that can be used as application description.
        /// </summary>
        /// <returns>The application description.</returns>
        public static string GetAppDescription()
        {
            var assembly = Assembly.GetEntryAssembly();
            var attribute = typeof(AssemblyDescriptionAttribute);
            // Empty string, not null, when the entry assembly has no description attribute.
            return !Attribute.IsDefined(assembly, attribute) ? string.Empty :
                ((AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(assembly, attribute)).Description;
        }

        /// <summary>
        /// Gets a string that can be used as the application building company.
        /// </summary>
        /// <returns>The application building company.</returns>
        public static string GetAppCompany()
        {
            var assembly = Assembly.GetEntryAssembly();
            var attribute = typeof(AssemblyCompanyAttribute);
            return !Attribute.IsDefined(assembly, attribute) ? string.Empty :
                ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(assembly, attribute)).Company;
        }

        /// <summary>
        /// Gets the application icon.
        /// </summary>
        /// <returns>The application icon.</returns>
        public static Icon GetAppIcon()
        {
            IntPtr largeIcon, smallIcon;
            // Only the first icon is requested, and only its small version is returned; null when
            // there is none.
            Shell32.ExtractIconEx(System.Windows.Forms.Application.ExecutablePath, 0, out largeIcon, out smallIcon, 1);
            if (smallIcon == IntPtr.Zero) return null;
            return Icon.FromHandle(smallIcon);
        }

        /// <summary>
        /// Gets the current user name as it can be used as an application setting.
        /// </summary>
        /// <returns>The current user name.</returns>
        public static string GetUserIdentity()
        {
            // The "user@machine" form ties a setting to both the account and the computer.
            return string.Format("{0}@{1}", Environment.UserName, Environment.MachineName);
        }

        /// <summary>
        /// Gets the ISO 8601 week number of a date.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <returns>The week number.</returns>
        public static int GetGermanWeekOfYear(DateTime date)
        {
            DayOfWeek day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
            // ISO weeks belong to the year that holds their Thursday. Moving Monday to Wednesday
            // forward three days lands on the Thursday to Saturday of the same week, so a
            // late-December Monday that ISO counts as week 1 is no longer reported as week 53.
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday) date = date.AddDays(3);
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date,
                CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// Tells if a value represents a valid date.
        /// </summary>
        /// <param name="year">The year.</param>
        /// <param name="month">The month.</param>
        /// <param name="day">The day.</param>
        /// <returns>True if the broken date is valid,
        /// false if it is invalid.</returns>
        public static bool IsValidDate(int year, int month, int day)
        {
            // The year range is the one DateTime supports, so any accepted date can be turned into
            // a DateTime.
            if (year < 1 || year > 9999 || month < 1) return false;
            // Month is bounded by 12 before DaysInMonth, which throws outside 1 to 12. DaysInMonth
            // lets February 29 pass only in leap years.
            if (month <= 12 && day >= 1)
                return day <= DateTime.DaysInMonth(year, month);
            return false;
        }

        /// <summary>
        /// Tells if a value represents a valid time.
        /// </summary>
        /// <param name="hours">The hours.</param>
        /// <param name="minutes">The minutes.</param>
        /// <param name="seconds">The seconds.</param>
        /// <returns>True if the broken time is valid,
        /// false if it is invalid.</returns>
        public static bool IsValidTime(int hours, int minutes, int seconds)
        {
            if (hours < 0 || hours > 23 || minutes < 0) return false;
            // Seconds stop at 59, so a leap second of 60 is rejected.
            if (minutes <= 59 && seconds >= 0)
                return seconds <= 59;
            return false;
        }

        /// <summary>
        /// Gets the root regstiry key of the SELVINEX.
        /// </summary>
        /// <returns>The path to the root registry key of the SELVINEX.</returns>
        public static string GetSelvinexRegistry()
        {
            // Path.Combine joins with backslashes, giving a full key name under
            // HKEY_CURRENT_USER\Software\SELVINEX ending in the product name.
            return Path.Combine(@"HKEY_CURRENT_USER\Software", "SELVINEX", System.Windows.Forms.Application.ProductName);
        }

        /// <summary>
        /// Finds a resource in an assembly.
        /// </summary>
        /// <param name="assembly">The assembly to search in.</param>
        /// <param name="path">The path of the resource.</param>
        /// <returns>The resource or null if the resource was not found.</returns>
        public static Stream FindResource(Assembly assembly, string path)
        {
            // Checking the name list first makes a missing resource return null; the comparison is
            // exact and case-sensitive.
            if (!Array.Exists(assembly.GetManifestResourceNames(), i => i == path)) return null;
            return assembly.GetManifestResourceStream(path);
        }

        /// <summary>
        /// Searches for resources in an assembly.
        /// </summary>
        /// <param name="assembly">The assembly to search in.</param>
        /// <param name="search">A search term for the path of the resource (with '*' a pattern of the whole path, '*' standing for any text without '_').</param>
        /// <returns>The resources or an empty array if nothing was found.</returns>
        public static Stream[] FindResources(this Assembly assembly, string search)
        {
            var resources = new List<Stream>();
            // With a '*' the whole name must match, ignoring case, and other characters are
            // literal. For example "App.*.png" matches "App.Logo.png" but not "App.Logo_2.png" or
            // "My.App.Logo.png". Without '*', any name containing the search text, ignoring case,
            // matches. Each match opens a new stream that the caller must dispose.
            foreach (string path in assembly.GetManifestResourceNames())
                if (search.Contains("*") ? Regex.IsMatch(path, "^" + Regex.Escape(search).Replace(@"\*", "[^_]*") + "$", RegexOptions.IgnoreCase) : path.ToLower().Contains(search.ToLower()))
                    resources.Add(assembly.GetManifestResourceStream(path));
            return resources.ToArray();
        }

        /// <summary>
        /// Calculates the standard deviation of an array of floating
        /// point values.
        /// </summary>
        /// <param name="values">The array to search in.</param>
        /// <param name="index">The index of the first value to read.</param>
        /// <param name="count">The number of values to read.</param>
        /// <returns>The standard deviation or zero if the array is empty.</returns>
        public static float StandardDeviation(float[] values, int index, int count)
        {
            float result = 0.0f;
            for (int i = 0; i < count; ++i)
                result += values[i + index];
            float mean = result / count;
            result = 0.0f;
            for (int i = 0; i < count; ++i)
                result += (float)Math.Pow(values[i + index] - mean, 2.0);
            // This is the sample standard deviation, dividing by count - 1. For 2, 4, 4, 4, 5, 5,
            // 7, 9 the mean is 5, the squared deviations sum to 32, and the result is sqrt(32 / 7)
            // ≈ 2.14.
            return (float)Math.Sqrt(result / (count - 1));
        }

        /// <summary>
        /// Calculates the standard deviation of an array of floating
        /// point values. The calculation starts at a given index and
        /// continues through the rest of the array by default.
        /// </summary>
        /// <param name="values">The array to search in.</param>
        /// <param name="index">The index of the first value to read.</param>
        /// <returns>The standard deivation.</returns>
        public static float StandardDeviation(float[] values, int index)
        {
            // Index must lie within the array; the count covers everything from index to the end.
            return StandardDeviation(values, index, values.Length - index);
        }

        /// <summary>
        /// Calculates the standard deviation of an array of floating
        /// point values. The calculation extends over the whole array
        /// by default.
        /// </summary>
        /// <param name="values">The array to search in.</param>
        /// <returns>The standard deviation.</returns>
        public static float StandardDeviation(float[] values)
        {
            return StandardDeviation(values, 0, values.Length);
        }

        /// <summary>
        /// Tells if the value is in the range specified.
        /// </summary>
        /// <param name="value">The value to evaluate.</param>
        /// <param name="limit1">A range limit.</param>
        /// <param name="inclusive1">True if the first limit should be included,
        /// flase otherwise.</param>
        /// <param name="limit2">A range limit.</param>
        /// <param name="inclusive2">True if the second limit should be included,
        /// flase otherwise.</param>
        /// <returns>True if the value is in the range, false otherwise.</returns>
        public static bool IsInRange(double value, double limit1, bool inclusive1, double limit2, bool inclusive2)
        {
            // Limit1 acts as the lower and limit2 as the upper bound; with limit1 above limit2
            // nothing is in range. NaN compares false, so it is never in range.
            if (inclusive1 && inclusive2)
                if (value >= limit1)
                    return value <= limit2;
                else return false;
            if (!inclusive1)
                if (inclusive2)
                    return value > limit1 && value <= limit2;
            if (inclusive1 && !inclusive2)
                return value >= limit1 && value < limit2;
            // Reached only when both limits are exclusive.
            return value > limit1 && value < limit2;
        }

        /// <summary>
        /// Tells if the value is in the range specified.
        /// </summary>
        /// <param name="value">The value to evaluate.</param>
        /// <param name="limit1">A range limit.</param>
        /// <param name="limit2">A range limit.</param>
        /// <returns>True if the value is in the range, false otherwise.</returns>
        public static bool IsInRange(double value, double limit1, double limit2)
        {
            return IsInRange(value, limit1, true, limit2, true);
        }

        /// <summary>
        /// Sets a value to a range limit if it would otherwise exceed the limit.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <param name="min">The smallest value allowed.</param>
        /// <param name="max">The biggest value allowed.</param>
        /// <returns>The adjusted value.</returns>
        public static byte AdjustToRange(byte value, byte min, byte max)
        {
            // Max is applied before Min, so when min exceeds max the result is always max: value 5
            // with min 10 and max 3 gives 3.
            return Math.Min(Math.Max(value, min), max);
        }

        /// <summary>
        /// Sets a value to a range limit if it would otherwise exceed the limit.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <param name="min">The smallest value allowed.</param>
        /// <param name="max">The biggest value allowed.</param>
        /// <returns>The adjusted value.</returns>
        public static int AdjustToRange(int value, int min, int max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        /// <summary>
        /// Sets a value to a range limit if it would otherwise exceed the limit.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <param name="min">The smallest value allowed.</param>
        /// <param name="max">The biggest value allowed.</param>
        /// <returns>The adjusted value.</returns>
        public static float AdjustToRange(float value, float min, float max)
        {
            // Math.Max and Math.Min return NaN when given NaN, so a NaN value comes back
            // unchanged.
            return Math.Min(Math.Max(value, min), max);
        }

        /// <summary>
        /// Sets a value to a range limit if it would otherwise exceed the limit.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <param name="min">The smallest value allowed.</param>
        /// <param name="max">The biggest value allowed.</param>
        /// <returns>The adjusted value.</returns>
        public static double AdjustToRange(this double value, double min, double max)
        {
            // Being an extension method, this can be called as value.AdjustToRange(min, max).
            return Math.Min(Math.Max(value, min), max);
        }

        /// <summary>
        /// Rounds a value according to its units so that the
        /// digits that can explicitly stored are preserved.
        /// </summary>
        /// <param name="value">The value to round.</param>
        /// <param name="digits">The number of digits to preserved.</param>
        /// <returns>The rounded value.</returns>
        public static double RoundDouble(double value, int digits)
        {
            // Zero returns early because Log10(0) is negative infinity, which would make units
            // zero and the division produce NaN.
            if (value == 0.0) return 0.0;
            // Units is the next power of ten above the magnitude, so value / units lies in [0.1,
            // 1) and rounding keeps digits significant digits: 1234.5678 with 3 digits gives units
            // 10000, 0.1234568 rounds to 0.123, result 1230. Abs is used only for the magnitude,
            // so the sign survives.
            double units = Math.Pow(10.0, Math.Floor(Math.Log10(Math.Abs(value))) + 1.0);
            // Math.Round rounds midpoints to even, so 12.5 with 2 digits gives units 100, 0.125
            // rounds to 0.12, result 12.
            return units * Math.Round(value / units, digits);
        }

        /// <summary>
        /// Tries to get an IP address.
        /// </summary>
        public static IPAddress GetNetworkAddress()
        {
            // Returns the first IPv4 address in host entry order, skipping IPv6; null means none.
            // Name resolution failures surface as exceptions.
            foreach (var ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                    return ip;
            return null;
        }

        /// <summary>
        /// Tries to get a Mac address.
        /// </summary>
        public static PhysicalAddress GetMacAddress()
        {
            // Only Ethernet interfaces that are up count, so wireless adapters are ignored.
            // PhysicalAddress.None, not null, signals that none qualified.
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    if (ni.OperationalStatus == OperationalStatus.Up)
                        if (!string.IsNullOrWhiteSpace(ni.GetPhysicalAddress().ToString()))
                            return ni.GetPhysicalAddress();
            return PhysicalAddress.None;
        }

        /// <summary>
        /// Tries to parse a string into an IP endpoint.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <param name="result">The target IP endpoint.</param>
        /// <returns>True if the string was parsed successfully, false otherwise.</returns>
        public static bool TryParseEndpoint(string s, out IPEndPoint result)
        {
            result = null;
            // Exactly one colon is allowed, so IPv6 literals never parse, and host names fail
            // IPAddress.TryParse. The text must be an IPv4 address, a colon and a port from 0 to
            // 65535. A null string throws.
            var pairs = s.Split(':');
            if (pairs.Length == 2)
            {
                IPAddress ip;
                int port;
                if (IPAddress.TryParse(pairs[0], out ip) && Int32.TryParse(pairs[1], out port)
                    && port >= IPEndPoint.MinPort && port <= IPEndPoint.MaxPort)
                    result = new IPEndPoint(ip, port);
            }
            return result != null;
        }

        /// <summary>
        /// Parses a string into an IP endpoint.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <returns>The IP endpoint parsed.</returns>
        public static IPEndPoint ParseEndpoint(string s)
        {
            IPEndPoint result;
            // Any rejected input throws FormatException without a message.
            if (!TryParseEndpoint(s, out result))
                throw new FormatException();
            return result;
        }

        /// <summary>
        /// On failure name stays null and false is returned; the size reported back is not used.
        /// </summary>
        public static bool GetDeviceClassName(Guid guid, out string name)
        {
            name = null;
            byte[] buffer = new byte[255];
            int size;
            if (Setupapi.SetupDiGetClassDescription(ref guid, buffer, buffer.Length, out size))
                name = Strings.FromNullTerminated(buffer);
            return name != null;
        }

        public static string[] ListDevices(Guid guid, bool existing)
        {
            var result = new List<string>();
            IntPtr deviceInfoSet = Setupapi.SetupDiGetClassDevs(ref guid, IntPtr.Zero, IntPtr.Zero, existing ? 0x12 : 0x10);
            int index = 0; var info = new SetupapiDeviceInterfaceData();
            // Size must hold the structure size before enumeration, or the enumeration call
            // rejects the structure.
            info.Size = Marshal.SizeOf(info);
            // The member index advances after each call; the loop ends when no interface is left
            // at that index.
            while (Setupapi.SetupDiEnumDeviceInterfaces(deviceInfoSet, IntPtr.Zero, ref guid, index++, ref info))
            {
                // this call will always fail in order to get the correct allocation size
                int size = 0; Setupapi.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref info, IntPtr.Zero, size, ref size, IntPtr.Zero);
                IntPtr detailPtr = Marshal.AllocHGlobal(size);
                // The first field of the detail block must hold the size of the block's fixed
                // header, not the buffer size: 4 plus one character on 32-bit, 8 on 64-bit because
                // of padding. A wrong value makes the second detail call fail.
                Marshal.WriteInt32(detailPtr, IntPtr.Size == 4 ? (IntPtr.Size + Marshal.SystemDefaultCharSize) : 8);
                if (Setupapi.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref info, detailPtr, size, ref size, IntPtr.Zero))
                    result.Add(Marshal.PtrToStringAuto(IntPtr.Add(detailPtr, 4)));
                // Freed on every pass, whether or not the detail call succeeded.
                Marshal.FreeHGlobal(detailPtr);
            }
            // Released only after the loop, since every enumeration and detail call uses the set.
            Setupapi.SetupDiDestroyDeviceInfoList(deviceInfoSet);
            return result.ToArray();
        }

        /// <summary>
        /// Walks from the outermost to the innermost exception and inserts at the front, so the
        /// text starts with the innermost exception. Each "Type: message" line is followed by its
        /// stack trace. An exception that was never thrown has no trace and adds only that line.
        /// </summary>
        public static string GetExceptionSummary(Exception exception)
        {
            var messages = new List<string>();
            while (true)
            {
                if (exception.StackTrace != null)
                    messages.Insert(0, exception.StackTrace);
                messages.Insert(0, string.Format("{0}: {1}", exception.GetType().FullName, exception.Message));
                var inner = exception.InnerException;
                if (inner != null)
                {
                    exception = inner;
                    continue;
                }
                return string.Join("\n", messages);
            }
        }

        /// <summary>
        /// One message per nesting level, outermost first, joined with '\n'.
        /// </summary>
        public static string GetExceptionMessages(Exception exception)
        {
            var messages = new List<string>();
            while (true)
            {
                messages.Add(exception.Message);
                var inner = exception.InnerException;
                if (inner != null)
                {
                    exception = inner;
                    continue;
                }
                return string.Join("\n", messages);
            }
        }

        /// <summary>
        /// Returns the exception itself when it has no inner exception.
        /// </summary>
        public static Exception GetExceptionOrigin(this Exception exception)
        {
            while (exception.InnerException != null)
                exception = exception.InnerException;
            return exception;
        }

        /// <summary>
        /// True only when the load returned a handle, so a file that exists but cannot be loaded
        /// counts as missing. The handle is released before returning.
        /// </summary>
        public static bool DllExists(string file)
        {
            IntPtr handle = Kernel32.LoadLibrary(file);
            if (handle != IntPtr.Zero)
            {
                Kernel32.FreeLibrary(handle);
                return true;
            }
            else return false;
        }
        
        public static bool IsSoftwareInstalled(string name)
        {
            // The 64-bit view is opened explicitly, so a 32-bit process also reads the 64-bit
            // uninstall list. Entries present only in the 32-bit view are not searched.
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey subkey = key.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall"))
            {
                string[] keys = subkey.GetSubKeyNames();
                for (int i = 0; i < keys.Length; i++)
                {
                    using (RegistryKey entry = subkey.OpenSubKey(keys[i]))
                    {
                        // Convert.ToString turns a missing DisplayName into an empty string. The
                        // test is a case-insensitive substring match, so an empty name matches the
                        // first entry opened.
                        if (Convert.ToString(entry.GetValue("DisplayName")).IndexOf(name, StringComparison.InvariantCultureIgnoreCase) >= 0)
                            return true;
                        else continue;
                    }
                }
            }
            return false;
        }
    }
}
