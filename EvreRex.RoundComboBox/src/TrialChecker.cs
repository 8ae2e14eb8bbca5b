/*
 * Runs a 30-day trial per product name. The first check finds no stored value and writes today's
 * date, encrypted with LicenseUtil, as a current-user registry value named product plus
 * "ExpireDate". Later checks decrypt that date and allow use only from that day through 30 days
 * after it. A value that cannot be decrypted fails the check.
 */
using System;

internal sealed class TrialChecker
{
    private string product;

    public TrialChecker(string product)
    {
        this.product = product;
    }

    /// <summary>
    /// Writes the value under HKCU\Software\VB and VBA Program Settings, creating that key first if
    /// it is absent.
    /// </summary>
    private void SetExpireDate(string v)
    {
        Microsoft.Win32.RegistryKey software = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);

        software.CreateSubKey("VB and VBA Program Settings");
        Microsoft.Win32.RegistryKey vbVapSetKey = software.OpenSubKey("VB and VBA Program Settings", true);

        string regName = product + "ExpireDate";

        software.CreateSubKey(regName);
        vbVapSetKey.SetValue(regName, v);

        vbVapSetKey.Close();
        software.Close();
    }

    private string GetExpireDate()
    {
        // Returns null when the key does not exist, which CheckTrial treats as a first run.
        Microsoft.Win32.RegistryKey software = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(StringDecoder.ResolveString(1179906894));
        if (null == software)
        {
            return null;
        }

        string o = (string)software.GetValue(this.product + "ExpireDate");
        software.Close();
        return o;
    }

    public bool CheckTrial(out int remainDate)
    {
        remainDate = 0;
        string date = GetExpireDate();
        // A missing or empty value starts a new trial: today is stored and 30 days are reported.
        if (null == date || string.Empty.Equals(date))
        {
            this.ResetLicenceDate();
            remainDate = 30;
            return true;
        }


        DateTime previousLicenceDate = this.ParseDate(date);

        // DateTime.MaxValue is ParseDate's marker for an undecryptable value, so the check fails
        // with remainDate left at 0.
        if (DateTime.MaxValue.Equals(previousLicenceDate))
        {
            return false;
        }

        DateTime feature30DayDate = previousLicenceDate.AddDays(30d);
        TimeSpan remain = feature30DayDate - DateTime.Today;
        // For a date stored 10 days ago, the end is 20 days ahead and remainDate is 20. After the
        // end it becomes negative.
        remainDate = remain.Days;

        // Both ends are inclusive. A stored date later than today fails here even though
        // remainDate is positive.
        if (DateTime.Today.CompareTo(previousLicenceDate) >= 0
            && DateTime.Today.CompareTo(feature30DayDate) <= 0)
        {
            return true;
        }
        return false;
    }

    private void ResetLicenceDate()
    {
        string sLicDate = this.FormatDate(DateTime.Today);
        this.SetExpireDate(sLicDate);
    }

    internal DateTime ParseDate(string date)
    {
        DateTime o = DateTime.MaxValue;
        try
        {
            // Any exception from decryption or parsing is swallowed, and the MaxValue marker is
            // returned.
            o = LicenseUtil.DecryptDate(date);
        }
        catch (Exception)
        {
        }
        return o;
    }

    internal string FormatDate(DateTime date)
    {
        return LicenseUtil.EncryptDate(date);
    }
}
