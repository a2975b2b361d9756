using System.Collections;
using ZendaRo.ViewModels.VideoTiles;

namespace ZendaRo.Views.Layouts
{
    /// <summary>
    /// Orders tiles with the host first, then the app user, then by nickname and ZoomUserId. An ID
    /// of 0 never counts as host or app user. Every item must be a UserTileViewModel with a
    /// non-null User and Nickname, or the comparison throws.
    /// </summary>
    public class TileSorter : IComparer
    {
        private readonly int userAppGalsanorUserId;

        private readonly int hostGalsanorUserId;

        public TileSorter(int hostGalsanorUserId, int userAppGalsanorUserId)
        {
            this.hostGalsanorUserId = hostGalsanorUserId;
            this.userAppGalsanorUserId = userAppGalsanorUserId;
        }

        public int Compare(object o1, object o2)
        {
            var ut1 = (o1 as UserTileViewModel).ParticipantData;
            var ut2 = (o2 as UserTileViewModel).ParticipantData;

            var galsanorUserId1 = ut1.User.GalsanorUserId;
            var galsanorUserId2 = ut2.User.GalsanorUserId;

            var isHost1 = hostGalsanorUserId != 0 && galsanorUserId1 == hostGalsanorUserId;
            var isHost2 = hostGalsanorUserId != 0 && galsanorUserId2 == hostGalsanorUserId;

            var isUserApp1 = userAppGalsanorUserId != 0 && galsanorUserId1 == userAppGalsanorUserId;
            var isUserApp2 = userAppGalsanorUserId != 0 && galsanorUserId2 == userAppGalsanorUserId;

            // The second value is compared to the first so that true sorts before false.
            var byIsHost = isHost2.CompareTo(isHost1);
            if (byIsHost == 0)
            {
                var byIsUserApp = isUserApp2.CompareTo(isUserApp1);
                if (byIsUserApp == 0)
                {
                    // This comparison follows the current culture and is case sensitive.
                    var byGalsanorUserNickname = ut1.User.Nickname.CompareTo(ut2.User.Nickname);
                    if(byGalsanorUserNickname == 0)
                    {
                        var byZoomUserId = ut1.ZoomUserId.CompareTo(ut2.ZoomUserId);
                        if(byZoomUserId == 0)
                            return 0;

                        return byZoomUserId;
                    }
                    return byGalsanorUserNickname;
                }
                return byIsUserApp;
            }
            return byIsHost;
        }
    }
}
