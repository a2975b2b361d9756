/*
 * Orders tiles for the grid's sorted view: the host first, then the app user, then by nickname,
 * then by ZoomUserId. Both objects must be UserTileViewModel instances with participant data and a
 * user.
 */
using System.Collections;
using ZendaRo.ViewModels.VideoTiles;

namespace ZendaRo.Views.Layouts
{
    public class TileSorter : IComparer
    {
        private readonly int appUserGalsanorUserId;

        private readonly int hostGalsanorUserId;

        public TileSorter(int hostGalsanorUserId, int appUserGalsanorUserId)
        {
            this.hostGalsanorUserId = hostGalsanorUserId;
            this.appUserGalsanorUserId = appUserGalsanorUserId;
        }

        public int Compare(object o1, object o2)
        {
            var participant1 = (o1 as UserTileViewModel).ParticipantData;
            var participant2 = (o2 as UserTileViewModel).ParticipantData;

            var galsanorUserId1 = participant1.User.GalsanorUserId;
            var galsanorUserId2 = participant2.User.GalsanorUserId;

            // An id of 0 turns the host or app-user rule off, so no participant matches it.
            var isHost1 = hostGalsanorUserId != 0 && galsanorUserId1 == hostGalsanorUserId;
            var isHost2 = hostGalsanorUserId != 0 && galsanorUserId2 == hostGalsanorUserId;

            var isAppUser1 = appUserGalsanorUserId != 0 && galsanorUserId1 == appUserGalsanorUserId;
            var isAppUser2 = appUserGalsanorUserId != 0 && galsanorUserId2 == appUserGalsanorUserId;

            // The arguments are reversed because false sorts before true; with o1 as host and o2
            // not, false.CompareTo(true) = -1 puts o1 first.
            var byIsHost = isHost2.CompareTo(isHost1);
            if (byIsHost == 0)
            {
                var byIsAppUser = isAppUser2.CompareTo(isAppUser1);
                if (byIsAppUser == 0)
                {
                    // String.CompareTo compares using the current culture.
                    var byGalsanorUserNickname = participant1.User.Nickname.CompareTo(participant2.User.Nickname);
                    if(byGalsanorUserNickname == 0)
                    {
                        var byZoomUserId = participant1.ZoomUserId.CompareTo(participant2.ZoomUserId);
                        if(byZoomUserId == 0)
                            return 0;

                        return byZoomUserId;
                    }
                    return byGalsanorUserNickname;
                }
                return byIsAppUser;
            }
            return byIsHost;
        }
    }
}
