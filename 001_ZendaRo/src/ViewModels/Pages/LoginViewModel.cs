/*
 * Drives the login page. The command and an optional auto-login on arrival both start the same
 * asynchronous login, and a successful login sends the main window region to the training list.
 * CanLogin is the shared gate: it is cleared while a login runs, which disables the command and
 * makes a second attempt do nothing, and it is restored afterwards.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using ZendaRo.Services.Users;
using ZendaRo.Util;

namespace ZendaRo.ViewModels.Pages
{
  public class LoginViewModel : BindableBase, INavigationAware
  {
    public const string AutoLoginNavigationPropertyName = "AutoLogin";

    private readonly IEventAggregator eventAggregator;
    private readonly IRegionManager regionManager;
    private readonly IUsersService usersService;
    private bool canLogin;

    public LoginViewModel(IEventAggregator eventAggregator, IRegionManager regionManager, IUsersService usersService)
    {
      this.eventAggregator = eventAggregator;
      this.regionManager = regionManager;
      this.usersService = usersService;

      LoginCommand = new DelegateCommand(DoLogin).ObservesCanExecute(() => CanLogin);
    }

    public DelegateCommand LoginCommand { get; private set; }

    public bool CanLogin
    {
      get
      {
        return canLogin;
      }
      set
      {
        SetProperty(ref canLogin, value);
      }
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
      CanLogin = true;

      // The flag counts only when navigation passed a bool under this name. Auto-login also needs
      // the service to report that it can log the user in; otherwise the page waits for the
      // command.
      if (navigationContext.Parameters[AutoLoginNavigationPropertyName] is bool auto)
      {
        if (auto && usersService.CanAutoLoginUser)
        {
          DoLogin();
        }
      }
    }

    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
      return true;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
    }

    private void DoLogin()
    {
      TaskUtil.FireAndForgetSafeAsync(PerformLogin());
    }

    private async Task PerformLogin()
    {
      if (CanLogin)
      {
        CanLogin = false;
        try
        {
          var user = await usersService.LoginUser();

          if (user != null)
          {
            regionManager.RequestNavigate("MainWindowRegion", nameof(Views.Pages.TrainingListView));
          }
        }
        finally
        {
          // Restored in finally, so a login that throws or returns no user re-enables the command.
          CanLogin = true;
        }
      }
    }
  }
}
