/*
 * Conversion helpers that never throw. The Boolean and integer versions treat null, DBNull and
 * empty strings as the type's default and otherwise use System.Convert. On failure they optionally
 * report the exception through ExceptionX.DisplayError and return false or 0; the one-argument
 * overloads report, and passing false keeps them silent. The String overloads and ValueToString
 * format floats, and GetVersionText turns a version into display text.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace ClassLib
  {
  public class ConvertX
    {
    /// <summary>
    /// Convert to boolean without raising an exception.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    static public bool Boolean(object obj)
      {
      return Boolean(obj, true);
      }

    /// <summary>
    /// Convert to boolean
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="showError">Show errors</param>
    /// <returns></returns>
    static public bool Boolean(object obj, bool showError)
      {
      try
        {
        // Null, DBNull and the empty string give false without an error. Strings go to
        // Convert.ToBoolean, which accepts only true or false in any letter case, so "yes" lands
        // in the catch and also gives false.
        if (obj == null || obj == DBNull.Value || (obj.GetType() == typeof(string) && (string)obj == string.Empty))
          return false;

        return Convert.ToBoolean(obj);
        }
      catch (Exception e)
        {
        if (showError)
          {
          string msg = string.Format("Convert.ToBoolean: {0}", obj);
          ExceptionX.DisplayError(e, msg);
          }

        return false;
        }
      }

    /// <summary>
    /// Convert to int16
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    static public Int16 Int16(object obj)
      {
      return Int16(obj, true);
      }

    /// <summary>
    /// Convert to int16
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="showError">Show errors</param>
    /// <returns></returns>
    static public Int16 Int16(object obj, bool showError)
      {
      try
        {
        if (obj == null || obj == DBNull.Value || (obj.GetType() == typeof(string) && (string)obj == string.Empty))
          return 0;

        // Out-of-range values such as 70000 raise an overflow and come back as 0.
        return Convert.ToInt16(obj);
        }
      catch (Exception e)
        {
        if (showError)
          {
          ExceptionX.DisplayError(e, "");
          }

        return 0;
        }
      }

    /// <summary>
    /// Convert to integer.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    static public Int32 Int32(object obj)
      {
      return Int32(obj, true);
      }

    /// <summary>
    /// Convert to integer.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="showError">Show errors.</param>
    /// <returns></returns>
    static public Int32 Int32(object obj, bool showError)
      {
      try
        {
        if (obj == null || obj == DBNull.Value || (obj.GetType() == typeof(string) && (string)obj == string.Empty))
          return 0;

        // Fractional numbers round to the nearest integer with halves going to the even neighbour,
        // so 2.5 gives 2 and 3.5 gives 4. A string such as "2.5" is not accepted and gives 0.
        return Convert.ToInt32(obj);
        }
      catch (Exception e)
        {
        if (showError)
          {
          ExceptionX.DisplayError(e, "");
          }

        return 0;
        }
      }

    /// <summary>
    /// Convert to float.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    static public Single Single(object obj)
      {
      return Single(obj, true);
      }

    /// <summary>
    /// Convert to float.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="showError">Show errors.</param>
    /// <returns></returns>
    static public Single Single(object obj, bool showError)
      {
      try
        {
        if (obj.GetType() == typeof(string))
          {
          string s = obj.ToString().Trim();
          if (s == string.Empty)
            return 0;

          // A '.' is turned into the culture's decimal separator so that "2.5" parses as 2.5 even
          // where the separator is a comma, since Convert.ToSingle reads the string with the
          // current culture.
          s = s.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

          return Convert.ToSingle(s);
          }


        // Non-string values such as double or int are converted directly.
        return Convert.ToSingle(obj);
        }
      catch (Exception e)
        {
        if (showError)
          {
          ExceptionX.DisplayError(e, "");
          }

        return 0;
        }
      }

    /// <summary>
    /// Convert to string.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    static public String String(object obj)
      {
      return String(obj, true);
      }

    /// <summary>
    /// Convert to string with given format.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="format"></param>
    /// <returns></returns>
    static public String String(object obj, string format)
      {
      return String(obj, format, true);
      }

    /// <summary>
    /// Convert to string with given format.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="format"></param>
    /// <param name="showError">Show errors.</param>
    /// <returns></returns>
    static public String String(object obj, string format, bool showError)
      {
      if (obj == null)
        return string.Empty;

      // Only floats use the format, so 2.456f with F1 gives 2.5; every other type uses plain
      // ToString.
      if (obj.GetType() == typeof(Single))
        return ((Single)obj).ToString(format).Trim();

      return obj.ToString();
      }

    /// <summary>
    /// Convert to string, floats with '.' as decimal separator.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="showError">Show errors.</param>
    /// <returns></returns>
    static public String String(object obj, bool showError)
      {
      if (obj == null)
        return string.Empty;

      // Floats are written with '.' whatever the culture and always contain one, so 3f gives 3.0
      // and 2.5f in a comma culture gives 2.5.
      if (obj.GetType() == typeof(Single))
        {
        string s = obj.ToString().Trim();
        s = s.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
        if (s.IndexOf('.') < 0)
          s += ".0";
        return s;
        }

      return obj.ToString();
      }

    static public string ValueToString(object value, int decimals)
      {
      string text;

      // Values pass through Single without error display, so a bad value prints as 0. Decimals 0
      // to 3 pick that many places and anything else falls back to 2, so 1.2345 with 5 gives 1.23,
      // with the separator following the current culture.
      switch (decimals)
        {
        case 0:
          text = Single(value, false).ToString("F0");
          break;
        case 1:
          text = Single(value, false).ToString("F1");
          break;
        case 2:
          text = Single(value, false).ToString("F2");
          break;
        case 3:
          text = Single(value, false).ToString("F3");
          break;
        default:
          text = Single(value, false).ToString("F2");
          break;
        }
      return text;
      }

    /// <summary>
    /// Version text of the executing assembly.
    /// </summary>
    /// <returns></returns>
    public static string GetVersionText()
      {
      string text = string.Empty;

      // GetExecutingAssembly returns the assembly containing this class, which is not necessarily
      // the application's main program.
      System.Version ver = Assembly.GetExecutingAssembly().GetName().Version;

      if (ver.Revision == 0)
        text = string.Format("{0}.{1}.{2} Beta", ver.Major, ver.Minor, ver.Build);
      else
        text = string.Format("{0}.{1} SR{2}", ver.Major, ver.Minor, ver.Revision);

      return text;
      }

    /// <summary>
    /// Version text of the given version.
    /// </summary>
    /// <param name="ver"></param>
    /// <returns></returns>
    public static string GetVersionText(System.Version ver)
      {
      string text = string.Empty;

      // Applies the same rule as the parameterless overload to the version supplied.
      if (ver.Revision == 0)
        text = string.Format("{0}.{1}.{2} Beta", ver.Major, ver.Minor, ver.Build);
      else
        text = string.Format("{0}.{1} SR{2}", ver.Major, ver.Minor, ver.Revision);

      return text;
      }
    }
  }
