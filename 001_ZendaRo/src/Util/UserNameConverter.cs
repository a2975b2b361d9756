/*
 * Packs a user's id, nickname and profile picture id into one Zoom display name split by a box
 * character and capped at 64 characters, and unpacks such names, rebuilding the picture URI from
 * the prefix Encode strips.
 */
using System;
using ZendaRo.Models;

namespace ZendaRo.Util
{
    public static class UserNameConverter
    {
        private const string CustomZoomNickNameSplitChar = "☐";
        private const int MaxZoomUserNameLength = 64;

        public static bool TryDecode(string userName, out (int galsanorUserId, string nickname, string pictureUri) userData)
        {
            // Defaults are set first, so a failed decode still returns the raw name as the
            // nickname.
            userData.galsanorUserId = 0;
            userData.pictureUri = null;
            userData.nickname = userName;

            if (userName == null)
                return false;

            var parts = userName.Split(CustomZoomNickNameSplitChar[0]);
            Guid pictureId = Guid.Empty;
            // Needs a numeric id and a non-empty nickname; the third part may be empty or a Guid,
            // and extra parts are ignored.
            if (parts?.Length >= 3 &&
                int.TryParse(parts[0], out var galsanorUserId) &&
                !string.IsNullOrEmpty(parts[1]) &&
                (string.IsNullOrEmpty(parts[2]) || Guid.TryParse(parts[2], out pictureId)))
            {
                userData.galsanorUserId = galsanorUserId;
                userData.nickname = parts[1];
                if (pictureId != Guid.Empty)
                    userData.pictureUri = $"https://apicdn.media.example/images/users/{galsanorUserId}/profile/{pictureId}";
                return true;
            }
            return false;
        }

        public static string Encode(User user)
        {
            var pictureId = string.Empty;

            var pictureUriBase = $"https://apicdn.media.example/images/users/{user.GalsanorUserId}/profile/";
            if (user.PictureUri != null &&
                user.PictureUri.StartsWith(pictureUriBase) &&
                Guid.TryParse(user.PictureUri.Remove(0, pictureUriBase.Length), out var pictureGuid))
            {
                pictureId = pictureGuid.ToString("n");
            }

            var galsanorId = user.GalsanorUserId.ToString();
            // The separator is removed so that it cannot shift the parts when the name is decoded.
            var nickname = user.Nickname.Replace(CustomZoomNickNameSplitChar, string.Empty).Trim();

            // Two characters are reserved for the separators; e.g. id 12345 with a picture id (32
            // hex digits in "n" format) leaves 64-2-5-32=25 characters for the nickname.
            var maxNameLength = MaxZoomUserNameLength - 2 - galsanorId.Length - pictureId.Length;
            if (nickname.Length > maxNameLength)
                nickname = nickname.Substring(0, maxNameLength);

            return string.Join(CustomZoomNickNameSplitChar, new string[] { galsanorId, nickname, pictureId });
        }
    }
}
