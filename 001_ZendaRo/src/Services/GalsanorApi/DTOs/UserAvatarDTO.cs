/*
 * Holds the nickname and picture URI returned by the user avatar request.
 */
namespace ZendaRo.Services.GalsanorApi.DTOs
{
    public class UserAvatarDTO
    {
        public string Nickname { get; set; }
        public string PictureUri { get; set; }
    }
}
