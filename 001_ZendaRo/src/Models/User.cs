using ZendaRo.Services.GalsanorApi.DTOs;

namespace ZendaRo.Models
{
    /// <summary>
    /// A platform user: the signed-in user, a trainer or a meeting participant.
    /// </summary>
    public class User
    {
        public User(int galsanorUserId, string nickname, string pictureUri)
        {
            GalsanorUserId = galsanorUserId;
            Nickname = nickname ?? string.Empty;
            PictureUri = pictureUri;
        }

        public User(UserDTO user) : this(user.UserId, user.Nickname, user.PictureUri)
        {
        }

        public int GalsanorUserId { get; }
        public string Nickname { get; }
        public string PictureUri { get; }

        public override string ToString() => $"{GalsanorUserId} {Nickname}";
    }
}
