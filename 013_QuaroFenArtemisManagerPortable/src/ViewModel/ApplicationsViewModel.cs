using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
  public class ApplicationsViewModel : BaseViewModel
  {
    /// <summary>
    /// True if this view model has any applications.
    /// </summary>
    public bool HasApplications
    {
      get
      {
        return Applications.Count > 0;
      }
    }

    /// <summary>
    /// True if this view model has any custom applications.
    /// </summary>
    public bool HasCustomApplications
    {
      get
      {
        return CustomAssemblies.Count > 0;
      }
    }

    /// <summary>
    /// True if this view model has any libraries.
    /// </summary>
    public bool HasLibraries
    {
      get
      {
        return Libraries.Count > 0;
      }
    }

    /// <summary>
    /// Collection of the applications.
    /// </summary>
    public ObservableRangeCollection<StringItem> Applications { get; } = new ObservableRangeCollection<StringItem>();

    /// <summary>
    /// Collection of the libraries.
    /// </summary>
    public ObservableRangeCollection<StringItem> Libraries { get; } = new ObservableRangeCollection<StringItem>();

    /// <summary>
    /// Collection of the custom assemblies.
    /// </summary>
    public ObservableRangeCollection<StringItem> CustomAssemblies { get; } = new ObservableRangeCollection<StringItem>();

    /// <summary>
    /// The lists are filled once here and are not rebuilt if the reader information changes later.
    /// </summary>
    public ApplicationsViewModel(DeviceContext globalInfo)
    {
      BuildApplicationsInfo(globalInfo.ReaderInfo);
    }

    /// <summary>
    /// Render the assembly version as a string.
    /// </summary>
    /// <param name="residentAssemblyInfo">The Resident Assembly information.</param>
    /// <returns>The version as string.</returns>
    private static string RenderAssemblyVersion(ResidentAssemblyInfo residentAssemblyInfo)
    {
      var ret = residentAssemblyInfo.Version.ToString(2);

      if (residentAssemblyInfo.AssociatedAsset != null)
      {
        // Compared as eight uppercase hex digits with leading zeros, e.g. checksum 0x1A2B gives
        // "00001A2B", so the asset's stored string must use that exact form or every entry gets
        // the marker.
        if (residentAssemblyInfo.AssociatedAsset.CheckSumAsString != residentAssemblyInfo.CheckSum.ToString("X8"))
        {
          ret += " (*)";
        }
      }

      return ret;
    }

    /// <summary>
    /// Build all application information.
    /// </summary>
    /// <param name="readerInfo">The Reader Information.</param>
    private void BuildApplicationsInfo(ReaderInfo readerInfo)
    {
      // A null assembly list leaves all three collections empty and every flag false.
      if (readerInfo.ResidentAssemblies != null)
      {
        foreach (var residentAssemblyInfo in readerInfo.ResidentAssemblies)
        {
          if (residentAssemblyInfo.AssociatedAsset != null && residentAssemblyInfo.AssociatedAsset.Type == AssemblyType.Application)
          {
            Applications.Add(new StringItem(residentAssemblyInfo.Name, RenderAssemblyVersion(residentAssemblyInfo)));
          }
        }
      }

      if (readerInfo.ResidentAssemblies != null)
      {
        foreach (var residentAssemblyInfo in readerInfo.ResidentAssemblies)
        {
          if (residentAssemblyInfo.AssociatedAsset != null && residentAssemblyInfo.AssociatedAsset.Type == AssemblyType.Library)
          {
            Libraries.Add(new StringItem(residentAssemblyInfo.Name, RenderAssemblyVersion(residentAssemblyInfo)));
          }
        }
      }

      if (readerInfo.ResidentAssemblies != null)
      {
        foreach (var residentAssemblyInfo in readerInfo.ResidentAssemblies)
        {
          // An assembly with no associated asset counts as custom, so the three lists never
          // overlap; assets of any type other than Application or Library appear in none of them.
          if (residentAssemblyInfo.AssociatedAsset == null)
          {
            CustomAssemblies.Add(new StringItem(residentAssemblyInfo.Name, RenderAssemblyVersion(residentAssemblyInfo)));
          }
        }
      }

      // The flags are computed from the collection counts and have no change notification of their
      // own, so they must be raised after all three lists are filled.
      RaisePropertyChanged("HasApplications");
      RaisePropertyChanged("HasCustomApplications");
      RaisePropertyChanged("HasLibraries");
    }
  }
}
