/*
 * Holds how deep each archive kind is kept (periodical, hourly, daily, monthly, half-hourly and
 * custom) as six unsigned values with built-in defaults. The constructor binds the database
 * connection and at once reads the stored database properties, replacing each default whose key is
 * present. Any property setter, and any key that is absent at load time, sets the inherited
 * isChanged flag.
 */
using ConvertorsEdit;
using System.ComponentModel;
using System.Data;

namespace BDConfigTepl
{
  [TypeConverter(typeof (NodeConverterBase))]
  public class ArhivSettingsNode : NodeConfig
  {
    /// <summary>
    /// These defaults apply until LoadProperties finds a stored value, and they remain for any key
    /// that is missing.
    /// </summary>
    private uint periodicalDepth = 45;
    private uint hourlyDepth = 45;
    private uint dailyDepth = 180;
    private uint monthlyDepth = 1100;
    private uint halfHourlyDepth = 45;
    private uint customDepth = 45;

    /// <summary>
    /// Each setter marks the node changed even when the new value equals the old one.
    /// </summary>
    [AtrebuteTaget((int)PropertyNames.NameProperty.PeriodicalDepth)]
    public uint PeriodicalDepth
    {
      get
      {
        return this.periodicalDepth;
      }
      set
      {
        this.periodicalDepth = value;
        this.isChanged = true;
      }
    }

    [AtrebuteTaget((int)PropertyNames.NameProperty.HourlyDepth)]
    public uint HourlyDepth
    {
      get
      {
        return this.hourlyDepth;
      }
      set
      {
        this.hourlyDepth = value;
        this.isChanged = true;
      }
    }

    [AtrebuteTaget((int)PropertyNames.NameProperty.DailyDepth)]
    public uint DailyDepth
    {
      get
      {
        return this.dailyDepth;
      }
      set
      {
        this.dailyDepth = value;
        this.isChanged = true;
      }
    }

    [AtrebuteTaget((int)PropertyNames.NameProperty.MonthlyDepth)]
    public uint MonthlyDepth
    {
      get
      {
        return this.monthlyDepth;
      }
      set
      {
        this.monthlyDepth = value;
        this.isChanged = true;
      }
    }

    [AtrebuteTaget((int)PropertyNames.NameProperty.HalfHourlyDepth)]
    public uint HalfHourlyDepth
    {
            get
            {
                return this.halfHourlyDepth;
            }
            set
      {
        this.halfHourlyDepth = value;
        this.isChanged = true;
      }
    }

    [AtrebuteTaget((int)PropertyNames.NameProperty.CustomDepth)]
    public uint CustomDepth
    {
      get
      {
        return this.customDepth;
      }
      set
      {
        this.customDepth = value;
        this.isChanged = true;
      }
    }

    public ArhivSettingsNode(ConnectBDConfig bdconnect)
      : base(NodeConfig.TypeNodeConfig.ArhivSettings)
    {
      // The id is fixed at int.MaxValue rather than read from the database.
      this.id = int.MaxValue;
      this._BDConnect = bdconnect;
            this.displayname = StringDecryptor.GetString(-1711334733);
      // Loading reads through _BDConnect, so the connection must be assigned before this call.
      this.LoadProperties();
    }

    private void LoadProperties()
    {
      // Keys are tested with ContainsKey before reading, and StringDictionary compares them
      // without regard to case. A present value goes through uint.Parse, which throws
      // FormatException for non-numeric text and OverflowException for a negative number or one
      // above uint.MaxValue.
      System.Collections.Specialized.StringDictionary bdProperties = this._BDConnect.GetBDProperties();
      // The order is half-hourly, hourly, monthly, daily, periodical, then custom, so a parse
      // failure leaves every later field at its default.
      if (bdProperties.ContainsKey(StringDecryptor.GetString(-1711334838)))
        this.halfHourlyDepth = uint.Parse(bdProperties[StringDecryptor.GetString(-1711334838)]);
      else
        this.isChanged = true;
      if (bdProperties.ContainsKey(StringDecryptor.GetString(-1711334891)))
        this.hourlyDepth = uint.Parse(bdProperties[StringDecryptor.GetString(-1711334891)]);
      else
        this.isChanged = true;
      if (bdProperties.ContainsKey(StringDecryptor.GetString(-1711334440)))
        this.monthlyDepth = uint.Parse(bdProperties[StringDecryptor.GetString(-1711334440)]);
      else
        this.isChanged = true;
      if (bdProperties.ContainsKey(StringDecryptor.GetString(-1711334431)))
        this.dailyDepth = uint.Parse(bdProperties[StringDecryptor.GetString(-1711334431)]);
      else
        this.isChanged = true;
      if (bdProperties.ContainsKey(StringDecryptor.GetString(-1711334486)))
        this.periodicalDepth = uint.Parse(bdProperties[StringDecryptor.GetString(-1711334486)]);
      else
        this.isChanged = true;
      // Custom depth is the last lookup, so by the end isChanged has been set if any of the six
      // keys was missing.
      if (bdProperties.ContainsKey(StringDecryptor.GetString(-1711334551)))
        this.customDepth = uint.Parse(bdProperties[StringDecryptor.GetString(-1711334551)]);
            else this.isChanged = true;
        }
  }
}
