/*
 * Stores the updater's configuration in the application's user settings. Loading copies the
 * settings into the updater's properties. Each load, touch or skipped version writes the values
 * back and saves them. The constructor loads at once; if reading or saving fails, it turns update
 * checks off and throws a new exception that carries the original message.
 */
using NetSparkleUpdater;
using NetSparkleUpdater.Configurations;
using System;
using System.Configuration;
using ZendaRo.Properties;

namespace ZendaRo.ViewModels.Pages
{
  public class SettingsConfiguration : Configuration
  {
    private readonly Settings settings;

    public SettingsConfiguration(NetSparkleUpdater.Interfaces.IAssemblyAccessor assemblyAccessor, ApplicationSettingsBase settings = null)
      : base(assemblyAccessor)
    {
      this.settings = (settings as Settings) ?? Settings.Default;
      try
      {
        LoadValues();
      }
      catch (Exception ex)
      {
        CheckForUpdate = false;
        throw new Exception("Can't read/save configuration data: " + ex.Message);
      }
    }

    public override void TouchProfileTime()
    {
      base.TouchProfileTime();
      SaveValues();
    }

    public override void TouchCheckTime()
    {
      base.TouchCheckTime();
      SaveValues();
    }

    public override void SetVersionToSkip(string version)
    {
      base.SetVersionToSkip(version);
      SaveValues();
    }

    public override void Reload()
    {
      LoadValues();
    }

    private bool LoadValues()
    {
      CheckForUpdate = true;
      LastCheckTime = settings.LastCheckTime;
      LastVersionSkipped = settings.LastVersionSkipped;
      DidRunOnce = settings.DidRunOnce;
      IsFirstRun = !settings.DidRunOnce;
      LastConfigUpdate = settings.LastConfigUpdate;
      PreviousVersionOfSoftwareRan = settings.PreviousVersionOfSoftwareRan;

      // On a first run the saved settings get DidRunOnce = true while the in-memory value stays
      // false. This run still reports itself as the first, and the next start does not.
      if (IsFirstRun)
      {
        SaveDidRunOnceAsTrue();
      }
      else
      {
        SaveValues();
      }
      return true;
    }

    private void SaveDidRunOnceAsTrue()
    {
      var val = DidRunOnce;
      DidRunOnce = true;
      SaveValues();
      DidRunOnce = val;
    }

    private bool SaveValues()
    {
      settings.CheckForUpdate = true;
      settings.LastCheckTime = LastCheckTime;
      settings.LastVersionSkipped = LastVersionSkipped;
      settings.DidRunOnce = DidRunOnce;
      settings.LastConfigUpdate = LastConfigUpdate;
      // Saving the installed version means the next load's PreviousVersionOfSoftwareRan is the
      // version running now.
      settings.PreviousVersionOfSoftwareRan = InstalledVersion;
      settings.Save();
      return true;
    }
  }
}
