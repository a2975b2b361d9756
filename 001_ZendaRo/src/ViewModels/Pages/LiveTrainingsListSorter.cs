/*
 * Orders training tiles for a sorted list: a tile whose role is Host goes ahead of one with a
 * different role, then tiles with a live id come first, and remaining ties sort by title.
 */
using System.Collections;
using ZendaRo.Models;

namespace ZendaRo.ViewModels.Pages
{
  public class LiveTrainingsListSorter : IComparer
  {
    public int Compare(object o1, object o2)
    {
      var lt1 = (o1 as Components.TrainingListTileViewModel).LiveTraining;
      var lt2 = (o2 as Components.TrainingListTileViewModel).LiveTraining;

      if( lt1.Role != lt2.Role )
      {
        return lt1.Role == LiveTrainingRole.Host ? -1 : 1;
      }
      if (lt1.LiveId.HasValue != lt2.LiveId.HasValue)
      {
        return lt1.LiveId.HasValue ? -1 : 1;
      }

      return lt1.Title.CompareTo(lt2.Title);
    }
  }
}
