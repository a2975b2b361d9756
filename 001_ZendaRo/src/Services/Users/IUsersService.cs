/*
 * Exposes the signed-in user, auto-login availability, and login and logout.
 */
using System.Threading.Tasks;
using ZendaRo.Models;

namespace ZendaRo.Services.Users
{
    public interface IUsersService
    {
        User CurrentUser { get; }
        bool CanAutoLoginUser { get; }
        Task<User> LoginUser();
        Task LogoutUser();
    }
}
